/*
 * Defines the game's server endpoints as shared, read-only HttpRequest instances, so callers pick
 * a request by field name rather than building paths themselves. Each instance is built once,
 * during type initialization, from a relative path, two boolean flags whose meaning lives in
 * HttpRequest, and for some entries an int server index taken from EServerIndex. Entries without
 * that fourth argument rely on HttpRequest's own default for it. The same path string can appear
 * in more than one field with different server indexes, so it is the field, not the path, that
 * identifies a request.
 */
using DrariLia;

public class HttpRequestDefine
{
	/// <summary>
	/// The HttpRequest constructor takes a plain int, so every use casts one of these values. They
	/// are not contiguous (0, 1, 100), and renumbering one silently changes what every casting call
	/// site passes. In this class APP is never passed explicitly, and LOGIN is passed only by the
	/// zalvanorlogin GetList entry at the end.
	/// </summary>
	public enum EServerIndex
	{
		/** アプリサーバ */
		APP = 0,
		
		/** PVPサーバ */
		PVP = 1,
		
		/** 認証サーバ */
		LOGIN = 100
	}
	
	/// <summary>
	/// The login, title and shop-product entries all pass true for both flags and give no server
	/// index, even though their paths start with login/, so they use HttpRequest's default index
	/// rather than EServerIndex.LOGIN.
	/// </summary>
	public static readonly HttpRequest LOGIN_STARTUP
		= new HttpRequest( "login/Startup/", true, true );
	
	public static readonly HttpRequest LOGIN_AUTH										= new HttpRequest( "login/Auth/", true, true );
	public static readonly HttpRequest LOGIN_REGISTER_DEVICE							= new HttpRequest( "login/RegisterDevice/", true, true );

	public static readonly HttpRequest LOGIN_SHOP_PRODUCT				= new HttpRequest( "login/ShopProductList/", true, true );
	
	public static readonly HttpRequest TITLE_GET_TRANSFER				= new HttpRequest( "title/GetTransferCode/", true, true );
	/// <summary>
	/// The field is grouped under TITLE, but its path is login/Transfer/, while the transfer-code
	/// call above uses title/. When matching server routes, go by the path string, not the field
	/// name.
	/// </summary>
	public static readonly HttpRequest TITLE_TRANSFER					= new HttpRequest( "login/Transfer/", true, true );
	
	public static readonly HttpRequest TITLE_CHECK_MAINTENANCE					= new HttpRequest( "title/CheckMaintenance/", true, true);
	
	
	//MyPageモジュール
	public static readonly HttpRequest MYPAGE_INIT = new HttpRequest( "mypage/Init/", true, true );
	public static readonly HttpRequest MYPAGE_GET_PRESENT_LIST = new HttpRequest( "mypage/GetPresentList/", true, true );
	public static readonly HttpRequest MYPAGE_RECEIVE_PRESENT = new HttpRequest( "mypage/ReceivePresent/", true, true );

	
	//Battleモジュール
	public static readonly HttpRequest BATTLE_INIT										= new HttpRequest( "battle/Init/", true, true );	//クエストバトルシーン開始時
	public static readonly HttpRequest BATTLE_READY										= new HttpRequest( "battle/Ready/", true, true );	//バトル開始準備時（引き直し時）
	/// <summary>
	/// This is the only quest-battle entry whose first flag is false. It uses the same false, true
	/// pair as BATTLE_PVP_RESULT below, so keep the two consistent if either changes.
	/// </summary>
	public static readonly HttpRequest BATTLE_RESULT									= new HttpRequest(  "battle/Result/", false, true );//バトル終了時
	public static readonly HttpRequest BATTLE_CONTINUE									= new HttpRequest( "battle/Continue/", true, true );//もう一度遊ぶ時（次の戦闘を設定）
	
	public static readonly HttpRequest BATTLE_RESUME = new HttpRequest( "battle/Resume/", true, true );//強制ログアウト（もう一回戦おうダイアログ）のもう一回戦うボタン
	
