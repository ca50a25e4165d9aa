/*
 * Drives the factory repair screen. SetData stores the server data and the control parameters
 * shared with the formation scene, builds one list entry per garage slot and sets the footer
 * repair badges from the tanks' repair times. A click on an entry is routed by garage state: a
 * slot on sale opens a purchase dialog, a repairing slot is completed at once or through a
 * quick-complete dialog, and any other slot opens the repair selection menu with that garage
 * stored in the control parameters. Quick completion and garage purchase each lock scene input and
 * send an HTTP request. Their response handlers unlock input, patch the cached server data in
 * place, update the list and show a result dialog. The clicked garage is kept in m_GarageData so
 * the dialog callbacks and requests can reach it after the click.
 */
using System.Collections.Generic;

using UnityEngine;


using LantaTec;



using DrariLia;

// ==================================================
// クラス:戦車修理（工場）画面用
// 作成日：2017/02/10
// ==================================================
public class PanzerRepairFactoryController : AppWindowBase, IWindowController
{
    // ==================================================
    // 変数
    // ==================================================
    // リストアイテムアダプター
    [SerializeField]
    [DisplayName("ListItemAdapter")]
    private ListItemAdapter m_Adapter;
    // サーバから受け取ったデータ
    private FormationScene.FormationServerData m_ServerData;
    // 制御情報
    private FormationScene.FormationCtrlParam m_CtrlParam;
    // クイックダイアログ
    private AppDialog m_DialogQucik;
    // 完了ダイアログ
    private AppDialog m_DialogComplete;
    // ガレージ購入ダイアログ
    private AppDialog m_DialogBuy;
    // ガレージデータ（クイック完了やガレージ購入時に使用）
    private GarageData m_GarageData;
    
    // ショップリスト
    private ShopListController m_ShopCtrlList;

    // ==================================================
    // メソッド
    // ==================================================
    // コンストラクタ
    public PanzerRepairFactoryController()
    {

    }

    // アンケートチェック
    private void CheckAskEvaluate()
    {
        // The survey is parented to the child named "Panel" under the front camera; if there is no
        // front camera, null is passed as the parent.
        Camera camera = SceneBase.Instance.FrontCamera();
        Transform parent = camera != null ? camera.transform.Find("Panel") : null;

        AskEvaluateManager.Instance.DoAsk(parent);
    }

    // 表示開始イベント
    public void Enable()
    {
        // このオブジェクトをアクティブにします。
        gameObject.SetActive(true);
    }

    // 非表示開始イベント
    public void Disable()
    {
        // このオブジェクトをインアクティブにします。
        gameObject.SetActive(false);
    }

    // 閉じる
    public override void Close(bool deleteEnable = false)
    {
        base.Close(deleteEnable);
    }

    // データセット
    public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
    {
        // 設定メニューに変更
        SettingMenu();

        // サーバから受け取ったデータ
        m_ServerData = serverData;

        // 制御情報
        m_CtrlParam = ctrlParam;

        // 戦車選択処理時は常時クリアする
        m_CtrlParam.m_ClearPanzerRepairSelect = true;
        // The clear flag comes from the control parameters and is reset to false after one use, so
        // only the first SetData after it is raised empties the adapter before building; later
        // calls build without calling Clear.
        CreateList(m_CtrlParam.m_ClearPanzerRepair);
        m_CtrlParam.m_ClearPanzerRepair = false;

        // チュートリアル（工場解放表示）後であれば、チュートリアルを再生
        if (AppUtil.IsNeedTutorial(AppTutorial.ETutorial.eFormationPanzerRepair))
        {
            // チュートリアル始動
            PlayTutorial((int)AppTutorial.ETutorial.eFormationPanzerRepair, "panzer_repair");
        }

        // アンケートチェック
        CheckAskEvaluate();
    }

