/*
 * Finds the pixel top-left of an item icon on the icon sheets. It reads a two-letter kind code and
 * a three-digit number from fixed positions in the ID, then lays the numbers out eight per row,
 * with a row offset chosen by kind.
 */
using UnityEngine;

public static class ImgUtil
{
	static readonly int iconLineNum = 8;

	
	static string getNoStr(string id)
	{
		string noStr = string.Empty;
		
		if( AppHelper.GetDrinkType(id) == AppHelper.DrinkType.Recipe || RecipeDataList.GetRecipeType(id) == RecipeDataList.RecipeType.ExFood)
		{ // 二文字の種類コードがある場合
			// IDs with the extra code hold the number at index 11; others hold it at index 9.
			// Example: "fd_stuff_005" gives "005".
			noStr = id.Substring(11, 3);
		}else
		{
			noStr = id.Substring(9, 3);
		}
		
		return noStr;
	}
	
	static string getKindStr(string id)
	{
		string kindStr = string.Empty;
		
		if( AppHelper.GetDrinkType(id) == AppHelper.DrinkType.Recipe || RecipeDataList.GetRecipeType(id) == RecipeDataList.RecipeType.ExFood)
		{ // 二文字の種類コードがある場合
			kindStr = id.Substring(2, 2);
		}else
		{
			kindStr = id.Substring(0, 2);
		}
		
		return kindStr;
	}
	
	public static bool GetStuffIconLeftTop(string id, out int left, out int top)
	{
		string kindStr = getKindStr(id);
		string noStr = getNoStr(id);
		return getIconLeftTop( kindStr, noStr, out left, out top);
		
	}
	
	private static bool getIconLeftTop(string kind, string noStr, out int left, out int top)
	{
		// int.Parse throws FormatException if the three characters are not digits.
		int no = int.Parse( noStr );
		int offsetTop = 0;
		if( kind.CompareTo( "fd" ) == 0 )
		{
			offsetTop = 0;
		}else if( kind.CompareTo( "dr" ) == 0 )
		{
			// Example: dr 3 gives top 5 rows and left 2 columns. dr 6 becomes no 2 in band 6,
			// which gives top 6 rows and left 1 column. Unknown kinds use offset 0, as fd does.
			if( no <= 4 )
			{
				offsetTop = Define.ITEM_ICON_HEIGHT * 5;
			}else
			{  // 4までは、最初のシートに描いてある
				offsetTop = Define.ITEM_ICON_HEIGHT * 6;
				no -= 4;
			}
		}else if( kind.CompareTo( "at" ) == 0 )
		{
			offsetTop = Define.ITEM_ICON_HEIGHT * 7;
		}
		
		left = 0;
		top = 0;
		// Example: no 10 gives row 9/8 = 1 and column 9%8 = 1, so top is one icon height and left
		// is one icon width.
		top = ((no -1) / iconLineNum) * Define.ITEM_ICON_HEIGHT;
		top = top + offsetTop;
		left = ((no -1) % iconLineNum) * Define.ITEM_ICON_WIDTH;
		
		
		return true;
	}
	
	public static bool GetExFoodIconLeftTop(string id, out int left, out int top)
	{
		string noStr = getNoStr(id);
		return getExFoodIconLeftTop( noStr, out left, out top);
	}
	
	/// <summary>
	/// Uses the same eight-per-row layout, with no offset for kind.
	/// </summary>
	public  static bool getExFoodIconLeftTop(string noStr, out int left, out int top)
	{
		int no = int.Parse( noStr );
		int offsetTop = 0;
		
		left = 0;
		top = 0;
		top = ((no -1) / iconLineNum) * Define.ITEM_ICON_HEIGHT;
		top = top + offsetTop;
		left = ((no -1) % iconLineNum) * Define.ITEM_ICON_WIDTH;
		
		
		return true;
	}
}
