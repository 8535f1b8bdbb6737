/*
 * Fixed game-wide counts, declared as compile-time constants usable from anywhere.
 */
using UnityEngine;

public class DefineValues
{
	//キー数
	public const int KeyItemNum = 12;

	//エクストラ食材の在庫最大数
	public const int ExFoodStockMax = 3;

	//パラメータの数＝６
	public const int ParamKindNum = 6;

	//食材の数
	public const int ShokuzaiNum = 6;
}
