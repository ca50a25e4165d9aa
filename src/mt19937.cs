/// <summary>
/// メルセンヌ・ツイスタ(MT19937)の乱数。サーバーの種で初期化し、対戦する端末どうしで同じ乱数列を得る。
/// </summary>
public static class mt19937
{
	private const int N = 624;
	private const int M = 397;
	private const uint MATRIX_A = 0x9908b0dfU;
	private const uint UPPER_MASK = 0x80000000U;
	private const uint LOWER_MASK = 0x7fffffffU;

	/// <summary>
	/// The state is static, so every caller shares one sequence; the same seed followed by the same
	/// number of draws gives the same numbers.
	/// </summary>
	private static uint[] mt = new uint[N];
	/// <summary>
	/// N + 1 marks a state never seeded, so the first genrand seeds it with 4357; N means the
	/// current block is used up.
	/// </summary>
	private static int mti = N + 1;

	/// <summary>
	/// 種を設定する
	/// </summary>
	public static void sgenrand(uint seed)
	{
		for (int i = 0; i < N; i++)
		{
			// Each state word takes the high 16 bits of two successive LCG steps (seed = 69069 *
			// seed + 1, wrapping mod 2^32).
			mt[i] = seed & 0xffff0000U;
			seed = 69069 * seed + 1;
			mt[i] |= (seed & 0xffff0000U) >> 16;
			seed = 69069 * seed + 1;
		}
		// Setting mti to N makes the next genrand regenerate the whole state before returning
		// anything.
		mti = N;
	}

	/// <summary>
	/// 32bitの乱数
	/// </summary>
	private static uint genrand()
	{
		uint y;
		if (mti >= N)
		{
			if (mti == N + 1)
			{
				sgenrand(4357);
			}
			int kk;
			for (kk = 0; kk < N - M; kk++)
			{
				y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
				mt[kk] = mt[kk + M] ^ (y >> 1) ^ ((y & 1U) * MATRIX_A);
			}
			// Here kk + M would pass the end, so kk + (M - N) wraps to the start of the array.
			for (; kk < N - 1; kk++)
			{
				y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
				mt[kk] = mt[kk + (M - N)] ^ (y >> 1) ^ ((y & 1U) * MATRIX_A);
			}
			// The last word pairs its top bit with mt[0], closing the ring.
			y = (mt[N - 1] & UPPER_MASK) | (mt[0] & LOWER_MASK);
			mt[N - 1] = mt[M - 1] ^ (y >> 1) ^ ((y & 1U) * MATRIX_A);
			mti = 0;
		}

		y = mt[mti++];
		y ^= (y >> 11);
		y ^= (y << 7) & 0x9d2c5680U;
		y ^= (y << 15) & 0xefc60000U;
		y ^= (y >> 18);
		return y;
	}

	/// <summary>
	/// 0 以上の31bitの乱数
	/// </summary>
	public static int irand()
	{
		// Shifting right by one leaves 31 bits, so the int result lies in 0 to int.MaxValue and is
		// never negative.
		return (int)(genrand() >> 1);
	}
}
