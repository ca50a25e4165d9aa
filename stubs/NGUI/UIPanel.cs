// Stand-in for NGUI's UIPanel: holds its alpha and clip region; a point is visible when it lies inside the region (a panel without a region shows everything).
using UnityEngine;

public class UIPanel : UIRect
{
	public int depth;
	// Centre (x, y) and size (z, w) of the clip region, in the panel's space.
	public Vector4 baseClipRegion = Vector4.zero;
	public Vector2 clipOffset = Vector2.zero;
	public Vector2 clipSoftness = new Vector2(4f, 4f);

	[SerializeField] private float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public Vector4 finalClipRegion
	{
		get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w); }
	}

	public bool IsVisible(Vector3 worldPos)
	{
		if (mAlpha < 0.001f) return false;
		Vector4 r = finalClipRegion;
		if (r.z <= 0f || r.w <= 0f) return true;
		Vector3 p = transform.InverseTransformPoint(worldPos);
		return Mathf.Abs(p.x - r.x) <= r.z * 0.5f && Mathf.Abs(p.y - r.y) <= r.w * 0.5f;
	}
}
