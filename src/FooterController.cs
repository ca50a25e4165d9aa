/*
 * Drives the bottom footer, which holds a global menu and a selection menu. The global menu's
 * child buttons are sorted by name and wired to OnClickButton with their sorted index. The
 * selection menu has select, result, level and exp labels plus decide and cancel buttons. A click
 * index passes through the optional HookEvent predicate before it becomes a scene name handed to
 * SceneBase. InitSelectMenu or the five-argument SetSelectMenu should run before the other
 * overloads, since only it stores the maximum shown after the slash. Decide buttons and button
 * labels arrive later through ReceiveLinkPrefab, so texts set earlier are cached and applied when
 * they arrive.
 */
using UnityEngine;
using System;
using DrariLia;

/// <summary>
/// footerコントローラークラス
/// </summary>
public class FooterController : CEIBehaviour, IWindowController {

	/// <summary>
	/// グローバルメニュー1個分のstructure
	/// </summary>
	[Serializable]
	private struct GroupLabel {
		public UILabel m_LabelTitle;
		public UILabel m_LabelValue;

		public string Title {
			get { return m_LabelTitle.text; }
			set { m_LabelTitle.SafeText(value); }
		}

		public string Value {
			get { return m_LabelValue.text; }
			set { m_LabelValue.SafeText(value); }
		}

		/// <summary>
		/// Toggles the title and value objects together, and each label is null-checked, so a group
		/// with only one label assigned still works.
		/// </summary>
		public void SetActive(bool _active) {
			if (m_LabelTitle != null) {
				m_LabelTitle.gameObject.SafeActive(_active);
			}
			if (m_LabelValue != null) {
				m_LabelValue.gameObject.SafeActive(_active);
			}
		}
	}

	// Member ----------=====
	[SerializeField][DisplayName("初期位置")]
	private Vector3 m_InitPosition = new Vector3(0, -320, 0);

	/// <summary>
	/// Texts passed to SetSelectMenuButtonText are kept here so that ReceiveLinkPrefab can apply
	/// them to labels linked after that call; an empty string means there is no pending text.
	/// </summary>
	private string m_TextButtonDecide = string.Empty;
	private string m_TextButtonCancel = string.Empty;

	[SerializeField][DisplayName("グローバルメニュー[GameObject]")]
	private GameObject m_ObjGlobalMenu;				//通常時本体
	[SerializeField][DisplayName("選択メニュー[GameObject]")]
	private GameObject m_ObjSelectMenu;				//選択時本体

	[SerializeField][DisplayName("選択")]
	private GroupLabel	m_GroupSelect;
	[SerializeField][DisplayName("結果")]
	private GroupLabel	m_GroupResult;
	[SerializeField][DisplayName("レベル")]
	private GroupLabel	m_GroupLevel;
	[SerializeField][DisplayName("獲得経験値")]
	private GroupLabel	m_GroupExp;
	[SerializeField][DisplayName("経験値ゲージ")]
	private ExpGauge	m_GaugeExp;

	[SerializeField][DisplayName("テロップ")]
	private Marquee		m_Marquee;					//テロップ
	[SerializeField][DisplayName("バッジ制御")]
	private FooterBadgeController m_BadgeCtrl;		//バッジ管理

	[SerializeField][DisplayName("対戦ボタンのON")]
	GameObject	m_PvPEnableButton;
	[SerializeField][DisplayName("対戦ボタンのOFF")]
	GameObject	m_PvPDisableButton;

	/// <summary>
	/// Set only by ReceiveLinkPrefab for link number 0, and null until then; the SetSelectMenu
	/// overloads skip toggling the decide buttons while it is null.
	/// </summary>
	UIButton[]	m_ButtonDecideArray;
	UILabel		m_LabelButtonDecide;
	UILabel		m_LabelButtonCancel;
	Action		m_ClickButtonSelectMenuDecide;	//Buttonイベント（決定ボタン）
	Action		m_ClickButtonSelectMenuCancel;	//Buttonイベント（キャンセルボタン）

	/// <summary>
	/// Denominator of the "n/max" select text; only the five-argument SetSelectMenu sets it (also
	/// reached through InitSelectMenu), and the other two overloads read it.
	/// </summary>
	private int m_SelectMax = 0;					//クエスト最大

