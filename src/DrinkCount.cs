/// <summary>
/// ドリンクを飲んだ回数（実績用）.
/// セーブデータには DrinkKind の順に8個の int で入る。
/// </summary>
public class DrinkCount
{
	/// <summary>
	/// ドリンクの No（0〜7）と同じ並び。
	/// </summary>
	public enum DrinkKind
	{
		HukenkouDrinkShou,	// けんこう -50
		HukenkouDrinkDai,	// けんこう 0
		KenkouDrinkShou,	// けんこう +50
		KenkouDrinkDai,		// けんこう 100
		JitanDrinkShou,		// 探索時間短縮
		JitanDrinkDai,		// 探索時間短縮（大）
		OtokuDrinkShou,		// 材料数プラス１
		OtokuDrinkDai,		// 材料数プラス３
	}

	private int[] count = new int[8];

	public DrinkCount()
	{
	}

	// int の上限で止める
	public void AddDrinkCount(DrinkKind kind)
	{
		if (count[(int)kind] < int.MaxValue) {
			count[(int)kind]++;
		}
	}

	public int GetDrinkCount(DrinkKind kind)
	{
		return count[(int)kind];
	}

	public void SetDrinkCount(DrinkKind kind, int n)
	{
		count[(int)kind] = n;
	}
}
