/*
 * Holds session-wide values in static fields: the user id, name and auth token, a flag, battle,
 * room and dummy-enemy ids, and the sort setting of each list screen. Callers read and write these
 * through static properties, so the last write is what every reader sees and nothing is kept per
 * instance. UserName is the only setter that changes its input; every other setter stores the
 * value as given, with no range check and no locking. The values live in memory only, since
 * nothing here loads or saves them.
 */
using DrariLia;

namespace LantaTec
{
    /// <summary>
    /// Every member is static, so the class is used without creating an instance.
    /// </summary>
    public class RuntimeData
    {
        /// <summary>
        /// ユーザーID
        /// </summary>
        private static uint m_UserId;

        /// <summary>
        /// ユーザーID
        /// </summary>
        public static uint UserId
        {
            // Starts at 0; AppDebugDisp shows 0 as "---".
            get { return m_UserId; }
            set { m_UserId = value; }
        }

        /// <summary>
        /// ユーザー名
        /// </summary>
        private static string m_UserName = string.Empty;

        /// <summary>
        /// ユーザー名
        /// </summary>
        public static string UserName
        {
            get { return m_UserName; }
            // A null assignment becomes the empty string, so readers never get null from this
            // property.
            set { m_UserName = (value != null) ? value : string.Empty; }
        }

        /// <summary>
        /// 認証トークン
        /// </summary>
        private static string m_AuthToken = string.Empty;

        /// <summary>
        /// 認証トークン
        /// </summary>
        public static string AuthToken
        {
            get { return m_AuthToken; }
            // Stored as given; unlike UserName, a null assignment stays null.
            set { m_AuthToken = value; }
        }

        /// <summary>
        /// 事前設定有無
        /// </summary>
        private static bool m_PreEnable = false;

        /// <summary>
        /// 事前設定有無
        /// </summary>
        public static bool PreEnable
        {
            // Starts false until a caller sets it.
            get { return m_PreEnable; }
            set { m_PreEnable = value; }
        }

        /// <summary>
        /// 現在戦闘中のバトルID
        /// </summary>
        private static int m_CurrentBattleId = 0;

        /// <summary>
        /// 現在戦闘中のバトルID
        /// </summary>
        public static int CurrentBattleId
        {
            // Starts at 0.
            get { return m_CurrentBattleId; }
            set { m_CurrentBattleId = value; }
        }

        /// <summary>
        /// 前回のルームタイプ
        /// </summary>
        private static int m_CreateRoomType;

        /// <summary>
        /// 前回のルームタイプ
        /// </summary>
        public static int CreateRoomType
        {
            // The field has no initializer, so it starts at 0.
            get { return m_CreateRoomType; }
            set { m_CreateRoomType = value; }
        }

        /// <summary>
        /// ダミープレイヤーID
        /// </summary>
        private static int m_DummyEnemyId = 0;

        /// <summary>
        /// ダミープレイヤーID
        /// </summary>
        public static int DummyEnemyId
        {
            // Starts at 0.
            get { return m_DummyEnemyId; }
            set { m_DummyEnemyId = value; }
        }

        /// <summary>
        /// 編成装甲ソート方法(精錬)
        /// </summary>
        private static int m_FormationPanzerSortTypeRefine;

        /// <summary>
        /// 編成装甲ソート方法(精錬)
        /// </summary>
        public static int FormationPanzerSortTypeRefine
        {
            // The field has no initializer, so this setting starts at 0.
            get { return m_FormationPanzerSortTypeRefine; }
            set { m_FormationPanzerSortTypeRefine = value; }
        }

        /// <summary>
        /// 編成装甲ソート方法(装甲)
        /// </summary>
        private static int m_FormationPanzerSortTypePanzer = 1;

        /// <summary>
        /// 編成装甲ソート方法(装甲)
        /// </summary>
        public static int FormationPanzerSortTypePanzer
        {
            // Starts at 1, unlike the refine setting beside it, which starts at 0.
            get { return m_FormationPanzerSortTypePanzer; }
            set { m_FormationPanzerSortTypePanzer = value; }
        }

        /// <summary>
        /// 編成キャラソート方法(精錬)
        /// </summary>
        private static int m_FormationCharaSortTypeRefine;

        /// <summary>
        /// バトルセッティングキャラソート方法(精錬)
        /// </summary>
        public static int FormationCharaSortTypeRefine
        {
            // The field has no initializer, so this setting starts at 0.
            get { return m_FormationCharaSortTypeRefine; }
            set { m_FormationCharaSortTypeRefine = value; }
        }

        /// <summary>
        /// 編成キャラソート方法(キャラ)
        /// </summary>
        private static int m_FormationCharaSortTypeChara = 1;

        /// <summary>
        /// バトルセッティングキャラソート方法(キャラ)
        /// </summary>
        public static int FormationCharaSortTypeChara
        {
            // Starts at 1; the only other sort setting with a nonzero start is
            // FormationPanzerSortTypePanzer.
            get { return m_FormationCharaSortTypeChara; }
            set { m_FormationCharaSortTypeChara = value; }
        }

