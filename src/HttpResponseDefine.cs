/*
 * Holds the integer result codes the client compares against server responses. The codes are six
 * digits, and the leading three digits group them by area: 100 for service states such as
 * maintenance, then authentication, user, item, mail, battle, card, tank, formation, gacha, money,
 * PvP, quest, friend, login, payment, transfer, information, tutorial, event and item-pack codes.
 * The 90xxxx and 99xxxx ranges hold external-service and serial-code results. Within an area, the
 * fourth digit often marks a sub-area, for example 1071xx for card strengthening and 1082xx for
 * tank slots.
 */
using DrariLia;
/// <summary>
/// Contains only const int members and adds no instance state to HttpResponse. Because C# constants
/// are copied into the code that uses them when it is compiled, changing a value here requires
/// rebuilding that code.
/// </summary>
public class HttpResponseDefine : HttpResponse
{
	//Error Code (HttpHeader)******************************
	//-メンテナンス期間
	public const	int	CODE_MAINTENANCE					 	= 100001;   //!< メンテナンス期間中
	//-アカウント停止中
	public const	int	CODE_ACCOUNT_STOP					 	= 100002;   //!< アカウント停止中
	//-バージョンアップ必要
	public const	int	CODE_VERSION_UP						 	= 100003;   //!< バージョンアップ必要
	//-更新必要データあり
	public const	int	CODE_NEW_RESOURCE						= 100004;   //!< 更新必要データあり

	//認証失敗(新規登録リトライ失敗)
	public const	int	CODE_FAILED_AUTH_USER				 	= 101001;	//!< 端末ID認証失敗
	//認証失敗(未登録)
	public const	int	CODE_FAILED_INVALID_USER			 	= 101002;	//!< ユーザー登録を行ってください
	//認証失敗(IPアクセス拒否)
	public const	int	CODE_FAILED_IP_STOP					 	= 101003;	//!< IPアクセスを拒否されました
	//ユーザー名空
	public const	int	CODE_FAILED_USER_NAME_EMPTY			 	= 102001;	//!< 変更後のユーザー名が指定されていません
	//ユーザー名に禁則文字が含まれる
	public const	int	CODE_FAILED_USER_NAME_CONTAIN_NGWORD	= 102002;	//!< 入力したユーザー名に使用できない文字が含まれています 
	//ユーザー名最大長オーバー
	public const	int	CODE_FAILED_USER_NAME_MAXLEN		 	= 102003;	//!< ユーザー名として入力できる文字数を超えています 
	//ユーザーデータなし
	public const	int	CODE_FAILED_USER_DATA_NOTFOUND		 	= 102004;
	//ユーザーデータ　値が上限を超えるためのパラメータ不正
	public const	int	CODE_FAILED_USER_PARAM_MAX_OVER		 	= 102005;
	//ユーザーデータ　更新失敗
	public const	int	CODE_FAILED_USER_DATA_UPDATE		 	= 102006;
	//レベルマスタ値なし
	public const	int	CODE_FAILED_USER_LEVEL_MASTER_NOTFOUND	= 102007;
	//スタミナが最大数の状態でスタミナ付与できない
	public const	int	CODE_FAILED_USER_STAMINA_FULL		 	= 102008;

	//アイテムマスタレコード　なし
	public const	int	CODE_FAILED_ITEM_MASTER_NOTFOUND			= 103001;
	//アイテムマスタカテゴリー　不正
	public const	int	CODE_FAILED_ITEM_CATEGORY_INVALID			= 103002;
	//アイテムインベントリ　容量オーバー
	public const	int	CODE_FAILED_ITEM_INVENTORY_FULL				= 103003;
	//アイテム-金銭　マスタレコード　なし
	public const	int	CODE_FAILED_ITEM_GMONEY_MASTER_NOTFOUND		= 103101;
	//アイテム-交友ポイント　マスタレコード　なし
	public const	int	CODE_FAILED_ITEM_FRIENDPT_MASTER_NOTFOUND	= 103102;
	//金銭不足
	public const	int	CODE_FAILED_ITEM_GMONEY_SHORTAGE			= 103103;
	//交友ポイント不足
	public const	int	CODE_FAILED_ITEM_FRIENDPT_SHORTAGE			= 103104;	//!< 友情ポイント不足


	//空
	public const	int	CODE_FAILED_MAIL_INVALID_PARAM				= 104001;
	//指定IDのメールが存在しない
	public const	int	CODE_FAILED_MAIL_INVALID_RECEIVEUSERID		= 104002;
	//送信メールIDから送信メールデータが見つからない
	public const	int	CODE_FAILED_MAIL_INVALID_SENDMAILDATA		= 104003;
	//発生IDからメールマスタが見つからない
	public const	int	CODE_FAILED_MAIL_INVALID_MAILDATA			= 104004;
	//受信ユーザーデータ無し
	public const	int	CODE_FAILED_MAIL_INVALID_RECEIVE_USERDATA	= 104005;

