// Stand-in for NGUI's UIEventTrigger: `current` names the trigger whose event is running (none here).
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;
}
