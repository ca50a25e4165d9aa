/*
 * Drives the window that lists broken tanks, lets the player pick one, and starts either a normal
 * repair into a garage slot or a quick repair. SetData stores the shared server data and control
 * parameters, hides the selection menu, disables both action buttons and rebuilds the list. A list
 * item click fills the menu and enables the buttons. The repair buttons read the selection back
 * from the adapter's item data, then send an HTTP request with scene input locked. The response
 * handlers update the shared garage and tank records in place, refresh the footer damage badge and
 * unlock input; a quick repair first passes through a confirmation dialog.
 */
using UnityEngine;
using System.Collections.Generic;

using DrariLia;
public class PanzerRepairSelectPanzerController : AppWindowBase, IWindowController
{
    [SerializeField, DisplayName("ListItemAdapter")]
    private ListItemAdapter m_Adapter;

	[SerializeField, DisplayName("Exist(GameObject)")]
	private GameObject m_ObjExist;

	[SerializeField, DisplayName("Nothing(GameObject)")]
	private GameObject m_ObjNothing;
	/// <summary>
	/// Looked up in Awake among the children of m_ObjNothing; it stays null when that object is not
	/// assigned.
	/// </summary>
	private UILabel m_LabelNothing;

	[BeginGroup("選択メニュー")]
	[SerializeField, DisplayName("親オブジェクト(GameObject)")]
	private GameObject m_ObjSelectMenu;

	[SerializeField, DisplayName("選択戦車名(UILabel)")]
	private UILabel m_LabelPanzerName;

	[SerializeField, DisplayName("選択戦車修理時間(UILabel)"), EndGroup]
	private UILabel m_LabelRepairTime;

	[SerializeField, DisplayName("高速修理ボタン(GameObject)")]
	private GameObject m_ObjFastButton;
	/// <summary>
	/// Both are found in Awake among the children of m_ObjFastButton; SetData and
	/// OnClickButtonListItem null-check the button before toggling it.
	/// </summary>
	private UIButton m_ButtonFast;
	private UILabel m_LabelFast;

	[SerializeField, DisplayName("修理ボタン(GameObject)")]
	private GameObject m_ObjRepairButton;
	private UIButton m_ButtonRepair;
	private UILabel m_LabelRepair;

	/// <summary>
	/// The PanzerData and GarageData objects reached through this are modified in place by the
	/// response handlers, so later reads see the repaired state without a reload.
	/// </summary>
	private FormationScene.FormationServerData m_ServerData;

	/// <summary>
	/// Supplies the garage slot used for a normal repair and the one-shot flag that decides whether
	/// the list is cleared before rebuilding.
	/// </summary>
	private FormationScene.FormationCtrlParam m_CtrlParam;

	/// <summary>
	/// Created on first use by OpenDialogQuickRepair and reused afterwards; its button handler is
	/// reassigned on every open.
	/// </summary>
	private AppDialog m_DialogRepair;

	private AppDialog m_DialogResult;

    private ShopListController m_ShopCtrlList;

	/// <summary>
    ///  Wake up
    /// </summary>
    public override void Awake()
    {
        base.Awake();

		if (m_ObjNothing != null) {
			m_LabelNothing = m_ObjNothing.GetComponentInChildren<UILabel>();
		}

		if (m_ObjFastButton != null) {
			m_ButtonFast = m_ObjFastButton.GetComponentInChildren<UIButton>();
			m_LabelFast = m_ObjFastButton.GetComponentInChildren<UILabel>();
			m_LabelFast.SafeText(TextData.GetText("Panzer", 84001));
		}
		if (m_ObjRepairButton != null) {
			m_ButtonRepair = m_ObjRepairButton.GetComponentInChildren<UIButton>();
			m_LabelRepair = m_ObjRepairButton.GetComponentInChildren<UILabel>();
			m_LabelRepair.SafeText(TextData.GetText("Panzer", 84002));
		}
    }

    /// <summary>
    /// 有効化
    /// </summary>
    public void Enable()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 無効化
    /// </summary>
    public void Disable()
    {
        gameObject.SetActive(false);
    }

	/// <summary>
    /// 閉じる.
    /// </summary>
    /// <param name="deleteEnable"></param>
    public override void Close(bool deleteEnable = false)
    {
        base.Close(deleteEnable);
    }