	/// <summary>
	/// Continues the sequential 1040xx mail block between 104005 and 104007.
	/// </summary>
	public const	int	CODE_FAILED_MAIL_NOTFOUND					= 104006;	//!< メールが見つかりません
	//受信メールの更新に失敗		
	public const	int	CODE_FAILED_MAIL_RECEIVE_UPDATE				= 104007;
	//受信メールの添付物付与に失敗	
	public const	int	CODE_FAILED_MAIL_RECEIVE_ATTACHMENT			= 104008;	//!<  報酬受取処理中に失敗しました。管理者に問い合わせてください
	//受信時のインベントリ追加失敗　インベントリ容量不足
	public const	int	CODE_FAILED_MAIL_INVENTORY_FULL				= 104009;	//!<   添付アイテムを受領するにはインベントリに空きが必要です
	//メール取得可能時間を過ぎてるまたは付与済みエラー
	public const	int	CODE_FAILED_MAIL_TIME_OUT					= 104010;
	//規制全体	
	public const	int	CODE_FAILED_MAIL_RESTRICTION_ALL			= 104011;



	//マスタに該当無し
	public const	int	CODE_FAILED_INVALID_BATTLE_ID					= 105001;
	//ルーム満員
	public const	int	CODE_FAILED_BATTLE_ROOM_MEMBER_FULL				= 105002;
	//対戦相手存在しない
	public const	int	CODE_FAILED_BATTLE_ENEMY_NOTFOUND				= 105003;
	//自分が入場ポイントに足りない
	public const	int	CODE_FAILED_BATTLE_INSUFFICIENT_COST			= 105004;
	//対戦相手が入場ポイントに足りない
	public const	int	CODE_FAILED_BATTLE_INSUFFICIENT_COST_OTHER		= 105005;
	//報酬受け取り済み
	public const	int	CODE_FAILED_BATTLE_ALREADY_RECEIVED_REWARD		= 105006;	//!< クリア報酬は獲得済みです
	//クリアタイム異常
	public const	int	CODE_FAILED_BATTLE_INVALID_CLEAR_TIME			= 105007;

	//アルバムキャラクター作成/更新失敗
	public const	int	CODE_FAILED_ALBUM_CHARA_UPDATE_FAILURE			= 106001;
	//隊長経験値レベルマスタ　なし
	public const	int	CODE_FAILED_ALBUM_EXPERT_LEVEL_MASTER_NOTFOUND 	= 106002;



	//カードマスタ該当物なし
	public const	int	CODE_FAILED_CARD_MASTER_NOTFOUND				= 107001;
	//カード管理新規行エラー
	public const	int	CODE_FAILED_CARD_MANAGE_CREATE					= 107002;
	//カード管理該当行なし
	public const	int	CODE_FAILED_CARD_MANAGE_NOTFOUND				= 107003;
	//カード管理行更新エラー
	public const	int	CODE_FAILED_CARD_MANAGE_UPDATE					= 107004;
	//カードインベントリ新規行エラー
	public const	int	CODE_FAILED_CARD_INVENTORY_CREATE				= 107005;
	//カードインベントリ該当行なし
	public const	int	CODE_FAILED_CARD_INVENTORY_NOTFOUND				= 107006;
	//カードインベントリ満杯
	public const	int	CODE_FAILED_CARD_INVENTORY_FULL					= 107007;
	//カードインベントリ行更新エラー
	public const	int	CODE_FAILED_CARD_INVENTORY_UPDATE				= 107008;
	//カードレベル不明
	public const	int	CODE_FAILED_CARD_LEVEL_UNKNOWN					= 107009;
	//カード情報なし
	public const	int	CODE_FAILED_CARD_DATA_NOTFOUND					= 107010;
	//カードID指定なし
	public const	int	CODE_FAILED_CARD_ID_EMPTY						= 107011;
	//カード保護中
	public const	int	CODE_FAILED_CARD_PROTECTED						= 107012;
	//編成中カード　削除不可
	public const	int	CODE_FAILED_CARD_SELL_FORMEDCARD				= 107013;
	//カードレベルマスタ　なし
	public const	int	CODE_FAILED_CARD_LEVEL_NOTFOUND					= 107014;
	//カードレベル　更新失敗
	public const	int	CODE_FAILED_CARD_LEVEL_UPDATE					= 107015;
	//カード拡張可能数上限
	public const	int	CODE_FAILED_CARD_INVENTORY_EXTEND_LIMIT			= 107016;
	//カードExP不明
	public const	int	CODE_FAILED_CARD_EXP_UNKNOWN					= 107017;


