/*
 * Drives the team-editing page of the formation screen by keeping a working copy of the platoon
 * and showing five team pages in a list adapter. Taps on a page item are routed to sub-menus, the
 * break-up dialog, the recommended-team dialog and the decide request. SetData must run before any
 * handler, because it stores the shared server data and control parameter, copies the platoon into
 * m_PlatoonTempData, builds the list and hooks the header back button. Edits change only the
 * working copy and set EditFlag, which enables the decide button. RequestUpdate sends the copy,
 * and ResponseUpdate writes it back into the server data and control parameter.
 */
using System;
using System.Collections;
using DrariLia;
using UnityEngine;
using LantaTec;

/// <summary>
/// 部隊編成画面の編成制御クラス.
/// </summary>
public class FormationTeamCustomController : AppWindowBase, IWindowController
{
    /// <summary>ウィジェットレイアウト.</summary>
    [Serializable]
    public struct LabelData
    {
        [DisplayName("RecommandLabel")]
        public UILabel Recommand;
        [DisplayName("BreakupLabel")]
        public UILabel Breakup;
        [DisplayName("DecideLabel")]
        public UILabel Decide;
    }

    [DisplayName("ページ番号")]
    [SerializeField]
    private UILabel m_LabelPageNumber;
    [SerializeField]
    [DisplayName("ListItemAdapter")]
    private ListItemAdapter m_Adapter;

    [DisplayName("編成確定ボタン")]
    [SerializeField]
    private UIButton m_ButtonDecide;

    [SerializeField]
    [DisplayName("解散ボタン")]
    private UIButton m_ButtonBreakUp;

    [DisplayName("おすすめ編成ボタンオブジェ")]
    [SerializeField]
    private GameObject m_ObjAutoCustom;

    /// <summary>
    /// 編集フラグ.
    /// </summary>
    private bool EditFlag
    {
        // The flag is stored on the shared control parameter rather than in this controller, and
        // it reads as false until SetData has supplied a parameter.
        get { return m_CtrlParam != null ? m_CtrlParam.m_EditTeamFlag : false; }
        set
        {
            // Without a parameter the setter does nothing; otherwise it keeps the decide button's
            // enabled state equal to the flag, so decide is only usable while there are unsaved
            // edits.
            if (m_CtrlParam != null)
            {
                m_CtrlParam.m_EditTeamFlag = value;
                if (m_ButtonDecide != null)
                {
                    m_ButtonDecide.SetEnableAll(m_CtrlParam.m_EditTeamFlag);
                }
            }
        }
    }

    /// <summary>
    /// Holds the panzer and chara arrays used by the recommendation, and the platoon dictionary
    /// that a successful update writes into.
    /// </summary>
    FormationScene.FormationServerData m_ServerData;
    /// <summary>
    /// Shared parameter that is also handed to the menus opened from here; it carries the selected
    /// team number, the saved platoon, the edit flag and the team, seat and chara being edited.
    /// </summary>
    FormationScene.FormationCtrlParam m_CtrlParam;
    /// <summary>ヘッダ.</summary>
    private HeaderController m_Header;
    /// <summary>ウィジェットレイアウト.</summary>
    [SerializeField]
    [DisplayName("Labels")]
    private LabelData m_Labels;

    /// <summary>
    /// Working copy that every edit changes. It is cleared only when leaving through the back
    /// button, so the next SetData takes a fresh copy.
    /// </summary>
    PlatoonData m_PlatoonTempData;
    /// <summary>
    /// Platoon sent by the last RequestUpdate, read back by ResponseUpdate when the reply arrives.
    /// </summary>
    PlatoonData m_UpdatePlatoon;
    /// <summary>
    /// The three dialogs are created lazily on first use and reused afterwards, with texts and
    /// handlers set again on every open.
    /// </summary>
    AppDialog m_Dialog;
    AppDialog m_DialogBreakUp;
    AppDialog m_DialogScrollList;
    /// <summary>
    /// Last recommendation dialog; Wait polls its IsClosing before showing an error dialog.
    /// </summary>
    FormationRecommendController m_RecommendDialod;

