/*
 * Static helpers shared across screens. They cover tutorial read flags and sound volumes kept in
 * the SDUserData save, dialog and backdrop creation, and the over-limit warning dialog. They also
 * build texture and voice resource paths, average rarities into ranks with letter labels, search
 * platoon, team and chara arrays, look up display text by offset IDs, and sum enhancement costs
 * and experience. GetUserData loads the save on first use, so callers need no setup order. Search
 * helpers return null for null arrays, and path builders return an empty string for an empty
 * resource name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// アプリ共通の便利関数
/// </summary>
public static class AppUtil
{
	public const string PATH_PREFAB_DIALOG = "Prefabs/Dialog/";

	const string PATH_TEXTURE_CHARA = "Textures/Character/";
	const string PATH_TEXTURE_PANZER = "Textures/Panzer/";
	const string PATH_TEXTURE_COMMON = "Textures/Common/";
	const string PATH_TEXTURE_GACHA_MOVIE = "Textures/GachaMovie/";

	/// <summary>
	/// ランク表記（数値が大きいほど高ランク）
	/// </summary>
	static readonly string[] RANK_NAME = { "E", "D", "C", "B", "A", "S", "SS" };

	/// <summary>
	/// 機能ごとのチュートリアルの種類
	/// </summary>
	public static class ETutorialMenu
	{
		/// <summary>公式戦</summary>
		public const int PvS = TutorialType.PVS_OFFICIAL_COMPETITION;
	}

	#region チュートリアル
	/// <summary>
	/// チュートリアルが未読か（既読フラグは SDUserData）
	/// </summary>
	public static bool IsNeedTutorial(int tutorialType)
	{
		// Goes through GetUserData, so calling this before anything else has loaded the save still
		// works.
		return GetUserData().user.IsNeedTutorial(tutorialType);
	}

	/// <summary>
	/// チュートリアルを既読にする。save で端末に保存する。
	/// </summary>
	public static void TutorialFinish(int tutorialType, bool save = true)
	{
		// With save false, the flag lives only in the loaded data until a later
		// SaveDataAccessor<SDUserData>.Save call writes it out.
		GetUserData().user.SetTutorialReadFlag(tutorialType);
		if (save)
		{
			SaveDataAccessor<SDUserData>.Save();
		}
	}

	static SDUserData GetUserData()
	{
		// Loads the save only once; every later call reuses the cached Data.
		if (!SaveDataAccessor<SDUserData>.IsLoaded)
		{
			SaveDataAccessor<SDUserData>.Load();
		}
		return SaveDataAccessor<SDUserData>.Data;
	}
	#endregion

	#region 設定
	/// <summary>
	/// プラットフォーム番号（Android=1, iPhone=2）
	/// </summary>
	public static string GetPlatform()
	{
		// Every platform other than iPhone, including the editor, reports "1".
		return (Application.platform == RuntimePlatform.IPhonePlayer) ? "2" : "1";
	}

	/// <summary>
	/// 保存してある音量を反映する
	/// </summary>
	public static void LoadVolume()
	{
		// Without a SoundManager the stored volumes are not applied, and nothing else happens.
		if (!SoundManager.IsExist)
		{
			return;
		}
		SDUserData.UserData user = GetUserData().user;
		SoundPlayer.BgmVolume = user.bgmVolume;
		SoundPlayer.SeVolume = user.seVolume;
		SoundPlayer.VoiceVolume = user.voiceVolume;
	}

	public static string StrFormat(string fmt, string arg0)
	{
		return CMNUtil.StrFormat(fmt, arg0);
	}

	public static string StrFormat(string fmt, string arg0, string arg1)
	{
		return CMNUtil.StrFormat(fmt, arg0, arg1);
	}
	#endregion

	#region ウィンドウ
	/// <summary>
	/// ウィンドウの背景（色付きの板）を作る
	/// </summary>
	public static GameObject CreateBackGround(Color color, GameObject parent = null)
	{
		// Without a parent, the object stays at the scene root with its default scale and layer;
		// only the UITexture tint is set.
		GameObject obj = new GameObject("BackGround");
		if (parent != null)
		{
			// Scale is reset to one after parenting, and the parent's layer is copied so the
			// camera that draws the parent also draws the backdrop.
			obj.transform.parent = parent.transform;
			obj.transform.localScale = Vector3.one;
			obj.SetLayer(parent.layer);
		}
		UITexture tex = obj.AddComponent<UITexture>();
		tex.color = color;
		return obj;
	}

	/// <summary>
	/// ダイアログのプレハブを parent の下に作り、背景を付ける
	/// </summary>
	public static WindowBase CreateDialog(string path, string name, Transform cameraTrans, GameObject parent)
	{
		// A given parent wins; otherwise the dialog is placed under the camera transform, which
		// may itself be null.
		Transform parentTrans = (parent != null) ? parent.transform : cameraTrans;
		GameObject obj = CMNUtil.InstantiatePrefub(path, name, parentTrans);
		// If the prefab cannot be instantiated, no backdrop is made and the caller gets null.
		if (obj == null)
		{
			return null;
		}
		obj.transform.localScale = Vector3.one;
		if (cameraTrans != null)
		{
			obj.SetLayer(cameraTrans.gameObject.layer);
		}

		WindowBase window = obj.GetComponent<WindowBase>();
		// The half-transparent black backdrop (alpha 0.5) is made only for prefabs that carry a
		// WindowBase, and the window receives it through BackGround. Otherwise the method returns
		// null.
		if (window != null)
		{
			// The backdrop is created under the same parent as the dialog, so the two are
			// siblings.
			GameObject back = CreateBackGround(new Color(0f, 0f, 0f, 0.5f), (parentTrans != null) ? parentTrans.gameObject : null);
			if (cameraTrans != null)
			{
				back.SetLayer(cameraTrans.gameObject.layer);
			}
			window.BackGround = back;
		}
		return window;
	}

	/// <summary>
	/// 所持数が上限を超える（fullIsOver なら上限に達している）時、ダイアログで知らせて true
	/// </summary>
	public static bool CheckNumOver(AppDialog dialog, NumMax chara, NumMax panzer, NumMax parts, bool fullIsOver = false, AppDialog.EDialogType type = AppDialog.EDialogType.eOk)
	{
		string message = string.Empty;
		// The array order fixes each line's text ID as 22061 + i: chara uses 22061, panzer 22062
		// and parts 22063. Null entries are skipped.
		NumMax[] nums = { chara, panzer, parts };
		for (int i = 0; i < nums.Length; ++i)
		{
			NumMax num = nums[i];
			// fullIsOver switches the test from IsOver to IsFullOrOver. For example, a count of
			// 100 with a max of 100 is reported only when fullIsOver is true.
			if (num != null && (fullIsOver ? num.IsFullOrOver : num.IsOver))
			{
				// Each over-limit category adds one line, and the lines are joined with newlines.
				if (!string.IsNullOrEmpty(message))
				{
					message += "\n";
				}
				message += CMNUtil.StrFormat(TextData.GetText("Common", 22061 + i), num.num.ToString(), num.max.ToString());
			}
		}
		// If nothing is over the limit, no dialog is created or opened and the result is false.
		if (string.IsNullOrEmpty(message))
		{
			return false;
		}

		// When no dialog is passed, one is created under the front camera's "Panel" child; with no
		// front camera, it is created with a null parent.
		if (dialog == null)
		{
			Camera front = SceneBase.Instance.FrontCamera();
			dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, type, "NumOverDialog", (front != null) ? front.transform.Find("Panel") : null);
		}
		// The result is true whenever something is over the limit, even if no dialog could be
		// created.
		if (dialog != null)
		{
			dialog.SetData(TextData.GetText("Common", 22060), message);
			dialog.SetButtonText(TextData.GetText("System", 10101), TextData.GetText("System", 10102));
			dialog.Open();
		}
		return true;
	}
	#endregion

	#region テクスチャ
	/// <summary>
	/// キャラ画像のパス。バンドルは resource_resourceType、画像名はバンドル名＋種別。
	/// </summary>
	public static string GetPathCharaTexture(string resource, ECharaTextureType type, string resourceType)
	{
		if (string.IsNullOrEmpty(resource))
		{
			return string.Empty;
		}
		// For example, resource "c001" with resourceType "a" gives bundle "c001_a", and eFIconL
		// then gives "Textures/Character/c001_a/c001_a_ficon_l". With an empty resourceType the
		// bundle is just "c001".
		string bundle = string.IsNullOrEmpty(resourceType) ? resource : resource + "_" + resourceType;
		switch (type)
		{
		case ECharaTextureType.eFIconL: return PATH_TEXTURE_CHARA + bundle + "/" + bundle + "_ficon_l";
		case ECharaTextureType.eFIconR: return PATH_TEXTURE_CHARA + bundle + "/" + bundle + "_ficon_r";
		case ECharaTextureType.eCutInL: return PATH_TEXTURE_CHARA + bundle + "/" + bundle + "_cutin_l";
		case ECharaTextureType.eCutInR: return PATH_TEXTURE_CHARA + bundle + "/" + bundle + "_cutin_r";
		// 戦闘カットインはバトル用バンドル
		case ECharaTextureType.Left: return PATH_TEXTURE_CHARA + "btl_" + resource + "/btl_" + resource + "_l";
		case ECharaTextureType.Right: return PATH_TEXTURE_CHARA + "btl_" + resource + "/btl_" + resource + "_r";
		// Every other type, including eFull, resolves to the _full image.
		default: return PATH_TEXTURE_CHARA + bundle + "/" + bundle + "_full";
		}
	}

	public static void ChangeCharaTexture(UITexture tex, string resource, ECharaTextureType type, string resourceType)
	{
		CMNUtil.ChangeTexture(tex, GetPathCharaTexture(resource, type, resourceType));
	}

	public static void ChangeCharaTexture(UITexture tex, CharaData data, ECharaTextureType type = ECharaTextureType.eFull)
	{
		if (data == null)
		{
			// Null data clears the texture by passing an empty path.
			CMNUtil.ChangeTexture(tex, string.Empty);
			return;
		}
		ChangeCharaTexture(tex, data.resource, type, data.resource_type);
	}

	/// <summary>
	/// 戦車画像のパス。バンドルは resource、画像名はバンドル名＋種別。
	/// </summary>
	public static string GetPathPanzerTexture(string resource, EPanzerTextureType type)
	{
		if (string.IsNullOrEmpty(resource))
		{
			return string.Empty;
		}
		// For example, resource "t01" with eBattle gives "Textures/Panzer/t01/t01_btl".
		string path = PATH_TEXTURE_PANZER + resource + "/" + resource;
		switch (type)
		{
		case EPanzerTextureType.eFullL: return path + "_full_l";
		case EPanzerTextureType.eFullRD: return path + "_full_rd";
		case EPanzerTextureType.eBattle: return path + "_btl";
		case EPanzerTextureType.LargeLeft: return path + "_large_l";
		case EPanzerTextureType.LargeRight: return path + "_large_r";
		// Every other type resolves to the _full_ld image.
		default: return path + "_full_ld";
		}
	}

	public static void ChangePanzerTexture(UITexture tex, string resource, EPanzerTextureType type)
	{
		CMNUtil.ChangeTexture(tex, GetPathPanzerTexture(resource, type));
	}

	public static void ChangePanzerTexture(UITexture tex, PanzerData data, EPanzerTextureType type)
	{
		ChangePanzerTexture(tex, (data != null) ? data.resource : string.Empty, type);
	}

	/// <summary>
	/// パーツ画像（カテゴリごと）
	/// </summary>
	public static void ChangePanzerPartsTexture(UITexture tex, int category, int rank)
	{
		// rank is not used here; the image depends only on the category.
		CMNUtil.ChangeTexture(tex, PATH_TEXTURE_COMMON + "parts_" + category);
	}

	/// <summary>
	/// パーツ画像とランク画像
	/// </summary>
	public static void ChangePanzerPartsTexture(UITexture tex, UITexture rankTex, int category, int rank)
	{
		ChangePanzerPartsTexture(tex, category, rank);
		// The rank image name comes from the clamped letter, lowercased. For example, rank 6 gives
		// "SS", which becomes "rank_ss", and rank 9 gives the same image.
		CMNUtil.ChangeTexture(rankTex, PATH_TEXTURE_COMMON + "rank_" + ConvertRank(rank).ToLower());
	}

	public static string GetPathGachaMovieTexture(string name)
	{
		return PATH_TEXTURE_GACHA_MOVIE + name;
	}

	/// <summary>
	/// キャラボイスリスト（プレハブ）のパス。リソース名が無ければ空。
	/// </summary>
	public static string GetPathCharaVoice(string resource, ECharaVoiceType type)
	{
		// An empty resource gives an empty path rather than a bare folder path.
		if (string.IsNullOrEmpty(resource))
		{
			return string.Empty;
		}
		switch (type)
		{
		case ECharaVoiceType.eFormation: return SoundSetting.PATH_VOICE + "Formation/" + resource;
		case ECharaVoiceType.eBattle: return SoundSetting.PATH_VOICE + "Battle/" + resource;
		// Every other type, including eCommon, uses the Common folder.
		default: return SoundSetting.PATH_VOICE + "Common/" + resource;
		}
	}

	/// <summary>
	/// 編成のキャラのボイスリストを解放できるようにする（次に使う時に読み直す）
	/// </summary>
	public static void SetUnloadVoice(PlatoonData platoon)
	{
		// This only works when the current scene is an AppScene; otherwise the method returns
		// without doing anything.
		AppScene scene = SceneBase.Instance as AppScene;
		if (scene == null || platoon == null || platoon.teamArray == null)
		{
			return;
		}
		foreach (TeamData team in platoon.teamArray)
		{
			if (team == null || team.charaArray == null)
			{
				continue;
			}
			foreach (TeamCharaData chara in team.charaArray)
			{
				// Empty seats and charas without a voice resource are skipped. For the rest, only
				// the eCommon voice list is unlocked and then unloaded.
				if (chara != null && !chara.IsEmpty && !string.IsNullOrEmpty(chara.data.voice_resource))
				{
					scene.SetLockVoiceInfo(chara.data.voice_resource, ECharaVoiceType.eCommon, false);
					scene.UnLoadVoiceList(chara.data.voice_resource, ECharaVoiceType.eCommon);
				}
			}
		}
	}

	public static void SetUnloadVoice(PlatoonData[] platoons, int platoonNo)
	{
		// Null platoons or an unmatched number makes SearchPlatoon return null, so nothing is
		// unloaded.
		SetUnloadVoice(SearchPlatoon(platoons, platoonNo));
	}
	#endregion

	#region ランク
	/// <summary>
	/// パーツのランク（レアリティそのもの）
	/// </summary>
	public static int PanzerRank(int rarity)
	{
		// The rank equals the rarity, so the two scales are interchangeable here.
		return rarity;
	}

	/// <summary>
	/// 戦車のランク（3パーツのランクの平均）
	/// </summary>
	public static int CalcPanzerRank(int weaponRarity, int armorRarity, int driveRarity)
	{
		// Integer division truncates. For example, rarities 5, 4 and 4 give 13 / 3 = 4.
		return (PanzerRank(weaponRarity) + PanzerRank(armorRarity) + PanzerRank(driveRarity)) / 3;
	}

	/// <summary>
	/// チームのランク（戦車と乗員のレアリティの平均）
	/// </summary>
	public static int CalcTeamRank(int panzerRank, ItemData[] crews)
	{
		// The panzer counts as one member, and only non-null crews are added. For example, panzer
		// 4 with crews 5, 3 and null gives (4 + 5 + 3) / 3 = 4. With null or empty crews, the
		// result is the panzer rank.
		int total = panzerRank;
		int count = 1;
		if (crews != null)
		{
			foreach (ItemData crew in crews)
			{
				if (crew != null)
				{
					total += crew.rarity;
					count++;
				}
			}
		}
		return total / count;
	}

	public static string ConvertRankPanzer(int rank)
	{
		return ConvertRank(rank);
	}

	public static string ConvertRankTeam(int rank)
	{
		return ConvertRank(rank);
	}

	public static string ConvertRankPlatoon(int rank)
	{
		return ConvertRank(rank);
	}

	static string ConvertRank(int rank)
	{
		// Out-of-range ranks clamp: a negative rank shows "E", and 7 or more shows "SS".
		return RANK_NAME[Mathf.Clamp(rank, 0, RANK_NAME.Length - 1)];
	}
	#endregion

	#region 検索
	public static PlatoonData SearchPlatoon(PlatoonData[] platoons, int platoonNo)
	{
		// Array.Find returns the first match, so later entries with the same number are never
		// returned.
		return (platoons != null) ? Array.Find(platoons, x => x != null && x.No == platoonNo) : null;
	}

	public static TeamData SearchTeam(PlatoonData platoon, int teamNo)
	{
		return (platoon != null && platoon.teamArray != null) ? Array.Find(platoon.teamArray, x => x != null && x.No == teamNo) : null;
	}

	public static TeamCharaData SearchTeamChara(TeamCharaData[] charaArray, ESeatType seatType)
	{
		// The enum is compared as an int against the stored seat_type.
		return (charaArray != null) ? Array.Find(charaArray, x => x != null && x.seat_type == (int)seatType) : null;
	}

	public static CharaData SearchChara(CharaData[] charaArray, int cardId)
	{
		return (charaArray != null) ? Array.Find(charaArray, x => x != null && x.card_id == cardId) : null;
	}

	public static PanzerData SearchPanzer(PanzerData[] panzerArray, int tankId)
	{
		return (panzerArray != null) ? Array.Find(panzerArray, x => x != null && x.tank_id == tankId) : null;
	}

	/// <summary>
	/// 小隊番号順に並べたチーム
	/// </summary>
	public static TeamData[] GetSortTeamArray(PlatoonData platoon)
	{
		if (platoon == null || platoon.teamArray == null)
		{
			return null;
		}
		// The sort runs on a copy, so platoon.teamArray keeps its order.
		List<TeamData> list = new List<TeamData>(platoon.teamArray);
		// Null teams sort last because they are treated as int.MaxValue. List.Sort is not stable,
		// so teams with equal No may come out in either order.
		list.Sort((a, b) => ((a != null) ? a.No : int.MaxValue).CompareTo((b != null) ? b.No : int.MaxValue));
		return list.ToArray();
	}

	/// <summary>
	/// 編成に乗っているキャラ（キャラIDで検索）
	/// </summary>
	public static CharaData FindPlatoonCharacterID(PlatoonData platoon, int characterId)
	{
		return FindPlatoonChara(platoon, x => x.character_id == characterId);
	}

	/// <summary>
	/// 編成に乗っているキャラ（カードIDで検索）
	/// </summary>
	public static CharaData FindPlatoonCardID(PlatoonData platoon, int cardId)
	{
		return FindPlatoonChara(platoon, x => x.card_id == cardId);
	}

	/// <summary>
	/// Returns the first match in team order, then seat order. Empty seats are skipped, so the
	/// predicate never sees their data.
	/// </summary>
	static CharaData FindPlatoonChara(PlatoonData platoon, Predicate<CharaData> match)
	{
		if (platoon == null || platoon.teamArray == null)
		{
			return null;
		}
		foreach (TeamData team in platoon.teamArray)
		{
			if (team == null || team.charaArray == null)
			{
				continue;
			}
			foreach (TeamCharaData chara in team.charaArray)
			{
				if (chara != null && !chara.IsEmpty && match(chara.data))
				{
					return chara.data;
				}
			}
		}
		return null;
	}
	#endregion

	#region 表示
	/// <summary>
	/// 小隊名
	/// </summary>
	public static void DispTeamName(UILabel label, int teamNo)
	{
		label.SafeText(CMNUtil.StrFormat(TextData.GetText("Common", 22070), teamNo.ToString()));
	}

	/// <summary>
	/// 搭乗席の名前（name が空なら席の種別から）
	/// </summary>
	public static void SetPanzerPositionName(UILabel label, ESeatType seatType, string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			// eNone gives an empty name; any other seat uses text ID 22000 plus the seat value.
			name = (seatType == ESeatType.eNone) ? string.Empty : TextData.GetText("Common", 22000 + (int)seatType);
		}
		label.SafeText(name);
	}

	/// <summary>
	/// アイテムカテゴリの名前（Common 24000+カテゴリ。ストーンは全て 24200）
	/// </summary>
	public static string GetCategoryName(int category)
	{
		// Categories above eBasseStone up to eFreeStone collapse onto eBasseStone, so they all
		// share one name. The text ID is then 24000 plus the category.
		if (category > (int)ItemCategory.eBasseStone && category <= (int)ItemCategory.eFreeStone)
		{
			category = (int)ItemCategory.eBasseStone;
		}
		return TextData.GetText("Common", 24000 + category);
	}

	/// <summary>
	/// 受け取ったアイテムの表記（名前 × 個数）。通貨はカテゴリの名前。
	/// </summary>
	public static string CreateGetItemText(ItemData item)
	{
		string name = item.name;
		// item must not be null, because it is dereferenced immediately. Categories below
		// eBaseConsume show the category name instead of the item name.
		if (item.category < (int)ItemCategory.eBaseConsume)
		{
			name = GetCategoryName(item.category);
		}
		return name + " × " + item.num;
	}

	/// <summary>
	/// ルールの名前
	/// </summary>
	public static string GetGameTypeName(int ruleType)
	{
		// The text ID is 22010 + ruleType; for example, BattleRule.Flag (1) gives 22011.
		return TextData.GetText("Common", 22010 + ruleType);
	}

	/// <summary>
	/// ルールの勝利条件
	/// </summary>
	public static string GetWinRequirement(int ruleType)
	{
		return TextData.GetText("Common", 22020 + ruleType);
	}

	/// <summary>
	/// ルールの敗北条件
	/// </summary>
	public static string GetLoseRequirement(int ruleType)
	{
		return TextData.GetText("Common", 22030 + ruleType);
	}

	/// <summary>
	/// 追加の敗北条件（条件の種類ごとの文に値を入れる）
	/// </summary>
	public static string GetAddLoseRequirement(AddLoseCondition condition)
	{
		// The text is chosen by condition_type from 22040, and condition_value is substituted into
		// it.
		return CMNUtil.StrFormat(TextData.GetText("Common", 22040 + condition.condition_type), condition.condition_value.ToString());
	}

	public static string GetPlatoonAITypeName(EPlatoonAIType type)
	{
		return TextData.GetText("Common", 22050 + (int)type);
	}
	#endregion

	#region 強化
	/// <summary>
	/// 限界突破の費用（素材1体ごとのスキル強化費用の合計）
	/// </summary>
	public static int CalcAwakeCost(CharaData[] materials)
	{
		int cost = 0;
		if (materials != null)
		{
			foreach (CharaData data in materials)
			{
				if (data != null)
				{
					// Null entries are skipped, and null or empty materials give a cost of 0.
					cost += data.SkillPowerUpCost;
				}
			}
		}
		return cost;
	}

	/// <summary>
	/// 中隊スキル強化で得る経験値（素材のスキルレベル。同じキャラは ratio 倍）
	/// </summary>
	public static int CalcSkillPowerUpExp(CharaData[] materials, int characterId, float sameCharaRatio)
	{
		float exp = 0f;
		if (materials != null)
		{
			foreach (CharaData data in materials)
			{
				if (data == null)
				{
					continue;
				}
				// Each material gives at least 1, so level 0 counts as 1. A material of the same
				// character is then multiplied by sameCharaRatio.
				float add = Mathf.Max(1, data.team_skill_level);
				if (data.character_id == characterId)
				{
					add *= sameCharaRatio;
				}
				exp += add;
			}
		}
		// Flooring happens once, after summing. For example, levels 3 and 0 where the first is the
		// same character, with ratio 1.5, give 4.5 + 1 = 5.5, which floors to 5.
		return Mathf.FloorToInt(exp);
	}
	#endregion
}
