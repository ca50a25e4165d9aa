/*
 * Chooses the next move for one AI-driven panzer and writes it into a BattleMoveData that is
 * reused from call to call. Run stores the two side lists and calls RunCore. RunCore walks the
 * data-driven strategy table: each action's judge is an AND of condition records dispatched by
 * number to CndNNN methods, and the first action whose judge passes runs a JobNNN method chosen by
 * number. When no action applies, DefaultAI picks a job from the strategy type. Jobs pick a goal
 * hex with the search, direction and avoidance helpers, and CalcTargetPos turns that goal into a
 * route through an MEMapTraceRoute whose cost and entry callbacks treat occupied hexes as blocked.
 * CalcUpdate advances an incremental route search between calls, and a countdown lets the approach
 * jobs keep following the current route instead of searching again.
 */
using UnityEngine;

namespace AI {
/**
 * AI制御クラス。
 */
public class AIControl
{
    /// <summary>
    /// Condition handlers are looked up by AIConditionData.condNo in m_CndFunc and return whether
    /// that condition holds for the current panzer.
    /// </summary>
    public delegate bool CndFunc(AIConditionData data);
    /// <summary>
    /// Job handlers are looked up by AIJobData.jobNo in m_JobFunc and write their result into the
    /// shared AIAction's moveData instead of returning it.
    /// </summary>
    public delegate void JobFunc(AIJobData job, AIControl.AIAction action);

    /// <summary>
    /// The value m_FrameCalcNum is reset to whenever CalcTargetPos sees a non-zero move distance,
    /// before the route-based estimate may replace it.
    /// </summary>
    public const int     DEFAULT_FRAME_CALC_NUM = 20;
    /// <summary>
    /// Lower bound on the step length in CheckOutOfPosition, so an enemy standing right next to the
    /// panzer still yields an escape point about one hex away in GetHex2Pos units.
    /// </summary>
    public const float   HEX_SIZE = 64f;

    /// <summary>
    /// Holds the strategy, action, judge, condition and job tables; when it is null, RunCore skips
    /// the tables and goes straight to DefaultAI.
    /// </summary>
    private AIInfo m_AIData;                                    // AIデータ
    /// <summary>
    /// The panzer this instance drives; its group decides which list counts as allies, and its
    /// position and facing feed every search.
    /// </summary>
    private Battle.BattlePanzer m_Panzer;                       // パンツァーの情報
    /// <summary>
    /// Both side lists are replaced on every Run call; GetMyGroup and GetEnemyGroup choose between
    /// them by Battle.Group, so every search sees the positions of the current call.
    /// </summary>
    private System.Collections.Generic.List<Battle.BattlePanzer> m_LeftGroup;           // グループの情報
    private System.Collections.Generic.List<Battle.BattlePanzer> m_RightGroup;           // グループの情報
    /// <summary>
    /// Optional override set through SetTargetData; when non-null, the approach jobs head for it
    /// instead of searching for a target, but only while m_TargetHex is null.
    /// </summary>
    private Battle.BattlePanzer m_TargetPanzer;                 // 攻撃対象のパンツァー情報
    /// <summary>
    /// Optional fixed destination set through SetTargetHex; when non-null, the approach jobs use it
    /// directly, ignore m_TargetPanzer and leave the facing at -1.
    /// </summary>
    private Vector2i m_TargetHex;                               // 攻撃対象の座標
    /// <summary>
    /// Number of upcoming approach-job calls that reuse the current route through CalcSameTarget;
    /// SetSameCalcCount sets it, Job001 to Job004 decrement it, and JobRun and an action of NON
    /// reset it to zero.
    /// </summary>
    private int m_SameCalcCount;                                // 今回と同じ計算をする回数
    /// <summary>
    /// Created on the first Run call and reused afterwards, so target_hex from one call is still
    /// present on the next, which the route reuse depends on.
    /// </summary>
    private AIAction m_AIAction;                                // 行動データ指定
    /// <summary>
    /// Destination of the latest route request; CalcTargetPos compares each new goal against it to
    /// decide whether the current route still heads to the same place.
    /// </summary>
    private Vector2i m_NextHex;                                 // 最終目標地点
    /// <summary>
    /// Larger of the per-axis hex differences between the panzer and its latest goal, used for the
    /// search-step estimate.
    /// </summary>
    private int     m_HexDistance;                              // 目標地点までの近い距離
    /// <summary>
    /// Job number of the previous JobRun, kept so that a change of job can reset the reuse
    /// countdown.
    /// </summary>
    private int     m_JobNo;                                    // 処理中のジョブ番号
    private int     m_Turn;                                     // 現在のターン数
    private CndFunc[] m_CndFunc;                                // 条件判断チェック関数リスト
    private JobFunc[] m_JobFunc;                                // 行動判断チェック関数リスト
    /// <summary>
    /// Starts without map data; SetData supplies the map and installs both callbacks, so SetData
    /// has to run before any route is traced.
    /// </summary>
    private MEMap.MEMapTraceRoute m_MapTrace = new MEMap.MEMapTraceRoute(null, null);
    /// <summary>
    /// Amount passed to m_MapTrace.CalcRoute on each CalcUpdate; CalcTargetPos recomputes it from
    /// the goal distance.
    /// </summary>
    private int m_FrameCalcNum = DEFAULT_FRAME_CALC_NUM;        // １フレーム内で実行するルーチン検索番号

    // 行動タイプ
    public enum PanzerAction {
        /// <summary>
        /// Only NON and STOP are tested here: NON clears the reuse countdown in RunCore, and STOP
        /// keeps CalcTargetPos from treating a new goal as the same point.
        /// </summary>
        NON     = 0,
        MOVE    = 1,
        ROT     = 2,
        STOP    = 3,
    }
    /// <summary>
    /// Per-call instruction and result holder shared by RunCore, the jobs and CalcTargetPos;
    /// nextEnable selects the incremental route search (true) or a direct GetRoute call (false).
    /// </summary>
    public class AIAction {
        public PanzerAction action;                                 // 行動内容
        public bool     nextEnable;                            // 移動先変更のフラグ
        public BattleMoveData moveData;                             // 移動データ保存
    }
    /// <summary>
    /// One entry per enemy in CheckOutOfPosition: no is the enemy's index in the input list, radian
    /// is the bearing from that enemy to the panzer, and diffRad is the angular gap to the next
    /// entry after sorting.
    /// </summary>
    public class AISortData {
        public int      no;
        public float    radian;
        public float    diffRad;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AISortData(int _no, float _rad) {
            no      = _no;
            radian  = _rad;
            diffRad = 0;
        }
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AIControl() {

        // Slot N holds CndN, so the number in the method name is the condNo the data must use; all
        // 60 slots (0 to 59) are filled, and unused numbers point to Cnd000, which always passes.
        m_CndFunc = new CndFunc[] {
            // 基本    
            Cnd000,
            Cnd001,
            Cnd002,
            Cnd003,
            Cnd004,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd000,

            // 状況
            Cnd010,
            Cnd011,
            Cnd012,
            Cnd013,
            Cnd014,
            Cnd015,
            Cnd016,
            Cnd017,
            Cnd018,
            Cnd019,
            Cnd020,
            Cnd021,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd025,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd000,

            // 状態
            Cnd030,
            Cnd031,
            Cnd032,
            Cnd033,
            Cnd034,
            Cnd035,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd040,
            Cnd041,
            Cnd042,
            Cnd043,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd000,
            Cnd000,
        };

        // Same layout as the condition table: slot N holds JobN across 30 slots (0 to 29), and
        // every unused number maps to Job000, which makes the panzer hold its current hex and
        // facing.
        m_JobFunc = new JobFunc[] {
            Job000,
            Job001,
            Job002,
            Job003,
            Job004,
            Job000,
            Job000,
            Job000,
            Job000,
            Job000,

            Job010,
            Job011,
            Job012,
            Job000,
            Job000,
            Job000,
            Job000,
            Job000,
            Job000,
            Job000,
            Job000,
            Job000,
            Job000,
            Job000,
            Job000,
            Job000,
            Job000,
            Job000,
            Job000,
            Job000,
        };
    }

    /// <summary>
    /// AIデータ指定
    /// </summary>
    public virtual void SetData(AIInfo ai, MEMap.MEMapData mapData, Battle.BattlePanzer panzer) {
        
        // Only stored here; swapping the AI data or the panzer does not clear the cached route,
        // the countdown or the target overrides.
        m_AIData = ai;
        m_Panzer = panzer;

        // The callbacks are rebound on every SetData, and both read the group lists through the
        // search helpers, so they need the lists that Run sets.
        m_MapTrace.SetMapData(mapData);
        m_MapTrace.CalcDelegate     = CalcTraceRouteCost;
        m_MapTrace.CheckDelegate    = CheckTraceRouteHex;
    }

    /// <summary>
    /// AIデータ指定
    /// </summary>
    public virtual void SetTargetData(Battle.BattlePanzer targetPanzer) {
        
        // Passing null clears the override, letting the jobs search for their own target again.
        m_TargetPanzer  = targetPanzer;
    }


    /// <summary>
    /// AIデータ指定
    /// </summary>
    public virtual void SetTargetHex(Vector2i hex) {
        
        // Passing null clears it; while it is set, it takes precedence over m_TargetPanzer in
        // Job001 to Job004.
        m_TargetHex     = hex;
    }