	//Battle2対戦モジュール
	public static readonly HttpRequest BATTLE_PVP_INIT = new HttpRequest( "battle/Init/", true, true, (int)EServerIndex.PVP );	//対戦シーン開始時
	/// <summary>
	/// The PvP battle entries reuse the exact battle/ paths of the quest-battle entries above. Only
	/// the fourth argument, EServerIndex.PVP, tells each pair apart, so editing a path here does
	/// not change its quest counterpart and vice versa.
	/// </summary>
	public static readonly HttpRequest BATTLE_PVP_READY = new HttpRequest( "battle/Ready/", true, true, (int)EServerIndex.PVP );	//バトル開始準備時（引き直し時）
	/// <summary>
	/// Every polling entry in this class, both the battle waits here and the room waits in the pvp/
	/// group, passes false for both flags.
	/// </summary>
	public static readonly HttpRequest BATTLE_PVP_WAIT_READY_POLLING = new HttpRequest( "battle/WaitReadyPolling/", false, false, (int)EServerIndex.PVP );	//バトル開始時ロングポーリング
	/// <summary>
	/// SendCommand and CompleteTurn pass true, false. Elsewhere in this class that pair appears
	/// only on GACHA_PLAY.
	/// </summary>
	public static readonly HttpRequest BATTLE_PVP_SEND_COMMAND = new HttpRequest( "battle/SendCommand/", true, false, (int)EServerIndex.PVP );				//バトル内の一回の行動確定
	public static readonly HttpRequest BATTLE_PVP_COMMAND_POLLING = new HttpRequest( "battle/CommandPolling/", false, false, (int)EServerIndex.PVP );			//対戦中の相手の行動確定待ちのロングポーリング
	public static readonly HttpRequest BATTLE_PVP_COMPLETE_TURN = new HttpRequest( "battle/CompleteTurn/", true, false, (int)EServerIndex.PVP );				//ターン終了通知
	public static readonly HttpRequest BATTLE_PVP_WAIT_FINISH_TURN_POLLING = new HttpRequest( "battle/WaitFinishTurnPolling/", false, false, (int)EServerIndex.PVP );	//対戦中の相手のターン終了待ちのロングポーリング
	/// <summary>
	/// Same path and flags as BATTLE_RESULT; only the PvP server index differs.
	/// </summary>
	public static readonly HttpRequest BATTLE_PVP_RESULT = new HttpRequest( "battle/Result/", false, true, (int)EServerIndex.PVP );					//バトル終了時
	public static readonly HttpRequest BATTLE_PVP_CONTINUE = new HttpRequest( "battle/Continue/", true, true, (int)EServerIndex.PVP );							//もう一度遊ぶ時（次の戦闘を設定）
	
