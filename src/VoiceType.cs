/// <summary>
/// Integer IDs for the battle voice lines, one constant per situation. The general battle events
/// run from 10301 to 10321, with no constant for 10306. The squad skill voices use the separate
/// range 10330 to 10334, one for each crew role. Only the constants are defined here; choosing or
/// playing a voice happens wherever these IDs are passed.
/// </summary>
public class VoiceType
{	
	///<summary>バトル開始 通常指示</summary>
	public const int BATTLE_INSTRUCT_NORMAL		= 10301;
	///<summary>バトル開始 優秀指示</summary>
	public const int BATTLE_INSTRUCT_SUPERIOR	= 10302;
	///<summary>バトル開始 低評判指示</summary>
	public const int BATTLE_INSTRUCT_INFERIOR	= 10303;
	///<summary>バトル開始 先行行動</summary>
	public const int BATTLE_START_ACTION	= 10304;
	///<summary>リーダースキル発動</summary>
	public const int BATTLE_LEADER_SKILL	= 10305;
	///<summary>自分が撃破される</summary>
	public const int BATTLE_PANZER_DESTROY_MY		= 10307;
	///<summary>敵車が撃破される</summary>
	public const int BATTLE_PANZER_DESTROY_OP	= 10308;
	///<summary>味方が撃破される</summary>
	public const int BATTLE_PANZER_DESTROY_TEAM	= 10309;
	///<summary>攻撃</summary>
	public const int BATTLE_ATTACK			= 10310;
	///<summary>被弾</summary>
	public const int BATTLE_DAMAGE			= 10311;
	///<summary>小破</summary>
	public const int BATTLE_SMALL_DESTROY	= 10312;
	///<summary>中破</summary>
	public const int BATTLE_MEDIUM_DESTROY	= 10313;
	///<summary>回避</summary>
	public const int BATTLE_EVADE			= 10314;
	///<summary>逃亡</summary>
	public const int BATTLE_RETIRE			= 10315;
	///<summary>勝利</summary>
	public const int BATTLE_WIN				= 10316;
	///<summary>コンティニュー</summary>
	public const int BATTLE_CONTINUE		= 10317;
	///<summary>敗北</summary>
	public const int BATTLE_LOSE			= 10318;
	///<summary>途中参加</summary>
	public const int BATTLE_APPEAR_HALFWAY	= 10319;
	///<summary>途中離脱</summary>
	public const int BATTLE_LEAVE_HALFWAY	= 10320;
	///<summary>止めの一手</summary>
	public const int BATTLE_LAST_ATTACK		= 10321;

	// 小隊スキル
	///<summary>車長</summary>
	public const int BATTLE_TEAM_SKILL_CAPTAIN	= 10330;
	///<summary>操縦手</summary>
	public const int BATTLE_TEAM_SKILL_OPERATOR	= 10331;
	///<summary>砲手</summary>
	public const int BATTLE_TEAM_SKILL_GUNNER	= 10332;
	///<summary>装填手</summary>
	public const int BATTLE_TEAM_SKILL_CHARGER	= 10333;
	///<summary>無線手</summary>
	public const int BATTLE_TEAM_SKILL_DRIVER	= 10334;
}
