using UnityEngine;

/// <summary>
/// The "new" and repair badges on the footer menu buttons. SetData lights the quest, gacha and
/// menu badges from the front-menu data (null hides them); the formation badges follow the tanks:
/// damaged, under repair, and repaired, the last two switched by timers while repairs run.
/// </summary>
public class FooterBadgeController : MonoBehaviour
{
	[SerializeField] private GameObject m_QuestNew = null;
	[SerializeField] private GameObject m_GachaNew = null;
	[SerializeField] private GameObject m_MenuNew = null;
	[SerializeField] private GameObject m_FormationDamage = null;
	[SerializeField] private GameObject m_FormationRepair = null;
	[SerializeField] private GameObject m_FormationRepaired = null;

	private FooterBadgeData m_Data = null;
	private bool m_IsMenuNew = false;
	private CountDownTimer m_RepairedTimer = null;
	private CountDownTimer m_RepairEndTimer = null;

	public void SetData(FooterBadgeData data)
	{
		m_Data = data;
		m_QuestNew.SafeActive(data != null && data.quest_new);
		m_GachaNew.SafeActive(data != null && data.gacha_data != null);
		SetMenuNew(data != null && data.menu_new);
	}

	public FooterBadgeData GetData()
	{
		return m_Data;
	}

	public void SetMenuNew(bool isNew)
	{
		m_IsMenuNew = isNew;
		m_MenuNew.SafeActive(isNew);
	}

	public bool GetMenuNew()
	{
		return m_IsMenuNew;
	}

	/// <summary>A tank is damaged and not in repair.</summary>
	public void SetFormationDamage(bool damage)
	{
		m_FormationDamage.SafeActive(damage);
	}

	/// <summary>
	/// Tanks are in repair: the repaired badge comes on when the first repair ends (minTime
	/// seconds) and the in-repair badge goes off when the last one ends (maxTime seconds).
	/// </summary>
	public void SetFormationRepair(bool repair, int minTime, int maxTime)
	{
		m_FormationRepair.SafeActive(repair);
		if (m_RepairedTimer == null)
		{
			m_RepairedTimer = gameObject.AddComponent<CountDownTimer>();
			m_RepairedTimer.m_EndEvent += () => SetFormationRepaired(true);
			m_RepairEndTimer = gameObject.AddComponent<CountDownTimer>();
			m_RepairEndTimer.m_EndEvent += () => m_FormationRepair.SafeActive(false);
		}
		m_RepairedTimer.Reset();
		m_RepairEndTimer.Reset();
		if (repair)
		{
			m_RepairedTimer.SetCount(minTime);
			m_RepairEndTimer.SetCount(maxTime);
		}
	}

	/// <summary>A repaired tank is ready to be taken out.</summary>
	public void SetFormationRepaired(bool repaired)
	{
		m_FormationRepaired.SafeActive(repaired);
	}
}