	public static readonly HttpRequest BATTLE_PVP_RESUME = new HttpRequest( "battle/Resume/", true, true, (int)EServerIndex.PVP );//強制ログアウト（もう一回戦おうダイアログ）のもう一回戦うボタン
	
		
	//Pvpモジュール
	public static readonly HttpRequest PVP_INIT						= new HttpRequest( "pvp/Init/", true, true, (int)EServerIndex.PVP );	//Init
	/// <summary>
	/// The pvp/ room entries pass true for both flags, except the two room-wait polls, which pass
	/// false for both.
	/// </summary>
	public static readonly HttpRequest PVP_CREATE_ROOM				= new HttpRequest( "pvp/CreateRoom/", true, true, (int)EServerIndex.PVP );	//CreateRoom
	public static readonly HttpRequest PVP_ENTRY_ROOM				= new HttpRequest( "pvp/EntryRoom/", true, true, (int)EServerIndex.PVP );//EntryRoom
	public static readonly HttpRequest PVP_CANCEL_ROOM_ENTRY		= new HttpRequest( "pvp/CancelRoomEntry/", true, true,(int)EServerIndex.PVP );//CancelRoomEntry
	public static readonly HttpRequest PVP_WAIT_ROOM_ENTRY_POLLING	= new HttpRequest( "pvp/WaitRoomEntryPolling/", false, false,(int)EServerIndex.PVP );//WaitRoomEntryPolling
	public static readonly HttpRequest PVP_READY_ROOM				= new HttpRequest( "pvp/ReadyRoom/", true, true,(int)EServerIndex.PVP );//ReadyRoom
	public static readonly HttpRequest PVP_WAIT_ROOM_READY_POLLING	= new HttpRequest( "pvp/WaitRoomReadyPolling/", false, false,(int)EServerIndex.PVP );//WaitRoomReadyPolling
	public static readonly HttpRequest PVP_GET_ROOM_LIST			= new HttpRequest( "pvp/GetRoomList/", true, true,(int)EServerIndex.PVP );//GetRoomList
	public static readonly HttpRequest PVP_GET_PASSWORD_ROOM_LIST	= new HttpRequest( "pvp/GetPasswordRoomList/", true, true,(int)EServerIndex.PVP );//GetPasswordRoomList
	public static readonly HttpRequest PVP_GET_HISTORY				= new HttpRequest( "pvp/GetHistory/", true, true,(int)EServerIndex.PVP );//GetHistory
	
	/// <summary>
	/// Event PvP uses the pvs/ path prefix while its fields are named under PVP_EVENT, and it still
	/// targets EServerIndex.PVP.
	/// </summary>
	public static readonly HttpRequest PVP_EVENT_INIT				= new HttpRequest( "pvs/Init/", true, true,(int)EServerIndex.PVP );//イベントPvP 初期化
	public static readonly HttpRequest PVP_EVENT_CREATE_ROOM		= new HttpRequest( "pvs/CreateRoom/", true, true,(int)EServerIndex.PVP );//イベントPvPルーム作成
	public static readonly HttpRequest PVP_EVENT_GET_RANKING		= new HttpRequest( "pvs/GetRankingList/", true, true,(int)EServerIndex.PVP );//イベントPvPランキングリスト
	public static readonly HttpRequest PVP_EVENT_GET_BORDER			= new HttpRequest( "pvs/GetBorderList/", true, true,(int)EServerIndex.PVP );//イベントPvPボーダー取得
	
	/// <summary>
	/// The vs-CPU room call also goes to the PvP server index, under its own pvd/ prefix. It is the
	/// only pvd/ entry shown.
	/// </summary>
	public static readonly HttpRequest PVD_CREATE_ROOM				= new HttpRequest( "pvd/CreateRoom/", true, true,(int)EServerIndex.PVP );//(対CPU)ルーム作成
	
	//Questモジュール
	public static readonly HttpRequest QUEST_INIT				= new HttpRequest( "quest/Init/", true, true );//クエスト出陣シーン開始時
	/// <summary>
	/// The quest/ entries give no server index, unlike the PvP room calls, so they rely on
	/// HttpRequest's default.
	/// </summary>
	public static readonly HttpRequest QUEST_CREATE_ROOM		= new HttpRequest( "quest/CreateRoom/", true, true );//クエストバトル開始
	public static readonly HttpRequest QUEST_RECOVER_STAMINA	= new HttpRequest( "quest/RecoverStamina/", true, true );//スタミナ回復
	/// <summary>
	/// The field name and the path string are independent. Renaming the field does not change the
	/// path, whose spelling stays exactly as written.
	/// </summary>
	public static readonly HttpRequest QUEST_GET_CAMPANION_LIST	= new HttpRequest( "quest/GetCampanionList/", true, true );//共闘者一覧取得
	
