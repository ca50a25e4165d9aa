using UnityEngine;

/// <summary>
/// A count badge: a number on a marker, capped at a limit.
/// </summary>
public class Badge : MonoBehaviour
{
	[SerializeField] private UILabel m_LabelCount = null;

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>Shows count, or limit when count is above it.</summary>
	public void SetData(int limit, int count)
	{
		if (m_LabelCount != null)
		{
			m_LabelCount.text = Mathf.Min(count, limit).ToString();
		}
	}
}