	/// <summary>
	/// Global menu children in name order, so position i is the object whose button reports index i
	/// to OnClickButton; null until Awake finds a global menu.
	/// </summary>
	private GameObject[] m_GlobalMenuList;
	/// <summary>
	/// Last PvP state given to SetPvPActive(bool); it starts false, so the parameterless overload
	/// shows the disabled button until a server value arrives.
	/// </summary>
	private bool m_IsEnablePvP;

	/// <summary>
	/// NGUI-Buttonからのイベント通知を受け取るためのイベントAPI
	/// 返値がfalseの場合は、シーンチェンジが行われない！
	/// </summary>
	public event Predicate<int> HookEvent;

	/// <summary>
	/// テロップ
	/// </summary>
	public Marquee Telop {
		get { return m_Marquee; }
	}

	/// <summary>
	/// バッジコントローラー
	/// </summary>
	public FooterBadgeController BadgeCtrl {
		get { return m_BadgeCtrl; }
	}

	// Use this for initialization
	void Awake() {
		// positionの設定
		transform.localPosition = this.m_InitPosition;

		// 直下に並んでいるButtonのUIButtonParameter付与
		int count = 0;
		// Children are sorted by name with string.Compare, so each entry's click index depends on
		// its name, not its sibling order; for example, children named B then A get index 0 for A
		// and 1 for B.
		if (m_ObjGlobalMenu != null) {
			int buttonCount = m_ObjGlobalMenu.transform.childCount;
			GameObject[] objBtnArray = new GameObject[buttonCount];
			for (int i = 0; i < buttonCount; i++) {
				objBtnArray[i] = m_ObjGlobalMenu.transform.GetChild(i).gameObject;
			}
			// footerメニューの整理
			Array.Sort(objBtnArray, (GameObject a, GameObject b) => {
				return string.Compare(a.name, b.name);
			});
			m_GlobalMenuList = objBtnArray;

			// UIButtonコンポーネント取得
			UIButton[] btns = new UIButton[buttonCount];
			// GetComponentInChildren takes the first UIButton on or under each child, so each
			// sorted entry contributes one button at the same position.
			for (int i = 0; i < buttonCount; i++) {
				btns[i] = objBtnArray[i].GetComponentInChildren<UIButton>();
			}
			// 各ボタンに設定
			foreach (var btn in btns) {
				// NGUI's EventDelegate calls OnClickButton by name and fills its single parameter
				// from the UIButtonParameter's value field, which is how OnClickButton receives an
				// int index.
				EventDelegate ed = new EventDelegate();
				ed.target = this;
				ed.methodName = "OnClickButton";
				UIButtonParameter param = btn.gameObject.GetComponent<UIButtonParameter>();
				if (param == null) {
					param = btn.gameObject.AddComponent<UIButtonParameter>();
				}
				// The count advances in the same sorted order as m_GlobalMenuList, which keeps the
				// click index and the GetGlobalMenuObj index aligned; an existing
				// UIButtonParameter gets its value overwritten.
				param.value = count++;	//インデックス値を入れておく
				ed.parameters[0].obj = param;
				ed.parameters[0].field = "value";
				EventDelegate.Add(btn.onClick, ed);
			}
		}

		// 選択メニューは念のためOFFっとく
		m_ObjSelectMenu.SafeActive(false);
	}

	/// <summary>
	/// この画面の表示
	/// </summary>
	public void Enable() {
		this.gameObject.SetActive(true);
	}

