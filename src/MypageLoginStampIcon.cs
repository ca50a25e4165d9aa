/*
 * Draws one slot of the login stamp sheet from its number, the current stamp number and a reward.
 * The stamp and its base are shown for every slot up to and including the current one. The reward
 * icon shows the reward, or is hidden when there is none. Only the slot equal to the current
 * number plays the stamp animation.
 */
using UnityEngine;
/*=========================================================================*/
/* スタンプアイコン                                                              */
/*=========================================================================*/
public class MypageLoginStampIcon : DrariLia.CMNBehaviour
{
	#region プロパティ
	#region SerializeField
	[SerializeField, DisplayName("スタンプのオブジェクト")] private GameObject m_StampObj = null;
	[SerializeField, DisplayName("スタンプの土台のオブジェクト")] private GameObject m_StampBaseObj = null;
	[SerializeField, DisplayName("スタンプの土台の番号ラベル")] private UILabel m_StampNumLabel = null;
	[SerializeField, DisplayName("アイテムアイコン")] private RewardIcon m_RewardIcon = null;
	#endregion
	#endregion
	
	public void SetData(int _no, int _target, int _max, LantaTec.ItemData _reward)
	{
		// Example: with _target 3, slots 1 to 3 show the stamp and slot 4 does not.
		var flag = _no <= _target;
		
		if (m_StampObj != null) {
			m_StampObj.SafeActive(flag);
		}
		
		if (m_StampBaseObj != null) {
			m_StampBaseObj.SafeActive(flag);
		}

		if (m_StampNumLabel != null) {
			m_StampNumLabel.SafeText(string.Empty);
		}
		
		if (m_RewardIcon != null && _reward != null) {
			m_RewardIcon.SetData(_reward);
		}

		if (m_RewardIcon != null && _reward == null) {
			m_RewardIcon.gameObject.SafeActive(false);
		}

		// Only the newest stamp animates, for example slot 3 when _target is 3.
		if (_no == _target && m_StampObj != null) {
			m_StampObj.GetComponent<Animation>().Play();
		}
	}
	
	public void OnCreateRewardIcon(LinkPrefab.SendParam _param)
	{
		m_RewardIcon = _param.gmo.GetComponent<RewardIcon>();
	}
}
