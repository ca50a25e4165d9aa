/// <summary>
/// Serializable data classes for client-server calls. Each RequestData_X derives from
/// RequestData_Base and holds what is sent for call X, and the matching ResponseData_X derives from
/// ResponseData_Base and holds what comes back. The calls cover battle turns and results,
/// formation, friends, the home and my page screens, gacha, login, options, PvP and PvD rooms and
/// events, quests and results. Nearly every member is a public field, so a class's fields are its
/// payload, and several requests and responses declare no fields at all. The only logic is three
/// protect-request constructors that take an id and a flag, and BattleRoomData.CopyData, which
/// turns a BattleHistoryData entry into a room record so history and room lists can share one type.
/// </summary>
[System.Serializable]
public class ResponseData_BattleCompleteTurn : ResponseData_Base{}

/// <summary>
/// Both fields start at 0, so a request sent without setting them carries battle 0 and turn 0
/// rather than failing.
/// </summary>
[System.Serializable]
public class RequestData_BattleWaitFinishTurnPolling : RequestData_Base
{
	// バトルID
	public int battle_id = 0;
	// 現在進行中のターン番号
	public int current_turn = 0;
}

/// <summary>
/// The three fields report separately: op_exited and turn_finished are flags, while op_result is a
/// code that per its note never takes the value 1.
/// </summary>
[System.Serializable]
public class ResponseData_BattleWaitFinishTurnPolling : ResponseData_Base
{
	/// <summary>
	/// No note explains this flag; it starts false, and false is what a reader sees if
	/// deserialization leaves it unset.
	/// </summary>
	public bool op_exited = false;
	// 相手プレイヤーの処理結果 ※ ただし1は返ってこない(相手が負けた場合2が返却される）
	public int op_result = 0;
	// ターン終了フラグ（クライアントからステップへの反映は行わない）
	public bool turn_finished = false;
}

/// <summary>
/// alive_list and defeat_list have no initializer and start as null, unlike the int and bool
/// fields, which start at 0 and false; assign arrays before sending if the receiver expects them
/// present.
/// </summary>
[System.Serializable]
public class RequestData_BattleResult : RequestData_Base
{
	// 可変サイズ
	// 生存しているパンツァー情報
	public BattleResultAlivePanzerData[] alive_list;
	// 撃破されたパンツァー情報
	public BattleResultDefeatPanzerData[] defeat_list;
	// バトルID
	public int battle_id = 0;
	// 相手のID ※クエストは-1送信
	public int enemy_id = 0;
	// 戦闘終了ターン
	public int finish_turn = 0;
	// 戦闘結果
	public int result = 0;
	// サーバサイドの自動送信によるものか
	public bool auto_send = false;
}

/// <summary>
/// Per-tank record used only inside RequestData_BattleResult.alive_list; user_id here is int.
/// </summary>
[System.Serializable]
public class BattleResultAlivePanzerData
{
	// プレイヤーID
	public int user_id = 0;
	// パンツァーID
	public int tank_id = 0;
	// 現在HP
	public int hp_current = 0;
	// 撃破数
	public int defeat_count = 0;
}

/// <summary>
/// user_id here is uint while BattleResultAlivePanzerData.user_id is int, so moving an id between
/// the two lists needs a cast, and this field cannot hold a negative id.
/// </summary>
[System.Serializable]
public class BattleResultDefeatPanzerData
{
	// プレイヤーID
	public uint user_id = 0;
	// パンツァーID
	public int tank_id = 0;
	// アイテムID
	public int item_id = 0;
	// 何ターン目か
	public int turn = 0;
	// 何フレーム目か
	public int battle_frame = 0;
}

/// <summary>
/// Declares no fields of its own, so a reply carries only what ResponseData_Base holds.
/// </summary>
[System.Serializable]
public class ResponseData_BattleResult : ResponseData_Base{}

[System.Serializable]
public class RequestData_BattleContinue : RequestData_Base
{
	// バトルID
	public int battle_id = 0;
}

/// <summary>
/// The remaining balance comes back as a plain int, starting at 0 if not set.
/// </summary>
[System.Serializable]
public class ResponseData_BattleContinue : ResponseData_Base
{
	// 残りVMoney
	public int virtual_money = 0;
}

[System.Serializable]
public class RequestData_BattleResume : RequestData_Base
{
	// バトルID
	public int battle_id = 0;
	/// <summary>
	/// hash1 and hash2 have no initializer and stay null unless assigned before the request is
	/// built.
	/// </summary>
	public string hash1;
	public string hash2;
}

[System.Serializable]
public class ResponseData_BattleResume : ResponseData_Base
{

	/// <summary>
	/// Starts false, so a reply that leaves it unset reads as resume not allowed.
	/// </summary>
	public bool resume_enable = false;
}
[System.Serializable]
public class RequestData_CommonPlatoonSelect : RequestData_Base
{
	/// <summary>
	/// Sends a whole LantaTec.FormationServerSetting object, the same type
	/// ResponseData_FormationInit returns in its own setting field.
	/// </summary>
	public LantaTec.FormationServerSetting setting;
}
[System.Serializable]
public class ResponseData_CommonPlatoonSelect : ResponseData_Base
{
}

