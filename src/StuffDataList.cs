/*
 * Asset list mapping each map Id to up to 100 get strings; getData returns the first entry with
 * that MapId, or null with no log.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StuffDataList : ScriptableObject {
	public List<StuffData> Data = new List<StuffData> ();

	public StuffDataList () {
	}

	public StuffData getData ( int id ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].MapId == id )
				return Data [ i ];
		}
		return null;
	}
}

[System.Serializable]
public class StuffData {
	/// <summary>
	/// Defaults to 0 rather than -1, so getData(0) can match an entry whose MapId was never set.
	/// </summary>
	public int MapId	= 0;
	public string[] Get	= new string [ 100 ];

	public StuffData () {
	}
}