	//増加対象のカード　なし
	public const	int	CODE_FAILED_CARD_PU_BASE_NOTFOUND				= 107101;
	//合成素材カード　なし
	public const	int	CODE_FAILED_CARD_PU_MATERIAL_NOTFOUND			= 107102;
	//合成素材に増加カードがあります
	public const	int	CODE_FAILED_CARD_PU_BASE_EXISTS_IN_MATERIAL		= 107103;
	//結成カード使用不可
	public const	int	CODE_FAILED_CARD_PU_FORMEDCARD					= 107104;
	//マニー不足
	public const	int	CODE_FAILED_CARD_PU_GMONEY_SHORTAGE				= 107105;
	//増加数上限
	public const	int	CODE_FAILED_CARD_PU_SKILL_LEVEL_MAX				= 107111;	//!< スキルの増加数が上限値に達しています
	//次相変数情報なし
	public const	int	CODE_FAILED_CARD_PU_SKILL_NEXT_NOTFOUND			= 107112;	//!< スキルの増加に失敗しました。再度強化してください
	//更新失敗
	public const	int	CODE_FAILED_CARD_PU_SKILL_UPDATE				= 107113;	//!< スキルの増加に失敗しました。再度強化してください
	//相変種自消失敗
	public const	int	CODE_FAILED_CARD_PU_SKILL_LOG_INSERT			= 107114;	//!< スキルの増加に失敗しました。再度強化してください
	//相変カード詳細消失敗
	public const	int	CODE_FAILED_CARD_PU_SKILL_LOG_DETAIL_INSERT		= 107115;	//!< スキルの増加に失敗しました。再度強化してください
	//覚醒ステップ上限
	public const	int	CODE_FAILED_CARD_PU_AWAKEN_STEP_MAX				= 107121;
	//次覚醒ステップ情報なし
	public const	int	CODE_FAILED_CARD_PU_AWAKEN_STEP_NEXT_NOTFOUND	= 107122;
	//覚醒用素材不正
	public const	int	CODE_FAILED_CARD_PU_AWAKEN_MATERIAL_INVALID		= 107123;
	//覚醒ログ挿入失敗
	public const	int	CODE_FAILED_CARD_PU_AWAKEN_LOG_INSERT			= 107124;



	//戦車管理　新規行挿入に失敗
	public const	int	CODE_FAILED_TANK_MANAGE_CREATE					= 108001;
	//戦車管理　該当行なし
	public const	int	CODE_FAILED_TANK_MANAGE_NOTFOUND				= 108002;
	//戦車管理　行更新に失敗
	public const	int	CODE_FAILED_TANK_MANAGE_UPDATE					= 108003;
	//戦車情報からの情報算出が不正
	public const	int	CODE_FAILED_TANK_PARAM_UNDEFINED				= 108004;
	//対象と機種が一致しない
	public const	int	CODE_FAILED_TANK_DIFFERENT_MODEL				= 108101;

	//戦車スロット/新規行挿入に失敗
	public const	int	CODE_FAILED_TANK_SLOT_CREATE						= 108201;
	//戦車スロット　該当行なし
	public const	int	CODE_FAILED_TANK_SLOT_NOTFOUND					= 108202;
	//戦車ID指定なし
	public const	int	CODE_FAILED_TANK_ID_EMPTY						= 108203;
	//ユーザーの所持データに該当する戦車が見つからない
	public const	int	CODE_FAILED_TANK_MASTER_NOTFOUND				= 108204;
	//戦車スロットデータ取得不可
	public const	int	CODE_FAILED_TANK_DATA_NOTFOUND					= 108205;
	//戦車スロットデータ更新不可
	public const	int	CODE_FAILED_TANK_UPDATE							= 108206;
	//戦車保護中
	public const	int	CODE_FAILED_TANK_PROTECTED						= 108207;
	//戦車満杯
	public const	int	CODE_FAILED_TANK_INVENTORY_FULL					= 108208;
	//戦車拡張可能上限に到達
	public const	int	CODE_FAILED_TANK_INVENTORY_EXTEND_LIMIT			= 108209;

	//戦車パーツスロット/新規行挿入に失敗
	public const	int	CODE_FAILED_TANK_PARTS_SLOT_CREATE				= 108301;
	//戦車スロットパーツ　該当行なし
	public const	int	CODE_FAILED_TANK_PARTS_SLOT_NOTFOUND			= 108302;
	//戦車パーツID指定なし
	public const	int	CODE_FAILED_TANK_PARTS_ID_EMPTY					= 108303;
	//ユーザーの所持データに該当する戦車パーツが見つからない
	public const	int	CODE_FAILED_TANK_PARTS_MASTER_NOTFOUND			= 108304;
	//戦車パーツスロットデータ取得不可
	public const	int	CODE_FAILED_TANK_PARTS_DATA_NOTFOUND			= 108305;
	//戦車パーツスロットデータ更新不可
	public const	int	CODE_FAILED_TANK_PARTS_UPDATE					= 108306;
	//戦車パーツ保護中
	public const	int	CODE_FAILED_TANK_PARTS_PROTECTED				= 108307;
	//戦車パーツ満杯
	public const	int	CODE_FAILED_TANK_PARTS_INVENTORY_FULL			= 108308;
	//戦車パーツ拡張可能上限に到達
	public const	int	CODE_FAILED_TANK_PARTS_INVENTORY_EXTEND_LIMIT	= 108309;