    /// <summary>
    /// AIの戦略から行動を示すデータを返す
    /// </summary>
    public BattleMoveData Run(int turn, System.Collections.Generic.List<Battle.BattlePanzer> leftGroup, System.Collections.Generic.List<Battle.BattlePanzer> rightGroup, BattleCommandData enemyCmd = null, PanzerAction action = 0) {
        // The lists are kept by reference and read by the searches and the route callbacks until
        // the next Run replaces them.
        m_LeftGroup     = leftGroup;
        m_RightGroup    = rightGroup;

        // 初回のみ事前計算を行う
        if (m_AIAction == null) {
            // On the very first call the holder is built and RunCore runs once with nextEnable
            // false, so a route-based job can fill target_hex through the direct GetRoute path
            // before the regular pass with nextEnable true, which reads target_hex[0] and can
            // reuse that route.
            m_AIAction          = new AIAction();
            m_AIAction.moveData = new BattleMoveData();

            RunCore(false, turn, leftGroup, rightGroup, enemyCmd, action);
        }

        // The same moveData instance is returned on every call, so a caller that keeps it sees it
        // change on the next Run.
        return RunCore(true, turn, leftGroup, rightGroup, enemyCmd, action);
    }
    public virtual BattleMoveData RunCore(bool nextEnable, int turn, System.Collections.Generic.List<Battle.BattlePanzer> leftGroup, System.Collections.Generic.List<Battle.BattlePanzer> rightGroup, BattleCommandData enemyCmd = null, PanzerAction action = 0) {

        // Refreshes the current-state part of moveData from the panzer on every pass; target_hex
        // and target_dir keep their values from the previous pass until a job overwrites them.
        m_Turn          = turn;
        m_AIAction.action        = action;
        m_AIAction.nextEnable    = nextEnable;
        m_AIAction.moveData.user_id                 = m_Panzer.userID;
        m_AIAction.moveData.panzer_id               = m_Panzer.panzerID;
        m_AIAction.moveData.current_hex             = m_Panzer.currentPos;
        m_AIAction.moveData.current_dir             = (int)m_Panzer.currentDirection;
        m_AIAction.moveData.current_life            = m_Panzer.parameter.currentLife;

        // An action of NON drops any route reuse, so the next approach job searches afresh instead
        // of trimming the old route.
        if (m_AIAction.action == PanzerAction.NON) {
            ResetSameCalcCount();
        }

        // With no strategy selected, only the current state is refreshed and the targets from the
        // previous pass are left as they were.
        if (m_Panzer.selectStrategyType == Battle.StrategyType.NON) {
            return m_AIAction.moveData;
        }

        // AIデータがある場合は戦略の行動をチェック
        if (m_AIData != null) {

            // The integer value of the strategy type indexes strategyInfos, and each strategy owns
            // a contiguous block of actNum entries in actInfos starting at actIndex.
            var strategyInfo = m_AIData.strategyInfos[(int)m_Panzer.selectStrategyType];

            // Actions are tried in table order and the first whose judge passes wins, so earlier
            // entries have priority; for example, actIndex 4 with actNum 3 tries actInfos 4, 5 and
            // 6.
            for (int i = 0; i < strategyInfo.actNum; ++i) {
                
                var actInfo = m_AIData.actInfos[strategyInfo.actIndex + i];
                var judgeInfo = m_AIData.judgeInfos[actInfo.judgeIndex];

                if (CheckJudgeInfo(judgeInfo)) {
                    var job    = m_AIData.jobs[actInfo.jobIndex];
        
                    // The job writes into m_AIAction.moveData, which is then returned as it
                    // stands.
                    JobRun(job, m_AIAction);

                    return m_AIAction.moveData;
                }
            }
        }

        // Reached when there is no AI data, the strategy has no actions, or no action's judge
        // passed.
        return DefaultAI();
    }

    /// <summary>
    /// デフォルトで設定されているAIを返す
    /// </summary>
    private BattleMoveData DefaultAI() {

        // Logs the panzer and strategy, then picks a fixed behaviour per strategy type; the jobs
        // are called with a null job record, which Job001 and Job002 never read.
        CMNDebug.Log("AIの行動チェックで条件がそろわなかったのでdefaultが実行されます。" +
                     "UserID = " + m_Panzer.userID + 
                     "PanzerID = " + m_Panzer.panzerID +
                     "StrategyType = " + m_Panzer.selectStrategyType);

        if (m_Panzer.selectStrategyType == Battle.StrategyType.Attack) {
            Job001(null, m_AIAction);
        } else if (m_Panzer.selectStrategyType == Battle.StrategyType.Defense) {

            // Defense moves to a point away from enemies closer than 300 GetHex2Pos units,
            // adjusted only for no-entry hexes, with a countdown of 2.
            Vector2i hex = CheckDistanceOutOfPosition(m_Panzer, 300f, 0);
            hex         = CheckHexMove(hex, 0, false, false, false);

            CalcTargetPos(hex, -1, 2);
        }else if (m_Panzer.selectStrategyType == Battle.StrategyType.Everything) {
            Job002(null, m_AIAction);
        } else {
            // Any other strategy type falls back to the same nearest-enemy approach as Attack.
            Job001(null, m_AIAction);
        }

        return m_AIAction.moveData;
    }

    /// <summary>
    /// 指定のHex間の移動円柱の距離を取得
    /// </summary>
    private int GetDistFrame(Vector2i hex1, Vector2i hex2, Battle.Direction dir) {
        // The frame count per step is fixed at 60 whatever hexes or direction are given;
        // CalcTargetPos divides by it.
        return 60;
    }

    /// <summary>
    /// 現在のHex座標から現在の方向をセットする
    /// </summary>
    /// <returns></returns>
    private void SetMoveDataPresentHex(int dir = -1) {

        // Replaces the route with a single entry at the current hex, which makes the panzer hold
        // position; a dir of 0 or more sets the facing, while -1 keeps the current one.
        m_AIAction.moveData.target_hex     = new Vector2i[1];
        m_AIAction.moveData.target_hex[0]   = m_Panzer.currentPos;


        if (dir >= 0) {
            m_AIAction.moveData.target_dir         = dir;
        }
        else {
            m_AIAction.moveData.target_dir         = (int)m_Panzer.currentDirection;
        }
    }

