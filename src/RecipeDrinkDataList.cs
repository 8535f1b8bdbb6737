/*
 * Asset list of drink recipes found by Id; SetRecipeDrink appends an ItemData copy of each drink
 * to a given item list, carrying over No, Id, name, Teku, Text and Category.
 */
using UnityEngine;

[System.Serializable]
public class RecipeDrinkDataList : ScriptableObject {
	public System.Collections.Generic.List<DrinkData> Data = new System.Collections.Generic.List<DrinkData> ();

	public RecipeDrinkDataList () {
	}

	public DrinkData getData ( string id ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].Id.CompareTo ( id ) == 0 )
				return Data [ i ];
		}
		Debug.Log ( "item data not found!! id = " + id );
		return null;
	}

	public void SetRecipeDrink ( ItemDataList idl ) {
		int id = 0;
		for ( int i = 0; i < Data.Count; i++ ) {
			// Entries whose Id is under two characters are not copied into the item list.
			if ( Data [ i ].Id.Length < 2 ) {
				continue;
			}
			// Manzoku has no ItemData field and is not carried over.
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
public class DrinkData {
	public int No = -1;
	public string Name = string.Empty;
	public string Id = string.Empty;
	public string Category = string.Empty;
	public string Text = string.Empty;
	public int Teku	= 0;
	public int Manzoku	= 0;

	public DrinkData () {
	}
}