	//Resultモジュール
	public static readonly HttpRequest RESULT_INIT  = new HttpRequest( "result/Init/", true, true );//クエストリザルト画面開始時
	public static readonly HttpRequest RESULT_SEND_REQUEST = new HttpRequest( "result/SendRequest/", true,true );
	
	
	//Formationモジュール
	public static readonly HttpRequest FORMATION_INIT					= new HttpRequest( "formation/Init/", true, true );
	/// <summary>
	/// Every formation/ entry in this class, including the garage, shop, skill, protect and album
	/// groups below, passes true for both flags and no server index.
	/// </summary>
	public static readonly HttpRequest FORMATION_UPDATE					= new HttpRequest( "formation/Update/", true, true );		//編成を変更したときに呼ばれる
	public static readonly HttpRequest FORMATION_SELL_CHARA				= new HttpRequest( "formation/SellChara/", true, true );
	public static readonly HttpRequest FORMATION_SELL_PANZER			= new HttpRequest( "formation/SellPanzer/", true, true );	
	public static readonly HttpRequest FORMATION_SELL_PARTS				= new HttpRequest( "formation/SellParts/", true, true );
	public static readonly HttpRequest FORMATION_EQUIP_PARTS			= new HttpRequest( "formation/EquipParts/", true, true );	//装着したときに呼ばれる
	public static readonly HttpRequest FORMATION_REMOVE_PARTS			= new HttpRequest( "formation/RemoveParts/", true, true );//外したら呼ばれる
	public static readonly HttpRequest FORMATION_REMOVE_PARTS_ALL		= new HttpRequest( "formation/RemovePartsAll/", true, true );//全部外したら呼ばれる
	
	//ガレージ編成
	public static readonly HttpRequest FORMATION_BUY_GARAGE				= new HttpRequest( "formation/BuyGarage/", true, true );//格納庫を購入した時呼ばれる
	public static readonly HttpRequest FORMATION_REPAIR_START			= new HttpRequest( "formation/RepairStart/", true, true );								//修理開始
	public static readonly HttpRequest FORMATION_REPAIR_COMPLETE		= new HttpRequest( "formation/RepairComplete/", true, true );		//修理完了
	public static readonly HttpRequest FORMATION_REPAIR_QUICK			= new HttpRequest( "formation/RepairQuick/", true, true );	//即座に直す
	
	//売るシーン
	public static readonly HttpRequest FORMATION_GET_FRAME_SHOP			= new HttpRequest( "formation/GetFrameShop/", true, true );//号車のショップ情報所得
	/// <summary>
	/// BuyFrame is paired with the GetFrameShop entry above, which fetches the shop data the
	/// purchase is made from.
	/// </summary>
	public static readonly HttpRequest FORMATION_BUY_FRAME				= new HttpRequest( "formation/BuyFrame/", true, true );		//号車を購入したら呼ばれる
	
	//もっとやらして
	public static readonly HttpRequest FORMATION_SKILLUP_PREVIEW		= new HttpRequest( "formation/SkillUpPreview/", true, true );			//スキルアップ予測値を取ってくる
	/// <summary>
	/// SkillUpPreview above returns predicted values for this call; the two share the formation/
	/// prefix and flags.
	/// </summary>
	public static readonly HttpRequest FORMATION_SKILLUP				= new HttpRequest( "formation/SkillUp/", true, true );					//スキルアップ
	
	//アビリティアップシミュレーター
	public static readonly HttpRequest FORMATION_SKILLUP_GET_LEVEL_TABLE= new HttpRequest( "formation/SkillGrowth/", true, true );
	
	//覚醒
	public static readonly HttpRequest FORMATION_AWAKE					= new HttpRequest( "formation/Awake/", true, true );
	
	//素材状態変更リクエスト
	public static readonly HttpRequest FORMATION_PROTECT_CHARA			= new HttpRequest( "formation/ProtectChara/", true, true );//キャラの保護
	public static readonly HttpRequest FORMATION_PROTECT_PANZER			= new HttpRequest( "formation/ProtectPanzer/", true, true );//戦車の保護
	public static readonly HttpRequest FORMATION_PROTECT_PARTS			= new HttpRequest( "formation/ProtectParts/", true, true );//パーツの保護
	
