using UnityEngine;

/// <summary>
/// Experience bar of a level: the experience held before (now_exp) and with the gain added
/// (now_exp + get_exp), as parts of exp_from..exp_to. After a level up the bar of the new level
/// starts empty; at the maximum level it is full and shows maxText.
/// </summary>
public class ExpGauge : MonoBehaviour
{
	[SerializeField] private UISlider m_SliderNow = null;
	[SerializeField] private UISlider m_SliderAdd = null;
	[SerializeField] private UILabel m_LabelMax = null;

	public void SetData(int now_exp, int get_exp, int exp_from, int exp_to, bool level_up, bool is_max, string maxText = "")
	{
		float now = level_up ? 0f : Rate(now_exp, exp_from, exp_to);
		float add = Rate(now_exp + get_exp, exp_from, exp_to);
		if (is_max)
		{
			now = 1f;
			add = 1f;
		}
		if (m_SliderNow != null) m_SliderNow.value = now;
		if (m_SliderAdd != null) m_SliderAdd.value = add;
		if (m_LabelMax != null) m_LabelMax.text = is_max ? maxText : string.Empty;
	}

	private static float Rate(int exp, int from, int to)
	{
		return to > from ? Mathf.Clamp01((exp - from) / (float)(to - from)) : 1f;
	}
}
