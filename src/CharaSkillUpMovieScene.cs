/*
 * Plays the skill strengthening presentation for a character, driven by a FormationCtrlParam taken
 * from the scene parameters. Start hides header and footer, takes the control param (creating an
 * empty one when none is passed) and starts Create. Create loads the full character texture and
 * the material icons, fills the skill labels and experience gauge, and loads a voice list when one
 * is given. Create then launches AfterStart, which waits for the fade, unlocks input and sets
 * start so Update begins polling taps. A first tap jumps the animations to m_SkipPlayTime; a tap
 * after that returns to the Formation scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// キャラスキル強化演出画面
/// </summary>
public class CharaSkillUpMovieScene : AppScene
{
    #region フィールド

    // フォーメーションに送る情報
    private FormationScene.FormationCtrlParam m_CtrlParam = null;

    // 共通SE音声リスト
    private CommonCharaVoiceList m_Voice = null;

    //--引用SinCityの強化演出
    #region Serialize variable
    //-- 表示系
    [SerializeField, DisplayName("レベル")]
    private GroupLabel m_GroupSkillLevel;
    [SerializeField, DisplayName("スキル名")]
    private GroupLabel m_GroupSkillName;
    [SerializeField, DisplayName("スキル効果")]
    private GroupLabel m_GroupSkillEffect;
    /// <summary>
    /// This field is optional: Create skips the gauge entirely when it is unassigned.
    /// </summary>
    [SerializeField, DisplayName("経験値ゲージ")]
    private ExpGauge m_ExpGauge = null;

    /// <summary>
    /// スキップした際、演出を何秒まで飛ばすか
    /// </summary>
    [DisplayName("スキップ時の再生時間")]
    public float m_SkipPlayTime = 7.0f;

    //-- テクスチャ系
    [DisplayName("元素材画像")]
    public DWTexture m_DWTexSrc;
    /// <summary>
    /// Icon slots for material characters. Create fills one slot per material and hides slots
    /// beyond the material count, so the array length caps how many are shown.
    /// </summary>
    [DisplayName("餌素材画像")]
    public DWTexture[] m_DWTexDstArray;
    #endregion Serialize variable

    //-- 演出管理系
    [DisplayName("ベースのアニメーション")]
    public Animation m_BaseAnim;

    [DisplayName("ButtonLabel")]
    [SerializeField]
    public UILabel CmnButtonYesLabel;

    #endregion

	protected override void Start()
	{
        base.Start ();

        CMNDebug.Log("CharaSkillUpMovieScene Start");

        FrontMenu.SwitchDisplayHeader (false, false);
        FrontMenu.SwitchDisplayFooter (false, false);

        // The menu id and the control param are read from the parameters the calling scene set.
        m_MenuId = GetSceneParamMenuId ();
        m_CtrlParam = GetSceneParamCtrl () as FormationScene.FormationCtrlParam;
        // パラメータが無ければシーン単独起動とみなしParamを作成
        if (m_CtrlParam == null) {
            // Storing the new param back means GetSceneParamCtrl returns this same object from now
            // on.
            m_CtrlParam = new FormationScene.FormationCtrlParam ();
            SetSceneParamCtrl (m_CtrlParam);
        }

        //キャラ詳細から強化ボタンで行きます
		CmnButtonYesLabel.text = DrariLia.TextData.GetText("System", 10104);
        // Create runs as a coroutine. Taps are ignored until AfterStart sets start.
        StartCoroutine (Create ());
    }

    #region Protected function
    /// <summary>
    /// 各種生成
    /// </summary>
    protected IEnumerator Create()
    {
        // The loading indicator stays up while the textures and voice list are awaited, and Create
        // hides it at its end.
        AppSystem.Instance.ShowLoading (false);

        // Without character data, all loading and label steps are skipped and the scene goes
        // straight to the fade-in.
        if (m_CtrlParam != null && m_CtrlParam.m_CharaData != null) {
            //-- テクスチャ系
            string resource = string.Empty;
            string res_type = string.Empty;
            string path     = string.Empty;
            
            Texture tex     = null;

            ////-- 複数種のリソース取得が必要な場合は、個別にyieldで回してもいい、多分その方が早い
            ////-- 合体後生徒
            resource = m_CtrlParam.m_CharaData.resource;
            res_type = m_CtrlParam.m_CharaData.resource_type;
            if (!string.IsNullOrEmpty (resource)) {

                //--DLファイル対応
                path = AppUtil.GetPathCharaTexture(resource,
                                                   LantaTec.ECharaTextureType.eFull,
                                                   res_type);

                CMNDebug.Log("path " + path);
                // The callback stores the loaded texture in tex. Yielding on the nested coroutine
                // makes the next line run only after the load finishes.
                yield return StartCoroutine (CMNResources.yieldLoad<Texture>(
                    this,
                    path,
                    (_tex) => {
                        tex = _tex;
                    },
                    false
                ));

                //--対応するTextureに反映
                m_DWTexSrc.ChangeTexture (tex);
            }

            ////-- 素材となった生徒
            //--包囲網部分
            int data_max = m_CtrlParam.m_DstCharaList.Count;
            int disp_max = (m_DWTexDstArray != null) ? m_DWTexDstArray.Length : 0;
            
            
            int i = 0;
            // i is declared outside the loop so the hiding loop below continues from the first
            // slot past the material count. Example: 2 materials and 5 slots fill slots 0–1 and
            // hide slots 2–4.
            for (; i < data_max && i < disp_max; ++i) {
                resource = m_CtrlParam.m_DstCharaList [i].resource;
                res_type = m_CtrlParam.m_DstCharaList [i].resource_type;
                if (!string.IsNullOrEmpty (resource)) {

                    //--DLファイル対応
                    path = AppUtil.GetPathCharaTexture(resource,
                                                       LantaTec.ECharaTextureType.eFIconL,
                                                       res_type);

                    CMNDebug.Log("path " + path);
                    yield return StartCoroutine (CMNResources.yieldLoad<Texture>(
                        this,
                        path,
                        (_tex) => {
                            tex = _tex;
                        },
                        false
                        ));

                    // Both the slot and its parent are switched on, mirroring the hiding loop,
                    // which switches both off.
                    m_DWTexDstArray [i].transform.parent.gameObject.SafeActive (true);
                    m_DWTexDstArray [i].gameObject.SafeActive (true);
                    m_DWTexDstArray [i].ChangeTexture (tex);
                }
            }

            // 表示上限の残りを未使用化
            for (; i < disp_max; ++i) {
                m_DWTexDstArray [i].gameObject.SafeActive (false);
                m_DWTexDstArray [i].transform.parent.gameObject.SafeActive (false);
            }

            //--右上の文章の対応
            LantaTec.CharaData chara = m_CtrlParam.m_CharaData;
            LantaTec.LevelData level_data = m_CtrlParam.m_AfterSkillLevelData;
            bool isLevelUp = false;
            bool isLevelMax = false;

            // 名前
            m_GroupSkillName.SetData(
                DrariLia.TextData.GetText("Chara", 71103),
                chara.TeamSkill.Name
                );

            m_GroupSkillEffect.SetData(
                DrariLia.TextData.GetText("Chara", 71104),
                chara.TeamSkill.Description
            );

            // レベル
            string value = string.Empty;
            if(level_data != null) {
                // A level up is detected by comparing the stored pre-strengthening level with the
                // character's current team skill level. The new level is then wrapped in red
                // colour codes and followed by a white code.
                if (m_CtrlParam.m_BeforeSkillLevel < chara.team_skill_level) {
                    isLevelUp = true;
                    value = "[FF0000]" + chara.team_skill_level.ToString() + "[FFFFFF]";
                }
                // The skill counts as maxed when the post-strengthening level reaches the skill's
                // max level. A max level of 0 or less never counts as maxed.
                isLevelMax = ((level_data.level >= chara.TeamSkill.max_level) && (chara.TeamSkill.max_level > 0));
            }

            //強化前から上がっていない場合
            if (!isLevelUp) {
                // Without a level up, the plain TeamSkill.level is shown. Example: level 3 of max
                // 5 shows "3/5"; after rising from 2 to 3, the 3 appears in red, followed by "/5".
                value = chara.TeamSkill.level.ToString();
            }

            m_GroupSkillLevel.SetData(
                DrariLia.TextData.GetText("Chara", 71105),
                value + "/" + chara.TeamSkill.max_level
            );

            // ゲージ
            if (m_ExpGauge != null) {
                int now = m_CtrlParam.m_BeforeSkillExp;
                // The gain is the current team skill exp minus the exp before strengthening. For
                // example, 120 before and 180 now start the gauge at 120 and add 60, measured
                // against the level's exp_from to exp_to range.
                int add = chara.team_skill_exp - m_CtrlParam.m_BeforeSkillExp;
                m_ExpGauge.SetData(now, add, level_data.exp_from, level_data.exp_to, isLevelUp, isLevelMax, DrariLia.TextData.GetText("Chara", 71106));
            }

                //-- 音声系 sinCity流用

                if (m_CtrlParam.m_MovieVoice != null
                    && m_CtrlParam.m_MovieVoice.voice_data != null
                    && !string.IsNullOrEmpty (m_CtrlParam.m_MovieVoice.voice_data.list_resource)) {

                    //音声データが有ったらPrefab生成して帰ってきた時に初期化される
                    //なるべく裏処理で動かないように構造を整えておく
                    yield return StartCoroutine (LoadVoiceList<CommonCharaVoiceList> (
                        m_CtrlParam.m_MovieVoice.voice_data.list_resource,
                        LantaTec.ECharaVoiceType.eCommon,
                        gameObject,
                        false,
                        (_voice) => {
                            m_Voice = _voice;
                        }
                    ));
                }
            
        }

        AppSystem.Instance.HideLoading (false);

        // AfterStart is started without yielding, so Create finishes as soon as it is launched.
        StartCoroutine (AfterStart ());
    }

    [System.Serializable]
    private struct GroupLabel
    {
        [DisplayName("タイトル")]
        public UILabel m_LabelTitle;
        [DisplayName("値")]
        public UILabel m_LabelValue;

        //-- int用
        public void SetData(string title, int value)
        {
            // The int overload only converts the number to text and defers to the string overload.
            SetData(title, value.ToString());
        }
        //-- string用
        public void SetData(string title, string value)
        {
            m_LabelTitle.SafeText(title);
            m_LabelValue.SafeText(value);
        }
    }
    //--以降はSinCity、ちょっと案件に合わせて色々変えてます↓
    //--前→後
    /// <summary>
    /// (フォーメーションのChara強化画面)開始演出
    /// オーバーライド前提
    /// </summary>
    protected override IEnumerator AfterStart()
    {

        // フェードインを待つ
        FadeStart(false);

        // Polls once per frame until the fade completes, and only then enables tap handling.
        while (AppSystem.IsFading ) {
            yield return 0;
        }
        //-- 暗転一応戻しておく
        UnLockInput();
        start = true;

        yield return null;
    }

    /// <summary>
    /// Set by AfterStart and cleared after the tap that leaves the scene, so it gates all tap
    /// handling in Update.
    /// </summary>
    protected bool start = false;
    /// <summary>
    /// The furthest animation time seen so far. OnTouchScreen compares it with m_SkipPlayTime to
    /// choose between skipping and exiting.
    /// </summary>
    protected float current_time = 0f;
    //--前→後
    public override void Update()
    {
        base.Update ();
        if (start) {
            OnTouchScreen ();
        }
    }

    /// <summary>
    /// 画面タップされたとき
    /// </summary>
    protected void OnTouchScreen()
    {
        //--現在の再生時間を取得し、大きかったら更新(最初からくり返し再生したとき用)
        if (m_BaseAnim.isPlaying) {
            // Takes the first state whose time exceeds the recorded value, so current_time never
            // decreases, even when the animation loops back to its start.
            foreach (AnimationState state in m_BaseAnim) {
                if (current_time < state.time) {
                    current_time = state.time;
                    break;
                }
            }
        }
        
        if (Input.GetMouseButtonDown(0)) {
            // A tap before the skip time jumps ahead and sets current_time to it, so the next tap
            // exits. Example: with a skip time of 7 s, a tap at 3 s jumps to 7 s, and a later tap
            // calls OnEndMovie.
            if (current_time < m_SkipPlayTime) {
                OnSkipMovie ();
                current_time = m_SkipPlayTime;
            } else {
                OnEndMovie ();
                // Clearing start stops further taps from calling OnEndMovie again while the scene
                // changes.
                start = false;
            }
        }
    }

    #endregion Protected function

    #region Action

    /// <summary>
    /// 演出のスキップ処理(タップ一回ごとに呼ばれます)
    /// (全体再生時間 - 設定時間)をスキップ可能にして、演出をスキップ可能にする
    /// (m_BaseAnim設定必須)
    /// </summary>
    public void OnSkipMovie()
    {
        // サブのmovieも同時停止
        Animation[] result = this.gameObject.GetComponentsInChildren<Animation>();
        foreach (Animation anim in result) {
            if((anim != null) && (anim.clip != null)){
                if (anim.isPlaying ) {
                    // The default clip of each playing child animation is moved to the skip time,
                    // keeping the sub-animations in step with the base one.
                    anim[anim.clip.name].time = m_SkipPlayTime;
                }
            }
        }
    }

    /// <summary>
    /// 演出終了メソッド(onClick指定ですが目だけ隠してもOKです)
    /// </summary>
    public void OnEndMovie()
    {
        AppScene.SceneParam sceneParam = GetSceneParam ();
        sceneParam.id = 6;

        // The same control param is handed back to the Formation scene.
        sceneParam.param = m_CtrlParam;
        ChangeScene ("Formation", sceneParam, true, false);
    }

    //--前→後
    public void OnPlayVoice()
    {
        if(m_Voice != null)
        {
            // The voice resource comes from the same voice data whose list resource Create used to
            // load m_Voice.
            LantaTec.SceneVoiceData voiceData = m_CtrlParam.m_MovieVoice.voice_data;
            m_Voice.Play(CommonCharaVoiceList.EVoiceType.eSkillUp, voiceData.voice_resource, true);
        }
    }

    #endregion

}
