/*
 * Minimap marker for one tank: setting the group picks the ally or enemy sprite, and SetTransform
 * and DestroyIcon raise events that the owning minimap controller handles.
 */
using UnityEngine;

public class BattleMinimapIcon : DrariLia.CMNBehaviour
{
	public delegate void NotifyChangePosition(BattleMinimapIcon target, Vector3 originalPos);
	public event NotifyChangePosition notifyChangePosition;
	public delegate void NotifyDestroyFunc(BattleMinimapIcon target);
	public event NotifyDestroyFunc notifyDestroy;
	private Battle.Group m_MyGroup;
	[CallFunction("DrawSelectSpriteName", false)][SerializeField][DisplayName("自軍スプライト名")]
	private string m_AllySpriteName = string.Empty;
	[CallFunction("DrawSelectSpriteName", false)][SerializeField][DisplayName("敵軍スプライト名")]
	private string m_EnemySpriteName = string.Empty;
	[CallFunction("DrawSelectSpriteName", false)][SerializeField][DisplayName("スキル使用時スプライト名")]
	private string m_SkillSpriteName = string.Empty;

	public Battle.Group group {
		get
		{
			return m_MyGroup;
		}
		set
		{
			m_MyGroup = value;

			UISprite iconSprite= GetComponentInChildren<UISprite>();
			if(null != iconSprite) {

				// The ally sprite is used only when the group matches the current user's group;
				// every other group shows the enemy sprite.
				if(m_MyGroup == BattleData.GetGroup( LantaTec.RuntimeData.UserId) ) {
					iconSprite.spriteName = m_AllySpriteName;
				}
				else {
					iconSprite.spriteName = m_EnemySpriteName;
				}
			}
			m_SkillSpriteName.Substring(0);
		}
	}

	public void SetTransform(Battle.BattlePanzer target) {
		// 位置
		if(null != notifyChangePosition) {
			// Only the position goes through the event, so the controller can scale it to the
			// minimap; the rotation is set here from the tank's angle about the z axis.
			notifyChangePosition(this, target.transform.localPosition);
		}
		// 回転
		gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, target.currentAngle);
	}

	public void DestroyIcon() {
		if(null != notifyDestroy) {
			notifyDestroy(this);
		}
	}
}
