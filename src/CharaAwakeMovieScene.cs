/*
 * Plays the character awakening movie scene. Start hides the header and footer, Create loads the
 * character's full image and large icon into the two texture slots, fills the level and
 * remaining-awakening panels and can load a voice list, and AfterStart then fades in. Update reads
 * taps only after the fade ends. A tap before the skip time jumps every child animation to that
 * time, and a later tap returns to the Formation scene with the same control parameter.
 */
using UnityEngine;
using System.Collections;
public class CharaAwakeMovieScene : AppScene {
	
	[DisplayName("元素材画像")]
	public DWTexture m_DWTexSrc = null;
	
	[DisplayName("餌素材画像")]
	public DWTexture m_DWTexDst = null;
	
	[DisplayName("ベースのアニメーション")]
	public Animation m_BaseAnim = null;

    [SerializeField]
    [DisplayName("レベル")]
    private LantaTec.DisplayObjectGroup m_GroupLevel = null;

    [SerializeField]
    [DisplayName("残り覚醒回数")]
    private LantaTec.DisplayObjectGroup m_GroupAwake = null;

    [SerializeField]
    [DisplayName("ButtonLabel")]
    public UILabel CmnButtonYesLabel = null;

    /// <summary>
    /// Shared with the Formation scene: it is read from the scene parameters in Start and handed
    /// back in OnEndMovie.
    /// </summary>
    private FormationScene.FormationCtrlParam m_CtrlParam = null;
    /// <summary>
    /// Set true only after the fade-in finishes, and cleared when the movie ends, so Update stops
    /// handling taps and asks for only one scene change.
    /// </summary>
    private bool start = false;
	/// <summary>
	/// Furthest playback time seen so far; it only increases, either from animation states or by
	/// being set to m_SkipPlayTime on a skip.
	/// </summary>
	private float current_time = 0f;
	
	private CommonCharaVoiceList m_Voice = null;
	
	[DisplayName("スキップ時の再生時間")]
	public float m_SkipPlayTime = 7f;
	
	protected override void Start () {
		base.Start();
		
		CMNDebug.Log("CharaAwakeMovieScene Start");
		
		FrontMenu.SwitchDisplayHeader(false, false);
		FrontMenu.SwitchDisplayFooter(false, false);
		
		m_MenuId = this.GetSceneParamMenuId();
		m_CtrlParam = this.GetSceneParamCtrl() as FormationScene.FormationCtrlParam;
		// With no control parameter, a default one is created and stored back, so Create and
		// OnEndMovie can dereference it without null checks.
		if (m_CtrlParam == null)
		{
			m_CtrlParam = new FormationScene.FormationCtrlParam();
			this.SetSceneParamCtrl(m_CtrlParam);
		}

        CmnButtonYesLabel.text = DrariLia.TextData.GetText("System", 10104);

        StartCoroutine(Create());
    }

	protected System.Collections.IEnumerator Create()
	{
		AppSystem.Instance.ShowLoading(false);
		
		if(m_CtrlParam.m_CharaData != null)
		{
            string res = m_CtrlParam.m_CharaData.resource;
            string res_type = m_CtrlParam.m_CharaData.resource_type;
			string path_src = AppUtil.GetPathCharaTexture(res,
                                                          LantaTec.ECharaTextureType.eFull, res_type);
            Texture tex_src = null;
            // The two textures load one after the other; each callback writes into a local that is
            // read only after its coroutine has finished.
            yield return StartCoroutine(CMNResources.yieldLoad<Texture>(this, path_src, (Texture _tex) => { tex_src = _tex;  }));
			m_DWTexSrc.ChangeTexture(tex_src);
			
			string path_dst = AppUtil.GetPathCharaTexture(res,
                                                          LantaTec.ECharaTextureType.eFIconL, res_type);
            Texture tex_dst = null;
			yield return StartCoroutine(CMNResources.yieldLoad<Texture>(this, path_dst, (Texture _tex) => { tex_dst = _tex; }));
			m_DWTexDst.ChangeTexture(tex_dst);
			
			// Remaining awakenings are awaken_step_max minus awaken_step, so 5 and 2 show 3; the
			// level panel shows LevelMax with the stored previous maximum.
			LantaTec.CharaData chara = m_CtrlParam.m_CharaData;

            // レベル
            m_GroupLevel.SetTitleMaxValue(DrariLia.TextData.GetText("Chara", 72102), chara.LevelMax, m_CtrlParam.m_BeforeLevelMax);
            // 回数
            m_GroupAwake.SetTitleValue(DrariLia.TextData.GetText("Chara", 72103), chara.awaken_step_max - chara.awaken_step);

            // 素材キャラ音声再生
            if(m_CtrlParam.m_MovieVoice != null && 
               m_CtrlParam.m_MovieVoice.voice_data != null &&
               !string.IsNullOrEmpty(m_CtrlParam.m_MovieVoice.voice_data.list_resource))
            {
                // The voice list loads only when the movie voice, its voice data and a list
                // resource name all exist, and OnPlayVoice depends on this when it reads
                // voice_data.
                yield return StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(m_CtrlParam.m_MovieVoice.voice_data.list_resource,
                                                                                LantaTec.ECharaVoiceType.eCommon, gameObject, false,
                                                                                (CommonCharaVoiceList _voice) => { m_Voice = _voice; }));
            }
        }
		
		AppSystem.Instance.HideLoading(false);
		
		StartCoroutine(AfterStart());
	}
	
	protected override IEnumerator AfterStart()
	{
		FadeStart(false);
		while(AppSystem.IsFading)
		{
			yield return 0;
		}
		
		UnLockInput();
			
		start = true;
		yield return null;
	}
	
	public override void Update () {
		base.Update();
		
		if(start)
		{
			OnTouchScreen();
		}
	}
	
	protected void OnTouchScreen()
	{
		if(m_BaseAnim.isPlaying)
		{
			foreach(AnimationState anim in m_BaseAnim)
			{
				// Takes the first state whose time is past the stored value, so current_time never
				// goes backwards; with states at 2.5 and 4.0 and current_time 3.0, it becomes 4.0.
				if(current_time < anim.time)
				{
					current_time = anim.time;
					break;
				}
			}
		}
		
		if(Input.GetMouseButtonDown(0))
		{
			// With m_SkipPlayTime 7, a tap at 3 seconds jumps to 7 and records it, so the next tap
			// ends the movie; a tap at 7 or later ends it at once.
			if(current_time < m_SkipPlayTime)
			{
				OnSkipMovie();
				current_time = m_SkipPlayTime;
			}
			else
			{
				OnEndMovie();
				start = false;
			}
		}
	}
	
	public void OnSkipMovie()
	{
		Animation[] list = gameObject.GetComponentsInChildren<Animation>();
		foreach(Animation anim in list)
		{
			if(anim != null && anim.clip != null && anim.isPlaying)
			{
                anim[anim.clip.name].time = m_SkipPlayTime;
            }
		}
	}
	
	public void OnEndMovie()
	{
		AppScene.SceneParam param = this.GetSceneParam();
		param.id = (int)EDataNo.eInfo;
		param.param = m_CtrlParam;
		
		this.ChangeScene("Formation", param, true, false);
	}
	
	public void OnPlayVoice()
	{
		if(m_Voice != null)
		{
			LantaTec.SceneVoiceData voice = m_CtrlParam.m_MovieVoice.voice_data;
			m_Voice.Play(CommonCharaVoiceList.EVoiceType.eAwake, voice.voice_resource);
		}
	}
}