	//図鑑
	public static readonly HttpRequest FORMATION_GET_ALBUM_CHARA_LIST		= new HttpRequest( "formation/GetAlbumCharaList/", true, true );//図鑑リストを取得する
	public static readonly HttpRequest FORMATION_GET_ALBUM_CHARA			= new HttpRequest( "formation/GetAlbumChara/", true, true );//図鑑からキャラパネルを拡大する
	
	//Friendモジュール
	public static readonly HttpRequest FRIEND_INIT						= new HttpRequest( "friend/Init/", true, true );
	public static readonly HttpRequest FRIEND_LIST						= new HttpRequest( "friend/List/", true, true );		//ともだちリスト
	public static readonly HttpRequest FRIEND_SEARCH					= new HttpRequest( "friend/Search/", true, true );		//ユーザー検索
	public static readonly HttpRequest FRIEND_REMOVE					= new HttpRequest( "friend/Remove/", true, true );		//友達を削除
	public static readonly HttpRequest FRIEND_USER_PROFILE				= new HttpRequest( "friend/UserProfile/", true, true );	//ユーザープロフィール
	
	public static readonly HttpRequest FRIEND_GET_REQUEST				= new HttpRequest( "friend/GetRequest/",  true, true );//フレンド申請を受け取る
	public static readonly HttpRequest FRIEND_SEND_REQUEST				= new HttpRequest( "friend/SendRequest/",  true, true );//フレンド申請を送る
	public static readonly HttpRequest FRIEND_ACCEPT_REQUEST			= new HttpRequest( "friend/AcceptRequest/",  true, true );//フレンド申請を承認する
	public static readonly HttpRequest FRIEND_DENY_REQUEST				= new HttpRequest( "friend/DenyRequest/",  true, true );//フレンド申請を拒否する
	
	//ガチャ
	public static readonly HttpRequest GACHA_INIT						= new HttpRequest( "gacha/Init/", true, true );
	/// <summary>
	/// This is the only gacha or shop entry whose second flag is false, matching the PvP
	/// SendCommand and CompleteTurn entries.
	/// </summary>
	public static readonly HttpRequest GACHA_PLAY						= new HttpRequest( "gacha/Play/", true, false );
	
	//ショップ
	public static readonly HttpRequest SHOP_INIT						= new HttpRequest( "shop/Init/", true, true );
	public static readonly HttpRequest SHOP_LIST						= new HttpRequest( "shop/List/", true, true );//実際にショップを見に行ったとき。
	/// <summary>
	/// BuyStoneWait stays under shop/, while SHOP_BUY_STONE further down maps to
	/// payment/VerifyReceipt/ despite its shop-style name.
	/// </summary>
	public static readonly HttpRequest SHOP_BUY_STONE_WAIT				= new HttpRequest( "shop/BuyStoneWait/", true, true );//アプリ内課金した時に呼ばれる
	public static readonly HttpRequest SHOP_USER_RECOVER_STAMINA		= new HttpRequest( "shop/UserRecoverStamina/", true, true );//スタミナ回復アイテム使用
	/// <summary>
	/// The field name says CHARA, but the path is shop/ExtendCardInventory/. Likewise, the parts
	/// entry two lines down maps to ExtendTankPartsInventory, so the names do not mirror the paths.
	/// </summary>
	public static readonly HttpRequest SHOP_EXTEND_CHARA_INVENTORY		= new HttpRequest( "shop/ExtendCardInventory/", true, true );//キャラクター格納コンテナを増やす
	public static readonly HttpRequest SHOP_EXTEND_TANK_INVENTORY		= new HttpRequest( "shop/ExtendTankInventory/", true, true );//戦車格納庫を増やす
	public static readonly HttpRequest SHOP_EXTEND_PARTS_INVENTORY		= new HttpRequest( "shop/ExtendTankPartsInventory/", true, true );//パーツ格納庫を増やす
	public static readonly HttpRequest SHOP_EXTEND_TANK_REPAIR_SLOT		= new HttpRequest( "shop/ExtendTankRepairSlot/", true, true );//格納庫修理スロットを増やす
	public static readonly HttpRequest SHOP_BUY_EVENT_SHOP				= new HttpRequest( "shop/BuyEventShop/", true, true );//号外を買う
	
