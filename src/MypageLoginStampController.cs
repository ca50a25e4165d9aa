/*
 * Shows the login stamp screen and waits for one tap. SetData changes the character texture when
 * the login bonus data carries voice data; it also plays the login voice if the scene holds a
 * login voice list. It then sets the tap prompt. Update fires ScreenTapFunc on the first mouse
 * press made while the window is neither opening nor closing, then latches m_Clicked so later
 * presses are ignored. OnCreateStamp fills each stamp icon as its prefab is created, using the
 * icon's number to pick its reward.
 */
using UnityEngine;
using System;
using LantaTec;
/* ==========================================================================
 * ログインスタンプウィンドウ
 * ========================================================================== */
public class MypageLoginStampController : WindowBase, IWindowController
{
    #region プロパティ
	#region SerializeField
	[SerializeField, DisplayName("生徒のテクスチャ")] private UITexture m_CharaTex = null;
	[SerializeField, DisplayName("画面タップラベル")] private UILabel m_MessageLabel = null;
	#endregion
	#region メンバ
	/// <summary>
	/// Set after the first accepted press, and nothing in this class clears it.
	/// </summary>
	private bool m_Clicked = false;
	private Action m_ScreenTabFunc = null;
	#endregion
	
	public Action ScreenTapFunc {
		get {return m_ScreenTabFunc;} 
		set {m_ScreenTabFunc = value;}
	}
	#endregion

	#region メソッド
	private void Update()
	{
		if (m_Clicked) {return;}
		// Presses made during opening or closing are skipped before m_Clicked is set, so a tap can
		// still be accepted once the window is settled.
		if (m_Opening || m_Closing) {return;}
		if (Input.GetMouseButtonDown(0))
		{
			if (m_ScreenTabFunc != null) {
				m_ScreenTabFunc();
			}
			m_Clicked = true;
		}
	}

	public void SetData()
	{
		var sceneBase = DrariLia.SceneBase.Instance as MypageScene;
		
		if (sceneBase.loginBonusData != null && sceneBase.loginBonusData.voice != null) {
			//ボイス
			if (sceneBase.m_SceneParam.m_LoginVoice != null && sceneBase.m_SceneParam.m_LoginVoice.voice_list != null) {
				sceneBase.m_SceneParam.m_LoginVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eMypageLogin);
			}
			
			AppUtil.ChangeCharaTexture(m_CharaTex, sceneBase.loginBonusData.voice.chara_resource, ECharaTextureType.eFull, sceneBase.loginBonusData.voice.chara_resource_type);
		}

		m_MessageLabel.SafeText(DrariLia.TextData.GetText("Mypage", 30300));
	}
	
	public void Enable()
	{
		base.gameObject.SetActive(true);
	}
	
	public void Disable()
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>Close as a plain callback (another window's CloseFunction).</summary>
	public void Close()
	{
		Close(false);
	}
	
	public void OnCreateStamp(LinkPrefab.SendParam _param)
	{
		var sceneBase = DrariLia.SceneBase.Instance as MypageScene;
		if (sceneBase.loginBonusData == null || sceneBase.loginBonusData.login_stamp_list == null) {
			return;
		}

		var item = _param.gmo.GetComponent<MypageLoginStampIcon>();
		// _param.number is 1-based, so stamp 1 reads entry 0. The current and maximum stamp
		// numbers are passed on so the icon can decide whether it is stamped.
		var reward = sceneBase.loginBonusData.login_stamp_list[_param.number - 1].reward[0];
		item.SetData(_param.number, sceneBase.loginBonusData.login_stamp_num, sceneBase.loginBonusData.login_stamp_num_max, reward);
	}
    #endregion
}
