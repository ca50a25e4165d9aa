/*
 * A persistent singleton for the system camera's shared UI and for the in-app stone purchase flow.
 * The UI parts are a loading indicator, a touch effect, a fade overlay and a system dialog, all
 * built under the camera. Callers open the shop with Begin or Restore, and StoreManager then calls
 * back into the restore and product-list handlers. Those handlers resend unconsumed store
 * purchases and locally saved receipts to the server, one request at a time, and invoke the
 * caller's callback once. A purchase saves its receipt in SDPurchase.restore before sending it,
 * and the server's response removes it for a fixed set of codes. m_requestCheck counts buy
 * requests in flight, and the coroutine waits poll it.
 */
using System;
using System.Collections;
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// The static instance inherited from CMNBehaviour&lt;AppSystem&gt; is what IsFading reads.
/// </summary>
public class AppSystem : CMNBehaviour<AppSystem> {
    public const string PATH_PREFAB_COMMON = "Prefabs/Common/";
    public const string PATH_PREFAB_DIALOG = "Prefabs/Dialog/";

    /// <summary>
    /// Found among this object's children in Awake. The loading indicator, touch effect, fade and
    /// system dialog are all parented under its transform.
    /// </summary>
    private Camera myCamera = null;

    /// <summary>
    /// The cancel and failure messages share this one AppDialog: OpenDialogM1 creates it on first
    /// use and the same object is passed back in each later time.
    /// </summary>
    AppDialog m_Dialog = null;

    private TouchEffect m_TouchEffect = null;

    /// <summary>
    /// Stays null when the camera or the prefab is missing, in which case ShowLoading and
    /// HideLoading return at once.
    /// </summary>
    GameObject m_LoadingObj = null;

    /// <summary>
    /// A non-forced show only counts up from zero, so plain shows do not nest: ShowLoading() twice
    /// leaves this at 1, and a single HideLoading() hides the indicator.
    /// </summary>
    int m_LoadingCount = 0;

    /// <summary>
    /// Set by ShowLoading(true). It keeps the indicator up through ordinary hides until
    /// HideLoading(true) clears it.
    /// </summary>
    bool m_ForceLoading = false;

    /// <summary>  
    /// ネットワーク通信エラー応答時のダイアログ表示のフラグ.  
    /// </summary> 
    bool m_isErrorResponseDialog = true;
    /// <summary>  
    /// ネットワーク通信エラー応答時のダイアログ表示のフラグを取得または設定します.  
    /// 事前の処理でマスタデータを取得する場合、再取得プロセスに失敗した時でも、  
    /// 呼び出し元でサーバー通信エラー画面を表示する事で対応.  
    /// 複数回表示することを防ぐための制御フラグです.  
    /// </summary>  
    public bool IsErrorResponseDialog {
        // Begin and Restore clear this, and LoadProductListResponse and yieldRestoreFailed set it
        // back to true. Nothing in this class reads it.
        set { m_isErrorResponseDialog = value; }
        get { return m_isErrorResponseDialog; }
    }

    /// <summary>  
    /// ネットワーク通信エラー時のリトライ制御フラグ.  
    /// </summary> 
    bool m_isErrorRetry = true;
    /// <summary>  
    /// ネットワーク通信エラー時のリトライを行う制御のフラグを取得または設定します.  
    /// ネットワーク通信エラー発生時の挙動として、リクエスト処理未対応の場合、  
    /// リトライ処理するのではなく、ダイアログを表示させたい場合に設定します.  
    /// ※デフォルトはリトライ処理  
    /// </summary> 
    public bool IsErrorRetry {
        // Nothing in this class reads or writes this flag except through the property.
        set { m_isErrorRetry = value; }
        get { return m_isErrorRetry; }
    }

    /// <summary>
    /// Runs ApplicationSetting.Setup, builds the camera-bound loading indicator and gives
    /// HttpRequestManager hooks to show and hide it. It loads the purchase save and starts the
    /// store with FirstPurchaseSuccessful as the handler for purchases found at init.
    /// </summary>
    protected override void Awake() {
        ApplicationSetting.Setup();

        myCamera = transform.GetComponentInChildren<Camera>();
        if (myCamera == null) {
            CMNDebug.LogWarning("missing system camera");
        }

        if (myCamera != null) {
            // Created inactive; ShowLoading activates it and plays its animations.
            GameObject obj = CMNUtil.InstantiatePrefub(PATH_PREFAB_COMMON + "CmnLoading", "Connecting", myCamera.transform);
            if (obj != null) {
                obj.transform.localScale = Vector3.one;
                m_LoadingObj = obj;
                obj.SetActive(false);
            }
        }

        HttpRequestManager.ShowConnectingFunc = () => {
            this.ShowLoading();
        };
        HttpRequestManager.HideConnectingFunc = () => {
            this.HideLoading();
        };

        // SaveData
        if( !SaveDataAccessor<SDPurchase>.Load() ) {
            // A failed load only logs and startup continues. The purchase handlers check
            // SaveDataAccessor<SDPurchase>.Data for null before writing to it.
            CMNDebug.Log("No SaveData");
        }

        // Store
        StoreManager.Init( "YOUR_GOOGLE_PLAY_LICENSE_KEY", FirstPurchaseSuccessful );

        // Keeps this object, and the UI hosted under its camera, alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    public void Start() {
        // This uses myCamera without a null check, so Start depends on Awake having found the
        // camera.
        GameObject obj = CMNUtil.InstantiatePrefub(PATH_PREFAB_COMMON + "CmnTouchEffect", "TouchEffect", myCamera.transform);
        obj.transform.localScale = Vector3.one;
        m_TouchEffect = obj.GetComponent<TouchEffect>();

        AppUtil.LoadVolume();
    }