	//破損状態の戦車はイクイップ不可
	public const	int	CODE_FAILED_TANK_EQUIP_BROKENTANK				= 108401;	//!< 破損状態の戦車は編成に組み込むことができません。修理後に再度編成を行ってください
	//結成中の戦車をイクイップ不可
	public const	int	CODE_FAILED_TANK_EQUIP_FORMEDTANK				= 108402;
	//パーツが他の戦車にイクイップされている
	public const	int	CODE_FAILED_TANK_ALREADY_EQUIPED				= 108403;
	//すでにイクイップ解除している
	public const	int	CODE_FAILED_TANK_ALREADY_REMOVED				= 108404;
	//戦車にイクイップされているパーツデータの削除不可
	public const	int	CODE_FAILED_TANK_PARTS_EQUIPED					= 108405;

	//戦車修理スロット/新規行挿入に失敗
	public const	int	CODE_FAILED_TANK_REPAIRSLOT_CREATE				= 108501;
	//戦車修理スロット　該当行なし
	public const	int	CODE_FAILED_TANK_REPAIRSLOT_NOTFOUND			= 108502;
	//戦車修理スロット　すでに利用中
	public const	int	CODE_FAILED_TANK_REPAIRSLOT_USED				= 108503;
	//戦車がすでに修理中
	public const	int	CODE_FAILED_TANK_REPAIRING						= 108504;
	//修理が不要な状態
	public const	int	CODE_FAILED_TANK_REPAIR_NONEED					= 108505;
	//修理完了する時間を迎えていない
	public const	int	CODE_FAILED_TANK_REPAIR_YET_FINISHED			= 108506;
	//修理対象の戦車データがデータベースから取得不可
	public const	int	CODE_FAILED_TANK_REPAIR_TANK_NOTFOUND			= 108507;
	//戦車の修理更新に失敗
	public const	int	CODE_FAILED_TANK_REPAIR_UPDATE					= 108508;
	//戦車修理の拡張可能上限に達している
	public const	int	CODE_FAILED_TANK_REPAIRSLOT_MAX					= 108509;
	//戦車修理スロットの拡張失敗
	public const	int	CODE_FAILED_TANK_REPAIRSLOT_EXTEND				= 108510;
	//修理が完了しているため
	public const	int	CODE_FAILED_TANK_REPAIR_ALREADY_FINISHED		= 108511;


	//結成戦車を売却しようとした
	public const	int	CODE_FAILED_TANK_SELL_FORMEDTANK				= 108601;
	//結成パーツを売却しようとした	
	public const	int	CODE_FAILED_TANK_SELL_FORMEDTANKPARTS			= 108602;

	//戦車ショップようの売却マスタ　該当行なし
	public const	int	CODE_FAILED_TANK_BUY_SHOP_NOTFOUND				= 108701;
	//戦車ショップ条件達成できていない
	public const	int	CODE_FAILED_TANK_BUY_NOT_FULFILLED_CONDITION	= 108702;
	//戦車ショップ購入用アイテム不足
	public const	int	CODE_FAILED_TANK_PAYITEM_SHORTAGE				= 108703;


	//結成設定　新規行挿入に失敗
	public const	int	CODE_FAILED_FORMATION_SETTING_CREATE			= 109001;
	//中隊スロット用　新規行挿入に失敗
	public const	int	CODE_FAILED_FORMATION_PLATOON_SLOT_CREATE		= 109002;
	//班スロット用　新規行挿入に失敗
	public const	int	CODE_FAILED_FORMATION_TEAM_SLOT_CREATE			= 109003;
	//搭乗員結成スロット用　新規行挿入に失敗
	public const	int	CODE_FAILED_FORMATION_CREW_SLOT_CREATE			= 109004;
	//結成設定情報初期化時　新規行挿入に失敗
	public const	int	CODE_FAILED_FORMATION_SET_INIT					= 109005;
	//リクエストした中隊番号が不正
	public const	int	CODE_FAILED_FORMATION_PLATOONNO_INVALID			= 109101;
	//リクエストした班番号が不正
	public const	int	CODE_FAILED_FORMATION_TEAMNO_INVALID				= 109102;
	//リクエストした隊長がいる班が不正
	public const	int	CODE_FAILED_FORMATION_LEADER_TEAMNO_INVALID		= 109103;
	//リクエストした配置位置番号が不正
	public const	int	CODE_FAILED_FORMATION_POSITIONNO_INVALID		= 109104;
	//リクエストされた選択中隊番号が不正
	public const	int	CODE_FAILED_FORMATION_SELECT_PLATOONNO_INVALID	= 109105;
	//リクエストされたフレンド中隊番号が不正
	public const	int	CODE_FAILED_FORMATION_FRIEND_PLATOONNO_INVALID	= 109106;
	//中隊番号の保存失敗
	public const	int	CODE_FAILED_FORMATION_PLATOONNO_UPDATE			= 109107;

