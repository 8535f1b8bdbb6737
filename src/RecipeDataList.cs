/*
 * Asset list of recipes whose kind comes from Id characters 2 and 3 ("fo", "dr", "ex"). Count
 * tallies each kind, getData finds a recipe by Id or No, and the per-kind getters turn a number
 * within a kind into No. A miss yields a new RecipeData with an empty Name, never null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RecipeDataList : ScriptableObject {
	public enum RecipeType {
		None = 0,
		Ryouri = 1,
		Drink = 2,
		ExFood = 3
	};
	public const int Offset = 10000;
	public const int DrinkOffset	= 10000;
	public const int ExFoodOffset	= 20000;
	public int RyouriNum = 0;
	public int DrinkNum = 0;
	public int ExFoodNum = 0;
	public List<RecipeData> Data = new List<RecipeData> ();

	public RecipeDataList () {
	}

	/// <summary>
	/// Ids under two characters return None, and any other Id needs at least four characters for
	/// Substring(2, 2); "xxdr01" is Drink.
	/// </summary>
	public static RecipeDataList.RecipeType GetRecipeType ( string id ) {
		if ( id.Length < 2 ) {
			Debug.Log ( "id.Length is less!!!!!" );
			return RecipeType.None;
		}
		if ( id.Substring ( 2, 2 ).CompareTo ( "fo" ) == 0 ) {
			return RecipeType.Ryouri;
		}
		if ( id.Substring ( 2, 2 ).CompareTo ( "dr" ) == 0 ) {
			return RecipeType.Drink;
		}
		if ( id.Substring ( 2, 2 ).CompareTo ( "ex" ) == 0 ) {
			return RecipeType.ExFood;
		}
		return RecipeType.None;
	}

	/// <summary>
	/// Adds to the counters without resetting them, so a second call doubles each; Ids of no known
	/// kind are not counted.
	/// </summary>
	public void Count () {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( GetRecipeType ( Data [ i ].Id ) == RecipeType.Ryouri ) {
				RyouriNum++;
			}
			else if ( GetRecipeType ( Data [ i ].Id ) == RecipeType.Drink ) {
				DrinkNum++;
			}
			else if ( GetRecipeType ( Data [ i ].Id ) == RecipeType.ExFood ) {
				ExFoodNum++;
			}
		}
	}

	public RecipeData getData ( string id ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].Id.CompareTo ( id ) == 0 )
				return Data [ i ];
		}
		Debug.Log ( "item data not found!! id = " + id );
		return new RecipeData () { Name = string.Empty };
	}

	public RecipeData getData ( int no ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].No == no )
				return Data [ i ];
		}
		Debug.Log ( "item data not found!! id = " + no );
		return new RecipeData () { Name = string.Empty };
	}
	
	public RecipeData getRyouriData ( int no ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( GetRecipeType ( Data [ i ].Id ) != RecipeType.Ryouri ) {
				continue;
			}
			// Cooking recipes are matched on No as given, with no offset.
			if ( Data [ i ].No == no ) {
				return Data [ i ];
			}
		}
		return new RecipeData () { Name = string.Empty };
	}

	public RecipeData getDrinkData ( int no ) {
		// Drink numbers follow the cooking recipes and add DrinkOffset, so with RyouriNum 30,
		// drink 2 matches No 10032. RyouriNum is set only by Count, so Count must run first.
		no += RyouriNum;
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( GetRecipeType ( Data [ i ].Id ) != RecipeType.Drink ) {
				continue;
			}
			if ( Data [ i ].No == no + DrinkOffset ) {
				return Data [ i ];
			}
		}
		return new RecipeData () { Name = string.Empty };
	}

	public RecipeData getExFoodData ( int no ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( GetRecipeType ( Data [ i ].Id ) != RecipeType.ExFood ) {
				continue;
			}
			// Ex foods add only ExFoodOffset, with no RyouriNum shift, so ex food 5 matches No
			// 20005.
			if ( Data [ i ].No == no + ExFoodOffset ) {
				return Data [ i ];
			}
		}
		return new RecipeData () { Name = string.Empty };
	}
}

[System.Serializable]
public class RecipeData {
	public int No = -1;
	public int DekiagariNo = -1;
	public string Id = string.Empty;
	public string Name = string.Empty;
	/// <summary>
	/// Six ingredient slots, each an ingredient id and a count.
	/// </summary>
	public RecipeShokuzaiData[] shokuzaiData = new RecipeShokuzaiData[ 6 ];
	
	public RecipeData () {
	}
}

[System.Serializable]
public class RecipeShokuzaiData {
	public string id = string.Empty;
	public int num = -1;
	
	public RecipeShokuzaiData () {
	}
}