// フォーメーション系
[System.Serializable]
public class RequestData_FormationInit : RequestData_Base
{
}
[System.Serializable]
public class ResponseData_FormationInit : ResponseData_Base
{
	/// <summary>
	/// The arrays here have no initializer and stay null when a reply does not fill them, so code
	/// reading the lists should allow for null as well as empty.
	/// </summary>
	public LantaTec.FormationServerSetting	setting;
	public LantaTec.PlatoonServerData[]		platoonList;
	public LantaTec.PlatoonServerData[]		platoonCompetitionList;
	public LantaTec.PanzerData[]				panzerList;
	public LantaTec.PanzerPartsData[]			partsList;
	public LantaTec.CharaData[]				charaList;
	/// <summary>
	/// A plain int array, where the neighbouring list fields hold LantaTec objects.
	/// </summary>
	public int[]							already_level_max;
	public LantaTec.GarageData[]				garageList;
	public LantaTec.AlbumCharaData[]			albumList;
	public int								card_num_max;
	public int								tank_num_max;
	public int								parts_num_max;
	/// <summary>
	/// The only field in this response with a non-zero initializer; 10000 remains unless
	/// deserialization overwrites it.
	/// </summary>
	public int								skill_exp_same_chara_ratio = 10000;
	public LantaTec.SceneVoiceData			voice;
	public LantaTec.AlbumSortParam[]			sort_index;
	public bool								overlap_enable;
}
[System.Serializable]
public class RequestData_FormationUpdate : RequestData_Base
{
	/// <summary>
	/// Two platoon numbers are sent alongside the full platoon array, with no initializers, so both
	/// default to 0.
	/// </summary>
	public int						select_platoon_no;
	public int						friend_platoon_no;
	public LantaTec.PlatoonServerData[]		platoon;
	/// <summary>
	/// The same field name and int type appear on RequestData_GachaPlay, where its comment marks it
	/// as a tutorial identifier.
	/// </summary>
	public int						tutorial_type;
}
[System.Serializable]
public class ResponseData_FormationUpdate : ResponseData_Base
{
}
[System.Serializable]
public class RequestData_FormationUpdateCompetition : RequestData_Base
{
	/// <summary>
	/// The competition variant sends one platoon number, where RequestData_FormationUpdate sends
	/// two.
	/// </summary>
	public int						pvp_platoon_no;
	public LantaTec.PlatoonServerData[]		platoon;
}
[System.Serializable]
public class ResponseData_FormationUpdateCompetition : ResponseData_Base
{
}
[System.Serializable]
public class RequestData_FormationSellChara : RequestData_Base
{
	/// <summary>
	/// The request carries only the ids to sell; the price and resulting balance come back in the
	/// response.
	/// </summary>
	public int[] cardIDArray;
}
[System.Serializable]
public class ResponseData_FormationSellChara : ResponseData_Base
{
	/// <summary>
	/// The reply has its own cardIDArray beside sell_price and game_money; nothing in these classes
	/// ties it to the array that was sent.
	/// </summary>
	public int[] cardIDArray;
	public int	sell_price;
	public int	game_money;
}
[System.Serializable]
public class RequestData_FormationSkillGrowth : RequestData_Base
{
	/// <summary>
	/// A single item id; the reply returns a whole array of LantaTec.ExpTableData.
	/// </summary>
	public int					item_id;
}
[System.Serializable]
public class ResponseData_FormationSkillGrowth : ResponseData_Base
{
	public LantaTec.ExpTableData[] skill_growth;
}
[System.Serializable]
public class RequestData_FormationSellPanzer : RequestData_Base
{
	/// <summary>
	/// Same shape as the character sell call: an int id array out, and ids, sell_price and
	/// game_money back.
	/// </summary>
	public int[] tankIDArray;
}
[System.Serializable]
public class ResponseData_FormationSellPanzer : ResponseData_Base
{
	public int[] tankIDArray;
	public int	sell_price;
	public int	game_money;
}
[System.Serializable]
public class RequestData_FormationSellParts : RequestData_Base
{
	/// <summary>
	/// Parts follow the same three-field reply pattern as the character and tank sell calls.
	/// </summary>
	public int[] partsIDArray;
}
[System.Serializable]
public class ResponseData_FormationSellParts : ResponseData_Base
{
	public int[] partsIDArray;
	public int	sell_price;
	public int	game_money;
}
[System.Serializable]
public class RequestData_FormationEquipParts : RequestData_Base
{
	/// <summary>
	/// Names one tank and the list of part ids to equip on it; the reply repeats both fields under
	/// the same names.
	/// </summary>
	public int			tank_id;
	public	int[]		partsIDArray;
}
[System.Serializable]
public class ResponseData_FormationEquipParts : ResponseData_Base
{
	public int 			tank_id;
	public	int[]		partsIDArray;
}
[System.Serializable]
public class RequestData_FormationRemoveParts : RequestData_Base
{
	/// <summary>
	/// Same two fields as the equip call; RequestData_FormationRemovePartsAll drops the array and
	/// sends only tank_id.
	/// </summary>
	public int			tank_id;
	public	int[]		partsIDArray;
}
[System.Serializable]
public class ResponseData_FormationRemoveParts : ResponseData_Base
{
	public int 			tank_id;
	public	int[]		partsIDArray;
}
[System.Serializable]
public class RequestData_FormationRemovePartsAll : RequestData_Base
{
	public int			tank_id;
}
[System.Serializable]
public class ResponseData_FormationRemovePartsAll : ResponseData_Base
{
	public int 			tank_id;
}
[System.Serializable]
public class RequestData_FormationBuyGarage : RequestData_Base
{
}
[System.Serializable]
public class ResponseData_FormationBuyGarage : ResponseData_Base
{
	/// <summary>
	/// The request is empty, so the slot number and its price are decided entirely by the reply.
	/// </summary>
	public int			slot_no;
	public	int			price;
}
[System.Serializable]
public class RequestData_FormationRepairStart : RequestData_Base
{
	public int			slot_no;
	public int			tank_id;
}
[System.Serializable]
public class ResponseData_FormationRepairStart : ResponseData_Base
{
	public int			slot_no;
	public int			tank_id;
	/// <summary>
	/// Completion comes back in two forms: a date as a string and a seconds count as an int; no
	/// format for the string is declared here.
	/// </summary>
	public string		complete_date;
	public int			complete_sec;
}
[System.Serializable]
public class RequestData_FormationRepairComplete : RequestData_Base
{
	public int			slot_no;
	/// <summary>
	/// Sends a slot number plus a bool; the reply repeats both values.
	/// </summary>
	public bool			use_item;
}
[System.Serializable]
public class ResponseData_FormationRepairComplete : ResponseData_Base
{
	public int			slot_no;
	public bool			use_item;
}
[System.Serializable]
public class RequestData_FormationRepairQuick : RequestData_Base
{
	/// <summary>
	/// Names a tank directly, with no slot number, unlike the start and complete repair calls.
	/// </summary>
	public int			tank_id;
}
[System.Serializable]
public class ResponseData_FormationRepairQuick : ResponseData_Base
{
	public int			tank_id;
}
[System.Serializable]
public class RequestData_FormationGetFrameShop : RequestData_Base
{
}
[System.Serializable]
public class ResponseData_FormationGetFrameShop : ResponseData_Base
{
	public LantaTec.FrameShopGoodsData[]		goodsList;
}
[System.Serializable]
public class RequestData_FormationBuyFrame : RequestData_Base
{
	/// <summary>
	/// One shop id sent; the reply holds a single LantaTec.PanzerData.
	/// </summary>
	public int					tank_shop_id;
}
[System.Serializable]
public class ResponseData_FormationBuyFrame : ResponseData_Base
{
	public LantaTec.PanzerData		panzer;
}
[System.Serializable]
public class RequestData_FormationSkillUpPreview : RequestData_Base
{
	/// <summary>
	/// Sends a skill id and an experience amount; the reply returns a LantaTec.LevelData, an int
	/// skill_exp and a description string.
	/// </summary>
	public int			skill_id;
	public int			skill_exp;
}
[System.Serializable]
public class ResponseData_FormationSkillUpPreview : ResponseData_Base
{
	public LantaTec.LevelData		result;
	public int					skill_exp;
	public string				description;
}
[System.Serializable]
public class RequestData_FormationSkillUp : RequestData_Base
{
	/// <summary>
	/// One source card and an array of destination cards; the reply repeats both and adds the
	/// resulting level, experience, level data, description and voice.
	/// </summary>
	public int			srcCardID;
	public int[]		dstCardIDArray;
}
[System.Serializable]
public class ResponseData_FormationSkillUp : ResponseData_Base
{
	public int					srcCardID;
	public int[]				dstCardIDArray;
	public int					skill_level;
	public int					skill_exp;
	public LantaTec.LevelData		level_data;
	public string				description;
	public LantaTec.SceneVoiceData voice;
}
[System.Serializable]
public class RequestData_FormationAwake : RequestData_Base
{
	/// <summary>
	/// Unlike the skill-up call, the destination here is a single card id rather than an array.
	/// </summary>
	public int			srcCardID;
	public int			dstCardID;
}
[System.Serializable]
public class ResponseData_FormationAwake : ResponseData_Base
{
	public int					srcCardID;
	public int					dstCardID;
	public LantaTec.CharaData		resultChara;
	public int					awaken_step;
	public int					level_max;
	public LantaTec.SceneVoiceData voice;
}
[System.Serializable]
public class RequestData_FormationProtectChara : RequestData_Base
{
	public int card_id;
	public bool protect;
	/// <summary>
	/// Because this constructor takes parameters, the class has no parameterless constructor, so it
	/// must be built with an id and a flag, and a serializer that needs a parameterless constructor
	/// cannot create it.
	/// </summary>
	public RequestData_FormationProtectChara(int id, bool flag)
	{
		card_id = id;
		protect = flag;
	}
}
[System.Serializable]
public class ResponseData_FormationProtectChara : ResponseData_Base
{
	public int card_id;
}
[System.Serializable]
public class RequestData_FormationProtectPanzer : RequestData_Base
{
	public int tank_id;
	public bool protect;
	/// <summary>
	/// Follows the chara variant: the only constructor takes tank_id and protect, so no
	/// parameterless construction is possible.
	/// </summary>
	public RequestData_FormationProtectPanzer(int id, bool flag)
	{
		tank_id = id;
		protect = flag;
	}
}
[System.Serializable]
public class ResponseData_FormationProtectPanzer : ResponseData_Base
{
	public int tank_id;
}
[System.Serializable]
public class RequestData_FormationProtectParts : RequestData_Base
{
	public int parts_id;
	public bool protect;
	/// <summary>
	/// Same pattern again for parts: parts_id and protect are set together by the one constructor.
	/// </summary>
	public RequestData_FormationProtectParts(int id, bool flag)
	{
		parts_id = id;
		protect	 = flag;
	}
}
[System.Serializable]
public class ResponseData_FormationProtectParts : ResponseData_Base
{
	public int parts_id;
}
// 図鑑画面に表示するリスト一覧を取得
[System.Serializable]
public class RequestData_FormationGetAlbumCharaList : RequestData_Base
{
}
[System.Serializable]
public class ResponseData_FormationGetAlbumCharaList : ResponseData_Base
{
	/// <summary>
	/// The list plus two counts; per their notes, chara_num counts discovered characters out of
	/// chara_num_all.
	/// </summary>
	public LantaTec.AlbumCharaData[]		chara_list;
	public int							chara_num_all;	// 全キャラ数
	public int							chara_num;	// 発見したキャラ数
}
// 指定キャラ図鑑情報の取得
[System.Serializable]
public class RequestData_FormationGetAlbumChara : RequestData_Base
{
	/// <summary>
	/// Asks about one character_id.
	/// </summary>
	public	int			character_id;
}
[System.Serializable]
public class ResponseData_FormationGetAlbumChara : ResponseData_Base
{
	/// <summary>
	/// Even for a single character the reply is an array of LantaTec.AlbumCharaData.
	/// </summary>
	public LantaTec.AlbumCharaData[]		chara_list;
}