    //
    // エフェクト
    //
    /// <summary>
    /// タッチエフェクトを作成
    /// </summary>
    public void CreateTouchEffect() {
        // Does nothing until Start has created the touch effect.
        if (m_TouchEffect != null) {
            m_TouchEffect.Init();
        }
    }

    /// <summary>
    /// True from FadeStart until the Fade component calls FadeEnd.
    /// </summary>
    public static bool IsFading { 
        get { return instance.m_isFading; }
    }

    protected GameObject m_FadeObject;
    protected Fade m_Fade;
    protected bool m_isFading = false;
    /// <summary>
    /// The fade object is built on the first call only. Every call, including the first, then
    /// passes 0 to FadeOut.
    /// </summary>
    public void CreateFade() {
        if (m_FadeObject == null) {
            m_FadeObject = CMNUtil.InstantiatePrefub(PATH_PREFAB_COMMON + "CmnFade", "Fade", myCamera.transform);
            m_FadeObject.transform.localScale = Vector3.one;
            m_Fade = m_FadeObject.GetComponent<Fade>();
        }
        m_Fade.FadeOut(0);
    }

    /// <summary>
    /// フェード開始※isOut:デフォルトでフェードイン
    /// </summary>
    public void FadeStart(bool isOut = false) {
        CreateFade();

        // Set before the fade starts, because FadeEnd is passed as the completion callback and
        // clears it.
        m_isFading = true;
        if (isOut) {
            m_Fade.FadeOut(FadeEnd);
        } else {
            m_Fade.FadeIn(FadeEnd);
        }
    }

    /// <summary>
    /// フェード終了
    /// </summary>
    public void FadeEnd() {
        m_isFading = false;
    }

    /// <summary>
    /// ローディング表示
    /// </summary>
    public void ShowLoading(bool force = false) {
        // Example of a forced show: with the count at 1, ShowLoading(true) raises it to 2 and sets
        // m_ForceLoading. A plain HideLoading() then only drops the count to 1, and
        // HideLoading(true) hides the indicator.
        if (m_LoadingObj == null) {
            return;
        }

        if (!force && m_LoadingCount > 0) {
            return;
        }
        if (force) {
            m_ForceLoading = true;
        }

        Animation anim = m_LoadingObj.GetComponent<Animation>();
        if (anim != null) {
            // The looping clip runs on layer 0 and the fade clip on layer 1, so the two play
            // together. PlayMode.StopAll first stops any AlphaOut still running.
            anim["Loading"].layer = 0;
            anim["AlphaIn"].layer = 1;
            anim.Play("Loading", PlayMode.StopAll);
            anim.Play("AlphaIn");
        }
        m_LoadingObj.SafeActive(true);

        m_LoadingCount ++;
    }

    /// <summary>
    /// ローディング非表示
    /// </summary>
    public void HideLoading(bool force = false) {
        if (m_LoadingObj == null) {
            return;
        }
        
        // The clamp keeps extra hides from driving the count below zero, so a later show still
        // starts from 0.
        m_LoadingCount --;
        if (m_LoadingCount < 0) {
            m_LoadingCount = 0;
        }

        // A forced hide discards every outstanding show in one call.
        if (force) {
            m_LoadingCount = 0;
            m_ForceLoading = false;
        }

        // With an Animation component the object stays active and AlphaOut plays; without one, it
        // is deactivated directly.
        if (m_LoadingCount == 0 && !m_ForceLoading) {
            Animation anim = m_LoadingObj.GetComponent<Animation>();
            if (anim != null) {
                anim["Loading"].layer = 0;
                anim["AlphaOut"].layer = 1;
                anim.Play("Loading", PlayMode.StopAll);
                anim.Play("AlphaOut");
            } else {
                m_LoadingObj.SafeActive(false);
            }
        }
    }

