/*
 * List item that shows a text label, wrapped in parentheses when selected. A click marks only its
 * own index as selected across the whole parent adapter.
 */
using UnityEngine;

using DrariLia;


public class ScrollViewItem : ListItemGeneric<ScrollViewItem.Data>
{
	public struct Data
	{
		public string text;
		public bool selected;
	}

	[SerializeField,DisplayName("ラベル")]
	private UILabel label;

	private int itemId;

	protected override void OnItemShow(int index, Data item)
	{
		itemId = index;

		if (item.selected)
		{
			label.text = "(" + item.text + ")";
		}
		else
		{
			label.text = item.text;
		}
	}

	protected override void OnItemHide(int index, Data item)
	{
	}

	protected override void OnItemRelease(int index, Data item)
	{
	}

	private void OnClick()
	{
		for (int i = 0, count = parentAdapter.ItemCount; i < count; i++)
		{
			// Data is a struct, so each copy is changed and then written back.
			Data data = (Data)parentAdapter[i];
			data.selected = (i == itemId);
			parentAdapter[i] = data;
		}
	}
}
