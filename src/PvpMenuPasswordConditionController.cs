/*
 * Password dialog that also lets the player pick a battle role type with two toggles. SetData
 * fills the texts, the input and the confirm callback, and takes the starting role type from the
 * scene's control parameter. The toggle handlers update m_RoleType. OnClickOK passes the typed
 * text and the role type to the callback, whose result decides whether the dialog closes.
 */
using UnityEngine;
using System;

public class PvpMenuPasswordConditionController : AppWindowBase, IWindowController
{
	#region serialize
	[DisplayName("タイトルラベル")][SerializeField] UILabel m_uiTitle;
	[SerializeField, DisplayName("メッセージラベル")] UILabel m_uiMessage;
	[SerializeField, DisplayName("ボタンラベル")] UILabel m_uiButton;
	[SerializeField, DisplayName("入力制御")] UIInput m_uiInput;
	[SerializeField, DisplayName("入力ラベル")] UILabel m_uiInputLabel;
	[SerializeField, DisplayName("フラッグ戦チェックボックス")] UIToggle m_uiFlag;
	[SerializeField, DisplayName("殲滅戦チェックボックス")] UIToggle m_uiExtermination;
	#endregion

	#region member value
	/// <summary>
	/// Receives the typed text and the selected role type, and returns whether the dialog should
	/// close.
	/// </summary>
	private Func<string, int, bool> m_ClickFunc = null;
	/// <summary>
	/// Stays 0 until a scene parameter or a toggle click changes it; it keeps its value across
	/// SetData calls when the scene supplies no parameter.
	/// </summary>
	private int	m_RoleType = 0;
	#endregion

	#region Label Init
	/// <summary>
	/// 初期化
	/// </summary>
	void InitLabel()
	{
		m_Labels.ToggleFlagBattleCheckbox.text = DrariLia.TextData.GetText( "PvpMenu", 180310 );
		m_Labels.ToggleExterminationBattleCheckbox.text = DrariLia.TextData.GetText( "PvpMenu", 180300 );

	}
	#endregion

	#region Window Operation
	public void Enable()
	{
		this.gameObject.SetActive(true);
	}


	public void Disable()
	{
		this.gameObject.SetActive(false);
	}

	[System.Serializable]
	public struct LabelData
	{
		[DisplayName("ToggleFlagBattleCheckbox")] public UILabel ToggleFlagBattleCheckbox;
		[DisplayName("ToggleExterminationBattleCheckbox")] public UILabel ToggleExterminationBattleCheckbox;
	}
	[SerializeField][DisplayName("Labels")]LabelData m_Labels;


	public void SetData( string title, string mess, string buttonText, string nonText, string inputText, Func<string, int, bool> clickFunc )
	{
		InitLabel();

		m_uiTitle.SafeText( title );
		m_uiMessage.SafeText( mess );
		m_uiButton.SafeText( buttonText );
		m_uiInputLabel.SafeText( nonText );

		if( m_uiInput != null ) {
			m_uiInput.value = inputText;
		}

		m_ClickFunc = clickFunc;

		var scene = DrariLia.SceneBase.Instance as PvpMenuScene;
		// The role type is read only when the scene's control parameter has the expected type;
		// otherwise the earlier value stays.
		var param = scene.GetSceneParamCtrl() as PvpMenuScene.PvpMenuCtrlParam;
		if (param != null)
		{
			m_RoleType = param.m_CreateRoleType;
		}
		SetRoleTypeCheck(m_RoleType);
	}

	/// <summary>
	/// Reads m_RoleType. optionCanBeNone is turned on while the values are written, so both toggles
	/// may end up off (for example for role type 0), and is turned off again afterwards.
	/// </summary>
	private void SetRoleTypeCheck(int roleType)
	{
		m_uiFlag.optionCanBeNone = true;
		m_uiExtermination.optionCanBeNone = true;

		if (m_RoleType == (int)LantaTec.PvSVars.Eroletype.ROLETYPE_FLAG)
		{
			m_uiFlag.value = true;
		}
		else
		{
			m_uiFlag.value = false;
		}

		if (m_RoleType == (int)LantaTec.PvSVars.Eroletype.ROLETYPE_EXTERMINATION)
		{
			m_uiExtermination.value = true;
		}
		else
		{
			m_uiExtermination.value = false;
		}

		m_uiFlag.optionCanBeNone = false;
		m_uiExtermination.optionCanBeNone = false;
		
	}


	/// <summary>
	/// With no callback the dialog simply closes; otherwise it closes only when the callback
	/// returns true, so a rejected entry keeps it open.
	/// </summary>
	public void OnClickOK()
	{
		bool is_close = true;
		if( m_ClickFunc != null ) {
			is_close = m_ClickFunc( m_uiInput.value, m_RoleType );
		}

		if( is_close ) {
			Close();
		}
	}

	public void OnClickClose() {
		Close();	
	}


	/// <summary>
	/// Only records the choice; the toggle display is not changed here.
	/// </summary>
	public void OnClickSelectRoleTypeFlag()
	{
		CMNDebug.Log("OnClickSelectRoleTypeFlag");
		m_RoleType = (int)LantaTec.PvSVars.Eroletype.ROLETYPE_FLAG;
	}


	public void OnClickSelectRoleTypeExtermination()
	{
		CMNDebug.Log("OnClickSelectRoleTypeExtermination");
		m_RoleType = (int)LantaTec.PvSVars.Eroletype.ROLETYPE_EXTERMINATION;
	}

	#endregion
}