// フレンド画面関連
[System.Serializable]
public class RequestData_FriendInit : RequestData_Base
{
}
[System.Serializable]
public class ResponseData_FriendInit : ResponseData_Base
{
	/// <summary>
	/// Counts, two flags and a code string; friend_code is a string, and RequestData_FriendSearch
	/// also takes its code as a string.
	/// </summary>
	public int			friend_num;
	public int			friend_max;
	public bool			friend_new;
	public bool			friend_request_new;
	public string		friend_code;
}
[System.Serializable]
public class RequestData_FriendList : RequestData_Base
{
}

[System.Serializable]
public class ResponseData_FriendList : ResponseData_Base
{
	/// <summary>
	/// A field-less request returns the full friend list.
	/// </summary>
	public LantaTec.FriendProfileData[]			friends;
}
[System.Serializable]
public class RequestData_FriendGetRequest : RequestData_Base
{
}
[System.Serializable]
public class ResponseData_FriendGetRequest : ResponseData_Base
{
	public LantaTec.FriendProfileRequestData[]		friend_requests;
}
[System.Serializable]
public class RequestData_FriendSearch : RequestData_Base
{
	/// <summary>
	/// A string code, which the reply answers with a single LantaTec.FriendProfileInfoData rather
	/// than an array.
	/// </summary>
	public string				code;
}
[System.Serializable]
public class ResponseData_FriendSearch : ResponseData_Base
{
	public LantaTec.FriendProfileInfoData			friend_info;
}
[System.Serializable]
public class RequestData_FriendSendRequest : RequestData_Base
{
	/// <summary>
	/// Targets a user by int id; the reply is an array of LantaTec.FriendRequestData.
	/// </summary>
	public int					target_user_id;
}
[System.Serializable]
public class ResponseData_FriendSendRequest : ResponseData_Base
{
	public LantaTec.FriendRequestData[]				request_afters;
}
[System.Serializable]
public class RequestData_FriendAcceptRequest : RequestData_Base
{
	/// <summary>
	/// The explicit 0 matches what the deny call's request_user_id gets implicitly; both are 0
	/// until set.
	/// </summary>
	public int					request_user_id = 0;
}
[System.Serializable]
public class ResponseData_FriendAcceptRequest : ResponseData_Base
{
	/// <summary>
	/// Accept and deny both reply with the current LantaTec.FriendProfileRequestData array, while
	/// remove replies with the friends array.
	/// </summary>
	public LantaTec.FriendProfileRequestData[]		friend_requests;
}
[System.Serializable]
public class RequestData_FriendDenyRequest : RequestData_Base
{
	public int					request_user_id;
}
[System.Serializable]
public class ResponseData_FriendDenyRequest : ResponseData_Base
{
	public LantaTec.FriendProfileRequestData[]		friend_requests;
}
[System.Serializable]
public class RequestData_FriendRemove : RequestData_Base
{
	public int					remove_user_id;
}
[System.Serializable]
public class ResponseData_FriendRemove : ResponseData_Base
{
	public LantaTec.FriendProfileData[]			friends;
}

