/*
 * Drives a two-button PvP choice window whose behaviour depends on the scene's current menu id. In
 * the national battle menu, the left button moves to the public national battle menu and the right
 * button opens the condition window in create mode. In any other menu, the left button asks for a
 * password to join as guest and the right button asks for a password plus a role type to host. The
 * password windows and the error dialog are created on first use and reused afterwards. Their
 * callbacks check the input and write it into the scene's PvpMenuCtrlParam before switching menus.
 */
using System;
using UnityEngine;
using DrariLia;

public class PvpMenuSelectPersonController : AppWindowBase, IWindowController
{
	#region 変数
	[DisplayName( "ボタン１ラベル" )][SerializeField]
	private UILabel m_uiButton1 = null;

	[DisplayName( "ボタン１影ラベル" )][SerializeField]
	private UILabel m_uiButton1Shadow = null;

	[DisplayName( "ボタン２ラベル" )][SerializeField]
	private UILabel m_uiButton2 = null;

	[DisplayName( "ボタン２影ラベル" )][SerializeField]
	private UILabel m_uiButton2Shadow = null;

	#endregion


	#region パブリック関数
	/// <summary>
	/// Enableに合わせて表示する.
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive(true);
	}
	/// <summary>
	/// Disableに合わせて非表示.
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void SetData( string text1 , string text2 )
	{
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		// Title and telop text differ between the national battle menu and every other menu that
		// uses this window; SettingMenu runs after both are assigned.
		if( scene.MenuId == ( int )PvpMenuScene.EMenu.eNationalBattle )
		{
			m_MenuData.text = TextData.GetText("PvpMenu",180110);
			m_TelopData.text = TextData.GetText("Telop",300041);
		}
		else
		{
			m_MenuData.text = TextData.GetText("PvpMenu",180140);
			m_TelopData.text = TextData.GetText("Telop",300043);
		}


		SettingMenu();

		// Each button has a main label and a shadow label, and both get the same text.
		m_uiButton1.SafeText(text1);
		m_uiButton1Shadow.SafeText(text1);
		m_uiButton2.SafeText(text2);
		m_uiButton2Shadow.SafeText(text2);
	}
		

	#endregion

	#region UIボタンリアクション
	public void OnClickButton_Left()
	{
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		if( scene.MenuId == ( int )PvpMenuScene.EMenu.eNationalBattle )
		{
			scene.OpenMenuAnimWait( ( int )PvpMenuScene.EMenu.eNationalBattlePublic ,true , true );
		}
		else
		{
			OpenPassword( TextData.GetText("PvpMenu",180510),
						  TextData.GetText("PvpMenu",180520),
						  TextData.GetText("System",10104),
						  OnClickPasswordGuest);	  

		}
	}

	public void OnClickButton_Right()
	{
		PvpMenuScene scene = DrariLia.SceneBase.Instance as PvpMenuScene;
		if( scene.MenuId == ( int )PvpMenuScene.EMenu.eNationalBattle )
		{
			// Create mode makes the condition window use the m_Create* param fields and hide its
			// both option; OnClickRoleOK runs after OK.
			scene.OpenSelectCondition(TextData.GetText("PvpMenu",180200),
				                       PvpMenuSelectConditionController.EType.eCreate,
				                       OnClickRoleOK);
		}
		else
		{
			OpenPasswordCondition(TextData.GetText("PvpMenu",180530),
			                      TextData.GetText("PvpMenu",180540),
			                      TextData.GetText("PvpMenu",180550),
			                      OnClickPasswordHost);
		}
	}

	public void OnClickRoleOK()
	{
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		// Moves to menu 6, the same transition the host password path makes.
		scene.OpenMenuAnimWait( 6 , false , true );
	}

	#endregion

	#region Dialog

	PvpMenuPasswordController m_CtrlPassword = null;
	PvpMenuPasswordConditionController m_CtrlPasswordCondition = null;
	/// <summary>
	/// The window is instantiated from the "PvpMenuWindowPassword" link prefab only while
	/// m_CtrlPassword is null; if the prefab is missing, nothing opens and null is returned.
	/// </summary>
	WindowBase OpenPassword(string title, string mess, string buttonText, Func<string,bool> clickPassword )
	{
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		if( m_CtrlPassword == null )
		{
			LinkPrefab prefab = scene.GetLinkPrefab( "PvpMenuWindowPassword" );
			if( prefab != null )
			{
				GameObject gmo = prefab.Create();
				m_CtrlPassword = gmo.GetComponent<PvpMenuPasswordController>();
			}
		}

		if( m_CtrlPassword != null )
		{
			// A new half-transparent black background is created on every open and parented to the
			// window's parent object.
			m_CtrlPassword.BackGround = AppUtil.CreateBackGround(  new Color( 0f , 0f , 0f , 0.5f ) , m_CtrlPassword.transform.parent.gameObject );
			m_CtrlPassword.Open();
			m_CtrlPassword.SetData( title,
			                        mess,
			                        buttonText,
			                        TextData.GetText("PvpMenu",180560),
									string.Empty,
									clickPassword);
		}

		return m_CtrlPassword;
	}

	WindowBase OpenPasswordCondition(string title, string mess, string buttonText, Func<string,int,bool> clickPassword )
	{
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		if( m_CtrlPasswordCondition == null )
		{
			LinkPrefab prefab = scene.GetLinkPrefab( "PvpMenuWindowStageMake" );
			if( prefab != null )
			{
				GameObject gmo = prefab.Create();
				m_CtrlPasswordCondition = gmo.GetComponent<PvpMenuPasswordConditionController>();
			}
		}
		
		if( m_CtrlPasswordCondition != null )
		{
			m_CtrlPasswordCondition.BackGround = AppUtil.CreateBackGround(  new Color( 0f , 0f , 0f , 0.5f ) , m_CtrlPasswordCondition.transform.parent.gameObject );
			m_CtrlPasswordCondition.Open();
			m_CtrlPasswordCondition.SetData( title,
			                        mess,
			                        buttonText,
			                        TextData.GetText("PvpMenu",180560),
									string.Empty,
									clickPassword);
		}
		return m_CtrlPasswordCondition;
	}

	bool OnClickPasswordGuest(string strValue){

		// A null, empty or shorter-than-4 password shows the error dialog and returns false
		// without touching the param; for example, "abc" is rejected and "abcd" is accepted.
		if( string.IsNullOrEmpty( strValue ) || strValue.Length < 4)
		{
			OpenDialog( TextData.GetText("PvpMenu",180580),
			TextData.GetText("PvpMenu",180590),
			TextData.GetText("System",10101) );
			return false;
		}

		PvpMenuScene scene = DrariLia.SceneBase.Instance as PvpMenuScene;
		PvpMenuScene.PvpMenuCtrlParam param = scene.GetSceneParamCtrl() as PvpMenuScene.PvpMenuCtrlParam;
		if(param != null)
		{
			// The guest path stores only the password and leaves m_Mode as it was.
			param.m_Password = strValue;
		}
		scene.OpenMenuAnimWait( 5 , true , true );

		return true;
	}

	bool OnClickPasswordHost(string strValue , int roleType)
	{
		if( string.IsNullOrEmpty( strValue ) || strValue.Length < 4)
		{
			OpenDialog( TextData.GetText("PvpMenu",180580),
			TextData.GetText("PvpMenu",180590),
			TextData.GetText("System",10101) );
			return false;
		}

		PvpMenuScene scene = DrariLia.SceneBase.Instance as PvpMenuScene;
		PvpMenuScene.PvpMenuCtrlParam param = scene.GetSceneParamCtrl() as PvpMenuScene.PvpMenuCtrlParam;
		if(param != null)
		{
			// The host path stores the role type in the create field, resets the search recruit
			// type to 0, and sets host mode together with the password.
			param.m_CreateRoleType = roleType;
			param.m_RecruitType = 0;
			param.m_Mode = PvpMenuScene.EMode.eHost;
			param.m_Password = strValue;
		}
		scene.OpenMenuAnimWait( 6 , false , true );

		return true;
	}

	AppDialog m_Dialog = null;

	public AppDialog OpenDialog( string title , string mess , string buttonText )
	{
		// A large OK dialog is built once under the UI camera's "Panel" child, or with no parent
		// when there is no UI camera; later calls reuse it with new texts.
		if( m_Dialog == null )
		{
			Camera ui = DrariLia.SceneBase.Instance.UICamera();
			m_Dialog = AppDialog.CreateDialog( AppDialog.EDialogSize.eL,AppDialog.EDialogType.eOk,"DialogWindowYesNo",ui != null ? ui.transform.Find( "Panel") : null);
		}
		m_Dialog.SetData( title , mess , null );
		m_Dialog.SetButtonText( buttonText , null);
		m_Dialog.Open();
		return m_Dialog;
	}

	#endregion
}
