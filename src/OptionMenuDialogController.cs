/*
 * Option dialog with three volume sliders and one toggle whose meaning depends on whether it was
 * opened in battle or from the app menu. SetData loads the saved user data once, fills the sliders
 * and the toggle, and disables the OK button until something changes. While the window is neither
 * opening nor closing, Update applies the slider values to SoundPlayer every frame as a live
 * preview. The close button restores the saved volumes, while OK writes the values back and saves
 * them.
 */
using UnityEngine;
using DrariLia;

public class OptionMenuDialogController : DrariLia.WindowBase , LantaTec.IWindowController {
	
	public enum eOptionType{
		eBattle,
		eAppMenu
	}


	[System.Serializable]
	public class OptionSliderGroup
	{		
		[SerializeField, DisplayName("テキスト")]
		UILabel m_label;
		[SerializeField, DisplayName("スライダー")]
		UISlider m_slider;
		bool m_Initialized = false;
		System.Action m_ChangeFunc = null;

		public float value
		{
			get{
				if(m_slider==null){ return 0.0f; }
				return m_slider.value;
			}
		}

		public void SetText(string _text){
			if(m_label!=null){
				m_label.text = _text;
			}
		}

		/// <summary>
		/// Maps _value into the slider's 0–1 range; for example, min 0, max 10 and value 5 gives
		/// 0.5. A range with max &lt;= min returns before the division and leaves the slider and
		/// the callback unchanged.
		/// </summary>
		public void SetValue(float _min,float _max,float _value,System.Action _action){
			if(_max<=_min){ return; }
			if(m_slider==null){ return; }
			
			m_slider.value = (_value-_min) / (_max-_min);
			EventDelegate.Set(m_slider.onChange,onChange);
			m_ChangeFunc = _action;
		}

		/// <summary>
		/// The first onChange this group ever receives is swallowed, and the flag is never reset,
		/// so only later changes reach m_ChangeFunc.
		/// </summary>
		public void onChange(){
			if(m_Initialized==false){
				m_Initialized = true;
				return;
			}
			if(m_ChangeFunc != null)
				m_ChangeFunc();
		}

		/// <summary>
		/// The controller calls this during the open and close animations to keep the slider drawn
		/// correctly.
		/// </summary>
		public void Update(){
			if(m_slider!=null){
				m_slider.ForceUpdate();
			}
		}
	}


	[System.Serializable]
	public class OptionToggleGroup
	{
		
		[SerializeField, DisplayName("テキスト")]
		UILabel m_label;
		[SerializeField, DisplayName("ボタン")]
		UIButton m_button;
		[SerializeField, DisplayName("トグル")]
		UIToggle m_Toggle;
		
		public bool value
		{
			get{ return m_Toggle.value; }
		}

		public void SetText(string _text){
			if(m_label!=null){
				m_label.text = _text;
			}
		}

		public void SetValue(bool _value){
			m_Toggle.value = _value;
		}

		public void SetEnable(bool _enable){
			m_button.isEnabled = _enable;
		}
	}





	// Title
	[SerializeField, DisplayName("タイトル")]
	private UILabel						m_Title;

	// 音量スライダー
	[SerializeField, DisplayName("BGM")]
	private OptionSliderGroup			m_BGM;
	[SerializeField, DisplayName("SE")]
	private OptionSliderGroup			m_SE;
	[SerializeField, DisplayName("CV")]
	private OptionSliderGroup			m_CV;

	[SerializeField, DisplayName("トグル")]
	private OptionToggleGroup			m_Toggle;

	// Button
	[SerializeField, DisplayName("ボタンテキスト")]
	private UILabel						m_ButtonLabel;
	[SerializeField, DisplayName("ボタン")]
	private UIButton					m_Button;
	

	eOptionType	m_type;
	SDUserData	m_UserData		= null;
	bool		m_pushEnable	= false;

