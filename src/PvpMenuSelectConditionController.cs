/*
 * Drives the PvP match-condition window, which is used both when creating a room (eCreate) and
 * when searching for one (eSearch). SetData loads the role type and recruit type for the chosen
 * mode from the scene's PvpMenuCtrlParam into m_RoleType and m_RecruitType, then sets the toggles
 * to match. After that, the click handlers only change those two fields. OnClickOK writes the
 * fields back to the param for the mode and then calls the caller's callback. ReceiveLinkPrefab
 * registers each recruit-condition button as it is spawned, so SetRecruitTypeToggle can later
 * switch them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;

public class PvpMenuSelectConditionController : AppWindowBase, IWindowController
{
	#region 変数

	/// <summary>
	/// Chooses which param fields the window reads and writes: the m_Create* pair for eCreate, or
	/// the plain m_RoleType and m_RecruitType pair for eSearch.
	/// </summary>
	public enum EType
	{
		eCreate = 0,
		eSearch = 1
	}

	[Serializable]
	public struct LabelData
	{
		[DisplayName("ToggleFlagBattleCheckbox")] public UILabel ToggleFlagBattleCheckbox;
		[DisplayName("ToggleExterminationBattleCheckbox")] public UILabel ToggleExterminationBattleCheckbox;
		[DisplayName("ToggleBothCheckbox")] public UILabel ToggleBothCheckbox;
	}

	//---------------------------------------

	[DisplayName( "タイトルラベル" )][SerializeField]
	private UILabel m_uiTitle = null;

	[DisplayName( "ルールグリッド" )][SerializeField]
	private CMNUIGrid m_gridRole = null;

	[DisplayName( "フラッグ戦チェックボックス" )][SerializeField]
	private UIToggle m_uiFlag = null;

	[DisplayName( "殲滅戦チェックボックス" )][SerializeField]
	private UIToggle m_uiExtermination = null;

	[DisplayName( "両方チェックボックス" )][SerializeField]
	private UIToggle m_uiBoth = null;



	[DisplayName( "オールあり親オブジェクト" )][SerializeField]
	private GameObject m_objAll = null;

	[DisplayName( "オールなし親オブジェクト" )][SerializeField]
	private GameObject m_objNonAll = null;

	[DisplayName( "オールボタン" )][SerializeField]
	private UILabel m_uiAllLabel = null;

	private EType m_Type;
	private Action m_ClickFunc;

	
	[DisplayName( "条件トグルボタン" )][SerializeField]
	private List<PvpMenuConditionButtonController> m_ListConditionButton = new List<PvpMenuConditionButtonController>();
	/// <summary>
	/// Role type as set by the click handlers: 1 for flag, 2 for extermination, 3 for both.
	/// </summary>
	private int m_RoleType;
	/// <summary>
	/// Recruit type: 0 for the all choice, otherwise the clicked button's zero-based number plus
	/// one.
	/// </summary>
	private int m_RecruitType;

	[DisplayName( "Labels" )][SerializeField]
	private LabelData m_Labels = new LabelData();
	#endregion

	void InitLabel()
	{
		m_Labels.ToggleExterminationBattleCheckbox.text = TextData.GetText("PvpMenu",180300);
		m_Labels.ToggleFlagBattleCheckbox.text = TextData.GetText("PvpMenu",180310);
		m_Labels.ToggleBothCheckbox.text = TextData.GetText("PvpMenu",180399);
	}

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

	public void SetData( string title,EType type, Action clickFunc )
	{
		InitLabel();
		m_Type = type;
		m_ClickFunc = clickFunc;
		m_uiTitle.SafeText(title);
		// The both toggle is shown only when searching; in create mode it is hidden.
		if(type == EType.eCreate)
		{
			m_uiBoth.gameObject.SetActive(false);
		}else{
			m_uiBoth.gameObject.SetActive(true);
		}
		m_uiAllLabel.text = TextData.GetText("PvpMenu",180399);


		PvpMenuScene scene = DrariLia.SceneBase.Instance as PvpMenuScene;
		PvpMenuScene.PvpMenuCtrlParam param = scene.GetSceneParamCtrl() as PvpMenuScene.PvpMenuCtrlParam;
		// Without a param, both fields keep the values from this window's previous SetData, and
		// the all and non-all parents keep their current visibility.
		if(param != null)
		{
			if(m_Type == EType.eCreate)
			{
				m_RoleType = param.m_CreateRoleType;
				m_RecruitType = param.m_CreateRecruitType;
				m_objAll.SetActive(false);
				m_objNonAll.SetActive(true);
			}else{
				m_RoleType = param.m_RoleType;
				m_RecruitType = param.m_RecruitType;
				m_objAll.SetActive(true);
				m_objNonAll.SetActive(false);
			}
		}

		SetRoleTypeCheck(m_RoleType);
		SetRecruitTypeToggle(m_RecruitType);

		m_gridRole.RefreshPosition();
		//部屋作成画面のみチュートリアル.
		if( m_Type == EType.eCreate && AppUtil.IsNeedTutorial( 62 ) )
		{
			PlayTutorial( 62, "pvp_condition_select" );
		}
	}

	void SetRoleTypeCheck(int roleType)
	{
		// Enabling optionCanBeNone lets the grouped toggles be switched off from code; it is
		// disabled again at the end so the player cannot clear every role.
		m_uiFlag.optionCanBeNone = true;
		m_uiExtermination.optionCanBeNone = true;
		m_uiBoth.optionCanBeNone = true;

		if(m_RoleType == 1)
		{
			m_uiFlag.value = true;
		}else{
			m_uiFlag.value = false;
		}

		if(m_RoleType == 2)
		{
			m_uiExtermination.value = true;
		}else{
			m_uiExtermination.value = false;
		}

		if(m_RoleType == 3)
		{
			m_uiBoth.value = true;
		}else{
			m_uiBoth.value = false;
		}
	
			

		m_uiFlag.optionCanBeNone = false;
		m_uiExtermination.optionCanBeNone = false;
		m_uiBoth.optionCanBeNone = false;
	}

	void SetRecruitTypeToggle(int recruitType)
	{
		if(m_ListConditionButton == null || m_ListConditionButton.Count == 0)
		{
			return;
		}
		foreach(var item in m_ListConditionButton)
		{
			if(item == null)
			{
				continue;
			}
			// Buttons whose RecruitType matches are switched on and all others off; with recruit
			// type 0, a button created with number 0 or more has RecruitType 1 or more, so every
			// button goes off.
			item.Toggle.value = item.RecruitType == recruitType;
		}
	}

	#endregion

	#region UIボタンリアクション
	public void OnClickOK()
	{
		// The param is updated before m_ClickFunc runs, so a callback that reads it (such as a
		// label refresh) sees the new choice.
		Close();

		PvpMenuScene scene = DrariLia.SceneBase.Instance as PvpMenuScene;
		PvpMenuScene.PvpMenuCtrlParam param = scene.GetSceneParamCtrl() as PvpMenuScene.PvpMenuCtrlParam;
		if(param != null)
		{
			if(m_Type == EType.eCreate)
			{
				param.m_CreateRoleType = m_RoleType;
				param.m_CreateRecruitType = m_RecruitType;
			}else{
				param.m_RoleType = m_RoleType;
				param.m_RecruitType = m_RecruitType;
			}
			// Both modes set host mode and clear any password left over from an earlier entry.
			param.m_Mode = PvpMenuScene.EMode.eHost;
			param.m_Password = null;

		}
		if( m_ClickFunc != null ){
			m_ClickFunc();
		}
	}
	/// <summary>
	/// クローズ ボタンが押された時.
	/// </summary>
	public void OnClickClose()
	{
		Close();
	}

	public void OnClickSelectRoleTypeFlag()
	{
		CMNDebug.Log("OnClickSelectRoleTypeFlag");
		m_RoleType = 1;


	}

	public void OnClickSelectRoleTypeExtermination()
	{
		CMNDebug.Log("OnClickSelectRoleTypeExtermination");
		m_RoleType = 2;
	}

	public void OnClickSelectRoleTypeBoth()
	{
		CMNDebug.Log("OnClickSelectRoleTypeBoth");
		m_RoleType = 3;
	}

	void OnClickSelectCondition(int no)
	{
		CMNDebug.Log("OnClickSelectCondition = " + (no+1));
		// Number 2 stores recruit type 3.
		m_RecruitType = no+1;
	}

	public void OnClickSelectConditionAll()
	{
		CMNDebug.Log("OnClickSelectConditionALL");
		m_RecruitType = 0;
	}

	#endregion

	#region パブリック関数
	public void ReceiveLinkPrefab( LinkPrefab.SendParam param )
	{
		var ctrlObj = param.gmo.GetComponent<PvpMenuConditionButtonController>();
		// Every spawned button is added, including the ones hidden below, so SetRecruitTypeToggle
		// still reaches them.
		m_ListConditionButton.Add(ctrlObj);
		string strCondition = TextData.GetText("PvpMenu",180400+param.number);

		// RecruitType is set before the empty-text check, so hidden buttons also carry a value;
		// for example, number 2 reads text 180402 and gets RecruitType 3.
		ctrlObj.RecruitType = param.number+1;
		if( string.IsNullOrEmpty( strCondition ) )
		{
			//非表示にする.
			param.gmo.SetActive(false);
			ctrlObj.Toggle.startsActive = false;
			return;
		}

		param.gmo.SetActive(true);

		ctrlObj.SetData(param.number,
						strCondition,
						new Action<int>( OnClickSelectCondition ) );
		if( param.number == m_RecruitType )
		{
			ctrlObj.Toggle.startsActive = true;

		}
		else
		{
			ctrlObj.Toggle.startsActive = false;
		}

	}
	#endregion

}
