/*
 * Holds the state of the battle now running in static members, all filled by Initialize from the
 * battle init response. Initialize must run first; until then the user, effect, voice and drop
 * lookups return null, Group.Nothing, 0 or an empty result. Each Initialize resets the per-battle
 * counters, speed toggles and defeat lists, but leaves skipEffect alone. Defeated tanks are
 * recorded per group by AddDefeatPanzerData, and getDropItems matches the response's drop items
 * against those records. The tutorial step starts at the first tutorial still needed, moves up one
 * at a time through NextTutorialStep, and the IsXxxTutorial properties sort it by range.
 */
using System.Collections.Generic;
using Battle;

/// <summary>
/// 現在のバトルの状態(バトル初期化レスポンスから作る)。
/// </summary>
public static class BattleData
{
	/// <summary>
	/// The whole response is kept so that users, effects, voices and drop items can be looked up
	/// after Initialize has returned.
	/// </summary>
	private static ResponseData_BattleInit m_InitData = null;
	private static int m_TutorialStep = 0;
	/// <summary>
	/// Created once, never replaced, and cleared by each Initialize. GetDefeatPanzerData adds an
	/// empty list for a group the first time that group is asked for.
	/// </summary>
	private static Dictionary<Group, List<BattleResultDefeatPanzerData>> m_DefeatPanzer = new Dictionary<Group, List<BattleResultDefeatPanzerData>>();

	/// <summary>
	/// Public and writable. Initialize resets it to 0, and AddDefeatPanzerData stamps each record
	/// with its value.
	/// </summary>
	public static int currentTurn;
	public static int npcSkillGauge;
	public static int virtualMoney;
	public static bool doubleSpeed;
	public static bool slowSpeed;
	// オプション設定なのでバトルをまたいで保持する
	public static bool skipEffect;

	public static int battleID { get; private set; }
	public static int limitTurn { get; private set; }
	public static RoomType currentRoom { get; private set; }
	public static BattleRule currentRule { get; private set; }
	public static bool isTutorial { get; private set; }
	public static bool enableContinue { get; private set; }
	public static int continuePrice { get; private set; }
	public static int multiPlaySpeed { get; private set; }
	public static string EventName { get; private set; }

	// 対人戦のみ相手の操作を通信で受け取る(PvS/PvD/クエストの相手はAI)
	public static bool multiPlay { get { return currentRoom == RoomType.PvP_Rating; } }

	// 端末に保存して中断から復帰できるか
	public static bool isReturnable { get { return !multiPlay && !isTutorial; } }

	// チュートリアル中は戦車を直接選択できない
	public static bool IsEnablePanzerSelect { get { return !isTutorial; } }

	/// <summary>
	/// The ranges are half-open, so a step equal to FIRST_START already counts as the first
	/// tutorial and no longer as the demo.
	/// </summary>
	public static bool IsDemoTutorial { get { return isTutorial && TutorialStep.DEMO_START <= m_TutorialStep && m_TutorialStep < TutorialStep.FIRST_START; } }
	public static bool IsFirstTutorial { get { return isTutorial && TutorialStep.FIRST_START <= m_TutorialStep && m_TutorialStep < TutorialStep.SECOND_START; } }
	/// <summary>
	/// This range has no upper bound, so every step from SECOND_START upward counts.
	/// </summary>
	public static bool IsSecondTutorial { get { return isTutorial && TutorialStep.SECOND_START <= m_TutorialStep; } }
	public static bool IsEvent { get { return !string.IsNullOrEmpty(EventName); } }

	// 演出速度(倍速・スロー)
	public static float animationSpeed { get { return doubleSpeed ? 2.0f : (slowSpeed ? 0.5f : 1.0f); } }

	public static void Initialize(ResponseData_BattleInit data)
	{
		m_InitData = data;
		battleID = data.battle_id;
		limitTurn = data.turn_limit;
		// The server integers are cast straight to the enums, whose values match the server's
		// room_type and rule numbering.
		currentRoom = (RoomType)data.room_type;
		currentRule = (BattleRule)data.rule_type;
		isTutorial = data.is_tutorial;
		enableContinue = data.continue_enable;
		continuePrice = data.continue_price;
		virtualMoney = data.virtual_money;
		multiPlaySpeed = data.multiplay_speed;
		EventName = data.event_name;
		// These per-battle counters and the speed toggles start fresh in each battle, so
		// animationSpeed is back to 1.0 here.
		currentTurn = 0;
		npcSkillGauge = 0;
		doubleSpeed = false;
		slowSpeed = false;
		// Tanks defeated in the previous battle must not count toward this battle's drop items.
		m_DefeatPanzer.Clear();

		// 未完了のチュートリアルからステップの開始値を決める
		m_TutorialStep = 0;
		// Demo, first and second are checked in that order, and the first one still needed sets
		// the start step. If none is needed the step stays 0.
		if (isTutorial)
		{
			if (AppUtil.IsNeedTutorial(TutorialType.BATTLE_DEMO)) m_TutorialStep = TutorialStep.DEMO_START;
			else if (AppUtil.IsNeedTutorial(TutorialType.BATTLE_FIRST)) m_TutorialStep = TutorialStep.FIRST_START;
			else if (AppUtil.IsNeedTutorial(TutorialType.BATTLE_SECOND)) m_TutorialStep = TutorialStep.SECOND_START;
		}
	}

	public static bool IsTutorial(int step)
	{
		// Needs an exact match with the current step, not a range check.
		return isTutorial && m_TutorialStep == step;
	}

	public static void NextTutorialStep()
	{
		// Adds one without checking isTutorial or any upper limit.
		++m_TutorialStep;
	}