	/// <summary>
    /// データを設定する
    /// </summary>
    public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
    {
		SettingMenu();

		m_ServerData = serverData;

		m_CtrlParam = ctrlParam;

		// Every refresh starts with nothing selected: the menu stays hidden and both buttons stay
		// disabled until a list item click reports a tank.
		m_ObjSelectMenu.SafeActive(false);

		if (m_ButtonFast != null) {
			m_ButtonFast.isEnabled = false;
		}
		if (m_ButtonRepair != null) {
			m_ButtonRepair.isEnabled = false;
		}

		// The clear flag is consumed here and reset to false, so only the first refresh after
		// someone sets it wipes the adapter.
		CreateList(m_CtrlParam.m_ClearPanzerRepairSelect);

		m_CtrlParam.m_ClearPanzerRepairSelect = false;
	}

	/// <summary>
	/// Collects the tanks that need repair, wraps each in item data carrying the click callback,
	/// and hands them to the adapter with Compare as the ordering. With no such tanks it shows the
	/// empty panel, empties the adapter and turns the footer damage badge off; otherwise the badge
	/// is turned on. Does nothing when no adapter is assigned.
	/// </summary>
	private void CreateList(bool clear)
	{
		if (m_Adapter != null) {

			if (clear) {
				m_Adapter.Clear();
			}

			List<LantaTec.PanzerData> panzerList = new List<LantaTec.PanzerData>();

			foreach (KeyValuePair<int, LantaTec.PanzerData> pair in m_ServerData.m_DictPanzer) {
				// A tank qualifies only when it is flagged as failed and is not already under
				// repair.
				if (pair.Value.IsRepair == false && pair.Value.IsFailure == true) {
					panzerList.Add(pair.Value);
				}
			}

			int panzerCount = panzerList.Count;
			if (panzerCount > 0) {
				m_ObjExist.SafeActive(true);
				m_ObjNothing.SafeActive(false);

                // Data is a struct, so every element starts with selected false; fields are set
                // through the index so they land in the array itself.
                PanzerRepairSelectPanzerListItem.Data[] itemData = new PanzerRepairSelectPanzerListItem.Data[panzerCount];
				for (int i = 0; i < panzerCount; ++i) {

					itemData[i].data = panzerList[i];
					itemData[i].onClickFunction = this.OnClickButtonListItem;
				}

                m_Adapter.Create(itemData, PanzerRepairSelectPanzerListItem.Compare);

				FooterBadgeController footerCtrl = FrontMenu.GetFooterBadgeController();
				footerCtrl.SetFormationDamage(true);
			}
			else {
				m_ObjExist.SafeActive(false);
				m_ObjNothing.SafeActive(true);

				m_LabelNothing.SafeText(TextData.GetText("Panzer", 84003));

				m_Adapter.Clear();

				FooterBadgeController footerCtrl = FrontMenu.GetFooterBadgeController();
				footerCtrl.SetFormationDamage(false);
			}

			// The scroll limit is recalculated only when the adapter was not cleared first.
			if (!clear) {
				m_Adapter.ReCalcScrollLimit();
			}
		}
	}

	/// <summary>
	/// Returns the tank of the first adapter item whose selected flag is set, or null when none is
	/// set or the adapter is empty. The flags are written by the list item's click handling.
	/// </summary>
	private LantaTec.PanzerData SelectPanzer()
	{
		LantaTec.PanzerData selectPanzer = null;

		for (int i = 0, count = m_Adapter.ItemCount; i < count; ++i ) {
			PanzerRepairSelectPanzerListItem.Data itemData = (PanzerRepairSelectPanzerListItem.Data)m_Adapter[i];
			if (itemData.selected == true) {
				selectPanzer = itemData.data;
				break;
			}
		}
		return selectPanzer;
	}

    /// <summary>
    /// Instantiates the shop prefab only once and keeps it. Each call then sets QUEST mode with
    /// ShopListEnd as the end callback and opens it. Returns null if the prefab has no
    /// ShopListController.
    /// </summary>
    public WindowBase CreateShopList()
    {
        if (m_ShopCtrlList == null)
        {
            AppScene appScene = SceneBase.Instance as AppScene;
            GameObject obj = appScene.CreateLinkPrefab("CmnShopPanzerSoul");
            m_ShopCtrlList = obj.GetComponent<ShopListController>();
        }

        if (m_ShopCtrlList != null)
        {
            m_ShopCtrlList.SetData(global::ShopListController.SHOP_MODE.QUEST, ShopListEnd);
            m_ShopCtrlList.Open();
        }

        return m_ShopCtrlList;
    }

    public void ShopListEnd()
    {
    }

