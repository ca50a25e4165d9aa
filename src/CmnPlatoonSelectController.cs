/*
 * Shows a window for picking which platoon to send out and confirming the choice to the server.
 * SetData stores the platoons, the server setting, the mode, the stage and the cost limit, then
 * fills the rank and cost labels, five team rows, the condition text and five tabs for the
 * selected platoon. Team rows and tabs add themselves through the LinkPrefab callbacks, and these
 * must have run before SetData indexes m_TeamList and m_TabList by position. Tab presses change
 * m_platoonNum and redraw. The decide button checks the platoon for the current mode. If the
 * choice differs from the setting, it writes the setting, calls UpdateFunc and sends a request,
 * then closes once m_requestCount is back to zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using LantaTec;

/// <summary>
/// 共通出動部隊選択
/// </summary>
public class CmnPlatoonSelectController : WindowBase, IWindowController
{
    /// <summary>
    /// Number of team rows that SetData fills, so both m_TeamList and a non-null sorted team array
    /// need at least five entries.
    /// </summary>
    private const int TEAM_NUM = 5;
    /// <summary>
    /// Number of tabs. Tab index i stands for platoon number i + 1, so platoon numbers run from 1
    /// to 5.
    /// </summary>
    private const int PLATOON_NUM = 5;

    //部隊番号
    private int m_platoonNum = 0;
    //設定保持用
    private FormationServerSetting m_setting = null;
   //部隊データ保持用
    private PlatoonData[] m_Platoon;
    /// <summary>
    /// Kept, like the other stored arguments, so the close button and tab presses can call SetData
    /// again with the same inputs.
    /// </summary>
    private StageData m_Stage;
    //レイヤー設定するときはUIRootを持ってくる
    private GameObject m_Parent;
    //ダイアログ
    private AppDialog m_Dialog;

    //チームリストのチーム番号
    private List<CmnPlatoonSelectTeamInfo> m_TeamList = new List<CmnPlatoonSelectTeamInfo>();
    //タブ切り替え用
    private List<CmnPlatoonSelectTab> m_TabList = new List<CmnPlatoonSelectTab>();

    /// <summary>
    /// Count of requests still waiting for a response. It goes up before sending and down in the
    /// response callback whether or not the request succeeded, and RequestWait polls it until it
    /// reaches zero.
    /// </summary>
    private int m_requestCount = 0;

    #region "Editor参照"

    /// <summary>
    /// Gets the selected platoon's converted rank, or a fixed sheet text when no platoon with that
    /// number is found.
    /// </summary>
    [BeginGroup("操作対象の設定")]
    [DisplayName("合計ランク表示用ラベル")]
    [SerializeField]
    private UILabel m_TotalRank = null;
    [DisplayName("合計コスト表示用ラベル")]
    [SerializeField]
    private UILabel m_TotalCost = null;

    /// <summary>
    /// Holds the sortie condition text, built differently for each EType in SetData.
    /// </summary>
    [DisplayName("出撃不可情報表示用ラベル")]
    [SerializeField]
    private UILabel m_InfoLabel = null;
    /// <summary>
    /// Optional object, null-checked, shown only when a stage is given and that stage has
    /// isLimitCharaOrPanzer set.
    /// </summary>
    [DisplayName("左ボタン")]
    [SerializeField]
    private GameObject m_LeftButtonObj = null;

    /// <summary>
    /// Caption labels filled from the text sheet by InitLabel.
    /// </summary>
    [DisplayName("Labels")]
    [SerializeField]
    private LabelData m_Labels = new LabelData();

    /// <summary>
    /// Chooses the checks. ePvE checks against the stage and the stage's own cost_limit, ePvS
    /// compares only cost with m_CostLimit, and ePvP goes through the default branches, which check
    /// completeness.
    /// </summary>
    public enum EType
    {
        ePvE,
        ePvP,
        ePvS,
    }

    /// <summary>
    /// Called from OnPressDecideButton only when the selected platoon changed, after the setting is
    /// written and before the request is sent.
    /// </summary>
    System.Action m_UpdateFunc = null;
    public System.Action UpdateFunc
    {
        get { return m_UpdateFunc; }
        set { m_UpdateFunc = value; }
    }
    /// <summary>
    /// Receives the currently selected platoon, which is null if no platoon has that number.
    /// </summary>
    System.Action<PlatoonData> m_LeftButtonFunc = null;
    public System.Action<PlatoonData> LeftButtonFunc
    {
        get { return m_LeftButtonFunc; }
        set { m_LeftButtonFunc = value; }
    }

    CmnPlatoonSelectController.EType m_Type = CmnPlatoonSelectController.EType.ePvE;
    /// <summary>
    /// A value of 0 or less means no limit is shown in the cost text. ePvS also compares cost
    /// against this value.
    /// </summary>
    int m_CostLimit = 0;

    #endregion

    /// <summary>
    /// Both dialogs are created on first use and reused afterwards; their texts are set again on
    /// every open.
    /// </summary>
    AppDialog m_CostOverDialog = null;
    AppDialog m_NotCompleteDialog = null;

    [System.Serializable]
    public struct LabelData
    {
        [DisplayName("TotalRank")]      public UILabel TotalRank;
        [DisplayName("TotalCost")]      public UILabel TotalCost;
        [DisplayName("ButtonFormation")] public UILabel ButtonFormation;
        [DisplayName("ButtonDecide")]   public UILabel ButtonDecide;
        [DisplayName("ButtonAttackRestrict")] public UILabel ButtonAttackRestrict;
        [DisplayName("Attention")]      public UILabel Attention;
    }

    /// <summary>
    /// Runs at the start of every SetData, so captions are rewritten on each redraw.
    /// </summary>
    private void InitLabel()
    {
        m_Labels.TotalRank.text           = DrariLia.TextData.GetText(LantaTec.ETextSheetID.ZALVANOR, 900079);
        m_Labels.TotalCost.text           = DrariLia.TextData.GetText(LantaTec.ETextSheetID.ZALVANOR, 900080);
        m_Labels.ButtonAttackRestrict.text= DrariLia.TextData.GetText(LantaTec.ETextSheetID.ZALVANOR, 900081);
        m_Labels.ButtonFormation.text     = DrariLia.TextData.GetText(LantaTec.ETextSheetID.ZALVANOR, 900082);
        m_Labels.ButtonDecide.text        = DrariLia.TextData.GetText(LantaTec.ETextSheetID.ZALVANOR, 900083);
        m_Labels.Attention.text           = DrariLia.TextData.GetText(LantaTec.ETextSheetID.ZALVANOR, 900084);
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// データセット
    /// </summary>
    public void SetData(
      GameObject _parent,
      PlatoonData[] _platoon,
      FormationServerSetting _setting,
      CmnPlatoonSelectController.EType _type,
      StageData _stage = null,
      int _cost_limit = 0
      )
    {
        InitLabel();
        m_setting = _setting;
        m_Platoon = _platoon;
        m_Stage = _stage;
        m_CostLimit = _cost_limit;
        m_Type = _type;

        // Falls back to the saved selection only while nothing has been picked (0 or less), so a
        // tab choice survives later SetData calls. Example: if select_platoon_no is 3, the first
        // call gives 3; after a press on tab 2, SetData keeps 2.
        if (m_platoonNum <= 0)
        {
            m_platoonNum = m_setting.select_platoon_no;
        }

        //部隊検索
        PlatoonData platoon = AppUtil.SearchPlatoon(m_Platoon, m_platoonNum);

        //部隊データの取得
        if (platoon != null)
        {
            m_TotalRank.text = AppUtil.ConvertRankPlatoon(platoon.Rank);

            string txt = string.Empty;
            if (m_CostLimit > 0)
            {
                // An over-limit cost gets a colour tag. With cost 120 and limit 100 the text is
                // "[FF0000]120[-]/100"; with cost 80 it is "80/100"; with no limit it is just
                // "80".
                string cost = (platoon.Cost <= m_CostLimit) ? platoon.Cost.ToString() : "[FF0000]" + platoon.Cost.ToString() + "[-]";
                txt = cost + "/" + m_CostLimit.ToString();
            }
            else
            {
                txt = platoon.Cost.ToString();
            }
            m_TotalCost.color = Color.white;
            m_TotalCost.SafeText("[414141FF]" + txt + "[-]");
        }
        else
        {
            // No platoon with this number: fallback rank text and a cost of 0.
            m_TotalRank.text = DrariLia.TextData.GetText(LantaTec.ETextSheetID.COMMON, 20002);
            m_TotalCost.text = "0";
        }

        m_Parent = _parent;

        //チーム順にソートしたチーム配列を取得
        TeamData[] teamArray = AppUtil.GetSortTeamArray(platoon);
        for (int i = 0; i < TEAM_NUM; ++i)
        {
            TeamData team = (teamArray != null) ? teamArray[i] : null;
            // The leader flag comes from the team itself. For an empty row, only the first row (i
            // == 0) is treated as leader. The PvE mode is passed on as the row's check flag.
            m_TeamList[i].SetData(team, (m_Type == CmnPlatoonSelectController.EType.ePvE), _stage, (team != null) ? team.IsLeader : (i == 0));
        }

        //出撃不可情報表示
        switch (m_Type)
        {
        // ePvS uses only m_CostLimit and no stage, ePvE uses the stage and the stage's own
        // cost_limit instead of m_CostLimit, and other modes pass a limit of 0.
        case CmnPlatoonSelectController.EType.ePvS:
            m_InfoLabel.text = StageSelectUtil.GetPlatoonSelectConditionText(platoon, false, null, m_CostLimit);
            break;
        case CmnPlatoonSelectController.EType.ePvE:
            m_InfoLabel.text = StageSelectUtil.GetPlatoonSelectConditionText(platoon, true, _stage, _stage.cost_limit);
            break;
        default:
            m_InfoLabel.text = StageSelectUtil.GetPlatoonSelectConditionText(platoon, false, null, 0);
            break;
        }

        //部隊(タブ)切り替え
        for (int i = 0; i < PLATOON_NUM; ++i)
        {
            // Each tab looks up its own platoon (1 to 5), so each tab's no-sortie marker reflects
            // that platoon and not the selected one.
            PlatoonData setPlatoon = AppUtil.SearchPlatoon(m_Platoon, i + 1);
            //出撃可能.不可能を表示切り替え
            switch (m_Type)
            {
            case CmnPlatoonSelectController.EType.ePvS:
                // A cost equal to the limit still counts as able to sortie.
                m_TabList[i].SetCondition(setPlatoon.Cost <= m_CostLimit);
                break;
            case CmnPlatoonSelectController.EType.ePvE:
                m_TabList[i].SetCondition(StageSelectUtil.CheckPlatoon(setPlatoon, true, _stage, _stage.cost_limit));
                break;
            default:
                m_TabList[i].SetCondition(StageSelectUtil.CheckPlatoon(setPlatoon));
                break;
            }

            // Only the tab whose number equals m_platoonNum is shown active.
            if ((i + 1) == m_platoonNum)
            {
                m_TabList[i].SetStatus(CmnPlatoonSelectTab.Status.ACTIVE);
            }
            else
            {
                m_TabList[i].SetStatus(CmnPlatoonSelectTab.Status.PASSIVE);
            }
        }

        if (m_LeftButtonObj != null)
        {
            m_LeftButtonObj.SafeActive(_stage != null && _stage.isLimitCharaOrPanzer);
        }
    }

    /// <summary>
    /// ×ボタンを押したときのアクション
    /// </summary>
    public void OnClickCloseButton()
    {
        // Throws away an unconfirmed tab choice. It resets to the saved number and redraws before
        // closing, so the next opening shows the saved state.
        m_platoonNum = m_setting.select_platoon_no;
        SetData(m_Parent, m_Platoon, m_setting, m_Type, m_Stage, m_CostLimit);

        Close();
    }

    /// <summary>
    /// チーム情報を登録
    /// </summary>
    public void LinkPrefabTeamListItem(LinkPrefab.SendParam _param)
    {
        // Prefabs without the row component are ignored.
        var script = _param.gmo.GetComponent<CmnPlatoonSelectTeamInfo>();
        if (script == null)
            return;

        // The row uses this number for its team name. The list keeps registration order, and
        // SetData fills rows by list position.
        script.m_TeamNum = _param.number;
        m_TeamList.Add(script);
    }

    /// <summary>
    /// タブ切り替えボタンを登録
    /// </summary>
    public void LinkPrefabPlatoonTab(LinkPrefab.SendParam _param)
    {
        var script = _param.gmo.GetComponent<CmnPlatoonSelectTab>();
        if (script == null)
            return;

        // The tab stores its number and reports presses back to OnPressPlatoonTab.
        script.SetData(_param.number, new System.Action<int>(OnPressPlatoonTab));
        m_TabList.Add(script);
    }

    /// <summary>
    /// タブボタン押したとき.タブの表示切り替え.情報更新
    /// </summary>
    public void OnPressPlatoonTab(int _platoonNum)
    {
        // Must be set before SetData, which reloads from the setting only when m_platoonNum is 0
        // or less.
        m_platoonNum = _platoonNum;

        for (int i = 0; i < PLATOON_NUM; ++i)
        {
            SetData(m_Parent, m_Platoon, m_setting, m_Type, m_Stage, m_CostLimit);

            if ((i + 1) == m_platoonNum)
            {
                m_TabList[i].SetStatus(CmnPlatoonSelectTab.Status.ACTIVE);
            }
            else
            {
                m_TabList[i].SetStatus(CmnPlatoonSelectTab.Status.PASSIVE);
            }
        }
    }

    public void OnPressDecideButton()
    {
        // The same lookup SetData used, so the check applies to the platoon currently shown.
        PlatoonData platoon = AppUtil.SearchPlatoon(m_Platoon, m_platoonNum);

        //  出撃制限チェック
        bool result = false;
        switch (m_Type)
        {
        case CmnPlatoonSelectController.EType.ePvS:
            // ePvS fails only when cost is above the limit, and then shows the cost-over dialog
            // and stays open.
            result = (platoon.Cost <= m_CostLimit);
            if (!result)
            {
                OpenCostOverDialog(platoon.Cost, m_CostLimit);
                return;
            }
            break;
        case CmnPlatoonSelectController.EType.ePvE:
            // ePvE failure returns without opening a dialog here, so the window stays open.
            result = StageSelectUtil.CheckPlatoon(platoon, m_Stage, m_Dialog);
            if (!result)
            {
                return;
            }
            break;
        default:
            // Other modes only require a complete platoon and show the not-complete dialog
            // otherwise.
            result = StageSelectUtil.IsPlatoonComplete(platoon);
            if (!result)
            {
                OpenNotCompleteDialog();
                return;
            }
            break;
        }

        // The server is contacted only when the choice differs from the saved setting; otherwise
        // the window just closes.
        bool IsUpdate = m_setting.select_platoon_no != m_platoonNum;

        if (IsUpdate)
        {
            // Written first so UpdateFunc and the request, which carries m_setting, both see the
            // new number.
            m_setting.select_platoon_no = m_platoonNum;
            if (m_UpdateFunc != null)
            {
                m_UpdateFunc();
            }

            // The coroutine closes the window after the response arrives.
            StartCoroutine(QuestPlatoonSelectRequest());
        }
        else
        {
            Close();
        }
    }

    public void OnPressFormationButton()
    {
        // Opens the formation scene with the currently selected platoon number.
        var appScene = DrariLia.SceneBase.Instance as AppScene;
        AppScene.SceneParam data = new AppScene.SceneParam(1, null);
        data.param = new FormationScene.FormationCtrlParam { m_PlatoonNo = m_platoonNum };
        appScene.ChangeScene("Formation", data);
    }

    public void OnPressLeftButton()
    {
        if (m_LeftButtonFunc != null)
        {
            PlatoonData platoon = AppUtil.SearchPlatoon(m_Platoon, m_platoonNum);
            m_LeftButtonFunc(platoon);
        }
    }

    public void OpenCostOverDialog(int _now, int _limit)
    {
        if (m_CostOverDialog == null)
        {
            // The dialog is placed under the front camera's "Panel" child when a front camera
            // exists, and otherwise gets a null parent.
            Camera camera = DrariLia.SceneBase.Instance.FrontCamera();
            m_CostOverDialog = AppDialog.CreateDialog(
              AppDialog.EDialogSize.eL,
              AppDialog.EDialogType.eOk,
              "DialogWindowYesNo",
              (camera != null) ? camera.transform.Find("Panel") : null);
        }

        string title = DrariLia.TextData.GetText(LantaTec.ETextSheetID.PVP_MENU, 181405);
        string message = DrariLia.TextData.GetText(LantaTec.ETextSheetID.PVP_MENU, 181406);
        string ok_text = DrariLia.TextData.GetText(LantaTec.ETextSheetID.SYSTEM, 10101);

        m_CostOverDialog.SetData(title, message, null);
        m_CostOverDialog.SetButtonText(ok_text, null);
        m_CostOverDialog.Open();
    }

    public void OpenNotCompleteDialog()
    {
        if (m_NotCompleteDialog == null)
        {
            Camera camera = DrariLia.SceneBase.Instance.FrontCamera();
            m_NotCompleteDialog = AppDialog.CreateDialog(
              AppDialog.EDialogSize.eL,
              AppDialog.EDialogType.eOk,
              "DialogWindowYesNo",
              (camera != null) ? camera.transform.Find("Panel") : null);
        }

        string title = DrariLia.TextData.GetText(LantaTec.ETextSheetID.PVP_MENU, 181407);
        string message = DrariLia.TextData.GetText(LantaTec.ETextSheetID.PVP_MENU, 181408);
        string ok_text = DrariLia.TextData.GetText(LantaTec.ETextSheetID.PVP_MENU, 181409);

        m_NotCompleteDialog.SetData(title, message, null);
        m_NotCompleteDialog.SetButtonText(ok_text, null);
        m_NotCompleteDialog.Open();
    }

    /// <summary>
    /// Sends the setting, waits until every pending response has arrived, then closes whether or
    /// not the request succeeded.
    /// </summary>
    IEnumerator QuestPlatoonSelectRequest()
    {
        m_requestCount++;

        RequestData_CommonPlatoonSelect data = new RequestData_CommonPlatoonSelect();
        data.setting = m_setting;
        HttpRequestManager.Request(HttpRequestDefine.COMMON_PLATOON_SELECT, data, QuestPlatoonSelectResponse);

        //待機
        yield return StartCoroutine(RequestWait());

        Close();
    }

    /// <summary>
    /// On success, SetUnloadVoice is called with the newly saved platoon number. The counter is
    /// lowered in both cases so RequestWait can end.
    /// </summary>
    void QuestPlatoonSelectResponse(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            AppUtil.SetUnloadVoice(m_Platoon, m_setting.select_platoon_no);
        }

        m_requestCount--;
    }

    /// <summary>
    /// Yields one frame at a time while m_requestCount is above zero.
    /// </summary>
    private IEnumerator RequestWait()
    {
        while (m_requestCount > 0)
        {
            yield return 0;
        }
    }
}
