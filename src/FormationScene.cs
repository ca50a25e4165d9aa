/*
 * Runs the formation area of the app: on start it sends one init request, fills a shared
 * server-data store (parts, tanks, characters, parties, garages, album and limits) from the
 * response, then starts the BGM and the top voice and opens the requested menu. Every sub-screen
 * is opened through waitOpenMenu, which maps an EMenu value to a controller; each controller is
 * created from a linked prefab on first use, reused afterwards, and handed the same
 * FormationServerData and FormationCtrlParam, so selections made on one screen are read by the
 * next. Album, character register and frame shop screens first issue their own request and wait
 * for it. Scene changes are gated by a pre-check that asks for confirmation while party or team
 * edits are pending and a post-check that returns the user's choice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using LantaTec;

/// <summary>
/// フォーメーションシーン
/// </summary>
public class FormationScene : AppScene
{
	/// <summary>
	/// フォーメーションコントロールパラメーター
	/// </summary>
	[System.Serializable]
	public class FormationCtrlParam : AppScene.CtrlParam
	{
		/// <summary>
		/// Init leaves this number untouched, so the selected party survives a return to the top
		/// screen; ResponseInit only replaces it with the server's selection while it is still 0.
		/// </summary>
		public int					m_PlatoonNo;		//パーティ編成しているパーティ番号

		/// <summary>
		/// Init resets this and the other selection references below to null, so a screen that
		/// reads them after the top screen has opened must tolerate null.
		/// </summary>
		public PlatoonData			m_PlatoonData;		//パーティ編成しているパーティ

		public int					m_TeamNo;			//チーム編成しているチーム番号
		public TeamData				m_TeamData;			//チーム編成しているチーム
		public ESeatType			m_SeatType;			//チーム編成しているシート種別
		public SeatData				m_SeatData;			//チーム編成しているシートのデータ

		public PanzerData			m_PanzerData;		//編成したパンザー

		public CharaData			m_CharaData;		//編成したキャラクター

		public AlbumCharaData		m_AlbumData;		//キャラクターアルバムデータ

		/// <summary>
		/// Working copy of a party used while swapping parties; Init clears it together with the
		/// other selection references.
		/// </summary>
		public PlatoonData			m_PlatoonTempData;	//編成する入れ替えパーティ一時データ

		/// <summary>
		/// Both edit flags are read by PreCheckChangeScene: if either is true, leaving the scene
		/// first shows a yes/no confirmation dialog instead of being approved at once.
		/// </summary>
		public bool					m_EditPlatoonFlag;	//パーティ編成データ編集したかフラグ
		public bool					m_EditTeamFlag;		//チーム編成データ編集したかフラグ

		public ItemCategory			m_ItemCategory;		//部品分別
		public PanzerPartsData		m_PartsData;		//部品データ
		public GarageData			m_GarageData;		//ガレージスロットデータ

		//キャラクター詳細情報に渡す値
		public CharaData			m_DetailChara;				//キャラクターデータ
		public bool					m_DetailCharaButtonActive;	//ボタンの表示
		/// <summary>
		/// Unlike the other detail fields, Init does not reset this display mode; it only changes
		/// through SetDetailChara, whose mode defaults to 0.
		/// </summary>
		public int					m_DetailCharaDispMode;		//メッセージの表示モード

		//戦車詳細情報に渡す値
		public PanzerData			m_DetailPanzer;				//戦車データ
		public int					m_DetailPanzerDispMode;		//メッセージの表示モード

		//スキルアップ演出情報
		public List<CharaData>		m_DstCharaList = new List<CharaData>();		//スキルアップに消費した素材
		public int					m_BeforeSkillLevel;							//変化前スキルレベル
		public int					m_BeforeSkillExp;							//変化前スキル経験値
		public LevelData			m_AfterSkillLevelData;						//変化後スキルデータ
		/// <summary>
		/// Keyed by an int id with an overlap count as value; the dictionary is created once with
		/// the parameter object and is never emptied by Init.
		/// </summary>
		public Dictionary<int, int>	m_DictCharaOverlap = new Dictionary<int, int>();	//変化前オーバーラップ数

		//覚醒演出情報
		public int					m_BeforeLevelMax;			//変化前レベル上限

		//SS演出情報
		public string				m_SrcResource;				//リソース名

		//演出キャラモデルを切り替えるID
		public int m_TargetModelID = 0;

		//ボイス情報
		public VoiceDataGroup m_TopVoice;
		/// <summary>
		/// Set to true by ResponseInit when the server sends voice data and set back to false at
		/// the end of most waitOpenMenu calls.
		/// </summary>
		public bool m_PlayTopVoice;

        //更新の必要があるかを判断するフラグ
        public bool m_IsReload = false;

		/// <summary>
		/// ムービー再生の際の再生ボイス情報
		/// </summary>
		public VoiceDataGroup m_MovieVoice;

		//このシーンの各画面で共通して使うボイスプレファブ
		public FormationVoice m_CustomVoice;
		/// <summary>
		/// Holds the delay object of waitLoadFormationVoice; the load callback nulls it again once
		/// the voice has arrived.
		/// </summary>
		public WaitForSeconds m_WaitLoadCustomVoice;
		/// <summary>
		/// Non-null while a FormationVoice load coroutine is running; waitLoadFormationVoice checks
		/// it so that a second load is not started for the same voice.
		/// </summary>
		public Coroutine m_LoadCustomVoice = null;

        /// <summary>
        /// パーティ情報をリスエストし直すかどうか
        /// </summary>
        public bool m_ReloadPlatoon = false;

		/// <summary>
		/// キャラクターの一覧を初期化
		/// </summary>
		public bool m_ClearCharaCatalog = false;
		/// <summary>
		/// キャラクターの一覧を初期化（指揮官セットからの遷移）
		/// </summary>
		public bool m_ClearCharaCustom = false;
		/// <summary>
		/// キャラクターアルバムの一覧を初期化
		/// </summary>
		public bool m_ClearCharaAlbum = false;
		/// <summary>
		/// 戦車の一覧を初期化
		/// </summary>
		public bool m_ClearPanzerCatalog = false;
		/// <summary>
		/// 戦車の一覧を初期化（乗組員セットからの遷移）
		/// </summary>
		public bool m_ClearPanzerCustom = false;
		/// <summary>
		/// 戦車の一覧を初期化（戦車修理（ドック）からの遷移
		/// </summary>
		public bool m_ClearPanzerRepair = false;
		/// <summary>
		/// 戦車の一覧を初期化（戦車修理（ドック）からの遷移
		/// </summary>
		public bool m_ClearPanzerRepairSelect = false;
		/// <summary>
		/// 部位情報の一覧を初期化
		/// </summary>
		public bool m_ClearPartsCatalog = false;
		/// <summary>
		/// パーティ編成を縮小表示するかどうか
		/// </summary>
		public bool m_ReductionPlatoonCustom = false;

		/// <summary>
		/// Clears the working selection and edit state before the top screen is shown. It does not
		/// touch m_PlatoonNo, the skill-up and awake effect data, the voice fields or the
		/// list-clear flags, so those carry over.
		/// </summary>
		public void Init()
		{
			m_PlatoonData = null;

			m_TeamNo = 0;
			m_TeamData = null;
			m_SeatType = ESeatType.eNone;
			m_SeatData = null;

			m_PanzerData = null;

			m_CharaData = null;

			m_AlbumData = null;

			m_PlatoonTempData = null;

			m_EditPlatoonFlag = false;
			m_EditTeamFlag = false;

			m_ItemCategory = ItemCategory.eOther;
			m_PartsData = null;
			m_GarageData = null;

			m_DetailChara = null;
			m_DetailCharaButtonActive = false;

			m_DetailPanzer = null;
			m_DetailPanzerDispMode = 0;

			m_TargetModelID = 0;

            m_ReloadPlatoon = false;
		}

		/// <summary>
		/// Stores what the character detail screen reads: the character, whether its button is
		/// active and a message display mode that defaults to 0.
		/// </summary>
		public void SetDetailChara(CharaData data, bool active, int mode = 0)
		{
			m_DetailChara = data;
			m_DetailCharaButtonActive = active;
			m_DetailCharaDispMode = mode;
		}

		/// <summary>
		/// Same pattern for the tank detail screen; unlike the character variant the mode must
		/// always be passed.
		/// </summary>
		public void SetDetailPanzer(PanzerData data, int mode)
		{
			m_DetailPanzer = data;
			m_DetailPanzerDispMode = mode;
		}

		/// <summary>
		/// Keeps the state before the skill-up (level and exp) next to the level data after it, so
		/// the result screen can show the change; the character is stored in m_CharaData, not in a
		/// separate field.
		/// </summary>
		public void SetSkillUpResult(CharaData chara, int level, int exp, LevelData level_data)
		{
			m_CharaData = chara;
			m_BeforeSkillLevel = level;
			m_BeforeSkillExp = exp;
			m_AfterSkillLevelData = level_data;
		}
	}

	/// <summary>
	/// サーバーデータ
	/// </summary>
	[System.Serializable]
	public class FormationServerData
	{
        /// <summary>
        /// Set by ResponseInit only when the server returns at least one id; otherwise it keeps its
        /// old value, which is null on first load.
        /// </summary>
        public List<int>			m_LevelMaxArray;    // 既に限界を突破済みのキャラID配列
		public GarageData[]			m_GarageArray;		// ガレージスロット配列
		public FrameShopGoodsData[]	m_GoodsArray;		// フレーム商品配列
		public AlbumCharaData[]		m_AlbumArray;		// 図鑑キャラ配列
		public AlbumCharaData[]		m_RegisterArray;	// 登録キャラ配列
		public int					m_AlbumNumAll;		// 図鑑キャラ配列全件数
		public int					m_AlbumNum;			// 図鑑キャラ配列取得件数

		public SceneVoiceData		topVoiceData;
		public AlbumSortParam[]		m_AlbumSortParam;

		public int					chara_num_max;					//キャラ最大数
		public int					panzer_num_max;					//戦車最大数
		public int					parts_num_max;					//部位最大数
		public int					garage_max;						//保有できる枠数上限
		/// <summary>
		/// Ratio in units of 1/10000; SkillExpSameCharaRatio converts it to a float.
		/// </summary>
		public int					skill_exp_same_chara_ratio;		// スキル強化（同キャラ経験値追加倍率）
		public ExpTableData[]		m_SkillExpTable;				// スキルレベル経験値テーブル
		/// <summary>
		/// Cache arrays refilled on every GetPanzerArray or GetCharaArray call; a caller keeps the
		/// array it received, while the field moves on to the newest copy.
		/// </summary>
		private PanzerData[]		m_PanzerArray;					// 保有戦車配列
		private CharaData[]			m_CharaArray;					// 保有キャラ配列

		/// <summary>
		/// Keyed by party number; ResponseInit adds to these dictionaries only when a key is
		/// absent, so entries loaded earlier are kept rather than replaced.
		/// </summary>
		public Dictionary<int, PlatoonData>	m_DictPlatoon = new Dictionary<int, PlatoonData>();		//パーティ情報
		public Dictionary<int, PanzerData>	m_DictPanzer = new Dictionary<int, PanzerData>();		//戦車情報
		public Dictionary<int, CharaData>	m_DictChara = new Dictionary<int, CharaData>();			//キャラクター情報
		public Dictionary<int, PanzerPartsData>	m_DictParts = new Dictionary<int, PanzerPartsData>();	//部位情報

		public bool overlap_enable = false;
		public int LimitChara
		{
			get {
				return chara_num_max;
			}
		}
		public int LimitPanzer
		{
			get {
				return panzer_num_max;
			}
		}
		public int LimitParts
		{
			get {
				return parts_num_max;
			}
		}
        public int MaxGarage
        {
            get
            {
                return garage_max;
            }
        }
		/// <summary>
		/// Converts the server's integer ratio to a multiplier: a value of 15000 gives 15000 /
		/// 10000 = 1.5f, and 10000 gives 1.0f. The cast to float happens before the division, so
		/// fractions are kept.
		/// </summary>
		public float SkillExpSameCharaRatio
		{
			get {
				return (float) skill_exp_same_chara_ratio / 10000;
			}
		}
		/// <summary>
		/// The count properties return 0 when a dictionary is null instead of failing.
		/// </summary>
		public int PlatoonCount
		{
			get {
				return (m_DictPlatoon != null) ? m_DictPlatoon.Count : 0;
			}
		}
		public int PanzerCount
		{
			get {
				return (m_DictPanzer != null) ? m_DictPanzer.Count : 0;
			}
		}
		public int CharaCount
		{
			get {
				return (m_DictChara != null) ? m_DictChara.Count : 0;
			}
		}
		public int PartsCount
		{
			get {
				return (m_DictParts != null) ? m_DictParts.Count : 0;
			}
		}

		public PlatoonData GetPlatoon(int platoon_no)
		{
			return m_DictPlatoon.ContainsKey(platoon_no) ? m_DictPlatoon[platoon_no] : null;
		}
		/// <summary>
		/// Copies the dictionary values into a new array sized to the party count, in the
		/// dictionary's enumeration order.
		/// </summary>
		public PlatoonData[] GetPlatoonArray(int index = 0)
		{
			PlatoonData[] data_array = new PlatoonData[PlatoonCount];
			m_DictPlatoon.Values.CopyTo(data_array, index);
			return data_array;
		}
		public PanzerData GetPanzer(int tank_id)
		{
			return m_DictPanzer.ContainsKey(tank_id) ? m_DictPanzer[tank_id] : null;
		}
		/// <summary>
		/// Rebuilds m_PanzerArray from the dictionary on every call, so the result reflects tanks
		/// added since the previous call.
		/// </summary>
		public PanzerData[] GetPanzerArray(int index = 0)
		{
			m_PanzerArray = new PanzerData[m_DictPanzer.Count];
			m_DictPanzer.Values.CopyTo(m_PanzerArray, index);
			return m_PanzerArray;
		}
		public CharaData GetChara(int card_id)
		{
            return m_DictChara.ContainsKey(card_id) ? m_DictChara[card_id] : null;
		}
		/// <summary>
		/// Rebuilds m_CharaArray on every call, in the same way as GetPanzerArray.
		/// </summary>
		public CharaData[] GetCharaArray(int index = 0)
		{
			m_CharaArray = new CharaData[m_DictChara.Count];
			m_DictChara.Values.CopyTo(m_CharaArray, index);
			return m_CharaArray;
		}
		public PanzerPartsData GetPanzerParts(int parts_id)
		{
			return m_DictParts.ContainsKey(parts_id) ? m_DictParts[parts_id] : null;
		}
        /// <summary>
        /// 既に限界を突破済みかどうか
        /// </summary>
        public bool CheckAlreadyLevelMax(CharaData _chara)
        {
            // A null character counts as not yet over its limit.
            if (_chara == null)
            {
                return false;
            }

            // A character whose expert_point_max is 0 cannot be strengthened, so it is reported as
            // false even if its id is in the list.
            if(_chara.expert_point_max == 0)
            {
                // 強化してあげないので、false
                return false;
            }

            // When the server never sent a list or the list is empty, no character counts as over
            // its limit.
            if (m_LevelMaxArray == null || m_LevelMaxArray.Count == 0)
            {
                // 1件も無いので、false
                return false;
            }

            // The lookup uses the character's item_id, not its card_id, against the ids sent by
            // the server.
            return m_LevelMaxArray.Contains(_chara.item_id);
        }
    }

	/// <summary>
	/// フォーメーションメニューの種類
	/// </summary>
	public enum EMenu
	{
		/// <summary>
		/// Values run from 0 (eTop) to 22 (eCharaComposition) in declaration order; waitOpenMenu
		/// switches on these values cast from int.
		/// </summary>
		eTop = 0,
		ePlatoonCustom,
		eCharaCatalog,
		eCharaDetail,
		eCharaCatalogSkillUp,
		eCharaSkillUp,
		eCharaSkillUpResult,
		eCharaCatalogAwake,
		eCharaAwake,
		eCharaAwakeResult,
		eCharaAlbum,
		eCharaRegister,
		ePanzer,
		ePanzerDetail,
		ePanzerParts,
		ePanzerPartsChange,
		ePanzerFrameBuy,
		ePanzerRepair,
		ePanzerRepairSelect,
		eTeamCustom,
		eAttackRange,
		ePanzerComposition,
		eCharaComposition,
		/// <summary>
		/// These aliases share the value of an earlier member, so eSkillUp equals eCharaSkillUp;
		/// the switch in waitOpenMenu treats them through the original names.
		/// </summary>
		eSpecificDetail		= eCharaDetail,
		eSkillUp			= eCharaSkillUp,
		eAwake				= eCharaAwake,
		PanzerRepairSelect	= ePanzerRepairSelect,
	}

	/// <summary>
	/// Menu ids under the names some windows use for them.
	/// </summary>
	public static class ECreateMenuType
	{
		/// <summary>
		/// Menu ids as int constants, so code that passes plain int ids can name the EMenu values
		/// it needs.
		/// </summary>
		public const int eFormationCharaDetail = (int)EMenu.eCharaDetail;
	}
	public static class EFORMATION_TAB
	{
		public const int TANK_EQUIPMENT = (int)EMenu.ePanzerDetail;
	}
	public static class FormationMenu
	{
		public const int ePanzerGears = (int)EMenu.ePanzer;
	}

	/// <summary>
	/// Taken from the scene parameters in Start when they hold one, so the same object and its
	/// selections carry across visits to this scene.
	/// </summary>
	public FormationCtrlParam			m_CtrlParam;
	/// <summary>
	/// One store per scene instance; every controller receives this same object, so data one screen
	/// changes is seen by the others.
	/// </summary>
	public FormationServerData			m_ServerData = new FormationServerData();

	/// <summary>
	/// Controllers are created lazily by the matching Open method and cached here, so a screen
	/// opened again reuses its existing object.
	/// </summary>
	FormationTopController				m_CtrlTop;
	CmnPanzerAttackRangeController		m_CtrlAttackRange;
	FormationPlatoonCustomController	m_CtrlPlatoonCustom;
	FormationTeamCustomController		m_CtrlTeamCustom;
	FormationPanzerCompositionController m_CtrlPanzerComposition;
	FormationCharaCompositionController m_CtrlCharaComposition;
	FormationRecommendController		m_CtrlRecommend;
	PanzerCatalogController				m_CtrlPanzerCatalog;
	PanzerDetailInfoController			m_CtrlPanzerDetail;
	PanzerPartsCatalogController		m_CtrlPartsCatalog;
	PanzerPartsChangeCustomController	m_CtrlPartsChange;
	PanzerFrameBuyController			m_CtrlFrameBuy;
	PanzerRepairFactoryController		m_CtrlRepair;
	PanzerRepairSelectPanzerController	m_CtrlRepairSelect;
	CharaCatalogController				m_CtrlCharaCatalog;
	CharaDetailInfoController			m_CtrlCharaDetail;
	CharaAlbumController				m_CtrlCharaAlbum;
	CharaRegisterController				m_CtrlCharaRegister;
	CharaMaterialSelectController		m_CtrlCharaMaterial;
	CharaSkillUpResultController		m_CtrlSkillUpResult;
	CharaAwakeResultController			m_CtrlAwakeResult;
	AppDialog							m_Dialog;
	AppDialog							m_DialogError;
	AppDialog							m_DialogRecommendError;
	AppDialog							m_DialogRecommendErrorOneButton;

	/// <summary>
	/// シーン変更を許可したかのフラグ
	/// </summary>
	bool m_ApprovalChangeScene;


	/// <summary>
	/// Entry point of the scene: reads the menu id and control parameters left for it and then
	/// starts the loading coroutine.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		CMNDebug.Log("Formation Start");

		// The menu id from the scene parameters becomes m_MenuId before any menu is opened;
		// waitOpenMenu compares against it to detect leaving the top screen.
		m_MenuId = GetSceneParamMenuId();
		// When no FormationCtrlParam was stored, a new one is created and registered, so later
		// visits can find it again.
		m_CtrlParam = GetSceneParamCtrl() as FormationCtrlParam;
		if (m_CtrlParam == null) {
			m_CtrlParam = new FormationCtrlParam();
			SetSceneParamCtrl(m_CtrlParam);
		}

		// History is recorded only when the scene was not entered through a back action: for back
		// navigation GetSceneParamBackEnable is true, and historyEnable becomes false.
		StartCoroutine(this.Create(!this.GetSceneParamBackEnable()));
	}

    /// <summary>
    /// フォーメーション画面の各メニューを初期化
    /// </summary>
    protected IEnumerator Create(bool historyEnable = true)
	{
		//サーバリクエスト：初期化
		RequestInit();

		//シーン変更時のチェック関数登録
		m_PreChangeSceneCheckFunc = PreCheckChangeScene;
		// Registered before waiting on the request, so the change-scene checks are in place while
		// the init request is still pending.
		m_PostChangeSceneCheckFunc = PostCheckChangeScene;

		// Wait.
		yield return StartCoroutine(RequestWait());

        // Close loading.
        AppSystem.Instance.ShowLoading(false);

		//BGM
		yield return StartCoroutine(SoundManager.yieldGetSoundData("everyday_theme", SoundType.BGM, this.FinishLoadBGM));

		//Top voice
		if (m_ServerData.topVoiceData != null && !string.IsNullOrEmpty(m_ServerData.topVoiceData.list_resource)) {
			// The top voice is loaded only when the server sent voice data with a non-empty list
			// resource; otherwise m_TopVoice stays as it was.
			yield return StartCoroutine(this.LoadVoiceList<CommonCharaVoiceList>(m_ServerData.topVoiceData.list_resource, ECharaVoiceType.eCommon, this.gameObject, false, delegate(CommonCharaVoiceList _voice) {
				// The callback builds the voice group only when the list actually loaded, pairing
				// the server voice data with the loaded list.
				if (_voice != null) {
					m_CtrlParam.m_TopVoice = new VoiceDataGroup();
					m_CtrlParam.m_TopVoice.voice_data = m_ServerData.topVoiceData;
					m_CtrlParam.m_TopVoice.voice_list = _voice;
				}
			}));
		}

        // Open loading.
        AppSystem.Instance.HideLoading(false);

		//メニューを開く
		yield return StartCoroutine(waitOpenMenu(m_MenuId, m_CtrlParam, historyEnable, true));

		// AfterStart runs as its own coroutine and is not awaited; Create ends as soon as it has
		// started.
		StartCoroutine(this.AfterStart());
	}

	/// <summary>
	/// BGMのロード完了時のコールバック
	/// </summary>
	private void FinishLoadBGM(SoundData data)
	{
		// Callback passed to yieldGetSoundData; it plays the loaded BGM data.
		BGMPlayer.Play(data, true, 1f, 1f);
	}

	
	//--------------------------------------------------------------------------------------
	/**
	* SceneManager
	*/
	//--------------------------------------------------------------------------------------
	/// <summary>
	/// メニュー開始
	/// </summary>
	public override void OpenMenu(int menuId, AppScene.CtrlParam ctrlParam = null, bool historyEnable = true, bool closeEnable = true)
	{
		// Runs the opening as a coroutine, since some menus must first wait for a server response.
		StartCoroutine(waitOpenMenu(menuId, ctrlParam, historyEnable, closeEnable));
	}

	/// <summary>
	/// メニュー開始待ち
	/// </summary>
	private IEnumerator waitOpenMenu(int menuId, AppScene.CtrlParam ctrlParam = null, bool historyEnable = true, bool closeEnable = true)
	{
		//トップからの遷移ならキャッシュを削除
		if (m_MenuId == (int)EMenu.eTop && menuId != (int)EMenu.eTop) {
			// Leaving the top screen for any other menu frees cached textures and unused assets
			// before the next screen loads.
			ClearCacheTexture();
			Resources.UnloadUnusedAssets();
		}

		// Reset on each call, so the reduced party view is set only for the top-to-party
		// transition checked just below.
		m_CtrlParam.m_ReductionPlatoonCustom = false;
		// m_MenuId is read before base.OpenMenu, so this tests the screen being opened from, not
		// the one requested.
		if (m_MenuId == (int)EMenu.eTop && menuId == (int)EMenu.ePlatoonCustom) {
			m_CtrlParam.m_ReductionPlatoonCustom = true;
		}

		//メニューを開く
		base.OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);
		// Each case creates or reuses the matching controller and registers it with AddMenu; an id
		// with no case opens nothing here beyond base.OpenMenu.
		switch ((EMenu)menuId) {
		// トップ
		case EMenu.eTop:
			//トップに変更したら必ずキャッシュ削除
			ClearCacheTexture();
			// Opening the top screen clears the cache every time, including when it is re-entered
			// from the top itself.
			Resources.UnloadUnusedAssets();
			// OpenTop also calls m_CtrlParam.Init, so each return to the top resets the working
			// selection.
			AddMenu(OpenTop());
			break;
		// パーティ
		case EMenu.ePlatoonCustom:
			// The reduction flag stays true while OpenPlatoon hands the parameters to its
			// controller and is cleared right after.
			AddMenu(OpenPlatoon());
			// Cleared after use, so a later transition to the party screen shows the normal view.
			m_CtrlParam.m_ReductionPlatoonCustom = false;
			break;
		// キャラクター一覧
		case EMenu.eCharaCatalog:
			AddMenu(OpenCharaCatalog(CharaCatalogListItem.EDispMode.eCatalog));
			break;
		// キャラクター詳細情報
		case EMenu.eCharaDetail:
			AddMenu(OpenCharaDetail());
			break;
		// キャラクタースキルレベルアップ一覧
		case EMenu.eCharaCatalogSkillUp:
			AddMenu(OpenCharaCatalog(CharaCatalogListItem.EDispMode.eSkillUp));
			break;
		// キャラクタースキルレベルアップ素材選択
		case EMenu.eCharaSkillUp:
			AddMenu(OpenCharaMaterialSelect(CharaCatalogListItem.EDispMode.eSkillUp));
			break;
		// キャラクタースキルレベルアップ結果
		case EMenu.eCharaSkillUpResult:
			AddMenu(OpenSkillUpResult());
			break;
		// キャラクター覚醒一覧
		case EMenu.eCharaCatalogAwake:
			AddMenu(OpenCharaCatalog(CharaCatalogListItem.EDispMode.eAwake));
			break;
		// キャラクター覚醒素材選択
		case EMenu.eCharaAwake:
			AddMenu(OpenCharaMaterialSelect(CharaCatalogListItem.EDispMode.eAwake));
			break;
		// キャラクター覚醒結果
		case EMenu.eCharaAwakeResult:
			AddMenu(OpenAwakeResult());
			break;
		// 図鑑
		case EMenu.eCharaAlbum:
			// The album needs a list request first, so it opens from its own coroutine after the
			// response arrives.
			StartCoroutine(yieldOpenCharaAlbum());
			break;
		// 図鑑登録演出
		case EMenu.eCharaRegister:
			// Requires m_CtrlParam.m_AlbumData to be set by the caller; its character_id is sent
			// in the register request.
			StartCoroutine(yieldOpenCharaRegister(m_CtrlParam.m_AlbumData.character_id));
			break;
		// 戦車一覧
		case EMenu.ePanzer:
			AddMenu(OpenPanzerCatalog());
			break;
		// 戦車詳細情報
		case EMenu.ePanzerDetail:
			AddMenu(OpenPanzerDetail());
			// These three tank cases leave with yield break, so the m_PlayTopVoice reset at the
			// end of this method is skipped for them.
			yield break;
		// 部位一覧
		case EMenu.ePanzerParts:
			AddMenu(OpenPanzerPartsCatalog());
			yield break;
		// 部位着せ替え
		case EMenu.ePanzerPartsChange:
			AddMenu(OpenPanzerPartsChange());
			yield break;
		// フレームショップ
		case EMenu.ePanzerFrameBuy:
			StartCoroutine(yieldOpenPanzerFrameBuy());
			break;
		// 戦車ドック
		case EMenu.ePanzerRepair:
			AddMenu(OpenPanzerRepair());
			break;
		// 戦車ドック選択
		case EMenu.ePanzerRepairSelect:
			AddMenu(OpenPanzerRepairSelect());
			break;
		// チーム編成
		case EMenu.eTeamCustom:
			//キャラクターからの遷移なのでCustomVoiceのロードを待つ
			if (m_CtrlParam.m_CustomVoice == null) {
				// Starts the voice load after 0.5 s without waiting for it; OpenTeam runs at once
				// and the voice becomes available later.
				StartCoroutine(waitLoadFormationVoice(0.5f));
			}
			AddMenu(OpenTeam());
			break;
		case EMenu.ePanzerComposition:
			AddMenu(OpenPanzerComposition());
			break;
		case EMenu.eCharaComposition:
			AddMenu(OpenCharaComposition());
			break;
		}
		// Reached by every case except the three that use yield break, so the top voice flag is
		// cleared for most menus.
		m_CtrlParam.m_PlayTopVoice = false;
	}

	/// <summary>
	/// Voiceのインスタンスが準備できるまで待つ
	/// </summary>
	public IEnumerator waitLoadFormationVoice(float wait_sec)
	{
		//コール停止していたら再度生成
		m_CtrlParam.m_WaitLoadCustomVoice = new WaitForSeconds(wait_sec);
		// A new WaitForSeconds is created for each call and stored so that it can be checked while
		// loading is pending.
		yield return m_CtrlParam.m_WaitLoadCustomVoice;

		// A voice counts as missing either when its reference is null or when its gameObject is
		// null.
		if (m_CtrlParam.m_CustomVoice == null || (m_CtrlParam.m_CustomVoice != null && m_CtrlParam.m_CustomVoice.gameObject == null)) {
			// Only one load may run: if m_LoadCustomVoice is still set, this call does nothing
			// further.
			if (m_CtrlParam.m_LoadCustomVoice == null) {
				// The Coroutine handle is kept so that a later call within the same load window
				// sees the running load.
				m_CtrlParam.m_LoadCustomVoice = StartCoroutine(LoadVoiceList<FormationVoice>("FormationVoice", ECharaVoiceType.eFormation, this.gameObject, false, delegate(FormationVoice _voice) {
					// Stores the loaded voice and then clears both the load handle and the wait
					// object, which lets a later call start a new load if the voice is gone again.
					m_CtrlParam.m_CustomVoice = _voice;
					//コルーチン完了
					m_CtrlParam.m_LoadCustomVoice = null;
					m_CtrlParam.m_WaitLoadCustomVoice = null;
				}));
			}
		}
	}

	/// <summary>
	/// メニュー終了
	/// </summary>
	public override void CloseMenu(AppScene.SceneParam prm)
	{
		// After the base close, the header's back button function is cleared, so no
		// screen-specific back handler outlives its menu.
		base.CloseMenu(prm);

		//雑に置く
		CMNBehaviour<FrontMenu>.Instance.Header.ButtonBackFunction = null;
	}

    //--------------------------------------------------------------------------------------
    /**
	* トップ画面
	*/
    //--------------------------------------------------------------------------------------
    /// <summary>
    /// トップ画面をOpen
    /// </summary>
    private WindowBase OpenTop()
	{
		// Init runs before the top controller receives the parameters, so it always sees a cleared
		// selection.
		m_CtrlParam.Init();
		// Created once from the linked prefab; if the prefab is missing, m_CtrlTop stays null and
		// this method returns null.
		if (m_CtrlTop == null) {
			LinkPrefab prefab = GetLinkPrefab("FormationTop");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlTop = go.GetComponent<FormationTopController>();
			}
		}
		// Open comes before SetData, the same order every Open method below uses.
		if (m_CtrlTop != null) {
			m_CtrlTop.Open();
			m_CtrlTop.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlTop;
	}

    //--------------------------------------------------------------------------------------
    /**
	* 攻撃範囲
	*/
    //--------------------------------------------------------------------------------------
	public CmnPanzerAttackRangeController OpenAttackRange(string attack_range, string resource)
	{
		// Cached like the other controllers, but public and not registered with AddMenu, so
		// callers use it as an overlay.
		if (m_CtrlAttackRange == null) {
			LinkPrefab prefab = GetLinkPrefab("CmnPanzerAttackRange");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlAttackRange = go.GetComponent<CmnPanzerAttackRangeController>();
			}
		}
		if (m_CtrlAttackRange != null) {
			// A new background (black at alpha 0.5) is created on every call and assigned to the
			// controller.
			m_CtrlAttackRange.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f), null);
			m_CtrlAttackRange.Open();
			m_CtrlAttackRange.SetData(attack_range, resource);
		}
		return m_CtrlAttackRange;
	}

    //--------------------------------------------------------------------------------------
    /**
	* パーティ編成
	*/
    //--------------------------------------------------------------------------------------
	/// <summary>
	/// パーティ編成画面をOpen
	/// </summary>
	private WindowBase OpenPlatoon()
	{
		// Same lazy pattern as OpenTop: the prefab is created on first use and the controller is
		// reused afterwards.
		if (m_CtrlPlatoonCustom == null) {
			LinkPrefab prefab = GetLinkPrefab("FormationPlatoonCustom");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlPlatoonCustom = go.GetComponent<FormationPlatoonCustomController>();
			}
		}
		if (m_CtrlPlatoonCustom != null) {
			m_CtrlPlatoonCustom.Open();
			m_CtrlPlatoonCustom.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlPlatoonCustom;
	}

    //--------------------------------------------------------------------------------------
    /**
	* チーム編成
	*/
    //--------------------------------------------------------------------------------------
	/// <summary>
	/// チーム編成画面をOpen
	/// </summary>
	private WindowBase OpenTeam()
	{
		// Built from the FormationTeamComposition prefab; the controller receives the same shared
		// data as the party screen.
		if (m_CtrlTeamCustom == null) {
			LinkPrefab prefab = GetLinkPrefab("FormationTeamComposition");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlTeamCustom = go.GetComponent<FormationTeamCustomController>();
			}
		}
		if (m_CtrlTeamCustom != null) {
			m_CtrlTeamCustom.Open();
			m_CtrlTeamCustom.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlTeamCustom;
	}

    //--------------------------------------------------------------------------------------
    /**
	* 交戦車編成
	*/
    //--------------------------------------------------------------------------------------
	/// <summary>
	/// 交戦車編成画面をOpen
	/// </summary>
	private WindowBase OpenPanzerComposition()
	{
		// Tank composition screen, created on first use and reused afterwards.
		if (m_CtrlPanzerComposition == null) {
			LinkPrefab prefab = GetLinkPrefab("FormationPanzerComposition");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlPanzerComposition = go.GetComponent<FormationPanzerCompositionController>();
			}
		}
		if (m_CtrlPanzerComposition != null) {
			m_CtrlPanzerComposition.Open();
			m_CtrlPanzerComposition.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlPanzerComposition;
	}

	//--------------------------------------------------------------------------------------
	/**
	* キャラクター編成
	*/
	//--------------------------------------------------------------------------------------
	/// <summary>
	/// キャラクター編成画面をOpen
	/// </summary>
	private WindowBase OpenCharaComposition()
	{
		// Character composition screen, following the same create-once pattern.
		if (m_CtrlCharaComposition == null) {
			LinkPrefab prefab = GetLinkPrefab("FormationCharaComposition");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlCharaComposition = go.GetComponent<FormationCharaCompositionController>();
			}
		}
		if (m_CtrlCharaComposition != null) {
			m_CtrlCharaComposition.Open();
			m_CtrlCharaComposition.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlCharaComposition;
	}

    //--------------------------------------------------------------------------------------
    /**
	* 戦車一覧
	*/
    //--------------------------------------------------------------------------------------
	/// <summary>
	/// 戦車一覧画面をOpen
	/// </summary>
	private WindowBase OpenPanzerCatalog()
	{
		// Tank list, created on first use; the shared parameters carry the selection it reads.
		if (m_CtrlPanzerCatalog == null) {
			LinkPrefab prefab = GetLinkPrefab("PanzerCatalog");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlPanzerCatalog = go.GetComponent<PanzerCatalogController>();
			}
		}
		if (m_CtrlPanzerCatalog != null) {
			m_CtrlPanzerCatalog.Open();
			m_CtrlPanzerCatalog.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlPanzerCatalog;
	}

	//--------------------------------------------------------------------------------------
	/**
	* 戦車詳細情報
	*/
	//--------------------------------------------------------------------------------------
	/// <summary>
	/// 戦車詳細情報をOpen
	/// </summary>
	private WindowBase OpenPanzerDetail()
	{
		// Uses the common tank detail prefab; the SetDetailPanzer values in the control parameters
		// are the input this screen reads.
		if (m_CtrlPanzerDetail == null) {
			LinkPrefab prefab = GetLinkPrefab("CmnPanzerDetailInfo");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlPanzerDetail = go.GetComponent<PanzerDetailInfoController>();
			}
		}
		if (m_CtrlPanzerDetail != null) {
			m_CtrlPanzerDetail.Open();
			m_CtrlPanzerDetail.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlPanzerDetail;
	}

	//--------------------------------------------------------------------------------------
	/**
	* 部位一覧
	*/
	//--------------------------------------------------------------------------------------
	/// <summary>
	/// 部位一覧をOpen
	/// </summary>
	private WindowBase OpenPanzerPartsCatalog()
	{
		// Parts list screen, created once and reused.
		if (m_CtrlPartsCatalog == null) {
			LinkPrefab prefab = GetLinkPrefab("PanzerPartsCatalog");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlPartsCatalog = go.GetComponent<PanzerPartsCatalogController>();
			}
		}
		if (m_CtrlPartsCatalog != null) {
			m_CtrlPartsCatalog.Open();
			m_CtrlPartsCatalog.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlPartsCatalog;
	}

	//--------------------------------------------------------------------------------------
	/**
	* 部位着せ替え
	*/
	//--------------------------------------------------------------------------------------
	/// <summary>
	/// 部位着せ替えをOpen
	/// </summary>
	private WindowBase OpenPanzerPartsChange()
	{
		// Parts change screen, using the same lazy pattern.
		if (m_CtrlPartsChange == null) {
			LinkPrefab prefab = GetLinkPrefab("PanzerPartsChangeCustom");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlPartsChange = go.GetComponent<PanzerPartsChangeCustomController>();
			}
		}
		if (m_CtrlPartsChange != null) {
			m_CtrlPartsChange.Open();
			m_CtrlPartsChange.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlPartsChange;
	}

    //--------------------------------------------------------------------------------------
    /**
	* 戦車フレーム購入
	*/
    //--------------------------------------------------------------------------------------
    /// <summary>
    /// 戦車フレーム購入をOpen
    /// </summary>
    private IEnumerator yieldOpenPanzerFrameBuy()
	{
		// Sends the frame shop request and opens the screen only after the response has filled
		// m_GoodsArray.
		RequestGetFrameShop();
		yield return StartCoroutine(RequestWait());
		AddMenu(OpenPanzerFrameBuy());
	}
	private WindowBase OpenPanzerFrameBuy()
	{
		// Frame shop controller, created once and given the shared data.
		if (m_CtrlFrameBuy == null) {
			LinkPrefab prefab = GetLinkPrefab("PanzerFrameBuy");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlFrameBuy = go.GetComponent<PanzerFrameBuyController>();
			}
		}
		if (m_CtrlFrameBuy != null) {
			m_CtrlFrameBuy.Open();
			m_CtrlFrameBuy.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlFrameBuy;
	}

	//--------------------------------------------------------------------------------------
	/**
	* 戦車修理
	*/
	//--------------------------------------------------------------------------------------
	/// <summary>
	/// 戦車修理をOpen
	/// </summary>
	private WindowBase OpenPanzerRepair()
	{
		// Dock screen, created once and reused.
		if (m_CtrlRepair == null) {
			LinkPrefab prefab = GetLinkPrefab("PanzerRepairFactory");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlRepair = go.GetComponent<PanzerRepairFactoryController>();
			}
		}
		if (m_CtrlRepair != null) {
			m_CtrlRepair.Open();
			m_CtrlRepair.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlRepair;
	}

	//--------------------------------------------------------------------------------------
	/**
	* 戦車修理
	*/
	//--------------------------------------------------------------------------------------
	/// <summary>
	/// 戦車修理戦車選択をOpen
	/// </summary>
	private WindowBase OpenPanzerRepairSelect()
	{
		// Dock tank selection screen, using the same pattern.
		if (m_CtrlRepairSelect == null) {
			LinkPrefab prefab = GetLinkPrefab("PanzerRepairSelectPanzer");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlRepairSelect = go.GetComponent<PanzerRepairSelectPanzerController>();
			}
		}
		if (m_CtrlRepairSelect != null) {
			m_CtrlRepairSelect.Open();
			m_CtrlRepairSelect.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlRepairSelect;
	}

	//--------------------------------------------------------------------------------------
	/**
	* キャラクター一覧
	*/
	//--------------------------------------------------------------------------------------
	/// <summary>
	/// キャラクター一覧画面をOpen
	/// </summary>
	private WindowBase OpenCharaCatalog(CharaCatalogListItem.EDispMode mode)
	{
		// One controller serves the plain, skill-up and awake lists; the mode passed in decides
		// which behaviour it shows.
		if (m_CtrlCharaCatalog == null) {
			LinkPrefab prefab = GetLinkPrefab("CharaCatalog");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlCharaCatalog = go.GetComponent<CharaCatalogController>();
			}
		}
		if (m_CtrlCharaCatalog != null) {
			m_CtrlCharaCatalog.Open();
			// The mode comes from waitOpenMenu: eCatalog, eSkillUp or eAwake depending on the
			// EMenu value.
			m_CtrlCharaCatalog.SetData(m_ServerData, m_CtrlParam, mode);
		}
		return m_CtrlCharaCatalog;
	}

	//--------------------------------------------------------------------------------------
	/**
	* キャラクター詳細情報
	*/
	//--------------------------------------------------------------------------------------
	/// <summary>
	/// キャラクター詳細情報をOpen
	/// </summary>
	private WindowBase OpenCharaDetail()
	{
		// Uses the common character detail prefab; it reads the detail fields set through
		// SetDetailChara.
		if (m_CtrlCharaDetail == null) {
			LinkPrefab prefab = GetLinkPrefab("CmnChrDetailInfo");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlCharaDetail = go.GetComponent<CharaDetailInfoController>();
			}
		}
		if (m_CtrlCharaDetail != null) {
			m_CtrlCharaDetail.Open();
			m_CtrlCharaDetail.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlCharaDetail;
	}

	//--------------------------------------------------------------------------------------
	/**
	* キャラクタースキルレベルアップ素材選択画面
	*/
	//--------------------------------------------------------------------------------------
	/// <summary>
	/// キャラクタースキルレベルアップ素材選択画面をOpen
	/// </summary>
	private WindowBase OpenCharaMaterialSelect(CharaCatalogListItem.EDispMode mode)
	{
		// Material selection is shared by skill-up and awake, and told apart by the mode argument.
		if (m_CtrlCharaMaterial == null) {
			LinkPrefab prefab = GetLinkPrefab("CharaMaterialSelect");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlCharaMaterial = go.GetComponent<CharaMaterialSelectController>();
			}
		}
		if (m_CtrlCharaMaterial != null) {
			m_CtrlCharaMaterial.Open();
			// Passes the mode through, just as OpenCharaCatalog does.
			m_CtrlCharaMaterial.SetData(m_ServerData, m_CtrlParam, mode);
		}
		return m_CtrlCharaMaterial;
	}

	/// <summary>
	/// Result screen of a skill-up, opened after the material selection.
	/// </summary>
	private WindowBase OpenSkillUpResult() {
		// History is deleted before the result opens, so going back from the result does not
		// return to the consumed material selection.
		DeleteHistory();
		if (m_CtrlSkillUpResult == null) {
			LinkPrefab prefab = GetLinkPrefab("CharaSkillUpResult");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlSkillUpResult = go.GetComponent<CharaSkillUpResultController>();
			}
		}
		if (m_CtrlSkillUpResult != null) {
			m_CtrlSkillUpResult.Open();
			m_CtrlSkillUpResult.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlSkillUpResult;
	}

	/// <summary>
	/// Result screen of an awake, built the same way as the skill-up result.
	/// </summary>
	private WindowBase OpenAwakeResult() {
		// Removes history first, for the same reason as in OpenSkillUpResult.
		DeleteHistory();
		if (m_CtrlAwakeResult == null) {
			LinkPrefab prefab = GetLinkPrefab("CharaAwakeResult");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlAwakeResult = go.GetComponent<CharaAwakeResultController>();
			}
		}
		if (m_CtrlAwakeResult != null) {
			m_CtrlAwakeResult.Open();
			m_CtrlAwakeResult.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlAwakeResult;
	}

    //--------------------------------------------------------------------------------------
    /**
	* 図鑑
	*/
    //--------------------------------------------------------------------------------------
    /// <summary>
    /// 図鑑をOpen
    /// </summary>
    private IEnumerator yieldOpenCharaAlbum()
	{
		// Fills m_AlbumArray and the album counts before the album controller reads them.
		RequestGetAlbumCharaList();
		yield return StartCoroutine(RequestWait());
		AddMenu(OpenCharaAlbum());
	}
	private WindowBase OpenCharaAlbum()
	{
		if (m_CtrlCharaAlbum == null) {
			LinkPrefab prefab = GetLinkPrefab("CharaAlbum");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlCharaAlbum = go.GetComponent<CharaAlbumController>();
			}
		}
		if (m_CtrlCharaAlbum != null) {
			m_CtrlCharaAlbum.Open();
			m_CtrlCharaAlbum.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlCharaAlbum;
	}

	//--------------------------------------------------------------------------------------
	/**
	* 図鑑登録演出
	*/
	//--------------------------------------------------------------------------------------
	/// <summary>
	/// 図鑑登録演出をOpen
	/// </summary>
	private IEnumerator yieldOpenCharaRegister(int character_id)
	{
		// Fetches the register list for this character id into m_RegisterArray, then opens the
		// register screen.
		RequestGetAlbumChara(character_id);
		yield return StartCoroutine(RequestWait());
		AddMenu(OpenCharaRegister());
	}
	private WindowBase OpenCharaRegister()
	{
		if (m_CtrlCharaRegister == null) {
			LinkPrefab prefab = GetLinkPrefab("CharaRegister");
			if (prefab != null) {
				GameObject go = prefab.Create();
				m_CtrlCharaRegister = go.GetComponent<CharaRegisterController>();
			}
		}
		if (m_CtrlCharaRegister != null) {
			m_CtrlCharaRegister.Open();
			m_CtrlCharaRegister.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlCharaRegister;
	}


    //--------------------------------------------------------------------------------------
    /**
	* Dialog
	*/
    //--------------------------------------------------------------------------------------
    /// <summary>
    /// エラーダイアログを開く
    /// </summary>
    public AppDialog OpenErrorDialog()
	{
		// The dialog is created once and reused; it is parented to the UI camera's Panel child
		// when a camera exists, and to null otherwise.
		if (m_DialogError == null) {
			Camera cam = UICamera();
			m_DialogError = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "ErrorDialog",
				                                   cam != null ? cam.transform.Find("Panel") : null);
		}
		return m_DialogError;
	}

	//--------------------------------------------------------------------------------------
	/**
	* 前のシーンに戻る時のチェック関数
	*/
	//--------------------------------------------------------------------------------------
	/// <summary>
	/// 前のシーンに戻る時のチェック関数
	/// </summary>
	/// <param name="sceneName">Scene name.</param>
	/// <param name="param">Parameter.</param>
	bool PreCheckChangeScene(string sceneName, object param)
	{
		// Called before a scene change; it always returns true, and signals waiting through
		// IsWaitChangeScene rather than through the return value.
		CMNDebug.Log("PreCheckChangeScene: " + sceneName);

		// Unsaved party or team edits trigger a confirmation; otherwise the change is approved at
		// once.
		if (m_CtrlParam.m_EditPlatoonFlag || m_CtrlParam.m_EditTeamFlag)
		{
			if (m_Dialog == null) {
				Camera cam = UICamera();
				m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "Dialog",
					                              cam != null ? cam.transform.Find("Panel") : null);
			}
            string message = TextData.GetText("Formation", 60312);
			string title = TextData.GetText("Formation", 60313);
			m_Dialog.SetData(message, title, null);
			m_Dialog.ButtonFunction = OnClickDialogButton;
			m_Dialog.SetButtonText( TextData.GetText("System", 10104), TextData.GetText("System", 10103) );
			m_Dialog.Open();

			// While the dialog is open the scene change waits; OnClickDialogButton clears this
			// flag and records the answer.
			IsWaitChangeScene = true;	//チェック関数から戻ってきた後にシーンチェンジをさせない（ユーザー判定中）
		}
		else
		{
			IsWaitChangeScene = false;
			m_ApprovalChangeScene = true;
		}
		// The actual decision is returned later by PostCheckChangeScene through
		// m_ApprovalChangeScene.
		return true;
	}

	/// <summary>
	/// Result 1 (the yes button) approves leaving; any other result refuses it. In both cases the
	/// waiting flag is cleared, so the scene change check can go on.
	/// </summary>
	void OnClickDialogButton(int result)
	{
		//はい
		if (result == 1) {
			m_ApprovalChangeScene = true;
		}
		//いいえ
		else {
			m_ApprovalChangeScene = false;
		}
		IsWaitChangeScene = false;
	}

	/// <summary>
	/// シーンチェンジした後のチェック関数
	/// </summary>
	/// <param name="sceneName">Scene name.</param>
	/// <param name="param">Parameter.</param>
	bool PostCheckChangeScene(string sceneName, object param)
	{
		// Called after the pre-check has finished; its return value decides whether the change
		// goes ahead.
		CMNDebug.Log("PostCheckChangeScene: " + sceneName);

		// The header back function is cleared only for an approved change; a refused change keeps
		// the current handler.
		if (m_ApprovalChangeScene) {
			//シーンチェンジ時に消す（ここでシーン別のCtrlParam（SceneParam.cs内で管理）削除しちゃだめです）
			CMNBehaviour<FrontMenu>.Instance.Header.ButtonBackFunction = null;
		}

		// false when the user answered no in the dialog.
		return m_ApprovalChangeScene;
	}

    //--------------------------------------------------------------------------------------
    /**
	* リクエスト処理
	*/
    //--------------------------------------------------------------------------------------
	/// <summary>
	/// 初期化リクエスト
	/// </summary>
	private void RequestInit()
	{
		// Each request increments m_requestCheck and its response handler decrements it, so the
		// counter shows how many requests are still pending.
		m_requestCheck++;
		RequestSceneInit(HttpRequestDefine.FORMATION_INIT, null, ResponseInit);
	}
	/// <summary>
	/// Fills the server data from the init response. Order matters: parts first, because tanks link
	/// to them; tanks and characters next, because parties are converted from their arrays.
	/// </summary>
	private void ResponseInit(HttpMsgPackRequest response)
	{
		ResponseData_FormationInit resData = null;
		
		// A failed response or a response that is not successful changes nothing, but the counter
		// is still decremented at the end.
		if (response.isSuccess) {
			resData = response.GetResponseData<ResponseData_FormationInit>();
			if (resData != null && resData.isSuccess) {
				// 容量制限
				m_ServerData.chara_num_max = resData.card_num_max;
				m_ServerData.panzer_num_max = resData.tank_num_max;
				m_ServerData.parts_num_max = resData.parts_num_max;
                // スキルアップの消費経験値量補正
				m_ServerData.skill_exp_same_chara_ratio = resData.skill_exp_same_chara_ratio;
				// 図鑑情報
				m_ServerData.m_AlbumSortParam = resData.sort_index;


				// A parts id already in the dictionary keeps its earlier entry; a duplicate in the
				// response is ignored.
				foreach(PanzerPartsData parts_data in resData.partsList)
				{
					if(!m_ServerData.m_DictParts.ContainsKey(parts_data.parts_id))
					{
						m_ServerData.m_DictParts.Add(parts_data.parts_id, parts_data);
					}
				}
				// Each new tank is linked to its weapon, armor and drive parts, and each linked
				// part is marked as equipped by that tank's id.
				foreach(PanzerData pz_data in resData.panzerList)
				{
					if(!m_ServerData.m_DictPanzer.ContainsKey(pz_data.tank_id))
					{
						// Init is called only for tanks that are added; a duplicate tank id is
						// only logged.
						pz_data.Init();

						// A parts id absent from the dictionary leaves that slot of the tank
						// unlinked without error.
						if(m_ServerData.m_DictParts.ContainsKey(pz_data.parts_id_weapon))
						{
							pz_data.parts_weapon = m_ServerData.m_DictParts[pz_data.parts_id_weapon];
							m_ServerData.m_DictParts[pz_data.parts_id_weapon].Equip(pz_data.tank_id);
						}
						if(m_ServerData.m_DictParts.ContainsKey(pz_data.parts_id_armor))
						{
							pz_data.parts_armor = m_ServerData.m_DictParts[pz_data.parts_id_armor];
							m_ServerData.m_DictParts[pz_data.parts_id_armor].Equip(pz_data.tank_id);
						}
						if(m_ServerData.m_DictParts.ContainsKey(pz_data.parts_id_drive))
						{
							pz_data.parts_drive = m_ServerData.m_DictParts[pz_data.parts_id_drive];
							m_ServerData.m_DictParts[pz_data.parts_id_drive].Equip(pz_data.tank_id);
						}
						m_ServerData.m_DictPanzer.Add(pz_data.tank_id, pz_data);
					}else{
						// Logs a tank id that is already present in the dictionary.
						CMNDebug.Log("Tank ID " + pz_data.tank_id);
					}
				}
				// Characters are keyed by card_id; duplicates keep the first entry.
				foreach(CharaData chara_data in resData.charaList)
				{
					if(!m_ServerData.m_DictChara.ContainsKey(chara_data.card_id))
					{
						m_ServerData.m_DictChara.Add(chara_data.card_id, chara_data);
					}
				}
				// A new PlatoonData is built for each entry, but only added when its number is not
				// yet present.
				foreach(PlatoonServerData pl_data in resData.platoonList)
				{
					PlatoonData platoonData = new PlatoonData(pl_data.platoon_no);

					if(!m_ServerData.m_DictPlatoon.ContainsKey(platoonData.No))
					{
						// GetPanzerArray and GetCharaArray rebuild their arrays on each call, once
						// per party in this loop.
						platoonData.Convert(pl_data, m_ServerData.GetPanzerArray(), m_ServerData.GetCharaArray());
						
						// With settings, exactly the party whose number matches friend_platoon_no
						// is friendly; without settings, party 1 is the default friendly party.
						if(resData.setting != null)
						{
							platoonData.FriendlyForces = (platoonData.No == resData.setting.friend_platoon_no);
						}else{
							// Example: three parties 1, 2 and 3 with no settings object mark only
							// party 1 friendly, and the others keep their default.
							if (platoonData.No == 1)
								platoonData.FriendlyForces = true;
						}

						m_ServerData.m_DictPlatoon.Add(platoonData.No, platoonData);
					}
				}
				// The server's selected party is applied only when none was chosen yet (number 0),
				// so a party chosen on an earlier visit is kept.
				if(resData.setting != null && m_CtrlParam.m_PlatoonNo == 0)
				{
					m_CtrlParam.m_PlatoonNo = resData.setting.select_platoon_no;
				}
				// ガレージ情報
				m_ServerData.m_GarageArray = resData.garageList;
				// Each garage entry is initialised after the array has been taken from the
				// response.
				foreach (GarageData gd in m_ServerData.m_GarageArray) {
					gd.Init();
				}
				// 図鑑キャラ配列
				m_ServerData.m_AlbumArray = resData.albumList;
				// 既に限界を突破済みのキャラID配列
				if(resData.already_level_max != null && resData.already_level_max.Length > 0)
				{
					// Replaced only by a non-empty list; an empty or missing array keeps the
					// previous list.
					m_ServerData.m_LevelMaxArray = new List<int>(resData.already_level_max);
				}
				// 乗組員ボイス情報
				m_ServerData.topVoiceData = resData.voice;
				// Set whenever init succeeds, even without voice data; waitOpenMenu clears it
				// again.
				m_CtrlParam.m_PlayTopVoice = true;

				m_ServerData.overlap_enable = resData.overlap_enable;
			}
		}
		// Reached on both success and failure, balancing the increment in RequestInit.
		m_requestCheck--;
	}

	/// <summary>
	/// フォーメーション更新情報
	/// </summary>
    public RequestData_FormationUpdate MakeFormationUpdateRequestData(int no, PlatoonData[] dataArray)
	{
		// Builds the update request from the given parties: the selected number, the first
		// friendly party found, and each party's non-empty teams packed one after another.
		RequestData_FormationUpdate reqData = new RequestData_FormationUpdate();
        reqData.select_platoon_no = no;
		// リストの選択で変更できるフレンドリー部隊は１部隊のみ（進行プロセス用）
		if (dataArray != null) {
			// Only the first party with FriendlyForces set becomes friend_platoon_no; later ones
			// are ignored, and with none the field keeps its default.
			foreach(PlatoonData platoon in dataArray) {
				if (platoon != null && platoon.FriendlyForces) {
					reqData.friend_platoon_no = platoon.No;
					break;
				}
			}
		}

		List<TeamData> teamList = new List<TeamData>();

		int platoon_count = dataArray != null ? dataArray.Length : 0;
		if (platoon_count > 0) {
			// The output array has one slot per input party; a null input party leaves its slot
			// null.
			reqData.platoon = new PlatoonServerData[platoon_count];
			for (int i = 0; i < platoon_count; ++i) {
				PlatoonData platoon = dataArray[i];
				if (platoon != null) {
					// The party number is copied from platoon_no, while the friend search above
					// uses No.
					reqData.platoon[i] = new PlatoonServerData();
					reqData.platoon[i].platoon_no = platoon.platoon_no;
					// The leader team number is fixed at 1 for each party sent.
					reqData.platoon[i].leader_team_no = 1;
					reqData.platoon[i].flag_team_no = platoon.FlagTeamNo;
					reqData.platoon[i].pvp_ai_type = platoon.AIType;
					// The reused list is cleared for each party, so teams from one party never
					// leak into the next.
					teamList.Clear();
					foreach(TeamData team in platoon.teamArray) {
						if(team != null && !team.IsEmpty) {
							teamList.Add(team);
						}
					}
					// Empty or null teams are dropped and the rest are packed: a team array [A,
					// empty, B] is sent as [A, B]. A party with no non-empty team gets no team
					// array at all.
					int team_count = teamList.Count;
					if (team_count > 0) {
						reqData.platoon[i].team = new TeamServerData[team_count];
						for (int j = 0; j < team_count; ++j) {
							reqData.platoon[i].team[j] = new TeamServerData();
							reqData.platoon[i].team[j].Convert(teamList[j]);
						}
					}
				}
			}
		}
		return reqData;
	}

	/// <summary>
	/// フォーメーション更新情報(共闘用) これないフォーマットで送れないといけない
	/// </summary>
	public RequestData_FormationUpdateCompetition MakeFormationUpdateCompetitionRequestData(int no, PlatoonData[] dataArray)
	{
		// Same packing as MakeFormationUpdateRequestData, but the number goes into pvp_platoon_no
		// and no friend party is chosen.
		RequestData_FormationUpdateCompetition reqData = new RequestData_FormationUpdateCompetition();
		reqData.pvp_platoon_no = no;

		List<TeamData> teamList = new List<TeamData>();

		// Null or empty input leaves platoon unset on the request.
		int platoon_count = dataArray != null ? dataArray.Length : 0;
		if (platoon_count > 0) {
			reqData.platoon = new PlatoonServerData[platoon_count];
			for (int i = 0; i < platoon_count; ++i) {
				PlatoonData platoon = dataArray[i];
				if (platoon != null) {
					reqData.platoon[i] = new PlatoonServerData();
					reqData.platoon[i].platoon_no = platoon.platoon_no;
					reqData.platoon[i].leader_team_no = 1;
					reqData.platoon[i].flag_team_no = platoon.FlagTeamNo;
					reqData.platoon[i].pvp_ai_type = platoon.AIType;
					teamList.Clear();
					foreach(TeamData team in platoon.teamArray) {
						if(team != null && !team.IsEmpty) {
							teamList.Add(team);
						}
					}
					int team_count = teamList.Count;
					if (team_count > 0) {
						reqData.platoon[i].team = new TeamServerData[team_count];
						for (int j = 0; j < team_count; ++j) {
							reqData.platoon[i].team[j] = new TeamServerData();
							reqData.platoon[i].team[j].Convert(teamList[j]);
						}
					}
				}
			}
		}
		return reqData;
	}

	/// <summary>
	/// フレーム商品情報リクエスト
	/// </summary>
	private void RequestGetFrameShop()
	{
		// Counted like every request, so RequestWait in yieldOpenPanzerFrameBuy can wait for this
		// response.
		m_requestCheck++;
		HttpRequestManager.Request(HttpRequestDefine.FORMATION_GET_FRAME_SHOP, null, ResponseGetFrameShop);
	}
	/// <summary>
	/// On success, replaces the goods array; on failure, the previous goods stay.
	/// </summary>
	private void ResponseGetFrameShop(HttpMsgPackRequest response)
	{
		ResponseData_FormationGetFrameShop resData = null;
		
		if (response.isSuccess) {
			resData = response.GetResponseData <ResponseData_FormationGetFrameShop> ();
			if (resData != null && resData.isSuccess) {
				// フレーム商品配列
				m_ServerData.m_GoodsArray = resData.goodsList;
			}
		}
		// Decremented regardless of the outcome.
		m_requestCheck--;
	}

	/// <summary>
	/// キャラクター図鑑情報リクエスト
	/// </summary>
	private void RequestGetAlbumCharaList()
	{
		// Album list request without parameters; its handler fills the array and both counts.
		m_requestCheck++;
		HttpRequestManager.Request(HttpRequestDefine.FORMATION_GET_ALBUM_CHARA_LIST, null, ResponseGetAlbumCharaList);
	}
	private void ResponseGetAlbumCharaList(HttpMsgPackRequest response)
	{
		ResponseData_FormationGetAlbumCharaList resData = null;
		
		if (response.isSuccess) {
			resData = response.GetResponseData <ResponseData_FormationGetAlbumCharaList> ();
			if (resData != null && resData.isSuccess) {
				// 図鑑キャラ配列
				m_ServerData.m_AlbumArray = resData.chara_list;
				// The full count and the fetched count are stored separately, so the two can
				// differ.
				m_ServerData.m_AlbumNumAll = resData.chara_num_all;
				m_ServerData.m_AlbumNum = resData.chara_num;
			}
		}
		m_requestCheck--;
	}

	/// <summary>
	/// キャラクター登録情報リクエスト
	/// </summary>
	private void RequestGetAlbumChara(int character_id)
	{
		// The character id is sent in the request body; the response fills m_RegisterArray.
		m_requestCheck++;
		RequestData_FormationGetAlbumChara reqData = new RequestData_FormationGetAlbumChara();
		reqData.character_id = character_id;
		HttpRequestManager.Request(HttpRequestDefine.FORMATION_GET_ALBUM_CHARA, reqData, ResponseGetAlbumChara);
	}
	private void ResponseGetAlbumChara(HttpMsgPackRequest response)
	{
		ResponseData_FormationGetAlbumChara resData = null;
		
		if (response.isSuccess) {
			resData = response.GetResponseData <ResponseData_FormationGetAlbumChara> ();
			if (resData != null && resData.isSuccess) {
				// 登録キャラ配列
				m_ServerData.m_RegisterArray = resData.chara_list;
			}
		}
		// Decremented even when the response failed, so the wait does not stall.
		m_requestCheck--;
	}
	
    //--------------------------------------------------------------------------------------
    /**
	* 戦車おまかせ編成の部位を選択
	*/
    //--------------------------------------------------------------------------------------
	/// <summary>
	/// 戦車おまかせ編成(部位を選択
	/// </summary>
	/// <returns>おすすめの部位</returns>
	public PanzerPartsData RecommendParts(int model_id, int tank_id, ItemCategory category)
	{
		// Collects candidate parts for one tank and slot and returns the best by
		// ComparePanzerParts, or null when there is none.
		List<PanzerPartsData> dataArray = new List<PanzerPartsData>();

		foreach(KeyValuePair<int, PanzerPartsData> pair in m_ServerData.m_DictParts)
		{
			// A part qualifies only when both its model_id and its category match the request.
			if(pair.Value != null && pair.Value.model_id == model_id
			   && pair.Value.category == (int)category)
			{
				// A part already on this tank, or a part on no tank, is allowed; parts equipped on
				// other tanks are skipped.
				if(pair.Value.equip_tank_id == tank_id || !pair.Value.IsEquip)
				{
					dataArray.Add(pair.Value);
				}
			}
		}

		// No candidate gives null, which callers must handle.
		if (dataArray.Count <= 0) {
			return null;
		}
		
		// After sorting, index 0 holds the strongest part; all candidates share one category, so
		// the category-mismatch branch of the comparer never runs here.
		dataArray.Sort(ComparePanzerParts);
		return dataArray[0];
	}
	/// <summary>
	/// Orders parts strongest first by category stats, with ties broken by the smaller parts_id
	/// first. Example: weapons with Attack 50 and 40 put 50 first; with equal Attack, Hit and
	/// LoadSpeed, parts_id 3 comes before 7.
	/// </summary>
	public int ComparePanzerParts(PanzerPartsData a, PanzerPartsData b)
	{
		// Parts of different categories return 1 without comparing stats.
		if (a.category != b.category) {
			return 1;
		}
		// Weapons compare Attack, Hit, LoadSpeed; armor compares Hp, Defense; drive compares
		// Evade, MovingForce. Each is compared in that order with the higher value first.
		switch ((ItemCategory)a.category) {
		case ItemCategory.ePartsWeapon:
			if (a.Attack > b.Attack) return -1;
			if (a.Attack < b.Attack) return 1;
			if (a.Hit > b.Hit) return -1;
			if (a.Hit < b.Hit) return 1;
			if (a.LoadSpeed > b.LoadSpeed) return -1;
			if (a.LoadSpeed < b.LoadSpeed) return 1;
			break;
		case ItemCategory.ePartsArmor:
			if (a.Hp > b.Hp) return -1;
			if (a.Hp < b.Hp) return 1;
			if (a.Defense > b.Defense) return -1;
			if (a.Defense < b.Defense) return 1;
			break;
		case ItemCategory.ePartsDrive:
			if (a.Evade > b.Evade) return -1;
			if (a.Evade < b.Evade) return 1;
			if (a.MovingForce > b.MovingForce) return -1;
			if (a.MovingForce < b.MovingForce) return 1;
			break;
		}
		// Ascending parts_id is the final tie-breaker; 0 is returned only when the parts_id values
		// are equal.
		if (a.parts_id > b.parts_id) return 1;
		if (a.parts_id < b.parts_id) return -1;
		return 0;
	}

    //--------------------------------------------------------------------------------------
    /**
	* おすすめ編成ダイアログ
	*/
    //--------------------------------------------------------------------------------------

	/// <summary>
	/// おすすめ編成ダイアログを開く
	/// </summary>
	/// <returns>The recommend dialog.</returns>
	/// <param name="_config">Config.</param>
	public FormationRecommendController OpenRecommendDialog(FormationRecommend.RecommendConfigData _config, FormationRecommendController.DecideButtonCallback _callback)
	{
        // On first use the controller is created through the current FormationScene instance;
        // later calls reuse its game object.
        GameObject prefab = null;
        // SceneBase.Instance is cast to FormationScene, so this path relies on that cast returning
        // this scene type.
        if (m_CtrlRecommend == null) {
            FormationScene scene = SceneBase.Instance as FormationScene;
            prefab = scene.CreateLinkPrefab("FormationRecommend");

            m_CtrlRecommend = prefab.GetComponent<FormationRecommendController>();
        }else{
            prefab = m_CtrlRecommend.gameObject;
		}

        // The background is attached to the parent of the controller's object, so it sits beside
        // the dialog.
        GameObject parent = prefab.transform.parent.gameObject;
		m_CtrlRecommend.SetData (GetRecommendCheckBox ((int) _config.lock_type), GetRecommendButton ((int) _config.param_type), _config.enable_overlap, m_ServerData.overlap_enable, _callback);
        // A new background is created on every open, after SetData has passed the checkbox list,
        // the button list, both overlap flags and the callback.
        m_CtrlRecommend.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f), parent);
        m_CtrlRecommend.Open();

		return m_CtrlRecommend;
	}

	/// <summary>
	/// チェックボックスリストを作ります
	/// </summary>
	/// <returns>The recommend button.</returns>
	private FormationRecommendController.Param[] GetRecommendCheckBox(int type) {
		// Lock options use types 0, 1 and 2; the entry whose type equals the config's lock_type is
		// preselected.
		List<FormationRecommendController.Param> ret = new List<FormationRecommendController.Param>();

		ret.Add(new FormationRecommendController.Param(0, TextData.GetText("Formation", 60701)));
		ret.Add(new FormationRecommendController.Param(1, TextData.GetText("Formation", 60702)));
		ret.Add(new FormationRecommendController.Param(2, TextData.GetText("Formation", 60703)));

		// Only the first match is marked; a type outside 0 to 2 leaves every entry unselected.
		for(int i = 0, max = ret.Count; i < max; i++) {
			if(ret[i].type == type) {
				ret[i].select = true;
				break;
			}
		}

		return ret.ToArray();
	}

	/// <summary>
	/// ボタンリストを作ります
	/// </summary>
	/// <returns>The recommend button.</returns>
	private FormationRecommendController.Param[] GetRecommendButton(int type) {
		// Parameter buttons use types 1 to 6, matched against param_type in the same way as the
		// checkboxes.
		List<FormationRecommendController.Param> ret = new List<FormationRecommendController.Param>();

		ret.Add(new FormationRecommendController.Param(1, TextData.GetText("Formation", 60711)));
		ret.Add(new FormationRecommendController.Param(2, TextData.GetText("Formation", 60712)));
		ret.Add(new FormationRecommendController.Param(3, TextData.GetText("Formation", 60713)));
		ret.Add(new FormationRecommendController.Param(4, TextData.GetText("Formation", 60714)));
		ret.Add(new FormationRecommendController.Param(5, TextData.GetText("Formation", 60715)));
		ret.Add(new FormationRecommendController.Param(6, TextData.GetText("Formation", 60716)));

		// A param_type of 0 or above 6 selects no button.
		for(int i = 0, max = ret.Count; i < max; i++) {
			if(ret[i].type == type) {
				ret[i].select = true;
				break;
			}
		}
		
		return ret.ToArray();
	}


    //--------------------------------------------------------------------------------------
    /**
	* おすすめ編成エラーダイアログ
	*/
    //--------------------------------------------------------------------------------------
	/// <summary>
	/// おすすめ編成エラーダイアログ
	/// </summary>
	public void OpenRecommendErrorDialog(int error_code) {

		// Codes -1 and -2 show the two-button dialog and -3 the one-button dialog; any other code
		// shows the two-button dialog with an empty message.
		bool one_button = false;
		string title = TextData.GetText("Formation", 60200);
		string message = string.Empty;

		// Each known code chooses its own message text; the title is the same for all of them.
		if(error_code == -1) { // 所有している戦車がない
			message = TextData.GetText("Formation", 60201);
			one_button = false;
		}else if(error_code == -2) { // 所有している戦車が足りない
			message = TextData.GetText("Formation", 60202);
			one_button = false;
		}else if(error_code == -3) { // 所有しているキャラがいない
			message = TextData.GetText("Formation", 60205);
			one_button = true;
		}

		// The one-button and two-button dialogs are cached separately, each created once on first
		// use.
		if(one_button) {

			if (m_DialogRecommendErrorOneButton == null) {
				Camera cam = UICamera();
				m_DialogRecommendErrorOneButton = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, 
				                                           "m_DialogRecommendErrorOneButton", cam != null ? cam.transform.Find("Panel") : null);
			}
			m_DialogRecommendErrorOneButton.SetData(title, message, null);
			m_DialogRecommendErrorOneButton.SetButtonText(TextData.GetText("Formation", 60206), null);
			m_DialogRecommendErrorOneButton.ButtonFunction = OnButtonRecommendErrorDialogOneButton;
			m_DialogRecommendErrorOneButton.Open();

		}else{
			// Uses the yes/no/close dialog type, whose results are handled by
			// OnButtonRecommendErrorDialog.
			if (m_DialogRecommendError == null) {
				Camera cam = UICamera();
				m_DialogRecommendError = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNoClose, 
				                                                "RecommendErrorDialog", cam != null ? cam.transform.Find("Panel") : null);
			}
			m_DialogRecommendError.SetData(title, message, null);
			m_DialogRecommendError.SetButtonText(TextData.GetText("Formation", 60203), TextData.GetText("Formation", 60204));
			m_DialogRecommendError.ButtonFunction = OnButtonRecommendErrorDialog;
			m_DialogRecommendError.Open();
		}
	}

	/// <summary>
	/// エラーダイアログのハンドラー
	/// </summary>
	void OnButtonRecommendErrorDialog(int result) {
		// The result values are the button indexes of the yes/no/close dialog.
		switch(result) {
		case 1:
			// Result 1 opens the tank list inside this scene, with history recorded.
			OpenMenu((int)EMenu.ePanzer, null, true);
			break;
		case 0:
			// Result 0 leaves for the scene named "Quest", which goes through the pre-check and
			// post-check above.
			ChangeScene("Quest");
			break;
		// Result 2 does nothing, so only the dialog closes.
		case 2:
			break;
		}
	}

	/// <summary>
	/// エラーダイアログのハンドラー
	/// </summary>
	void OnButtonRecommendErrorDialogOneButton(int result) {
	}
}
