// Stand-in for NGUI's UIRect: the base of widgets and panels (no drawing).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	protected virtual void Awake() { }
	protected virtual void OnEnable() { }
	protected virtual void OnDisable() { }
}
