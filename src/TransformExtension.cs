/*
 * Extension helpers on Transform: replacing one axis of the local position, and a recursive search
 * by name.
 */
using UnityEngine;

/// <summary>
/// Transform の拡張メソッド
/// </summary>
public static class TransformExtension
{
	public static void SetLocalPositionX(this Transform self, float x)
	{
		Vector3 pos = self.localPosition;
		self.localPosition = new Vector3(x, pos.y, pos.z);
	}

	public static void SetLocalPositionY(this Transform self, float y)
	{
		Vector3 pos = self.localPosition;
		self.localPosition = new Vector3(pos.x, y, pos.z);
	}

	/// <summary>
	/// 子孫から名前で探す（深さ優先、無ければ null）
	/// </summary>
	public static Transform FindName(this Transform self, string name)
	{
		// The search is depth-first: each child's whole subtree is searched before its next
		// sibling. Self is never compared, only its descendants.
		foreach (Transform child in self)
		{
			if (child.name == name)
			{
				return child;
			}
			Transform found = child.FindName(name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