	/// <summary>
	/// Ignores ids that are not in the tank dictionary. Otherwise it shows the name and the repair
	/// time, formed as the label text, a space, then CalcRepairTime formatted as hours, minutes and
	/// seconds.
	/// </summary>
	private void OnClickButtonListItem(int tank_id)
	{
		if (m_ServerData.m_DictPanzer.ContainsKey(tank_id)) {
			LantaTec.PanzerData panzerData = m_ServerData.m_DictPanzer[tank_id];

			m_LabelPanzerName.SafeText(panzerData.ShortName);

			string time = TextData.GetText("Panzer", 84005) + " " + CMNUtil.StrTimeCountHMS(panzerData.CalcRepairTime());
			m_LabelRepairTime.SafeText(time);

			m_ObjSelectMenu.SafeActive(true);

			if (m_ButtonFast != null) {
				m_ButtonFast.isEnabled = true;
			}
			if (m_ButtonRepair != null) {
				m_ButtonRepair.isEnabled = true;
			}
		}
	}

	public void OnClickButtonRepair()
	{
		LantaTec.PanzerData selectPanzer = SelectPanzer();
		if (selectPanzer != null) {

			// A normal repair targets the garage slot from the control parameters; no request is
			// sent while nothing is selected.
			RequestRepairStart(m_CtrlParam.m_GarageData.slot_no, selectPanzer.tank_id);
		}
	}

	public void OnClickButtonQuickRepair()
	{
		OpenDialogQuickRepair();
	}

	/// <summary>
	/// Opens the reused yes/no dialog for the selected tank. It shows the user's real_money value
	/// as the price text. A null user param counts as 0. Example: with real_money 3, the dialog's
	/// handler sends the quick repair; with 0, it adds error text and the handler opens the shop
	/// instead.
	/// </summary>
	private void OpenDialogQuickRepair()
	{
		LantaTec.PanzerData selectPanzer = SelectPanzer();
		if (selectPanzer == null) {
			return;
		}
		
		if (m_DialogRepair == null) {
			Camera camera = SceneBase.Instance.UICamera();
			// Parented under the "Panel" child of the UI camera when the camera exists; otherwise
			// it is given a null parent.
			m_DialogRepair = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogQuickRepair", (camera != null) ? camera.transform.Find("Panel") : null);
		}

		string title;
		string description;
		string price;
		string error;

		LantaTec.UserParamData userParam = FrontMenu.GetUserParam();
		int panzerSoul = (userParam != null) ? userParam.real_money : 0;

		title = TextData.GetText("Panzer", 84015);
		if (panzerSoul > 0) {
			description = TextData.GetText("Panzer", 84016);
			price = CMNUtil.StrFormat(TextData.GetText("Common", 20006), new string[] { panzerSoul.ToString() } );
			error = string.Empty;
			m_DialogRepair.ButtonFunction = OnClickDialogButtonQuickRepair;
		}
		else {
			description = TextData.GetText("Panzer", 84016);
			price = CMNUtil.StrFormat(TextData.GetText("Common", 20006), new string[] { panzerSoul.ToString() } );
			error = TextData.GetText("Panzer", 84017);
			m_DialogRepair.ButtonFunction = OnClickDialogButtonQuickRepairError;
		}

		m_DialogRepair.SetDataNotice(title ,description, price, error, null);
		m_DialogRepair.SetButtonText(TextData.GetText("System", 10101), TextData.GetText("System", 10102));
		m_DialogRepair.Open();
	}
	
	private void OnClickDialogButtonQuickRepair(int result)
	{
		// Result 1 reads the selection again at click time, so the request uses whatever is
		// selected when the button is pressed.
		if (result == 1) {
			LantaTec.PanzerData selectPanzer = SelectPanzer();
			if (selectPanzer != null) {
				RequestQuickRepair(selectPanzer.tank_id);
			}
		}
		else if (result == 0) {
		}
	}

	private void OnClickDialogButtonQuickRepairError(int result)
	{
		// Result 1 opens the shop list in place of a repair; result 0 does nothing.
		if (result == 1) {

            CreateShopList();
		}
		else if (result == 0) {
		}
	}

	/// <summary>
	/// Creates the OK-only result dialog on first use and reuses it; it is opened after a
	/// successful quick repair.
	/// </summary>
	private void OpenDialogQuickRepairResult()
	{
		if (m_DialogResult == null) {
			Camera camera = SceneBase.Instance.UICamera();
			m_DialogResult = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "DialogResult", (camera != null) ? camera.transform.Find("Panel") : null);
		}