    // リスト作成
    private void CreateList(bool clear)
    {
        // With no adapter assigned nothing is built and the footer badges are left as they were.
        if (m_Adapter != null)
        {
            if (clear)
            {
                m_Adapter.Clear();
            }

            // 戦車修理のノーチェックを初期化
            bool checkPanzerRepair = false;
            bool checkPanzerCanUse = false;
            // The minimum starts at int.MaxValue so the first repairing tank always replaces it;
            // the maximum can start at 0 because only positive repair times are tallied.
            int minRepairTime = int.MaxValue;
            int maxRepairTime = 0;

            // A null garage array counts as zero slots; then no list data is built, Create is not
            // called and the footer is not touched, so an adapter that was just cleared stays
            // empty.
            int maxGarageNum = m_ServerData.m_GarageArray != null ? m_ServerData.m_GarageArray.Length : 0;

            if (maxGarageNum > 0)
            {
                // リストデータ初期化
                PanzerRepairFactoryListItem.Data[] listData = new PanzerRepairFactoryListItem.Data[maxGarageNum];

                // ガレージ情報に応じた戦車を作成
                for (int i = 0; i < maxGarageNum; i++)
                {
                    ///////////////////////////////
                    // データ取得
                    ///////////////////////////////

                    // ガレージ情報（サーバーに保存されている戦車IDを持っている）を取得
                    GarageData garage = m_ServerData.m_GarageArray[i];

                    // 戦車情報を取得
                    if (garage != null && m_ServerData.m_DictPanzer.ContainsKey(garage.tank_id))
                    {
                        // Data is a struct held in the array, so its fields are written through
                        // the array element. A slot whose garage is null, or whose tank_id is not
                        // a dictionary key, keeps panzer null and is left out of the footer tally
                        // below.
                        listData[i].panzer = m_ServerData.m_DictPanzer[garage.tank_id];
                    }

                    // ガレージ情報を代入
                    listData[i].data = garage;

                    // クリック時のイベントを格納
                    listData[i].onClickFunction = OnClickButtonListItem;


                    ///////////////////////////////
                    // フッター用データ取得
                    ///////////////////////////////

                    if (listData[i].panzer != null)
                    {
                        // 修理時間中である
                        if (listData[i].panzer.RepairTime > 0)
                        {
                            // Example: tanks with repair times 30, 0 and 120 give
                            // checkPanzerRepair true, minimum 30 and maximum 120, and the tank at
                            // 0 sets checkPanzerCanUse.
                            checkPanzerRepair = true;

                            // 最小修理時間を取得
                            if (listData[i].panzer.RepairTime < minRepairTime)
                            {
                                minRepairTime = listData[i].panzer.RepairTime;
                            }

                            // 最大修理時間を取得
                            if (listData[i].panzer.RepairTime > maxRepairTime)
                            {
                                maxRepairTime = listData[i].panzer.RepairTime;
                            }
                        }

                        // 戦車を保有してかつ修理時間中で無い
                        if (!checkPanzerCanUse && listData[i].panzer.RepairTime <= 0)
                        {
                            checkPanzerCanUse = true;
                        }
                    }
                }


                // フッターの戦車修理、戦車選択可能を制御
                FooterBadgeController footer = FrontMenu.GetFooterBadgeController();

                // If no tank is repairing, the minimum is still int.MaxValue and is sent as 0, so
                // the footer receives (false, 0, 0).
                if (minRepairTime == int.MaxValue)
                {
                    minRepairTime = 0;
                }

                footer.SetFormationRepair(checkPanzerRepair, minRepairTime, maxRepairTime);
                footer.SetFormationRepaired(checkPanzerCanUse);

                // 終了処理
                m_Adapter.Create(listData);
            }
        }
    }

    // ****************************************
    // 画面
    // ****************************************

    // ショップリスト作成
    public WindowBase CreateShopList()
    {
        // The shop list prefab is created once and cached. Later calls reuse it and only reset its
        // data and reopen it.
        if(m_ShopCtrlList == null)
        {
            // 共通処理
            AppScene scene = SceneBase.Instance as AppScene;
            // This relies on the current scene being an AppScene.
            GameObject go = scene.CreateLinkPrefab("CmnShopPanzerSoul");
            m_ShopCtrlList = go.GetComponent<ShopListController>();
        }
        if(m_ShopCtrlList != null)
        {
            m_ShopCtrlList.SetData(ShopListController.SHOP_MODE.QUEST, ShopListEnd);
            m_ShopCtrlList.Open();
        }
        // The caller receives null if the prefab has no ShopListController.
        return m_ShopCtrlList;
    }

