/// <summary>
/// スキルの対象陣営(SkillParamData.target_type と同じ値)。
/// </summary>
public enum ESkillTarget
{
	eSelf = LantaTec.SkillParamData.TARGET_TYPE_ALLY,		// 味方
	eEnemy = LantaTec.SkillParamData.TARGET_TYPE_ENEMY,		// 敵
}
