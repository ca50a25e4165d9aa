/*
 * Builds the app menu's top window and runs each of its buttons. As link prefabs arrive,
 * ReceiveLinkPrefab hides buttons whose feature switch is off, gives each button its title, and
 * binds its click to OnClickButton with the button's number. OnClickButton dispatches on that
 * number to web views, dialogs, a scene change or ZalvanorFeatures actions. Actions that need
 * server data lock scene input, call a Request method on AppMenuScene, yield on RequestWait, read
 * m_ServerData and then unlock. SetData needs the friend badge object from
 * ReceiveLinkPrefab_FriendBadge before it runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using LantaTec;

public class AppMenuTopController : AppWindowBase, IWindowController
{
    /// <summary>
    /// Numbering starts at 1. Each value is also a link prefab's send number and the offset of its
    /// default title key, so eHelp = 4 reads "AppMenu" 19004. Reordering or inserting values
    /// changes both the click bindings and the titles.
    /// </summary>
    public enum eMenuButton
    {
        eFriend = 1,
        eProfile,
        eOption,
        eHelp,
        eSupport,
        eTransferCode ,
        eUsePolicy ,
        ePrivacyPolicy,
        eRedeem,
        eZalvanorLogout,
        eZalvanorSupport,
        eFacebookPage,
        eIntroductionPage
    }

    WebViewDialog m_DialogWebView;
    OptionMenuDialogController m_OptionMenu;
	TransferCodePublishController m_TransferCode;

    List<GameObject> m_ListObj = new List<GameObject>();

    GameObject m_objFriendNew;

    CmnProfileController m_CtrlProfile;
    
    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A hidden button is also taken out of the layout by repositioning its parent UIGrid. It is
    /// still bound and titled below.
    /// </summary>
    public void ReceiveLinkPrefab( LinkPrefab.SendParam param )
    {
        switch (param.number)
        {
            // The support button is gated by the LogOut switch, and the Facebook button below by
            // GMSupport.
            case (int)eMenuButton.eZalvanorSupport:
                if (!CMNBehaviour<ZalvanorFeatures>.Instance.IsFeatureEnabled(ZalvanorFeatures.eFeatureType.LogOut))
                {
                    param.gmo.SetActive(false);
                    param.gmo.GetComponentInParent<UIGrid>().Reposition();
                }
                break;
            case (int)eMenuButton.eFacebookPage:
                if (!CMNBehaviour<ZalvanorFeatures>.Instance.IsFeatureEnabled(ZalvanorFeatures.eFeatureType.GMSupport))
                {
                    param.gmo.SetActive(false);
                    param.gmo.GetComponentInParent<UIGrid>().Reposition();
                }
                break;
            case (int)eMenuButton.eIntroductionPage:
                if (!CMNBehaviour<ZalvanorFeatures>.Instance.IsFeatureEnabled(ZalvanorFeatures.eFeatureType.PromoPage))
                {
                    param.gmo.SetActive(false);
                    param.gmo.GetComponentInParent<UIGrid>().Reposition();
                }
                break;
            case (int)eMenuButton.eRedeem:
                if (!CMNBehaviour<ZalvanorFeatures>.Instance.IsFeatureEnabled(ZalvanorFeatures.eFeatureType.Redeem))
                {
                    param.gmo.SetActive(false);
                    param.gmo.GetComponentInParent<UIGrid>().Reposition();
                }
                break;
        }
        
        // Only objects with a UIButton are bound. Any that also have a UILabel still get a title.
        var uiBtn = param.gmo.GetComponentInChildren<UIButton>();
        if ( uiBtn != null)
        {
            m_ListObj.Add( param.gmo ) ;

            var eventDelegate = new EventDelegate();
            eventDelegate.target = this;
            eventDelegate.methodName = "OnClickButton";

            // An existing UIButtonParameter is reused, otherwise one is added. Its value field
            // holds the button number.
            var uiPram = param.gmo.GetComponent<UIButtonParameter>() ;
            if ( uiPram == null )
            {
                uiPram = param.gmo.AddComponent<UIButtonParameter>();
            }
            uiPram.value = param.number;

            // The delegate's first argument is read from uiPram.value at click time, so
            // OnClickButton receives the int number.
            eventDelegate.parameters[0].obj = uiPram;
            eventDelegate.parameters[0].field = "value";

            EventDelegate.Add(uiBtn.onClick, eventDelegate);
        }

		var title = param.gmo.GetComponentInChildren<UILabel>();
        if ( title != null )
        {
			title.text = GetTitle( param.number ) ;
        }
    }
    public void ReceiveLinkPrefab_FriendBadge(LinkPrefab.SendParam param)
    {
        m_objFriendNew = param.gmo;
    }

    /// <summary>
    /// SettingMenu runs first, then the friend badge is shown or hidden to match the footer's
    /// new-menu flag. m_objFriendNew must already be set here.
    /// </summary>
    public void SetData()
    {
        CMNDebug.Log("SetData");
        SettingMenu();

        var footBadgeCtrl = FrontMenu.GetFooterBadgeController();
        if (footBadgeCtrl.GetMenuNew())
        {
            m_objFriendNew.SetActive(true);
        }
        else
        {
            m_objFriendNew.SetActive(false);
        }
    }

	/// <summary>
	/// Platform buttons use fixed "Zalvanor" keys; the rest use 19000 + number, e.g. ePrivacyPolicy
	/// = 8 gives 19008.
	/// </summary>
	public string GetTitle( int _no )
	{
        switch (_no)
        {
            case (int)eMenuButton.eRedeem:
                return TextData.GetText("Zalvanor", 900025);
            case (int)eMenuButton.eZalvanorLogout:
                return TextData.GetText("Zalvanor", 900026);
            case (int)eMenuButton.eZalvanorSupport:
                return TextData.GetText("Zalvanor", 900027);
            case (int)eMenuButton.eFacebookPage:
                return TextData.GetText("Zalvanor", 900028);
            case (int)eMenuButton.eIntroductionPage:
                return TextData.GetText("Zalvanor", 900085);
            default:
                return TextData.GetText("AppMenu", 19000 + _no);
        }
	}
    
    /// <summary>
    /// Clicks are ignored while the window is opening or closing.
    /// </summary>
    void OnClickButton(object value)
    {
        if (m_Closing || m_Opening)
        {
            return;
        }

        // Values that are not ints are ignored. An int with no matching case opens help.
        if (value.GetType() == typeof(int))
        {
            int nCmd = (int)value;
            switch ((eMenuButton)nCmd)
            {
                // メニュー
                case eMenuButton.eFriend:
                    OpenDialogFriendMenu();
                    break;
                case eMenuButton.eProfile:
                    OpenDialogProfileMenu();
                    break;

                case eMenuButton.eOption:
                    OpenOption();
                    break;
                
                case eMenuButton.eHelp:
                    OpenDialogWebView_Help();
                    break;
                case eMenuButton.eSupport:
                    OpenDialogWebView_Support();
                    break;
                case eMenuButton.eTransferCode:
                    OpenDialogTransferCode();
                    break;
                case eMenuButton.eUsePolicy:
                    OpenDialogWebView_Law();
                    break;
                case eMenuButton.ePrivacyPolicy:
                    OpenDialogWebView_PrivacyPolicy();
                    break;
                case eMenuButton.eRedeem:
                    OpenRedeemDialog();
                    break;
                case eMenuButton.eZalvanorLogout:
                    OpenZalvanorLogout();
                    break;
                case eMenuButton.eZalvanorSupport:
                    OpenZalvanorSupport();
                    break;
                case eMenuButton.eFacebookPage:
                    OpenFacebookPage();
                    break;
                case eMenuButton.eIntroductionPage:
                    OpenIntroductionPage();
                    break;
                default:
                    OpenDialogWebView_Help();
                    break;
            }
        }
    }
    
    void OpenDialogWebView_Help()
    {
        CreateDialogWebView(HttpMsgPackRequest.GetResourceUrl("resource/help/"),
            TextData.GetText("AppMenu", 19004));
    }

    void OpenDialogWebView_Law()
    {
        CreateDialogWebView(HttpMsgPackRequest.GetResourceUrl("resource/law/"),
            TextData.GetText("AppMenu", 19007));
    }

    void OpenDialogWebView_PrivacyPolicy()
    {
        CreateDialogWebView(HttpMsgPackRequest.GetResourceUrl("resource/law/#PrivacyPolicy"),
            TextData.GetText("AppMenu", 19008));
    }

    void OpenDialogWebView_Support()
    {
        StartCoroutine(yieldOpenDialogWebView_Support());
    }

    /// <summary>
    /// RequestSupportInit is sent first to fetch friend_code, which goes into the support page
    /// query. If that call fails, no page opens, but input is still unlocked.
    /// </summary>
    IEnumerator yieldOpenDialogWebView_Support()
    {
        var scene = SceneBase.Instance as AppMenuScene;
        scene.LockInput();
        scene.RequestSupportInit();
        yield return StartCoroutine(scene.RequestWait());

        if (scene.m_ServerData.input_success)
        {
            var userParam = FrontMenu.GetUserParam();

            // Each value is URL-escaped, giving a query of the form
            // "?ID=...&Name=...&OS=...&DeviceModel=...".
            string param = "?ID=" + WWW.EscapeURL(scene.m_ServerData.friend_code); 
			param += "&Name=" + WWW.EscapeURL(userParam.name);
            param += "&OS=" + WWW.EscapeURL(SystemInfo.operatingSystem);
            param += "&DeviceModel=" + WWW.EscapeURL(SystemInfo.deviceModel.ToString());
          
			string url = HttpMsgPackRequest.GetRequestUrl("support/Support/", 0) + param;
            CMNDebug.Log(url);

			CreateDialogWebView(url,
				TextData.GetText("AppMenu", 19005));
        }
        scene.UnLockInput();
    }

    /// <summary>
    /// A single web view dialog is loaded from Resources on first use. It is placed under this
    /// window's parent on the same layer, then reused with a new url and title on each call. A new
    /// dim background is made for each open. If the prefab fails to load, nothing opens.
    /// </summary>
    void CreateDialogWebView(string url, string title, string postData = null)
    {
        if (m_DialogWebView == null)
        {
            string path = "Prefabs/Common/CmnWebInfo";
            GameObject objPrefab = CMNResources.Load(path) as GameObject;
            if (objPrefab != null)
            {
                GameObject gmo = CMNUtil.InstantiatePrefub(objPrefab, "WebViewDialog", transform.parent);
                if (gmo != null)
                {
					gmo.SetLayer(transform.gameObject.layer);
                    m_DialogWebView = gmo.GetComponent<WebViewDialog>();
                }
            }
        }

        if (m_DialogWebView != null)
        {
            m_DialogWebView.SetData(url, title, postData);
            m_DialogWebView.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
            m_DialogWebView.Open();
        }
    }

    /// <summary>
    /// push_enable comes from the GetOption call that yieldGetOption makes just before this.
    /// Pressing OK sends the chosen value back through OptionOkFunc.
    /// </summary>
    void OpenDialogOptionMenu()
    {
        if (m_Closing || m_Opening)
        {
            return;
        }

        var scene = SceneBase.Instance as AppMenuScene;
        if (m_OptionMenu == null)
        {
			var gmo = scene.CreateLinkPrefab("CmnOptionMenu");
			m_OptionMenu = gmo.GetComponent<OptionMenuDialogController>();
        }

		m_OptionMenu.SetData(OptionMenuDialogController.eOptionType.eAppMenu, scene.m_ServerData.push_enable ) ;
		m_OptionMenu.OKFunc = OptionOkFunc;
		m_OptionMenu.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
		m_OptionMenu.Open();
    }

    void OpenDialogFriendMenu()
    {
        var scene = SceneBase.Instance as AppMenuScene;
        scene.ChangeScene("Friend", null);
    }

    /// <summary>
    /// The profile window is created once and refilled with SetData on every open.
    /// </summary>
    void OpenDialogProfileMenu()
    {
        if (m_CtrlProfile == null)
        {
            var scene = SceneBase.Instance as AppMenuScene;
            GameObject gmo = scene.CreateLinkPrefab("CmnProfileWindow");
            if (gmo != null)
            {
                m_CtrlProfile = gmo.GetComponent<CmnProfileController>();
            }
        }
        if (m_CtrlProfile != null)
        {
            m_CtrlProfile.SetData();
            m_CtrlProfile.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
            m_CtrlProfile.Open();
        }
    }

	void OpenDialogTransferCode()
	{
		StartCoroutine( yieldOpenDialogTransferCode() ) ;
	}

	/// <summary>
	/// The transfer code is fetched only while none is cached. Once a call succeeds, later opens
	/// reuse the stored code without a request. If the fetch fails, the window still opens, showing
	/// an empty code.
	/// </summary>
	IEnumerator yieldOpenDialogTransferCode()
	{
        var scene = SceneBase.Instance as AppMenuScene;
        if (string.IsNullOrEmpty(scene.m_ServerData.transfer_code))
        {
            scene.LockInput();
            scene.RequestTransferInit();
            yield return StartCoroutine(scene.RequestWait());
            scene.UnLockInput();
        }

		if ( m_TransferCode == null )
		{
			var gmo = scene.CreateLinkPrefab( "CmnTransferCodePublishWindow") ;
			m_TransferCode = gmo.GetComponent<TransferCodePublishController>();
		}

		string title = DrariLia.TextData.GetText("Title", 200050) ;
        string message = DrariLia.TextData.GetText("Title", 200051) ;
        string code = scene.m_ServerData.transfer_code;
        m_TransferCode.SetData(title, message, code);

        m_TransferCode.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
		m_TransferCode.Open() ;
    }

    void OpenOption()
    {
        StartCoroutine( yieldGetOption() ) ;
    }

    private void OptionOkFunc( bool _pushEnable )
    {
        StartCoroutine( yieldSetOption(_pushEnable) ) ;
    }

    /// <summary>
    /// The redeem window opens only when ZalvanorFeatures allows it.
    /// </summary>
    void OpenRedeemDialog()
    {
        if (CMNBehaviour<ZalvanorFeatures>.Instance.IsOpenRedeemDialog())
        {
            StartCoroutine(yieldOpenDialogRedeemDialog());
        }
    }
    
    private LanriniaSerialCodeTopController serialCodeWnd;

    /// <summary>
    /// A new serial code window is created on each open, and serialCodeWnd always points at the
    /// most recent one.
    /// </summary>
    IEnumerator yieldOpenDialogRedeemDialog()
    {
        var scene = SceneBase.Instance as AppMenuScene;
        if(scene == null)
        {
            yield break;
        }
        var gmo = scene.CreateLinkPrefab("LanriniaSerialCodeWindow");
        serialCodeWnd = gmo.GetComponent<LanriniaSerialCodeTopController>();
        string title = DrariLia.TextData.GetText("Zalvanor", 900025);
        string message = DrariLia.TextData.GetText("Zalvanor", 900074);
        string btnText = DrariLia.TextData.GetText("Zalvanor", 900073);
        serialCodeWnd.SetData(title, message, btnText);
        serialCodeWnd.SetTextureAsChara("chr_nakajima_swimwear_1", ECharaTextureType.eFull, "5");
        serialCodeWnd.ExplainScrollView.movement = UIScrollView.Movement.Custom;
        serialCodeWnd.ExplainScrollView.showScrollBars = UIScrollView.ShowCondition.WhenDragging;
        serialCodeWnd.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f));
        serialCodeWnd.ButtonFunction = OnPushSerialCodeClicked;
        serialCodeWnd.Open();
    }

    void OnPushSerialCodeClicked(string serialCode)
    {
        CMNDebug.Log("OnPushSerialCodeClicked: " + serialCode);

        StartCoroutine(yieldRequestSerialCode(serialCode));
    }

    /// <summary>
    /// RequestSupportInit refreshes friend_code, which is posted with the entered serial code as
    /// form fields. If that call fails, nothing is posted and input is unlocked.
    /// </summary>
    IEnumerator yieldRequestSerialCode(string serialCode)
    {
        var scene = SceneBase.Instance as AppMenuScene;
        if(scene == null)
        {
            yield break;
        }
        scene.LockInput();
        scene.RequestSupportInit();
        yield return StartCoroutine(scene.RequestWait());
        if (scene.m_ServerData.input_success)
        {
            string url = HttpMsgPackRequest.GetRequestUrl("zalvanor/SerialCode/", 0);
            CMNDebug.Log(url);
         
            WWWForm post = new WWWForm();
            post.AddField("friend_code", scene.m_ServerData.friend_code);
            post.AddField("serial_code", serialCode);
            WWW www = new WWW(url, post);
            yield return www;
            int nResult;
            // The result is read from data.result in the JSON reply. Any parse error, a missing
            // field or a non-numeric value counts as an internal error, so only an exact success
            // code shows the success text.
            try
            {
                LitJson.JsonData json = LitJson.JsonMapper.ToObject(www.text);
                string sResult = json["data"]["result"].ToString();
                if (!int.TryParse(sResult, out nResult))
                {
                    nResult = HttpResponseDefine.SERIAL_CODE_RESULT_INTERNALERROR;
                }
            }
            catch (System.Exception)
            {
                nResult = HttpResponseDefine.SERIAL_CODE_RESULT_INTERNALERROR;
            }
            string resultText = nResult == HttpResponseDefine.SERIAL_CODE_RESULT_SUCCESS ? DrariLia.TextData.GetText("Zalvanor", 900075) :
                DrariLia.TextData.GetText("Zalvanor", 900076);
            bool successed = nResult == HttpResponseDefine.SERIAL_CODE_RESULT_SUCCESS;

            var frontCamera = DrariLia.SceneBase.Instance.FrontCamera();
            // The dialog goes under the front camera's "Panel" child. With no front camera, a null
            // layer is passed.
            var layer = frontCamera != null ? frontCamera.transform.Find("Panel") : null;
            AppDialog dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "DialogWindowYesNo", layer);
            dialog.SetData(
                DrariLia.TextData.GetText("Zalvanor", 900025),
                resultText);
            dialog.SetButtonText(
				DrariLia.TextData.GetText("System", 10100));
            // Only after a success does OK clear the entered code in the serial code window.
            if (successed)
            {
                dialog.ButtonFunction = (i) =>
                {
                    if (serialCodeWnd != null)
                    {
                        serialCodeWnd.ClearSerialCode();
                    }
                };
            }
            dialog.Open();
        }
        scene.UnLockInput();
    }

    void OpenZalvanorLogout()
    {
        CMNBehaviour<ZalvanorFeatures>.Instance.OpenZalvanorLogout();
    }

    void OpenZalvanorSupport()
    {
        CMNBehaviour<ZalvanorFeatures>.Instance.OpenZalvanorSupportPage();
    }

    void OpenFacebookPage()
    {
        CMNBehaviour<ZalvanorFeatures>.Instance.OpenFacebookPage();
    }

    void OpenIntroductionPage()
    {
        CMNBehaviour<ZalvanorFeatures>.Instance.OpenIntroductionPage();
    }

    /// <summary>
    /// Options are fetched before the dialog opens so the push toggle shows the server value. If
    /// the fetch fails, the dialog still opens with the last known value.
    /// </summary>
    IEnumerator yieldGetOption()
    {
        var scene = SceneBase.Instance as AppMenuScene;
        scene.LockInput();
        scene.RequestGetOption();

        yield return StartCoroutine(scene.RequestWait());

        OpenDialogOptionMenu();
        scene.UnLockInput();
    }

    /// <summary>
    /// The server's reply is not shown to the user. push_enable was already updated locally when
    /// the request was sent.
    /// </summary>
    IEnumerator yieldSetOption( bool _pushEnable )
	{
        var scene = SceneBase.Instance as AppMenuScene;
        scene.LockInput();
        scene.RequestSetOption(_pushEnable);

        yield return StartCoroutine(scene.RequestWait());

        scene.UnLockInput();
	}
}
