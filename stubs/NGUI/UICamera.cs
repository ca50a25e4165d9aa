// Stand-in for NGUI's UICamera: the event state of the touch screen (here no touch ever arrives).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }

	public static GameObject hoveredObject;
	public static int currentTouchID = -100;
	public static ControlScheme currentScheme = ControlScheme.Touch;

	// The layers whose objects get events; 0 shuts input off.
	public LayerMask eventReceiverMask = -1;
	public bool allowMultiTouch = true;
}