// ホーム画面(フロントメニュー)関連
// 初期化
[System.Serializable]
public class RequestData_FrontMenuInit : RequestData_Base
{
}
[System.Serializable]
public class ResponseData_FrontMenuInit : ResponseData_Base
{
	/// <summary>
	/// userData, the quest, menu and competition flags, and both footer badge fields also appear on
	/// ResponseData_MypageInit under the same names and types.
	/// </summary>
	public LantaTec.UserParamData		userData;
	public bool						limited_quest_enable;
	public bool						quest_new_enable;
	public bool                     menuNewEnable;
	public bool                     competition_enable;
	public LantaTec.FooterGachaBadgeData gacha_badge_data;
	public LantaTec.FooterFormationBadgeData formation_badge_data;
}

// ガチャ
[System.Serializable]
public class RequestData_GachaInit : RequestData_Base
{
}
[System.Serializable]
public class ResponseData_GachaInit : ResponseData_Base
{
	/// <summary>
	/// Returns the gacha list with card and tank management data, a real_money int and a scene
	/// voice.
	/// </summary>
	public LantaTec.GachaData[]		gachaList;
	public LantaTec.CardManageData	card_manage;
	public LantaTec.TankManageData	tank_manage;
	public int						real_money;
	public LantaTec.SceneVoiceData	voice;
}
[System.Serializable]
public class RequestData_GachaPlay : RequestData_Base
{
	/// <summary>
	/// Group, gacha and button ids are all sent together with the count and tutorial type; none has
	/// an initializer, so an unset id is 0.
	/// </summary>
	public int gacha_group_id;
	public int gacha_id;
	public int button_id;
	public int play_count;				// 回
	public int tutorial_type;			// チュートリアル識別
}
[System.Serializable]
public class ResponseData_GachaPlay : ResponseData_Base
{
	public LantaTec.GachaResultData[]	prizeArray;
	public LantaTec.GachaResultData[]	bonusArray;
	/// <summary>
	/// The voice here is LantaTec.GachaMovie.GachaMovieWordData, not the LantaTec.SceneVoiceData
	/// used by the other voice fields.
	/// </summary>
	public LantaTec.GachaMovie.GachaMovieWordData	voice;
}

