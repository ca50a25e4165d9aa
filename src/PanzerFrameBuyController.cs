/*
 * Runs the tank frame shop in the formation scene: it lists goods from the server data, confirms a
 * purchase, sends it, then offers to open the bought tank for equipping. SetData must be called
 * first, because the list, the click checks and the error dialog all read m_ServerData and
 * m_CtrlParam. A row tap goes through OnClickButtonListItem to OpenDialog, and a confirm calls
 * RequestBuyFrame. Its response handler updates the tank dictionary and the money, then starts
 * WaitDialogClose, which reopens the same dialog in result mode once it has closed. m_GoodsData,
 * m_FrameData, m_UseMoney and m_PanzerData carry state between these steps.
 */
#region Header
using System.Collections;
using UnityEngine;

using LantaTec;

#endregion

/// <summary>
/// 戦車フレーム購入  コントローラ
/// </summary>
public class PanzerFrameBuyController : AppWindowBase, IWindowController
{
    #region Variable
    [DisplayName("ListItemAdapter")]
    [SerializeField]
    private ListItemAdapter m_Adapter;

    [DisplayName("Nothing(GameObject)")]
    [SerializeField]
    private GameObject m_ObjNothing;

    // サーバデータ
    private FormationScene.FormationServerData m_ServerData;

    // コントロールパラメータ
    private FormationScene.FormationCtrlParam m_CtrlParam;

    // ショップデータ
    private FrameShopGoodsData m_GoodsData;

    // フレームデータ
    private PanzerFrameData m_FrameData;

    // 戦車データ
    private PanzerData m_PanzerData;

    // 購入ダイアログ
    private PanzerWindowFrameBuyDialog m_Dialog;

    // エラーダイアログ
    private AppDialog m_ErrorDialog;

    // 消費したお金
    private int m_UseMoney;
    #endregion

    #region Accessor

    #endregion


    #region Method
    /// <summary>
    /// 起動時
    /// </summary>
    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// 有効になる
    /// </summary>
    public void Enable()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// 無効にする
    /// </summary>
    public void Disable()
    {
        this.gameObject.SetActive(false);
    }


    /// <summary>
    /// 消す
    /// </summary>
    public override void Close(bool deleteEnable = false)
    {
        base.Close(deleteEnable);
    }

    /// <summary>
    /// データ設定
    /// </summary>
    /// <param name="serverData"></param>
    /// <param name="ctrlParam"></param>
    public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
    {
        SettingMenu(); // 戻って更新してもいいように

        m_ServerData = serverData;
        m_CtrlParam = ctrlParam;

        // リストを生成
        CreateList();

        // チュートリアル
        if (AppUtil.IsNeedTutorial(91))
        {
            // Tutorial 91 plays only when there is room for another tank and at least one item
            // costs no more than the user's game money and comes with all three parts.
            bool result = false;

            // 戦車数に空きがある
            if (m_ServerData.PanzerCount < m_ServerData.LimitPanzer)
            {
                UserParamData user = FrontMenu.GetUserParam();

                // 所持金で買えて、かつ３箇所すべてパーツがある商品があるか
                foreach (FrameShopGoodsData tmp in m_ServerData.m_GoodsArray)
                {
                    // For example, with 500 money an item priced 500 with all three parts
                    // qualifies; one priced 501 or one lacking armor does not.
                    if (tmp.pay_item.num <= user.game_money &&
                        tmp.parts_weapon == true && tmp.parts_armor == true && tmp.parts_drive == true)
                    {
                        result = true;
                        break;
                    }
                }
            }

            // チュートリアル実行
            if (result == true)
            {
                PlayTutorial(91, "panzer_buy");
            }
        }
    }

