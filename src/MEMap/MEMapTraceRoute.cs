/*
 * Runs a Dijkstra search whose states pair a hex with the direction the tank faces, each step
 * costing the frames needed to turn toward a neighbour and cross to it. SetMapData must come
 * first; Begin then sizes the cost and predecessor arrays and seeds the start. CalcRoute advances
 * a goal search in slices and falls back to the reachable hex nearest the goal, while SearchArea
 * drains the queue under a frame limit. Null delegates select the Default methods.
 */
using System.Collections.Generic;
using Battle;

namespace MEMap
{
	/// <summary>
	/// HEXマップ上の経路探索。コストは戦車が進むのにかかるフレーム数(旋回+移動)で、
	/// (HEX, 向き) を状態にした最短経路探索を行う。数フレームに分けて計算できる。
	/// </summary>
	public class MEMapTraceRoute
	{
		public enum CALC
		{
			NON,	// 探索していない
			RUN,	// 探索中
			/// <summary>
			/// END is also set at once when Begin finds no map or a start off it, and Route is then
			/// null.
			/// </summary>
			END,	// 探索終了(Route に結果)
		}

		// 進入できないことを表すコスト・チェック結果
		public const int BLOCK = 9999;

		// 隣り合うHEXの中心間の距離(ドット)。MEMapControl の HexSize と同じ値
		public const float HEX_DISTANCE = 64.0f;

		/// <summary>
		/// nowHex から nextHex へ進むコスト(nowAngle は nowHex での戦車の向き)
		/// </summary>
		public delegate float CalcCostDelegate(Vector2i nowHex, Vector2i nextHex, float nowAngle);

		/// <summary>
		/// HEXに進入できるか(-1 か BLOCK 以上なら進入できない)
		/// </summary>
		public delegate int CheckHexDelegate(Vector2i checkHex);

		public CalcCostDelegate CalcDelegate;
		public CheckHexDelegate CheckDelegate;

		private MEMapData m_MapData = null;

		// 探索条件
		private float m_MoveSpeed;
		private float m_RotateSpeed;
		private int m_Attribute;
		private Vector2i m_Goal;
		private float m_CostLimit;

		// 探索の状態(状態番号 = (y * 幅 + x) * 6 + 向き)
		private CALC m_State = CALC.NON;
		/// <summary>
		/// Frames per state, float.MaxValue until reached; m_Prev holds the state each one was
		/// reached from, -1 for the start.
		/// </summary>
		private float[] m_Cost;
		private int[] m_Prev;
		/// <summary>
		/// Entries are never updated in place: a cheaper path queues the state again and Step skips
		/// the stale copy.
		/// </summary>
		private PriorityQueue<int, float> m_Open = new PriorityQueue<int, float>();
		/// <summary>
		/// The settled state whose hex is nearest the goal, with the lower cost breaking ties; it
		/// starts as the start state.
		/// </summary>
		private int m_Best;

		public List<Vector2i> Route { get; private set; }

		public MEMapTraceRoute(CalcCostDelegate calc, CheckHexDelegate check)
		{
			CalcDelegate = calc;
			CheckDelegate = check;
		}

		public void SetMapData(MEMapData mapData)
		{
			m_MapData = mapData;
			m_State = CALC.NON;
			Route = null;
		}

		/// <summary>
		/// 経路探索を開始する(CalcRoute で進める)
		/// </summary>
		public void StartRoute(Vector2i from, Vector2i to, float moveSpeed, float rotateSpeed, float angle, int attribute)
		{
			Begin(from, moveSpeed, rotateSpeed, angle, attribute, float.MaxValue);
			m_Goal = to;
		}

		/// <summary>
		/// 経路探索を最後まで行って経路を返す(from と to を含む)。
		/// to に着けない場合は、着けるHEXのうち to に一番近いHEXまでの経路。
		/// </summary>
		public List<Vector2i> GetRoute(Vector2i from, Vector2i to, float moveSpeed, float rotateSpeed, float angle, int attribute)
		{
			StartRoute(from, to, moveSpeed, rotateSpeed, angle, attribute);
			// int.MaxValue steps runs the search to its end; Route stays null if Begin could not
			// start it.
			CalcRoute(int.MaxValue);
			return Route;
		}

