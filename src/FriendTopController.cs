/*
 * Runs the friend top window: SetData sets the title labels, calls SettingMenu, shows the friend
 * code and toggles the two NEW markers. Each button handler asks the current scene, cast to
 * AppScene, to open another friend menu through OpenMenuAnimWait, passing the FriendScene.EMenu
 * value as an int. Enable and Disable only toggle the game object.
 */
using DrariLia;
using UnityEngine;
using LantaTec;


/// <summary>
/// フレンド画面　トップ制御
/// </summary>
public class FriendTopController : AppWindowBase, IWindowController
{
	#region Menber

	[DisplayName("フレンドコード")]
	[SerializeField]
	private UILabel m_uiFriendCode;

	[SerializeField][DisplayName("フレンドNEW")]
	private GameObject	m_objFriendNew;

	[SerializeField][DisplayName("申請NEW")]
	private GameObject	m_objRequestNew;

	[SerializeField][DisplayName("FriendCodeTitle")]
	private UILabel FriendCodeTitleLabel;
	#endregion Menber

	#region Function

	void InitLabels()
	{
		FriendCodeTitleLabel.text = TextData.GetText("Zalvanor", 900071);
	}

	//--------------------------------------------------------------------------
	/**
	 *	@brief	有効化.
	 */
	public void Enable()
	{
		gameObject.SetActive( true );
	}

	//--------------------------------------------------------------------------
	/**
	 *	@brief	無効化.
	 */
	public void Disable()
	{
		gameObject.SetActive( false );
	}

	public void	SetData( string friendCode, bool friendNew, bool requestNew )
	{
		InitLabels();
		// The menu title is set before SettingMenu is called.
		m_MenuData.text		= TextData.GetText( "Friend", 130010 );
		SettingMenu();

		m_uiFriendCode.SafeText(friendCode);
		// Each marker is shown only while its flag is true, e.g. friendNew false hides
		// m_objFriendNew.
		m_objFriendNew.SetActive( friendNew );
		m_objRequestNew.SetActive( requestNew );
	}

	/// <summary>
	/// リストを開く
	/// </summary>
	public void	OnClickButton_FriendList()
	{
		AppScene scene	= DrariLia.SceneBase.Instance as AppScene;
		// Passes 1 (eFriendList), which FriendScene.OpenMenu answers by fetching the friend list
		// before showing it.
		scene.OpenMenuAnimWait( (int)FriendScene.EMenu.eFriendList );
	}

	/// <summary>
	/// 検索を開く
	/// </summary>
	public void	OnClickButton_FriendSearch()
	{
		AppScene scene	= DrariLia.SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait( (int)FriendScene.EMenu.eFriendSearch );
	}

	/// <summary>
	/// 申請リストを開く
	/// </summary>
	public void	OnClickButton_FriendOfferList()
	{
		AppScene scene	= DrariLia.SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait( (int)FriendScene.EMenu.eFriendOfferList );
	}


	#endregion Function
}