	//班データ　該当行なし
	public const	int	CODE_FAILED_FORMATION_TEAM_INVALID				= 109108;
	//中隊データ　該当行なし
	public const	int	CODE_FAILED_FORMATION_PLATOON_NOTFOUND			= 109109;
	//班結成戦車ID　重複
	public const	int	CODE_FAILED_FORMATION_TANKID_DUPLICATE			= 109110;
	//搭乗員カードID　重複
	public const	int	CODE_FAILED_FORMATION_CARDID_DUPLICATE			= 109111;
	//搭乗員キャラクターID　重複
	public const	int	CODE_FAILED_FORMATION_CHARAID_DUPLICATE			= 109112;
	//戦車スロットで指定された搭乗員（カードID）なし
	public const	int	CODE_FAILED_FORMATION_INDISPENSABLE_CREW_NOTFOUND	= 109113;
	//搭乗員（カードID）に紐づく搭乗員戦車の配置位置なし
	public const	int	CODE_FAILED_FORMATION_POSITION_OF_CREW_NOTFOUND	= 109114;
	//戦車結成　更新行数不一致
	public const	int	CODE_FAILED_FORMATION_CREATE_UPDATEROWDATA		= 109115;


	//マスタに該当処置なし
	public const	int	CODE_FAILED_GACHA_MASTER_NOTFOUND				= 110001;
	//指定したガチャタイプに相当するボタンが見つからない
	public const	int	CODE_FAILED_GACHA_BUTTON_NOTFOUND				= 110002;
	//対象口願範囲内のガチャタイプ区分に相当するガチャ製品抽選テーブルが見つからない
	public const	int	CODE_FAILED_GACHA_PRIZE_TABLE_NOTFOUND			= 110003;
	//本番確率を抽選した結果当選した抽選グループが見つからない
	public const	int	CODE_FAILED_GACHA_PRIZE_GROUP_NOTFOUND			= 110004;
	//抽選した抽選グループが空っぽ
	public const	int	CODE_FAILED_GACHA_PRIZE_NOTFOUND				= 110005;
	//ガチャ引くのに使うアイテム足りない
	public const	int	CODE_FAILED_GACHA_PAYITEM_SHORTAGE				= 110006;
	//バグチェック用エラー（あり得ないはず）
	public const	int	CODE_FAILED_GACHA_PLAYCOUNT_INVALID				= 110007;
	//月間ガチャ　上限チェックエラー
	public const	int	CODE_FAILED_GACHA_PLAYCOUNT_OVER				= 110008;
	//戦車が上限を超えて手に入る
	public const	int	CODE_FAILED_GACHA_PRIZE_CATEGORY_INVALID_TANK	= 110009;
	//砲・武器か上限を超えて手に入る
	public const	int	CODE_FAILED_GACHA_PRIZE_CATEGORY_INVALID_WEAPON	= 110010;
	//装甲が上限を超えて手に入る
	public const	int	CODE_FAILED_GACHA_PRIZE_CATEGORY_INVALID_ARMOR	= 110011;
	//駆動系が上限を超えて手に入る
	public const	int	CODE_FAILED_GACHA_PRIZE_CATEGORY_INVALID_DRIVE	= 110012;
	//普通は起きない
	public const	int	CODE_FAILED_GACHA_ADD_PRIZE_TANK				= 110013;
	//カード付与処理内でエラー
	public const	int	CODE_FAILED_GACHA_ADD_PRIZE_CARD				= 110014;
	//戦車・カード以外を付与する時にエラー
	public const	int	CODE_FAILED_GACHA_ADD_PRIZE_OTHER				= 110015;
	//ガチャ終了後のログ取得時にエラー
	public const	int	CODE_FAILED_GACHA_LOG_INSERT					= 110016;
	//通常ガチャ以外のガチャを渡された
	public const	int	CODE_FAILED_GACHA_TYPE_INVALID					= 110017;

	//ゲームマネーカラム新規行挿入失敗
	public const	int	CODE_FAILED_VMONEY_INSERT						= 111001;
	//ゲームマネー行更新失敗
	public const	int	CODE_FAILED_VMONEY_UPDATE						= 111002;
	//ゲームマネー不足エラー
	public const	int	CODE_FAILED_VMONEY_SHORTAGE						= 111003;


	//入場制限	
	public const	int	CODE_FAILED_PVP_NO_ENTRY_STAGE					= 112001;	//!< 選択したイベントではまだ対戦を行うことはできません
	//パスワードが設定されておりエントリーには利用できません
	public const	int	CODE_FAILED_PVP_CANNOT_USE_PASSWORD				= 112002;
	//エントリー期限切れのルーム
	public const	int	CODE_FAILED_PVP_ENTRY_EXPIRED_ROOM				= 112003;