		string title = TextData.GetText("Panzer", 84020);
		string description = TextData.GetText("Panzer", 84021);

		m_DialogResult.SetData(title, description, null);
		m_DialogResult.SetButtonText(TextData.GetText("System", 10101), null);
		m_DialogResult.Open();
	}

	private void RequestRepairStart(int slot_no, int tank_id)
	{
		FormationScene formationScene = SceneBase.Instance as FormationScene;
		// Input stays locked until ResponseRepairStart runs, which unlocks it first, before any
		// success check.
		formationScene.LockInput();

		RequestData_FormationRepairStart request = new RequestData_FormationRepairStart();
		request.slot_no = slot_no;
		request.tank_id = tank_id;

		HttpRequestManager.Request(HttpRequestDefine.FORMATION_REPAIR_START, request, ResponseRepairStart);
	}

	private void ResponseRepairStart(HttpMsgPackRequest response)
	{
		FormationScene formationScene = SceneBase.Instance as FormationScene;
		formationScene.UnLockInput();

		if (response.isSuccess) {
			
			ResponseData_FormationRepairStart responseData = response.GetResponseData<ResponseData_FormationRepairStart>();
			if (responseData != null && responseData.isSuccess) {

				// Only the first garage whose slot_no matches the response is updated, and Init
				// runs after its fields are copied.
				foreach (LantaTec.GarageData garage in m_ServerData.m_GarageArray) {
					if (garage != null && garage.slot_no == responseData.slot_no) {
						garage.tank_id = responseData.tank_id;
						garage.complete_date = responseData.complete_date;
						garage.complete_sec = responseData.complete_sec;
						garage.Init();
						break;
					}
				}

				LantaTec.PanzerData panzerData = null;
				if (m_ServerData.m_DictPanzer.ContainsKey(responseData.tank_id)) {
					panzerData = m_ServerData.m_DictPanzer[responseData.tank_id];
				}
				if (panzerData != null) {
					// Init runs before the two assignments, so repair_time and in_warehouse keep
					// the values set here.
					panzerData.Init();
					panzerData.repair_time = responseData.complete_sec;
					panzerData.in_warehouse = true;
				}

				// The badge is on when any tank outside the warehouse has hp below its maximum;
				// the loop stops at the first match, and an empty dictionary leaves it off.
				bool isFlag = false;
				foreach (LantaTec.PanzerData panzer in m_ServerData.m_DictPanzer.Values) {
					isFlag = ( panzer.in_warehouse == false && panzer.hp_current < panzer.hp_max );
					if (isFlag == true) {
						break;
					}
				}

				FooterBadgeController footerCtrl = FrontMenu.GetFooterBadgeController();
				footerCtrl.SetFormationDamage(isFlag);

				formationScene.ChangeBackHistory(true);
			}
		}
	}

	private void RequestQuickRepair(int tank_id)
	{
		FormationScene formationScene = SceneBase.Instance as FormationScene;
		// Locked here and unlocked at the start of ResponseQucikRepair.
		formationScene.LockInput();

		RequestData_FormationRepairQuick request = new RequestData_FormationRepairQuick();
		request.tank_id = tank_id;

		HttpRequestManager.Request(HttpRequestDefine.FORMATION_REPAIR_QUICK, request, ResponseQucikRepair);

	}

	private void ResponseQucikRepair(HttpMsgPackRequest response)
	{
		FormationScene formationScene = SceneBase.Instance as FormationScene;
		formationScene.UnLockInput();

		if (response.isSuccess) {

			ResponseData_FormationRepairQuick responseData = response.GetResponseData<ResponseData_FormationRepairQuick>();
			if (responseData != null && responseData.isSuccess) {

				LantaTec.PanzerData panzerData = null;
				if (m_ServerData.m_DictPanzer.ContainsKey(responseData.tank_id)) {
					panzerData = m_ServerData.m_DictPanzer[responseData.tank_id];
				}
				if (panzerData != null) {

					// Mirrors the repair locally: full hp, out of the warehouse and no remaining
					// repair time.
					panzerData.hp_current = panzerData.hp_max;
					panzerData.in_warehouse = false;
					panzerData.repair_time = 0;
				}

				UserInfoController userCtrl = FrontMenu.GetUserParamController();

				if(userCtrl != null)
				{
					//ユーザー情報
		            userCtrl.UsePanzerSoul(1, true);
				}
				
				//refresh
				SetData(m_ServerData, m_CtrlParam);

				OpenDialogQuickRepairResult();
			}
		}
	}
}