	/// <summary>
	/// この画面の非表示
	/// </summary>
	public void Disable() {
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// 持ち場シーンメニューの有効化
	/// </summary>
	public void EnableMenu() {
		m_ObjGlobalMenu.SetActive(true);
	}

	/// <summary>
	/// 持ち場シーンメニューの無効化
	/// </summary>
	public void DisableMenu() {
		m_ObjGlobalMenu.SetActive(false);
	}

	/// <summary>
	/// テロップの有効化
	/// </summary>
	public void EnableTelop() {
		if (m_Marquee != null) {
			m_Marquee.Enable();
		}
	}

	/// <summary>
	/// テロップの無効化
	/// </summary>
	public void DisableTelop() {
		if (m_Marquee != null) {
			m_Marquee.Disable();
		}
	}

	/// <summary>
	/// ポップアップを開く(UIButton 連携用)
	/// </summary>
	/// <param name="value">  </param>
	public void OnClickButton(object value) {
		// Only string and int payloads are recognised; a string is just logged, and it leaves
		// index at -1, which matches no case below.
		string type = string.Empty;
		if (value.GetType() == typeof(string)) {
			type = (string)value;
			CMNDebug.Log("OnClickButton: " + type);
		}

		int index = -1;
		if (value.GetType() == typeof(int)) {
			index = (int)value;
			CMNDebug.Log("OnClickButton: " + index);
		}

		// Hook登録していたら実行
		bool has = true;
		// With several subscribers, only the last one's return value counts, as for any multicast
		// delegate. A false result keeps the hook registered and skips the scene change, because
		// the hook is then expected to change scene itself.
		if (HookEvent != null) {
			has &= HookEvent(index);
		}
		if (has) {
			// Hookは念のためクリアしておく
			HookEvent = null;

			// The hook is cleared before mapping, so it handles at most one accepted click; an
			// index outside 0 to 6 still clears it but leaves signature empty.
			string signature = string.Empty;
			string function = string.Empty;
			switch (index) {
				case 0: signature = "Mypage"; function = HttpRequestDefine.MYPAGE_INIT.action; break;	// マイページ画面へ
				case 1: signature = "Quest";  function = HttpRequestDefine.QUEST_INIT.action; break;	// クエスト画面へ
				case 2: signature = "PvpMenu";  function = HttpRequestDefine.PVP_INIT.action; break;	// バトル画面へ
				case 3: signature = "Formation"; function = HttpRequestDefine.FORMATION_INIT.action; break;	// 編成画面へ
				case 4: signature = "Gacha";  function = HttpRequestDefine.GACHA_INIT.action; break;	// 召喚画面へ
				case 5: signature = "Shop";   function = HttpRequestDefine.SHOP_INIT.action; break;	// ショップ画面へ
				case 6: signature = "AppMenu";  break;	// app内メニューへ
			}
			// Only signature reaches ChangeScene; nothing happens when no case matched or no
			// SceneBase instance exists.
			if (!string.IsNullOrEmpty(signature)
				&& SceneBase.Instance != null) {
				SceneBase.Instance.ChangeScene(signature, null);
			}
		} else {
			// Hook内でシーンチェンジを行うため、ここでは何もしない
		}
	}

	/// <summary>
	/// 決定ボタンイベント発火
	/// </summary>
	public void OnClickButtonSelectMenuDecide() {
		// Both callbacks come from InitSelectMenu; while a callback is null, its click does
		// nothing.
		if (m_ClickButtonSelectMenuDecide != null) {
			m_ClickButtonSelectMenuDecide();
		}
	}
	/// <summary>
	/// キャンセルボタンイベント発火
	/// </summary>
	public void OnClickButtonSelectMenuCancel() {
		if (m_ClickButtonSelectMenuCancel != null) {
			m_ClickButtonSelectMenuCancel();
		}
	}

	/// <summary>
	/// フッター部分の初期化(初期は通常メニュー表示)
	/// </summary>
	public void Init() {
		// Returns to the global menu only while the select menu is visible in the hierarchy; with
		// the footer itself inactive, activeInHierarchy is false and nothing changes.
		if (m_ObjGlobalMenu != null && m_ObjSelectMenu != null) {
			if(m_ObjSelectMenu.activeInHierarchy) {
				m_ObjGlobalMenu.SetActive(true);
				m_ObjSelectMenu.SetActive(false);
			}
		}
	}

	/// <summary>
	/// フッター部分の変更(通常メニュー・選択メニュー切り替え)
	/// </summary>
	public void ChangeMenu() {

		if(m_ObjGlobalMenu != null && m_ObjSelectMenu != null) {
			// Switches based on which menu is visible in the hierarchy; when neither is, for
			// example with the footer disabled, both stay as they are.
			if(m_ObjGlobalMenu.activeInHierarchy == true){
				m_ObjGlobalMenu.SetActive(false);
				m_ObjSelectMenu.SetActive(true);
			} else if(m_ObjSelectMenu.activeInHierarchy == true) {
				m_ObjGlobalMenu.SetActive(true);
				m_ObjSelectMenu.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 選択肢メニュー初期化
	/// </summary>
	/// <param name="select_title">Select title.</param>
	/// <param name="select_max">Select max.</param>
	/// <param name="result_title">Result title.</param>
	/// <param name="decideFunction">Decide function.</param>
	/// <param name="cancelFunction">Cancel function.</param>
	public void InitSelectMenu(string select_title, int select_max, string result_title, Action decideFunction = null, Action cancelFunction = null) {
		// Both callbacks are replaced on every call, so omitting one clears any earlier callback;
		// the labels restart at 0/select_max and 0.
		m_ClickButtonSelectMenuDecide = decideFunction;
		m_ClickButtonSelectMenuCancel = cancelFunction;

		SetSelectMenu(select_title, 0, select_max, result_title, 0);
	}

	/// <summary>
	/// 選択したメニュー
	/// </summary>
	/// <param name="select_num">Select number.</param>
	/// <param name="result_value">Result value.</param>
	public void SetSelectMenu(int select_num, int result_value) {
		// Uses m_SelectMax from the last five-argument call; for example, select_num 3 after
		// InitSelectMenu with select_max 10 shows "3/10".
		m_GroupSelect.Value = select_num + "/" + m_SelectMax;
		m_GroupResult.Value = result_value.ToString();

		// Decide buttons are enabled only when at least one item is selected; a select_num of 0
		// disables them.
		var flag = select_num > 0 ? true : false;
		if (m_ButtonDecideArray != null) {
			foreach (var btn in m_ButtonDecideArray) {
				btn.isEnabled = flag;
			}
		}
	}

	/// <summary>
	/// 結果仕様変更(レベルアップ有り、経験値ありバージョン)
	/// </summary>
	/// <param name="select_num">Select number.</param>
	/// <param name="result_value">Result value.</param>
	/// <param name="level_now">Level now.</param>
	/// <param name="level_max">Level max.</param>
	/// <param name="level_up">If set to <c>true</c> level up.</param>
	/// <param name="now_exp">Now exp.</param>
	/// <param name="get_exp">Get exp.</param>
	/// <param name="exp_from">Exp from.</param>
	/// <param name="exp_to">Exp to.</param>
	/// <param name="over">If set to <c>true</c> over.</param>
	public void SetSelectMenu(int select_num, int result_value, int level_now, int level_max, bool level_up, int now_exp, int get_exp, int exp_from, int exp_to, bool over) {
		// 各ラベルアクティブ属性
		m_GroupSelect.SetActive(true);
		// Unlike the five-argument overload, this one shows the level group, the exp group and the
		// gauge, and it takes its titles from text table entries.
		m_GroupResult.SetActive(true);
		m_GroupLevel.SetActive(true);
		m_GroupExp.SetActive(true);
		m_GaugeExp.gameObject.SetActive(true);

		// 各ラベルタイトルの有効化
		m_GroupSelect.Title = TextData.GetText("Common", 20014);
		m_GroupSelect.Value = select_num + "/" + m_SelectMax;
		m_GroupResult.Title = TextData.GetText("Common", 20015);
		m_GroupResult.Value = result_value.ToString();
		m_GroupExp.Title = TextData.GetText("Common", 20018);
		m_GroupExp.Value = get_exp.ToString();
		m_GroupLevel.Title = TextData.GetText("Common", 20017); //レベル
		// Uses NGUI colour markup: with level_up true, level_now 5 and level_max 50, the value
		// reads "[FF0000]5[-]/50", with the current level in red.
		string _lvup = level_up ? "[FF0000]" + level_now.ToString() + "[-]" : level_now.ToString();
		// The gauge call below gets a max flag that is true only when level_now equals a positive
		// level_max, so a level_max of 0 never counts as maxed.
		m_GroupLevel.Value = _lvup + "/" + level_max.ToString();
		// EXPゲージ更新
		m_GaugeExp.SetData(now_exp, get_exp, exp_from, exp_to, level_up, (level_now == level_max && level_max > 0), string.Empty);

		//クエストチャレンジ可能回数関連
		bool flag = select_num > 0 ? true : false;
		// The over flag overrides the select-count rule: the result turns red with a text-table
		// suffix, and the decide buttons are disabled even when select_num is above 0.
		if(over == true){
			m_GroupResult.Value = "[FF0000]" + result_value.ToString() + TextData.GetText("Panzer", 83100) + "[FFFFFF]";
			flag = false;
		}

		if (m_ButtonDecideArray != null) {
			foreach (var btn in m_ButtonDecideArray) {
				btn.isEnabled = flag;
			}
		}
	}

	/// <summary>
	/// 結果仕様変更
	/// </summary>
	/// <param name="select_title">Select title.</param>
	/// <param name="select_num">Select number.</param>
	/// <param name="select_max">Select max.</param>
	/// <param name="result_title">Result title.</param>
	/// <param name="result_value">Result value.</param>
	public void SetSelectMenu(string select_title, int select_num, int select_max, string result_title, int result_value) {
		//各ラベルアクティブ属性
		m_GroupSelect.SetActive(true);
		m_GroupResult.SetActive(true);
		// Hides the level, exp and gauge parts so that only select and result remain.
		m_GroupLevel.SetActive(false);
		m_GroupExp.SetActive(false);
		m_GaugeExp.gameObject.SetActive(false);

		//各ラベルタイトルの有効化
		m_GroupSelect.Title = select_title;
		// select_max is stored so that the shorter overloads keep using it as the denominator
		// until this runs again.
		m_GroupSelect.Value = select_num + "/" + select_max;
		m_GroupResult.Title = result_title;
		m_GroupResult.Value = result_value.ToString();

		//各表示数値更新用
		m_SelectMax = select_max;
	}

	/// <summary>
	/// Caches both texts for labels not yet linked through ReceiveLinkPrefab, and also writes them
	/// to labels already linked.
	/// </summary>
	public void SetSelectMenuButtonText(string decide, string cancel) {
		m_TextButtonDecide = decide;
		m_TextButtonCancel = cancel;
		m_LabelButtonDecide.SafeText(decide);
		m_LabelButtonCancel.SafeText(cancel);
	}

	/// <summary>
	/// Link number 0 is the decide prefab and supplies all its UIButtons and its first UILabel;
	/// number 1 supplies only the cancel label; other numbers are ignored. A cached non-empty text
	/// is applied at once, so this call and SetSelectMenuButtonText may come in either order.
	/// </summary>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		var btns = param.gmo.GetComponentsInChildren<UIButton>();
		var label = param.gmo.GetComponentInChildren<UILabel>();
		if(param.number == 0) {
			m_ButtonDecideArray = btns;
			m_LabelButtonDecide = label;
			if (!string.IsNullOrEmpty(m_TextButtonDecide)) {
				m_LabelButtonDecide.SafeText(m_TextButtonDecide);
			}
		} else if(param.number == 1) {
			m_LabelButtonCancel = label;
			if (!string.IsNullOrEmpty(m_TextButtonCancel)) {
				m_LabelButtonCancel.SafeText(m_TextButtonCancel);
			}
		}
	}

	/// <summary>
	/// グローバルメニューの指定を取得する.
	/// </summary>
	/// <returns></returns>
	/// <param name="_index">Index.</param>
	public GameObject GetGlobalMenuObj(int _index) {
		// Out-of-range indices are clamped rather than rejected: with seven entries, -3 returns
		// entry 0 and 9 returns entry 6. The result is null only when the list is missing or
		// empty.
		if (m_GlobalMenuList == null
			|| m_GlobalMenuList.Length == 0) {
			return null;
		}

		int index = _index;
		if(index < 0){
			index = 0;
		}
		if(index >= m_GlobalMenuList.Length) {
			index = m_GlobalMenuList.Length - 1;
		}

		return m_GlobalMenuList[index];
	}

	/// <summary>
	/// Reapplies the stored PvP state; SwitchDisplayFooter calls it so the buttons match the last
	/// server value after the footer is shown again.
	/// </summary>
	public void SetPvPActive() {
		SetPvPActive(m_IsEnablePvP);
	}

	/// <summary>
	/// The enabled and disabled buttons always take opposite states, and the value is stored for
	/// the parameterless overload.
	/// </summary>
	public void SetPvPActive(bool active) {
		m_IsEnablePvP = active;
		if (m_PvPEnableButton != null) {
			m_PvPEnableButton.SafeActive(active);
		}
		if (m_PvPDisableButton != null) {
			m_PvPDisableButton.SafeActive(!active);
		}
	}
}
