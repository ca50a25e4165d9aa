// Stand-in for NGUI's UIRoot: the root of the interface and the virtual screen size it is laid out for.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public int minimumWidth = 1280;

	// The virtual screen height: the real one kept between the minimum and maximum.
	public int activeHeight
	{
		get { return Mathf.Clamp(Screen.height > 0 ? Screen.height : manualHeight, minimumHeight, maximumHeight); }
	}

	// Virtual pixels per screen pixel.
	public float pixelSizeAdjustment
	{
		get { return (Screen.height > 0) ? (float)activeHeight / Screen.height : 1f; }
	}
}