    /// <summary>
    /// Builds the dialog lazily under the camera's "Panel" child, or under the camera itself if
    /// there is none, then hides it and its background. OpenDialog shares the same m_SystemDialog
    /// field.
    /// </summary>
    public AppSystemDialog SystemDialog {
        get {
            if (m_SystemDialog == null ) {
                Transform trans = myCamera.transform.Find("Panel");
                if (trans == null) {
                    trans = myCamera.transform;
                }

                // 結局trans.gameObjectを直接渡すことになるのでWindow.Createを使用していない
                m_SystemDialog = AppUtil.CreateDialog(AppUtil.PATH_PREFAB_DIALOG + "DialogAppSystem", "DialogAppSystem", myCamera != null ? myCamera.transform : null, trans.gameObject) as AppSystemDialog;
                // Stops the dialog's default clip from playing on its own when the object is
                // activated later.
                m_SystemDialog.Animation.playAutomatically = false;
                m_SystemDialog.gameObject.SetActive(false);
                m_SystemDialog.BackGround.SetActive(false);
            }

            return m_SystemDialog;
        }
    }

    AppSystemDialog m_SystemDialog = null;
    /// <summary>
    /// Uses the same creation path as SystemDialog but skips the hiding step. It attaches a black
    /// background at half alpha if the dialog has none, then opens it.
    /// </summary>
    public AppSystemDialog OpenDialog() {
        if (m_SystemDialog == null) {
            Transform trans = myCamera.transform.Find("Panel");
            if (trans == null) {
                trans = myCamera.transform;
            }
            m_SystemDialog = AppUtil.CreateDialog(AppUtil.PATH_PREFAB_DIALOG + "DialogAppSystem", "DialogAppSystem", myCamera != null ? myCamera.transform : null, trans.gameObject) as AppSystemDialog;
        }

        if (m_SystemDialog.BackGround == null) {
            m_SystemDialog.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
        }
        
        m_SystemDialog.Open();

        return m_SystemDialog;
    }

    /// <summary>
    /// AppDialogを指定したタイトル、メッセージを表示する
    /// </summary>
    public AppDialog OpenDialogM1(AppDialog dialog, string title, string mess, string buttonText, Action<int> func = null) {
        // The shared popup Z counter is raised while the dialog is created and opened, then
        // restored, so this call leaves the counter unchanged. A null dialog creates an eM-size OK
        // dialog under the current scene UI camera's Panel.
        ++WindowBase.g_PopupZCount;
        if (dialog == null) {
            Camera currentCamera = SceneBase.Instance.UICamera();
            dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "DialogWindowYesNo", currentCamera != null ? currentCamera.transform.Find("Panel") : null);
        }

        dialog.SetData(title, mess);
        dialog.ButtonFunction = func;
        dialog.SetButtonText(buttonText);
        dialog.Open();
        --WindowBase.g_PopupZCount;

