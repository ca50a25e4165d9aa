/// <summary>
/// 結果:ミッション報酬ウィンドウ
/// </summary>
using UnityEngine;
using DrariLia;
using LantaTec;

public class ResultMissionRewardController : AppWindowBase , IWindowController
{
	//
	[SerializeField , DisplayName("アイテムアイコン")] private RewardIcon	m_Rewaord;
	[SerializeField , DisplayName("アイテム名表示用ラベル")]	private UILabel	m_ItemNameLabel;
	[SerializeField , DisplayName("獲得数名表示用ラベル")]	private UILabel	m_ItemNumLabel;
	[SerializeField , DisplayName("次のミッション名表示用ラベル")]private UILabel	m_NextMissionLabel;

	//
	// ==========================================================
	//

	// リザルトクラス
	private ResultScene m_Result;
	/// <summary>
	/// Guards only the lookup of m_Result; the labels are refreshed on every SetData.
	/// </summary>
	private bool		m_Initialized = false;

	[System.Serializable]
	public struct LabelData
	{
		[DisplayName("TitleLabel")] public UILabel Title;
		[DisplayName("NextPageButtonLabel")] public UILabel NextPageButton;
	}

	[SerializeField, DisplayName("Labels")]
	private LabelData	m_Labels;

	/// <summary>
	/// ラベルの初期化
	/// </summary>
	private void InitLabel()
	{
		// Runs on every SetData through Init.
		m_Labels.Title.text = TextData.GetText( "Zalvanor" ,900046);

		m_Labels.NextPageButton.text = TextData.GetText( "Result" ,59301);
	}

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

		InitLabel();
	}

	/// <summary>
	/// データを設定する処理
	/// </summary>
	public void SetData() 
	{

		// Must come first because every later step reads m_Result.
		Init();

		// メニュー設定
		SettingMenu();		
	
		// アイテム
		if( m_Result.SingleData.mission != null &&
			m_Result.SingleData.mission.reward != null )
		{
			//
			m_Rewaord.SetData( m_Result.SingleData.mission.reward );
		
			// With a reward, the icon, name and count are filled in. A mission without a reward
			// only logs a warning and leaves these labels as they were, and with no mission
			// nothing is touched.
			m_ItemNameLabel.text = m_Result.SingleData.mission.reward.name;
			m_ItemNumLabel.text = m_Result.SingleData.mission.reward.num.ToString();		
		}
		else if( m_Result.SingleData.mission != null)
		{
			string stagename = m_Result.SingleData.stage.stage_name;
			string stageid = m_Result.SingleData.stage.stage_id.ToString();
			string missonname = m_Result.SingleData.mission.name;
		
			// The warning names the stage, its ID and the mission to help locate the missing
			// reward.
			CMNDebug.LogWarning("ミッション報酬が見つかりません。(" + stagename + "(stage_id:" + stageid + ")/" + missonname + ")" );
		}

		// 次のミッション
		string _next_name = string.Empty;
		// The label is cleared unless a next mission name exists, so stale text from an earlier
		// result never remains.
		if(m_Result.SingleData.mission != null && !string.IsNullOrEmpty(m_Result.SingleData.mission.next_name))
		{
			// 次のミッション : __1__
			_next_name = CMNUtil.StrFormat( (TextData.GetText( "Result" ,59011)) , m_Result.SingleData.mission.next_name);
		}
		m_NextMissionLabel.text = _next_name;
		
		//
		SoundData sound = SoundManager.GetSoundData("achievement", SoundType.SE );
		// The sound effect plays on each SetData, but only when sound data is found.
		if( sound != null )
		{
			SoundPlayer.PlaySe( sound.clip , sound.volume );
		}

	}
	
	/// <summary>
	/// 有効にする処理
	/// </summary>
	public void Enable()
	{
		base.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// 無効にする処理
	/// </summary>
	public void Disable()
	{
		base.gameObject.SetActive(false);
	}


	/// <summary>
	/// 次へボタンを押したときの処理
	/// </summary>
	public void OnPressNextButton()
	{
		// m_Result comes from Init, so SetData must have run first.
		m_Result.OpenNextMenu();
	}
	
	/// <summary>
	/// RewardIcon
	/// </summary>	
	public void CreateRewardIcon(LinkPrefab.SendParam param)
	{	
		//RewardIcon
		m_Rewaord = param.gmo.GetComponent<RewardIcon>();
	}
}
