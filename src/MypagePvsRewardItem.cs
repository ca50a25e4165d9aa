/*
 * Shows one reward slot of the PVS reward window: the item's icon, short name and count. The icon
 * is supplied through OnCreateRewardIcon when its linked prefab is created, and until then SetData
 * fills only the labels. A null item hides the slot.
 */
using UnityEngine;
/*=========================================================================*/
/* PVS 1ヵ月リザルト報酬表示アイテム                                          */
/*=========================================================================*/
public class MypagePvsRewardItem : DrariLia.CMNBehaviour
{
	#region プロパティ
	#region SerializeField
	[SerializeField, DisplayName("アイテム名")] private UILabel m_NameLabel = null;
	[SerializeField, DisplayName("個数")] private UILabel m_NumLabel = null;
	#endregion
	#region メンバ
	private bool m_Initialized = false;
	private RewardIcon m_Icon = null;
	#endregion
	#endregion
	
	#region メソッド
	private void Init()
	{
		if (m_Initialized == false) {
		}

		m_Initialized = true;
	}
	
	public void SetData(LantaTec.ItemData _item)
	{
		Init();

		// Hides the slot and leaves the icon and labels with whatever they showed before.
		if (_item == null) {
			Disable();
			return;
		}

		if (m_Icon != null) {
			m_Icon.SetData(_item);
		}
		if (m_NameLabel != null) {
			m_NameLabel.SafeText(_item.short_name);
		}
		if (m_NumLabel != null) {
			m_NumLabel.SafeText(_item.num.ToString());
		}
	}

	public void Enable()
	{
		base.gameObject.SetActive(true);
	}
	
	public void Disable()
	{
		base.gameObject.SetActive(false);
	}

	public void OnCreateRewardIcon(LinkPrefab.SendParam _param)
	{
		m_Icon = _param.gmo.GetComponent<RewardIcon>();
	}
    #endregion
}