	public static Group GetGroup(uint user_id)
	{
		BattleEntryUserData user = FindUser(x => x.user_id == user_id);
		// An unknown user, or a call made before Initialize, gives Group.Nothing.
		return (null != user) ? (Group)user.group_no : Group.Nothing;
	}

	public static uint GetUserId(Group group)
	{
		BattleEntryUserData user = FindUser(x => x.group_no == (int)group);
		// Returns 0 when no entry user has that group number.
		return (null != user) ? user.user_id : 0u;
	}

	public static string GetUserName(uint user_id)
	{
		BattleEntryUserData user = FindUser(x => x.user_id == user_id);
		// Returns an empty string rather than null when the user is not found.
		return (null != user) ? user.user_name : string.Empty;
	}

	private static BattleEntryUserData FindUser(System.Predicate<BattleEntryUserData> match)
	{
		if (null == m_InitData || null == m_InitData.entry_users) return null;
		// Array.Find returns the first element that matches, or null when none does.
		return System.Array.Find(m_InitData.entry_users, match);
	}

	public static SpecialEffectData GetSpecialEffectData(int effect_id)
	{
		if (null == m_InitData || null == m_InitData.effect_list) return null;
		// Null entries in the effect list are skipped instead of throwing.
		return System.Array.Find(m_InitData.effect_list, x => null != x && x.effect_id == effect_id);
	}

	/// <summary>
	/// ボイスグループのボイスリスト情報(最初に見つかったもの)
	/// </summary>
	public static BattleVoiceData GetVoiceData(int voice_group_id)
	{
		// Returns the first non-null voice, checking the types in list order and then each type's
		// voices in order. The voice type itself is ignored.
		BattleVoiceGroupData group = FindVoiceGroup(voice_group_id);
		if (null == group || null == group.voice_type_list) return null;
		foreach (var type in group.voice_type_list)
		{
			if (null == type || null == type.voice_data_list) continue;
			foreach (var voice in type.voice_data_list)
			{
				if (null != voice) return voice;
			}
		}
		return null;
	}

	/// <summary>
	/// ボイス種別のボイスを rate の重みで1つ選ぶ(演出用なのでバトルの乱数は使わない)
	/// </summary>
	public static BattleVoiceData GetVoiceData(int voice_group_id, int voice_type)
	{
		BattleVoiceGroupData group = FindVoiceGroup(voice_group_id);
		if (null == group || null == group.voice_type_list) return null;
		BattleVoiceTypeData type = System.Array.Find(group.voice_type_list, x => null != x && x.voice_type == voice_type);
		if (null == type || null == type.voice_data_list || 0 == type.voice_data_list.Length) return null;

		// Only positive rates are summed. For example, rates 30, 0 and 70 give a total of 100.
		int total = 0;
		foreach (var voice in type.voice_data_list)
		{
			if (null != voice && 0 < voice.rate) total += voice.rate;
		}
		// When every rate is zero or negative, any slot is picked with equal chance. The upper
		// bound of Random.Range is exclusive for ints.
		if (0 == total)
		{
			return type.voice_data_list[UnityEngine.Random.Range(0, type.voice_data_list.Length)];
		}
		// Continuing the example, r = 45 is not below 30, so r becomes 15. The zero-rate voice is
		// skipped, 15 is below 70, and the third voice is picked.
		int r = UnityEngine.Random.Range(0, total);
		foreach (var voice in type.voice_data_list)
		{
			if (null == voice || 0 >= voice.rate) continue;
			if (r < voice.rate) return voice;
			r -= voice.rate;
		}
		return null;
	}

	private static BattleVoiceGroupData FindVoiceGroup(int voice_group_id)
	{
		if (null == m_InitData || null == m_InitData.voice_list) return null;
		return System.Array.Find(m_InitData.voice_list, x => null != x && x.voice_group_id == voice_group_id);
	}

	public static void AddDefeatPanzerData(BattlePanzer panzer, int battle_frame)
	{
		List<BattleResultDefeatPanzerData> list = GetDefeatPanzerData(panzer.group);
		// A tank with the same user and tank id is recorded only once per group, so calling this
		// again for it does nothing.
		if (null != list.Find(x => x.user_id == panzer.userID && x.tank_id == panzer.panzerID)) return;

		BattleResultDefeatPanzerData data = new BattleResultDefeatPanzerData();
		data.user_id = panzer.userID;
		data.tank_id = panzer.panzerID;
		// item_id is 0 when the tank has no data.
		data.item_id = (null != panzer.data) ? panzer.data.item_id : 0;
		data.turn = currentTurn;
		data.battle_frame = battle_frame;
		list.Add(data);
	}

	public static List<BattleResultDefeatPanzerData> GetDefeatPanzerData(Group group)
	{
		// The empty list is created on first use, so callers never get null and can add to the
		// result directly.
		if (!m_DefeatPanzer.ContainsKey(group))
		{
			m_DefeatPanzer[group] = new List<BattleResultDefeatPanzerData>();
		}
		return m_DefeatPanzer[group];
	}

	/// <summary>
	/// 撃破済みの戦車に付いていたドロップアイテム
	/// </summary>
	public static IEnumerable<BattleDropItemData> getDropItems
	{
		get
		{
			// A new list is built on each read, and it is empty before Initialize or when there
			// are no drop items.
			var result = new List<BattleDropItemData>();
			if (null == m_InitData || null == m_InitData.drop_items) return result;
			foreach (var drop in m_InitData.drop_items)
			{
				if (null == drop) continue;
				// A drop item counts if its user and tank appear in the defeat list of any group.
				// The break keeps it from being added more than once.
				foreach (var list in m_DefeatPanzer.Values)
				{
					if (null != list.Find(x => x.user_id == drop.user_id && x.tank_id == drop.tank_id))
					{
						result.Add(drop);
						break;
					}
				}
			}
			return result;
		}
	}
}
