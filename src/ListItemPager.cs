/*
 * Mirrors a ListItemAdapter's position in page labels, a row of page markers and scroll-limit
 * indicators. While playing, OnEnable subscribes to the adapter's events and calls OnCreated to
 * rebuild everything. Index and line changes only refresh the labels, page changes also move the
 * highlighted marker, and limit events toggle the indicator objects. OnCreated resets
 * currentMarker and createdMarker, and OnPageChanged reads both to swap the marker visuals.
 */
using UnityEngine;
using System.Collections.Generic;
using DrariLia;

[ExecuteInEditMode]
public class ListItemPager : CMNBehaviour
{
	// VALIABLE ==================================================

	[SerializeField, DisplayName("リストアイテム"), BeginGroup("必須参照"), DisallowNullOrEmpty]
	private ListItemAdapter adapter = null;

	[SerializeField , DisplayName("マーカーの表示グリッド") , Tooltip("マーカーはページ数分だけ並ぶプレハブです。")]
	private UIGrid	pageMarkerGrid;
	[SerializeField , DisplayName("マーカーの有効プレハブ") , Tooltip("現在のページのマーカーで表示されるプレハブです。")]
	private GameObject pageMarkerEnable;
	[SerializeField , DisplayName("マーカーの無効プレハブ") , Tooltip("現在のページ以外のマーカーで表示されるプレハブです。")]
	private GameObject pageMarkerDisable;

	
	/// <summary>
	/// Label texts captured before any formatting and reused as format templates, so refreshing
	/// never loses the placeholders.
	/// </summary>
	private string[] orignText;
	private UIPivot pageMarkerPivot;
	/// <summary>
	/// Page index whose holder currently owns the enabled marker visual.
	/// </summary>
	private int currentMarker;

	[SerializeField, DisplayName("最小値で表示するオブジェクト"), BeginGroup("スクロール限界表示物")]
	private GameObject[] minLimitShow		= new GameObject[0];
	[SerializeField, DisplayName("最小値で表示しないオブジェクト")]
	private GameObject[] minLimitHide		= new GameObject[0];
	[SerializeField, DisplayName("最大値で表示するオブジェクト")]
	private GameObject[] maxLimitShow	= new GameObject[0];
	[SerializeField,DisplayName("最大値で表示しないオブジェクト")]
	private GameObject[] maxLimitHide	= new GameObject[0];

	[SerializeField, DisplayName("ページ数のラベル"), BeginGroup("ページ表示物"), Tooltip("{0} 現在のインデックス\n{1} 最大のインデックス\n{2} 現在のライン\n{3} 最大のライン\n{4} 現在のページ\n{5} 最大のページ")]
	private UILabel[]		pageLabel			= new UILabel[0];

	// MEMBER ==================================================



	List<GameObject> createdMarker = new List<GameObject>();

	// METHOD ==================================================


	private void Start()
	{
		// An unset adapter falls back to one on the same GameObject.
		if (this.adapter == null)
		{
			this.adapter = this.GetComponent<ListItemAdapter>();
		}

	}

	private void OnEnable()
	{
		// In edit mode this returns early, so no handlers are attached outside play.
		if (!Application.isPlaying)
		{
			return;
		}

		// Filled only once, so later enables keep the first captured templates.
		if (this.orignText == null)
		{
			orignText = new string[this.pageLabel.Length];
			for (int i = 0, imax = orignText.Length; i < imax; ++i)
			{
				this.orignText[i] = this.pageLabel[i].text;
			}
		}

		this.adapter.OnCreated += this.OnCreated;
		this.adapter.OnIndexChanged += this.OnIndexChanged;
		// Line changes feed the same label refresh as index changes.
		this.adapter.OnLineChanged += this.OnIndexChanged;
		this.adapter.OnPageChanged += this.OnPageChanged;

		this.adapter.OnLimitScrolling += this.OnLimitScrolling;

		// Brings markers, labels and limit indicators in line with the adapter's current state
		// right after subscribing.
		this.OnCreated();
	}

	private void OnDisable()
	{
		if (!Application.isPlaying)
		{
			return;
		}

		this.adapter.OnCreated -= this.OnCreated;
		this.adapter.OnIndexChanged -= this.OnIndexChanged;
		this.adapter.OnLineChanged -= this.OnIndexChanged;
		this.adapter.OnPageChanged -= this.OnPageChanged;

		this.adapter.OnLimitScrolling -= this.OnLimitScrolling;
	}