	/// <summary>
	/// During opening or closing the sliders are only redrawn. Otherwise their values are pushed to
	/// SoundPlayer every frame, so dragging a slider previews the volume before OK is pressed.
	/// </summary>
	public void Update(){
		if(m_Opening || m_Closing){
			m_BGM.Update();
			m_SE.Update();
			m_CV.Update();
		}else{
			SoundPlayer.BgmVolume = m_BGM.value;
			SoundPlayer.SeVolume = m_SE.value;
			SoundPlayer.VoiceVolume = m_CV.value;
		}
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}
	public void Disable()
	{
		gameObject.SetActive(false);
	}
	public void SetData( eOptionType _type, object _param = null )
	{
		// ボタン押せなくする
		m_Button.isEnabled = false;

		// The user data is loaded only once per instance, and later SetData calls reuse the cached
		// copy.
		if(m_UserData==null){
			SaveDataAccessor<SDUserData>.Load();
			m_UserData	= SaveDataAccessor<SDUserData>.Data;
		}

		m_BGM.SetText(TextData.GetText("Common", 25002));
		m_BGM.SetValue(0.0f,1.0f,m_UserData.user.bgmVolume,SetModified);

		m_SE.SetText(TextData.GetText("Common", 25003));
		m_SE.SetValue(0.0f,1.0f,m_UserData.user.seVolume,SetModified);
		
		m_CV.SetText(TextData.GetText("Common", 25004));
		m_CV.SetValue(0.0f,1.0f,m_UserData.user.voiceVolume,SetModified);
	
		m_type	= _type;
		switch( m_type ){
			case eOptionType.eBattle:		// バトル中
				m_Title.SafeText( TextData.GetText("Common", 25000));
				m_Toggle.SetText(TextData.GetText("Common", 25005));
				m_Toggle.SetValue(m_UserData.user.effectFlag);
				m_Toggle.SetEnable(true);
				// In PvP rating battles the toggle is forced on and locked.
				if( BattleData.currentRoom == Battle.RoomType.PvP_Rating ){
					m_Toggle.SetValue(true);
					m_Toggle.SetEnable(false);
				}
				break;
			
			case eOptionType.eAppMenu:		// ホーム画面
				m_Title.SafeText( TextData.GetText("Common", 25001));
				m_Toggle.SetText(TextData.GetText("Common", 25006));
				// _param must be a boxed bool or null, with null meaning off. The value is kept so
				// OK can tell whether the toggle changed.
				m_pushEnable = _param != null ? (bool)_param : false;
				m_Toggle.SetValue(m_pushEnable);
				m_Toggle.SetEnable(true);
				break;
			
			default:
				break;
		}

		m_ButtonLabel.SafeText( TextData.GetText("Common", 25007));
	}

	public void	OnClickCloseButton()
	{
		// This cancels the dialog by restoring the saved volumes, which undoes the live preview
		// from Update.
		if(m_UserData!=null){
			SoundPlayer.BgmVolume = m_UserData.user.bgmVolume;
			SoundPlayer.SeVolume = m_UserData.user.seVolume;
			SoundPlayer.VoiceVolume = m_UserData.user.voiceVolume;
		}

		Close();
	}

	public void	OnClickToggleButton()
	{
		SetModified();
	}

	public void SetModified()
	{
		m_Button.isEnabled = true;
	}


	public void	OnClickOKButton()
	{
		if(m_UserData!=null){
			
			m_UserData.user.bgmVolume = m_BGM.value;
			m_UserData.user.seVolume = m_SE.value;
			m_UserData.user.voiceVolume = m_CV.value;

			switch( m_type ){
				case eOptionType.eBattle:
				{
					// Rating rooms don't save the flag. skipEffect still follows the toggle, which
					// SetData forced on, so effects are not skipped.
					if( BattleData.currentRoom != Battle.RoomType.PvP_Rating ){
						m_UserData.user.effectFlag = m_Toggle.value;
					}
					BattleData.skipEffect = !(m_Toggle.value);
				}
				break;
				case eOptionType.eAppMenu:
				{
					// OKFunc fires only when the toggle differs from the value passed to SetData.
					// For example, opened with true and left on, nothing is called; switched off,
					// OKFunc(false) is called.
					if ( OKFunc != null && m_pushEnable != m_Toggle.value ) {
						OKFunc( m_Toggle.value );
					}
				}
				break;
			}

			// The edited data is written back before the SDUserData file is saved.
			SaveDataAccessor<SDUserData>.Data	= m_UserData;
			SaveDataAccessor.Save( typeof(SDUserData) );
		}
		Close();
	}

	
	public System.Action<bool> OKFunc{
		get { return m_OkFunc; }
		set { m_OkFunc = value; }
	}
	System.Action<bool>			m_OkFunc;
};
