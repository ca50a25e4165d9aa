/*
 * Drives the tutorial's name-entry window through three steps: input, confirmation and revision.
 * SetData switches the visible button groups and shows the matching message from the "startup2"
 * tutorial commands. OnInputValidate filters each typed character, OnSubmit caps the length, and
 * CheckInput gates the buttons on the name and the policy toggle. Confirming with OK sends user
 * creation or a name change through the scene, and yieldRequestUserName waits for it, then opens
 * the explain menu or returns to the revise step with error text or a system dialog. The
 * ReceiveLinkPrefab receivers supply the confirm group, its buttons and the message window, which
 * SetData needs.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using DrariLia;

/// <summary>
/// TutorialTopController.cs
/// 
/// チュートリアルトップの画面操作ウィンドウ
/// </summary>
public class TutorialTopController : AppWindowBase, IWindowController
{
    /// <summary>制御手順</summary>
    public enum ESeq
    {
        // ユーザー名を入力する
        eInput,
        // 入力した名前で確定する
        eConfirm,
        // 名前修正
        eRevise,
    }

    /// <summary>
    /// 命令一覧
    /// </summary>
    public enum ECmd
    {
        /// <summary>
        /// These values index m_TutorialCommands, so the "startup2" entry needs at least three
        /// commands in this order.
        /// </summary>
        eFirst,     // 名前入力開始
        eConfirm,   // 名前決定更新
        eRevise,    // 名前入力修正開始
    }

    //================================//

    /// <summary>プレイヤー名入力欄タイトル</summary>
    [SerializeField]
    [DisplayName("ユーザー名項目")]
    private UILabel m_uiTitleUserName = null;

    /// <summary>プレイヤー名入力操作部</summary>
    [SerializeField]
    [DisplayName("ユーザー名入力制御")]
    private UIInput m_uiInputUserName = null;

    /// <summary>プレイヤー名入力テキスト</summary>
    [SerializeField]
    [DisplayName("ユーザー名入力テキスト")]
    private UILabel m_uiLabelUserName = null;

    /// <summary>プレイヤー名入力の説明</summary>
    [SerializeField]
    [DisplayName("ユーザー名説明")]
    private UILabel m_uiInfoUserName = null;

    /// <summary>入力修正親</summary>
    [DisplayName("入力修正親")]
    [SerializeField]
    GameObject m_objRevise = null;

    /// <summary>入力決定親(決定か修正)</summary>
    [SerializeField]
    [DisplayName("入力決定親(決定か修正)")]
    GameObject m_objDecide = null;


    /// <summary>利用規約フラグ</summary>
    [DisplayName("利用規約フラグ")]
    [SerializeField]
    private UIToggle m_uiPolicy = null;

    /// <summary>利用規約ラベル</summary>
    [SerializeField]
    [DisplayName("AcceptableUsePolicyLabel")]
    private UILabel AcceptableUsePolicyLabel = null;
    //================================//

    private GameObject m_objConfirm = null;
    /// <summary>
    /// Filled when the confirm group is received; m_buttonRevise is collected each time the revise
    /// step opens, so CheckInput skips it until then.
    /// </summary>
    private UIButton[] m_buttonConfirms = null;
    private UIButton[] m_buttonRevise = null;
    private TutorialMessageWindow m_tutorialMessageWindow = null;

    /// <summary>制御手順番号</summary>
    private ESeq m_Seq = 0;

    /// <summary>
    /// Loaded in Awake from the "startup2" entry, which must exist because SetData indexes into it.
    /// </summary>
    TutorialSetting.TutorialCommand[] m_TutorialCommands = null;

    /// <summary>名前長さエラー</summary>
    private bool              m_ErrorNameNum;
    /// <summary>nameエラー</summary>
    private bool              m_ErrorNGName;

    /// <summary>生成フラグ</summary>
    protected bool m_CreateUserEnable = false;

    //----------------------
    // internal data
    /// <summary>ダイアログの一枚絵</summary>
    private WebViewDialog m_DialogWebView = null;

    /// <summary>文字制限</summary>
    int m_CharacterLimit = 0;

    //================================//

    // 表示する
    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public override void Awake()
    {
        base.Awake();

        m_TutorialCommands = TutorialSetting.Instance.GetCommandData("startup2");

        {
            // EventDelegate finds CheckInput and OnSubmit by method name, so renaming those
            // methods breaks these hooks.
            var ev = new EventDelegate();
            ev.target = this;
            ev.methodName = "CheckInput";
            m_uiInputUserName.onChange.Add(ev);
        }

        {
            var ev = new EventDelegate();
            ev.target = this;
            ev.methodName = "OnSubmit";
            m_uiInputUserName.onSubmit.Add(ev);
        }

        m_uiInputUserName.onValidate = OnInputValidate;

        m_uiLabelUserName.SafeText(TextData.GetText("Tutorial", 400070)); // ジョブ名を入力してください
        m_uiInputUserName.keyboardType = UIInput.KeyboardType.Default;

        // The inspector limit is kept and the control's own limit set to 0, so the cap is applied
        // in OnSubmit instead.
        m_CharacterLimit = m_uiInputUserName.characterLimit;
        m_uiInputUserName.characterLimit = 0;

        AcceptableUsePolicyLabel.text = TextData.GetText("Zalvanor", 900054);   // 「利用規約に同意する」ラベルテキスト変更用
    }

    public void ReceiveLinkPrefab_Confirm(LinkPrefab.SendParam param)
    {
        m_objConfirm = param.gmo;
        m_buttonConfirms = param.gmo.GetComponentsInChildren<UIButton>();
    }

    public void ReceiveLinkPrefab_MessageWindow(LinkPrefab.SendParam param)
    {
        m_tutorialMessageWindow = param.gmo.GetComponent<TutorialMessageWindow>();
    }


    /// <summary>データを設定する</summary>
    public void SetData( ESeq seq )
    {
        SettingMenu();
        m_uiTitleUserName.SafeText(TextData.GetText("Tutorial", 400000));    // ジョブ名

        m_Seq = seq;

        switch ( m_Seq )
        {
        case ESeq.eInput:
            {
                // Each step shows the command at its ECmd index; ExecuteCommandData_Window reads
                // that command's values.
                ExecuteCommandData_Window command = new ExecuteCommandData_Window(m_TutorialCommands[(int)ECmd.eFirst]);
                StartCoroutine(m_tutorialMessageWindow.ShowMessage(command.displayName, command.resoruce, command.resoruce_type, command.message, isJobByAttributeType: false));

                m_objRevise.SetActive(false);
                m_objDecide.SetActive(false);
                m_objConfirm.SetActive(true);
                m_uiInputUserName.enabled = true;
                m_uiPolicy.enabled = true;
                // Here the buttons depend only on the name being non-empty; the policy toggle
                // counts from the next CheckInput call.
                foreach (UIButton button in m_buttonConfirms)
                {
                    if (string.IsNullOrEmpty(m_uiInputUserName.value))
                    {
                        button.isEnabled = false;
                    }
                    else
                    {
                        button.isEnabled = true;
                    }
                }
                m_uiInfoUserName.SafeText(TextData.GetText("Tutorial", 400020));    // ジョブ名…
                break;
            }
        case ESeq.eConfirm:
            {
                ExecuteCommandData_Window command = new ExecuteCommandData_Window(m_TutorialCommands[(int)ECmd.eConfirm]);
                StartCoroutine(m_tutorialMessageWindow.ShowMessage(command.displayName, command.resoruce, command.resoruce_type, command.message, isJobByAttributeType: false));

                m_objRevise.SetActive(false);
                m_objDecide.SetActive(true);
                m_objConfirm.SetActive(false);
                // The name field and policy toggle are locked while the user confirms.
                m_uiInputUserName.enabled = false;
                m_uiPolicy.enabled = false;
                m_uiInfoUserName.SafeText(TextData.GetText("Tutorial", 400020));    // ユーザー名…
            }

            break;
        case ESeq.eRevise:
            {
                ExecuteCommandData_Window command = new ExecuteCommandData_Window(m_TutorialCommands[(int)ECmd.eRevise]);
                StartCoroutine(m_tutorialMessageWindow.ShowMessage(command.displayName, command.resoruce, command.resoruce_type, command.message, isJobByAttributeType: false));

                m_objRevise.SetActive(true);
                m_objDecide.SetActive(false);
                m_objConfirm.SetActive(false);
                m_uiInputUserName.enabled = true;
                m_uiPolicy.enabled = true;
                // Re-collected each time so CheckInput can update these buttons while revising.
                m_buttonRevise = m_objRevise.GetComponentsInChildren<UIButton>();
                foreach (UIButton button in m_buttonRevise)
                {
                    if (string.IsNullOrEmpty(m_uiInputUserName.value))
                    {
                        button.isEnabled = false;
                    }
                    else
                    {
                        button.isEnabled = true;
                    }
                }

                // The error texts follow the flags set in yieldRequestUserName; with both flags
                // set they are joined by a newline, and with neither the previous info text stays.
                string strErrorInfo = string.Empty;
                if (m_ErrorNameNum)
                {
                    strErrorInfo += TextData.GetText("Tutorial", 400040);   // 名前長さエラー
                }
                if (m_ErrorNGName)
                {
                    if (!string.IsNullOrEmpty(strErrorInfo))
                    {
                        strErrorInfo += "\n";
                    }
                    strErrorInfo += TextData.GetText("Tutorial", 400050);   // 使用できない名前
                }
                if (!string.IsNullOrEmpty(strErrorInfo))
                {
                    m_uiInfoUserName.SafeText(strErrorInfo);
                }
            }
            break;
        }
    }

    //-------------------------------
    // ダイアログを開く

    /// <summary>
    /// 一枚絵表示
    /// </summary>
    private void CreateDialogWebView(string url, string postData = null)
    {
        // The dialog prefab is instantiated once under this window's parent, on the same layer,
        // and reused afterwards.
        if (m_DialogWebView == null)
        {
            string path = "Prefabs/Common/CmnWebInfo";
            UnityEngine.Object prefabObj = CMNResources.Load(path) as UnityEngine.Object;
            GameObject prefubObj = prefabObj as GameObject;
            if (prefubObj != null)
            {
                GameObject obj = CMNUtil.InstantiatePrefub(prefubObj, "WebViewDialog", transform.parent);
                if (obj != null)
                {
                    obj.SetLayer(gameObject.transform.gameObject.layer);

                    m_DialogWebView = obj.GetComponent<WebViewDialog>();
                }
            }
        }

        if (m_DialogWebView != null)
        {
            // Each call sets the URL and title, attaches a half-transparent black background and
            // opens the dialog.
            m_DialogWebView.SetData(url, DrariLia.TextData.GetText("AppMenu", 19007), postData);

            // 見栄え用バックグラウンド
            m_DialogWebView.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f));

            m_DialogWebView.Open();
        }
    }

    //-------------------------------
    // イベントハンドラ
    /// <summary>
    /// 名前入力時のボタン制御
    /// </summary>
    public void CheckInput()
    {
        string strValue = m_uiInputUserName.value;
        foreach (UIButton button in m_buttonConfirms)
        {
            // Buttons are enabled only for a non-empty name with the policy toggle on.
            button.isEnabled = !string.IsNullOrEmpty(strValue) && m_uiPolicy.value;
        }
        // The revise buttons are only known after the revise step has been shown.
        if (m_buttonRevise != null)
        {
            foreach (UIButton button in m_buttonRevise)
            {
                button.isEnabled = !string.IsNullOrEmpty(strValue) && m_uiPolicy.value;
            }
        }
    }

    /// <summary>
    /// 入力確定時、無効文字を除いて文字数制限を超えた分を切り詰める
    /// </summary>
    public void OnSubmit()
    {
        CMNDebug.Log("OnSubmit " + m_uiInputUserName.value);
        string value_s = m_uiInputUserName.value;
        // Null characters are dropped before counting; the result is written back only when it is
        // over the limit, otherwise the value stays as typed.
        StringBuilder stringBuilder = new StringBuilder(value_s.Length);
        for (int i = 0; i < value_s.Length; i++)
        {
            char c = value_s[i];
            if (c == '\0')
            {
                continue;
            }
            stringBuilder.Append(c);
        }
        // Example: "abc\0de" with a limit of 4 cleans to "abcde", whose length 5 exceeds 4, so the
        // field becomes "abcd".
        if (m_CharacterLimit > 0 && stringBuilder.Length > m_CharacterLimit)
        {
            m_uiInputUserName.value = stringBuilder.ToString(0, m_CharacterLimit);
        }
    }

    public char OnInputValidate(string text, int pos, char ch)
    {
        // Returning '\0' rejects the character; spaces of both widths are refused.
        if (ch == ' ' || ch == '　') // 無視する半角/全角スペース
        {
            return '\0';
        }

        //サロゲートチェック
        if (0 < pos)
        {
            //1つ前の文字がハイサロゲート
            char beforeChar = text[pos - 1];
            if (0xD800 <= beforeChar && beforeChar <= 0xDBFF)
            {
                return '\0';
            }

            //1つ前の文字がローサロゲートサロゲート
            if (0xDC00 <= beforeChar && beforeChar <= 0xDFFF)
            {
                return '\0';
            }
        }
        //入力文字がハイサロゲート
        if (0xD800 <= ch && ch <= 0xDBFF)
        {
            return '\0';
        }
        //入力文字がローサロゲートサロゲート
        if (0xDC00 <= ch && ch <= 0xDFFF)
        {
            return '\0';
        }
        return ch;
    }

    /// <summary>
    /// システムダイアログ表示機能専用のダイアログを閉じる
    /// リトライ判定などで利用される
    /// </summary>
    protected void CloseErrorDialog()
    {
        AppSystemDialog dialog = AppSystem.Instance.SystemDialog;
        // Only the dialog's background is hidden.
        if (dialog != null && dialog.BackGround != null)
        {
            dialog.BackGround.SetActive(false);
        }
    }

    /// <summary>
    /// ダイアログ閉じるボタンが押されたタイミングのActionフック
    /// </summary>
    protected void OnCkickErrorDialogCloseButton()
    {
    }

    /// <summary>
    /// 決定(名前確認へ進む)
    /// </summary>
    public void OnClickButton_Confirm()
    {
        CMNDebug.Log("ユーザー名 : " + m_uiInputUserName.value);
        // The running message is skipped first so the next step's message can start.
        m_tutorialMessageWindow.Skip();
        // An empty name goes straight to the revise step without confirmation.
        if (string.IsNullOrEmpty(m_uiInputUserName.value))
        {
            // 確認なしで修正
            SetData(ESeq.eRevise);
        }
        else
        {
            SetData(ESeq.eConfirm);
        }
    }

    /// <summary>
    /// 決定(名前入力を確定)
    /// </summary>
    public void OnClickButton_Decide_OK()
    {
        m_tutorialMessageWindow.Skip();
        TutorialScene scene = SceneBase.Instance as TutorialScene;

        // m_CreateUserEnable chooses renaming an existing user over creating a new one.
        if (m_CreateUserEnable)
        {
            RequestChangeName();
        }
        else
        {
            // ユーザー生成
            scene.RequestStartup(m_uiInputUserName.value);
            // The request is sent before the waiting coroutine starts; ResponseStartup is handed
            // on for the error dialog.
            StartCoroutine(yieldRequestUserName(scene.ResponseStartup));
        }
    }

    /// <summary>
    /// ユーザー情報通信待ち
    /// </summary>
    public IEnumerator yieldRequestUserName(Action<HttpMsgPackRequest> responseFunc)
    {
        CMNDebug.Log("ユーザー名 : " + m_uiInputUserName.value);

        TutorialScene scene = SceneBase.Instance as TutorialScene;

        // 通信待ち
        yield return StartCoroutine(scene.RequestWait());

        // Read after RequestWait, once the response handler has filled m_SceneParam.
        HttpMsgPackRequest response = scene.m_SceneParam.m_Response;

        // サーバーから帰ってきた値で起動するかを判断する
        if (scene.m_SceneParam.m_StartupEnable)
        {
            scene.OpenMenuAnimWait((int)TutorialScene.EMenu.eExplain);
        }
        else
        {
            //エラーコードチェック
            // エラー状態を初期化
            m_ErrorNameNum = false;
            m_ErrorNGName = false;

            // Code 102003 sets the length flag and 102001 or 102002 the name flag; these are shown
            // as revise-step text, while any other failure opens the system dialog with
            // responseFunc and the close handlers.
            if (response.ResponseCode == 102003)
            {
                m_ErrorNameNum = true;
            }
            if (response.ResponseCode == 102001 || response.ResponseCode == 102002)
            {
                m_ErrorNGName = true;
            }
            // エラー項目
            if (m_ErrorNameNum || m_ErrorNGName)
            {
            }
            else
            {
                AppSystemDialog dialog = AppSystem.Instance.OpenDialog();
                if (dialog != null)
                {
                    dialog.SetData(response, responseFunc, CloseErrorDialog, OnCkickErrorDialogCloseButton);
                }
            }

            // Every failure ends at the revise step.
            SetData(ESeq.eRevise);
        }
    }

    /// <summary>
    /// 名前変更依頼
    /// </summary>
    public void RequestChangeName()
    {
        TutorialScene scene = SceneBase.Instance as TutorialScene;
        // An unchanged name skips the request and moves straight on to the explain menu.
        if (LantaTec.RuntimeData.UserName != m_uiInputUserName.value)
        {
                scene.RequestChangeUserName( m_uiInputUserName.value );
                StartCoroutine(yieldRequestUserName(scene.ResponseChangeUserName));
        }
        else
        {
            scene.OpenMenuAnimWait((int)TutorialScene.EMenu.eExplain);
        }
    }

    /// <summary>
    /// ×ボタン(名前入力画面へ戻る)
    /// </summary>
    public void OnClickButton_Decide_NO()
    {
        m_tutorialMessageWindow.Skip();
        // Returning to input keeps the typed name.
        SetData(ESeq.eInput);
    }

    /// <summary>
    /// 名前入力画面へ戻る
    /// </summary>
    public void OnClickButton_Revise()
    {
        m_tutorialMessageWindow.Skip();
        // Same branching as OnClickButton_Confirm.
        if (string.IsNullOrEmpty(m_uiInputUserName.value))
        {
            // 確認なしで修正
            SetData(ESeq.eRevise);
        }
        else
        {
            SetData(ESeq.eConfirm);
        }
    }

    /// <summary>
    ///  利用規約同意の切り替えボタン
    /// </summary>
    public void OnClickButton_Policy()
    {
        // The buttons are re-evaluated because they need the policy toggle on.
        CheckInput();
    }

    //----------------------------------
    // 利用規約ボタン押下時
    public void OnClickButton_PolicyView()
    {
         CreateDialogWebView(HttpMsgPackRequest.GetResourceUrl("resource/law/"), null);
    }

    //================================================================
    private class ExecuteCommandData
    {
        /// <summary>
        /// needYield defaults to false, and Execute and YieldExecute do nothing here; the window
        /// command sets needYield to true.
        /// </summary>
        public bool needYield { get; protected set; }

        public virtual void Execute(TutorialManager mng) { }

        public virtual IEnumerator YieldExecute(TutorialManager mng)
        {
            yield break;
        }
    }

    /// <summary>
    /// メッセージウィンドウ表示の実行
    /// </summary>
    private class ExecuteCommandData_Window : ExecuteCommandData
    {
        public ExecuteCommandData_Window(TutorialSetting.TutorialCommand command)
        {
            needYield = true;
            // values needs at least five entries with a numeric first one; a shorter array or a
            // non-numeric y throws while the step is being set up.
            positionY = int.Parse(command.values[0]);
            resoruce = command.values[1];
            resoruce_type = command.values[2];
            displayName = command.values[3];
            message = command.values[4];
        }

        public int positionY { get; private set; }
        public string resoruce { get; private set; }
        public string resoruce_type { get; private set; }
        public string displayName { get; private set; }
        public string message { get; private set; }
    }
}
