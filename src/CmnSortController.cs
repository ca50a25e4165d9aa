/*
 * Drives a sort window made of a checkbox group and a button group, each holding one-of-many
 * choices. Awake and SetData collect the UIButtons under each parent into SortButton wrappers,
 * once per group, and wire their clicks to the selection handlers by method name. SetData fills
 * the wrappers from SortParam arrays, disables unused ones and hides both parents. AfterOpen shows
 * the parents again and repositions the grids. On decide, the type of the first active, selected
 * entry in each group is passed to the stored callback, and the window closes.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

/// <summary>
/// 共通ソートコントローラ（Window系）
/// </summary>
public class CmnSortController : WindowBase, IWindowController
{
	/// <summary>
	/// チェックボックス系
	/// </summary>
	[DisplayName("CheckBox")]
	[SerializeField]
	private GameObject		m_ObjCheckBoxParent;

	/// <summary>
	/// ボタン系
	/// </summary>
	[SerializeField]
	[DisplayName("Button")]
	private GameObject		m_ObjButtonParent;

	/// <summary>
	/// タイトルテキストラベル
	/// </summary>
	[SerializeField]
	[DisplayName("Title")]
	private UILabel			TitleLabel;

	/// <summary>
	/// ボタンテキストラベル
	/// </summary>
	[SerializeField]
	[DisplayName("ButtonLabel")]
	private UILabel			ButtonLabel;


	/// <summary>
	/// Stays null while no UIButton was found under the checkbox parent; the Init methods use null
	/// as "not yet built".
	/// </summary>
	private SortButton[]	m_SortCheckBoxArray;
	private SortButton[]	m_SortButtonArray;
	/// <summary>
	/// Called by OnClickButtonDecide with the chosen checkbox type and button type, each 0 when
	/// nothing in that group is selected.
	/// </summary>
	private Action<int, int>	m_ClickButtonDecideFunction;
	private UIGrid			m_GridCheckBox;
	private UIGrid			m_GridButton;
	/// <summary>
	/// CheckBoxが非表示時のオフセット値
	/// </summary>
	[SerializeField]
	[DisplayName("CheckBox非表示時のオフセット値")]
	private float			m_OffsetY			= 30;
	/// <summary>
	/// Local position of the button parent captured in InitButton; SetData offsets its y from this
	/// value rather than from the current position, so repeated calls do not drift.
	/// </summary>
	private Vector3			m_DefaultLocalPosition = new Vector3(0f, 0f, 0f);
	
	/// <summary>
	/// ボタン格納クラス
	/// </summary>
	private class SortButton
	{
		public GameObject			gmo;
		public UIButton				button;
		public UILabel				label;
		public UIToggle				toggle;
		public BoxCollider			collider;
		/// <summary>
		/// Index assigned by SetButtonEvent; the click handlers compare it with the clicked value
		/// to find the pressed entry.
		/// </summary>
		public int					no;
		/// <summary>
		/// Value from the SortParam set by Enable and reported on decide; Disable resets it to 0.
		/// </summary>
		public int					type;
	
		// 選択状態
		public bool IsSelect { get {return (toggle != null) ? toggle.value : false;} set { if(toggle != null) toggle.value = value; if (collider != null) collider.enabled = !value; if (button != null) button.enabled = !value;} }
		// 表示状態
		public bool IsActive { get { return (gmo != null) ? gmo.activeInHierarchy : false; } }

		/// <summary>
		/// Button form: the button's own GameObject is shown or hidden, and the label, toggle and
		/// collider are looked up under it.
		/// </summary>
		public SortButton(UIButton _button) {
			button	= _button;
			gmo		= _button.gameObject;
			label	= gmo.GetComponentInChildren<UILabel>();
			toggle	= gmo.GetComponentInChildren<UIToggle>();
			collider = gmo.GetComponentInChildren<BoxCollider>();
		}

		/// <summary>
		/// Checkbox form: InitCheckBox passes the button's parent, so Enable and Disable switch the
		/// whole checkbox and its components are searched under that parent.
		/// </summary>
		public SortButton(UIButton _button, GameObject _gmo) {
			button	= _button;
			gmo		= _gmo;
			label	= gmo.GetComponentInChildren<UILabel>();
			toggle	= gmo.GetComponentInChildren<UIToggle>();
			collider = gmo.GetComponentInChildren<BoxCollider>();
		}

		/// <summary>
		/// Stores the index on a UIButtonParameter on the button and binds the delegate's first
		/// parameter to its "value" field, so the named handler receives the index as a boxed int.
		/// </summary>
		public void SetButtonEvent(MonoBehaviour target, string method, int value) {
			no = value;
			EventDelegate ed	= new EventDelegate();
			ed.target			= target;
			ed.methodName		= method;
			UIButtonParameter btn = button.gameObject.GetComponent<UIButtonParameter>();
			if(btn == null) {
				btn = button.gameObject.AddComponent<UIButtonParameter>();
			}
			btn.value = value;
			ed.parameters[0].obj = btn;
			ed.parameters[0].field = "value";
			// EventDelegate.Add appends to onClick, so calling this twice on one button would fire
			// the handler twice; the null checks in the Init methods keep it to one call per
			// wrapper.
			EventDelegate.Add(button.onClick, ed);
		}

		/// <summary>
		/// Sets the type before showing the object, so OnClickButtonDecide reads the type that
		/// belongs to the visible entry.
		/// </summary>
		public void Enable(string text, int _type) {
			type = _type;
			gmo.SafeActive(true);
			label.SafeText(text);
		}

		public void Disable() {
			type = 0;
			gmo.SafeActive(false);
		}
	}
	
#region Initialize
	/// <summary>
	/// Labelセットアップ
	/// </summary>
	private void InitLabels()
	{
		// Title and decide-button texts come from the text tables by category and id.
		TitleLabel.text		= DrariLia.TextData.GetText("Zalvanor", 900072);
		ButtonLabel.text	= DrariLia.TextData.GetText("System", 10116);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// 破棄
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Manager外で動的に生成される場合はstartは呼ばれないのでstart内の処理をここに記載します。
	/// </summary>
	public override void Awake() {
		base.Awake();
		InitCheckBox();
		InitButton();
		InitLabels();
		// Hands AfterOpen to the inherited m_OpenFunction field; SetData hides both groups and
		// AfterOpen shows them again.
		m_OpenFunction = AfterOpen;
	}

	private void InitCheckBox() {
		if(m_ObjCheckBoxParent != null) {
			// Guard makes the build run once, so the Init calls from Awake and from SetData do not
			// create wrappers or handlers twice.
			if(m_SortCheckBoxArray == null) {
				UIButton[] buttonArray = m_ObjCheckBoxParent.GetComponentsInChildren<UIButton>();
				int length = buttonArray.Length;
				if (length > 0)
				{
					m_SortCheckBoxArray = new SortButton[length];
					for (int i = 0; i < length; i++)
					{
						// Renaming to "CheckBox" plus its index gives NameComparison a number to
						// sort by, so the grid keeps the order that GetComponentsInChildren
						// returned.
						buttonArray[i].transform.parent.gameObject.name = "CheckBox" + i;
						m_SortCheckBoxArray[i] = new SortButton(buttonArray[i], buttonArray[i].transform.parent.gameObject);
						m_SortCheckBoxArray[i].SetButtonEvent(this, "OnClickButtonCheckBox", i);
					}
				}
				// Custom sorting replaces the grid's default order with NameComparison on the
				// names set above.
				m_GridCheckBox = m_ObjCheckBoxParent.GetComponentInChildren<UIGrid>();
				if (m_GridCheckBox != null)
				{
					m_GridCheckBox.sorting = UIGrid.Sorting.Custom;
					m_GridCheckBox.onCustomSort = CustomCompare;
				}
			}
		}
	}

	private void InitButton() {
		if(m_ObjButtonParent != null) {
			// Same one-time build as InitCheckBox, but each wrapper holds the button object itself
			// rather than its parent.
			if(m_SortButtonArray == null) {
				UIButton[] buttonArray = m_ObjButtonParent.GetComponentsInChildren<UIButton>();
				int length = buttonArray.Length;
				if (length > 0)
				{
					m_SortButtonArray = new SortButton[length];
					for (int i = 0; i < length; i++)
					{
						buttonArray[i].gameObject.name = "Button" + i;
						m_SortButtonArray[i] = new SortButton(buttonArray[i]);
						m_SortButtonArray[i].SetButtonEvent(this, "OnClickButtonSelect", i);
					}
				}
				m_GridButton = m_ObjButtonParent.GetComponentInChildren<UIGrid>();
				if (m_GridButton != null)
				{
					m_GridButton.sorting = UIGrid.Sorting.Custom;
					m_GridButton.onCustomSort = CustomCompare;
				}
				// Captured once, when the buttons are first built, and used as the base y for the
				// checkbox offset in SetData.
				m_DefaultLocalPosition = m_ObjButtonParent.transform.localPosition;
			}
		}
	}
#endregion

	/// <summary>
	/// データのセットアップ
	/// </summary>
	public void SetData(LantaTec.SortParam[] boxParamArray, LantaTec.SortParam[] btnParamArray, Action<int, int> function)
	{
		// Stored before the layout work and replaced on each call; the last callback set is the
		// one OnClickButtonDecide uses.
		m_ClickButtonDecideFunction = function;
		InitCheckBox();
		InitButton();
		int index, length;
		// The checkbox array stays null when InitCheckBox found no checkbox; it then counts as empty.
		int max = (m_SortCheckBoxArray != null) ? m_SortCheckBoxArray.Length : 0;
		// Params beyond the number of built checkboxes are ignored; checkboxes beyond the params
		// are disabled by the loop after this block.
		if (boxParamArray != null) {
			length = boxParamArray.Length;
			for (index = 0; (index < length) && (index < max); ++index) {
				m_SortCheckBoxArray[index].Enable(boxParamArray[index].name, boxParamArray[index].type);
				m_SortCheckBoxArray[index].IsSelect = boxParamArray[index].select;
			}
			// With checkboxes shown, the button group sits at its captured y.
			m_ObjButtonParent.transform.SetLocalPositionY(m_DefaultLocalPosition.y);
		} else {
			// Resetting index to 0 makes the following loop disable every checkbox.
			length = 0;
			index = 0;
			// With no checkbox params, the button group moves by m_OffsetY; e.g. a captured y of 0
			// and the default offset of 30 give a y of 30.
			m_ObjButtonParent.transform.SetLocalPositionY(m_DefaultLocalPosition.y + m_OffsetY);
		}
		// Continues from where the fill loop stopped, so only the unused checkboxes are disabled.
		for (; index < max; ++index) {
			m_SortCheckBoxArray[index].Disable();
		}

		// Same fill-then-disable pattern as the checkboxes, with a btnParamArray entry for each
		// button shown.
		length = btnParamArray.Length;
		max = m_SortButtonArray.Length;
		for (index = 0; (index < length) && (index < max); ++index){
			m_SortButtonArray[index].Enable(btnParamArray[index].name, btnParamArray[index].type);
			m_SortButtonArray[index].IsSelect = btnParamArray[index].select;
		}
		for (; index < max; ++index) {
			m_SortButtonArray[index].Disable();
		}

		// Both parents stay hidden until AfterOpen shows them again.
		m_ObjCheckBoxParent.SafeActive(false);
		m_ObjButtonParent.SafeActive(false);
	}

	/// <summary>
	/// Repositions only after the parents are active again, so the grids lay out the entries
	/// enabled by SetData.
	/// </summary>
	public void AfterOpen()
	{
		m_ObjCheckBoxParent.SafeActive(true);
		m_ObjButtonParent.SafeActive(true);
		if(m_GridCheckBox != null)
		{
			m_GridCheckBox.Reposition();
		}
		if(m_GridButton != null)
		{
			m_GridButton.Reposition();
		}
	}

	/// <summary>
	/// Receives the boxed index from UIButtonParameter; values that are not an int are ignored.
	/// </summary>
	public void OnClickButtonCheckBox(object value) {
		if (value.GetType() == typeof(int)) {
			int no = (int)value;
			// Keeps a single checkbox selected: every other entry is set to unselected.
			foreach (SortButton button in m_SortCheckBoxArray) {
				if (button != null) {
					if (button.no != no) {
						button.IsSelect = false;
					} else {
						// Setting IsSelect to false also re-enables the collider and button of the
						// other entries, while the pressed one loses its collider so it cannot be
						// clicked off.
						button.collider.enabled = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Same single-selection logic as OnClickButtonCheckBox, applied to the button group.
	/// </summary>
	public void OnClickButtonSelect(object value) {
		if (value.GetType() == typeof(int)) {
			int no = (int)value;
			foreach (SortButton button in m_SortButtonArray) {
				if (button != null) {
					if (button.no != no) {
						button.IsSelect = false;
					} else {
						button.collider.enabled = false;
					}
				}
			}
		}
	}



	/// <summary>
	/// 閉じるボタンタッチ
	/// </summary>
	public void OnClickButtonClose()
	{
		Close();
	}

	
	/// <summary>
	/// 決定ボタンタッチ
	/// </summary>
	public void OnClickButtonDecide()
	{
		// With no callback set the choice is dropped, but the window still closes.
		if (m_ClickButtonDecideFunction != null) {
			int box = 0, btn = 0;
			// A missing checkbox group is walked as an empty array, so box stays 0.
			foreach (SortButton sort in m_SortCheckBoxArray ?? new SortButton[0]) {
				if (sort != null) {
					if (sort.IsActive && sort.IsSelect) {
						box = sort.type;
						break;
					}
				}
			}
			// Only active entries count, so a selection left on an entry that SetData disabled is
			// not reported.
			foreach (SortButton sort in m_SortButtonArray) {
				if (sort != null) {
					if (sort.IsActive && sort.IsSelect) {
						btn = sort.type;
						break;
					}
				}
			}
			// Example: the checkbox selected with type 2 and the button selected with type 5 give
			// a call of (2, 5).
			m_ClickButtonDecideFunction(box, btn);
		}
		Close();
	}

	/// <summary>
	/// Compares by GameObject name, which the Init methods set to a prefix plus an index.
	/// </summary>
	private int CustomCompare(Transform x, Transform y)
	{
		return NameComparison(x.name, y.name);
	}
	/// <summary>
	/// Natural order: names are split into the text before the first run of digits and that number;
	/// text is compared first, then the numbers.
	/// </summary>
	private int NameComparison(string a, string b) {
		bool flag = true;	// アイテム名に数値が含まれているかどうか
		// The lazy prefix stops at the first digit, so "Button12" splits into "Button" and 12; any
		// text after that digit run is dropped from the comparison.
		const string Pattern = @"^(.*?)([0-9]+).*?$";	// 文字列内に数値が含まれているかの チェック用
		Regex regex = new Regex(Pattern);

		//--------------------

		string orgX = a, orgY = b;

		// 同一なら同じ
		if (a == b)
			return 0;

		// Stays null for names without a digit; such names then sort before numbered names that
		// share the same text.
		int? nX = null;
		int? nY = null;
		if (flag)
		{
			// Example: "CheckBox10" against "CheckBox2" give equal prefixes and numbers 10 and 2;
			// the difference 8 puts CheckBox2 first, where a plain string compare would put
			// CheckBox10 first.
			Match match = regex.Match(a);
			if (match.Success)
			{
				a = match.Groups[1].Value;
				nX = System.Convert.ToInt32(match.Groups[2].Value);
			}

			match = regex.Match(b);
			if (match.Success)
			{
				b = match.Groups[1].Value;
				nY = System.Convert.ToInt32(match.Groups[2].Value);
			}
		}

		// String.Compare here uses the current culture.
		int result = String.Compare(a, b);
		if (flag && result == 0)
		{
			// アイテムの名前が同一ならば、数値が入っていない方を先に表示
			if (!nX.HasValue && nY.HasValue)
				result = -1;
			else if (nX.HasValue && !nY.HasValue)
				result = 1;
			else if (!nX.HasValue && !nY.HasValue)
				result = String.Compare(orgX, orgY);
			else
			{
				// The result is the numeric difference; when the numbers are equal, the full names
				// decide.
				result = (nX.HasValue && nY.HasValue ? nX.Value - nY.Value : (int?)null) ?? 0;
				if (result == 0)
					result = String.Compare(orgX, orgY);
			}
		}
		return result;
	}

}
