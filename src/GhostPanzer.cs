using UnityEngine;

/// <summary>
/// 移動予定位置と向きを示すゴースト戦車。
/// </summary>
public class GhostPanzer : MonoBehaviour
{
	// 元の戦車
	[HideInInspector]
	public Battle.BattlePanzer parent;

	/// <summary>
	/// ゴーストがいるHEX
	/// </summary>
	public Vector2i currentPos
	{
		get { return BattleManager.mapControl.GetPos2Hex(transform.localPosition); }
	}
}
