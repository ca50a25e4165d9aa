// Stand-in for NGUI's UIWidgetContainer: the base of the interactive NGUI components.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