        /// <summary>
        /// キャラ図鑑ソート方法(精錬)
        /// </summary>
        private static int m_CharaCatalogSortTypeRefine;

        /// <summary>
        /// キャラ図鑑ソート方法(精錬)
        /// </summary>
        public static int CharaCatalogSortTypeRefine
        {
            // Like every sort setting from here to the end of the class, this one starts at 0 and
            // accepts any int; what each number means is left to the code that reads it.
            get { return m_CharaCatalogSortTypeRefine; }
            set { m_CharaCatalogSortTypeRefine = value; }
        }

        /// <summary>
        /// キャラ図鑑ソート方法(パラメータ)
        /// </summary>
        private static int m_CharaCatalogSortTypeParam;

        /// <summary>
        /// キャラ図鑑ソート方法(パラメータ)
        /// </summary>
        public static int CharaCatalogSortTypeParam
        {
            get { return m_CharaCatalogSortTypeParam; }
            set { m_CharaCatalogSortTypeParam = value; }
        }

        /// <summary>
        /// キャラ編集スキルソート方法(精錬)
        /// </summary>
        private static int m_CharaSkillSortTypeRefine;

        /// <summary>
        /// キャラ編集スキルソート方法(精錬)
        /// </summary>
        public static int CharaSkillSortTypeRefine
        {
            get { return m_CharaSkillSortTypeRefine; }
            set { m_CharaSkillSortTypeRefine = value; }
        }

        /// <summary>
        /// キャラ編集スキルソート方法(スキル)
        /// </summary>
        private static int m_CharaSkillSortTypeParam;

        /// <summary>
        /// キャラ編集スキルソート方法(スキル)
        /// </summary>
        public static int CharaSkillSortTypeParam
        {
            get { return m_CharaSkillSortTypeParam; }
            set { m_CharaSkillSortTypeParam = value; }
        }

        /// <summary>
        /// キャラ編集コア継承ソート方法(精錬)
        /// </summary>
        private static int m_CharaAwakeSortTypeRefine;

        /// <summary>
        /// キャラ編集コア継承ソート方法(精錬)
        /// </summary>
        public static int CharaAwakeSortTypeRefine
        {
            get { return m_CharaAwakeSortTypeRefine; }
            set { m_CharaAwakeSortTypeRefine = value; }
        }

        /// <summary>
        /// キャラ編集コア継承ソート方法(ソートタイプ)
        /// </summary>
        private static int m_CharaAwakeSortTypeParam;

        /// <summary>
        /// キャラ編集コア継承ソート方法(ソートタイプ)
        /// </summary>
        public static int CharaAwakeSortTypeParam
        {
            get { return m_CharaAwakeSortTypeParam; }
            set { m_CharaAwakeSortTypeParam = value; }
        }

        /// <summary>
        /// キャラ編集素材選択ソート方法(ソートタイプ)
        /// </summary>
        private static int m_CharaTmpSortTypeParam;

        /// <summary>
        /// キャラ編集素材選択ソート方法(ソートタイプ)
        /// </summary>
        public static int CharaTmpSortTypeParam
        {
            get { return m_CharaTmpSortTypeParam; }
            set { m_CharaTmpSortTypeParam = value; }
        }

        /// <summary>
        /// キャラ限界突破候補選択ソート方法(精錬)
        /// </summary>
        private static int m_CharaMaterialSortTypeRefine;

        /// <summary>
        /// キャラ限界突破候補選択ソート方法(精錬)
        /// </summary>
        public static int CharaMaterialSortTypeRefine
        {
            get { return m_CharaMaterialSortTypeRefine; }
            set { m_CharaMaterialSortTypeRefine = value; }
        }

        /// <summary>
        /// キャラ限界突破候補選択ソート方法(パラメータ)
        /// </summary>
        private static int m_CharaMaterialSortTypeParam;

        /// <summary>
        /// キャラ限界突破候補選択ソート方法(パラメータ)
        /// </summary>
        public static int CharaMaterialSortTypeParam
        {
            get { return m_CharaMaterialSortTypeParam; }
            set { m_CharaMaterialSortTypeParam = value; }
        }

        /// <summary>
        /// 図鑑ソート方法(精錬)
        /// </summary>
        private static int m_AlbumSortTypeRefine;

        /// <summary>
        /// 図鑑ソート方法(精錬)
        /// </summary>
        public static int AlbumSortTypeRefine
        {
            // The album has a refine setting but no parameter setting in this class.
            get { return m_AlbumSortTypeRefine; }
            set { m_AlbumSortTypeRefine = value; }
        }

        /// <summary>
        /// 装甲図鑑ソート方法(精錬)
        /// </summary>
        private static int m_PanzerCatalogSortTypeRefine;

