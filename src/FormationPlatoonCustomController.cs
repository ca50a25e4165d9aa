/*
 * Runs the platoon-editing window of the formation screen: platoons appear as pages of a list, and
 * the player can open a team, apply a recommended formation or reorder teams, then send the result
 * to the server. Edits are made on m_PlatoonArray, a working copy built from m_ServerData in
 * SetData, and this class replaces m_DictPlatoon entries from it only after a successful update
 * response. m_CtrlParam is shared with the other formation menus: it carries the selected platoon
 * and team out to the team editor and brings the edited platoon back. Its edit flag drives the
 * decide button and the discard prompt on back. Sort mode is entered and left through messages
 * broadcast to the child list items.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 【編成】編成 ／編成中の戦車一覧の制御
/// </summary>
public class FormationPlatoonCustomController : AppWindowBase, IWindowController
{
    /// <summary>
    /// ラベルデータ
    /// </summary>
    [Serializable]
    public struct LabelData
    {
        [DisplayName("RecommandLabel")]
        public UILabel Recommand;
        [DisplayName("PlatoonPermutationLabel")]
        public UILabel PlatoonPermutation;
        [DisplayName("DecideSortLabel")]
        public UILabel DecideSort;
    }

    /// <summary>
    /// モード種別
    /// </summary>
    private enum EMode
    {
        eNormal = 0,            // 通常モード
        eSort = 1,               // 並び替えモード
    }

    /// <summary>
    /// ページ番号
    /// </summary>
	[DisplayName("ページ番号")]
    [SerializeField]
	private UILabel m_LabelPageNumber;
    /// <summary>
    /// ListItemAdapter
    /// </summary>
    [SerializeField]
    [DisplayName("ListItemAdapter")]
    private ListItemAdapter m_Adapter;
	/// <summary>
	/// ScrollView
	/// </summary>
	[SerializeField]
	[DisplayName("ScrollView")]
	private CMNUIScrollView m_ScrollView;
    /// <summary>
    /// モード切替時の表示ON
    /// </summary>
	[DisplayName("モード切替時に表示ONにするGameObject")]
    [SerializeField]
    private GameObject[] m_ObjONArray;
	/// <summary>
	/// モード切替時の表示OFF
	/// </summary>
	[DisplayName("モード切替時に表示OFFにするGameObject")]
	[SerializeField]
	private GameObject[] m_ObjOFFArray;
    /// <summary>
    /// 決定ボタン
    /// </summary>
    [SerializeField]
    [DisplayName("編成確定ボタン")]
    private UIButton m_ButtonDecide;
    /// <summary>
    /// 並び替えボタン
    /// </summary>
	[SerializeField]
    [DisplayName("並び替えボタン")]
	private UIButton m_ButtonSort;
    /// <summary>
    /// ラベル
    /// </summary>
    [DisplayName("Labels")]
	[SerializeField]
	private LabelData m_Labels;

    /// <summary>
    /// 表示モード
    /// </summary>
    private EMode m_Mode;
    /// <summary>
    /// サーバーデータ
    /// </summary>
    private FormationScene.FormationServerData m_ServerData;
    /// <summary>
    /// 制御パラメータ
    /// </summary>
    private FormationScene.FormationCtrlParam m_CtrlParam;
    /// <summary>
    /// ヘッダ
    /// </summary>
    private HeaderController m_Header;
    /// <summary>
    /// ダイアログ参照
    /// </summary>
    private AppDialog m_Dialog;
    /// <summary>
    /// ダイアログ参照
    /// </summary>
    private AppDialog m_DialogEmptySeat;
    /// <summary>
    /// 編成結果一時コピーデータ
    /// </summary>
    private LantaTec.PlatoonData[] m_PlatoonArray;
    /// <summary>
    /// リコメンドダイアログ
    /// </summary>
    private FormationRecommendController m_RecommendDialod;

    /// <summary>
    /// 編成状態
    /// </summary>
    private bool EditFlag {
        get {
            // Without control parameters nothing counts as edited, so the getter reports false and
            // the setter does nothing.
            if (m_CtrlParam != null) {
                return m_CtrlParam.m_EditPlatoonFlag;
            }
            return false;
        }
        set {
            if (m_CtrlParam != null) {
                m_CtrlParam.m_EditPlatoonFlag = value;
                // Setting the flag also enables or disables the decide button, keeping the button
                // in step with unsaved edits.
                if(m_ButtonDecide != null)
                {
                    m_ButtonDecide.SetEnableAll(m_CtrlParam.m_EditPlatoonFlag);
                }
            }
        }
    }

    /// <summary>
    /// ラベルの初期化
    /// </summary>
    private void InitLabel()
    {
        m_Labels.Recommand.text = DrariLia.TextData.GetText("Formation", 60150);             // おすすめ編成
        m_Labels.PlatoonPermutation.text = DrariLia.TextData.GetText("Formation", 60022);    // 部隊の並び替え
        m_Labels.DecideSort.text = DrariLia.TextData.GetText("System", 10104);               // 決定
    }

	public override void Awake()
	{
		base.Awake();
		// Every handler subscribed here is removed again in OnDestroy, behind the same null
		// checks.
		if (m_Adapter != null)
		{
			m_Adapter.OnPageChanged += OnPageChanged;
			m_Adapter.OnStoppedScrolling += OnStoppedScrolling;
		}
		if (m_ScrollView != null)
		{
			m_ScrollView.onDragStarted += OnDragStart;
		}
		InitLabel();
	}

    public void OnDestroy()
    {
		if (m_Adapter != null)
		{
			m_Adapter.OnPageChanged -= OnPageChanged;
			m_Adapter.OnStoppedScrolling -= OnStoppedScrolling;
		}
		if (m_ScrollView != null)
		{
			m_ScrollView.onDragStarted -= OnDragStart;
		}
    }

    /// <summary>
    /// 有効化処理
    /// </summary>
    public void Enable()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 無効化処理
    /// </summary>
    public void Disable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// データ設定
    /// </summary>
    /// <param name="serverData">サーバーデータ</param>
    /// <param name="ctrlParam">制御パラメータ</param>
    public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
    {
        SettingMenu();
        this.m_ServerData = serverData;
        this.m_CtrlParam = ctrlParam;
        // Each call starts in the normal layout: the sort-mode objects in m_ObjONArray are hidden
        // and those in m_ObjOFFArray are shown.
        foreach (GameObject target in this.m_ObjONArray)
        {
            target.SafeActive(false);
        }
        foreach (GameObject target2 in this.m_ObjOFFArray)
        {
            target2.SafeActive(true);
        }
        this.m_Header = DrariLia.CMNBehaviour<FrontMenu>.Instance.Header;
        // The header's back action is rebound to this window each time data is set, because sort
        // mode and leaving the screen replace or clear it.
        this.m_Header.ButtonBackFunction = new Action(this.OnClickButtonBack);
        // Each non-empty team in the server platoons is linked to its tank in m_DictPanzer by tank
        // id, so list items such as FormationPanzerCompositionListItem can read team.panzer.data.
        foreach (KeyValuePair<int, LantaTec.PlatoonData> keyValuePair in this.m_ServerData.m_DictPlatoon)
        {
            LantaTec.PlatoonData value = keyValuePair.Value;
            if (value != null)
            {
                foreach (LantaTec.TeamData teamData in value.teamArray)
                {
                    if (!teamData.panzer.IsEmpty)
                    {
                        teamData.panzer.data = this.m_ServerData.m_DictPanzer[teamData.panzer.TankId];
                    }
                }
            }
        }
        // The working copy is rebuilt from server data the first time, or when m_ReloadPlatoon
        // requests it, and the flag is cleared afterwards. Otherwise the existing copy is kept and
        // only the platoon returned in m_PlatoonData replaces the entry with the same No, so edits
        // to other platoons survive the trip to the team editor.
        if ((this.m_PlatoonArray == null || this.m_CtrlParam.m_ReloadPlatoon)) {
            int platoonCount = this.m_ServerData.PlatoonCount;
            this.m_PlatoonArray = new LantaTec.PlatoonData[platoonCount];
            for (int i = 0; i < platoonCount; i++)
            {
                // GetPlatoon takes 1-based platoon numbers, so index 0 holds platoon 1.
                int data =(i + 1);
                this.m_PlatoonArray[i] = CMNUtil.Copy<LantaTec.PlatoonData>(this.m_ServerData.GetPlatoon(data));
            }
            this.m_CtrlParam.m_ReloadPlatoon = false;
        } else if (this.m_CtrlParam.m_PlatoonData != null) {
            for (int j = 0, iLoopMax = this.m_PlatoonArray.Length; j < iLoopMax; j++)
            {
                LantaTec.PlatoonData data2 = this.m_PlatoonArray[j];
                if (data2 != null && data2.No == this.m_CtrlParam.m_PlatoonData.No)
                {
                    this.m_PlatoonArray[j] = this.m_CtrlParam.m_PlatoonData;
                }
            }
        }
        
        if (this.m_ButtonDecide != null)
        {
            this.m_ButtonDecide.SetEnableAll(this.m_CtrlParam.m_EditPlatoonFlag);
        }
        // CreateList scrolls to the stored platoon, and OnPageChanged is called directly so the
        // page label is filled for the first page shown.
        this.CreateList(this.m_CtrlParam.m_PlatoonNo);
        this.OnPageChanged();

        if (AppUtil.IsNeedTutorial(9999))     // 強制チュートリアル編成時のみ
        {
            // 強制チュートリアル再開で通ります
            if (AppUtil.IsNeedTutorial(1060))
            {
                // The tutorial arrows point at fixed objects: the second child of the first list
                // object's team grid, or a footer menu object.
                var item = m_Adapter.GetObject(0).GetComponent<FormationPlatoonCustomListItem>();

                // 1戦目右戦車
                GameObject RIGHT = item.TeamGrid.GetChild(1).gameObject;
                PlayForcedTutorial("forced_formation_platoon1", RIGHT, TutorialTapArrow.EType.eLeft);
            }
            else if (AppUtil.IsNeedTutorial(1070))
            {
                // アタック選択中
                GameObject FORMATION = DrariLia.CMNBehaviour<FrontMenu>.Instance.Footer.GetGlobalMenuObj(1);
                PlayForcedTutorial("forced_formation_platoon2", FORMATION, TutorialTapArrow.EType.eLeft);
            }
        }
    }

    /// <summary>
    /// リストの作成
    /// </summary>
    /// <param name="select_platoon_no">選択する部隊ID</param>
    private void CreateList(int select_platoon_no)
    {
        // The list always has five pages; platoons beyond m_PlatoonArray's length get null data,
        // and platoons past the fifth are not shown.
        int platoonCount = 5;
        if (this.m_Adapter != null)
        {
            FormationPlatoonCustomListItem.Data[] array = new FormationPlatoonCustomListItem.Data[platoonCount];
            int num = 0;
            for (int i = 0; i < platoonCount; i++)
            {
                int num2 = i + 1;
                LantaTec.PlatoonData data = (this.m_PlatoonArray != null && i < this.m_PlatoonArray.Length) ? this.m_PlatoonArray[i] : null;
                array[i].no = num2;
                array[i].data = data;
                array[i].onClickButtonFriendFunction = new Action<int>(this.OnClickButtonFriend);
                array[i].onClickButtonTeamFunction = new Action<int>(this.OnClickButtonTeam);
                array[i].onClickButtonFlagFunction = new Action<int>(this.OnClickButtonFlag);
                array[i].onClickButtonChangeAIFunction = new Action(this.OnClickButtonChangeAI);
                // Platoon numbers are 1-based while pages are 0-based: select_platoon_no 3 scrolls
                // to page 2, and a number that matches no page leaves page 0.
                if (num2 == select_platoon_no)
                {
                    num = i;
                }
            }
            this.m_Adapter.Create<FormationPlatoonCustomListItem.Data>(array);
            this.m_Adapter.ScrollByPage(num);
        }
    }

    /// <summary>
    /// 選択している部隊情報を返す
    /// </summary>
    /// <returns></returns>
    private LantaTec.PlatoonData SelectPlatoon()
    {
        // The page index doubles as the index into the list data, so this returns that page's
        // working-copy platoon, or null for a page without data.
        return ((FormationPlatoonCustomListItem.Data)this.m_Adapter[this.m_Adapter.PageIndex]).data;
    }

    /// <summary>
    /// おすすめ編成ボタン押下
    /// </summary>
    public void OnClickButtonRecommend()
    {
        FormationScene formationScene = DrariLia.SceneBase.Instance as FormationScene;
        int platoon_no = 0;
        // platoon_no stays 0 when the current page has no platoon, and that same key is then used
        // both to load and to save the config.
        if (SelectPlatoon() != null) platoon_no = SelectPlatoon().platoon_no;

        // The callback saves the chosen settings for this platoon and then applies them in a
        // coroutine, so the error dialog can wait until the recommend dialog has closed.
        m_RecommendDialod = formationScene.OpenRecommendDialog(FormationRecommend.GetConfigData(platoon_no), delegate (FormationRecommend.RecommendConfigData _config){
            FormationRecommend.SetConfigData(platoon_no, _config);
            StartCoroutine(Wait(_config));
        });
    }

    private IEnumerator Wait(FormationRecommend.RecommendConfigData _config)
    {
        var scene = DrariLia.SceneBase.Instance as FormationScene;
        // Input stays locked from here until UnLockInput at the end, including the frames spent
        // waiting for the dialog to close.
        scene.LockInput();

        // リファレンス受け渡しのためにローカル定義する
        LantaTec.PlatoonData platoonData = SelectPlatoon();
        // Only the local variable is passed by ref, so m_PlatoonArray sees changes made to the
        // platoon object itself but not a different object assigned to the ref; a negative ret is
        // passed to OpenRecommendErrorDialog.
        int ret = FormationRecommend.RecommendPlatoon(
            ref platoonData,
            this.m_ServerData.GetPanzerArray(0),
            this.m_ServerData.GetCharaArray(0),
            _config);

        // Both outcomes refresh the list and mark the formation as edited; only the negative case
        // waits for the recommend dialog to close and then reports ret.
        if (ret < 0)
        {
            CMNDebug.Log("result: " + ret);             // おすすめ編成ができないとき
            this.m_Adapter.Refresh();
            this.EditFlag = true;

            // 閉じ終わるのを待ってから開く
            while (m_RecommendDialod.IsClosing == true)  yield return null;

            scene.OpenRecommendErrorDialog(ret);
        }
        else
        {
            this.m_Adapter.Refresh();
            this.EditFlag = true;
        }
        DrariLia.SEPlayer.PlayOneShot("formation_change", 1f, 1f);

        scene.UnLockInput();
        yield return null;
    }

    /// <summary>
    /// 並び替えボタン押下
    /// </summary>
	public void OnClickButtonSort()
	{
        m_Mode = EMode.eSort;
        DrariLia.CMNBehaviour<FrontMenu>.Instance.Header.Title = DrariLia.TextData.GetText("Formation", 60022);
        DrariLia.CMNBehaviour<FrontMenu>.Instance.Footer.Telop.SetText(DrariLia.TextData.GetText("Telop", 300009));
        FrontMenu.SwitchDisplayHeader(true, false);
        FrontMenu.SwitchDisplayFooter(false, true);
        // Back now cancels the sort; OnClickButtonSortDecide and OnClickButtonSortCancel both
        // restore OnClickButtonBack.
        m_Header.ButtonBackFunction = new Action(OnClickButtonSortCancel);
		if (m_ScrollView != null)
		{
			// Scrolling is turned off so the page cannot change while sorting; OnStoppedScrolling
			// turns it off again if a scroll was still settling.
			m_ScrollView.enabled = false;
		}

		for (int i = 0, imax = m_ObjONArray.Length; i < imax; i++)
		{
			m_ObjONArray[i].SafeActive(true);
		}
		for (int j = 0, jmax = m_ObjOFFArray.Length; j < jmax; j++)
		{
			m_ObjOFFArray[j].SafeActive(false);
		}
		// DontRequireReceiver lets the message reach only the children that define ChangeMode,
		// with no error raised for the rest.
		gameObject.BroadcastMessage("ChangeMode", true, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// 並び替え決定ボタン押下
	/// </summary>
	public void OnClickButtonSortDecide()
    {
		for (int i = 0, imax = m_ObjONArray.Length; i < imax; i++)
		{
			m_ObjONArray[i].SafeActive(false);
		}
		for (int j = 0, jmax = m_ObjOFFArray.Length; j < jmax; j++)
		{
			m_ObjOFFArray[j].SafeActive(true);
		}
		// FinishSort is sent before ExecuteSort. Decide passes true to FinishSort and cancel
		// passes false, while both send ExecuteSort with true; only decide then marks the
		// formation as edited.
		gameObject.BroadcastMessage("FinishSort", true, SendMessageOptions.DontRequireReceiver);
		gameObject.BroadcastMessage("ExecuteSort", true, SendMessageOptions.DontRequireReceiver);
		EditFlag = true;
        m_Header.ButtonBackFunction = new Action(OnClickButtonBack);
		if (m_ScrollView != null)
		{
			m_ScrollView.enabled = true;
		}

        DrariLia.CMNBehaviour<FrontMenu>.Instance.Header.Title = DrariLia.TextData.GetText("Formation", 60000);
        DrariLia.CMNBehaviour<FrontMenu>.Instance.Footer.Telop.SetText(DrariLia.TextData.GetText("Telop", 300006));
        FrontMenu.SwitchDisplayHeader(true, true);
        FrontMenu.SwitchDisplayFooter(true, true);
        this.m_Mode = EMode.eNormal;
    }

	/// <summary>
	/// 並び替え中止ボタン押下
	/// </summary>
	public void OnClickButtonSortCancel()
    {
        for (int i = 0, imax = m_ObjONArray.Length; i < imax; i++)
        {
            m_ObjONArray[i].SafeActive(false);
        }
        for (int j = 0, jmax = m_ObjOFFArray.Length; j < jmax; j++)
        {
            m_ObjOFFArray[j].SafeActive(true);
        }
        // Same sequence as decide, except that FinishSort gets false and EditFlag is left
        // unchanged.
        gameObject.BroadcastMessage("FinishSort", false, SendMessageOptions.DontRequireReceiver);
        gameObject.BroadcastMessage("ExecuteSort", true, SendMessageOptions.DontRequireReceiver);
        m_Header.ButtonBackFunction = new Action(OnClickButtonBack);
        if (m_ScrollView != null)
        {
            m_ScrollView.enabled = true;
        }

        DrariLia.CMNBehaviour<FrontMenu>.Instance.Header.Title = DrariLia.TextData.GetText("Formation", 60000);
        DrariLia.CMNBehaviour<FrontMenu>.Instance.Footer.Telop.SetText(DrariLia.TextData.GetText("Telop", 300006));
        FrontMenu.SwitchDisplayHeader(true, true);
        FrontMenu.SwitchDisplayFooter(true, true);
        m_Mode = EMode.eNormal;
    }

    /// <summary>
    /// 友軍ボタン押下
    /// </summary>
    public void OnClickButtonFriend(int index)
    {
        // Friend, flag and AI presses only mark the formation as edited within this class.
        EditFlag = true;
    }

    /// <summary>
    /// 戦車ボタン押下
    /// </summary>
    /// <param name="no">編成の何個目か（1始まり）</param>
	public void OnClickButtonTeam(int no)
    {
        CMNDebug.Log("OnClickButtonTeam: " + no);

        //部隊が閉じられても参照できるように部隊データを格納する
        this.m_CtrlParam.m_PlatoonNo = this.m_Adapter.PageIndex + 1;
        this.m_CtrlParam.m_PlatoonData = this.SelectPlatoon();
        this.m_CtrlParam.m_TeamNo = no;

        this.m_CtrlParam.m_EditTeamFlag = false;
        FormationScene formationScene = DrariLia.SceneBase.Instance as FormationScene;
        formationScene.OpenMenuAnimWait(19, m_CtrlParam, true, true);
    }
	
	/// <summary>
	/// フラグボタン押下
	/// </summary>
	public void OnClickButtonFlag(int no)
    {
        EditFlag = true;
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
	private void OnClickButtonBack()
	{
		// With unsaved edits, back asks for confirmation first; without them the window leaves at
		// once.
		if (EditFlag)
		{
			// m_Dialog is created once and shared with OpenDialogRecommend, and its texts and
			// ButtonFunction are set on every open so the one dialog serves both prompts.
			// Whichever path creates it first chooses its parent: FrontCamera here, UICamera
			// there.
			if (m_Dialog == null)
			{
				var camera = DrariLia.SceneBase.Instance.FrontCamera();
				m_Dialog = AppDialog.CreateDialog(
					AppDialog.EDialogSize.eM,
					AppDialog.EDialogType.eYesNo,
					"DialogWindowYesNo",
					camera != null ? camera.transform.Find("Panel") : null
				);
			}
			string text = DrariLia.TextData.GetText("Formation", 60310);
			string text2 = DrariLia.TextData.GetText("Formation", 60311);
			m_Dialog.SetData(text, text2);
			m_Dialog.ButtonFunction = new Action<int>(OnClickDialogButtonBack);
			m_Dialog.SetButtonText(DrariLia.TextData.GetText("System", 10104), DrariLia.TextData.GetText("System", 10103));
			m_Dialog.Open();
		}
		else
		{
			// 部隊データ返却処理
			this.m_PlatoonArray = null;

			// The working copy was dropped just above, so the next SetData rebuilds it from server
			// data; the header's back action is then cleared to hand it back.
			DrariLia.SceneBase.Instance.ChangeBackHistory(true);

			m_Header = DrariLia.CMNBehaviour<FrontMenu>.Instance.Header;
			this.m_Header.ButtonBackFunction = null;
		}
	}

	/// <summary>
	/// ダイアログボタン（戻る）
	/// </summary>
	private void OnClickDialogButtonBack(int result)
	{
		// Result 1 discards the edits and leaves, and clearing EditFlag also disables the decide
		// button; result 0 keeps the player on the screen with the edits intact.
		if (result == 1)
		{
			// 部隊データの破棄
			this.m_PlatoonArray = null;
			EditFlag = false;

			// 戻るための設定
			m_Header = DrariLia.CMNBehaviour<FrontMenu>.Instance.Header;
			this.m_Header.ButtonBackFunction = null;
			DrariLia.SceneBase.Instance.ChangeBackHistory(true);
		}
		else if (result == 0)
		{
			// 何もしない
		}
	}

    /// <summary>
    /// 編成をサーバーに送信し、決定
    /// </summary>
	public void OnClickButtonDecide()
    {
        bool emptySeat = false;
        // Every team of every working platoon is checked, not only the selected one; any empty
        // seat blocks the request and shows the empty-seat dialog instead.
        foreach(var platoon in m_PlatoonArray)
        {
            if(platoon != null )
            {
                foreach(var team in platoon.teamArray)
                {
                    if(team != null && team.CheckEmptySeat(true))
                    {
                        emptySeat = true;
                    }
                }
            }
        }
        if (emptySeat)
        {
            OpenDialogEmptySeat();
        }
        else
        {
            RequestUpdate();
        }
    }

    /// <summary>
    /// AIを変更を押したとき
    /// </summary>
    private void OnClickButtonChangeAI()
    {
        EditFlag = true;
    }

	/// <summary>
	/// 長押し
	/// </summary>
	public void OnLongPress()
	{
        // A long press drops the working copy, so coming back to this window rebuilds it from
        // server data and any unsaved edits are lost.
        m_PlatoonArray = null;

        FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
        if (scene != null) {
            scene.OpenMenuAnimWait(17, true, true);
        }
    }

    /// <summary>
    /// 自動編成確認ダイアログ
    /// </summary>
	private void OpenDialogRecommend()
	{
        var camera = DrariLia.SceneBase.Instance.UICamera();
		if (m_Dialog == null)
		{
			m_Dialog = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eM,
				AppDialog.EDialogType.eYesNo,
                "DialogWindowYesNo",
				camera != null ? camera.transform.Find("Panel") : null
			);
		}
		string text = DrariLia.TextData.GetText("Formation", 60150);
		string text2 = DrariLia.TextData.GetText("Formation", 60151);
		m_Dialog.SetData(text, text2);
		m_Dialog.ButtonFunction = new Action<int>(OnClickDialogButtonRecommend);
		m_Dialog.SetButtonText(DrariLia.TextData.GetText("System", 10104), DrariLia.TextData.GetText("System", 10103));
		m_Dialog.Open();
    }

    /// <summary>
    /// 自動編成ダイアログのボタン
    /// </summary>
    public void OnClickDialogButtonRecommend(int result)
    {
		if (result == 1)
		{
            CMNDebug.Log("YES");
            // Default settings are used here rather than the per-platoon ones that
            // OnClickButtonRecommend loads.
            StartCoroutine(Wait(new FormationRecommend.RecommendConfigData()));
		}
		else if (result == 0)
		{
			// キャンセルがおされた
			CMNDebug.Log("NO");
		}
    }
	
	/// <summary>
	/// 空席ダイアログを表示
	/// </summary>
	private void OpenDialogEmptySeat()
	{
        var camera = DrariLia.SceneBase.Instance.UICamera();
		// The empty-seat prompt is a separate OK-only dialog, created once and reused.
		if (m_DialogEmptySeat == null)
		{
			m_DialogEmptySeat = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eM,
				AppDialog.EDialogType.eOk,
                "DialogEmptySeat",
				camera != null ? camera.transform.Find("Panel") : null
			);
		}
		string text = DrariLia.TextData.GetText("Formation", 60400);
		string text2 = DrariLia.TextData.GetText("Formation", 60402);
		m_DialogEmptySeat.SetData(text, text2);
		m_DialogEmptySeat.Open();
	}

	/// <summary>
	/// サーバーに送信する処理
	/// </summary>
	public void RequestUpdate()
    {
        FormationScene formationScene = DrariLia.SceneBase.Instance as FormationScene;
        // Input stays locked until ResponseUpdate runs.
        formationScene.LockInput();

        LantaTec.PlatoonData data = SelectPlatoon();
        // The request carries every working platoon; the platoon number comes from the current
        // page, or from m_CtrlParam.m_PlatoonNo when that page has no data.
        RequestData_FormationUpdate request = formationScene.MakeFormationUpdateRequestData(data != null ? data.No : m_CtrlParam.m_PlatoonNo, m_PlatoonArray);
        HttpRequestManager.Request(HttpRequestDefine.FORMATION_UPDATE, request, ResponseUpdate);
    }

    /// <summary>
    /// サーバーから編成の返事が返ってきた
    /// </summary>
    /// <param name="response">リクエスト先からのレスポンス</param>
    private void ResponseUpdate(HttpMsgPackRequest response)
    {
        FormationScene formationScene = DrariLia.SceneBase.Instance as FormationScene;
        // Input is unlocked before the result is checked, so a failed request also releases it.
        formationScene.UnLockInput();

        if (response.isSuccess)
        {
            ResponseData_FormationUpdate data = response.GetResponseData<ResponseData_FormationUpdate>();
            if (data != null)
            {
                // Only a successful response replaces m_DictPlatoon entries, keyed by platoon No,
                // with copies of the working platoons; on failure EditFlag stays set, so back
                // still asks before discarding.
                if (data.isSuccess)
                {
                    foreach (LantaTec.PlatoonData temporary in this.m_PlatoonArray)
                    {
                        if (temporary != null)
                        {
                            this.m_ServerData.m_DictPlatoon[temporary.No] = CMNUtil.Copy<LantaTec.PlatoonData>(temporary);
                        }
                    }
                    LantaTec.PlatoonData data2 = this.SelectPlatoon();
                    if (data2 != null)
                    {
                        // The saved platoon becomes the one that CreateList selects the next time
                        // SetData builds the list.
                        this.m_CtrlParam.m_PlatoonNo = data2.No;
                        AppUtil.SetUnloadVoice(data2);
                    }
                    this.EditFlag = false;
                } else {
                    CMNDebug.Log("Error");
                }
            }
        }
    }

    /// <summary>
    /// ページが変更された
    /// </summary>
    private void OnPageChanged()
    {
        if (m_LabelPageNumber != null)
        {
            // Builds the label as the prefix text followed by the page numbers between slashes,
            // with the current page wrapped in colour tags: three pages at index 1 give
            // "/1/[FF0000]2[FFFFFF]/3/".
            int idx = m_Adapter.PageIndex;
            var text = DrariLia.TextData.GetText("Formation", 60103);
            int List_MaxLine = m_Adapter.PageCount;
            for (int i = 0; i < List_MaxLine; i++) {
                text += "/";
                if (idx == i) {
                    text += "[FF0000]" + (i + 1) + "[FFFFFF]";
                } else {
                    text += (i + 1).ToString();
                }
            }
            text += "/";
            m_LabelPageNumber.text = text;
        }
    }

    /// <summary>
    /// スクロールが止まった時
    /// </summary>
	private void OnStoppedScrolling()
	{
		// OnDragStart disables the sort button while dragging, and in normal mode it comes back
		// here once the list stops, so sort mode cannot start mid-scroll; in sort mode the scroll
		// view is turned off again instead.
		if (m_Mode == EMode.eNormal)
		{
			if (m_ButtonSort != null)
			{
				m_ButtonSort.SetEnableAll(true);
			}
		}
		else if (m_Mode == EMode.eSort && m_ScrollView != null)
		{
			m_ScrollView.enabled = false;
		}
	}

    /// <summary>
    /// ドラッグ開始時
    /// </summary>
	private void OnDragStart()
	{
        if (m_ButtonSort != null)
        {
            m_ButtonSort.SetEnableAll(false);
        }
	}
}
