/*
 * Runs the app menu scene and holds the server data its top window reads. Start gets or creates
 * the scene's control parameter, then the Create coroutine waits for feature switches, loads and
 * plays the BGM, and opens the top window. The Request methods each raise m_requestCheck before
 * sending, and their response handlers lower it on every path, so a caller can issue requests and
 * then yield on RequestWait. Responses write into the shared m_ServerData, which
 * AppMenuTopController reads once that wait ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using LantaTec;

public class AppMenuScene : AppScene
{
    public enum EMenu
    {
        eTop,
    }

    [System.Serializable]
    public class AppMenuCtrlParam : CtrlParam
    {
    }

    private AppMenuTopController m_CtrlTop;

    public AppMenuCtrlParam m_SceneParam = new AppMenuCtrlParam();
    public AppMenuServerParam m_ServerData = new AppMenuServerParam();

    public class AppMenuServerParam
    {
        public bool input_success = false;
        public bool push_enable = false;
        public int input_count = -1;
        public string friend_code = string.Empty;
        public string transfer_code = string.Empty;
    }
    
    protected override void Start()
    {
        base.Start();
        CMNDebug.Log("AppMenu Start");

        m_MenuId = GetSceneParamMenuId();

        // The cast yields null both when no parameter is stored and when it has another type. A
        // fresh one is then stored, so later visits to the scene get the same object back.
        m_SceneParam = GetSceneParamCtrl() as AppMenuCtrlParam;
        if ( m_SceneParam == null )
        {
            m_SceneParam = new AppMenuCtrlParam();
            SetSceneParamCtrl(m_SceneParam);
		}

		// History is recorded only when the scene was not reached through back navigation.
		StartCoroutine(Create(!GetSceneParamBackEnable()));
    }

    protected IEnumerator Create(bool historyEnable = true)
    {
        EMenu eSelect = (EMenu)m_MenuId;

        // Switch info is awaited before the menu opens, since the top controller hides buttons by
        // ZalvanorFeatures feature switches.
        RequestSwitchInfo();
        yield return StartCoroutine(RequestWait());

        // The loading indicator stays up while the BGM loads, and it is hidden only after the menu
        // is open.
        DrariLia.CMNBehaviour<AppSystem>.Instance.ShowLoading(false);

        yield return StartCoroutine(DrariLia.SoundManager.yieldGetSoundData("everyday_theme", SoundType.BGM, FinishLoadBGM));

        OpenMenu(m_MenuId, m_SceneParam, historyEnable);

        DrariLia.CMNBehaviour<AppSystem>.Instance.HideLoading(false);

        StartCoroutine(AfterStart());
    }

    void FinishLoadBGM(SoundData data)
    {
        BGMPlayer.Play(data);
    }

    /// <summary>
    /// Only eTop builds a window. Any other id runs just the base handling.
    /// </summary>
    public override void OpenMenu(int menuId, CtrlParam ctrlParam = null, bool historyEnable = true, bool closeEnable = true)
    {
        base.OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);

        EMenu eSelect = (EMenu)menuId;
        switch (eSelect)
        {
            case EMenu.eTop:
                AddMenu(OpenTop());
                break;

            default:
                break;
        }
    }

    public override void CloseMenu(SceneParam prm)
    {
        base.CloseMenu(prm);

        // Clears the header back-button callback, which would otherwise still be set after this
        // menu closes.
        CMNBehaviour<FrontMenu>.Instance.Header.ButtonBackFunction = null;
    }

    /// <summary>
    /// The top window is instantiated from the "AppMenuTop" link prefab on first use and reused
    /// after that. It is reopened and refilled on every call. If the prefab is missing, this
    /// returns null.
    /// </summary>
    private WindowBase OpenTop()
    {
        if (m_CtrlTop == null)
        {
            var prefabData = GetLinkPrefab("AppMenuTop");
            if (prefabData != null)
            {
                var gmo = prefabData.Create();
                m_CtrlTop = gmo.GetComponent<AppMenuTopController>();
            }
        }
        if (m_CtrlTop != null)
        {
			m_CtrlTop.Open();
            m_CtrlTop.SetData();
        }

        return m_CtrlTop;
    }

    public void RequestSupportInit()
    {
        m_requestCheck++;

        HttpRequestManager.Request(HttpRequestDefine.MENU_SUPPORT_INIT, null, ResponseSupportInit);
    }

    /// <summary>
    /// input_success is reset first, so a failed call never leaves a stale true. On failure
    /// friend_code keeps its earlier value.
    /// </summary>
    private void ResponseSupportInit(HttpMsgPackRequest response)
    {
        m_ServerData.input_success = false;
        if (response.isSuccess)
        {
            var data = response.GetResponseData<ResponseData_AppMenuSupportInit>();
            if (data != null)
            {
                if (data.isSuccess)
                {
                    m_ServerData.friend_code = data.friend_code;              
                }
                m_ServerData.input_success = data.isSuccess;
            }
        }

        m_requestCheck--;
    }

	public void RequestTransferInit()
	{
		m_requestCheck++;

		HttpRequestManager.Request(HttpRequestDefine.MENU_TRANSFER_INIT, null, ResponseTransferInit);
	}

	/// <summary>
	/// transfer_code is replaced only on success. Otherwise the cached code stays as it was.
	/// </summary>
	private void ResponseTransferInit(HttpMsgPackRequest response)
	{
        m_ServerData.input_success = false;
		var data = response.GetResponseData<ResponseData_AppMenuTransferInit>();
		if (data != null && data.isSuccess)
		{
			m_ServerData.transfer_code = data.transfer_code;
			m_ServerData.input_success = true;
        }

        m_requestCheck--;
	}

	public void RequestGetOption()
	{
		m_requestCheck++;

		HttpRequestManager.Request(HttpRequestDefine.OPTION_GET_OPTION, null, ResponseGetOption);
	}

	private void ResponseGetOption(HttpMsgPackRequest response)
	{
        var data = response.GetResponseData<ResponseData_OptionGetOption>();

        if (data != null && data.isSuccess)
        {
            // The server stores a suspend flag, so it is inverted. On failure push_enable keeps
            // its earlier value, which is false by default.
            m_ServerData.push_enable = !data.pn_suspend;
        }

        m_requestCheck--;
    }

	public void RequestSetOption( bool _pushEnable )
	{
		m_requestCheck++;

		var request = new RequestData_OptionSetOption() ;
		// The local value is set before the request goes out. It reflects the user's choice
		// whatever the server replies.
		m_ServerData.push_enable = _pushEnable ;
		request.pn_suspend = !m_ServerData.push_enable;

		HttpRequestManager.Request(HttpRequestDefine.OPTION_SET_OPTION, request, ResponseSetOption);
	}

	private void ResponseSetOption(HttpMsgPackRequest response)
	{
		var data = response.GetResponseData<ResponseData_OptionSetOption>();

		if (data != null && data.isSuccess)
		{
		}

		m_requestCheck--;
	}
    
    private void RequestSwitchInfo()
    {
        m_requestCheck++;
        DrariLia.CMNBehaviour<ZalvanorFeatures>.Instance.RequestSwitchInfo(() =>
        {
            m_requestCheck--;
        });
    }
}
