/*
 * Asset list mapping each map Id to a background Id and a RaneType value; getData returns the
 * first entry with that MapId, or logs and returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class HakenBgDataList : ScriptableObject {
	public List<HakenBgData> Data = new List<HakenBgData> ();

	public HakenBgDataList () {
	}

	public HakenBgData getData ( int mapId ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].MapId == mapId )
				return Data [ i ];
		}
		Debug.Log ( "item data not found!! id = " + mapId );
		return null;
	}
}

[System.Serializable]
public class HakenBgData {
	public int MapId = -1;
	public string BgId = string.Empty;
	public int RaneType = -1;
	
	public HakenBgData () {
	}
}