		/// <summary>
		/// 探索を num 状態分進める
		/// </summary>
		public CALC CalcRoute(int num)
		{
			if (m_State != CALC.RUN)
			{
				return m_State;
			}
			for (int i = 0; i < num; ++i)
			{
				int state;
				if (!Step(out state))
				{
					// The queue emptied without reaching the goal, so the route leads to the
					// nearest settled hex, which may be just the start.
					Route = MakeRoute(m_Best);
					m_State = CALC.END;
					break;
				}
				Vector2i hex = ToHex(state);
				// States settle in increasing cost, so the first one popped on the goal hex is the
				// cheapest over all six facings.
				if (hex == m_Goal)
				{
					Route = MakeRoute(state);
					m_State = CALC.END;
					break;
				}
				// ゴールに着けない時のために一番近いところを覚えておく
				int dist = BattleUtil.HexDisntance(hex, m_Goal);
				int bestDist = BattleUtil.HexDisntance(ToHex(m_Best), m_Goal);
				if (dist < bestDist || (dist == bestDist && m_Cost[state] < m_Cost[m_Best]))
				{
					m_Best = state;
				}
			}
			return m_State;
		}

		/// <summary>
		/// コスト上限以内で行けるHEXをすべて返す(出発HEXを含む)
		/// </summary>
		internal List<Vector2i> SearchArea(Vector2i from, float moveSpeed, float rotateSpeed, float angle, int attribute, float costLimit)
		{
			var result = new List<Vector2i>();
			Begin(from, moveSpeed, rotateSpeed, angle, attribute, costLimit);
			m_Goal = null;
			var found = new HashSet<int>();
			int state;
			while (Step(out state))
			{
				// state / 6 is the hex index, so a hex reached in several facings is listed once,
				// in the order it was first settled, start first.
				if (found.Add(state / 6))
				{
					result.Add(ToHex(state));
				}
			}
			m_State = CALC.END;
			return result;
		}

		/// <summary>
		/// 地形と戦車の速度から、nowHex から nextHex へ進むフレーム数を返す
		/// </summary>
		public float DefaultCalcCost(Vector2i nowHex, Vector2i nextHex, float nowAngle)
		{
			float rotate = SpeedOnHex(nowHex, m_RotateSpeed);
			float moveNow = SpeedOnHex(nowHex, m_MoveSpeed);
			float moveNext = SpeedOnHex(nextHex, m_MoveSpeed);
			// A terrain rate of -100 or lower brings a speed to zero or below and blocks the step;
			// before any search all speeds are 0.
			if (0 >= rotate || 0 >= moveNow || 0 >= moveNext)
			{
				return BLOCK;
			}

			// 向きを変える角度(最大180度)
			Direction nowDir = BattleUtil.GetDirectionFromAngle(nowAngle);
			Direction nextDir = BattleUtil.GetDirection(nowHex, nextHex);
			// diff counts 60-degree turns, with 4 and 5 wrapping to 2 and 1. With no terrain rate,
			// rotate speed 6 and move speed 4, a two-step turn then a move costs 2 * 60 / 6 + 32 /
			// 4 + 32 / 4 = 36 frames.
			int diff = System.Math.Abs((int)nextDir - (int)nowDir);
			if (diff > 3) diff = 6 - diff;

			// 半分までは今のHEX、残りは次のHEXの地形で進む
			return (diff * 60.0f) / rotate + (HEX_DISTANCE / 2.0f) / moveNow + (HEX_DISTANCE / 2.0f) / moveNext;
		}

		/// <summary>
		/// マップ外と進入禁止のHEXは -1、それ以外は 0
		/// </summary>
		public int DefaultCheckHex(Vector2i checkHex)
		{
			if (null == m_MapData) return -1;
			MEMapHex info = m_MapData.GetHexInfo(checkHex);
			if (null == info || info.no_entry) return -1;
			return 0;
		}

		// 地形効果を入れた速度(BattleParameter と同じく適性が合えば prm_speed、合わなければ prm_diff_speed の%)
		private float SpeedOnHex(Vector2i hex, float speed)
		{
			MEMapHex info = (null != m_MapData) ? m_MapData.GetHexInfo(hex) : null;
			if (null == info) return speed;
			// type is a bit mask: any bit shared with the tank's attribute picks prm_speed. A rate
			// of -30 on speed 4 gives 2.8.
			int rate = (0 != (info.type & m_Attribute)) ? info.prm_speed : info.prm_diff_speed;
			return speed * (1.0f + rate / 100.0f);
		}