// ログイン
[System.Serializable]
public class RequestData_LoginStartup : RequestData_Base
{
	/// <summary>
	/// Every string starts as string.Empty rather than null, so an unset field is sent as empty
	/// text.
	/// </summary>
	public string	device_id		= string.Empty;
	public string	platform		= string.Empty;
	public string	pass_phrase		= string.Empty;
	public string	user_name		= string.Empty;
	public string	zalvanorKey		= string.Empty;
	public string	userId			= string.Empty;
	public string	oemType			= string.Empty;
}
[System.Serializable]
public class ResponseData_LoginStartup : ResponseData_Base
{
	/// <summary>
	/// user_id is uint here, while most other user ids in these classes are int, so passing it to
	/// those fields needs a cast.
	/// </summary>
	public uint		user_id;
	public string	auth_token	= string.Empty;
	public string	user_name	= string.Empty;
}
[System.Serializable]
public class RequestData_LoginAuth : RequestData_Base
{
	/// <summary>
	/// Repeats four of the startup request's strings, again starting as string.Empty.
	/// </summary>
	public string	pass_phrase		= string.Empty;
	public string	zalvanorKey		= string.Empty;
	public string	userId			= string.Empty;
	public string	oemType			= string.Empty;
}
[System.Serializable]
public class ResponseData_LoginAuth : ResponseData_Base
{
	/// <summary>
	/// db_version has no initializer and stays null if not set, while the two strings after it
	/// start as string.Empty.
	/// </summary>
	public string		db_version;
	public string		auth_token	= string.Empty;
	public string		user_name	= string.Empty;
}
[System.Serializable]
public class RequestData_LoginRegisterDevice : RequestData_Base
{
	/// <summary>
	/// Platform and token start as string.Empty; the reply declares no fields.
	/// </summary>
	public string	platform	= string.Empty;
	public string	token		= string.Empty;
}
[System.Serializable]
public class ResponseData_LoginRegisterDevice : ResponseData_Base
{
}
[System.Serializable]
public class RequestData_LoginShopProductList : RequestData_Base
{
	public string platform = string.Empty;
}
[System.Serializable]
public class ResponseData_LoginShopProductList : ResponseData_Base
{
	/// <summary>
	/// Product ids come back as a string array with no initializer, so it can be null.
	/// </summary>
	public string[]   productIds;
}