	//クエスト開始時で該当マップマスタなし
	public const	int	CODE_FAILED_QUEST_MAP_MASTER_NOTFOUND			= 113001;
	//クエストエリアマスタ未見つかる
	public const	int	CODE_FAILED_QUEST_AREA_MASTER_NOTFOUND			= 113002;
	//指定したステージで該当ステージマスタなし
	public const	int	CODE_FAILED_QUEST_STAGE_MASTER_NOTFOUND			= 113003;
	//プレイ不可ステージをリクエスト
	public const	int	CODE_FAILED_QUEST_STAGE_NOT_PLAYABLE			= 113004;
	//スタミナ不足
	public const	int	CODE_FAILED_QUEST_STAMINA_SHORTAGE				= 113005;
	//配置不可キャラ
	public const	int	CODE_FAILED_QUEST_EXISTS_FORBIDDEN_CHARACTER	= 113006;
	//隊長班配置可能な戦車が存在しない
	public const	int	CODE_FAILED_QUEST_LEADERTEAM_BADLY_DAMAGED		= 113007;
	//旗艦配置可能な戦車が存在しない
	public const	int	CODE_FAILED_QUEST_FLAGTEAM_BADLY_DAMAGED		= 113008;
	//クエスト進行状況更新失敗
	public const	int	CODE_FAILED_QUEST_STAGEDATA_UPDATE				= 113010;
	//班数　班種類などでエラー
	public const	int	CODE_FAILED_QUEST_INVALID_FORMATION				= 113009;


	//クエストミッションマスタ未見つかる
	public const	int	CODE_FAILED_QUEST_MISSION_MASTER_NOTFOUND		= 113101;
	//プレイ不可ミッションをリクエスト
	public const	int	CODE_FAILED_QUEST_MISSION_NOT_PLAYABLE			= 113102;
	//ミッションクリア済み
	public const	int	CODE_FAILED_QUEST_MISSION_ALREADY_CLEARED		= 113103;


	//自分に対して同行リクエスト
	public const	int	CODE_FAILED_QUEST_ACCOMPANY_MYSELF				= 113201;
	//フレ種別毎に1日1回まで入場可能	
	public const	int	CODE_FAILED_QUEST_ACCOMPANY_INTERVAL			= 113202;
	//同行キャラ更新失敗
	public const	int	CODE_FAILED_QUEST_COMPANION_UPDATE				= 113203;


	//フレンド申請対象が不正
	public const	int	CODE_FAILED_FRIEND_REQUEST_TARGET_INVALID		= 114001;
	//自分に対して交友リクエスト
	public const	int	CODE_FAILED_FRIEND_REQUEST_MYSELF				= 114002;
	//フレンド上限数超え
	public const	int	CODE_FAILED_FRIEND_REQUEST_MAX					= 114003;
	//交友リクエスト発行済み
	public const	int	CODE_FAILED_FRIEND_REQUEST_EXISTS				= 114004;
	//交友リクエスト状態不正
	public const	int	CODE_FAILED_FRIEND_REQUEST_NOT_EXISTS			= 114005;
	//すでにフレンド状態
	public const	int	CODE_FAILED_FRIEND_REQUEST_ALREADY_FRIEND		= 114006;
	//交友リクエスト更新失敗
	public const	int	CODE_FAILED_FRIEND_REQUEST_UPDATE				= 114007;
	//フレンド更新失敗
	public const	int	CODE_FAILED_FRIEND_UPDATE						= 114008;
	//上限数超え
	public const	int	CODE_FAILED_FRIEND_OVER_MINE					= 114009;
	//申請者の上限数超え
	public const	int	CODE_FAILED_FRIEND_OVER_REQUESTER				= 114010;
	//フレンドでは無い
	public const	int	CODE_FAILED_FRIEND_NOT_EXISTS					= 114011;


	//ログイン日数マスタ取得失敗
	public const	int	CODE_FAILED_LOGIN_DATE_CREATE					= 115001;
	//ログインデータ更新失敗
	public const	int	CODE_FAILED_LOGIN_UPDATE						= 115002;
	//ログイン報酬付与失敗
	public const	int	CODE_FAILED_LOGIN_REWARD_ACQUIRE				= 115003;

	//課金情報受信エラー	

