/*
 * Asset list of all items, whose Id prefix marks the kind: "fd", "dr" or "at". Count tallies each
 * kind, and lookups find an item by Id, or by ItemNo within the "at" or "fd" kind, logging and
 * returning null on a miss.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemDataList : ScriptableObject {
	public int ShokuzaiItemNum = 0;
	public int DrinkItemNum		= 0;
	public int ZokuseiItemNum	= 0;
	public List<ItemData> Data = new List<ItemData> ();

	public ItemDataList () {
	}

	/// <summary>
	/// Adds to the counters without resetting them, so a second call on the same data doubles each;
	/// other prefixes and Ids under two characters are not counted.
	/// </summary>
	public void Count () {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].ItemId.Length < 2 ) {
				continue;
			}
			if ( Data [ i ].ItemId.Substring ( 0, 2 ).CompareTo ( "fd" ) == 0 ) {
				ShokuzaiItemNum++;
			}
			else if ( Data [ i ].ItemId.Substring ( 0, 2 ).CompareTo ( "dr" ) == 0 ) {
				DrinkItemNum++;
			}
			else if ( Data [ i ].ItemId.Substring ( 0, 2 ).CompareTo ( "at" ) == 0 ) {
				ZokuseiItemNum++;
			}
		}
	}

	public ItemData getData ( string id ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].ItemId.CompareTo ( id ) == 0 )
				return Data [ i ];
		}
		Debug.Log ( "item data not found!! id = " + id );
		return null;
	}

	public ItemData getDataAtt ( int no ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].ItemId.Length < 2 ) {
				continue;
			}
			// The prefix and ItemNo must both match, so an "fd" item with the same ItemNo is
			// passed over.
			if ( Data [ i ].ItemId.Substring ( 0, 2 ).CompareTo ( "at" ) == 0 && Data [ i ].ItemNo == no) {
				return Data [ i ];
			}
		}
		Debug.Log ( "item data not found!! id = " + no );
		return null;
	}
	
	public ItemData getDataFood ( int no ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].ItemId.Length < 2 ) {
				continue;
			}
			if ( Data [ i ].ItemId.Substring ( 0, 2 ).CompareTo ( "fd" ) == 0 && Data [ i ].ItemNo == no) {
				return Data [ i ];
			}
		}
		Debug.Log ( "item data not found!! id = " + no );
		return null;
	}
}

[System.Serializable]
public class ItemData {
	public int ItemNo = -1;
	public string ItemNameJa = string.Empty;
	public string ItemId = string.Empty;
	public string Category = string.Empty;
	public string Text = string.Empty;
	public int Teku = 0;
	
	public ItemData () {
	}
}