// マイページ関連
// 初期化
[System.Serializable]
public class RequestData_MypageInit : RequestData_Base
{
}
[System.Serializable]
public class ResponseData_MypageInit : ResponseData_Base
{
	/// <summary>
	/// The largest reply here: user data, presents, tanks, characters, login bonus, the flags
	/// shared with the front menu reply, banners, a result record, tutorial state, voice and a
	/// telop string.
	/// </summary>
	public LantaTec.UserParamData				userData;
	public LantaTec.PresentBoxData[]				presentData;
	public LantaTec.PanzerData_Mypage[]		tanks;
	public LantaTec.CharaData_Mypage[]			characters;
	public LantaTec.LoginBonusData				loginBonusData;
	public bool								limited_quest_enable;
	public bool								quest_new_enable;
	public bool                             menuNewEnable;
	public bool                             competition_enable;
	public LantaTec.FooterGachaBadgeData			gacha_badge_data;
	public LantaTec.FooterFormationBadgeData	formation_badge_data;
	public LantaTec.BannerData[]				bannerData;
	public LantaTec.PvSResultData				pvsResultData;
	/// <summary>
	/// Tutorial state is an int array; no meaning for its entries is declared here.
	/// </summary>
	public int[]							tutorial_state;
	public LantaTec.SceneVoiceData			voice;
	public string							telop_text;	// 流れるテキスト
}
// プレゼントの生データを取得
[System.Serializable]
public class RequestData_MypageGetPresentList : RequestData_Base
{
}
[System.Serializable]
public class ResponseData_MypageGetPresentList : ResponseData_Base
{
	/// <summary>
	/// A field-less request returns the present box as an array.
	/// </summary>
	public LantaTec.PresentBoxData[]				presentData;
}
// プレゼントの受領
[System.Serializable]
public class RequestData_MypageReceivePresent : RequestData_Base
{
	/// <summary>
	/// Int mail ids to receive in one call.
	/// </summary>
	public int[]				mail_id_list;
}
[System.Serializable]
public class ResponseData_MypageReceivePresent : ResponseData_Base
{
	/// <summary>
	/// The reply splits into the successfully received entries and the full mail list, plus a count
	/// in mail_num.
	/// </summary>
	public LantaTec.PresentBoxData[]				mail_list_success;
	public LantaTec.PresentBoxData[]				mail_list;	//  一応メール情報も返してあげる
	public int									mail_num;
}
// 通知設定
[System.Serializable]
public class RequestData_OptionGetOption : RequestData_Base
{
}
[System.Serializable]
public class ResponseData_OptionGetOption : ResponseData_Base
{
	/// <summary>
	/// Get and set use the same bool with a false initializer; the set call replies with no fields.
	/// </summary>
	public bool				pn_suspend = false;
}
[System.Serializable]
public class RequestData_OptionSetOption : RequestData_Base
{
	public bool				pn_suspend = false;
}
[System.Serializable]
public class ResponseData_OptionSetOption : ResponseData_Base
{
}

[System.Serializable]
public class RequestData_PvPInit : RequestData_Base
{
}
[System.Serializable]
public class ResponseData_PvPInit : ResponseData_Base
{
	/// <summary>
	/// Carries the same setting, platoon, character, tank and parts data and the three max counts
	/// as ResponseData_QuestInit, plus PvP-only event and timer fields.
	/// </summary>
	public LantaTec.FormationServerSetting		setting;
	public LantaTec.PlatoonServerData[]	platoonData;
	public LantaTec.CharaData[]				charaData;
	public LantaTec.PanzerData[]				panzerData;
	public LantaTec.PanzerPartsData[]			partsData;
	public int								card_num_max;
	public int								tank_num_max;
	public int								parts_num_max;
	public string							topographical_icon;
	public LantaTec.PvSEventData					eventData;
	public int								stamina_vmoney_value;
	/// <summary>
	/// The only float in these classes; other time values such as left_time, complete_sec and the
	/// vs_control timers are int.
	/// </summary>
	public float							request_interval_sec;
	public int								vs_control_timer;
	public int								vs_control_end_timer;
	public int								vs_control_pvs_timer;
	public LantaTec.SceneVoiceData			voice;
}
[System.Serializable]
public class RequestData_PvPCreateRoom : RequestData_Base
{
	/// <summary>
	/// battle_version is also sent by both room-list requests; the PvD create request has no such
	/// field.
	/// </summary>
	public int				recruit_type;
	public int				rule_type;
	public string			password;
	public int				battle_version;
}
[System.Serializable]
public class ResponseData_PvPCreateRoom : ResponseData_Base
{
	/// <summary>
	/// The created room comes back as the same BattleRoomData type the room-list replies use.
	/// </summary>
	public BattleRoomData	room_data;
}
[System.Serializable]
public class RequestData_PvPEntryRoom : RequestData_Base
{
	public int				battle_id;
}
[System.Serializable]
public class ResponseData_PvPEntryRoom : ResponseData_Base
{
	/// <summary>
	/// Joining returns the users already in the room as LantaTec.UserProfileData.
	/// </summary>
	public LantaTec.UserProfileData[]		entry_users;
}
[System.Serializable]
public class RequestData_PvPCancelRoomEntry : RequestData_Base
{
	public int				battle_id;
}
[System.Serializable]
public class ResponseData_PvPCancelRoomEntry : ResponseData_Base
{
	/// <summary>
	/// Cancel reports its outcome as a bool.
	/// </summary>
	public bool				is_canceled;
}
[System.Serializable]
public class RequestData_PvPWaitRoomEntryPolling : RequestData_Base
{
	public int				battle_id;
}
[System.Serializable]
public class ResponseData_PvPWaitRoomEntryPolling : ResponseData_Base
{
	/// <summary>
	/// The polling reply pairs a flag with the current entry list, both as plain fields.
	/// </summary>
	public bool				is_gather_member;
	public LantaTec.UserProfileData[]		entry_users;

}
/// <summary>
/// A flat per-user record with int user_id, name, level, rank, two resource strings and a
/// LantaTec.TeamRankTotal.
/// </summary>
[System.Serializable]
public class PvPEntryUserData
{
	public int user_id;
	public string name;
	public int level;
	public int rank;
	public string leader_resource;
	public string model_resource;
	public LantaTec.TeamRankTotal team_rank_param;
}
[System.Serializable]
public class RequestData_PvPReadyRoom : RequestData_Base
{
	public int				battle_id;
}
[System.Serializable]
public class ResponseData_PvPReadyRoom : ResponseData_Base
{
}
[System.Serializable]
public class RequestData_PvPWaitRoomReadyPolling : RequestData_Base
{
	public int				battle_id;
}
[System.Serializable]
public class ResponseData_PvPWaitRoomReadyPolling : ResponseData_Base
{
	/// <summary>
	/// Two separate flags; the polling reply can set either one.
	/// </summary>
	public bool				is_start;
	public bool				is_breakup;
}
[System.Serializable]
public class RequestData_PvPGetRoomList : RequestData_Base
{
	/// <summary>
	/// Same three filter fields as the create-room request, here used to fetch a list.
	/// </summary>
	public int								recruit_type;
	public int								rule_type;
	public int								battle_version;
}
[System.Serializable]
public class ResponseData_PvPGetRoomList : ResponseData_Base
{
	public BattleRoomData[]					room_list;
}
/// <summary>
/// Holds a live room from the room lists and, through CopyData, a past battle from history, so one
/// type can back both kinds of list.
/// </summary>
[System.Serializable]
public class BattleRoomData
{
	public int battle_id;
	// 敵ID
	public int enemy_id;
	public int room_type;
	public int rule_type;
	public int recruit_type;
	public int owner_user_id;
	public int cur_member_num;
	public int max_member_num;
	/// <summary>
	/// Int value, like the other counts in this class.
	/// </summary>
	public	int left_time;
	public LantaTec.UserProfileData owner_profile;
	public int result;
	/// <summary>
	/// Stored as int, the same as in BattleHistoryData, so CopyData copies it unchanged.
	/// </summary>
	public int play_date_timestamp;
	public bool register;