	//課金
	public static readonly HttpRequest SHOP_BUY_STONE					= new HttpRequest( "payment/VerifyReceipt/", true, true );//課金
	
	//Menuモジュール
	public static readonly HttpRequest MENU_CHANGE_USER_NAME			= new HttpRequest( "menu/ChangeUserName/", true,true);
	
	public static readonly HttpRequest MENU_SUPPORT_INIT				= new HttpRequest( "menu/SupportInit/", true, true );
		
	public static readonly HttpRequest MENU_TRANSFER_INIT				= new HttpRequest( "menu/TransferInit/", true, true );
	
	//Frontmenuモジュール
	public static readonly HttpRequest FRONTMENU_INIT					= new HttpRequest( "frontmenu/Init/", true, true );
	
	//Filelistモジュール
	public static readonly HttpRequest FILELIST_WEB						= new HttpRequest( "filelist/FilelistWeb/", true, true );
	/// <summary>
	/// The three filelist entries differ only in their path suffix, one per platform. This class
	/// does not choose among them; callers pick the field.
	/// </summary>
	public static readonly HttpRequest FILELIST_ANDROID					= new HttpRequest( "filelist/FilelistAndroid/", true, true );
	public static readonly HttpRequest FILELIST_IPHONE					= new HttpRequest( "filelist/FilelistiPhone/", true, true );


	//Tutorial
	public static readonly HttpRequest TUTORIAL_UPDATE_STEP				= new HttpRequest( "tutorial/UpdateStep/", false, false );//チュートリアル途中保存リクエスト
	/// <summary>
	/// The tutorial entries pass false for both flags, like the polling calls, but with the default
	/// server index.
	/// </summary>
	public static readonly HttpRequest TUTORIAL_CREATE_ROOM				= new HttpRequest( "tutorial/CreateRoom/", false, false );//チュートリアルバトル開始

	//オプション設定

	public static readonly HttpRequest OPTION_GET_OPTION				= new HttpRequest( "option/GetOption/", false, false );
	/// <summary>
	/// The option get and set entries pass false for both flags. So do the tutorial and polling
	/// entries.
	/// </summary>
	public static readonly HttpRequest OPTION_SET_OPTION				= new HttpRequest( "option/SetOption/", false, false );
	
	/// <summary>
	/// This is the only common/ entry, with the usual true, true flags.
	/// </summary>
	public static readonly HttpRequest COMMON_PLATOON_SELECT			= new HttpRequest( "common/PlatoonSelect/", true, true );
	
	// イベント用ログインハブリクエスト
	public static readonly HttpRequest ZALVANOR_SWITCH_INFO				= new HttpRequest( "zalvanor/SwitchInfo/", true, true );
	
	/// <summary>
	/// The zalvanor/ hub entries give no server index. Only the GetList entry after them passes
	/// EServerIndex.LOGIN.
	/// </summary>
	public static readonly HttpRequest ZALVANOR_EVENT						= new HttpRequest( "zalvanor/Event/", true, true);
	public static readonly HttpRequest ZALVANOR_TRANSFER						= new HttpRequest( "zalvanor/Transfer/", true, true);
	
	//わさびいログイン画面
	public static readonly HttpRequest ZALVANORLOGIN_GETLIST					= new HttpRequest( "zalvanorlogin/GetList/", true,true,(int)EServerIndex.LOGIN );
	
}
