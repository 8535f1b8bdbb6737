/// <summary>
/// パラメータが上がった量の累計（実績用）.
/// セーブデータには ParamKind の順に6個の int で入る。
/// </summary>
public class ParamCount
{
	/// <summary>
	/// UserData.EnumParam から None を除いた並び（Ohukuro が 0）。
	/// </summary>
	public enum ParamKind
	{
		Ohukuro,
		Hosonaga,
		Stamina,
		Sweet,
		Spicy,
		Rich,
	}

	private int[] count = new int[DefineValues.ParamKindNum];

	public ParamCount()
	{
	}

	// int の上限で止める
	public void AddParamCount(ParamKind kind, int n)
	{
		if (int.MaxValue - count[(int)kind] < n) {
			count[(int)kind] = int.MaxValue;
		}
		else {
			count[(int)kind] += n;
		}
	}

	public int GetParamCount(ParamKind kind)
	{
		return count[(int)kind];
	}

	public void SetParamCount(ParamKind kind, int n)
	{
		count[(int)kind] = n;
	}
}
