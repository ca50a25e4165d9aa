/*
 * Static battle helpers: random integers in a range, rounding, milliseconds to battle frames, hex
 * directions to and from angles, and hex-grid math. Grid positions are offset coordinates whose
 * odd rows (y) sit half a hex toward +x, as GetDirection's neighbor rules show. The hex methods
 * convert to cube coordinates, work there, and convert back. HexLine keeps its endpoints in the
 * two shared static work vectors.
 */
using System;
using System.Collections.Generic;

using Math = System.Math;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using Mathf = UnityEngine.Mathf;
using Battle;

/// <summary>
/// 戦闘で使用するユーティリティクラス
/// private変数は移植時に移植先の言語の仕様にあわせて消す必要あり
/// </summary>
public class BattleUtil
{
    /// <summary>
    /// 一時処理用
    /// </summary>
    private static Vector3 work_a = new Vector3();

    /// <summary>
    /// 一時処理用 2
    /// </summary>
    private static Vector3 work_b = new Vector3();

    //-------------------------------
    //! @brief 指定範囲の値を取得
    //-------------------------------
    public static int RandomRange(int min, int max)
    {
		int num = mt19937.irand();

		// Folds the draw into the inclusive range by modulo; for a non-negative draw with min 3
		// and max 5 this is num % 3 + 3, so 3, 4 or 5.
		return num % (max - min + 1) + min;
    }
    
    /// <summary>
    /// 数値を四捨五入させる
    /// </summary>
    /// <param name="value">入力値</param>
    /// <param name="digits">小数点以下の桁数</param>
    /// <returns>指定桁数で四捨五入された値</returns>
    public static float ToHalfAdjust(float value, int digits)
    {
        double num = Math.Pow(10, digits);
        // Rounds half away from zero: 1.25 with digits 1 gives floor(12.5 + 0.5) = 13, so 1.3, and
        // -1.25 gives ceiling(-12.5 - 0.5) = -13, so -1.3.
        double rate = (value > 0) ? Math.Floor((value * num) + 0.5) : Math.Ceiling((value * num) - 0.5);
        return (float)(rate / num);
    }

    /// <summary>
    /// ミリ秒をバトルフレームに変換
    /// </summary>
    public static int MilliSecToBattleFrame(int millisecond)
    {
        // Truncates toward zero: with an update time of 0.03 s, 100 ms is 0.1 / 0.03 = 3.33, so 3
        // frames.
        return (int)((float)millisecond / 1000.0f / BattleTime.updateTime);
    }

    /// <summary>
    /// 方向から角度を求めて返す
    /// </summary>
    public static float GetAngleFromDirection(Direction dir)
    {
        // Directions sit 60 degrees apart counterclockwise from Right; any other value returns 0,
        // as for Right.
        switch (dir)
        {
            case Direction.Right: return 0;
            case Direction.TopRight: return 60;
            case Direction.TopLeft: return 120;
            case Direction.Left: return 180;
            case Direction.BottomLeft: return 240;
            case Direction.BottomRight: return 300;
            default: return 0;
        }
    }

    /// <summary>
    /// 角度から方向を求める
    /// </summary>
    public static Direction GetDirectionFromAngle(float angle)
    {
        // 角度が0〜360になるように調整
        // カメラの回転とは逆なので注意!(要はrotation.y)
        while (angle < 0)
        {
            // Brings the angle into 0 to 360; -30 becomes 330, and 360 itself stays and falls
            // through to Right.
            angle += 360;
        }
        
        while (angle > 360)
        {
            angle -= 360;
        }

        // Each direction owns a 60-degree sector centered on its angle, so 100 yields TopLeft.
        if (angle < 30) return Direction.Right;
        if (angle < 90) return Direction.TopRight;
        if (angle < 150) return Direction.TopLeft;
        if (angle < 210) return Direction.Left;
        if (angle < 270) return Direction.BottomLeft;
        if (angle < 330) return Direction.BottomRight;

        return Direction.Right;
    }

    /// <summary>
    /// 2つのヘクスが隣り合った位置にあるか調べヘクスの位置の差から方向を取得する
    /// </summary>
    /// <param name="to">到着位置(2つのヘクスの座標は必ず隣り合っていて同じで無い必要がある こちらが基準になるので注意！)</param>
    public static Direction GetDirection(Vector2i from, Vector2i to)
    {
        // Diagonal neighbors depend on the row parity of from: from (2,1), an odd row, TopRight is
        // (3,2); from (2,2) it is (2,3).
        if (from.x + 1 == to.x && from.y == to.y) 
        {
            return Direction.Right;
        }
        
        if (from.x + (from.y % 2) == to.x && from.y + 1 == to.y) 
        {
            return Direction.TopRight;
        }
        
        if (from.x + (from.y % 2) - 1 == to.x && from.y + 1 == to.y) 
        {
            return Direction.TopLeft;
        }
        
        if (from.x - 1 == to.x && from.y == to.y) 
        {
            return Direction.Left;
        }
        
        if (from.x + (from.y % 2) - 1 == to.x && from.y - 1 == to.y) 
        {
            return Direction.BottomLeft;
        }
        
        if (from.x + (from.y % 2) == to.x && from.y - 1 == to.y) 
        {
            return Direction.BottomRight;
        }

        // Equal or non-adjacent positions only log a warning and fall back to Right.
        CMNDebug.LogWarning("隣あっていないHEX座標が渡された。 from=" + from + " to=" + to);

        return Direction.Right;
    }