		private void Begin(Vector2i from, float moveSpeed, float rotateSpeed, float angle, int attribute, float costLimit)
		{
			m_MoveSpeed = moveSpeed;
			m_RotateSpeed = rotateSpeed;
			m_Attribute = attribute;
			m_CostLimit = costLimit;
			Route = null;
			m_Open.Clear();
			if (null == m_MapData || null == m_MapData.size || !IsInside(from))
			{
				m_State = CALC.END;
				return;
			}
			int num = m_MapData.size.x * m_MapData.size.y * 6;
			m_Cost = new float[num];
			m_Prev = new int[num];
			for (int i = 0; i < num; ++i)
			{
				m_Cost[i] = float.MaxValue;
				m_Prev[i] = -1;
			}
			// Only the current facing is seeded, so turning at the start is paid for in the first
			// step.
			int start = ToState(from, BattleUtil.GetDirectionFromAngle(angle));
			m_Cost[start] = 0;
			m_Best = start;
			m_Open.Enqueue(start, 0);
			m_State = CALC.RUN;
		}

		// コストが一番小さい状態を確定して隣へ広げる。広げる状態がなくなれば false
		private bool Step(out int state)
		{
			float cost;
			while (m_Open.TryDequeue(out state, out cost))
			{
				if (cost > m_Cost[state]) continue;

				Vector2i hex = ToHex(state);
				float angle = BattleUtil.GetAngleFromDirection((Direction)(state % 6));
				for (Direction dir = Direction.Right; dir < Direction.Max; ++dir)
				{
					Vector2i next = Neighbor(hex, dir);
					if (!IsInside(next)) continue;
					int check = (null != CheckDelegate) ? CheckDelegate(next) : DefaultCheckHex(next);
					// A custom CheckDelegate therefore allows entry with any value from 0 to 9998,
					// and a step cost of 9999 or more is likewise impassable.
					if (0 > check || BLOCK <= check) continue;
					float step = (null != CalcDelegate) ? CalcDelegate(hex, next, angle) : DefaultCalcCost(hex, next, angle);
					if (BLOCK <= step) continue;

					float nextCost = cost + step;
					int nextState = ToState(next, dir);
					// The new state faces the direction just moved; it is queued only within the
					// limit and when cheaper than before.
					if (nextCost <= m_CostLimit && nextCost < m_Cost[nextState])
					{
						m_Cost[nextState] = nextCost;
						m_Prev[nextState] = state;
						m_Open.Enqueue(nextState, nextCost);
					}
				}
				return true;
			}
			return false;
		}

		private List<Vector2i> MakeRoute(int state)
		{
			var route = new List<Vector2i>();
			// Follows m_Prev back to -1, inserting at the front so the list begins with the start
			// hex.
			for (int s = state; 0 <= s; s = m_Prev[s])
			{
				route.Insert(0, ToHex(s));
			}
			return route;
		}

		// 奇数行が右にずれた配置での隣のHEX
		private static Vector2i Neighbor(Vector2i hex, Direction dir)
		{
			// Row parity decides the up and down neighbours: from (2,1) TopRight is (3,2), from
			// (2,2) it is (2,3). Any other direction gives the down-right neighbour.
			int odd = hex.y & 1;
			switch (dir)
			{
			case Direction.Right:		return new Vector2i(hex.x + 1, hex.y);
			case Direction.TopRight:	return new Vector2i(hex.x + odd, hex.y + 1);
			case Direction.TopLeft:		return new Vector2i(hex.x + odd - 1, hex.y + 1);
			case Direction.Left:		return new Vector2i(hex.x - 1, hex.y);
			case Direction.BottomLeft:	return new Vector2i(hex.x + odd - 1, hex.y - 1);
			default:					return new Vector2i(hex.x + odd, hex.y - 1);
			}
		}

		private bool IsInside(Vector2i hex)
		{
			return 0 <= hex.x && 0 <= hex.y && hex.x < m_MapData.size.x && hex.y < m_MapData.size.y;
		}

		private int ToState(Vector2i hex, Direction dir)
		{
			// The direction must be numbered 0 to 5. On a map 10 wide, hex (3,2) facing 4 is (2 *
			// 10 + 3) * 6 + 4 = 142, and ToHex takes 142 / 6 = 23 back to (3,2).
			return (hex.y * m_MapData.size.x + hex.x) * 6 + (int)dir;
		}

		private Vector2i ToHex(int state)
		{
			int index = state / 6;
			return new Vector2i(index % m_MapData.size.x, index / m_MapData.size.x);
		}
	}
}
