/*
 * Turns the untyped IListItem callbacks into typed ones for list entries whose data is a struct T.
 * Each callback first stores the item's index and its owning adapter, so ItemData can later read
 * and write that slot through the adapter's indexer.
 */
using UnityEngine;
using DrariLia;

public abstract class ListItemGeneric<T> : CMNBehaviour , IListItem where T : struct
{
	/// <summary>
	/// Usable only after one of the three IListItem callbacks has set itemIndex and parentAdapter.
	/// The setter writes the value back first and then redraws the item through OnItemShow.
	/// </summary>
	public T ItemData
	{
		get { return (T)this.parentAdapter[this.itemIndex]; }
		set
		{
			this.parentAdapter[this.itemIndex] = value;
			this.OnItemShow(this.itemIndex, value);
		}
	}
	protected int itemIndex;
	protected ListItemAdapter parentAdapter;

	
	public void OnItemShow( int index , object item , ListItemAdapter adapter)
	{
		this.itemIndex = index;
		this.parentAdapter = adapter;
		// Unboxing to T throws if item is null or is not a boxed T.
		this.OnItemShow(index, (T)item);
	}
	public void OnItemHide(int index, object item, ListItemAdapter adapter)
	{
		this.itemIndex = index;
		this.parentAdapter = adapter;
		this.OnItemHide(index, (T)item);
	}
	public void OnItemRelease(int index, object item, ListItemAdapter adapter)
	{
		this.itemIndex = index;
		this.parentAdapter = adapter;
		this.OnItemRelease(index, (T)item);
	}

	protected abstract void OnItemShow(int index, T item);
	protected abstract void OnItemHide(int index, T item);
	protected abstract void OnItemRelease(int index, T item);
}