    /// <summary>
    /// おすすめ編成のチュートリアル用
    /// </summary>
    private int m_TutorialType;

    /// <summary>
    /// おすすめ編成のチュートリアル用
    /// </summary>
    public int TutorialType
    {
        get { return this.m_TutorialType; }
        set { this.m_TutorialType = value; }
    }

    //! ラベルデータ初期化
    private void InitLabel()
    {
        m_Labels.Recommand.text = TextData.GetText("Formation", 60150);
        m_Labels.Breakup.text = TextData.GetText("Formation", 60110);
        m_Labels.Decide.text = TextData.GetText("System", 10104);
    }

    /// <summary>
    /// Subscribes to page changes here and unsubscribes in OnDestroy, so the adapter does not keep
    /// calling into a destroyed controller.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        if (m_Adapter != null)
        {
            m_Adapter.OnPageChanged += OnPageChanged;
        }

        InitLabel();
    }

    // OnDestroy.
    void OnDestroy()
    {
        if (m_Adapter != null)
        {
            m_Adapter.OnPageChanged -= OnPageChanged;
        }
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }
    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void SetData(FormationScene.FormationServerData serverData,
                        FormationScene.FormationCtrlParam ctrlParam)
    {
        ctrlParam.m_ClearCharaCustom = true;
        ctrlParam.m_ClearPanzerCustom = true;
        SettingMenu();
        m_ServerData = serverData;
        m_CtrlParam = ctrlParam;
        // If SetData runs again while a working copy exists, that copy and its unsaved edits are
        // kept instead of being copied again from m_PlatoonTempData's source.
        if (m_PlatoonTempData == null)
        {
            m_PlatoonTempData = CMNUtil.Copy<PlatoonData>(m_CtrlParam.m_PlatoonData);
        }

        // ヘッダ.
        m_Header = FrontMenu.Instance.Header;
        // Routes the header back button to this page; the back handlers set it to null again when
        // leaving.
        m_Header.ButtonBackFunction = OnClickButtonBack;

        if (m_ButtonDecide != null)
        {
            m_ButtonDecide.SetEnableAll(m_CtrlParam.m_EditTeamFlag);
        }
        if (m_ButtonBreakUp != null)
        {
            m_ButtonBreakUp.SetEnableAll(true);

            // Break-up starts enabled and is disabled only when the team whose No matches the
            // selected number is the leader team or empty; if no team matches, it stays enabled.
            int teamNo = m_CtrlParam != null ? m_CtrlParam.m_TeamNo : 1;
            foreach (var team in m_PlatoonTempData.teamArray)
            {
                if (team == null || team.No != teamNo)
                {
                    continue;
                }

                if (team.IsLeader
                    || team.IsEmpty)
                {
                    m_ButtonBreakUp.SetEnableAll(false);
                }
                break;
            }
        }

        // OnPageChanged runs after the list is built so the break-up state and page label match
        // the page that CreateList scrolled to.
        CreateList();
        OnPageChanged();

        // チュートリアル:強制
        if (AppUtil.IsNeedTutorial(AppDefine.TUTORIAL_TYPE.FORMATION_TEAM))
        {
            // First step of the forced tutorial points at the recommended-team button object.
            this.PlayForcedTutorial(
                                "forced_formation_team1",
                                this.m_ObjAutoCustom,
                                TutorialTapArrow.EType.eLeft);
        }
    }

    /// <summary>
    /// Always builds five pages numbered 1 to 5. Each page takes the team with that No from the
    /// working copy, or null data if none exists; teams numbered 1, 2 and 4 give pages 3 and 5 with
    /// null data but numbers 3 and 5. It then scrolls to page teamNo - 1, so team 3 opens on page
    /// index 2. Every item gets the same handlers, and they act on the current page through
    /// SelectTeam rather than on the item that raised them.
    /// </summary>
    void CreateList()
    {
        if (m_Adapter != null)
        {
            int count = 5;
            int teamNo = m_CtrlParam != null ? m_CtrlParam.m_TeamNo : 1;
            int page = teamNo - 1;

            var items = new FormationTeamCustomListItem.Data[count];
            for (int i = 0; i < count; i++)
            {
                int no = i + 1;
                items[i].no = no;
                items[i].data = null;
                foreach (var data in m_PlatoonTempData.teamArray)
                {
                    if (data == null || data.No != no)
                    {
                        continue;
                    }
                    items[i].no = data.No;
                    items[i].data = data;
                    break;
                }
                items[i].onClickButtonPanzer = OnClickButtonPanzer;
                items[i].onClickButtonAttackRange = OnClickButtonAttackRange;
                items[i].onClickButtonChara = OnClickButtonChara;
                items[i].onToggleChangeLock = OnToggleChangeLock;
                items[i].onLongPressPanzer = OnLongPressPanzer;
                items[i].onLongPressChara = OnLongPressChara;
            }


            m_Adapter.Create(items);
            m_Adapter.ScrollByPage(page);
        }
    }

    /// <summary>
    /// 現在のページが表示しているチーム情報を返す
    /// </summary>
    /// <returns>チーム情報</returns>
    private TeamData SelectTeam()
    {
        // Reads the item of the current page, so it is null for a page with no team, and the cast
        // expects the adapter to hold the Data items made by CreateList.
        return ((FormationTeamCustomListItem.Data)m_Adapter[m_Adapter.PageIndex]).data;
    }

    /// <summary>
    /// 攻撃範囲ボタンを押したときの処理
    /// </summary>
    public void OnClickButtonAttackRange()
    {
        //! パンツァーのチーム情報取得
        var data = SelectTeam();
        // There is no null check here; the item enables this button only when its team has a
        // panzer (see OnItemShow).
        PanzerData panzer = data.panzer.data;

        var scene = SceneBase.Instance as FormationScene;
        scene.OpenAttackRange(panzer.AttackRange, panzer.model_resource);
    }

    /// <summary>
    /// 解散ボタンを押したときの処理
    /// </summary>
    public void OnClickButtonBreakUp()
    {
        // Nothing opens for the leader team or a page without a team.
        TeamData data = SelectTeam();
        if (data != null && !data.IsLeader)
        {
            if (m_DialogBreakUp == null)
            {
                var uiCamera = SceneBase.Instance.UICamera();
                m_DialogBreakUp = AppDialog.CreateDialog(AppDialog.EDialogSize.eL,
                                                     AppDialog.EDialogType.eYesNo,
                                                     "DialogWindowYesNo",
                                                     uiCamera != null ? uiCamera.transform.Find("Panel") : null);
            }

            string title = TextData.GetText("Formation", 60110); 

            string message = TextData.GetText("Formation", 60111);
            string notation = TextData.GetText("Formation", 60112);
            m_DialogBreakUp.SetDataNotice(title, message, notation);
            m_DialogBreakUp.ButtonFunction = OnClickDialogButtonBreakUp;
            m_DialogBreakUp.SetButtonText(TextData.GetText("System", 10104), TextData.GetText("System", 10103));

            m_DialogBreakUp.Open();
        }
    }

    /// <summary>
    /// Only result 1 changes anything; 0 is just logged.
    /// </summary>
    private void OnClickDialogButtonBreakUp(int result)
    {
        if (result == 1)
        {
            TeamData data = SelectTeam();
            // The current page and the leader rule are checked again when the choice is confirmed.
            if (m_PlatoonTempData != null && data != null && !data.IsLeader)
            {
                // Only the working copy changes; the server sees it only after decide, and
                // EditFlag enables that button.
                m_PlatoonTempData.BreakUpTeam(data.No);
                if (m_ButtonBreakUp != null)
                {
                    m_ButtonBreakUp.SetEnableAll(false);
                }
                m_Adapter.Refresh();
                EditFlag = true;
                SEPlayer.PlayOneShot("formation_change", 1.0f, 1);
            }
        }
        else if (result == 0)
        {
            CMNDebug.Log("NO");
        }
    }

    /// <summary>
    /// おすすめ編成ダイアログを開くボタン処理
    /// </summary>
    public void OnClickButtonRecommend()
    {
        // Recommendation settings are loaded and saved per platoon_no, which is 0 when the current
        // page has no team.
        var scene = SceneBase.Instance as FormationScene;
        int platoon_no = 0;
        if (SelectTeam() != null)
            platoon_no = SelectTeam().platoon_no;
        // On confirmation the callback stores the chosen settings, applies them through the Wait
        // coroutine and advances the tutorial to its third step at the decide button.
        m_RecommendDialod = scene.OpenRecommendDialog(FormationRecommend.GetConfigData(platoon_no), (FormationRecommend.RecommendConfigData _config) =>
        {
            FormationRecommend.SetConfigData(platoon_no, _config);
            StartCoroutine(Wait(_config));
            // チュートリアル:強制
            if (AppUtil.IsNeedTutorial(AppDefine.TUTORIAL_TYPE.FORMATION_TEAM))
            {
                this.PlayForcedTutorial(
                                    "forced_formation_team3",
                                    this.m_ButtonDecide.gameObject,
                                    TutorialTapArrow.EType.eRight);
            }
        });
        // チュートリアル:強制
        if (this.m_RecommendDialod != null && AppUtil.IsNeedTutorial(AppDefine.TUTORIAL_TYPE.FORMATION_TEAM))
        {
            this.PlayForcedTutorial(
                                "forced_formation_team2",
                                this.m_RecommendDialod.DecideButtonObj,
                                TutorialTapArrow.EType.eLeft);
        }
    }

    /// <summary>
    /// おすすめ編成を現在のチームへ適用する
    /// </summary>
    IEnumerator Wait(FormationRecommend.RecommendConfigData _config)
    {
        // Input stays locked until the coroutine ends on every path, including the early exit for
        // a page without a team.
        FormationScene scene = SceneBase.Instance as FormationScene;
        scene.LockInput();
        TeamData team = SelectTeam();
        if (team == null)
        {
            scene.UnLockInput();
            yield break;
        }
        // edit_team takes the current team's contents, and the team itself is emptied in the
        // working copy before RecommendTeam runs over that platoon; edit_team is passed by ref and
        // receives the result.
        TeamData edit_team = new TeamData(team.No);
        edit_team.PlatoonNo = team.PlatoonNo;
        edit_team.Flag = team.Flag;
        edit_team.Copy(team);
        team.BreakUp();
        int ret = FormationRecommend.RecommendTeam(m_PlatoonTempData, m_ServerData.GetPanzerArray(0), m_ServerData.GetCharaArray(0), ref edit_team, _config, true);
        // A negative result means failure: the team gets its old contents back from edit_team, the
        // code waits for the recommendation dialog to finish closing, and then shows the error for
        // that code.
        if (ret < 0)
        {
            team.PlatoonNo = edit_team.PlatoonNo;
            team.Flag = edit_team.Flag;
            team.Copy(edit_team);
            edit_team.BreakUp();
            while (m_RecommendDialod.IsClosing)
            {
                yield return null;
            }
            scene.OpenRecommendErrorDialog(ret);
        }
        else
        {
            // On success the array entry with the same No is replaced by edit_team, so the working
            // copy, the control parameter and the page item all refer to the new team object; if
            // no entry matches, the array is unchanged.
            team.BreakUp();
            int i = 0;
            int imax = m_PlatoonTempData.teamArray.Length;
            while (i < imax)
            {
                if (m_PlatoonTempData.teamArray[i].No == edit_team.No)
                {
                    m_PlatoonTempData.teamArray[i] = edit_team;
                    break;
                }
                ++i;
            }
            m_CtrlParam.m_TeamData = edit_team;
            // Data is a struct, so the item read from the adapter is a copy that must be written
            // back for the page to see the new team.
            FormationTeamCustomListItem.Data item = (FormationTeamCustomListItem.Data)m_Adapter[m_Adapter.PageIndex];
            item.data = edit_team;
            m_Adapter[m_Adapter.PageIndex] = item;
            EditFlag = true;

            // Break-up is enabled again unless the new team is the leader team or empty.
            if (edit_team != null && m_ButtonBreakUp != null)
            {

                if (edit_team.IsLeader || edit_team.IsEmpty)
                {
                    m_ButtonBreakUp.SetEnableAll(false);
                }
                else
                {
                    m_ButtonBreakUp.SetEnableAll(true);
                }
            }
            SEPlayer.PlayOneShot("formation_change", 1.0f, 1);
        }
        scene.UnLockInput();
        yield return null;
    }

    /// <summary>
    /// 戦車タップ
    /// </summary>
    public void OnClickButtonPanzer()
    {
        // A panzer with status eRepairComplete opens menu 17 with only the working copy; any other
        // case opens menu 21 with the team and its number.
        var scene = SceneBase.Instance as FormationScene;

        TeamData data = SelectTeam();
        if (data != null && data.panzer != null)
        {
            PanzerData panzer = data.panzer.data;
            if (panzer != null && panzer.Status == PanzerStatus.eRepairComplete)
            {
                m_CtrlParam.m_PlatoonTempData = m_PlatoonTempData;
                scene.OpenMenuAnimWait(17, null, true, true);
                return;
            }
        }

        // When the page has no team, the data is null and the team number is taken from the page item.
        m_CtrlParam.m_TeamData = data;
        m_CtrlParam.m_TeamNo = data != null ? data.No : ((FormationTeamCustomListItem.Data)m_Adapter[m_Adapter.PageIndex]).no;
        m_CtrlParam.m_PlatoonTempData = m_PlatoonTempData;
        scene.OpenMenuAnimWait(21, null, true, true);
    }

    /// <summary>
    /// The seat type is taken directly from the seat's position_no, and the team number from the
    /// current page's team.
    /// </summary>
    private void OnClickButtonChara(SeatData seat, CharaData data)
    {
        m_CtrlParam.m_TeamData = SelectTeam();
        m_CtrlParam.m_SeatData = seat;
        m_CtrlParam.m_SeatType = (ESeatType)seat.position_no;
        m_CtrlParam.m_CharaData = data;
        m_CtrlParam.m_TeamNo = m_CtrlParam.m_TeamData.No;
        m_CtrlParam.m_PlatoonTempData = m_PlatoonTempData;
        var scene = SceneBase.Instance as FormationScene;
        scene.OpenMenuAnimWait(22, m_CtrlParam, true, true);
    }

    // 「戻る」ボタン.
    private void OnClickButtonBack()
    {
        // With unsaved edits the player must confirm; otherwise the working copy is dropped, the
        // scene goes back and the header stops calling this page.
        if (EditFlag == true)
        {
            if (m_Dialog == null)
            {
                var frontCamera = SceneBase.Instance.FrontCamera();
                m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM,
                                                  AppDialog.EDialogType.eYesNo,
                                                  "DialogWindowYesNo",
                                                  frontCamera != null ? frontCamera.transform.Find("Panel") : null);
            }

            string title = TextData.GetText("Formation", 60310); 
            string message = TextData.GetText("Formation", 60311); 
            m_Dialog.SetData(title, message);
            m_Dialog.ButtonFunction = OnClickDialogButtonBack;
            m_Dialog.SetButtonText(TextData.GetText("System", 10104), TextData.GetText("System", 10103));

            m_Dialog.Open();
        }
        else
        {
            EditFlag = false;
            m_PlatoonTempData = null;
            SceneBase.Instance.ChangeBackHistory(true);
            m_Header = FrontMenu.Instance.Header;
            m_Header.ButtonBackFunction = null;
        }
    }

    /// <summary>
    /// Only result 1 leaves; any other result stays on the page with the edits kept.
    /// </summary>
    private void OnClickDialogButtonBack(int result)
    {
        if (result == 1)
        {
            m_PlatoonTempData = null;
            EditFlag = false;
            m_Header = FrontMenu.Instance.Header;
            m_Header.ButtonBackFunction = null;
            SceneBase.Instance.ChangeBackHistory(true);
        }
    }

    /// <summary>編成確定ボタン押した時の処理.</summary>
    public void OnClickButtonDecide()
    {
        // Builds one line per empty seat across all teams, joined by newlines; a team 2 with two
        // empty seats adds two lines. Any empty seat shows that list and blocks the request, and
        // the request is sent only when every team is full.
        string emptyMessage = string.Empty;
        foreach (TeamData teamData in m_PlatoonTempData.teamArray)
        {
            if (teamData == null)
            {
                continue;
            }

            SeatData[] emptyArray = teamData.GetEmptySeatArray(true);
            if (emptyArray != null)
            {
                foreach (SeatData seatData in emptyArray)
                {
                    if (seatData != null)
                    {
                        if (!string.IsNullOrEmpty(emptyMessage))
                        {
                            emptyMessage += "\n";
                        }
                        emptyMessage += CMNUtil.StrFormat(TextData.GetText("Formation", 60401), teamData.No.ToString(), seatData.position_name);
                    }
                }
            }
        }

        if (!string.IsNullOrEmpty(emptyMessage))
        {
            OpenDialogEmptySeat(emptyMessage);
        }
        else
        {
            RequestUpdate();
        }
    }

    /// <summary>
    /// Lock toggles reach here after the item has already written lock_recommend into the team's
    /// chara data, and nothing further is done.
    /// </summary>
    private void OnToggleChangeLock()
    {

    }

    /// <summary>
    /// Both long-press handlers record the current team and its number before opening a detail menu
    /// with the shared parameter.
    /// </summary>
    private void OnLongPressPanzer(PanzerData data)
    {
        m_CtrlParam.m_TeamData = SelectTeam();
        m_CtrlParam.m_TeamNo = m_CtrlParam.m_TeamData.No;
        m_CtrlParam.SetDetailPanzer(data, 3);
        var scene = SceneBase.Instance as FormationScene;
        scene.OpenMenuAnimWait(13, m_CtrlParam, true, true);
    }

    private void OnLongPressChara(CharaData data)
    {
        m_CtrlParam.m_TeamData = SelectTeam();
        m_CtrlParam.m_TeamNo = m_CtrlParam.m_TeamData.No;
        m_CtrlParam.SetDetailChara(data, false, 0);
        var scene = SceneBase.Instance as FormationScene;
        scene.OpenMenuAnimWait(3, m_CtrlParam, true, true);
    }

    private void OnPageChanged()
    {
        TeamData data = SelectTeam();

        // On a page without a team the break-up button keeps its previous state.
        if (data != null && m_ButtonBreakUp != null)
        {
            if (data.IsLeader || data.IsEmpty)
            {
                m_ButtonBreakUp.SetEnableAll(false);
            }
            else
            {
                m_ButtonBreakUp.SetEnableAll(true);
            }
        }

        // The label is the prefix text followed by slash-separated page numbers with the current
        // one wrapped in colour tags; with five pages on index 1 it reads prefix +
        // "/1/[FF0000]2[FFFFFF]/3/4/5/".
        if (m_LabelPageNumber != null)
        {
            int index = m_Adapter.PageIndex;
            int max = m_Adapter.PageCount;
            string str = TextData.GetText("Formation", 60103);

            for (int i = 0; i < max; i++)
            {
                str += "/";
                if (index == i)
                {
                    str += "[FF0000]" + (i+1) + "[FFFFFF]";
                }
                else
                {
                    str += (i+1);
                }
            }
            str += "/";

            m_LabelPageNumber.text = str;
        }
    }

    /// <summary>
    /// Sends the whole working copy as a one-element platoon array under its own number and locks
    /// input until ResponseUpdate runs.
    /// </summary>
    public void RequestUpdate()
    {
        var scene = SceneBase.Instance as FormationScene;
        scene.LockInput();
        m_UpdatePlatoon = m_PlatoonTempData;
        PlatoonData[] platoon = new PlatoonData[1];
        platoon[0] = m_UpdatePlatoon;
        RequestData_FormationUpdate requestData = scene.MakeFormationUpdateRequestData(m_UpdatePlatoon.No, platoon);
        // チュートリアル:強制
        if (AppUtil.IsNeedTutorial(AppDefine.TUTORIAL_TYPE.FORMATION_TEAM))
        {
            requestData.tutorial_type = (int)AppDefine.TUTORIAL_TYPE.FORMATION_TEAM;
        }
        HttpRequestManager.Request(HttpRequestDefine.FORMATION_UPDATE, requestData, ResponseUpdate);
    }

    /// <summary>
    /// Input is unlocked before any checks, so a failed request also frees the screen. Failures
    /// change no data and leave EditFlag set, so decide stays enabled.
    /// </summary>
    private void ResponseUpdate(HttpMsgPackRequest response)
    {
        var scene = SceneBase.Instance as FormationScene;
        scene.UnLockInput();
        if (response.isSuccess == true)
        {
            ResponseData_FormationUpdate msgPack = response.GetResponseData<ResponseData_FormationUpdate>();
            if (msgPack != null)
            {
                if (msgPack.isSuccess == true)
                {
                    if (m_UpdatePlatoon != null)
                    {
                        // The sent platoon is stored through CMNUtil.Copy under its number in the
                        // server data and in the control parameter, while the working copy is kept
                        // so editing continues from the saved state.
                        m_ServerData.m_DictPlatoon[m_UpdatePlatoon.No] = CMNUtil.Copy<PlatoonData>(m_UpdatePlatoon);
                        AppUtil.SetUnloadVoice(m_UpdatePlatoon);
                    }

                    m_CtrlParam.m_PlatoonData = CMNUtil.Copy<PlatoonData>(m_UpdatePlatoon);

                    // Clearing the flag disables the decide button until the next edit.
                    EditFlag = false;

                    TeamData data = SelectTeam();
                    if (data != null && m_ButtonBreakUp != null)
                    {
                        if (data.IsLeader || data.IsEmpty)
                        {
                            m_ButtonBreakUp.SetEnableAll(false);
                        }
                        else
                        {
                            m_ButtonBreakUp.SetEnableAll(true);
                        }
                    }

                    // チュートリアル:強制　終了
                    if (AppUtil.IsNeedTutorial(AppDefine.TUTORIAL_TYPE.FORMATION_TEAM))
                    {
                        // チュートリアルフラグ:終了
                        AppUtil.TutorialFinish((int)AppDefine.TUTORIAL_TYPE.FORMATION_TEAM);
                        // 必ずpublicの変数へ代入する
                        this.m_TutorialType = 0;
                        // チュートリアル:要求
                        this.PlayForcedTutorial(
                                            "forced_formation_team4",
                                            FrontMenu.Instance.Header.ObjBackButton,
                                            TutorialTapArrow.EType.eLeft);
                    }
                }
                else
                {
                    CMNDebug.Log("Error");
                }
            }
        }
    }

    /// <summary>
    /// The list dialog is created once and reused, with only an OK button.
    /// </summary>
    private void OpenDialogEmptySeat(string message)
    {
        string title = TextData.GetText("Formation", 60400); 
        string notation = TextData.GetText("Formation", 60403);
        if (m_DialogScrollList == null)
        {
            var frontCamera = SceneBase.Instance.FrontCamera();
            m_DialogScrollList = AppDialog.CreateDialog(AppDialog.EDialogSize.eScroll,
                                                          AppDialog.EDialogType.eOk,
                                                          "DialogScrollList",
                                                          frontCamera != null ? frontCamera.transform.Find("Panel") : null);
        }
        m_DialogScrollList.SetDataNotice(title, message, string.Empty, notation);
        m_DialogScrollList.SetButtonText(TextData.GetText("System", 10105), null);
        m_DialogScrollList.Open();
    }
}
