/*
 * Fills the level-up page of the result screen from the scene's before and after user level data.
 * It shows both levels, tints three info lines, and reveals the max-stamina and max-friend lines
 * only when those values grew. SetData must run before OnPressNextButton, because Init caches the
 * scene that the button handler uses. When tutorial 1090 is pending, a coroutine plays it and then
 * points an arrow at the page's button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// リザルト画面表示コントローラー
/// </summary>
public class ResultUserLevelUpController : AppWindowBase, IWindowController
{
    #region シリアライズ変数
    [System.Serializable]
	public struct LabelData
	{
        [DisplayName("NextPageButtonLabel")]
		public UILabel NextPageButton;		// 次ページへボタン
	};
	
	[SerializeField][DisplayName("前回のレベル")]
	private UILabel m_PreLevelLavel;			// 前回レベル

	[SerializeField][DisplayName("現在のレベル")]
	private UILabel m_LevelLavel;	// 現レベル

	[SerializeField][DisplayName("グリッド")]
	private UIGrid m_Grid;			// グリッド

	[SerializeField][DisplayName("最大弾薬")]
	private UILabel m_StaminaLavel;	// スタミナ

	[SerializeField][DisplayName("弾薬全回復")]
	private UILabel m_StaminaRecoverLavel;	// スタミナ回復
	
	[SerializeField][DisplayName("最大フレンド")]
	private UILabel m_FriendLavel;	// 最大フレンド数
	
	[DisplayName("Labels")]
	[SerializeField] private LabelData m_Labels;	// 各ラベル
	#endregion

	#region メンバ変数
	private ResultScene m_Result;					// リザルトシーン取得用
	private bool m_Initialized;
	#endregion

	#region 公開メソッド
    /// <summary>
    /// ラベル表示
    /// </summary>
	private void InitLabel()
	{
        m_Labels.NextPageButton.text = DrariLia.TextData.GetText("Result", 59301);
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	void Init()
	{
		// The scene is looked up only on the first call, but the label text is reset on every
		// call.
		if(m_Initialized == false)
		{
			m_Result = DrariLia.SceneBase.Instance as ResultScene;
		}
		
		m_Initialized = true;

        InitLabel();
	}
	
	/// <summary>
	/// データセット
	/// </summary>
	public void SetData()
	{
		// Init has to run first because every later line reads m_Result.
		Init();

		// メニュー制御を行う
		SettingMenu();
		
		// ユーザーレベルデータ取得
		LantaTec.UserLevelData beforeData = m_Result.CommonData.before_user_data;
		// Only the after data supplies the numbers shown; the before data is used only for the
		// level label and the two growth checks.
		LantaTec.UserLevelData afterData = m_Result.CommonData.after_user_data;
		
		// レベルラベルにデータ設定
		m_PreLevelLavel.SafeText(beforeData.level.ToString());
		m_LevelLavel.SafeText(afterData.level.ToString());
		
		// 最大スタミナ文字列作成
		string maxStr = CMNUtil.StrFormat(DrariLia.TextData.GetText("Result", 59020), new string[]{afterData.stamina_max.ToString()});
		
		// スタミナ回復文字列作成
		string recoverStr = DrariLia.TextData.GetText("Result", 59021);
		
		// 最大フレンド
		string friendMaxStr = CMNUtil.StrFormat(DrariLia.TextData.GetText("Result", 59022), new string[]{afterData.friend_max.ToString()});
		
		// ラベル色設定
		m_StaminaLavel.color = Color.white;
		// The base colors are set to white, and each text carries its own color code, wrapped in
		// the tags below.
		m_StaminaRecoverLavel.color = Color.white;
		m_FriendLavel.color = Color.white;
		
		// ラベルにセット
		m_StaminaLavel.SafeText("[414141FF]" + maxStr + "[-]");
		// Unlike the other two lines, the stamina recovery line is never hidden here.
		m_StaminaRecoverLavel.SafeText("[414141FF]" + recoverStr + "[-]");
		m_FriendLavel.SafeText("[414141FF]" + friendMaxStr + "[-]");
		
		// 最大スタミナが増えていたらアクティブにする
		m_StaminaLavel.gameObject.SafeActive(beforeData.stamina_max < afterData.stamina_max);
		
		// 最大フレンドが増えていたらアクティブにする
		m_FriendLavel.gameObject.SafeActive(beforeData.friend_max < afterData.friend_max);
		
		// グリッド再設定
		m_Grid.Reposition();
		
		// SE再生(レベルアップ)
		DrariLia.SoundData se_level_up = DrariLia.SoundManager.GetSoundData("achievement", DrariLia.SoundType.SE);
		if ( se_level_up != null )
		{
			// The sound plays only if the sound data is found; otherwise nothing plays and nothing
			// is reported.
			SoundPlayer.PlaySe(se_level_up.clip, se_level_up.volume, false, 128);
		}
		
		// レベルアップ時のチュートリアル表示
		if(AppUtil.IsNeedTutorial( 1090 )) StartCoroutine(PlayTutorial());
	}
    #endregion

    #region 公開メソッド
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
	/// 次ページボタン押下イベント
	/// </summary>
	public void OnPressNextButton()
	{
		// m_Result is null until SetData has run Init.
		m_Result.OpenNextMenu();
	}
	#endregion

	#region 非公開メソッド
	/// <summary>
	/// チュートリアル
	/// </summary>
	private IEnumerator PlayTutorial()
	{
		TutorialManager mng = TutorialManager.Load();
		// The arrow appears only after the tutorial coroutine finishes.
		yield return StartCoroutine( mng.Play("battle_second_result_3") );
		
		// 矢印表示(本来ならば共通ボタンを使用する)
		UIButton btn = GetComponentInChildren<UIButton>();
		if ( btn != null )
		{
		 	// The arrow points at the first UIButton found among this page's children; if there is
		 	// none, no arrow is shown.
		 	mng.DisplayClickArrow( btn.gameObject, TutorialTapArrow.EType.eLeft );
		}
	}
	#endregion
}
