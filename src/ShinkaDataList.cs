/*
 * Asset list of entries with an egg Id, Kaikyu, Lv, six stat values, flag arrays and text, found
 * by Id or by No; each lookup returns the first match, or logs and returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShinkaDataList : ScriptableObject {
	public List<ShinkaData> Data = new List<ShinkaData> ();

	public ShinkaDataList () {
	}

	public ShinkaData getData ( string id ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].Id.CompareTo ( id ) == 0 )
				return Data [ i ];
		}
		Debug.Log ( "item data not found!! id = " + id );
		return null;
	}

	public ShinkaData getData ( int no ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].No == no )
				return Data [ i ];
		}
		Debug.Log ( "item data not found!! id = " + no );
		return null;
	}
}

[System.Serializable]
public class ShinkaData {
	public int No		= -1;
	public string Id			= string.Empty;
	public string NameJa		= string.Empty;
	public int EggId			= -1;
	public int Kaikyu			= -1;
	/// <summary>
	/// The six stat values below also default to -1 until set.
	/// </summary>
	public int Lv				= -1;
	// 空腹
	public int Ohukuro			= -1;
	// 腹持ち
	public int Hosonaga			= -1;
	// スタミナ
	public int Stamina			= -1;
	// 甘味
	public int Sweet			= -1;
	// 辛味
	public int Spicy			= -1;
	// 濃味
	public int Rich				= -1;
	/// <summary>
	/// Twelve flags, the same length as RyouriData.keyItem.
	/// </summary>
	public bool[] keyItem = new bool[ 12 ];
	/// <summary>
	/// Fixed sizes: Ex holds three strings and getZokuseiItem six flags.
	/// </summary>
	public string[] Ex		= new string[ 3 ];
	public string EggData		= string.Empty;
	public string ZukanText		= string.Empty;
	public bool[] getZokuseiItem = new bool[6];
	public string Tokushu		= string.Empty;
	
	public ShinkaData () {
	}
}