    /// <summary>
    /// 目標Hex座標と方向をセットする
    /// </summary>
    /// <returns></returns>
    private void SetMoveData(Vector2i[] target_hex, int dir) {

        // The array is stored as given; CalcSameTarget later replaces target_hex with a new
        // trimmed array instead of editing this one.
        m_AIAction.moveData.target_hex     = target_hex;
        m_AIAction.moveData.target_dir      = dir;
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    public void CalcUpdate() {

        // Advances the route search that CalcTargetPos begins with StartRoute, using
        // m_FrameCalcNum as the amount per call; a later CalcTargetPos reads the result from
        // Route.
        m_MapTrace.CalcRoute(m_FrameCalcNum);
    }

    /// <summary>
    /// 判断チェック
    /// </summary>
    /// <returns>判断結果(true):成功、(false):失敗。</returns>
    protected bool CheckJudgeInfo(AIJudgeInfo info) {

        // AND over the judge's contiguous slice of conds, condNum entries from condIndex; it stops
        // at the first failure, and a condNum of 0 passes.
        bool ret = true;

        for (int i = 0; i < info.condNum; ++i) {
            
            int index = info.condIndex + i;

            if (!CheckCondition(m_AIData.conds[index])) {
                ret = false;
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// 条件チェック
    /// </summary>
    /// <returns>判定結果(true):成功、(false):失敗。</returns>
    protected bool CheckCondition(AIConditionData data) {

        // condNo indexes the dispatch table directly; the constructor shows the numbering.
        bool ret = m_CndFunc[data.condNo](data);

        return ret;
    }

    /// <summary>
    /// 全体行動処理
    /// </summary>
    protected virtual void JobRun(AIJobData job, AIAction action) {

        // A different job number clears the reuse countdown, so a route kept for one job is not
        // followed by another.
        if (m_JobNo != job.jobNo) {
            m_SameCalcCount = 0;
        }

        m_JobNo = job.jobNo;

        m_JobFunc[job.jobNo](job, action);
    }

    #region "ルート探査実行関数"

    // ルート探査実行関数
    public float CalcTraceRouteCost(Vector2i _nowHex, Vector2i _nextHex, float _nowAngle)
    {
        // 味方がすでにいたら
        if (SearchPanzer_MyGroup(_nextHex) != null)
        {
            // A hex held by an ally gets cost 9999 in place of the map's own cost, steering the
            // search around friends; every other hex uses DefaultCalcCost.
            return 9999;
        }

        return m_MapTrace.DefaultCalcCost(_nowHex, _nextHex, _nowAngle);
    }

    public int CheckTraceRouteHex(Vector2i _checkHex) {
        // A -1 from DefaultCheckHex is returned unchanged; any other hex that an enemy or ally
        // stands on reports 9999 in place of the default result.
        var ret = m_MapTrace.DefaultCheckHex(_checkHex);

        if (ret != -1) {
            var hex = SearchPanzer_EnemyGroup(_checkHex);
            if (hex != null) {
                return 9999;
            }
        }
        if (ret != -1) {
            var hex = SearchPanzer_MyGroup(_checkHex);
            if (hex != null) {
                return 9999;
            }
        }

        return ret;
    }

    #endregion

    #region "探査系関数"

    /// <summary>
    /// 自分の組織を返す
    /// </summary>
    protected System.Collections.Generic.List<Battle.BattlePanzer> GetMyGroup(Battle.Group grp)
    {
        // Any value other than Left selects the right list.
        return grp == Battle.Group.Left ? m_LeftGroup : m_RightGroup;
    }

    /// <summary>
    /// 相手の組織を返す
    /// </summary>
    protected System.Collections.Generic.List<Battle.BattlePanzer> GetEnemyGroup(Battle.Group grp)
    {
        // Mirror of GetMyGroup: Left maps to the right list, and anything else maps to the left
        // list.
        return grp == Battle.Group.Left ? m_RightGroup : m_LeftGroup;
    }

    /// <summary>
    /// 相手のフラグ戦車を探索
    /// </summary>
    protected Battle.BattlePanzer SearchPanzer_EnemyFlag()
    {

        // 相手を探す
        var groupArray = GetEnemyGroup(m_Panzer.group);

        // フラグ戦車を探す
        foreach (var panzer in groupArray)
        {
            // The first panzer in list order with isFlag set is returned; the result is null when
            // none is flagged or the list is empty.
            if (panzer.isFlag)
            {
                return panzer;
            }
        }

        return null;
    }

    /// <summary>
    /// 自分のフラグ戦車を探索
    /// </summary>
    protected Battle.BattlePanzer SearchPanzer_MyFlag()
    {

        // 味方を探す
        var groupArray = GetMyGroup(m_Panzer.group);

        // フラグ戦車を探す
        foreach (var panzer in groupArray)
        {
            if (panzer.isFlag)
            {
                return panzer;
            }
        }

        return null;
    }

    /// <summary>
    /// 相手のリーダー戦車を探索
    /// </summary>
    protected Battle.BattlePanzer SearchPanzer_EnemyLeader()
    {

        // 相手を探す
        var groupArray = GetEnemyGroup(m_Panzer.group);

        // リーダー戦車を探す
        foreach (var panzer in groupArray)
        {
            // Same first-match rule as the flag searches, using isLeader.
            if (panzer.isLeader)
            {
                return panzer;
            }
        }

        return null;
    }

    /// <summary>
    /// 自分のリーダー戦車を探索
    /// </summary>
    protected Battle.BattlePanzer SearchPanzer_MyLeader()
    {

        // 味方を探す
        var groupArray = GetMyGroup(m_Panzer.group);

        // リーダー戦車を探す
        foreach (var panzer in groupArray)
        {
            if (panzer.isLeader)
            {
                return panzer;
            }
        }

        return null;
    }

    /// <summary>
    /// 一番近い相手の戦車を探す
    /// </summary>
    protected Battle.BattlePanzer SearchPanzer_EnemyNear()
    {

        Battle.BattlePanzer enemyPanzer     = null;
        float distanceMin                   = float.MaxValue;

        // 相手を探す
        var groupArray = GetEnemyGroup(m_Panzer.group);

        // 一番近い戦車を探す
        foreach (var panzer in groupArray)
        {
            // Distance is measured between GetHex2Pos positions, not in hex steps; the strict
            // comparison keeps the earlier panzer on ties, and an empty list gives null.
            var distance = Vector2.Distance(
                BattleManager.mapControl.GetHex2Pos(panzer.currentPos),
                BattleManager.mapControl.GetHex2Pos(m_Panzer.currentPos));

            if (distance < distanceMin)
            {
                distanceMin    = distance;
                enemyPanzer    = panzer;
            }
        }

        return enemyPanzer;
    }

    /// <summary>
    /// 一番近い味方の戦車を探す
    /// </summary>
    protected Battle.BattlePanzer SearchPanzer_MyNear()
    {

        Battle.BattlePanzer enemyPanzer     = null;
        float distanceMin                   = float.MaxValue;

        // 味方を探す
        var groupArray = GetMyGroup(m_Panzer.group);

        // 一番近い戦車を探す
        foreach (var panzer in groupArray)
        {
            // 自分は除く
            if (panzer != m_Panzer)
            {
                // m_Panzer is skipped by reference, so the result is the nearest other ally, or
                // null when the panzer is alone.
                var distance = Vector2.Distance(
                    BattleManager.mapControl.GetHex2Pos(panzer.currentPos),
                    BattleManager.mapControl.GetHex2Pos(m_Panzer.currentPos));

                if (distance < distanceMin)
                {
                    distanceMin    = distance;
                    enemyPanzer    = panzer;
                }
            }
        }

        return enemyPanzer;
    }

    /// <summary>
    /// 一番HPが低い相手の戦車を探す
    /// </summary>
    protected Battle.BattlePanzer SearchPanzer_EnemyLifeMin()
    {

        Battle.BattlePanzer enemyPanzer     = null;
        int lifeMin                         = int.MaxValue;

        // 相手を探す
        var groupArray = GetEnemyGroup(m_Panzer.group);

        // 一番HPが低い戦車を探す
        foreach (var panzer in groupArray)
        {
            // The strict comparison keeps the first of several equal lows; a panzer with zero life
            // still counts if it is in the list.
            if (panzer.parameter.currentLife < lifeMin)
            {
                lifeMin        = panzer.parameter.currentLife;
                enemyPanzer    = panzer;
            }
        }

        return enemyPanzer;
    }

    /// <summary>
    /// 一番HPが低い自分の戦車を探す
    /// </summary>
    protected Battle.BattlePanzer SearchPanzer_MyLifeMin()
    {

        Battle.BattlePanzer enemyPanzer     = null;
        int lifeMin                         = int.MaxValue;

        // 味方を探す
        var groupArray = GetMyGroup(m_Panzer.group);

        // 一番HPが低い戦車を探す
        foreach (var panzer in groupArray)
        {
            // Unlike SearchPanzer_MyNear, this does not skip m_Panzer, so the panzer itself can be
            // returned.
            if (panzer.parameter.currentLife < lifeMin)
            {
                lifeMin        = panzer.parameter.currentLife;
                enemyPanzer    = panzer;
            }
        }

        return enemyPanzer;
    }

    /// <summary>
    /// 一番守備力が低い相手の戦車を探す
    /// </summary>
    protected Battle.BattlePanzer SearchPanzer_EnemyDefenseMin()
    {

        Battle.BattlePanzer enemyPanzer     = null;
        int defenseMin                      = int.MaxValue;

        // 相手を探す
        var groupArray = GetEnemyGroup(m_Panzer.group);

        // 一番守備力が低い戦車を探す
        foreach (var panzer in groupArray)
        {
            // Lowest defense wins, and the first of several equal values is kept.
            if (panzer.parameter.defense < defenseMin)
            {
                defenseMin     = panzer.parameter.defense;
                enemyPanzer    = panzer;
            }
        }

        return enemyPanzer;
    }

    /// <summary>
    /// 一番守備力が低い自分の戦車を探す
    /// </summary>
    protected Battle.BattlePanzer SearchPanzer_MyDefenseMin()
    {

        Battle.BattlePanzer enemyPanzer     = null;
        int defenseMin                      = int.MaxValue;

        // 味方を探す
        var groupArray = GetMyGroup(m_Panzer.group);

        // 一番守備力が低い戦車を探す
        foreach (var panzer in groupArray)
        {
            // As with the life search on the own side, m_Panzer itself is a candidate.
            if (panzer.parameter.defense < defenseMin)
            {
                defenseMin     = panzer.parameter.defense;
                enemyPanzer    = panzer;
            }
        }

        return enemyPanzer;
    }

    /// <summary>
    /// 相手のいるhexを探査
    /// </summary>
    protected Battle.BattlePanzer SearchPanzer_EnemyGroup(Vector2i hex)
    {
        // 相手を探す
        var groupArray = GetEnemyGroup(m_Panzer.group);

        // 対象となるヘックス座標にパンツァーがいるかを検査
        foreach (var panzer in groupArray)
        {
            // Requires an exact match on both hex coordinates; the first panzer found on the hex
            // is returned.
            if (panzer.currentPos.x == hex.x && panzer.currentPos.y == hex.y)
            {
                return panzer;
            }
        }

        return null;
    }

    /// <summary>
    /// 自分のいるhexを探査
    /// </summary>
    protected Battle.BattlePanzer SearchPanzer_MyGroup(Vector2i hex)
    {
        // 味方を探す
        var groupArray = GetMyGroup(m_Panzer.group);

        // 対象となるヘックス座標にパンツァーがいるかを検査
        foreach (var panzer in groupArray)
        {
            if (panzer.currentPos.x == hex.x && panzer.currentPos.y == hex.y)
            {
                return panzer;
            }
        }

        return null;
    }

    /// <summary>
    /// 指定された距離にいる相手Panzerを探索する
    /// </summary>
    protected System.Collections.Generic.List<Battle.BattlePanzer> SearchPanzer_EnemysDistance(Battle.BattlePanzer targetPanzer, float targetDist)
    {
        // 一致する座標リスト
        var matchHexArray = new System.Collections.Generic.List<Battle.BattlePanzer>();

        // 相手を探す
        var groupArray = GetEnemyGroup(targetPanzer.group);

        // 指定距離内の戦車を探す
        foreach (var panzer in groupArray)
        {
            // The side is chosen relative to targetPanzer, not m_Panzer; distance is in GetHex2Pos
            // units with a strict comparison, so a panzer exactly at targetDist is left out.
            var distance = Vector2.Distance(
                BattleManager.mapControl.GetHex2Pos(panzer.currentPos),
                BattleManager.mapControl.GetHex2Pos(targetPanzer.currentPos));

            // 現在位置から指定された距離内かどうか調べる
            if (distance < targetDist)
            {
                matchHexArray.Add(panzer);
            }
        }

        return matchHexArray;
    }

    /// <summary>
    /// 指定されたPanzerが攻撃できる相手を探す
    /// </summary>
    protected System.Collections.Generic.List<Battle.BattlePanzer> SearchPanzer_EnemysAttack(Battle.BattlePanzer attackPanzer)
    {
        // 一致する座標リスト
        var matchHexArray = new System.Collections.Generic.List<Battle.BattlePanzer>();

        // 相手を探す
        var groupArray = GetEnemyGroup(attackPanzer.group);

        // 攻撃範囲内の戦車を探す
        foreach (var panzer in groupArray)
        {
            // A panzer is listed when its hex lies in attackPanzer's attack range for
            // attackPanzer's current facing.
            if(CheckAttack(panzer.currentPos, attackPanzer))
            {
                matchHexArray.Add(panzer);
            }
        }

        return matchHexArray;
    }

    /// <summary>
    /// 指定されたPanzerが攻撃できる味方を探す
    /// </summary>
    protected System.Collections.Generic.List<Battle.BattlePanzer> SearchPanzer_MysAttack(Battle.BattlePanzer attackPanzer)
    {
        // 一致する座標リスト
        var matchHexArray = new System.Collections.Generic.List<Battle.BattlePanzer>();

        // 味方を探す
        var groupArray = GetMyGroup(attackPanzer.group);

        // 攻撃範囲内の戦車を探す
        foreach (var panzer in groupArray)
        {
            // 自分は除く
            if (panzer == attackPanzer)
            {
                continue;
            }

            if(CheckAttack(panzer.currentPos, attackPanzer))
            {
                matchHexArray.Add(panzer);
            }
        }

        return matchHexArray;
    }

    /// <summary>
    /// 指定された座標に対して攻撃できる相手を探索する
    /// </summary>
    protected System.Collections.Generic.List<Battle.BattlePanzer> SearchPanzer_EnemysAttackEnemys(Vector2i hex)
    {
        // 一致する座標リスト
        var matchHexArray = new System.Collections.Generic.List<Battle.BattlePanzer>();

        // 相手を探す
        var groupArray = GetEnemyGroup(m_Panzer.group);

        // 指定座標を攻撃できる戦車を探す
        foreach (var panzer in groupArray)
        {
            // The roles are swapped here: each enemy's own range and facing are tested against
            // hex, which gives the enemies that could fire on it.
            if(CheckAttack(hex, panzer))
            {
                matchHexArray.Add(panzer);
            }
        }

        return matchHexArray;
    }

    /// <summary>
    /// 指定された座標に対して攻撃できる味方を探索する
    /// </summary>
    protected System.Collections.Generic.List<Battle.BattlePanzer> SearchPanzer_MysAttackMys(Vector2i hex)
    {
        // 一致する座標リスト
        var matchHexArray = new System.Collections.Generic.List<Battle.BattlePanzer>();

        // 味方を探す
        var groupArray = GetMyGroup(m_Panzer.group);

        // 指定座標を攻撃できる戦車を探す
        foreach (var panzer in groupArray)
        {
            if(CheckAttack(hex, panzer))
            {
                matchHexArray.Add(panzer);
            }
        }

        return matchHexArray;
    }

    // 指定された座標に攻撃できる相手を1体探す
    protected Battle.BattlePanzer SearchPanzer_EnemyAttack(Vector2i hex)
    {
        var groupArray = GetEnemyGroup(m_Panzer.group);

        foreach (var panzer in groupArray)
        {
            // Returns only the first match in list order, or null when none matches.
            if (CheckAttack(hex, panzer))
            {
                return panzer;
            }
        }

        return null;
    }

    // 指定された座標に攻撃できる味方を1体探す
    protected Battle.BattlePanzer SearchPanzer_MyAttack(Vector2i hex)
    {
        var groupArray = GetMyGroup(m_Panzer.group);

        foreach (var panzer in groupArray)
        {
            if (CheckAttack(hex, panzer))
            {
                return panzer;
            }
        }

        return null;
    }

    /// <summary>
    /// 指定された範囲内にいる相手Panzerを探索する
    /// </summary>
    protected System.Collections.Generic.List<Battle.BattlePanzer> SearchPanzer_EnemysHex(Battle.BattlePanzer targetPanzer, Vector2i hexRange)
    {
        // 一致する座標リスト
        var matchHexArray = new System.Collections.Generic.List<Battle.BattlePanzer>();

        // 相手を探す
        var groupArray = GetEnemyGroup(targetPanzer.group);

        // The box corners come from HexOffset with the negated range and the given range, and the
        // test below is inclusive on both axes in raw hex coordinates.
        var hexLeftTop      = BattleUtil.HexOffset(targetPanzer.currentPos, new Vector2i(-hexRange.x, -hexRange.y));
        var hexRightBottom  = BattleUtil.HexOffset(targetPanzer.currentPos,  hexRange);

        // 範囲内の戦車を探す
        foreach (var panzer in groupArray)
        {
            // 現在位置から指定された距離内かどうか調べる
            if (hexLeftTop.x <= panzer.currentPos.x && hexRightBottom.x >= panzer.currentPos.x && hexLeftTop.y <= panzer.currentPos.y && hexRightBottom.y >= panzer.currentPos.y)
            {
                matchHexArray.Add(panzer);
            }
        }

        return matchHexArray;
    }

    /// <summary>
    /// 指定された範囲内にいる味方Panzerを探索する
    /// </summary>
    protected System.Collections.Generic.List<Battle.BattlePanzer> SearchPanzer_MysHex(Battle.BattlePanzer targetPanzer, Vector2i hexRange)
    {
        // 一致する座標リスト
        var matchHexArray = new System.Collections.Generic.List<Battle.BattlePanzer>();

        // 味方を探す
        var groupArray = GetMyGroup(targetPanzer.group);

        var hexLeftTop      = BattleUtil.HexOffset(targetPanzer.currentPos, new Vector2i(-hexRange.x, -hexRange.y));
        var hexRightBottom  = BattleUtil.HexOffset(targetPanzer.currentPos,  hexRange);

        // 範囲内の戦車を探す
        foreach (var panzer in groupArray)
        {
            // 自分は除く
            if (targetPanzer == panzer)
            {
                // The centre panzer itself is never reported.
                continue;
            }

            // 現在位置から指定された距離内かどうか調べる
            if (hexLeftTop.x <= panzer.currentPos.x && hexRightBottom.x >= panzer.currentPos.x && hexLeftTop.y <= panzer.currentPos.y && hexRightBottom.y >= panzer.currentPos.y)
            {
                matchHexArray.Add(panzer);
            }
        }

        return matchHexArray;
    }

    /// <summary>
    /// 相手をランダムに取る
    /// </summary>
    protected Battle.BattlePanzer SearchPanzer_EnemyRand()
    {
        // 相手を探す
        var groupArray = GetEnemyGroup(m_Panzer.group);

        // Picks an index from RandomRange(0, Count-1); the enemy list must not be empty, or the
        // indexer throws.
        var rand = BattleUtil.RandomRange(0, groupArray.Count-1);

        return groupArray[rand];
    }

    /// <summary>
    /// 自分の前方にいる味方戦車を探索
    /// </summary>
    protected Battle.BattlePanzer SearchPanzer_MyFront()
    {

        // 味方を探す
        var groupArray = GetMyGroup(m_Panzer.group);

        // Looks exactly one hex ahead along the current facing and returns the ally standing
        // there, or null.
        var frontHex = GetFrontHex(m_Panzer.currentPos, m_Panzer.currentDirection, 1);
        // 前方の戦車を探す
        foreach (var panzer in groupArray)
        {
            if(panzer.currentPos.x == frontHex.x && panzer.currentPos.y == frontHex.y)
            {
                return panzer;
            }
        }

        return null;
    }

    #endregion

    #region "方向系"

    /// <summary>
    /// 指定の方角のHex座標を1ヘックス分取得する
    /// </summary>
    protected Vector2i GetFrontHex(Vector2i hex, Battle.Direction direction, int pos)
    {
        // pos is the step count passed through to GetDirectionHex.
        return GetDirectionHex(hex, direction, pos);
    }

    /// <summary>
    /// 指定の方角と対極のHex座標を1ヘックス分取得する
    /// </summary>
    protected Vector2i GetBackHex(Vector2i hex, Battle.Direction direction, int pos)
    {
        // Right is kept as the fallback when the direction is not one of the six named ones.
        var opDirection = Battle.Direction.Right;

        switch(direction)
        {
            case Battle.Direction.Right:       opDirection = Battle.Direction.Left;        break;
            case Battle.Direction.TopRight:    opDirection = Battle.Direction.BottomLeft;  break;
            case Battle.Direction.TopLeft:     opDirection = Battle.Direction.BottomRight; break;
            case Battle.Direction.Left:        opDirection = Battle.Direction.Right;       break;
            case Battle.Direction.BottomLeft:  opDirection = Battle.Direction.TopRight;    break;
            case Battle.Direction.BottomRight: opDirection = Battle.Direction.TopLeft;     break;
            default: break;
        }

        return GetDirectionHex(hex, opDirection, pos);
    }

    /// <summary>
    /// 指定の方角に1ヘックス分取得する
    /// </summary>
    protected Vector2i GetDirectionHex(Vector2i hex, Battle.Direction direction, int pos)
    {
        // The flag is set for odd y; on those rows TopRight and BottomRight also shift x right,
        // while on even rows TopLeft and BottomLeft shift x left. For example, TopRight from (3,4)
        // gives (3,5), and TopRight from (3,5) gives (4,6).
        bool evenRow = false;

        if (hex.y % 2 != 0)
        {
            evenRow = true;
        }

        var nextHex = new Vector2i((Vector2)hex);

        switch (direction)
        {
            case Battle.Direction.Right:
                nextHex.x += pos;
                break;
            case Battle.Direction.TopRight:
                if (evenRow)
                {
                    nextHex.x += pos;
                }
                nextHex.y += pos;
                break;
            case Battle.Direction.TopLeft:
                if (!evenRow)
                {
                    nextHex.x -= pos;
                }
                nextHex.y += pos;
                break;
            case Battle.Direction.Left:
                nextHex.x -= pos;
                break;
            case Battle.Direction.BottomLeft:
                if (!evenRow)
                {
                    nextHex.x -= pos;
                }
                nextHex.y -= pos;
                break;
            case Battle.Direction.BottomRight:
                if (evenRow)
                {
                    nextHex.x += pos;
                }
                nextHex.y -= pos;
                break;
            default:
                // Any other direction value returns the hex unchanged after logging.
                CMNDebug.LogError("角度種類がおかしいです。 = " + direction);
                break;
        }

        return nextHex;
    }

    /// <summary>
    /// 移動方向を取得
    /// </summary>
    /// <param name="_nowHex">現在のHex</param>
    /// <param name="_nextHex">次のHex</param>
    protected Battle.Direction GetDir(Vector2i _nowHex, Vector2i _nextHex) {

        // Only the signs of the difference and the row parity of _nowHex are used, which matches
        // GetDirectionHex for adjacent hexes: (3,4) to (3,5) gives TopRight, and (3,5) to (4,6)
        // gives TopRight. A zero difference falls into the y == 0 branch and returns Left.
        var dirHex = _nextHex - _nowHex;

        if (dirHex.y == 0)
        {
            if (dirHex.x > 0)
            {
                return Battle.Direction.Right;
            }
            else
            {
                return Battle.Direction.Left;
            }
        }
        else if (_nowHex.y % 2 == 0)
        {
            if (dirHex.x == 0)
            {
                if (dirHex.y > 0)
                {
                    return Battle.Direction.TopRight;
                }
                else
                {
                    return Battle.Direction.BottomRight;
                }
            }
            else
            {
                if (dirHex.y > 0)
                {
                    return Battle.Direction.TopLeft;
                }
                else
                {
                    return Battle.Direction.BottomLeft;
                }
            }
        }
        else
        {
            if (dirHex.x == 0)
            {
                if (dirHex.y > 0)
                {
                    return Battle.Direction.TopLeft;
                }
                else
                {
                    return Battle.Direction.BottomLeft;
                }
            }
            else
            {
                if (dirHex.y > 0)
                {
                    return Battle.Direction.TopRight;
                }
                else
                {
                    return Battle.Direction.BottomRight;
                }
            }
        }
    }

    #endregion

    #region "チェック系"

    /// <summary>
    /// 移動可能かチェック
    /// </summary>
    protected bool CheckHex(Vector2i hex, bool enemyGroupCheck = false, bool myGroupCheck = false, bool myselfCheck = false)
    {

        var ret = true;

        // A hex with no map info counts as enterable; otherwise no_entry decides.
        var hexInfo = BattleManager.mapControl.GetHexInfo(hex);
        if (hexInfo != null) {
            ret = !hexInfo.no_entry;
        }

        // 相手の戦車がいるかどうか
        if (ret && enemyGroupCheck && SearchPanzer_EnemyGroup(hex) != null)
        {
            // The occupancy checks run only when the terrain allows entry, and each one is
            // switched on by its own flag.
            return false;
        }

        if (ret) {

            // 自分の座標かどうか
            if (myselfCheck)
            {
                if (m_Panzer.currentPos.x == hex.x && m_Panzer.currentPos.y == hex.y)
                {
                    return false;
                }
            }

            // 味方の戦車がいるかどうか
            if (myGroupCheck && SearchPanzer_MyGroup(hex) != null)
            {
                // SearchPanzer_MyGroup does not skip m_Panzer, so with myGroupCheck set, the
                // panzer's own hex is also rejected when the panzer is in its group list.
                return false;
            }
        }

        return ret;
    }

    /// <summary>
    /// 移動可能かチェック
    /// </summary>
    protected Vector2i CheckHexMove(Vector2i hex, int type, bool enemyGroupCheck = false, bool myGroupCheck = false, bool myselfCheck = false)
    {
        // A hex that passes is used as it stands; otherwise the six neighbours are tried in
        // Direction order from Right up to Max, and the first that passes is returned.
        if (CheckHex(hex, enemyGroupCheck, myGroupCheck, myselfCheck))
        {
            return hex;
        }

        // 指定したヘックスが移動できない場合移動できるヘックスを探索する
        // 縦列6方向の座標を取得する
        for (var dir = Battle.Direction.Right; dir < Battle.Direction.Max; ++dir)
        {
            var ckHex = (Vector2)GetDirectionHex(hex, dir, 1);
            if (CheckHex((Vector2i)ckHex, enemyGroupCheck, myGroupCheck, myselfCheck))
            {
                // 改めて移動先を指定する
                return (Vector2i)ckHex;
            }
        }

        // When neither the hex nor any neighbour passes, the original hex comes back unchanged, so
        // callers can receive a blocked hex.
        return hex;
    }

    /// <summary>
    /// Panzerが入った演算対象ヘックス座が攻撃可能範囲かチェック
    /// </summary>
    protected bool CheckAttack(Vector2i targetHex, Battle.BattlePanzer panzer)
    {
        // The range offsets are taken for the panzer's current facing, placed relative to its
        // position with HexOffset, and compared exactly with targetHex.
        var targetPos = panzer.currentPos;

        // 攻撃範囲を取得する
        var attackRangeArray = panzer.GetAttackRange(panzer.currentDirection);

        // 攻撃範囲を確認
        foreach (var attackRange in attackRangeArray)
        {
            // 攻撃範囲座標をパンツァー座標でオフセットを実施
            var attackPos = BattleUtil.HexOffset(targetPos, attackRange);

            if (attackPos.x == targetHex.x && attackPos.y == targetHex.y)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 指定された距離離れている相手Panzerを避けた場所を探索する
    /// </summary>
    /// <param name="distance">現在位置からの距離</param>
    /// <param name="typeCount">方式</param>
    /// <returns>目標座標</returns>
    protected Vector2i CheckDistanceOutOfPosition(Battle.BattlePanzer panzer, float distance, int typeCount = 0)
    {
        // 現在位置から指定された距離内にいるプレイヤーを探索
        var enemyHexArray = SearchPanzer_EnemysDistance(panzer, distance);

        // 避けた座標を探索する
        return CheckOutOfPosition(panzer.currentPos, enemyHexArray, typeCount);
    }

    /// <summary>
    /// 指定された範囲離れている相手Panzerを避けた場所を探索する
    /// </summary>
    /// <param name="hexLimits">現在位置からのヘックス座標</param>
    /// <param name="typeCount">方式</param>
    /// <returns>目標座標</returns>
    protected Vector2i CheckHexOutOfPosition(Battle.BattlePanzer panzer, Vector2i hexLimits, int typeCount = 0)
    {
        // 現在位置から指定されたヘックス座標内にいるプレイヤーを探索
        var enemyHexArray = SearchPanzer_EnemysHex(panzer, hexLimits);

        // 避けた座標を探索する
        return CheckOutOfPosition(panzer.currentPos, enemyHexArray, typeCount);
    }

    /// <summary>
    /// 指定された座標が攻撃できる相手Panzerを避けた場所を探索する
    /// </summary>
    /// <param name="hex">対象のヘックス座標</param>
    /// <param name="typeCount">方式</param>
    /// <returns>目標座標</returns>
    protected Vector2i CheckAttackOutOfPosition(Vector2i hex, int typeCount = 0)
    {
        // 指定座標を攻撃できる相手を探索
        var enemyHexArray = SearchPanzer_EnemysAttackEnemys(hex);

        // 避けた座標を探索する
        return CheckOutOfPosition(hex, enemyHexArray, typeCount);
    }

    /// <summary>
    /// 指定された座標から避けるように座標を探索する
    /// </summary>
    /// <param name="typeCount">方式</param>
    /// <returns>目標座標</returns>
    protected Vector2i CheckOutOfPosition(Vector2i hex, System.Collections.Generic.List<Battle.BattlePanzer> enemyArray, int typeCount = 0)
    {
        // An empty enemy list skips all of this and returns hex unchanged.
        if (enemyArray.Count > 0)
        {
            // 相手の密集場所から範囲を調べる

            var searchArray = new System.Collections.Generic.List<AISortData>();

            var index = 0;

            // 角度index作成
            foreach(var enemy in enemyArray)
            {
                // Atan2 takes (dy, dx) here, so this bearing is measured from the x axis, as the
                // Cos/Sin step below expects.
                float rad = (float)System.Math.Atan2(
                    m_Panzer.currentPos.y - enemy.currentPos.y,
                    m_Panzer.currentPos.x - enemy.currentPos.x
                    );

                searchArray.Add(new AISortData(index, rad));

                index++;
            }

            float radDiff   = 0;
            int   searchNum = 0;

            // With several enemies, bearings are sorted in descending order, each entry gets the
            // gap to the next bearing, and the last entry gets the gap back to the first plus 2π;
            // entries are then sorted by gap ascending. For example, bearings 2.0, 1.0 and -1.0
            // give gaps 1.0, 2.0 and about 3.28, so typeCount 0 picks the entry at 2.0 and heads
            // 2.0 - 0.5 = 1.5.
            if(searchArray.Count > 1)
            {           
                // 角度で降順
                searchArray.Sort((a, b) => {
                   return a.radian - b.radian > 0 ? -1 : 
                          a.radian - b.radian < 0 ?  1 : 0;
                });

                // 角度差を調べる
                float zeroChk = 0;
                for (int i = 0; i < searchArray.Count - 1; i++) {

                    searchArray[i].diffRad = System.Math.Abs(searchArray[i].radian - searchArray[i+1].radian);
                }

                searchArray[searchArray.Count - 1].diffRad = (float)System.Math.Abs(searchArray[searchArray.Count - 1].radian + (System.Math.PI * 2.0f) - searchArray[0].radian);

                // 角度差で昇順
                searchArray.Sort((a, b) => {
                   return a.diffRad - b.diffRad >  0 ? 1 : 
                          a.diffRad - b.diffRad <  0 ? -1 : 0;
                });
            
                // 指定した番目の角度差を探す
                if (typeCount < searchArray.Count)
                {
                    // no is the enemy's index in enemyArray, so searchNum later chooses which
                    // enemy's distance sets the step length.
                    searchNum       = searchArray[typeCount].no;
                    radDiff         = fmodfPI(searchArray[typeCount].radian - (searchArray[typeCount].diffRad / 2.0f) + zeroChk);
                }
                else
                {
                    // Running past the last gap falls back to hex or to a neighbour that is
                    // enterable, has no enemy on it and is not the panzer's own hex.
                    return CheckHexMove(hex, 0, true, false, true);
                }
            }
            else
            {
                // 一つの場合
                if (typeCount == 0)
                {
                    // 逆から攻める
                    radDiff = fmodfPI(searchArray[searchNum].radian + (float)System.Math.PI);
                }
                else if(typeCount == 1)
                {
                    // 90度斜めから攻める
                    radDiff = fmodfPI(searchArray[searchNum].radian + (float)(System.Math.PI / 2.0f));
                }
                else if(typeCount == 2)
                {
                    // -90度斜めから攻める
                    radDiff = fmodfPI(searchArray[searchNum].radian - (float)(System.Math.PI / 2.0f));
                }
                else
                {
                    // A lone enemy allows typeCount 0 (bearing turned by π), 1 (plus π/2) and 2
                    // (minus π/2); any higher count ends in the same neighbour fallback as the
                    // multi-enemy case.
                    return CheckHexMove(hex, 0, true, false, true);
                }
            }


            // 自分と二番目の近い座標から新しい座標を探す
            var pos = BattleManager.mapControl.GetHex2Pos(m_Panzer.currentPos);
            // The step length is the distance from the panzer to the chosen enemy, raised to
            // HEX_SIZE when shorter; for example, an enemy 40 units away still gives a 64-unit
            // step.
            var dist = Vector2.Distance(pos, BattleManager.mapControl.GetHex2Pos(enemyArray[searchNum].currentPos));

            // 一定以下は切り上げる
            if (dist < HEX_SIZE)
            {
                dist = HEX_SIZE;
            }

            // 目標地点を計算
            var nextPos = new Vector2(
                (float)(pos.x + System.Math.Cos(radDiff) * dist), 
                (float)(pos.y + System.Math.Sin(radDiff) * dist)
                );

            // The point is the panzer's GetHex2Pos position moved by that length along radDiff and
            // converted back to a hex; the bearing itself comes from hex-index differences, while
            // the step is taken in GetHex2Pos space.
            var nextHex = BattleManager.mapControl.GetPos2Hex(nextPos);

            // 目標地点が移動できなかったら次の座標を調べる
            if (!CheckHex(nextHex, true, false, false) && typeCount < 8)
            {
                // A goal that is no-entry or holds an enemy is retried with the next typeCount;
                // the typeCount < 8 cap and the per-branch limits above bound the recursion.
                return CheckOutOfPosition(hex, enemyArray, typeCount + 1);
            }

            // 目標地点にいれる場合（移動先が味方がいることはない。指定する関数からそう）
            return nextHex;
        }

        return hex;
    }

    /// <summary>
    /// fmodfのC++実装Cの剰余演算子は、被除数の符号とおなじ
    /// </summary>
    public float fmodf(float x, float y) {

        // Truncating division keeps the sign of the remainder equal to the sign of x: fmodf(-7, 3)
        // = -7 - (-2)*3 = -1, while fmodf(7, 3) = 1.
        return x - (int)(x / y) * y;
    }

    /// <summary>
    /// -π～π版
    /// </summary>
    public float fmodfPI(float x) {

        // Wraps an angle into about -π..π by shifting it by π, taking the truncated remainder by
        // 2π and shifting back. For example, 4.0 - π ≈ 0.858 is positive, its remainder is 0.858,
        // and minus π gives about -2.283, which equals 4.0 - 2π; 0 gives -π, remainder -π, plus π
        // gives 0.
        x -= (float)System.Math.PI;

        return (x > 0) ? fmodf(x, (float)System.Math.PI * 2.0f) - (float)System.Math.PI :
                         fmodf(x, (float)System.Math.PI * 2.0f) + (float)System.Math.PI;
    }

    #endregion
    #region 条件判断

    ////////////////////////////////
    //  条件判断

    protected bool Cnd000(AIConditionData info)
    {
        // Filler for unused table slots; it always returns true, so a judge made only of these
        // passes.
        return true;
    }

    protected bool Cnd001(AIConditionData info)
    {
        bool ret = true;

        // Nested AND: checks condParam2 records starting at condParam1 in conds through
        // CheckCondition, so one entry can include other grouped entries; a count of 0 passes.
        for (int i = 0; i < info.condParam2; ++i)
        {
            var index = info.condParam1 + i;

            if (!CheckCondition(m_AIData.conds[index]))
            {
                ret = false;
                break;
            }
        }

        return ret;
    }

    protected bool Cnd002(AIConditionData info)
    {
        // Passes when condParam1 exceeds the roll from RandomRange(0, 99), so a larger condParam1
        // passes more often.
        int chk = BattleUtil.RandomRange(0, 99);
        if (info.condParam1 > chk)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd003(AIConditionData info)
    {
        // Inclusive: condParam1 3 passes from turn 3 on, and Cnd004 with 3 passes up to and
        // including turn 3.
        if (info.condParam1 <= m_Turn)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd004(AIConditionData info)
    {
        if (info.condParam1 >= m_Turn)
        {
            return true;
        }

        return false;
    }


    protected bool Cnd010(AIConditionData info)
    {
        // Passes when at least one enemy lies in the panzer's own attack range for its current
        // facing; Cnd011 is its negation.
        var enemyArray = SearchPanzer_EnemysAttack(m_Panzer);

        if (enemyArray.Count > 0)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd011(AIConditionData info)
    {
        var enemyArray = SearchPanzer_EnemysAttack(m_Panzer);

        if (enemyArray.Count <= 0)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd012(AIConditionData info)
    {
        // condParam1 is a distance in GetHex2Pos units compared strictly, and the condition passes
        // when any enemy is closer; Cnd013 is its negation.
        var enemyArray = SearchPanzer_EnemysDistance(m_Panzer, info.condParam1);

        if (enemyArray.Count > 0)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd013(AIConditionData info)
    {
        var enemyArray = SearchPanzer_EnemysDistance(m_Panzer, info.condParam1);

        if (enemyArray.Count <= 0)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd014(AIConditionData info)
    {
        // condParam1 and condParam2 are the x and y half-sizes of the inclusive hex box around the
        // panzer, and the condition passes when any enemy is inside; Cnd015 is its negation.
        var enemyArray = SearchPanzer_EnemysHex(m_Panzer, new Vector2i(info.condParam1, info.condParam2));

        if (enemyArray.Count > 0)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd015(AIConditionData info)
    {
        var enemyArray = SearchPanzer_EnemysHex(m_Panzer, new Vector2i(info.condParam1, info.condParam2));

        if (enemyArray.Count <= 0)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd016(AIConditionData info)
    {
        // Passes when some enemy's attack range, for that enemy's facing, covers the panzer's hex;
        // Cnd017 is its negation.
        var enemyArray = SearchPanzer_EnemysAttackEnemys(m_Panzer.currentPos);

        if (enemyArray.Count > 0)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd017(AIConditionData info)
    {
        var enemyArray = SearchPanzer_EnemysAttackEnemys(m_Panzer.currentPos);

        if (enemyArray.Count <= 0)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd018(AIConditionData info)
    {
        // Runs the same test as Cnd012 with the same parameter, so both give the same result.
        var enemyArray = SearchPanzer_EnemysDistance(m_Panzer, info.condParam1);

        if (enemyArray.Count > 0)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd019(AIConditionData info)
    {
        // Runs the same test as Cnd013.
        var enemyArray = SearchPanzer_EnemysDistance(m_Panzer, info.condParam1);

        if (enemyArray.Count <= 0)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd020(AIConditionData info)
    {
        // Runs the same test as Cnd014.
        var enemyArray = SearchPanzer_EnemysHex(m_Panzer, new Vector2i(info.condParam1, info.condParam2));

        if (enemyArray.Count > 0)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd021(AIConditionData info)
    {
        // Runs the same test as Cnd015.
        var enemyArray = SearchPanzer_EnemysHex(m_Panzer, new Vector2i(info.condParam1, info.condParam2));

        if (enemyArray.Count <= 0)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd025(AIConditionData info)
    {
        // Always fails, so any judge that includes condition 25 never passes.
        return false;
    }


    protected bool Cnd030(AIConditionData info)
    {
        // Life percentage truncated toward zero: currentLife 37 of maxLife 120 is 30.83, which
        // becomes 30, so condParam1 30 passes and 31 fails.
        int life = (int)((float)m_Panzer.parameter.currentLife / (float)m_Panzer.parameter.maxLife * 100.0f);

        if (life >= info.condParam1)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd031(AIConditionData info)
    {
        // Same percentage compared with <=; Cnd030 and Cnd031 both pass when the percentage equals
        // condParam1.
        int life = (int)((float)m_Panzer.parameter.currentLife / (float)m_Panzer.parameter.maxLife * 100.0f);

        if (life <= info.condParam1)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd032(AIConditionData info)
    {

        // Uses the flag panzer of the panzer's own side; without one, both this and Cnd033 fail
        // rather than pass.
        var enemy = SearchPanzer_MyFlag();

        if (enemy == null)
        {
            return false;
        }

        int life = (int)((float)enemy.parameter.currentLife / (float)enemy.parameter.maxLife * 100.0f);

        if (life >= info.condParam1)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd033(AIConditionData info)
    {
        var enemy = SearchPanzer_MyFlag();

        if (enemy == null)
        {
            return false;
        }

        int life = (int)((float)enemy.parameter.currentLife / (float)enemy.parameter.maxLife * 100.0f);

        if (life <= info.condParam1)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd034(AIConditionData info)
    {
        // Uses the own side's leader; a missing leader makes both this and Cnd035 fail.
        var leader = SearchPanzer_MyLeader();

        if (leader == null)
        {
            return false;
        }

        int life = (int)((float)leader.parameter.currentLife / (float)leader.parameter.maxLife * 100.0f);

        if (life >= info.condParam1)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd035(AIConditionData info)
    {
        var leader = SearchPanzer_MyLeader();

        if (leader == null)
        {
            return false;
        }

        int life = (int)((float)leader.parameter.currentLife / (float)leader.parameter.maxLife * 100.0f);

        if (life <= info.condParam1)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd040(AIConditionData info)
    {
        // Uses the enemy side's flag panzer; a missing flag makes both this and Cnd041 fail.
        var enemy = SearchPanzer_EnemyFlag();

        if (enemy == null)
        {
            return false;
        }

        int life = (int)((float)enemy.parameter.currentLife / (float)enemy.parameter.maxLife * 100.0f);

        if (life >= info.condParam1)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd041(AIConditionData info)
    {
        var enemy = SearchPanzer_EnemyFlag();

        if (enemy == null)
        {
            return false;
        }

        int life = (int)((float)enemy.parameter.currentLife / (float)enemy.parameter.maxLife * 100.0f);

        if (life <= info.condParam1)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd042(AIConditionData info)
    {
        // Uses the enemy side's leader; a missing leader makes both this and Cnd043 fail.
        var enemy = SearchPanzer_EnemyLeader();

        if (enemy == null)
        {
            return false;
        }

        int life = (int)((float)enemy.parameter.currentLife / (float)enemy.parameter.maxLife * 100.0f);

        if (life >= info.condParam1)
        {
            return true;
        }

        return false;
    }

    protected bool Cnd043(AIConditionData info)
    {
        var enemy = SearchPanzer_EnemyLeader();

        if (enemy == null)
        {
            return false;
        }

        int life = (int)((float)enemy.parameter.currentLife / (float)enemy.parameter.maxLife * 100.0f);

        if (life <= info.condParam1)
        {
            return true;
        }

        return false;
    }

    #endregion
    #region 行動

    ////////////////////////////////
    //  行動

    /// <summary>
    /// 現在位置を目標にする
    /// </summary>
    protected void Job000(AIJobData info, AIAction action)
    {
        // Clears the reuse countdown and sets a one-hex route at the current position with the
        // current facing.
        ResetSameCalcCount();
        SetMoveDataPresentHex();
    }

    /// <summary>
    /// 一番近い相手に向かっていく
    /// </summary>
    protected void Job001(AIJobData info, AIAction action)
    {
        // While the countdown is positive, each call spends one and tries to trim the existing
        // route to the current hex; if the panzer is on that route, it is kept and no new goal is
        // computed.
        if (m_SameCalcCount > 0)
        {
            m_SameCalcCount--;

            if (CalcSameTarget())
            {
                return;
            }

        }

        var hex     = m_TargetHex;
        int dir     = -1;

        // 対象
        if (m_TargetHex == null)
        {
            // Target priority is m_TargetHex, then m_TargetPanzer, then the nearest enemy. For an
            // enemy target, CheckHexMove with the enemy and ally checks rejects the enemy's own
            // hex and moves the goal to the first free neighbour in Direction order, and the
            // facing points toward the enemy.
            var enemy   = m_TargetPanzer;
            if (enemy == null)
            {
                enemy   = SearchPanzer_EnemyNear();
            }
            hex         = CheckHexMove(new Vector2i(enemy.currentPos.x, enemy.currentPos.y), 0, true, true);
            dir         = (int)GetDir(m_Panzer.currentPos, enemy.currentPos);
        }

        // A countdown of 12 lets later calls follow this route, clipped by SetSameCalcCount to the
        // route length minus 2.
        CalcTargetPos(hex, dir, 12);
    }

    /// <summary>
    /// フラグ戦車かそうでないかで、向かってくる
    /// </summary>
    protected void Job002(AIJobData info, AIAction action)
    {
        if (m_SameCalcCount > 0)
        {
            m_SameCalcCount--;

            if (CalcSameTarget())
            {
                return;
            }

        }

        var hex     = m_TargetHex;
        int dir     = -1;

        // 対象
        if (m_TargetHex == null)
        {
            var enemy   = m_TargetPanzer;
            if (enemy == null)
            {
                // Tries the enemy flag panzer first and uses the nearest enemy when that side has
                // no flag.
                enemy   = SearchPanzer_EnemyFlag();
                if (enemy == null)
                {
                    enemy   = SearchPanzer_EnemyNear();
                }
            }
            hex         = CheckHexMove(new Vector2i(enemy.currentPos.x, enemy.currentPos.y), 0, true, true);
            dir         = (int)GetDir(m_Panzer.currentPos, enemy.currentPos);
        }

        CalcTargetPos(hex, dir, 12);
    }

    /// <summary>
    /// ＨＰが一番低い敵に向かっていく
    /// </summary>
    protected void Job003(AIJobData info, AIAction action)
    {
        if (m_SameCalcCount > 0)
        {
            m_SameCalcCount--;

            if (CalcSameTarget())
            {
                return;
            }

        }

        var hex     = m_TargetHex;
        int dir     = -1;

        // 対象
        if (m_TargetHex == null)
        {
            var enemy   = m_TargetPanzer;
            if (enemy == null)
            {
                // Lowest current life is chosen first, and ties go to the earliest entry in the
                // enemy list.
                enemy   = SearchPanzer_EnemyLifeMin();
                if (enemy == null)
                {
                    enemy   = SearchPanzer_EnemyNear();
                }
            }
            hex         = CheckHexMove(new Vector2i(enemy.currentPos.x, enemy.currentPos.y), 0, true, true);
            dir         = (int)GetDir(m_Panzer.currentPos, enemy.currentPos);
        }

        CalcTargetPos(hex, dir, 12);
    }

    /// <summary>
    /// 防御力が一番低い敵に向かっていく
    /// </summary>
    protected void Job004(AIJobData info, AIAction action)
    {
        if (m_SameCalcCount > 0)
        {
            m_SameCalcCount--;

            if (CalcSameTarget())
            {
                return;
            }

        }

        var hex     = m_TargetHex;
        int dir     = -1;

        // 対象
        if (m_TargetHex == null)
        {
            var enemy   = m_TargetPanzer;
            if (enemy == null)
            {
                // Lowest defense is chosen first, with the same tie rule.
                enemy   = SearchPanzer_EnemyDefenseMin();
                if (enemy == null)
                {
                    enemy   = SearchPanzer_EnemyNear();
                }
            }
            hex         = CheckHexMove(new Vector2i(enemy.currentPos.x, enemy.currentPos.y), 0, true, true);
            dir         = (int)GetDir(m_Panzer.currentPos, enemy.currentPos);
        }

        CalcTargetPos(hex, dir, 12);
    }

    /// <summary>
    /// 指定された距離内の相手の範囲より指定数避けた位置につく
    /// </summary>
    protected void Job010(AIJobData info, AIAction action)
    {
        // jobParam1 is the distance limit for the enemies to avoid, and the escape point gets only
        // the no-entry neighbour adjustment; unlike Job001 to Job004, this job does not consult
        // the countdown, so it recomputes its goal on every call.
        Vector2i hex    = CheckDistanceOutOfPosition(m_Panzer, info.jobParam1, 0);
        hex             = CheckHexMove(hex, 0, false);

        CalcTargetPos(hex, -1, 2);
    }

    /// <summary>
    /// 指定された範囲内の相手の範囲より指定数避けた位置につく
    /// </summary>
    protected void Job011(AIJobData info, AIAction action)
    {
        // jobParam1 and jobParam2 are the half-sizes of the hex box that selects the enemies to
        // avoid.
        Vector2i hex    = CheckHexOutOfPosition(m_Panzer, new Vector2i(info.jobParam1, info.jobParam2), 0);
        hex             = CheckHexMove(hex, 0, false);

        CalcTargetPos(hex, -1, 2);
    }

    /// <summary>
    /// 攻撃を受けない場所につく
    /// </summary>
    protected void Job012(AIJobData info, AIAction action)
    {
        // Avoids the enemies whose attack range covers the current hex; with none, the current hex
        // stays the goal and CalcTargetPos holds position.
        Vector2i hex    = CheckAttackOutOfPosition(m_Panzer.currentPos);
        hex             = CheckHexMove(hex, 0, false);

        CalcTargetPos(hex, -1, 2);
    }

    #endregion

    /// <summary>
    /// 指定の座標と方向で行動する目標値をmoveDataに格納
    /// </summary>
    protected void CalcTargetPos(Vector2i targetPos, int dir, int count)
    {
        // 移動量座標を計算
        var dist = new Vector2i(
            System.Math.Abs(targetPos.x - m_Panzer.currentPos.x), 
            System.Math.Abs(targetPos.y - m_Panzer.currentPos.y)
            );

        // 移動量がない場合
        if (dist.x == 0 && dist.y == 0) {
            // The panzer is already at the goal, so it holds position, facing dir when dir is 0 or
            // more; m_HexDistance and m_FrameCalcNum are left untouched.
            SetMoveDataPresentHex(dir);
            return;
        } else {
            // Uses the larger axis difference; for example, from (2,3) to (7,5) the difference is
            // (5,2) and m_HexDistance is 5.
            m_HexDistance = (dist.x > dist.y) ? dist.x : dist.y;
            m_FrameCalcNum = DEFAULT_FRAME_CALC_NUM;
        }

        // AI目標座標から６ヘックス 内か？
        var isMoveSamePoint = false;

        // The same-goal test needs a previous goal, a current route of more than one hex and an
        // action other than STOP. Beyond 6 hexes on either axis, a new goal within 4 of m_NextHex
        // on both axes counts as the same; closer in, it must match exactly. For example, panzer
        // (10,5), new goal (20,5) and m_NextHex (18,7) keep the route.
        if (m_NextHex != null && 
            m_AIAction.moveData.target_hex != null && m_AIAction.moveData.target_hex.Length > 1 &&
            m_AIAction.action != PanzerAction.STOP) {

            // 6ヘックスより遠い場合は前後4ヘックス内なら同じ目標とみなす
            if (dist.x > 6 || dist.y > 6) {

                if (m_NextHex.x >= targetPos.x - 4 && m_NextHex.x <= targetPos.x + 4 && 
                    m_NextHex.y >= targetPos.y - 4 && m_NextHex.y <= targetPos.y + 4) {

                    isMoveSamePoint = true;
                }
            } else if (m_NextHex.x == targetPos.x && m_NextHex.y == targetPos.y) {

                isMoveSamePoint = true;
            }
        }

        // 移動先が同じ目標かどうか
        if (isMoveSamePoint && CalcSameTarget()) {

            // The existing route is trimmed to the current hex and the countdown restarts without
            // a new search.
            SetSameCalcCount(count);
            return;
        }

        // 次の目的地を計算
        m_NextHex       = targetPos;

        // 戦車の向き
        var angle       = BattleUtil.GetAngleFromDirection(m_Panzer.currentDirection);

        if (m_AIAction.nextEnable) {

            // Finishes any pending search at once; if it ended or none was running and a route
            // exists, that route is used, otherwise a new search starts from the current hex and
            // the panzer holds position meanwhile.
            var retCalc     = m_MapTrace.CalcRoute(int.MaxValue);
            var isCalcEnd   = (retCalc == MEMap.MEMapTraceRoute.CALC.END || retCalc == MEMap.MEMapTraceRoute.CALC.NON);

            if (isCalcEnd && m_MapTrace.Route != null) {
                var road = m_MapTrace.Route;

                // 現在走る進んでいるルートから次の座標に向かうフレーム数を計算する
                if (road.Count > 1) {
                    // With the fixed 60 from GetDistFrame, m_HexDistance 9 gives (1+54+6)*(9/3) =
                    // 183 and 183/60 = 3; because of integer division, any distance below 3 gives
                    // 0.
                    var frame     = GetDistFrame(road[0], road[1], m_Panzer.currentDirection);
                    var num       = (1 + m_HexDistance * 6 + 6) * (m_HexDistance / 3);
                    m_FrameCalcNum = num / frame;
                }

                // 次の方向が一緒なら次の座標を出す
                var nextHex   = m_AIAction.moveData.target_hex[0];
                // If the route starts at the panzer's hex, the whole route becomes the move;
                // otherwise the panzer holds position and the next search starts from where it
                // stands.
                var preHex    = road[0];

                // 向かってる座標まで戦車が走っていないときはルートを参照
                if (preHex.x == m_Panzer.currentPos.x && preHex.y == m_Panzer.currentPos.y) {

                    SetMoveData(road.ToArray(), -1);

                    // When the route's first step already points along the current facing, the
                    // next search starts from the second hex, since the panzer is about to leave
                    // the first.
                    if (m_AIAction.moveData.target_hex.Length > 1 && 
                        (int)GetDir(m_AIAction.moveData.target_hex[0], m_AIAction.moveData.target_hex[1]) == m_AIAction.moveData.current_dir) {

                        nextHex = m_AIAction.moveData.target_hex[1];
                    }
                } else {
                    nextHex    = m_Panzer.currentPos;

                    SetMoveDataPresentHex();
                }

                // The search toward the new m_NextHex runs in later CalcUpdate calls; the route
                // applied just now came from the previous request, and this one is read back on a
                // later pass.
                m_MapTrace.StartRoute(nextHex, m_NextHex, m_Panzer.parameter.moveSpeed,
                                                          m_Panzer.parameter.rotateSpeed,
                                                          angle, m_Panzer.parameter.hexAttribute);
            } else {
                m_MapTrace.StartRoute(m_Panzer.currentPos, m_NextHex, m_Panzer.parameter.moveSpeed,
                                                                      m_Panzer.parameter.rotateSpeed,
                                                                      angle, m_Panzer.parameter.hexAttribute);

                SetMoveDataPresentHex();
            }

        } else {
            // Without nextEnable, the route is computed in one call; a null route leaves
            // target_hex as it was.
            var road = m_MapTrace.GetRoute(m_Panzer.currentPos, m_NextHex, m_Panzer.parameter.moveSpeed,
                                                                           m_Panzer.parameter.rotateSpeed,
                                                                           angle, m_Panzer.parameter.hexAttribute);
            if (road != null) {
                SetMoveData(road.ToArray(), -1);
            }
        }

        // Restarts the countdown for the route that was just set.
        SetSameCalcCount(count);
    }

    public bool CalcSameTarget()
    {

        // Drops leading hexes until one equals the current position; if found, target_hex becomes
        // the rest of the route from that hex and true is returned, otherwise target_hex stays as
        // it was and false is returned. For example, (1,1),(2,1),(3,1) with the panzer on (2,1)
        // becomes (2,1),(3,1).
        var data = new System.Collections.Generic.List<Vector2i>(m_AIAction.moveData.target_hex);

        while (data.Count > 0)
        {
            var pos = data[0];
            if (pos.x == m_Panzer.currentPos.x && pos.y == m_Panzer.currentPos.y)
            {
                break;
            }
            else
            {
                data.RemoveAt(0);
            }
        }

        if (data.Count > 0) {
            m_AIAction.moveData.target_hex         = data.ToArray();
            return true;
        }

        return false;
    }

    private void SetSameCalcCount(int count) {
        // Without a route there is nothing to reuse.
        if (m_AIAction.moveData.target_hex == null) {
            m_SameCalcCount = 0;
            return;
        }

        m_SameCalcCount = count;

        // Clamps to the route length minus 2; for example, count 12 with a 5-hex route gives 3,
        // and a 1-hex route gives -1, which the jobs treat like 0 because they test for a value
        // above 0.
        if (m_SameCalcCount > (m_AIAction.moveData.target_hex.Length - 2)) {
            m_SameCalcCount = (m_AIAction.moveData.target_hex.Length - 2);
        }
    }

    private void ResetSameCalcCount() {
        m_SameCalcCount = 0;
    }

}

} // namespace AI
