/// <summary>
/// 結果:フレンド申請
/// </summary>
using UnityEngine;
using System.Collections;

using DrariLia;
using LantaTec;

public class ResultWinFriendController : AppWindowBase , IWindowController
{
	[SerializeField,DisplayName("タイトルラベル")] private UILabel	m_TitleLabel;
	//
	[SerializeField,DisplayName("獲得フレンドポイントオブジェ")] private GameObject	m_FriendPointObj;
	[SerializeField,DisplayName("獲得フレンドポイントラベルA")] private UILabel		m_FriendPointTextLavel_A;
	[SerializeField,DisplayName("獲得フレンドポイントラベルB")] private UILabel		m_FriendPointTextLavel_B;
	[SerializeField,DisplayName("獲得フレンドポイント値")] private UILabel		m_FriendPointValLavel;
	//
	[SerializeField,DisplayName("フレンドのランクラベル")] private UILabel		m_FriendRankLavel;
	[SerializeField,DisplayName("フレンドのレベルラベル")] private UILabel		m_FriendLevelLavel;
	[SerializeField,DisplayName("フレンド名のラベル")] private UILabel		m_FriendNameLavel;
	[SerializeField,DisplayName("戦車名のラベル")] private UILabel		m_PanzerNameLavel;
	//
	[SerializeField,DisplayName("注意ラベル")] private UILabel		m_MessageLavel;
	//
	[SerializeField,DisplayName("生徒テクスチャ")] private UITexture	m_CharaTex;
	[SerializeField,DisplayName("戦車テクスチャ")] private UITexture	m_PanzerTex;
	//
	[SerializeField,DisplayName("次ボタンラベル")] private UILabel		m_NextButtonLabel;
	[SerializeField,DisplayName("申請ボタンラベル")] private UILabel	m_OkButtonLabel;
	//
	[SerializeField,DisplayName("申請ボタン")] private UIButton		m_OkButton;

	//
	// ==========================================================
	//


	// リザルトクラス
	private ResultScene m_Result;
	/// <summary>
	/// Guards only the scene lookup.
	/// </summary>
	private bool		m_Initialized = false;
	//
	private AppDialog	m_Dialog = null;

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Init() 
	{
		if( !m_Initialized )
		{
			// リザルトクラス
			m_Result = SceneBase.Instance as ResultScene ;
		}
		
		m_Initialized = true;
	}

	/// <summary>
	/// データ設定処理
	/// </summary>
	public void SetData() 
	{
		// Must run before anything reads m_Result.
		Init();
		
		// メニュー設定
		SettingMenu();


		string _TextTitle = TextData.GetText( "Result" ,59060);
		string _TextLevel = TextData.GetText( "Result" ,59063);
		string _TextBtn	  = TextData.GetText( "Result" ,59064);
		string _TextNext  = TextData.GetText( "Result" ,59065);
		//
		LantaTec.FriendProfileInfoData _friendInfo = m_Result.CommonData.friend_data;
		// Each label uses SafeText, so an unassigned label is skipped instead of throwing.
		m_TitleLabel.SafeText(_TextTitle);
		m_FriendNameLavel.SafeText( _friendInfo.name );
		m_PanzerNameLavel.SafeText( _friendInfo.short_name_model );
		m_FriendLevelLavel.SafeText( CMNUtil.StrFormat(_TextLevel, _friendInfo.level.ToString() ));
		m_FriendRankLavel.SafeText( _friendInfo.TeamRank );

		// Cleared first, so a non-friend with a nonzero user_id ends up with no message.
		m_MessageLavel.SafeText(string.Empty);
		// An existing friend or a user_id of 0 gets an explanatory message, and the request button
		// is enabled only when the user is neither already a friend nor 0.
		if(_friendInfo.is_friend)
		{
			//　※__1__ はフレンドに登録されました。
			m_MessageLavel.SafeText( CMNUtil.StrFormat( TextData.GetText( "Result" ,59067), _friendInfo.name) );
		}
		else if(_friendInfo.user_id == 0)
		{
			// ※_1__ はフレンドに登録できません。
			m_MessageLavel.SafeText( CMNUtil.StrFormat( TextData.GetText( "Result" ,59068), _friendInfo.name) );
		}
		//
		m_OkButton.SetEnableAll( !_friendInfo.is_friend && _friendInfo.user_id != 0 );


		// Only Quest_Single shows friend points and keeps the next text loaded above. Each other
		// room type hides the points and picks its own next-button text.
		if( m_Result.m_SceneParam.resultType == Battle.RoomType.Quest_Single )
		{
			// 獲得 : _0__
			// フレンド : _1__
			m_FriendPointObj.SafeActive( true );
			m_FriendPointTextLavel_A.SafeText(TextData.GetText( "Result" ,59061));
			m_FriendPointTextLavel_B.SafeText(TextData.GetText( "Result" ,59062));
			m_FriendPointValLavel.SafeText(m_Result.CommonData.friend_point.ToString());
		}
		else if( m_Result.m_SceneParam.resultType == Battle.RoomType.PvP_Shadow )
		{
			// ダミーデータフレンド募集シーンへ ※
			m_FriendPointObj.SafeActive( false );
			_TextNext = TextData.GetText( "Result" ,59300);
		}
		else if( m_Result.m_SceneParam.resultType == Battle.RoomType.PvP_Rating || 
				 m_Result.m_SceneParam.resultType == Battle.RoomType.PvP_Dummy )
		{
			// ランキング一覧へ ※
			m_FriendPointObj.SafeActive( false );
			_TextNext = TextData.GetText( "Result" ,59302);
		}
		else
		{
			// 次へ
			m_FriendPointObj.SafeActive( false );
			_TextNext = TextData.GetText( "Result" ,59066);
		}

		//
		m_NextButtonLabel.SafeText(_TextNext);
		m_OkButtonLabel.SafeText(_TextBtn);

		// The character and tank textures come from the friend's leader and model resources.
		AppUtil.ChangeCharaTexture(m_CharaTex, _friendInfo.leader_resource, LantaTec.ECharaTextureType.eFIconL, _friendInfo.leader_resource_type);
		AppUtil.ChangePanzerTexture(m_PanzerTex, _friendInfo.model_resource, LantaTec.EPanzerTextureType.eFullLD);
	}
	
