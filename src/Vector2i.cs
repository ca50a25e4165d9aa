/*
 * An integer x/y pair held as a reference type, so null can stand for no value. It converts to and
 * from Unity's Vector2, and adds and subtracts component by component into new objects. It
 * compares by value through ==, Equals and GetHashCode, which agree with each other.
 */
using System;
using UnityEngine;

/// <summary>
/// 整数のHEX座標(x:列, y:行)。奇数行が半HEX右にずれる配置。
/// 参照型なので null は「未設定」を表し、== は座標の一致で比べる。
/// </summary>
[Serializable]
public class Vector2i
{
	public int x;
	public int y;

	public Vector2i() {}

	public Vector2i(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	// 小数は四捨五入
	public Vector2i(float fx, float fy)
	{
		// Mathf.RoundToInt sends halfway values to the even integer: 2.5 gives 2, 3.5 gives 4,
		// -0.5 gives 0.
		x = Mathf.RoundToInt(fx);
		y = Mathf.RoundToInt(fy);
	}

	public Vector2i(Vector2 v) : this(v.x, v.y) {}

	public static implicit operator Vector2(Vector2i v)
	{
		return new Vector2(v.x, v.y);
	}

	public static explicit operator Vector2i(Vector2 v)
	{
		return new Vector2i(v);
	}

	public static Vector2i operator +(Vector2i a, Vector2i b)
	{
		return new Vector2i(a.x + b.x, a.y + b.y);
	}

	public static Vector2i operator -(Vector2i a, Vector2i b)
	{
		return new Vector2i(a.x - b.x, a.y - b.y);
	}

	public static bool operator ==(Vector2i a, Vector2i b)
	{
		// Reference checks come first because a == null here would call this operator again; two
		// nulls count as equal.
		if (ReferenceEquals(a, b)) return true;
		if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Vector2i a, Vector2i b)
	{
		return !(a == b);
	}

	public override bool Equals(object obj)
	{
		return this == (obj as Vector2i);
	}

	public override int GetHashCode()
	{
		// Equal coordinates give equal hashes, as Equals needs; for example (1, 2) gives 397 ^ 2 =
		// 399.
		return x * 397 ^ y;
	}

	public override string ToString()
	{
		return "(" + x + ", " + y + ")";
	}
}
