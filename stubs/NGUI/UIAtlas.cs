// Stand-in for NGUI's UIAtlas: a sprite atlas (no art is loaded here).
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
