/*
 * Runs the user-name change window. Awake connects the input's change, submit and validate events,
 * moves the input's character limit into m_CharacterLimit and sets the input's own limit to 0, and
 * fills the captions. SetData loads the current name, and CheckInput enables the change buttons
 * only for non-empty text that differs from it. The change button sends the input text to the
 * server. A successful response stores the new name in runtime data and in the user info display,
 * and updates m_UserName.
 */
using UnityEngine;
using System.Text;
using DrariLia;
using LantaTec;

/// <summary>
/// ユーザープロフィール画面
/// </summary>
public class CmnProfileController : WindowBase, IWindowController
{
    [DisplayName("タイトルラベル")]
    [SerializeField]
    private UILabel m_TitleLabel;
    [DisplayName("メッセージラベル")]
    [SerializeField]
    private UILabel m_LabelUserName;
    [DisplayName("メッセージラベル")]
    [SerializeField]
    private UILabel m_MessageLabel;
    [DisplayName("エラーテキスト")]
    [SerializeField]
    private GameObject m_ObjError;
    private UILabel m_LabelError;
    [DisplayName("入力")]
    [SerializeField]
    private UIInput m_Input;
    [DisplayName("変更ボタン")]
    [SerializeField]
    private GameObject m_ObjButton;
    private UIButton[] m_ButtonArray;
    private UILabel m_LabelButton;
    /// <summary>
    /// Taken from the input in Awake. A value of 0 or less means OnSubmit does no trimming.
    /// </summary>
    private int m_CharacterLimit;
    /// <summary>
    /// Last known saved name, compared with the input text in CheckInput and restored into an empty
    /// field by Update.
    /// </summary>
    private string m_UserName = string.Empty;

    public override void Awake()
    {
        base.Awake();

        if (m_Input != null)
        {
            // NGUI finds the target by method name, so renaming CheckInput or OnSubmit would break
            // these bindings.
            EventDelegate eventChange = new EventDelegate();
            eventChange.target = this;
            eventChange.methodName = "CheckInput";
            m_Input.onChange.Add(eventChange);

            EventDelegate eventSubmit = new EventDelegate();
            eventSubmit.target = this;
            eventSubmit.methodName = "OnSubmit";
            m_Input.onSubmit.Add(eventSubmit);

            m_Input.onValidate = this.OnInputValidate;
            m_Input.keyboardType = UIInput.KeyboardType.Default;
            m_CharacterLimit = m_Input.characterLimit;
            // With the input's own limit at 0, typing is not cut off; OnSubmit trims to
            // m_CharacterLimit instead.
            m_Input.characterLimit = 0;
            m_Input.defaultText = DrariLia.TextData.GetText(LantaTec.ETextSheetID.TUTORIAL, 400070);
        }

        m_TitleLabel.SafeText(DrariLia.TextData.GetText(LantaTec.ETextSheetID.APP_MENU, 19300));
        m_LabelUserName.SafeText(DrariLia.TextData.GetText(LantaTec.ETextSheetID.APP_MENU, 19301));
        m_MessageLabel.SafeText(DrariLia.TextData.GetText(LantaTec.ETextSheetID.APP_MENU, 19302));

        if (m_ObjError != null)
        {
            m_LabelError = m_ObjError.GetComponentInChildren<UILabel>();
            m_LabelError.SafeText(DrariLia.TextData.GetText(LantaTec.ETextSheetID.APP_MENU, 19303));
        }
        // The error text starts hidden.
        m_ObjError.SafeActive(false);

        if (m_ObjButton != null)
        {
            // Every button under the object is collected so CheckInput can enable or disable them
            // together.
            m_ButtonArray = m_ObjButton.GetComponentsInChildren<UIButton>();
            m_LabelButton = m_ObjButton.GetComponentInChildren<UILabel>();
            m_LabelButton.SafeText(DrariLia.TextData.GetText(LantaTec.ETextSheetID.SYSTEM, 10116));
        }
    }

