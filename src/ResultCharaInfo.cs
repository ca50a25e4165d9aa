/// <summary>
/// リザルトキャラ経験値表示クラス
/// </summary>
using UnityEngine;
using LantaTec;

public class ResultCharaInfo : DrariLia.CMNBehaviour
{
	[SerializeField,DisplayName("キャラテクスチャ"),BeginGroup("設定")] private	UITexture	m_CharaTex;
	[SerializeField,DisplayName("生徒名ラベル")] private	UILabel		m_NameLael;
	[SerializeField,DisplayName("座席名ラベル")] private	UILabel		m_SeatLael;
	[SerializeField,DisplayName("経験値ゲージ")] private	ExpGauge	m_ExpGauge;
	[SerializeField,DisplayName("ステータス背景"),EndGroup] private	GameObject	m_StatusBGObj;	//< ステータス背景画像 ※新規作成で消す場合は、Disableにしない(Resetの時に使用するため)
	//
	[SerializeField,DisplayName("オブジェクト"),BeginGroup("レベルアップ")] private	GameObject	m_LevelUpObj;		// レベルアップ時のオブジェクト
	[SerializeField,DisplayName("前のレベルラベル")] private UILabel		m_PreLevelLabel;	// レベルアップ時のラベル(変更前)
	[SerializeField,DisplayName("今のレベルラベル")] private UILabel		m_NowLevelLabel;	// レベルアップ時のラベル(変更後)
	[SerializeField,DisplayName("レベルアップアイコン"),EndGroup] private	GameObject	m_LevelUpIcon;	// レベルアップマークのオブジェクト

	//
	[SerializeField,DisplayName("レベルアップ時オブジェクト"), BeginGroup("変化なし")] private	GameObject	m_DefaultObj;	// 変化が無かった時のオブジェクト
	[SerializeField,DisplayName("今のレベルラベル"),EndGroup] private UILabel		m_DefaultLevelLabel;//< 既存窓のみにする場合のラベル

	/// <summary>
	/// Captured once in Awake from the editor-assigned texture, then put back before each character
	/// load and on Reset.
	/// </summary>
	private Texture m_DefaultTexture;							//< 初期化時に持っていたテクスチャー

	/// <summary>
	/// Stored even when the character is invalid, so Reset checks data for null before unloading.
	/// </summary>
	private TeamCharaData	m_CharaData;	//< 保存しているデータ


	//
	// ==========================================================
	//


	void Awake()
	{
		// The null check keeps a texture captured earlier from being overwritten on a repeated
		// Awake.
		if( m_CharaTex != null && m_DefaultTexture == null )
		{
			m_DefaultTexture = m_CharaTex.mainTexture;
		}
	}

	/// <summary>
	/// 表示を初期状態に戻す処理
	/// </summary>
	public void Reset()
	{
		// The default texture is put back before the loaded character texture is unloaded.
		m_CharaTex.mainTexture = m_DefaultTexture;
		
		if(m_CharaData!=null && m_CharaData.data != null)
		{
			// Built with the same eFull type that SetData loads, so the path matches the texture
			// that was loaded there.
			string _path_chara = AppUtil.GetPathCharaTexture( m_CharaData.data.resource ,LantaTec.ECharaTextureType.eFull ,m_CharaData.data.resource_type );
			CMNResources.UnloadPath( _path_chara ,true);
		}
	}

	/// <summary>
	/// リザルトデータをセットする処理
	/// </summary>
	public void SetData( TeamCharaData _beforeChara, TeamCharaData _afterChara, SeatData[] _crew )
	{
		m_CharaData	= _afterChara;
		//
		bool _isValidChara = (_afterChara.data != null && _afterChara.data.character_id > 0);
		m_CharaTex.gameObject.SetActive( _isValidChara );
		m_NameLael.gameObject.SetActive( _isValidChara );
		m_SeatLael.gameObject.SetActive( _isValidChara );
		// Both the level-up object and the default object are enabled here, and the branch below
		// hides whichever one does not apply.
		m_LevelUpObj.SetActive( _isValidChara );
		m_DefaultObj.SetActive( _isValidChara );
		m_LevelUpIcon.SetActive( _isValidChara );
		m_ExpGauge.gameObject.SetActive( _isValidChara );
		if( m_StatusBGObj != null )
		{
			m_StatusBGObj.SetActive( _isValidChara );
		}
		//
		if( !_isValidChara ) { return; }

		//
		m_CharaTex.mainTexture = m_DefaultTexture;
		AppUtil.ChangeCharaTexture( m_CharaTex, _afterChara.data, LantaTec.ECharaTextureType.eFull);

		m_NameLael.text	= _afterChara.data.name;
		//
		SeatData _seatinfo = System.Array.Find( _crew, x => x.position_no == _afterChara.seat_type );
		// Array.Find returns null when no crew seat has this position_no, and an empty name is
		// then passed instead. It throws ArgumentNullException if _crew itself is null.
		AppUtil.SetPanzerPositionName( m_SeatLael, (ESeatType)_afterChara.seat_type, _seatinfo != null? _seatinfo.position_name : string.Empty);

		//
		int _exp		= _beforeChara.data.exp;
		// Gained experience is the after value minus the before value; for example, 170 − 120
		// gives 50.
		int _get_exp	= _afterChara.data.exp - _beforeChara.data.exp;
		
		int _levelup_from	= _afterChara.data.exp_from;
		int _levelup_to		= _afterChara.data.exp_to;
		// Level-up is detected by comparing level fields, not experience totals.
		bool _is_levelup	= _beforeChara.data.level < _afterChara.data.level;	// レベルアップしているかどうか設定
		// Counts as maximum only when a positive level cap exists.
		bool _is_max		= (_afterChara.data.IsLevelMax && _afterChara.data.LevelMax > 0);

		// EXPゲージ設定
		m_ExpGauge.SetData( _exp, _get_exp, _levelup_from, _levelup_to, _is_levelup,_is_max );

		// On level-up, the before and after levels are shown and the default box is hidden.
		// Otherwise only the current level is shown, and the level-up object and icon are hidden.
		if(_is_levelup)
		{
			// level -
			m_PreLevelLabel.SafeText( _beforeChara.data.Level.ToString() );
			m_NowLevelLabel.SafeText( _afterChara.data.Level.ToString() );
			m_DefaultObj.SetActive( false );
			m_LevelUpIcon.SetActive( true );
		}
		else
		{
			// level -
			m_DefaultLevelLabel.SafeText( _afterChara.data.Level.ToString() );
			m_LevelUpObj.SetActive( false );
			m_LevelUpIcon.SetActive( false );
		}
	}

}
