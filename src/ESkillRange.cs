/// <summary>
/// スキルの指定範囲(SkillParamData.range_type と同じ値)。
/// </summary>
public enum ESkillRange
{
	ePanzer = LantaTec.SkillParamData.RANGE_TYPE_MYSELF,	// 単体
	eAll = LantaTec.SkillParamData.RANGE_TYPE_ALL,			// 全体
	eLeader = LantaTec.SkillParamData.RANGE_TYPE_LEADER,	// 隊長車
	eFlag = LantaTec.SkillParamData.RANGE_TYPE_FLAG,		// 旗車
}