    // ショップリスト終了
    public void ShopListEnd()
    {

    }

    /////////////////////////////////
    // ListItem
    /////////////////////////////////

    // ListItemボタンクリック
    private void OnClickButtonListItem(GarageData data)
    {
        // 現在押したガレージデータを格納
        m_GarageData = data;

        // ガレージ購入ダイアログ表示
        if (m_GarageData != null && m_GarageData.sale)
        {
            // Sale is tested first, so a slot on sale never reaches the repair branch. A repairing
            // slot whose RepairTime is already 0 or less is completed at once with use_item false
            // and no dialog. A repairing slot with time left opens the quick dialog. A slot that
            // is not repairing opens the PanzerRepairSelect menu, and m_CtrlParam.m_GarageData
            // carries the slot there.
            OpenDialogBuyGarage();
        }
        else if (m_GarageData != null)
        {
            // 修理中
            if (m_GarageData.IsRepair)
            {
                // 修理時間が0ならクイック完了しない
                if (m_GarageData.RepairTime <= 0)
                {
                    // クイック修理完了（ダイアログ表示無し）
                    RequestRepairComplete(m_GarageData.slot_no, false);
                }
                else
                {
                    // クイック修理完了ダイアログ
                    OpenDialogQuick();
                }
            }
            // 修理中でない
            else
            {
                // ガレージデータを代入
                FormationScene formationScene = SceneBase.Instance as FormationScene;

                // ガレージデータ、戦車修理選択時を格納
                m_CtrlParam.m_GarageData = m_GarageData;

                // 戦車選択
                formationScene.OpenMenuAnimWait((int)FormationScene.EMenu.PanzerRepairSelect, m_CtrlParam);
            }
        }
    }

    // ****************************************
    // ダイアログ
    // ****************************************