        return dialog;
    }
    

    /// <summary>
    /// デフォルトのエラーレスポンス
    /// </summary>
    public bool DefaultErrorResponse( HttpMsgPackRequest response, Action<HttpMsgPackRequest> callback ) {
        // Returns false on success so the caller carries on. On failure it opens the system
        // dialog, hands it the response and the callback, and returns true.
        if( response.isSuccess == true ) {
            return false;
        } else {
            OpenDialog();
            m_SystemDialog.SetData( response, callback );
            return true;
        }
    }

    private LantaTec.ShopStoneProduct[] m_ProductList = null;
    /// <summary>
    /// Only stored here; nothing in this class reads it.
    /// </summary>
    public LantaTec.ShopStoneProduct[] ProductList {
        set{ m_ProductList = value; }
        get{ return m_ProductList; }
    }


    /// <summary>
    /// Set by Begin and reused by Restore, the restore replay and every product-list load.
    /// </summary>
    private string[] m_ProductIds = null;
    private Action<bool> m_PurchaseOKFunc = null;
    /// <summary>
    /// Together with m_PurchaseOKFunc, makes the shop-open callback fire at most once for each
    /// Begin or Restore.
    /// </summary>
    private bool m_PurchaseOKEnable = false;    // PurchaseOKの重複防止

    /// <summary>
    /// ショップ開始時に呼ぶ
    /// </summary>
    public void Begin( string[] productIds, Action<bool> func ) {
        // Order of steps: show the connecting indicator, suppress error dialogs, reset the
        // callbacks, then start the store. PurchaseReady picks up from there.
        HttpRequestManager.ShowConnecting();

        // エラーダイアログ表示させないようにする
        m_ProductIds = productIds;
        IsErrorResponseDialog = false;
        m_PurchaseOKEnable = false;
        m_PurchaseOKFunc = func;
        m_PurchaseBuyResult = null;
        m_PurchaseBuyResultEnable = false;

        StoreManager.Begin( PurchaseReady );
    }


    /// <summary>
    /// Buy requests in flight. RequestShopBuyStone raises it, ResponseShopBuyStone lowers it as its
    /// last step, RequestWait polls it and ResetRequest zeroes it.
    /// </summary>
    private int m_requestCheck = 0;
    /// <summary>
    /// Overwritten by each send. Only one request is kept in flight at a time, so the response can
    /// match it to the right restore entry.
    /// </summary>
    private string m_RequestKey = null;
    /// <summary>
    /// Receives the charged and free stone counts. Cancel, failure and deferral report (0, 0).
    /// </summary>
    private Action<int,int> m_PurchaseBuyResult = null;
    /// <summary>
    /// Lets yieldRestoreFailed run only once, until PurchaseReady or RestoreSuccessful clears it.
    /// </summary>
    private bool m_RestoreFailed = false;
    /// <summary>
    /// Ensures that only the first buy response after PurchaseBuy starts yieldRestoreCheck.
    /// </summary>
    private bool m_PurchaseBuyResultEnable = false;
    /// <summary>
    /// Set before LoadProductList(ConsumeCheck) and cleared by that callback; ConsumeCheckWait
    /// polls it.
    /// </summary>
    private bool m_ConsumeCheckEnable = false;

    /// <summary>
    /// 購入
    /// </summary>
    public bool PurchaseBuy( string purchaseProductId, string[] productIds, Action<int,int> func ) {
        // The shop-open callback is cleared so that later product-list responses cannot fire it.
        // An empty id returns false with the result callback cleared. Otherwise the store reports
        // back through one of the four handlers passed below.
        m_PurchaseOKEnable     = false;
        m_PurchaseOKFunc       = null;
        m_PurchaseBuyResult    = null;
        m_PurchaseBuyResultEnable = false;

        if( !string.IsNullOrEmpty(purchaseProductId) ) {
            m_PurchaseBuyResult         = func;
            m_PurchaseBuyResultEnable   = true;
            return StoreManager.Purchase( purchaseProductId, PurchaseSuccessful, PurchaseCancelled, PurchaseFailed, PurchaseDeferred );
        }

        return false;
    }


    /// <summary>
    /// 購入の準備完了
    /// </summary>
    protected void PurchaseReady( bool ready ) {
        // The ready flag is ignored. The restore gets RestoreSuccessful and RestoreFailed, and
        // LoadProductListResponse for the product list.
        HttpRequestManager.ShowConnecting();
        m_RestoreFailed = false;
        CMNDebug.Log( "PurchaseReady" );
        StoreManager.RestoreTransaction( RestoreSuccessful, RestoreFailed, LoadProductListResponse, m_ProductIds  );
    }

    /// <summary>
    /// Works like Begin, but stops the store before restarting it and keeps the product ids from
    /// the last Begin.
    /// </summary>
    public void Restore( Action<bool> func ) {
        HttpRequestManager.ShowConnecting();

        // エラーダイアログ表示させないようにする
        IsErrorResponseDialog = false;
        m_PurchaseOKEnable  = false;
        m_PurchaseOKFunc    = func;
        m_PurchaseBuyResult = null;
        m_PurchaseBuyResultEnable = false;

        StoreManager.Stop();
        StoreManager.Begin( PurchaseReady );
    }

    /// <summary>
    /// リストアの終了
    /// </summary>
    protected void RestoreSuccessful() {
        // Clears the failure guard, replays pending sends, then loads the product list so that
        // LoadProductListResponse fires the caller's callback.
        m_RestoreFailed = false;
        CMNDebug.Log( "RestoreSuccessful" );
        StartCoroutine( yieldRestoreSuccessful() );
    }

    private IEnumerator yieldRestoreSuccessful() {
        // まだ消費してないものがあればリペイ
        yield return StartCoroutine( yieldRestoreRun() );

        // まだ消費されてないものがあるのでproductidの情報を取得
        StoreManager.LoadProductList( LoadProductListResponse, m_ProductIds );
    }

    /// <summary>
    /// Runs three phases in order, each waiting before it moves on. First, every purchase the store
    /// still holds for a known product id is sent, one at a time. Second, a product-list load with
    /// ConsumeCheck is awaited. Third, every receipt saved in restore is resent.
    /// </summary>
    public IEnumerator yieldRestoreRun() {
        // まだ消費してないものがあればリペイ
        foreach( string id in m_ProductIds ) {
            // Kept in the field so that a successful response removes this purchase from the
            // store.
            m_PurchaseRequestData = StoreManager.GetPurchasedProduct( id );
            if( m_PurchaseRequestData != null ) {
                RequestShopBuyStone( m_PurchaseRequestData );
                yield return StartCoroutine( RequestWait() );
            }
        }

        // 現在のproductsリストにはない消費済みのものがあったら消費する
        m_ConsumeCheckEnable = true;
        StoreManager.LoadProductList( ConsumeCheck, m_ProductIds );
        yield return StartCoroutine( ConsumeCheckWait() );

        // 送信エラーにより消費されてないレシートがあったリクエストをリトライ
        SDPurchase saveData = SaveDataAccessor<SDPurchase>.Data;

        // The keys and values are copied out first because ResponseShopBuyStone removes entries
        // from restore while this loop is still waiting. Enumerating the dictionary directly would
        // then throw.
        string[] orderKeys = new string[ saveData.restore.Count ];
        OrderReceipt[] orderValues = new OrderReceipt[ saveData.restore.Count ];

        saveData.restore.Keys.CopyTo( orderKeys, 0 );
        saveData.restore.Values.CopyTo( orderValues, 0 );

        for( int ii = 0; ii < orderValues.Length; ii++ ) {
            RequestData_BuyStone req = new RequestData_BuyStone();
            OrderReceipt data = orderValues[ii];
            req.productId = data.productId;
            req.orderId = data.orderId;
            req.receipt = data.receipt;
            req.signature = data.signature;

            // The saved key is passed through so that the response can delete this exact entry
            // from restore.
            RequestShopBuyStone( req, orderKeys[ii] );
            yield return StartCoroutine( RequestWait() );
        }

        // Cleared so that later responses do not remove a stale store purchase.
        m_PurchaseRequestData = null;
    }

    // 消費済みのものは送信しない
    private void ConsumeCheck( bool success) {
        // The success flag is ignored; this only ends ConsumeCheckWait.
        m_ConsumeCheckEnable = false;
    }

    private IEnumerator ConsumeCheckWait() {
        // yield return 0 waits one frame, so the flag is checked once per frame.
        while (m_ConsumeCheckEnable) {
            yield return 0;
        }
    }

    /// <summary>
    /// Runs after the first buy response. It retries pending receipts, hides the connecting
    /// indicator, unlocks the input that PurchaseSuccessful locked, and reports the counts from
    /// that first response only.
    /// </summary>
    private IEnumerator yieldRestoreCheck( int num_charge, int num_free )
    {
        HttpRequestManager.ShowConnecting();

        // 送信エラーにより消費されてないレシートがあったリクエストをリトライ
        yield return StartCoroutine( yieldRestoreRun() );

        HttpRequestManager.HideConnecting();

        AppScene scene = SceneBase.Instance as AppScene;
        scene.UnLockInput();

        if (m_PurchaseBuyResult != null) {
            m_PurchaseBuyResult( num_charge, num_free );
        }
    }

    public IEnumerator RequestWait()
    {
        // Loops forever if a response never arrives, unless ResetRequest zeroes the count and
        // stops this coroutine.
        while( m_requestCheck > 0 ) {
            yield return 0;
        }
    }

    /// <summary>
    /// Ends once every RequestPreSceneInit call has had its response.
    /// </summary>
    public IEnumerator SceneInitRequestRequestWait() {
        while( m_SceneInitRequestCount > 0 ) {
            yield return 0;
        }
    }

    /// <summary>
    /// リストアの終了に失敗したのでリトライ
    /// </summary>
    protected void RestoreFailed() {
        // The retry runs in yieldRestoreFailed and is guarded by m_RestoreFailed.
        CMNDebug.Log( "RestoreFailed" );
        StartCoroutine( yieldRestoreFailed() );
    }

    private IEnumerator yieldRestoreFailed()
    {
        // Later failures do nothing until the flag is cleared. After replaying pending sends, this
        // path fires the callback with false, and the product-list load that follows cannot fire
        // it a second time.
        if( !m_RestoreFailed ) {
            m_RestoreFailed = true;

            // 送信エラーにより消費されてないレシートがあったリクエストをリトライ
            yield return StartCoroutine( yieldRestoreRun() );

            // エラーダイアログを表示
            IsErrorResponseDialog = true;

            // リトライがあるので、エラーは通知しない。
            if (!m_PurchaseOKEnable && m_PurchaseOKFunc != null) {
                HttpRequestManager.HideConnecting();
                m_PurchaseOKEnable = true;
                m_PurchaseOKFunc(false);
            }

            StoreManager.LoadProductList( LoadProductListResponse, m_ProductIds );
        }
    }

    /// <summary>
    /// 購入できるかどうかの情報かどうかのレスポンス
    /// </summary>
    protected void LoadProductListResponse( bool success ) {
        // Several flows use this as their product-list callback. Only the first call after Begin
        // or Restore invokes the callback and hides the connecting indicator.
        CMNDebug.Log( "LoadProductListResponse: "+(success? "is success":"is not success") );

        //エラーダイアログを表示
        IsErrorResponseDialog = true;

        if (!m_PurchaseOKEnable && m_PurchaseOKFunc != null) {
            HttpRequestManager.HideConnecting();
            m_PurchaseOKEnable = true;
            m_PurchaseOKFunc(success);
        }
    }

    /// <summary>
    /// 購入完了
    /// </summary>
    protected void PurchaseSuccessful( object obj ) {
        // The receipt is saved before the send, so if sending or consuming fails it stays in
        // restore and yieldRestoreRun resends it. The key is the orderId, or the purchaseToken
        // when the orderId is empty. A key that is already present is not added again.
        SDPurchase saveData = SaveDataAccessor<SDPurchase>.Data;
        if( saveData == null ) {
            CMNDebug.Log( "Missing SDPurchase" );
        } else {
            // 送信中のロック
            HttpRequestManager.ShowConnecting();

            AppScene scene = SceneBase.Instance as AppScene;
            // This lock is released in yieldRestoreCheck, PurchaseDeferred, PurchaseCancelled or
            // PurchaseFailed.
            scene.LockInput();

            // Only GooglePurchase objects are recorded. The send below happens for any object.
            if( obj.GetType() == typeof(GooglePurchase) ) {
                GooglePurchase data = (GooglePurchase)obj;

                // keyData生成
                string keyorderId = ( !string.IsNullOrEmpty(data.orderId) )? data.orderId : data.purchaseToken;

                // 送信や消費のエラー発生時に送るやつ
                if( !string.IsNullOrEmpty( keyorderId ) ) {
                    if( !saveData.restore.ContainsKey( keyorderId ) ) {
                        saveData.restore.Add( keyorderId, new OrderReceipt(data.productId, data.orderId, data.originalJson, data.signature, data.purchaseToken) );
                    }
                }
            }

            SaveDataAccessor<SDPurchase>.Save();
        }

        RequestShopBuyStone( obj );
    }

    /// <summary>
    /// 購入初期化
    /// </summary>
    protected void FirstPurchaseSuccessful( object obj ) {
        // Records receipts the same way PurchaseSuccessful does, but sends nothing and locks
        // nothing. The third phase of yieldRestoreRun sends them later.
        SDPurchase saveData = SaveDataAccessor<SDPurchase>.Data;
        if( saveData == null ) {
            CMNDebug.Log( "Missing SDPurchase" );
        } else {
            if( obj.GetType() == typeof(GooglePurchase) ) {
                GooglePurchase data = (GooglePurchase)obj;

                // keyData生成
                string keyorderId = ( !string.IsNullOrEmpty(data.orderId) ) ? data.orderId : data.purchaseToken;

                // 送信や消費のエラー発生時に送るやつ
                if( !string.IsNullOrEmpty( keyorderId ) ) {
                    if( !saveData.restore.ContainsKey( keyorderId ) ) {
                        saveData.restore.Add( keyorderId, new OrderReceipt( data.productId, data.orderId, data.originalJson, data.signature, data.purchaseToken ) );
                    }
                }
            }

            SaveDataAccessor<SDPurchase>.Save();
        }
    }

    /// <summary>
    /// ペンディング中
    /// </summary>
    protected void PurchaseDeferred( object obj ) {
        // Releases the connecting indicator and input lock and reports zero stones.
        HttpRequestManager.HideConnecting();
        AppScene scene = SceneBase.Instance as AppScene;
        scene.UnLockInput();

        if (m_PurchaseBuyResult != null) {
            m_PurchaseBuyResult(0, 0);
        }
    }

    /// <summary>
    /// キャンセル
    /// </summary>
    protected void PurchaseCancelled( string error ){
        // The (0, 0) result is reported only after the player closes the message, through
        // OnPurchaseCancelled, which ignores the button index.
        CMNDebug.Log( "PurchaseCancelled"+ error );
        HttpRequestManager.HideConnecting();

        AppScene scene = SceneBase.Instance as AppScene;
        scene.UnLockInput();

        m_Dialog = OpenDialogM1( m_Dialog, string.Empty, TextData.GetText("System", 10117), TextData.GetText("System", 10101), OnPurchaseCancelled );
    }

    private void OnPurchaseCancelled(int result)
    {
        if (m_PurchaseBuyResult != null) {
            m_PurchaseBuyResult(0, 0);
        }
    }

    /// <summary>
    /// 失敗
    /// </summary>
    protected void PurchaseFailed( string productId, string error ) {
        // Follows the same pattern as cancellation, with another message. OnPurchaseFailed reports
        // (0, 0) once the dialog is closed.
        CMNDebug.Log( "PurchaseFailed"+ error );
        HttpRequestManager.HideConnecting();

        AppScene scene = SceneBase.Instance as AppScene;
        scene.UnLockInput();

        m_Dialog = OpenDialogM1( m_Dialog, string.Empty, TextData.GetText("System", 10118), TextData.GetText("System", 10101), OnPurchaseFailed );
    }

    protected void OnPurchaseFailed(int result)
    {
        if (m_PurchaseBuyResult != null) {
            m_PurchaseBuyResult(0, 0);
        }
    }

    /// <summary>
    /// 通信を強制終了する.
    /// </summary>
    public void ResetRequest() {
        // Stops every coroutine on this object, including restore replays and yieldRestoreCheck,
        // so a pending m_PurchaseBuyResult call from there never happens.
        HttpRequestManager.HideConnecting();
        m_requestCheck = 0;
        StopAllCoroutines();
    }

    /// <summary>
    /// The store purchase behind the request in flight. On success, ResponseShopBuyStone passes it
    /// to StoreManager.RemovePurchasedProduct.
    /// </summary>
    private object m_PurchaseRequestData = null;

    /// <summary>
    /// Maps a GooglePurchase onto the request, with originalJson as the receipt. The key uses the
    /// same rule as PurchaseSuccessful, so the response removes the matching restore entry. Any
    /// other object type is sent with empty fields and an empty key.
    /// </summary>
    private void RequestShopBuyStone( object obj ) {
        string keyData = string.Empty;
        m_PurchaseRequestData = obj;

        // リクエスト用意
        RequestData_BuyStone req = new RequestData_BuyStone();

        if( obj.GetType() == typeof(GooglePurchase) ) {
            GooglePurchase data = (GooglePurchase)obj;
            req.orderId = data.orderId;
            req.productId = data.productId;
            req.receipt = data.originalJson;
            req.signature = data.signature;

            keyData = ( !string.IsNullOrEmpty( data.orderId ) ) ? data.orderId : data.purchaseToken;
        }

        RequestShopBuyStone( req, keyData );
    }

    private void RequestShopBuyStone(RequestData_BuyStone req, string keyData)
    {
        // Counted before the send, so RequestWait blocks until ResponseShopBuyStone lowers the
        // count.
        m_requestCheck ++;
        m_RequestKey = keyData;

        req.platform = AppUtil.GetPlatform();

        CMNDebug.Log("BuyStone:RequestKey = " + m_RequestKey);
        CMNDebug.Log("BuyStone:orderId = " + req.orderId);
        CMNDebug.Log("BuyStone:productId = " + req.productId);
        CMNDebug.Log("BuyStone:receipt = " + req.receipt);
        CMNDebug.Log("BuyStone:signature = " + req.signature);
        CMNDebug.Log("BuyStone:familyShareCode = " + req.familyShareCode);

        HttpRequestManager.Request( HttpRequestDefine.SHOP_BUY_STONE.action, req, ResponseShopBuyStone, false, true );
    }

    /// <summary>
    /// ストーンの購入
    /// </summary>
    private void ResponseShopBuyStone( HttpMsgPackRequest response )
    {
        // Example: an item_list of {num 100, is_free false} and {num 20, is_free true} gives
        // recv_charge 100 and recv_free 20, and AddPanzerSoul(120). Null items are skipped.
        CMNDebug.Log( "ResponseShopBuyStone" );

        int recv_charge     = 0;
        int recv_free       = 0;

        if( response.isSuccess ) {
            ResponseData_BuyStone obj = response.GetResponseData<ResponseData_BuyStone>();

            if( obj.item_list != null ) {
                // 通常購入
                foreach( LantaTec.ShopStoneItem item in obj.item_list ) {
                    if( item != null ) {
                        if( !item.is_free ) {
                            recv_charge += item.num;
                        } else {
                            recv_free += item.num;
                        }
                    }
                }
            }

            // 送信成功したので、使ったレシートを消しておく
            if( m_PurchaseRequestData != null ) {
                // The server accepted the receipt, so the store copy is removed and cannot be
                // replayed.
                StoreManager.RemovePurchasedProduct( m_PurchaseRequestData );
            }

            UserInfoController ctrl = FrontMenu.GetUserParamController();
            if( ctrl != null ) {
                ctrl.AddPanzerSoul( recv_charge + recv_free ); 
            }

            SEPlayer.PlayOneShot("panzersoul_buy",1f,1f);
        }

        // Success and every code listed here are treated as final: the saved receipt is dropped
        // and the save is written even when no entry matched. Any other code keeps the receipt in
        // restore for the next yieldRestoreRun.
        switch( response.ResponseCode ) {
        case HttpResponse.CODE_SUCCESS: // 送信成功: 保存したレシートも使用済み
        case ResponseCode.ITEM_BUY_VALID_PRODUCTS_SALE: // オーダーチケット紛失防止
        case ResponseCode.ITEM_BUY_VALID_ALREADY_STORE:
        case ResponseCode.ITEM_BUY_VALID_VERIFY_SIGNITURE:
        case ResponseCode.ITEM_BUY_VALID_PLATFORM:
        case ResponseCode.ITEM_BUY_VALID_UNSUPRATED_CURRENCY:
        case ResponseCode.ITEM_BUY_VALID_TRANSPORTFAILED:
        case ResponseCode.ITEM_BUY_VALID_TOTAL_HOLD_OVER:
        case ResponseCode.ITEM_BUY_VALID_NATIVE_TOTAL_HOLD_OVER:
        case ResponseCode.ITEM_BUY_VALID_MONTHLY_LIMIT_HOLD_OVER:
        case ResponseCode.ITEM_BUY_VALID_MONTHLY_PERSONAL_LIMIT_HOLD_OVER:
        case ResponseCode.ITEM_BUY_VALID_SHOP_ITEM_NOT_FOUND:
        case ResponseCode.ITEM_BUY_VALID_MONTHLY_PRODUCT_LIMIT_HOLD_OVER:
        case ResponseCode.ITEM_BUY_VALID_PRODUCTS_EXPIRED:
        case ResponseCode.ITEM_BUY_VALID_LIMITED_BY_DAY_TYPE:
        case ResponseCode.ITEM_BUY_VALID_FIRST_APPEAL_OBJECT_NOT_FOUND:
        case ResponseCode.ITEM_BUY_VALID_DALY_LIMIT_HOLD_OVER:
        case ResponseCode.ITEM_BUY_VALID_FAMILY_SHARE_BALANCE_SHORTAGE:       //安い方のストーンの買い合わせを促すために追加
        case ResponseCode.ITEM_BUY_VALID_FAMILY_SHARE_INITIAL_LIMIT:
            if (!string.IsNullOrEmpty(m_RequestKey) && SaveDataAccessor<SDPurchase>.Data.restore.ContainsKey(m_RequestKey) ) {
                SaveDataAccessor<SDPurchase>.Data.restore.Remove(m_RequestKey);
            }
            SaveDataAccessor<SDPurchase>.Save();
            break;
        default:
            break;
        }

        if (m_PurchaseBuyResultEnable) {
            m_PurchaseBuyResultEnable = false;
            // StartCoroutine runs yieldRestoreCheck up to its first yield before it returns. Any
            // RequestWait inside it therefore still counts this request on its first check.
            StartCoroutine( yieldRestoreCheck( recv_charge, recv_free ) );
        }
        // Lowered last, so waiters see the request as pending until all the handling above has
        // run.
        m_requestCheck --;
    }

    /// <summary>
    /// Pending RequestPreSceneInit calls, polled by SceneInitRequestRequestWait.
    /// </summary>
    private int m_SceneInitRequestCount = 0;
    private HttpMsgPackRequest m_SceneInitResponse = null;
    public HttpMsgPackRequest SceneInitResponse {
        set { m_SceneInitResponse = value; }
        get { return m_SceneInitResponse; }
    }

    public void RequestPreSceneInit( string init_req, RequestData_Base init_req_param ) {
        // A null or empty action is ignored and not counted.
        if( string.IsNullOrEmpty( init_req ) ) {
            return;
        }

        m_SceneInitRequestCount ++;
        CMNDebug.Log("RequestPreSceneInit : " + init_req );
        HttpRequestManager.Request( init_req, init_req_param, ResponsePreSceneInit );
    }

    private void ResponsePreSceneInit(HttpMsgPackRequest response) {
        CMNDebug.Log( "ResponsePreSceneInit" );

        // Each response overwrites the last, so with several init requests only the one that
        // arrives last remains in SceneInitResponse.
        m_SceneInitResponse = response;
        m_SceneInitRequestCount --;
    }

    /// <summary>
    /// ユーザデータ(USRID/PASSPRASE)クリア
    /// 新しいユーザ用の端末をテストするための仕組み(動作検証部門のテストのため)
    /// </summary>
    public static void ClearUserData()
    {
        // SaveDataAccessor経由で読込み
        SaveDataAccessor<SDUserData>.Load();

        // セーブデータの書き換え
        SDUserData data = SaveDataAccessor<SDUserData>.Data;    // ストーンの購入エラーが発生するため、Accessor経由でないと変更がセーブできない
        data.user.userID = 0;
        data.user.zalvanorUserId = string.Empty;
        data.user.passPhrase = string.Empty;
        // SaveDataAccessor経由でセーブ
        SaveDataAccessor<SDUserData>.Data = data;
        SaveDataAccessor.Save(typeof(SDUserData));

        // 通信用データの書き換え
        LantaTec.RuntimeData.UserId = 0;
        // The in-memory id and token held by RuntimeData and HttpRequestManager are cleared too,
        // so they match the cleared save.
        LantaTec.RuntimeData.AuthToken = string.Empty;
        HttpRequestManager.UserId = 0;
        HttpRequestManager.AuthToken = string.Empty;
    }

    void OnApplicationQuit() {
        // Sleep control goes back to the system setting on exit.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// アプリケーションが停止した場合ロックを解除。
    /// アプリケーションが復帰した場合にロック設定が解除されていれば復帰。
    /// </summary>
    /// <remarks>
    /// http://docs.unity3d.com/ScriptReference/MonoBehaviour.OnApplicationFocus.html では
    /// アプリケーションが復帰した時にこれが呼び出されるから気をつけて使えと言われている
    /// </remarks>
    void OnApplicationPause(bool isPause)
    {
        // On pause, the system sleep setting is restored. On resume, the neverSleep choice from
        // ApplicationSetting is applied again.
        if (isPause) {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        } else {
            ApplicationSetting settings = ApplicationSetting.Instance;
            Screen.sleepTimeout = settings.neverSleep ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting;
        }
    }
}