    /// <summary>
    /// リスト生成
    /// </summary>
    void CreateList()
    {
        if (m_Adapter != null)
        {
            // A null goods array counts as empty and shows m_ObjNothing instead of a list.
            int count = (m_ServerData.m_GoodsArray != null) ? m_ServerData.m_GoodsArray.Length : 0;
            if (count > 0)
            {
                // The array's struct elements are filled in place, and each is wired to
                // OnClickButtonListItem so taps return their goods entry here.
                PanzerFrameBuyListItem.Data[] list = new PanzerFrameBuyListItem.Data[count];
                for (int i = 0; i < count; ++i)
                {
                    FrameShopGoodsData goods = m_ServerData.m_GoodsArray[i];

                    // データ作成
                    list[i].data = goods;
                    list[i].isPartsWeapon = goods.parts_weapon;
                    list[i].isPartsArmor = goods.parts_armor;
                    list[i].isPartsDrive = goods.parts_drive;
                    list[i].onClickFunction = OnClickButtonListItem;
                }

                // m_ObjNothing is hidden only after the adapter is created; with no adapter,
                // neither is touched.
                m_Adapter.Create<PanzerFrameBuyListItem.Data>(list, null);
                GameObjectExtension.SafeActive(m_ObjNothing, false);
            }
            else
            {
                GameObjectExtension.SafeActive(m_ObjNothing, true);
            }
        }
    }

    /// <summary>
    /// リストアイテムのボタンを押した場合のコールバック
    /// </summary>
    /// <param name="data"></param>
    private void OnClickButtonListItem(FrameShopGoodsData data)
    {
        // Kept for RequestBuyFrame and WaitDialogClose, which act on the last tapped goods after
        // the dialogs return.
        m_GoodsData = data;
        m_FrameData = (data != null) ? data.tank_item : null; // フレームデータ

        // 戦車数に空きがないのでエラー
        if (m_ServerData.PanzerCount >= m_ServerData.LimitPanzer)
        {
            // The limit is checked at tap time against PanzerCount, so a full garage opens the
            // error dialog instead of the purchase dialog.
            OpenErrorDialog();
        }
        else
        {
            // ダイアログ表示
            OpenDialog(data);
        }
    }

