using UnityEngine;

/// <summary>
/// A tank's terrain aptitudes as icons (one per bit of the flag); with no aptitude, the "none"
/// marker is shown if asked for, else nothing.
/// </summary>
public class DisplayAptitude : MonoBehaviour
{
	[SerializeField] private AptitudeList m_List = null;
	[SerializeField] private GameObject m_ObjNone = null;

	public void SetData(int aptitude_flag, bool showNone)
	{
		bool shown = m_List != null && m_List.SetData(aptitude_flag, UIWidget.Pivot.Left);
		m_ObjNone.SafeActive(!shown && showNone);
	}
}
