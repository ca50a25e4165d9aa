/*
 * Plays the sequence of gacha presentation movies for a draw result and then returns to the gacha
 * scene. Start reads the control parameter handed over by the gacha scene and runs Create. Create
 * picks character or tank mode from the first prize, loads every texture and voice it needs in
 * parallel, waits for all of them, and fills two queues in lockstep: the movies to play and the
 * data each one gets. AfterStart plays the first entry and enables Update, where NextPlayMovie
 * advances finished auto-skip movies and OnTouchScreen resumes, skips or ends on a tap. When a tap
 * finds the queue empty, OnEndMovie switches back to the gacha scene with the same control
 * parameter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using LantaTec;
using LantaTec.GachaMovie;

/// <summary>
/// ガチャ演出シーン.
/// </summary>
public class GachaMovieScene : AppScene
{
    /// <summary>
    /// Movie slots set in the inspector, any of which may be left empty; Awake only registers the
    /// assigned ones. Create picks among the three result slots by rarity: 5 or more uses Rare3, 4
    /// uses Rare2 and anything lower uses Rare1.
    /// </summary>
    [BeginGroup("生徒"), DisplayName("開始ムービー"), SerializeField]
    private CharaStartMovie m_MovieCharaStart;
    [DisplayName("結果ムービー(Rare1)"), SerializeField]
    private CharaResultMovie m_MovieCharaR1;
    [DisplayName("結果ムービー(Rare2)"), SerializeField]
    private CharaResultMovie m_MovieCharaR2;
    [EndGroup, DisplayName("結果ムービー(Rare3)"), SerializeField]
    private CharaResultMovie m_MovieCharaR3;

    /// <summary>
    /// Tank counterparts of the character slots; the result slot is chosen from the highest part
    /// rarity of each tank rather than from the tank's own rarity.
    /// </summary>
    [BeginGroup("戦車"), DisplayName("開始ムービー"), SerializeField]
    private PanzerStartMovie m_MoviePanzerStart;
    [DisplayName("結果ムービー(Rare1)"), SerializeField]
    private PanzerResultMovie m_MoviePanzerR1;
    [DisplayName("結果ムービー(Rare2)"), SerializeField]
    private PanzerResultMovie m_MoviePanzerR2;
    [EndGroup, DisplayName("結果ムービー(Rare3)"), SerializeField]
    private PanzerResultMovie m_MoviePanzerR3;

    /// <summary>
    /// Control parameter received from the gacha scene; Create reads its prize list and voice
    /// entry, and OnEndMovie hands the same object back.
    /// </summary>
    private GachaScene.GachaCtrlParam m_CtrlParam = null;

    /// <summary>
    /// Set by AfterStart once the fade-in is done and input is unlocked, and cleared after the
    /// scene change is requested. While it is false Update returns at once, so before the start and
    /// after the end movies never advance and taps are ignored.
    /// </summary>
    private bool m_Starting = false;

    /// <summary>
    /// Movie currently playing, or null before the first dequeue or when a queue entry held an
    /// unassigned slot.
    /// </summary>
    private GachaMovie m_PlayMovie;
    /// <summary>
    /// Both queues must stay the same length and be dequeued together, so that entry n of the movie
    /// queue is played with entry n of the data queue. The first entry is the start movie, followed
    /// by one result movie per prize.
    /// </summary>
    private Queue<GachaMovie> m_PlayQueue = new Queue<GachaMovie>();
    private Queue<GachaMovieData> m_DataQueue = new Queue<GachaMovieData>();

    /// <summary>
    /// Every assigned movie slot, collected in Awake.
    /// </summary>
    private List<GachaMovie> m_MovieList = new List<GachaMovie>();

    /// <summary>
    /// Awake.
    /// </summary>
    protected override void Awake()
    {
        // Each assigned movie is stopped here so none of them plays before its turn in the queue.
        base.Awake();
        if( m_MovieCharaStart != null )
        {
            m_MovieCharaStart.Stop();
            m_MovieList.Add( m_MovieCharaStart );
        }
        if( m_MovieCharaR1 != null )
        {
            m_MovieCharaR1.Stop();
            m_MovieList.Add( m_MovieCharaR1 );
        }
        if( m_MovieCharaR2 != null )
        {
            m_MovieCharaR2.Stop();
            m_MovieList.Add( m_MovieCharaR2 );
        }
        if( m_MovieCharaR3 != null )
        {
            m_MovieCharaR3.Stop();
            m_MovieList.Add( m_MovieCharaR3 );
        }
        if( m_MoviePanzerStart != null )
        {
            m_MoviePanzerStart.Stop();
            m_MovieList.Add( m_MoviePanzerStart );
        }
        if( m_MoviePanzerR1 != null )
        {
            m_MoviePanzerR1.Stop();
            m_MovieList.Add( m_MoviePanzerR1 );
        }
        if( m_MoviePanzerR2 != null )
        {
            m_MoviePanzerR2.Stop();
            m_MovieList.Add( m_MoviePanzerR2 );
        }
        if( m_MoviePanzerR3 != null )
        {
            m_MoviePanzerR3.Stop();
            m_MovieList.Add( m_MoviePanzerR3 );
        }
    }
    
    /// <summary>
    /// Start.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        CMNDebug.Log( "GachaMovie Start" );

        // メニューを非表示にする
        FrontMenu.SwitchDisplayHeader( false, false );
        FrontMenu.SwitchDisplayFooter( false, false );

        // メニューIDを確定しておく
        m_MenuId = GetSceneParamMenuId();

        // ガチャシーンからのデータを受けとる
        m_CtrlParam = GetSceneParamCtrl() as GachaScene.GachaCtrlParam;
        // Without a parameter from the gacha scene an empty one is created and stored back on the
        // scene parameters, so OnEndMovie and any later reader get the same object.
        if( m_CtrlParam == null )
        {
            // ダミーを作っておく
            m_CtrlParam = new GachaScene.GachaCtrlParam();
            SetSceneParamCtrl( m_CtrlParam );
        }

        // Loading runs as a coroutine; AfterStart is only started at its end, after both queues
        // are filled.
        StartCoroutine( Create() );
    }

    /// <summary>
    /// 生成処理.
    /// </summary>
    protected IEnumerator Create()
    {
        // ロード表示開始
        AppSystem.Instance.ShowLoading( true );

        // Every load coroutine started below is collected here so the scene can wait for all of
        // them before building the start movie data.
        List<Coroutine> loadCor = new List<Coroutine>();


        // 先頭の景品がキャラクタならキャラクタムービーモード
        if( m_CtrlParam.m_PrizeArray[0].card != null && m_CtrlParam.m_PrizeArray[0].tank == null )
        {
            // Highest rarity among all character prizes; it decides the door textures and whether
            // the voice icon appears in the start movie. Prizes without a card are skipped and get
            // no result movie.
            int rarity = 0;
            List<GachaMovie> movieList = new List<GachaMovie>();
            List<GachaMovieData> movieDataList = new List<GachaMovieData>();
            // データ作成
            foreach( var prize in m_CtrlParam.m_PrizeArray )
            {
                if( prize.card == null )
                {
                    continue;
                }

                if( rarity < prize.card.rarity )
                {
                    rarity = prize.card.rarity;
                }

                CharaResultMovieData data = new CharaResultMovieData();

                // テクスチャリソースリンク
                string res = AppUtil.GetPathCharaTexture( prize.card.resource, ECharaTextureType.eFull, prize.card.resource_type );
                // The data object is passed through to the loader and the callback writes the
                // texture into it, so the texture lands on the right result entry even though all
                // loads run at once.
                var cor = StartCoroutine( CMNResources.yieldLoad<Texture, CharaResultMovieData>( this,
                    res,
                    ( _tex, _params ) =>
                    {
                        _params[0].mainTex = _tex;
                    }, data ) );
                loadCor.Add( cor );
                
                data.isNew = prize.card.IsNewRegistration;
                data.rarity = prize.card.rarity;

                GachaMovie movie = null;
                // Example: a rarity 4 card gets the Rare2 movie, and a rarity 2 card gets Rare1.
                if( prize.card.rarity >= 5 )
                {
                    movie = m_MovieCharaR3;
                }
                else if( prize.card.rarity >= 4 )
                {
                    movie = m_MovieCharaR2;
                }
                else
                {
                    movie = m_MovieCharaR1;
                }

                // The popup threshold is separate from the movie choice, so a rarity 3 card plays
                // Rare1 with the popup, and rarity 2 plays Rare1 without it.
                data.enable_rarity_popup = prize.card.rarity >= 3;

                // ボイスリンク
                if( !string.IsNullOrEmpty( prize.card.voice_resource ) )
                {
                    // Voice is loaded only when the card names a voice resource; otherwise the
                    // entry's voice stays unset.
                    Coroutine voice_cor = StartCoroutine( LoadVoiceList<CommonCharaVoiceList, CharaResultMovieData>( prize.card.voice_resource, ECharaVoiceType.eCommon, gameObject, false,
                        ( _voice, _params ) =>
                        {
                            _params[0].voice = _voice;
                        }, data ) );

                    loadCor.Add( voice_cor );
                }

                // The movie and its data are added at the same index, which the enqueue loop
                // relies on to keep each pair together.
                movieList.Add( movie );
                movieDataList.Add( data );
            }

            // スタートムービー用のリソースを取得しておく
            string door_res = rarity >= 4 ? "bg_gacha_door_rare" : "bg_gacha_door";
            // 左扉取得
            Texture door_l_1 = null;
            // The four door textures share one base name and differ by suffix; their callbacks
            // write into locals that are only read after the wait below.
            loadCor.Add( StartCoroutine( CMNResources.yieldLoad<Texture>( this,
                AppUtil.GetPathGachaMovieTexture( door_res + "_l" ),
                ( _tex ) =>
                {
                    door_l_1 = _tex;
                }, false ) ) );
            Texture door_l_2 = null;
            loadCor.Add( StartCoroutine( CMNResources.yieldLoad<Texture>( this,
                AppUtil.GetPathGachaMovieTexture( door_res + "_l_2" ),
                ( _tex ) =>
                {
                    door_l_2 = _tex;
                }, false ) ) );


            // 右扉取得
            Texture door_r_1 = null;
            loadCor.Add( StartCoroutine( CMNResources.yieldLoad<Texture>( this,
                AppUtil.GetPathGachaMovieTexture( door_res + "_r" ),
                ( _tex ) =>
                {
                    door_r_1 = _tex;
                }, false ) ) );
            Texture door_r_2 = null;
            loadCor.Add( StartCoroutine( CMNResources.yieldLoad<Texture>( this,
                AppUtil.GetPathGachaMovieTexture( door_res + "_r_2" ),
                ( _tex ) =>
                {
                    door_r_2 = _tex;
                }, false ) ) );

            // The start movie's icon and voice list are fetched only when the best prize reaches
            // rarity 5 and the control parameter carries a voice entry; otherwise both stay null.
            Texture icon_chara_tex = null;
            CommonCharaVoiceList voice_list = null;
            // ボイス登録生徒がいたら
            if( rarity >= 5 && m_CtrlParam.m_CharaVoice != null )
            {
                // アイコン画像取得
                loadCor.Add( StartCoroutine( CMNResources.yieldLoad<Texture>( this,
                    AppUtil.GetPathCharaTexture( m_CtrlParam.m_CharaVoice.chara_resource, ECharaTextureType.eFIconL, m_CtrlParam.m_CharaVoice.chara_resource_type ),
                    ( _tex ) =>
                    {
                        icon_chara_tex = _tex;
                    }, false ) ) );


                // ボイスリスト読み込み
                loadCor.Add( StartCoroutine( LoadVoiceList<CommonCharaVoiceList>( m_CtrlParam.m_CharaVoice.list_resource, ECharaVoiceType.eCommon, gameObject, false,
                    ( _voice ) =>
                    {
                        voice_list = _voice;
                    } ) ) );
            }

            // リソースのダウンロード完了まで待つ
            if( loadCor != null && loadCor.Count > 0 )
            {
                // Every coroutine was already started, so waiting on them one by one lasts until
                // the slowest finishes, not the sum of their times.
                foreach( var cor in loadCor )
                {
                    yield return cor;
                }
                loadCor.Clear();
            }
            

            // シーケンスを作る
            CharaStartMovieData startMovieData = new CharaStartMovieData();
            // The start movie data is built only now because the door textures, icon and voice
            // list are assigned by load callbacks.
            startMovieData.leftDoorFrontTex = door_l_1;
            startMovieData.leftDoorSideTex = door_l_2;
            startMovieData.rightDoorFrontTex = door_r_1;
            startMovieData.rightDoorSideTex = door_r_2;
            startMovieData.enableIcon = rarity >= 5;
            startMovieData.charaIconTex = icon_chara_tex;
            startMovieData.voiceGroup = new VoiceDataGroup();
            startMovieData.voiceGroup.voice_data = m_CtrlParam.m_CharaVoice;
            startMovieData.voiceGroup.voice_list = voice_list;
            // The start movie goes first, then the result movies in prize order.
            m_PlayQueue.Enqueue( m_MovieCharaStart );
            m_DataQueue.Enqueue( startMovieData );

            // 結果ムービー
            int movie_num = movieList.Count;
            for( int index = 0; index < movie_num; index++ )
            {
                m_PlayQueue.Enqueue( movieList[index] );
                m_DataQueue.Enqueue( movieDataList[index] );
            }
        }
        // 先頭の景品が戦車なら戦車ムービーモード
        else if( m_CtrlParam.m_PrizeArray[0].card == null && m_CtrlParam.m_PrizeArray[0].tank != null )
        {
            // Tank mode mirrors the character branch and is entered when the first prize has a
            // tank and no card. If the first prize has both or neither, no branch runs, the queues
            // stay empty and the first tap ends the scene.
            int rarity = 0;
            List<GachaMovie> movieList = new List<GachaMovie>();
            List<GachaMovieData> movieDataList = new List<GachaMovieData>();
            // データ作成
            foreach( var prize in m_CtrlParam.m_PrizeArray )
            {
                if( prize.tank == null )
                {
                    continue;
                }

                if( rarity < prize.tank.rarity )
                {
                    rarity = prize.tank.rarity;
                }

                PanzerResultMovieData data = new PanzerResultMovieData();

                // テクスチャリソースリンク
                string res = AppUtil.GetPathPanzerTexture( prize.tank.resource, EPanzerTextureType.eFullLD );
                var cor = StartCoroutine( CMNResources.yieldLoad<Texture, PanzerResultMovieData>( this,
                    res,
                    ( _tex, _params ) =>
                    {
                        _params[0].mainTex = _tex;
                    }, data ) );
                loadCor.Add( cor );

                data.isNew = prize.tank.IsNewRegistration;
                // A tank result entry carries a converted rank instead of a rarity.
                data.rank = AppUtil.ConvertRankPanzer( prize.tank.Rank );

                GachaMovie movie = null;

                // Highest rarity among the weapon, armor and drive parts, skipping absent parts,
                // and 0 when none is present. Example: weapon 5, armor 2 and no drive give 5,
                // which selects Rare3 with the popup and raises the overall rarity to 5.
                int parts_rarity = 0;
                if( prize.tank.parts_weapon != null && parts_rarity < prize.tank.parts_weapon.rarity )
                {
                    parts_rarity = prize.tank.parts_weapon.rarity;
                }
                if( prize.tank.parts_armor != null && parts_rarity < prize.tank.parts_armor.rarity )
                {
                    parts_rarity = prize.tank.parts_armor.rarity;
                }
                if( prize.tank.parts_drive != null && parts_rarity < prize.tank.parts_drive.rarity )
                {
                    parts_rarity = prize.tank.parts_drive.rarity;
                }

                // The overall rarity counts both the tanks' own rarity and their parts, so one
                // rare part can switch the start movie to the rare background and the voice icon.
                if( rarity < parts_rarity )
                {
                    rarity = parts_rarity;
                }


                if( parts_rarity >= 5 )
                {
                    movie = m_MoviePanzerR3;
                }
                else if( parts_rarity >= 4 )
                {
                    movie = m_MoviePanzerR2;
                }
                else
                {
                    movie = m_MoviePanzerR1;
                }

                data.enable_rarity_popup = parts_rarity >= 3;

                movieList.Add(movie );
                movieDataList.Add( data );
            }

            // スタートムービー用のリソースを取得しておく
            // 中央背景取得
            string center_bg_res = rarity >= 4 ? "bg_page_gacha_panzer_search_2_rare" : "bg_page_gacha_panzer_search_2_nomal";
            // The tank start movie needs only one center background, the rare one when the overall
            // rarity is 4 or more.
            Texture center_bg_tex = null;
            loadCor.Add( StartCoroutine( CMNResources.yieldLoad<Texture>( this,
                AppUtil.GetPathGachaMovieTexture( center_bg_res ),
                ( _tex ) =>
                {
                    center_bg_tex = _tex;
                }, false ) ) );
            
            Texture icon_chara_tex = null;
            CommonCharaVoiceList voice_list = null;
            // ボイス登録生徒がいたら
            if( rarity >= 5 && m_CtrlParam.m_CharaVoice != null )
            {
               // アイコン画像取得
                loadCor.Add( StartCoroutine( CMNResources.yieldLoad<Texture>( this,
                    AppUtil.GetPathCharaTexture( m_CtrlParam.m_CharaVoice.chara_resource, ECharaTextureType.eFIconL, m_CtrlParam.m_CharaVoice.chara_resource_type ),
                    ( _tex ) =>
                    {
                        icon_chara_tex = _tex;
                    }, false ) ) );


                // ボイスリスト読み込み
                loadCor.Add( StartCoroutine( LoadVoiceList<CommonCharaVoiceList>( m_CtrlParam.m_CharaVoice.list_resource, ECharaVoiceType.eCommon, gameObject, false,
                    ( _voice ) =>
                    {
                        voice_list = _voice;
                    } ) ) );
            }

            // リソースのダウンロード完了まで待つ
            if( loadCor != null && loadCor.Count > 0 )
            {
                // Same wait as in character mode: all loads run in parallel and this lasts until
                // the slowest is done.
                foreach( var cor in loadCor )
                {
                    yield return cor;
                }
                loadCor.Clear();
            }

            // シーケンスを作る
            PanzerStartMovieData startMovieData = new PanzerStartMovieData();
            startMovieData.centerBGTex = center_bg_tex;
            startMovieData.enableIcon = rarity >= 5;
            startMovieData.charaIconTex = icon_chara_tex;
            startMovieData.voiceGroup = new VoiceDataGroup();
            startMovieData.voiceGroup.voice_data = m_CtrlParam.m_CharaVoice;
            startMovieData.voiceGroup.voice_list = voice_list;
            // Queued in the same order as in character mode: the start movie, then one result
            // movie per tank prize.
            m_PlayQueue.Enqueue( m_MoviePanzerStart );
            m_DataQueue.Enqueue( startMovieData );

            // 結果ムービー
            int movie_num = movieList.Count;
            for( int index = 0; index < movie_num; index++ )
            {
                m_PlayQueue.Enqueue( movieList[index] );
                m_DataQueue.Enqueue( movieDataList[index] );
            }
        }

        // ロード表示終了
        AppSystem.Instance.HideLoading( true );

        // The loading display is already hidden when AfterStart starts the first movie.
        StartCoroutine( AfterStart() );
    }

    /// <summary>
    /// Start後の処理.
    /// </summary>
    protected override IEnumerator AfterStart()
    {
        // The start movie is dequeued before the fade-in so it is already playing when the screen
        // appears.
        NextPlayMovie();

        // 引き数に指定したものはフェードアウトするなよって設定
        FadeStart( false );
        // Input is unlocked and Update enabled only after the fade, so taps during the fade cannot
        // skip the start movie.
        while( AppSystem.IsFading )
        {
            yield return 0;
        }

        // シーン操作許可
        UnLockInput();
        
        m_Starting = true;

        yield return null;
    }

    /// <summary>
    /// Update.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if( !m_Starting )
        {
            return;
        }

        // Polling here only advances automatically; advancing by hand happens in OnTouchScreen.
        NextPlayMovie();

        OnTouchScreen();
    }

    /// <summary>
    /// 次の演出を再生するか.
    /// </summary>
    void NextPlayMovie()
    {
        // A new entry is taken when nothing is playing yet, or when the current movie is marked
        // auto-skip and has stopped playing; a movie without auto-skip waits for a tap. A null
        // current movie also covers an entry whose slot was unassigned: its data is consumed and
        // the next entry plays on the following call.
        bool is_play = false;

        if( m_PlayMovie == null )
        {
            is_play = true;
        }
        else if( m_PlayMovie != null && m_PlayMovie.isAutoSkip && !m_PlayMovie.IsPlaying )
        {
            is_play = true;
        }

        if( is_play && m_PlayQueue.Count > 0 )
        {
            if( m_PlayMovie != null )
            {
                m_PlayMovie.Stop();
            }
            // Both queues are dequeued together even when the dequeued movie is null, so the data
            // never drifts from its movie.
            m_PlayMovie = m_PlayQueue.Dequeue();
                    

            GachaMovieData data = m_DataQueue.Dequeue();
            if( m_PlayMovie != null )
            {
                m_PlayMovie.SetData( data );

                m_PlayMovie.Play();
            }
        }
    }

    /// <summary>
    /// タッチ入力.
    /// </summary>
    protected void OnTouchScreen()
    {
        // Taps are handled in priority order: ignored while the movie locks input, resuming a
        // paused movie, otherwise stopping the current movie and playing the next entry, and
        // ending the scene when the queue is empty. A tap on a movie that is playing and not
        // paused therefore skips straight to the next one.
        if( Input.GetMouseButtonDown( 0 ) )
        {
            // ムービー側でインプットロック中だったら何もしない
            if( m_PlayMovie != null && m_PlayMovie.isLocking )
            {
                return;
            }

            // ムービー再生中にタッチした時はポーズ解除する
            if( m_PlayMovie != null && m_PlayMovie.isPausing )
            {
                m_PlayMovie.Resume();
            }
            // 次のムービーを再生できる場合は次のムービーを再生する
            else if( m_PlayQueue.Count > 0 )
            {
                if( m_PlayMovie != null )
                {
                    m_PlayMovie.Stop();
                }
                // Same paired dequeue as in NextPlayMovie.
                m_PlayMovie = m_PlayQueue.Dequeue();
                
                GachaMovieData data = m_DataQueue.Dequeue();
                if( m_PlayMovie != null )
                {
                    m_PlayMovie.SetData( data );
                    m_PlayMovie.Play();
                }
            }
            // 再生できない場合は終了
            else
            {
                OnEndMovie();
                // Cleared so that Update stops, and no later tap can request the scene change
                // again.
                m_Starting = false;
            }
        }
    }

    // ムービーからのコールバック
    public void OnPlayAction()
    {
        // Forwards the callback to whichever movie is current; a call while nothing is current is
        // ignored.
        if( m_PlayMovie != null )
        {
            m_PlayMovie.PlayAction();
        }
    }
    /// <summary>
    /// The tap handler's resume branch undoes this pause once the movie reports isPausing.
    /// </summary>
    public void OnWaitMovie()
    {
        if( m_PlayMovie != null )
        {
            m_PlayMovie.Pause();
        }
    }

    public void OnEndMovie()
    {
        // ガチャシーンに戻る
        AppScene.SceneParam param = GetSceneParam();
        // The existing scene parameter is reused, and the control parameter from the gacha scene
        // is passed back unchanged.
        param.id = 1;
        param.param = m_CtrlParam;
        ChangeScene( "Gacha", param, true, false );
    }
}
