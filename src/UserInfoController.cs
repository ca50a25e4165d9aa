/*
 * Runs the header panel: user name, level, both currencies, stamina with a recovery countdown, and
 * experience. SetData must be given non-null data first. Until then, and after it is given null,
 * almost every setter returns without doing anything. A CountDownTimer added on the first SetData
 * drives the countdown label through CountUpdate and adds stamina through CountEnd. Disable
 * records the time and the remaining count. Enable uses them to apply the recoveries that happened
 * while the panel was hidden, but only if it comes back in the same scene.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// ヘッダー情報表示
/// </summary>
public class UserInfoController : WindowBase, IWindowController
{
	[SerializeField]
	[DisplayName("ユーザ名")]
	UILabel				nameLabel;
	[SerializeField]
	[DisplayName("ユーザレベル")]
	DisplayObjectGroup	level;
	[SerializeField]
	[DisplayName("戦車魂")]
	DisplayObjectGroup	realMoney;
	[SerializeField]
	[DisplayName("軍資金")]
	DisplayObjectGroup	gameMoney;
	[SerializeField]
	[DisplayName("行動ポイント")]
	DisplayObjectGroup	ap;
	[SerializeField]
	[DisplayName("行動ポイント回復時間")]
	DisplayObjectGroup	recovery;
	[SerializeField]
	[DisplayName("経験値")]
	DisplayObjectGroup exp;

	/// <summary>
	/// Created and hooked up once in SetData.
	/// </summary>
	CountDownTimer		m_Timer;
	/// <summary>
	/// Unix seconds at the last Disable, or -1 when there is none pending.
	/// </summary>
	int					m_DesableTime = -1;
	/// <summary>
	/// The timer's remaining count when the panel was disabled.
	/// </summary>
	int					m_DesableCount = 0;
	bool				m_Restart;
	string				m_preSceneName = string.Empty;

	UserParamData	m_Param;
	public UserParamData UserParam{ get{ return m_Param; } } 

	/// <summary>
	/// このオブジェクトを有効化
	/// </summary>
	public void Enable()
	{
		this.gameObject.SafeActive( true );
		if( m_Param == null )
			{ return; }

		// Catch-up runs only after a Disable in the same scene, matched by scene name.
		if( m_Restart == true && m_preSceneName == SceneBase.Instance.name )
		{
			// 別の画面から復帰した時は時間の考慮が必要になる
			int diffNow		= (int)CMNUtil.getNowUnixTime() - m_DesableTime;
			// Example: interval 300, 100 left at disable, and 750 seconds away. One CountEnd runs,
			// then recCount = (750-100)/300 = 2 more. The new count is 300*3 - 650 = 250.
			if( diffNow >= m_DesableCount )
			{
				CountEnd();
				int recCount	= 0;
				if( m_Param.stamina_recover_interval > 0 )
				{
					recCount		= ( diffNow - m_DesableCount ) / m_Param.stamina_recover_interval;
				}
				for( int l_no=0; l_no<recCount; l_no++ )
				{ CountEnd(); }
				m_Timer.Reset();
				m_Timer.SetCount( m_Param.stamina_recover_interval * ( recCount + 1 ) - ( diffNow - m_DesableCount ), string.Empty );
			}
		}

		// The disable record is cleared on every enable, whether or not catch-up ran.
		m_DesableTime	= -1;
		m_DesableCount	= 0;
		m_Restart		= false;
		m_preSceneName	= string.Empty;
	}

	/// <summary>
	/// このオブジェクトを無効化
	/// </summary>
	public void Disable()
	{
		this.gameObject.SafeActive( false );
		if( m_Param == null )
			{ return; }

		m_Restart		= true;
		m_preSceneName	= SceneBase.Instance.name;
		m_DesableTime	= (int)CMNUtil.getNowUnixTime();
		// With no timer yet, the saved count stays 0.
		if( m_Timer != null )
		{ m_DesableCount	= m_Timer.GetCount(); }
	}
	
	/// <summary>
	/// データ登録
	/// </summary>
	public void SetData( UserParamData param )
	{
		// Null clears the data so later setters become no-ops; the timer and its handlers stay in
		// place.
		if( param == null )
		{
			m_Param		= null;
			return;
		}

		m_Param		= param;
		// Creating the timer only once keeps CountUpdate and CountEnd from being subscribed twice.
		if( m_Timer == null )
		{
			m_Timer = this.gameObject.AddComponent<CountDownTimer>();
			m_Timer.m_CountEvent	+= CountUpdate;
			m_Timer.m_EndEvent		+= CountEnd;
		}

		// ユーザ名設定
		SetUserName( m_Param.name );
		// ユーザレベル設定
		SetUserLevel( m_Param.level );

		// 体力設定
		if( m_Param.stamina >= m_Param.stamina_max )
		{ m_Param.stamina_recover_next = m_Param.stamina_recover_interval; }
		// At full stamina the next recovery is reset to a whole interval, and the timer is started
		// only when stamina is below the maximum.
		SetStamina( m_Param.stamina, m_Param.stamina_max );
		if( m_Param.stamina < m_Param.stamina_max )
		{ m_Timer.SetCount( m_Param.NextRecoverTime, string.Empty ); }

		// 資金設定
		SetMoney( param.game_money );

		// 経験値設定
		SetUserExp( m_Param.exp, m_Param.exp_from, m_Param.exp_to );

		// 戦車魂設定
		SetPanzerSoul( m_Param.real_money );
	}

	/// <summary>
	/// 軍資金を設定
	/// </summary>
	public void SetMoney( int _value )
	{
		if( m_Param == null ) { return; }

		m_Param.game_money	= _value;
		// Only the display is capped at 999999999; the stored value keeps the real amount.
		string moneyText	= (_value < 999999999) ? m_Param.game_money.ToString() : 999999999.ToString();
		gameMoney.m_LabelValue.text	= moneyText;
	}

	/// <summary>
	/// 軍資金を消費
	/// </summary>
	public void UseMoney( int _value, bool play_se = false )
	{
		if( m_Param == null ) { return; }
		// The result is passed on as computed, with no floor at zero.
		SetMoney( m_Param.game_money - _value );
		if( play_se )
		{ SEPlayer.PlayOneShot("gamemoney_consume", 1.0f, 1.0f ); }
	}

	/// <summary>
	/// 軍資金を加算
	/// </summary>
	public void AddMoney( int _value )
	{
		if( m_Param == null ) { return; }

		SetMoney( m_Param.game_money + _value );
	}

	/// <summary>
	/// 戦車魂を設定
	/// </summary>
	public void SetPanzerSoul( int _value, string se_name = "" )
	{
		if( m_Param == null ) { return; }

		m_Param.real_money		= _value;
		// The displayed value is capped at 9999999, and the stored value is not.
		string moneyText	= (_value < 9999999) ? m_Param.real_money.ToString() : 9999999.ToString();
		realMoney.m_LabelValue.text	= moneyText;
		if( string.IsNullOrEmpty(se_name) == false )
		{ SEPlayer.PlayOneShot( se_name, 1.0f, 1.0f ); }
	}

	/// <summary>
	/// 戦車魂を消費
	/// </summary>
	public void UsePanzerSoul( int _value, bool play_se = false )
	{
		if( m_Param == null ) { return; }
		SetPanzerSoul( m_Param.real_money - _value );
		if( play_se )
		{ SEPlayer.PlayOneShot("panzersoul_consume", 1.0f, 1.0f ); }
	}

	/// <summary>
	/// 戦車魂を加算
	/// </summary>
	public void AddPanzerSoul( int _value )
	{
		if( m_Param == null ) { return; }

		SetPanzerSoul( m_Param.real_money + _value );
	}



	/// <summary>
	/// ユーザ名設定
	/// </summary>
	public void SetUserName( string _name )
	{
		if( m_Param == null ) { return; }

		m_Param.name	= _name;
		nameLabel.text	= _name;
	}

	/// <summary>
	/// ユーザレベルを設定
	/// </summary>
	public void SetUserLevel( int _value )
	{
		if( m_Param == null ) { return; }

		m_Param.level	= _value;
		level.m_LabelValue.text = m_Param.level.ToString();
	}

	/// <summary>
	/// スタミナを設定
	/// </summary>
	public void SetStamina( int _value, int _max )
	{
		// The title is set even when there is no data.
		ap.Title	= TextData.GetText( "Mypage", 30210 );
		if( m_Param == null ) { return; }

		// 活動ポイント設定
		m_Param.stamina		= _value;
		m_Param.stamina_max	= _max;
		ap.m_Slider.foregroundWidget.gameObject.SetActive( true );
		ap.SetMaxValue( m_Param.stamina_max, m_Param.stamina );
		// The bar's foreground is hidden when stamina is 0 or less.
		ap.m_Slider.foregroundWidget.gameObject.SetActive( (m_Param.stamina > 0) );
		// The countdown text is shown only while stamina is below the maximum.
		if( m_Param.stamina >= m_Param.stamina_max  )
		{ recovery.m_LabelValue.text	= string.Empty; }
		else
		{ recovery.m_LabelValue.text	= m_Timer.GetCountString("mm:ss"); }
	}

	/// <summary>
	/// スタミナを設定
	/// </summary>
	public void SetStamina( int _value )
	{
		if( m_Param == null ) { return; }
		SetStamina( _value, m_Param.stamina_max );
	}

	/// <summary>
	/// スタミナを消費
	/// </summary>
	public void UseStamina( int _value )
	{
		if( m_Param == null ) { return; }
		// The value is not clamped here; SetStamina stores whatever results.
		SetStamina( m_Param.stamina - _value, m_Param.stamina_max );
	}

	/// <summary>
	/// スタミナを補充
	/// </summary>
	public void AddStamina( int _value )
	{
		if( m_Param == null ) { return; }
		SetStamina( m_Param.stamina + _value, m_Param.stamina_max );
	}

	/// <summary>
	/// ユーザ経験値を設定
	/// </summary>
	public void SetUserExp( int _now, int _from, int _to )
	{
		exp.Title	= TextData.GetText( "Mypage", 30201 );
		// This max-level branch works without m_Param and leaves the stored experience unchanged.
		if( _to <= 0 )
		{
			// 最大値に達してる時
			string tTitle	= TextData.GetText( "Mypage", 30203 );
			exp.m_Slider.foregroundWidget.gameObject.SetActive( true );
			exp.SetMaxValue( 1, 1 );
			exp.m_LabelValue.text = tTitle;
		}
		else
		{
			// 次レベルまで
			string tTitle	= TextData.GetText( "Mypage", 30202 );

			if( m_Param == null ) { return; }
			m_Param.exp_from		= _from;
			m_Param.exp				= _now;
			// Example: now 150, from 100, to 199. That gives exp_to 200, a bar of 50 out of 100,
			// and 50 shown as remaining.
			m_Param.exp_to			= _to + 1;
			exp.m_Slider.foregroundWidget.gameObject.SetActive( true );
			exp.SetMaxValue( m_Param.exp_to - m_Param.exp_from, m_Param.exp - m_Param.exp_from );
			exp.m_LabelValue.text	= CMNUtil.StrFormat( tTitle, new string[]{ (m_Param.exp_to - m_Param.exp).ToString() } );
			// The foreground is hidden when no experience has been gained within the current
			// level.
			exp.m_Slider.foregroundWidget.gameObject.SetActive( m_Param.exp != m_Param.exp_from );

			CMNDebug.Log( "UserExp: " + ( m_Param.exp - m_Param.exp_from ).ToString() 
						+ " / " + ( m_Param.exp_to - m_Param.exp_from ).ToString() 
						+ "(" + (int)((float)( m_Param.exp - m_Param.exp_from ) / (float)( m_Param.exp_to - m_Param.exp_from ) * 100.0f ) 
						+ "%)" );
		}
	}

	/// <summary>
	/// ユーザ経験値を設定
	/// </summary>
	public void SetUserExp( int _value )
	{
		if( m_Param == null ) { return; }
		// exp_to already holds the +1 from the earlier call, so it is taken off before passing it
		// back.
		SetUserExp( _value, m_Param.exp_from, m_Param.exp_to - 1 );
	}

	/// <summary>
	/// ユーザ経験値を加算
	/// </summary>
	public void AddUserExp( int _value )
	{
		if( m_Param == null ) { return; }
		SetUserExp( m_Param.exp + _value );
	}


	//------------------------------------------------
	// Update
	//------------------------------------------------
	/// <summary>
	/// カウントダウン終了
	/// </summary>
	void CountEnd()
	{
		if( m_Param == null ) { return; }

		// Adds one recovery step and clamps at the maximum. Below the maximum it restamps
		// data_get_time and restarts the timer from NextRecoverTime.
		m_Param.stamina					+= m_Param.stamina_recover_value;
		m_Param.stamina_recover_next	= m_Param.stamina_recover_interval;

		if( m_Param.stamina >= m_Param.stamina_max )
		{
			m_Param.stamina		= m_Param.stamina_max;
			recovery.m_LabelValue.text	= string.Empty;
		}
		else
		{
			m_Param.data_get_time	= (int)CMNUtil.getNowUnixTime();
			m_Timer.SetCount( m_Param.NextRecoverTime, string.Empty );
			recovery.m_LabelValue.text	= m_Timer.GetCountString("mm:ss");
		}
		ap.m_Slider.foregroundWidget.gameObject.SetActive( true );
		ap.SetMaxValue( m_Param.stamina_max, m_Param.stamina );
	}

	/// <summary>
	/// カウントダウン中
	/// </summary>
	void CountUpdate()
	{
		if( m_Param == null ) { return; }

		// Reaching the maximum while counting clamps stamina and stops the timer; the label is
		// refreshed on every tick.
		if( m_Param.stamina >= m_Param.stamina_max )
		{
			m_Param.stamina				= m_Param.stamina_max;
			m_Timer.Reset();
		}
		recovery.m_LabelValue.text	= m_Timer.GetCountString("mm:ss");
	}

}