    /// <summary>
    /// ダイアログを開く
    /// </summary>
    private void OpenDialog(FrameShopGoodsData data)
    {
        // The dialog prefab is created once through the scene and reused after that, including by
        // OpenDialogResult.
        GameObject dialogObj = null;

        // 生成
        if (m_Dialog == null)
        {
            FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
            dialogObj = scene.CreateLinkPrefab("PanzerWindowFrameBuy");
            m_Dialog = dialogObj.GetComponent<PanzerWindowFrameBuyDialog>();
        }
        else
        {
            dialogObj = m_Dialog.gameObject;
        }

        // 新ＵＩに入っているのでその上げにはめ
        GameObject uiRoot = dialogObj.transform.parent.gameObject;

        {
            // The part flags and current money go to the dialog; money falls back to 0 when no
            // user data is available.
            bool weapon = data.parts_weapon;
            bool armor = data.parts_armor;
            bool drive = data.parts_drive;

            UserParamData user = FrontMenu.GetUserParam();
            int defaultMoney = (user != null) ? user.game_money : 0;

            // ダイアログ設定
            m_Dialog.SetData(data, defaultMoney, weapon, armor, drive);
            // Confirming the dialog calls OnClickButtonDialog with the pressed result and a price.
            m_Dialog.DecideButtonFunction = this.OnClickButtonDialog;

            // 親に黒い幕をはる
            m_Dialog.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f), uiRoot);
        }

        // 開く
        m_Dialog.Open();
    }

    /// <summary>
    /// ダイアログのボタンを押した
    /// </summary>
    /// <param name="result"></param>
    private void OnClickButtonDialog(int result, int price)
    {
        // はい
        if (result == 1)
        {
            // Result 1 starts the purchase with the price the dialog reported; 0 and any other
            // value do nothing.
            RequestBuyFrame(m_GoodsData.tank_shop_id, price);
        }
        // いいえ
        else if (result == 0)
        {

        }
    }

    /// <summary>
    /// ダイアログを開く
    /// </summary>
    private void OpenDialogResult(PanzerFrameData data)
    {
        GameObject dialogObj = null;

        // 生成
        if (m_Dialog == null)
        {
            FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
            dialogObj = scene.CreateLinkPrefab("PanzerWindowFrameBuy");
            m_Dialog = dialogObj.GetComponent<PanzerWindowFrameBuyDialog>();
        }
        else
        {
            dialogObj = m_Dialog.gameObject;
        }

        // 新ＵＩに入っているのでその上げにはめ
        GameObject uiRoot = dialogObj.transform.parent.gameObject;
        {

            // ダイアログ設定
            m_Dialog.SetResultData(data);
            // Rebinds the shared dialog's callback, so from now on its decide button leads to
            // OnClickButtonDialogResult rather than to a new purchase.
            m_Dialog.DecideButtonFunction = this.OnClickButtonDialogResult;
            // 親に黒い幕をはる
            m_Dialog.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f), uiRoot);
        }

        // 開く
        m_Dialog.Open();
    }

    /// <summary>
    /// ダイアログのボタンを押した
    /// </summary>
    /// <param name="result"></param>
    private void OnClickButtonDialogResult(int result, int price)
    {
        // はい
        if (result == 1)
        {
            // 戦車編成のデータにする
            m_CtrlParam.SetDetailPanzer(m_PanzerData, 1); // 戦車編成ScrollPanel上のIndex

            // 移行
            FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
            // Switches to the equipment tab with m_CtrlParam pointing at m_PanzerData, the tank
            // from the last successful response.
            scene.OpenMenuAnimWait(FormationScene.EFORMATION_TAB.TANK_EQUIPMENT, m_CtrlParam, true, true);
        }
        // いいえ
        else if (result == 0)
        {
            
        }
    }

    /// <summary>
    /// ダイアログを閉じるまで待機
    /// </summary>
    private IEnumerator WaitDialogClose(HttpMsgPackRequest response)
    {
        // OpenDialogResult reuses m_Dialog, so this waits frame by frame until that instance is
        // neither open nor closing before reopening it.
        while (m_Dialog.IsOpen == true || m_Dialog.IsClosing == true)
        {
            yield return null;
        }

        FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
        // Releases the input lock taken in RequestBuyFrame.
        scene.UnLockInput();

        // エラーチェック
        ResponseData_FormationBuyFrame data = response.GetResponseData<ResponseData_FormationBuyFrame>();
        // The response is checked again before the result is shown, and the result dialog shows
        // m_FrameData from the tapped goods.
        if (data != null && data.isSuccess == true)
        {
            OpenDialogResult(m_FrameData);
        }

        yield break;
    }

    /// <summary>
    /// エラーダイアログを開く
    /// </summary>
    private void OpenErrorDialog()
    {
        // Passes the current tank count and limit, together with m_ErrorDialog, to
        // AppUtil.CheckNumOver.
        NumMax fromNum = new NumMax(m_ServerData.PanzerCount, m_ServerData.LimitPanzer);
        AppUtil.CheckNumOver(m_ErrorDialog, new NumMax(0, 1), fromNum, new NumMax(0, 1), true, AppDialog.EDialogType.eYesNoClose);
    }

    /// <summary>
    /// リクエスト：フレーム購入
    /// </summary>
    /// <param name="shop_id"></param>
    private void RequestBuyFrame(int shop_id, int price)
    {
        // Saved so that ResponseBuyFrame can deduct the same amount from the displayed money.
        m_UseMoney = price;

        FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
        // Input stays locked while the request is in flight; WaitDialogClose releases it.
        scene.LockInput();

        RequestData_FormationBuyFrame request = new RequestData_FormationBuyFrame();
        request.tank_shop_id = shop_id;

        // Only the shop id is sent; the price is kept locally.
        HttpRequestManager.Request(HttpRequestDefine.FORMATION_BUY_FRAME, request, ResponseBuyFrame);
    }

    /// <summary>
    /// レスポンス：フレーム購入
    /// </summary>
    /// <param name="response"></param>
    private void ResponseBuyFrame(HttpMsgPackRequest response)
    {
        // Both the transport result and the response's own isSuccess must be true before anything
        // changes.
        if (response.isSuccess == true)
        {
            ResponseData_FormationBuyFrame data = response.GetResponseData<ResponseData_FormationBuyFrame>();
            if (data != null && data.isSuccess == true)
            {
                // 正常に受信している
                if (data.panzer != null)
                {
                    // リストに追加
                    if (m_ServerData.m_DictPanzer.ContainsKey(data.panzer.tank_id) == false)
                    {
                        // A tank id already in the dictionary is left as it is rather than added
                        // again, which Dictionary.Add would reject.
                        m_ServerData.m_DictPanzer.Add(data.panzer.tank_id, data.panzer);
                    }

                    m_PanzerData = data.panzer;
                }

                UserInfoController userInfo = FrontMenu.GetUserParamController();
                if (userInfo != null)
                {
                    // Deducts the price saved in RequestBuyFrame.
                    userInfo.UseMoney(m_UseMoney, true);
                }

                StartCoroutine(WaitDialogClose(response));
            }
        }
    }
    #endregion
}
