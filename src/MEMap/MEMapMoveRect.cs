/*
 * Finds the hexes a tank can reach within a frame budget by running the route search's area mode
 * with its default terrain cost and entry check.
 */
using System.Collections.Generic;

namespace MEMap
{
	/// <summary>
	/// 戦車がアクションフェーズの時間内に移動できるHEXの範囲を求める。
	/// </summary>
	public class MEMapMoveRect
	{
		private MEMapTraceRoute m_TraceRoute = new MEMapTraceRoute(null, null);

		public void SetData(MEMapData mapData)
		{
			m_TraceRoute.SetMapData(mapData);
		}

		/// <summary>
		/// battleFrame フレーム以内に着けるHEX(今いるHEXを含む)
		/// </summary>
		public List<Vector2i> SearchMoveRect(float moveSpeed, float rotateSpeed, int attribute, Vector2i currentPos, float angle, int battleFrame)
		{
			// SearchArea takes angle before attribute, and the frame count becomes its cost limit.
			return m_TraceRoute.SearchArea(currentPos, moveSpeed, rotateSpeed, angle, attribute, battleFrame);
		}
	}
}
