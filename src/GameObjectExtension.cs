using UnityEngine;

public static class GameObjectExtension
{
	/// <summary>
	/// レイヤーを変更する
	/// </summary>
	/// <param name="self">Self.</param>
	/// <param name="layer">Layer.</param>
	public static void SetLayer(this GameObject self, int layer)
	{
		// Applies to self and to every descendant, recursively.
		self.layer = layer;
		foreach (Transform child in self.transform)
		{
			SetLayer(child.gameObject, layer);
		}
	}
	
	/// <summary>
	/// Activeの代わり
	/// </summary>
	/// <param name="self">Self.</param>
	/// <param name="value">If set to <c>true</c> value.</param>
	public static void SetActiveEndOfFrame(this GameObject self, bool value)
	{
		// Activation happens immediately. Deactivation is deferred to InactiveEndOfFrame.
		if (value) {
			self.SetActive(true);
		} else {
			InactiveEndOfFrame.Begin(self);
		}	
	}

	/// <summary>
	/// 特定のコンポーネントを探す
	/// </summary>
	/// <param name="self">Self.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T FindComponent<T>(this GameObject self) where T : Component
	{
		// The search includes inactive objects. It returns the first match in hierarchy order, or
		// null if there is none.
		T[] tons = self.GetComponentsInChildren<T>(true);
		if( tons.Length > 0 ) {
			return tons[0];
		} else {
			return (T)null;
		}
	}


	public static T[] FindComponents<T>(this GameObject self) where T : Component
	{
		return self.GetComponentsInChildren<T>(true);
	}

	/// <summary>
	/// 自分自信をActiveにセットする処理
	/// </summary>
	public static void SafeActive(this GameObject self, bool flag)
	{
		if (self != null) {
			self.SetActive(flag);
		}
	}
}