	/// <summary>
	/// Builds a room record from a history entry; hist must be non-null or the first read throws a
	/// NullReferenceException. enemy_id and room_type are not touched, so they keep whatever value
	/// the object already had.
	/// </summary>
	public void CopyData(BattleHistoryData hist)
	{
		battle_id = hist.battle_id;
		// BattleHistoryData carries no rule or recruit type, so these two are fixed: every copied
		// entry reads as a death-match, direct-recruit room.
		rule_type = (int)LantaTec.BattleDC.RULE_TYPE.RULE_DEATH_MATCH;
		recruit_type = (int)LantaTec.BattleDC.RECRUIT_TYPE.DIRECT;
		owner_user_id = hist.rival_user_id;
		// Member counts and left_time are set to 0, because a finished battle has no live room
		// state to show.
		cur_member_num = 0;
		max_member_num = 0;
		left_time = 0;
		// register takes the history's is_friend flag, and the rival becomes owner_user_id and
		// owner_profile, so a history entry lists the rival as the room owner.
		register = hist.is_friend;
		owner_profile = hist.rival_profile;
		result = hist.result;
		play_date_timestamp = hist.play_date_timestamp;
	}
}
[System.Serializable]
public class RequestData_PvPGetPasswordRoomList : RequestData_Base
{
	/// <summary>
	/// Sends a password string with battle_version; the reply uses the same BattleRoomData array as
	/// the normal room list.
	/// </summary>
	public string							password;
	public int								battle_version;
}
[System.Serializable]
public class ResponseData_PvPGetPasswordRoomList : ResponseData_Base
{
	public BattleRoomData[]					room_list;
}
[System.Serializable]
public class RequestData_PvPGetHistory : RequestData_Base
{

}
[System.Serializable]
public class ResponseData_PvPGetHistory : ResponseData_Base
{
	/// <summary>
	/// History comes back as BattleHistoryData; convert each entry with BattleRoomData.CopyData to
	/// show it in a room list.
	/// </summary>
	public BattleHistoryData[]				history_list;
}
[System.Serializable]
public class BattleHistoryData
{
	public int battle_id;
	public int result;
	public int rival_user_id;
	public int play_date_timestamp;
	public bool is_friend;
	public LantaTec.UserProfileData rival_profile;
}
[System.Serializable]
public class RequestData_PvPEventInit : RequestData_Base
{
}
[System.Serializable]
public class ResponseData_PvPEventInit : ResponseData_Base
{
	/// <summary>
	/// Besides the flags and reward arrays, costs and stage_no are int arrays and event_point_str
	/// is a string array; no tie between their lengths is declared.
	/// </summary>
	public bool		event_enable;
	public bool		under_calculation;
	public LantaTec.PvSUserData		userData;
	public LantaTec.PvSRewardData[]	rewardRankings;
	public LantaTec.PvSRewardData[]	rewardGrades;
	public int[]	costs;
	public int[]	stage_no;
	public string[] event_point_str;
}
[System.Serializable]
public class RequestData_PvPEventGetRankingList : RequestData_Base
{
}
[System.Serializable]
public class ResponseData_PvPEventGetRankingList : ResponseData_Base
{
	public bool					under_calculation;
	/// <summary>
	/// Two ranking lists plus an int border_list; the field names stand as declared.
	/// </summary>
	public LantaTec.PvSUserData[]			tatalRankingList;
	public LantaTec.PvSUserData[]			localRankingList;
	public int[]				border_list;
}
[System.Serializable]
public class RequestData_PvPEventGetBorderList : RequestData_Base
{
	/// <summary>
	/// A single int, the same type as the entries of border_list in the ranking reply.
	/// </summary>
	public int					border;
}
[System.Serializable]
public class ResponseData_PvPEventGetBorderList : ResponseData_Base
{
	public bool					under_calculation;
	public LantaTec.PvSUserData[]			ranking_list;
}
[System.Serializable]
public class RequestData_PvPEventCreateRoom : RequestData_Base
{
	/// <summary>
	/// Event rooms are created from a stage number alone; the reply returns the battle id and the
	/// entry users as LantaTec.PvSUserData.
	/// </summary>
	public int					event_stage_no;
}
[System.Serializable]
public class ResponseData_PvPEventCreateRoom : ResponseData_Base
{
	public int					battle_id;
	public LantaTec.PvSUserData[] entry_users;
}
[System.Serializable]
public class RequestData_PvDCreateRoom : RequestData_Base
{
	/// <summary>
	/// Like the PvP create request without battle_version and with an enemy_id, which the reply
	/// returns next to battle_id.
	/// </summary>
	public int					recruit_type;
	public int					rule_type;
	public string				password;
	public int					enemy_id;
}
[System.Serializable]
public class ResponseData_PvDCreateRoom : ResponseData_Base
{
	public int					battle_id;
	public int					enemy_id;
	public LantaTec.PvDUserData[]	entry_users;
}

