// Stand-in for NGUI's UIDragDropItem: an object that could be dragged (nothing is dragged here).
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
}