    void Update()
    {
        if (m_Input != null)
        {
            // An empty field that is not focused is refilled with the saved name every frame, so
            // clearing the field and leaving it restores the name.
            if (!m_Input.isSelected && string.IsNullOrEmpty(m_Input.value))
            {
                m_Input.value = m_UserName;
            }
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
    /// 表示用情報の設定
    /// </summary>
    public void SetData()
    {
        UserParamData data = FrontMenu.GetUserParam();

        m_UserName = data.name;
        if (m_Input != null)
        {
            m_Input.value = m_UserName;
        }
        CheckInput();
    }

    /// <summary>
    /// インプットが変更された時
    /// </summary>
    public void CheckInput()
    {
        string text = m_Input.value;
        // Empty text leaves the buttons as they were. Example: with saved name "Alpha", typing
        // "Alpha" disables them and "Alpha2" enables them.
        if (!string.IsNullOrEmpty(text))
        {
            foreach (UIButton button in m_ButtonArray)
            {
                button.isEnabled = (m_UserName != text);
            }
        }
    }

    /// <summary>
    /// インプットを確定した時
    /// </summary>
    public void OnSubmit()
    {
        // スペースなどの入力制限
        string text = m_Input.value;
        // Drops '\0' characters, then trims to the limit. Example: with a limit of 8, a
        // 10-character name keeps its first 8 characters.
        StringBuilder s = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '\0')
            {
                continue;
            }
            s.Append(c);
        }
        if (m_CharacterLimit > 0 && s.Length > m_CharacterLimit)
        {
            m_Input.value = s.ToString(0, m_CharacterLimit);
        }
    }

    /// <summary>
    /// 入力チェック
    /// </summary>
    public char OnInputValidate(string text, int pos, char ch)
    {
        //半角スペース全角スペースは無視
        if (ch == ' ' || ch == '　')
        {
            // Returning '\0' makes the input reject the character; both the ASCII space and the
            // full-width space are refused.
            return '\0';
        }

        //文字数1文字で絵文字はじくやつ
        if (pos > 0)
        {
            // If the character before the cursor is a UTF-16 surrogate, the new character is
            // rejected too.
            char c = text[pos - 1];
            if (0xD800 <= c && c <= 0xDBFF)
            {
                return '\0';
            }
            if (0xDC00 <= c && c <= 0xDFFF)
            {
                return '\0';
            }
        }
        // Surrogate halves themselves are refused, so characters outside the Basic Multilingual
        // Plane, such as many emoji, cannot be typed.
        if (0xD800 <= ch && ch <= 0xDBFF)
        {
            return '\0';
        }
        if (0xDC00 <= ch && ch <= 0xDFFF)
        {
            return '\0';
        }

        return ch;
    }

    /// <summary>
    /// 変更ボタン
    /// </summary>
    public void OnClickButtonChange()
    {
        // Sends the current text as it is; trimming happens only in OnSubmit.
        Request(m_Input.value);
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void OnClickButtonClose()
    {
        Close();
    }

    #region リクエスト
    /// <summary>
    /// リクエスト
    /// </summary>
    private void Request(string user_name)
    {
        var appScene = DrariLia.SceneBase.Instance as AppScene;
        // Input stays locked until Response runs, and Response unlocks it first on every path.
        appScene.LockInput();

        var data = new RequestData_AppMenuChangeUserName();
        data.user_name = user_name;

        HttpRequestManager.Request(HttpRequestDefine.MENU_CHANGE_USER_NAME, data, Response);
    }

    /// <summary>
    /// レスポンス
    /// </summary>
    void Response(HttpMsgPackRequest response)
    {
        var appScene = DrariLia.SceneBase.Instance as AppScene;
        appScene.UnLockInput();

        // A failed transport leaves the stored name and the display unchanged.
        if (response.isSuccess == false)
        {
            return;
        }

        //成功していたら更新＆表示
        var data = response.GetResponseData<ResponseData_AppMenuChangeUserName>();
        if (data == null || data.isSuccess == false)
        {
            //成功していないなら失敗
            return;
        }

        // The global name is updated even if no user info controller is found below.
        RuntimeData.UserName = data.user_name;

        UserInfoController userController = FrontMenu.GetUserParamController();
        // m_UserName and the button state are refreshed only when the user info controller exists.
        if (userController != null)
        {
            userController.SetUserName(data.user_name);

            m_UserName = data.user_name;
            CheckInput();
        }
    }
    #endregion
}