	public void Enable()
	{
		base.gameObject.SetActive(true);
	}
	
	public void Disable()
	{
		base.gameObject.SetActive(false);
	}


	public void OnPressNextButton()
    {
		// Moves straight on without sending a request.
		m_Result.OpenNextMenu();        
	}

	public void OnPressSendButton()
	{
		// The user ID and name are read when the button is pressed, not when SetData ran.
		StartCoroutine( yieldRequestFriendRequest(m_Result.CommonData.friend_data.user_id,m_Result.CommonData.friend_data.name) );
	}
	private IEnumerator yieldRequestFriendRequest(int _user_id,string friendName)
	{
		// Input stays locked from here until the unlock at the end. The unlock runs whether or not
		// the scene cast or the request succeeds.
		m_Result.LockInput();
		ResultScene _scene =SceneBase.Instance as ResultScene;
		if(_scene != null)
		{
			_scene.RequestFriendSendRequest( _user_id, friendName );
			// Suspends until the scene's request finishes.
			yield return StartCoroutine(_scene.RequestWait()); 	// 通信まち
			// Only a successful response opens the confirmation dialog. On failure, input is
			// unlocked and the window stays open.
			if( _scene.m_SceneParam.m_Response != null && _scene.m_SceneParam.m_Response.isSuccess )
			{
				// 申請しました。→ __1__にフレンド申請を送信しました。
				OpenDialog( TextData.GetText( "Friend" ,130320) ,
							CMNUtil.StrFormat( TextData.GetText( "Friend" ,130330), friendName),
							TextData.GetText( "System" ,10101), this.FriendRequestFucn);
			}
		}
		m_Result.UnLockInput();
	}
	private AppDialog OpenDialog( string title, string mess, string button, System.Action<int> func = null)
	{
		// The dialog is created lazily once and reused, and later calls only refresh its text and
		// callback.
		if( m_Dialog == null )
		{
			// When there is no UI camera, the parent passed is null.
			var ui_cam =  SceneBase.Instance.UICamera();
			m_Dialog = AppDialog.CreateDialog( 
				AppDialog.EDialogSize.eM,
				AppDialog.EDialogType.eOk,
				"DialogWindowYesNo" ,
				ui_cam != null ? ui_cam.transform.Find("Panel") : null );
		}
		
		
		m_Dialog.SetData( title, mess , null );
		m_Dialog.SetButtonText(button, null );
		// The callback is replaced on every open, so only the latest handler runs.
		m_Dialog.ButtonFunction = func;
		m_Dialog.Open();
		
		return m_Dialog;
	}
	private void FriendRequestFucn(int _result )
	{
		// The button result is ignored, and closing the dialog always advances to the next menu.
		m_Result.OpenNextMenu();
	}
}