    // ダイアログ表示（クイック修理完了）
    private void OpenDialogQuick()
    {
        // ダイアログが無ければ生成
        if (m_DialogQucik == null)
        {
            // The quick dialog is created once, under the UI camera's "Panel" child, and reused on
            // later opens.
            Camera uiCamera = SceneBase.Instance.UICamera();
            Transform parent = uiCamera != null ? uiCamera.transform.Find("Panel") : null;
            m_DialogQucik = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "FastRepairDialog", parent);
        }
        if (m_DialogQucik != null)
        {
            string title;
            string text;
            string noofText;
            string errorText;
            UserParamData user_data = FrontMenu.GetUserParam();
            // A missing user record counts as 0 money, which leads to the error branch below.
            int real_money = user_data != null ? user_data.real_money : 0;

            title = TextData.GetText("Panzer", 84015);

            // Only a positive balance is tested here, not the cost. With money, Yes is handled by
            // OnClickDialogButtonQuick, which requests completion with use_item true. Without
            // money, Yes is handled by OnClickDialogButtonQuickError, which opens the shop. Both
            // branches show the same text and balance; only the error line and the callback
            // differ.
            if (real_money > 0)
            {
                text = TextData.GetText("Panzer", 84016);
                noofText = AppUtil.StrFormat(TextData.GetText("Common", 20006), real_money.ToString());
                errorText = string.Empty;

                // ダイアログ呼び出し側での判定「Yes」
                m_DialogQucik.ButtonFunction = OnClickDialogButtonQuick;
            }
            else
            {
                text = TextData.GetText("Panzer", 84016);
                noofText = AppUtil.StrFormat(TextData.GetText("Common", 20006), real_money.ToString());
                errorText = TextData.GetText("Panzer", 84017);

                // ダイアログ呼び出し側での判定「No」
                m_DialogQucik.ButtonFunction = OnClickDialogButtonQuickError;
            }

            // The callback is assigned before the dialog is opened, so a dialog reused from an
            // earlier open picks up the handler that matches the current balance.
            m_DialogQucik.SetDataNotice(title, text, noofText, errorText);
            m_DialogQucik.SetButtonText(TextData.GetText("System", 10101), TextData.GetText("System", 10102));

            // 開く
            m_DialogQucik.Open();
        }
    }

    // ダイアログ終了イベント（クイック修理完了）
    private void OnClickDialogButtonQuick(int result)
    {
        // Yesボタン
        if (result == 1)
        {
            // 修理時間を0にした場合
            if (m_GarageData.RepairTime <= 0f)
            {
                // ミネラルが無いダイアログ表示
                OpenDialogQuickError();
            }
            else
            {
                // クイック修理完了（ダイアログ表示あり）
                RequestRepairComplete(m_GarageData.slot_no, true);
            }
        }
        // Noボタン
        else if (result == 0)
        {

        }
    }

    // ダイアログ終了イベント（クイック修理完了[ミネラル不足]）
    private void OnClickDialogButtonQuickError(int result)
    {
        // Yesボタン
        if (result == 1)
        {
            // ミネラル購入処理
            CreateShopList();
        }
        // Noボタン
        else if (result == 0)
        {

        }
    }

    // ダイアログ表示（クイック修理完了）
    private void OpenDialogComplete()
    {
        // ダイアログが無ければ生成
        if (m_DialogComplete == null)
        {
            // m_DialogComplete is shared by this dialog, the purchase result and the quick error.
            // Whichever runs first creates it under its own prefab name, and the others reuse that
            // instance and overwrite its title, text and button.
            Camera uiCamera = SceneBase.Instance.UICamera();
            Transform parent = uiCamera != null ? uiCamera.transform.Find("Panel") : null;
            m_DialogComplete = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "CompleteRepairDialog", parent);
        }

        string title;
        string text;

        title = TextData.GetText("Panzer", 84020);
        text = TextData.GetText("Panzer", 84021);

        m_DialogComplete.SetData(title, text);
        // Passing null as the second button text leaves a single OK button.
        m_DialogComplete.SetButtonText(TextData.GetText("System", 10101), null);

        // 開く
        m_DialogComplete.Open();
    }

    // ダイアログ表示（ガレージ購入）
    private void OpenDialogBuyGarage()
    {
        // ダイアログが無ければ生成
        if (m_DialogBuy == null)
        {
            Camera uiCamera = SceneBase.Instance.UICamera();
            Transform parent = uiCamera != null ? uiCamera.transform.Find("Panel") : null;
            // The purchase dialog is its own instance, although it is built from the same prefab
            // name as the quick dialog.
            m_DialogBuy = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "FastRepairDialog", parent);
        }

        string title;
        string text;
        string noofText;
        string errorText;
        UserParamData user_data = FrontMenu.GetUserParam();
        int real_money = user_data != null ? user_data.real_money : 0;

        title = TextData.GetText("Panzer", 84022);
        // m_GarageData is set by the click that opened this dialog. The text is formatted with the
        // slot's price and a count of 1.
        text = AppUtil.StrFormat(TextData.GetText("Panzer", 84023), m_GarageData.price.ToString(), 1.ToString());
        noofText = AppUtil.StrFormat(TextData.GetText("Common", 20006), real_money.ToString());

        // Example: with a price of 100, a balance of 100 allows the purchase; a balance of 99
        // shows the error text, and Yes then opens the shop instead.
        if (real_money >= m_GarageData.price)
        {
            errorText = string.Empty;

            // ダイアログ呼び出し側での判定「Yes」
            m_DialogBuy.ButtonFunction = OnClickDialogButtonBuyGarage;
        }
        else
        {
            errorText = TextData.GetText("Panzer", 84024);

            // ダイアログ呼び出し側での判定「No」
            m_DialogBuy.ButtonFunction = OnClickDialogButtonBuyGarageError;
        }

        
        m_DialogBuy.SetDataNotice(title, text, noofText, errorText);
        m_DialogBuy.SetButtonText(TextData.GetText("System", 10101), TextData.GetText("System", 10102));

        // 開く
        m_DialogBuy.Open();
    }

    // ダイアログ終了イベント（ガレージ購入）
    private void OnClickDialogButtonBuyGarage(int result)
    {
        // Yesボタン
        if (result == 1)
        {
            // ガレージ購入実行
            RequestBuyGarage();
        }
        // Noボタン
        else if (result == 0)
        {

        }
    }

    // ダイアログ終了イベント（ガレージ購入[ミネラル不足]）
    private void OnClickDialogButtonBuyGarageError(int result)
    {
        // Yesボタン
        if (result == 1)
        {
            // ミネラル購入処理
            CreateShopList();
        }
        // Noボタン
        else if (result == 0)
        {

        }
    }

    // ダイアログ表示（ガレージ購入[結果]）
    private void OpenDialogBuyGarageResult()
    {
        // ダイアログが無ければ生成
        if (m_DialogComplete == null)
        {
            // This reuses the shared m_DialogComplete; the prefab name only matters if no earlier
            // dialog created it.
            Camera uiCamera = SceneBase.Instance.UICamera();
            Transform parent = uiCamera != null ? uiCamera.transform.Find("Panel") : null;
            m_DialogComplete = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "DialogBuyGarageResult", parent);
        }

        string title;
        string text;

        title = TextData.GetText("Panzer", 84025);
        text = AppUtil.StrFormat(TextData.GetText("Panzer", 84026), 1.ToString());

        m_DialogComplete.SetData(title, text);
        m_DialogComplete.SetButtonText(TextData.GetText("System", 10101), null);

        // 開く
        m_DialogComplete.Open();
    }

    // ダイアログ表示（クイック修理完了[ミネラル不足]）
    private void OpenDialogQuickError()
    {
        // ダイアログが無ければ生成
        if (m_DialogComplete == null)
        {
            // This also reuses the shared m_DialogComplete, with the OK-only layout.
            Camera uiCamera = SceneBase.Instance.UICamera();
            Transform parent = uiCamera != null ? uiCamera.transform.Find("Panel") : null;
            m_DialogComplete = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "ErrorDialog", parent);
        }

        string title;
        string text;

        title = TextData.GetText("Panzer", 84015);
        text = TextData.GetText("Panzer", 84027);

        m_DialogComplete.SetData(title, text);
        m_DialogComplete.SetButtonText(TextData.GetText("System", 10101), null);

        // 開く
        m_DialogComplete.Open();
    }


    // ****************************************
    // 通信処理
    // ****************************************

    // 通信リクエスト（クイック修理完了）
    private void RequestRepairComplete(int slot_no, bool use_item)
    {
        // This relies on the current scene being a FormationScene.
        FormationScene formationScene = SceneBase.Instance as FormationScene;

        // Input stays locked until ResponseRepairComplete unlocks it.
        formationScene.LockInput();

        RequestData_FormationRepairComplete request = new RequestData_FormationRepairComplete();
        request.slot_no = slot_no;
        request.use_item = use_item;

        // The server reply is delivered to ResponseRepairComplete.
        HttpRequestManager.Request(HttpRequestDefine.FORMATION_REPAIR_COMPLETE, request, ResponseRepairComplete);
    }

    // 通信レスポンス（クイック修理完了）
    private void ResponseRepairComplete(HttpMsgPackRequest response)
    {
        FormationScene formationScene = SceneBase.Instance as FormationScene;

        // Input is unlocked before the success check, so a failed request also releases it.
        formationScene.UnLockInput();

        // 通信成功
        if (response.isSuccess)
        {
            // レスポンスデータ取得
            ResponseData_FormationRepairComplete data = response.GetResponseData<ResponseData_FormationRepairComplete>();

            // If the request or the server result fails, nothing is changed and no dialog is
            // shown.
            if (data != null && data.isSuccess)
            {
                // 戦車修理のノーチェックを初期化
                bool checkPanzerRepair = false;
                bool checkPanzerCanUse = false;
                // The footer tally is rebuilt from cached data. It skips empty slots (tank_id 0)
                // and the repaired slot, whose cached tank still shows its old repair time until
                // it is reset after this loop.
                int minRepairTime = int.MaxValue;
                int maxRepairTime = 0;

                // 編成中の戦車の情報を格納
                PanzerData panzerdata = null;

                // 各ガレージサーバ情報を取得
                foreach (GarageData garage in m_ServerData.m_GarageArray)
                {
                    // ガレージ情報が有り、戦車IDがあるサーバデータが修理したもの以外
                    if (garage != null && garage.tank_id != 0 && garage.slot_no != data.slot_no)
                    {
                        // 戦車データ取得
                        PanzerData panzer = null;

                        // 戦車データの格納
                        if (m_ServerData.m_DictPanzer.ContainsKey(garage.tank_id))
                        {
                            panzer = m_ServerData.m_DictPanzer[garage.tank_id];
                        }

                        if (panzer != null)
                        {
                            // 修理時間中である
                            if (panzer.RepairTime > 0)
                            {
                                checkPanzerRepair = true;

                                // 最小修理時間を取得
                                if (minRepairTime > panzer.RepairTime)
                                {
                                    minRepairTime = panzer.RepairTime;
                                }

                                // 最大修理時間を取得
                                if (maxRepairTime < panzer.RepairTime)
                                {
                                    maxRepairTime = panzer.RepairTime;
                                }
                            }

                            // 戦車を保有してかつ修理時間中で無い
                            if (!checkPanzerCanUse && panzer.RepairTime <= 0)
                            {
                                checkPanzerCanUse = true;
                            }
                        }
                    }

                    // ガレージ情報が有り、修理したガレージスロット番号が同じであるなら
                    if (garage != null && garage.slot_no == data.slot_no)
                    {
                        // 戦車データの格納
                        if (m_ServerData.m_DictPanzer.ContainsKey(garage.tank_id))
                        {
                            // The repaired slot's tank is captured before tank_id is set to 0,
                            // which empties that garage in the cache.
                            panzerdata = m_ServerData.m_DictPanzer[garage.tank_id];
                        }

                        // ガレージ情報から取り出し
                        garage.tank_id = 0;
                    }
                }

                // データ取得
                if (panzerdata != null)
                {
                    // 戦車情報の修理結果
                    panzerdata.hp_current = panzerdata.hp_max;
                    // The repaired tank is set to full HP, out of the warehouse and with no repair
                    // time left.
                    panzerdata.in_warehouse = false;
                    panzerdata.repair_time = 0;

                    // 各パーティに設定されている戦車情報を最新の情報に更新
                    if (m_CtrlParam != null && m_CtrlParam.m_PlatoonTempData != null)
                    {
                        // In the temporary platoon, and below in the current platoon and in every
                        // cached platoon, the first team holding this tank gets the updated data
                        // object.
                        foreach(TeamData teamData in m_CtrlParam.m_PlatoonTempData.teamArray)
                        {
                            if(teamData != null && teamData.panzer != null && teamData.panzer.data.tank_id == panzerdata.tank_id)
                            {
                                teamData.panzer.data = panzerdata;
                                break;
                            }
                        }
                    }

                    if (m_CtrlParam != null && m_CtrlParam.m_PlatoonData != null)
                    {
                        foreach (TeamData teamData in m_CtrlParam.m_PlatoonData.teamArray)
                        {
                            if (teamData != null && teamData.panzer != null && teamData.panzer.data.tank_id == panzerdata.tank_id)
                            {
                                teamData.panzer.data = panzerdata;
                                break;
                            }
                        }
                    }

                    // A null or empty platoon dictionary skips this pass. Null platoons, team
                    // arrays, teams and panzer data are passed over.
                    if (m_ServerData.m_DictPlatoon != null && m_ServerData.m_DictPlatoon.Count > 0)
                    {
                        foreach (KeyValuePair<int, PlatoonData> platoonData in m_ServerData.m_DictPlatoon)
                        {
                            if (platoonData.Value == null || platoonData.Value.teamArray == null)
                            {
                                continue;
                            }

                            foreach (TeamData teamData in platoonData.Value.teamArray)
                            {
                                if (teamData == null || teamData.panzer == null || teamData.panzer.data == null)
                                {
                                    continue;
                                }

                                if (teamData.panzer.data.tank_id == panzerdata.tank_id)
                                {
                                    teamData.panzer.data = panzerdata;
                                    break;
                                }
                            }
                        }
                    }

                    // 修理した戦車情報の最新化
                    if (m_ServerData.m_DictPanzer.ContainsKey(panzerdata.tank_id))
                    {
                        // The dictionary entry is pointed at the updated object only if the key
                        // already exists; no new entry is added.
                        m_ServerData.m_DictPanzer[panzerdata.tank_id] = panzerdata;
                    }

                    if (m_CtrlParam != null)
                    {
                        // This flag tells the formation scene to reload the platoon.
                        m_CtrlParam.m_ReloadPlatoon = true;
                    }
                }

                //////////////
                // フッター
                //////////////

                // フッターの戦車修理、戦車選択可能を制御
                FooterBadgeController footer = FrontMenu.GetFooterBadgeController();

                // If no other tank is repairing, the minimum is sent as 0 instead of int.MaxValue.
                if (minRepairTime == int.MaxValue)
                {
                    minRepairTime = 0;
                }

                footer.SetFormationRepair(checkPanzerRepair, minRepairTime, maxRepairTime);
                footer.SetFormationRepaired(checkPanzerCanUse);

                // クイック完了にアイテムを使用したか
                if (data.use_item)
                {
                    // ユーザ情報制御取得
                    UserInfoController userInfoController = FrontMenu.GetUserParamController();
                    // When the server reports that an item was used, one panzer soul is deducted
                    // locally.
                    if (userInfoController != null)
                    {
                        // 統率力ポイントを消費
                        userInfoController.UsePanzerSoul(1, true);
                    }
                }

                // リストを更新する
                m_Adapter.Refresh();

                // ダイアログ表示（クイック修理完了）
                OpenDialogComplete();
            }
        }
    }

    // 通信リクエスト（ガレージ購入）
    private void RequestBuyGarage()
    {
        // ロック
        FormationScene formationScene = SceneBase.Instance as FormationScene;
        // Input stays locked until ResponseBuyGarage unlocks it.
        formationScene.LockInput();

        // The request carries no fields; the slot and the price are read back from the response.
        RequestData_FormationBuyGarage request = new RequestData_FormationBuyGarage();

        HttpRequestManager.Request(HttpRequestDefine.FORMATION_BUY_GARAGE, request, ResponseBuyGarage);
    }

    // 通信レスポンス（ガレージ購入）
    private void ResponseBuyGarage(HttpMsgPackRequest response)
    {
        // アンロック
        FormationScene formationScene = SceneBase.Instance as FormationScene;
        // Input is unlocked before the success check, so a failed request also releases it.
        formationScene.UnLockInput();

        // 通信成功
        if (response.isSuccess)
        {
            // レスポンスデータ取得
            ResponseData_FormationBuyGarage data = response.GetResponseData<ResponseData_FormationBuyGarage>();

            // If the request or the server result fails, the cache, list and balance are left
            // unchanged.
            if (data != null && data.isSuccess)
            {
                // データ更新
                foreach (GarageData garage in m_ServerData.m_GarageArray)
                {
                    if (garage != null)
                    {
                        // ガレージ購入
                        if (garage.slot_no == data.slot_no)
                        {
                            // データ初期化（ロックはなし、売却はなし、金額は0）
                            garage.locked = false;
                            // The bought slot is unlocked, no longer on sale and priced at 0.
                            garage.sale = false;
                            garage.price = 0;
                        }

                        // ガレージ購入をしたら、次の場所のガレージを解放
                        if (garage.slot_no == data.slot_no + 1)
                        {
                            // The slot numbered one above the bought one is put on sale. Example:
                            // buying slot 3 marks slot 4 for sale, which enables its button in the
                            // list even while it stays locked.
                            garage.sale = true;
                        }
                    }
                }

                // リスト更新
                CreateList(false);

                // The clicked garage is cleared once the purchase has been applied.
                m_GarageData = null;

                // ユーザ情報制御取得
                UserInfoController userInfoController = FrontMenu.GetUserParamController();

                // The price returned by the server is deducted from the local balance.
                if (userInfoController != null)
                {
                    // 統率力ポイントを消費
                    userInfoController.UsePanzerSoul(data.price, true);
                }

                // 結果表示
                OpenDialogBuyGarageResult();
            }
        }
    }
}