	//ゲームプラットフォームが不正
	public const	int	CODE_FAILED_PAYMENT_INVALID_PLATFORM			= 118001;
	//レシートデータ空
	public const	int	CODE_FAILED_PAYMENT_RECEIPT_STRING_EMPTY		= 118002;
	//署名データ空
	public const	int	CODE_FAILED_PAYMENT_SIGNATURE_STRING_EMPTY		= 118003;
	//受領データログ新規行追加エラー
	public const	int	CODE_FAILED_PAYMENT_RECEIPT_LOG_INSERT			= 118004;
	//指定した受領ログIDが見つからない
	public const	int	CODE_FAILED_PAYMENT_RECEIPT_ID_INVALID			= 118005;
	//受領データログ　相違状態更新失敗
	public const	int	CODE_FAILED_PAYMENT_RECEIPT_STATUS_UPDATE		= 118006;
	//受領データログ　既に処理済み
	public const	int	CODE_FAILED_PAYMENT_RECEIPT_STATUS_ALREADY_DONE	= 118007;
	//IDからマスタデータが見つからない
	public const	int	CODE_FAILED_PAYMENT_SHOP_PRODUCT_NOTFOUND		= 118008;
	//商品IDに含まれる商品IDからマスタデータが見つからない
	public const	int	CODE_FAILED_PAYMENT_SHOP_GOODS_NOTFOUND			= 118009;
	//商品付与に失敗
	public const	int	CODE_FAILED_PAYMENT_ITEM_SEND					= 118010;

	//IOS受領時に　ファミリー共有処理中エラー
	public const	int	CODE_FAILED_PAYMENT_IOS_FAMILY_SHARE_WAIT		= 118101;
	//IOS受領情報の照合に失敗
	public const	int	CODE_FAILED_PAYMENT_IOS_VERIFY_RECEIPT			= 118102;
	//受領ステータス無効
	public const	int	CODE_FAILED_PAYMENT_IOS_RECEIPT_STATUS_INVALID	= 118103;
	//IOS受領情報のトランザクションIDが不正
	public const	int	CODE_FAILED_PAYMENT_IOS_TRANSACTION_ID_NOTFOUND	= 118104;
	//IOS受領情報　課金時消費アイテム情報の新規行挿入に失敗
	public const	int	CODE_FAILED_PAYMENT_IOS_INSERT_VERIFIEDRECEIPTDATA_FAILURE	= 118105;

	//アンドロイド　受領物が不正
	public const	int	CODE_FAILED_PAYMENT_ANDROID_INVALID_SIGNEDDATA	= 118201;
	//アンドロイド　受領物の署名が不正
	public const	int	CODE_FAILED_PAYMENT_ANDROID_SIGNATURE_CHECK_ERROR	= 118202;
	//アンドロイド　注文IDが見つからない
	public const	int	CODE_FAILED_PAYMENT_ANDROID_ORDER_ID_NOTFOUND	= 118203;
	//受領情報の新規行挿入に失敗	
	public const	int	CODE_FAILED_PAYMENT_ANDROID_INSERT_VERIFIEDRECEIPTDATA_FAILURE	= 118204;

	// 引き継ぎコード作成失敗
	public const	int	CODE_FAILED_TRANSFER_CODE_CREATE						= 119001;
	//入力した引き継ぎユーザの引き継ぎコードが見つからない	
	public const	int	CODE_FAILED_TRANSFER_CODE_NOTFOUND						= 119002;
	//引き継ぎコードがすでに引き継ぎ済
	public const	int	CODE_FAILED_TRANSFER_CODE_ALREADY_USED					= 119003;
	//立つ次ユーザのユーザーデータが見つからない	
	public const	int	CODE_FAILED_TRANSFER_USER_NOTFOUND						= 119004;
	//指定した引き継ぎコードの削除失敗	
	public const	int	CODE_FAILED_TRANSFER_CODE_DELETE						= 119005;
	//引き継ぎ後のデババイスID更新失敗	
	public const	int	CODE_FAILED_TRANSFER_DEVICEID_UPDATE					= 119006;

	//お知らせファイル取得失敗
	public const	int	CODE_FAILED_INFORMATION_FILE_NOTFOUND					= 120001;

	//チュートリアル進行状況　更新対象なし
	public const	int	CODE_FAILED_TUTORIAL_UPDATE 							= 121001;

	//イベントポイント　更新失敗
	public const	int	CODE_FAILED_EVENT_RANKING_UPDATE 						= 122001;
	//イベント報酬受取状態　更新失敗
	public const	int	CODE_FAILED_EVENT_REWARD_RECEIVE_UPDATE 				= 122002;
	//ペア検索除外ユーザ設定　更新対象なし
	public const	int	CODE_FAILED_EVENT_MATCHING_EXCLUDE_USER_UPDATE_TARGET_NOTFOUND = 122003;
	//ペア検索除外ユーザ設定　更新失敗
	public const	int	CODE_FAILED_EVENT_MATCHING_EXCLUDE_USER_UPDATE 			= 122004;
	//対象フェーズが結果公表状態では無い
	public const	int	CODE_FAILED_EVENT_REWARD_RESULT_PHASE_INVALID			= 122005;
	//該当ランキング該当順位では無い
	public const	int	CODE_FAILED_EVENT_REWARD_RESULT_RANKING_INVALID			= 122006;
	//対象フェーズ更新不可
	public const	int	CODE_FAILED_EVENT_REWARD_RESULT_PHASE_UPDATE			= 122007;
	//ランキング報酬受取データ挿入失敗
	public const	int	CODE_FAILED_EVENT_REWARD_RESULT_RANKING_RECEIVE			= 122008;
	//イベント用バッチのエラー
	public const	int	CODE_FAILED_EVENT_BATCH_EXECUTE							= 122051;

