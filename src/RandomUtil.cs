using MathNet.Numerics.Random;

/// <summary>
/// メルセンヌ・ツイスタによる乱数.
/// </summary>
public static class RandomUtil
{
	private static MersenneTwister mt = new MersenneTwister();

	/// <summary>
	/// 0 以上 max 未満の整数を返す。
	/// </summary>
	public static int GetMTRandomInt(int max)
	{
		return mt.Next(max);
	}
}