    /// <summary>
    /// 現在のＨＥＸから指定したＨＥＸ移動したオフセット値(編集したorgを戻す)
    /// </summary>
    /// <param name="org">現在の座標</param>
    /// <param name="offset">次の座標</param>
    public static Vector2i HexOffset(Vector2i org, Vector2i offset)
    {
        // oddq座標形式をキューブ座標形式に変換
        var orgX = org.x - ((org.y - (org.y & 1)) / 2);
        var orgY = org.y;

        var offX = offset.x - ((offset.y - (offset.y & 1)) / 2);
        var offY = offset.y;

        // キューブ座標形式からoddq座標形式に変換
        var x = orgX + offX;
        var y = orgY + offY;

        // Adds offset as a displacement from (0,0): org (1,1) and offset (1,1) give cube x 2 and
        // row 2, returned as (3,2), the same as stepping TopRight then Right.
        return new Vector2i(x + ((y - (y & 1)) / 2), y);
    }

    /// <summary>
    /// ヘクス間の距離を0,0から求める
    /// </summary>
    /// <param name="hex">位置</param>
    public static int HexDisntance(Vector2i hex)
    {
        return HexDisntance(hex, (Vector2i)Vector2.zero);
    }

    /// <summary>
    /// ヘクス間の距離を求める
    /// </summary>
    /// <param name="a">一つ目の位置</param>
    /// <param name="b">二つ目の位置</param>
    public static int HexDisntance(Vector2i a, Vector2i b)
    {
        // oddq座標形式をキューブ座標形式に変換
        var ax = a.x - ((a.y - (a.y & 1)) / 2);
        // The three cube values sum to zero, and distance is half their summed absolute
        // differences: (0,0) to (1,1) gives (1 + 2 + 1) / 2 = 2.
        var az = -ax - a.y;

        var bx = b.x - ((b.y - (b.y & 1)) / 2);
        var bz = -bx - b.y;

        return (Mathf.Abs(ax - bx) + Mathf.Abs(az - bz) + Mathf.Abs(a.y - b.y)) / 2;
    }

    /// <summary>
    /// ヘックス座標を回転させる
    /// </summary>
    /// <param name="dir">回転方向</param>
    /// <param name="hex">回転対象のヘクス座標</param>
    public static Vector2i HexRotate(Direction dir, Vector2i hex)
    {
        // oddq座標形式をキューブ座標形式に変換
        var cx = hex.x - ((hex.y - (hex.y & 1)) / 2);
        var cy = hex.y;
        var cz = -cx - cy;

        // Starting from the unrotated values, an unknown direction returns the hex unchanged.
        var qx = cx;
        var qy = cy;

        // Rotates about (0,0) by permuting and negating cube coordinates: (1,0) rotated by
        // TopRight gives (0,1), and by TopLeft gives (-1,1).
        switch (dir)
        {
            case Direction.Right:
                qx = cx;
                qy = cy;
                break;
            case Direction.TopRight:
                qx = -cy;
                qy = -cz;
                break;
            case Direction.TopLeft:
                qx = cz;
                qy = cx;
                break;
            case Direction.Left:
                qx = -cx;
                qy = -cy;
                break;
            case Direction.BottomLeft:
                qx = cy;
                qy = cz;
                break;
            case Direction.BottomRight:
                qx = -cz;
                qy = -cx;
                break;
            default:
                CMNDebug.LogWarning("unknown direction. dir=" + dir);
                break;
        }

        // The & 1 form gives the right shift for negative rows: qy -1 gives (-1 - 1) / 2 = -1.
        return new Vector2i(qx + ((qy - (qy & 1)) / 2), qy);
    }

    /// <summary>
    /// ヘクス座標列挙を求める
    /// アルゴリズム純粋に移植しただけ...
    /// </summary>
    /// <param name="from">始点</param>
    /// <param name="to">終点</param>
    public static List<Vector2i> HexLine(Vector2i from, Vector2i to)
    {
        var result = new List<Vector2i>();

        // Equal endpoints also avoid dividing by a zero distance below.
        if (from == to)
        {
            result.Add(from);
            return result;
        }

        // 距離を求める
        float distance = HexDisntance(from, to);

        // to と from の座標をキューブ座標形式に変換
        var fromX = from.x - ((from.y - (from.y & 1)) / 2);
        var fromY = from.y;
        var fromZ = -fromX - fromY;

        var toX = to.x - ((to.y - (to.y & 1)) / 2);
        var toY = to.y;
        var toZ = -toX - toY;

        work_a.Set(fromX, fromZ, fromY);
        work_b.Set(toX, toZ, toY);

        // Takes distance + 1 evenly spaced samples in cube space, both ends included; the vectors
        // hold x, cube z, row, so hex.z is the row.
        for (int i = 0; i <= distance; ++i)
        {
            var hex = work_a * (1 - (i / distance)) + work_b * (i / distance);

            var roundX = (int)Mathf.RoundToInt(hex.x);
            var roundY = (int)Mathf.RoundToInt(hex.y);
            var roundZ = (int)Mathf.RoundToInt(hex.z);

            var adjX = Mathf.Abs(roundX - hex.x);
            var adjY = Mathf.Abs(roundY - hex.y);
            var adjZ = Mathf.Abs(roundZ - hex.z);

            // Rounding each part alone can break the zero sum, so the part with the largest
            // rounding error is rebuilt from the other two.
            if (adjX > adjY && adjX > adjZ)
            {
                roundX = -roundY - roundZ;
            }
            else if (adjY > adjZ)
            {
                roundY = -roundX - roundZ;
            }
            else
            {
                roundZ = -roundX - roundY;
            }

            // ヘックス座標に変換して登録
            result.Add(new Vector2i(roundX + ((roundZ - (roundZ & 1)) / 2), roundZ));
        }

        return result;
    }
}
