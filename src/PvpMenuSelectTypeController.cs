/*
 * Drives the top PvP type menu. SetData sets the log button label and the title, runs SettingMenu,
 * and plays tutorial 61 when it is still needed. Each button then opens the national battle,
 * personal battle or rival log menu.
 */
using UnityEngine;
using DrariLia;

public class PvpMenuSelectTypeController : AppWindowBase, IWindowController {

	#region 変数
	[DisplayName( "ButtonLog" )][SerializeField]
	private UILabel ButtonLog = null;

	#endregion

	void InitLabels()
	{
		// The log button text comes from the Zalvanor text table rather than PvpMenu.
		ButtonLog.text = TextData.GetText("Zalvanor",900091);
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

	public void SetData()
	{
		InitLabels();
		m_MenuData.text = TextData.GetText("PvpMenu",180100);
		SettingMenu();

		//メニューのみチュートリアル.
		if( AppUtil.IsNeedTutorial( 61 ) )
		{
			PlayTutorial( 61, "pvp_training" );
		}

	}

	#endregion

	#region UIボタンリアクション
	public void OnClickButton_Natonal()
	{
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait( ( int )PvpMenuScene.EMenu.eNationalBattle ,true , true );
	}

	public void OnClickButton_Personal(){
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait( ( int )PvpMenuScene.EMenu.ePersonalBattle ,true , true );
	}

	public void OnClickButton_Log(){
		AppScene scene = DrariLia.SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait( ( int )PvpMenuScene.EMenu.eRivalLog ,true , true );
	}
	#endregion
}
