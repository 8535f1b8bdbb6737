/*
 * Asset list of ex food recipes found by Id or No; SetRecipeExFood appends an ItemData copy of
 * each entry to a given item list.
 */
using UnityEngine;

[System.Serializable]
public class RecipeExFoodDataList : ScriptableObject {
	public System.Collections.Generic.List<ExFoodData> Data = new System.Collections.Generic.List<ExFoodData> ();

	public RecipeExFoodDataList () {
	}

	public ExFoodData getData ( string id ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].Id.CompareTo ( id ) == 0 )
				return Data [ i ];
		}
		Debug.Log ( "item data not found!! id = " + id );
		return null;
	}

	public ExFoodData getData ( int no ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].No == no )
				return Data [ i ];
		}
		Debug.Log ( "item data not found!! no = " + no );
		return null;
	}

	/// <summary>
	/// Copies No into ItemNo and also copies Id, name, Teku, Text and Category; MoguList and
	/// Manzoku are not carried over, and entries whose Id is under two characters are skipped.
	/// </summary>
	public void SetRecipeExFood ( ItemDataList idl ) {
		int id = 0;
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].Id.Length < 2 ) {
				continue;
			}
			ItemData d = new ItemData ();
			d.ItemNo = Data [ i ].No;
			d.ItemId = Data [ i ].Id;
			d.ItemNameJa	= Data [ i ].Name;
			d.Teku	= Data [ i ].Teku;
			d.Text = Data [ i ].Text;
			d.Category = Data [ i ].Category;
			idl.Data.Add ( d );
			id++;
		}
	}
}

[System.Serializable]
public class ExFoodData {
	public int No = -1;
	public string Name = string.Empty;
	public string Id = string.Empty;
	public string Category = string.Empty;
	public string Text = string.Empty;
	public int Teku	= 0;
	/// <summary>
	/// Stays null unless set, so readers must check it before use.
	/// </summary>
	public System.Collections.Generic.List<string> MoguList = null;
	public int Manzoku	= 0;

	public ExFoodData () {
	}
}