	/**
	 * アダプターの表示生成完了時
	 */
	private void OnCreated()
	{
		foreach (var obj in this.createdMarker)
		{
			if (obj != null)
			{
				ObjectManager.DestroyImmediate(obj);
			}
		}

		this.createdMarker.Clear();

		if (this.pageMarkerGrid != null && this.adapter.PageCount > 0)
		{
			this.currentMarker = 0;
			// One holder per page, named by its zero-based index. Holder 0 gets the enabled prefab
			// and every other holder the disabled one, so the highlight starts on the first page.
			var obj = ObjectManager.Create("0",this.pageMarkerGrid.transform);
			var inst = ObjectManager.Instantiate(this.pageMarkerEnable, obj.transform);
			inst.transform.localPosition = Vector3.zero;
			this.createdMarker.Add(obj);

			for (int i = 1, imax = this.adapter.PageCount; i < imax; ++i)
			{
				obj = ObjectManager.Create(i.ToString(), this.pageMarkerGrid.transform);
				inst = ObjectManager.Instantiate(this.pageMarkerDisable, obj.transform);
				inst.transform.localPosition = Vector3.zero;
				this.createdMarker.Add(obj);

			}

			// When the grid has a UIPivot, the pivot realigns once after each grid reposition and
			// is then disabled, which stops its per-frame Update.
			this.pageMarkerPivot = this.pageMarkerGrid.GetComponent<UIPivot>();
			if (this.pageMarkerPivot != null)
			{
				this.pageMarkerGrid.onReposition = () =>
				{
					this.pageMarkerPivot.Reposition();
					this.pageMarkerPivot.enabled = false;
				};
			}

			this.pageMarkerGrid.Reposition();

			
		}
		// Runs even when no markers were built. Because currentMarker is 0 here, it also moves the
		// highlight to the adapter's current page.
		this.OnPageChanged();
		this.OnLimitScrolling(true , adapter.IsScrollMinLimid);
		this.OnLimitScrolling(false, adapter.IsScrollMaxLimid);
	}

	private void OnIndexChanged()
	{
		for (int i = 0, imax = this.pageLabel.Length; i < imax; ++i)
		{
			// Positions are shown 1-based next to their counts. For Index 4 and ItemCount 20, {0}
			// and {1} become 5 and 20. {2} and {3} are the line and line count, and {4} and {5}
			// are the page and page count.
			this.pageLabel[i].text = string.Format(this.orignText[i] ,
				this.adapter.Index + 1 , this.adapter.ItemCount ,
				this.adapter.LineIndex + 1, this.adapter.LineCount ,
				this.adapter.PageIndex + 1 , this.adapter.PageCount);
		}
	}

	private void OnPageChanged()
	{
		this.OnIndexChanged();

		if (this.createdMarker.Count > 0)
		{
			// The visuals are swapped between holders, not created again. With currentMarker 0 and
			// PageIndex 2, holder 0's enabled child moves to holder 2 and holder 2's disabled
			// child moves to holder 0. This relies on each holder's visual being its child 0. When
			// both indices are equal, nothing visibly changes.
			var currentT = this.createdMarker[this.currentMarker].transform.GetChild(0);
			var nextT = this.createdMarker[this.adapter.PageIndex].transform.GetChild(0);

			currentT.parent = this.createdMarker[this.adapter.PageIndex].transform;
			nextT.parent = this.createdMarker[this.currentMarker].transform;
			currentT.localPosition = Vector3.zero;
			nextT.localPosition = Vector3.zero;


			this.currentMarker = this.adapter.PageIndex;
		}
	}

	/// <summary>
	/// min selects the lower-limit arrays and otherwise the upper ones. When outOfRange is true,
	/// the Show objects are activated and the Hide objects deactivated; false does the reverse.
	/// Null entries are skipped.
	/// </summary>
	private void OnLimitScrolling(bool min , bool outOfRange )
	{
		if (min)
		{
			foreach (var obj in this.minLimitShow)
			{
				if (obj != null)
				{
					obj.SetActive(outOfRange);
				}
			}
			foreach (var obj in this.minLimitHide)
			{
				if (obj != null)
				{
					obj.SetActive(!outOfRange);
				}
			}
		}
		else
		{

			foreach (var obj in this.maxLimitShow)
			{
				if (obj != null)
				{
					obj.SetActive(outOfRange);
				}
			}
			foreach (var obj in this.maxLimitHide)
			{
				if (obj != null)
				{
					obj.SetActive(!outOfRange);
				}
			}

		}
	}

	// FUNCTION ==================================================


}