        /// <summary>
        /// 装甲図鑑ソート方法(精錬)
        /// </summary>
        public static int PanzerCatalogSortTypeRefine
        {
            get { return m_PanzerCatalogSortTypeRefine; }
            set { m_PanzerCatalogSortTypeRefine = value; }
        }

        /// <summary>
        /// 装甲図鑑ソート方法(パラメータ)
        /// </summary>
        private static int m_PanzerCatalogSortTypeParam;

        /// <summary>
        /// 装甲図鑑ソート方法(パラメータ)
        /// </summary>
        public static int PanzerCatalogSortTypeParam
        {
            get { return m_PanzerCatalogSortTypeParam; }
            set { m_PanzerCatalogSortTypeParam = value; }
        }

        /// <summary>
        /// 拡張スロットパネル装甲追加おすすめソート方法(パラメータ)
        /// </summary>
        private static int m_PanzerAvailableSortTypeParam;

        /// <summary>
        /// 拡張スロットパネル装甲追加おすすめソート方法(パラメータ)
        /// </summary>
        public static int PanzerAvailableSortTypeParam
        {
            // The parameter and refine settings are separate fields, so changing one leaves the
            // other as it was.
            get { return m_PanzerAvailableSortTypeParam; }
            set { m_PanzerAvailableSortTypeParam = value; }
        }

        /// <summary>
        /// 拡張スロットパネル装甲追加おすすめソート方法(精錬)
        /// </summary>
        private static int m_PanzerAvailableSortTypeRefine;

        /// <summary>
        /// 拡張スロットパネル装甲追加おすすめソート方法(精錬)
        /// </summary>
        public static int PanzerAvailableSortTypeRefine
        {
            get { return m_PanzerAvailableSortTypeRefine; }
            set { m_PanzerAvailableSortTypeRefine = value; }
        }

        /// <summary>
        /// 装甲錬成ソート方法(パラメータ)
        /// </summary>
        private static int m_PanzerTmpSortTypeParam;

        /// <summary>
        /// 装甲錬成ソート方法(パラメータ)
        /// </summary>
        public static int PanzerTmpSortTypeParam
        {
            // The panzer and parts screens keep separate values.
            get { return m_PanzerTmpSortTypeParam; }
            set { m_PanzerTmpSortTypeParam = value; }
        }

        /// <summary>
        /// パーミエント図鑑ソート方法(精錬)
        /// </summary>
        private static int m_PartsCatalogSortTypeRefine;

        /// <summary>
        /// パーミエント図鑑ソート方法(精錬)
        /// </summary>
        public static int PartsCatalogSortTypeRefine
        {
            get { return m_PartsCatalogSortTypeRefine; }
            set { m_PartsCatalogSortTypeRefine = value; }
        }

        /// <summary>
        /// パーミエント図鑑ソート方法(パラメータ)
        /// </summary>
        private static int m_PartsCatalogSortTypeParam;

        /// <summary>
        /// パーミエント図鑑ソート方法(パラメータ)
        /// </summary>
        public static int PartsCatalogSortTypeParam
        {
            get { return m_PartsCatalogSortTypeParam; }
            set { m_PartsCatalogSortTypeParam = value; }
        }

        /// <summary>
        /// パーミエント着脱ソート方法(パラメータ)
        /// </summary>
        private static int m_PartsChangeSortTypeParam;

        /// <summary>
        /// パーミエント着脱ソート方法(パラメータ)
        /// </summary>
        public static int PartsChangeSortTypeParam
        {
            // Stored as given; any int is accepted.
            get { return m_PartsChangeSortTypeParam; }
            set { m_PartsChangeSortTypeParam = value; }
        }

        /// <summary>
        /// パーミエント錬成ソート方法(パラメータ)
        /// </summary>
        private static int m_PartsTmpSortTypeParam;

        /// <summary>
        /// パーミエント錬成ソート方法(パラメータ)
        /// </summary>
        public static int PartsTmpSortTypeParam
        {
            get { return m_PartsTmpSortTypeParam; }
            set { m_PartsTmpSortTypeParam = value; }
        }

        /// <summary>
        /// 友達一覧ソート方法(パラメータ)
        /// </summary>
        private static int m_FriendListSortTypeParam = 0;

        /// <summary>
        /// 友達一覧ソート方法(パラメータ)
        /// </summary>
        public static int FriendListSortTypeParam
        {
            // Explicitly initialized to 0, the same as the default of an uninitialized int field.
            get { return m_FriendListSortTypeParam; }
            set { m_FriendListSortTypeParam = value; }
        }

        /// <summary>
        /// 友達一覧ソート方法(リクエスト)
        /// </summary>
        private static int m_FriendListSortTypeRequest = 0;

        /// <summary>
        /// 友達一覧ソート方法(リクエスト)
        /// </summary>
        public static int FriendListSortTypeRequest
        {
            // Kept apart from FriendListSortTypeParam, so the two friend-list settings change
            // independently.
            get { return m_FriendListSortTypeRequest; }
            set { m_FriendListSortTypeRequest = value; }
        }
    }
}
