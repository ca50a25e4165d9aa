/*
 * Integer codes for hex highlights: move path, move area, attack area, disabled attack area.
 */
using UnityEngine;

namespace Battle
{
    public class HexType
    {
		//移動候補表示タイプ
		public const int MovePath = 1;

		//移動可能表示タイプ
		public const int MoveArea = 2;

		//攻撃範囲表示タイプ
		public const int AttackArea = 3;

		//攻撃範囲表示タイプ無効
		public const int AttackAreaDisable = 4;
    }
}