[System.Serializable]
public class RequestData_QuestInit : RequestData_Base
{
	/// <summary>
	/// A map id and a bool are sent; the reply bundles user, formation, map and inventory data.
	/// </summary>
	public int				map_id;
	public bool				limited;
}
[System.Serializable]
public class ResponseData_QuestInit : ResponseData_Base
{
	public LantaTec.UserParamData							userData;
	public LantaTec.FormationServerSetting				setting;
	public LantaTec.MapData								mapData;
	public LantaTec.PlatoonServerData[]					platoonData;
	public LantaTec.CharaData[]							charaData;
	public LantaTec.PanzerData[]							panzerData;
	public LantaTec.PanzerPartsData[]						partsData;
	public int											card_num_max;
	public int											tank_num_max;
	public int											parts_num_max;
	public int											stamina_vmoney_value;
	public LantaTec.SceneVoiceData						voice;
}
[System.Serializable]
public class RequestData_QuestCreateRoom : RequestData_Base
{
	/// <summary>
	/// Stage, platoon number and a friend's user id go together; the reply holds only battle_id.
	/// </summary>
	public int				select_stage_id;
	public int				select_platoon_no;
	public int				friend_user_id;
}
[System.Serializable]
public class ResponseData_QuestCreateRoom : ResponseData_Base
{
	public int				battle_id;
}
[System.Serializable]
public class RequestData_QuestRecoverStamina : RequestData_Base
{
}
[System.Serializable]
public class ResponseData_QuestRecoverStamina : ResponseData_Base
{
	/// <summary>
	/// Stamina recovery reports both balances before and after as int pairs, so a caller can show
	/// the change.
	/// </summary>
	public int				vmoney_before;
	public int				vmoney_after;
	public int				stamina_before;
	public int				stamina_after;
}
[System.Serializable]
public class RequestData_QuestGetCampanionList : RequestData_Base
{
	public int				stage_id;
}
[System.Serializable]
public class ResponseData_QuestGetCampanionList : ResponseData_Base
{
	/// <summary>
	/// The list is an array of LantaTec.FriendTeamData; the field name stands as declared.
	/// </summary>
	public LantaTec.FriendTeamData[] campanion_list;
}

[System.Serializable]
public class RequestData_ResultInit : RequestData_Base
{
	/// <summary>
	/// Both ids are ints; RequestData_BattleResult notes that quests send -1 as enemy_id.
	/// </summary>
	public int				battle_id;
	public int				enemy_id;
}
[System.Serializable]
public class ResponseData_ResultInit : ResponseData_Base
{
	// operatorChange用
	public LantaTec.PlatoonServerData 			before_platoon_data;	// フォーメーションの説明に必要（/オペレータ変更時の比較用）
	/// <summary>
	/// Before and after versions of the platoon, characters and tanks are sent side by side so the
	/// two states can be compared.
	/// </summary>
	public LantaTec.CharaData[] 					before_chara_data;		// フォーメーションの説明に必要
	public LantaTec.PanzerData[] 					before_panzer_data;
	public LantaTec.PlatoonServerData 			after_platoon_data;		// フォーメーションの説明に必要（/オペレータ変更時の比較用）
	public LantaTec.CharaData[] 					after_chara_data;
	public LantaTec.PanzerData[] 					after_panzer_data;

	/// <summary>
	/// The result is split into four parts: common, single, shadow and sync data.
	/// </summary>
	public LantaTec.ResultCMNData 			common_data;
	public LantaTec.ResultSingleData 			single_data;
	public LantaTec.ResultShadowData 			shadow_data;
	public LantaTec.ResultSyncData 			sync_data;
}
/// <summary>
/// Declares no fields, so only what RequestData_Base holds is sent.
/// </summary>
[System.Serializable]
public class RequestData_ShopInit : RequestData_Base
{
}