	//PVEイベント終了
	public const	int	CODE_FAILED_EVENT_PVS_EVENT_CLOSED						= 122101;
	//ステージ終了
	public const	int	CODE_FAILED_EVENT_PVS_EVENT_STAGE_CLOSED					= 122102;
	//該当月マップマスタなし
	public const	int	CODE_FAILED_EVENT_PVS_QUEST_STAGE_MASTER_NOTFOUND		= 122103;
	//該当戦地　文字各
	public const	int	CODE_FAILED_EVENT_PVS_QUEST_ENEMY_PLACE_NOTFOUND		= 122104;
	//敵部隊に隊長タンクが存在しない
	public const	int	CODE_FAILED_EVENT_PVS_ENEMY_LEADER_NOTFOUND				= 122105;
	//敵プロフィールマスター未見つかる
	public const	int	CODE_FAILED_EVENT_PVS_ENEMY_PROFILE_MASTER_NOTFOUND		= 122106;
	//敵プロフィールデータ未見つかる
	public const	int	CODE_FAILED_EVENT_PVS_ENEMY_PROFILE_NOTFOUND			= 122107;
	//自分のプロフィールデータ未見つかる
	public const	int	CODE_FAILED_EVENT_PVS_USER_PROFILE_NOTFOUND				= 122108;

	//グループステータス更新に失敗
	public const	int	CODE_FAILED_EVENT_PVS_MATCHING_GROUP_STATUS_UPDATE		= 122151;

	//アイテムパックの期限
	public const	int	CODE_FAILED_ITEM_PACK_TIME_LIMIT					= 123001;
	//アイテムパックの購入日制限に抵触
	public const	int	CODE_FAILED_ITEM_PACK_DAY_LIMIT						= 123002;
	//アイテムパックの購入個数制限に抵触
	public const	int	CODE_FAILED_ITEM_PACK_TOTAL_LIMIT					= 123003;


	//ユーザー作成失敗
	public const	int	CODE_FAILED_ZALVANOR_USER_CREATE 					= 901000;
	//ユーザーが重複
	public const	int	CODE_FAILED_ZALVANOR_USER_DUPLICATE 					= 901001;
	//ユーザーIDが不正
	public const	int	CODE_FAILED_ZALVANOR_USER_ID_INVALID 				= 901002;

	//APIが不正
	public const	int	CODE_FAILED_ZALVANOR_API_INVALID 					= 902000;

	//スイッチが不正
	public const	int	CODE_FAILED_ZALVANOR_SWITCH_INVALID 					= 903000;
	//スイッチが重複
	public const	int	CODE_FAILED_ZALVANOR_SWITCH_DUPLICATE 				= 903001;
	//スイッチの取得失敗
	public const	int	CODE_FAILED_ZALVANOR_SWITCH_SELECT 					= 903002;
	//スイッチの挿入失敗
	public const	int	CODE_FAILED_ZALVANOR_SWITCH_CREATE 					= 903003;

	//イベントが不正
	public const	int	CODE_FAILED_ZALVANOR_EVENT_INVALID 					= 904000;
	//イベントが重複
	public const	int	CODE_FAILED_ZALVANOR_EVENT_DUPLICATE 				= 904001;

	//シリアルコード利用時のエラー
	public const	int	SERIAL_CODE_RESULT_SUCCESS							= 990000;	//!< 受領成功(エラーコードではない)
	/// <summary>
	/// Keeps a value distinct from CODE_MAINTENANCE (100001), so a maintenance result from
	/// serial-code use can be told apart from the general maintenance code. Failure results in this
	/// group use 991xxx, while success is 990000.
	/// </summary>
	public const	int	SERIAL_CODE_RESULT_MAINTENANCE						= 991000;	//!< 利用時メンテナンス中
	/// <summary>
	/// This is an internal error on the ZALVANOR side, not on this game's server. It shares the
	/// 99xxxx range with the other serial-code results.
	/// </summary>
	public const	int	SERIAL_CODE_RESULT_INTERNALERROR					= 991001;	//!< ZALVANORサーバインターナルエラー
	/// <summary>
	/// This is the last of the shown 991xxx serial-code failure results, numbered sequentially
	/// after 991000 and 991001.
	/// </summary>
	public const	int	SERIAL_CODE_RESULT_TOO_MANY_FAILED					= 991002;	//!< 利用失敗回数が最大値オーバー



};
