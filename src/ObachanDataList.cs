/*
 * Asset list of Id-to-message pairs; getData returns the first entry with a matching Id, or logs
 * and returns a new entry with an empty Msg, so it never returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObachanDataList : ScriptableObject {
	public List<ObachanData> Data = new List<ObachanData> ();

	public ObachanDataList () {
	}

	public ObachanData getData ( string id ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].Id.CompareTo ( id ) == 0 )
				return Data [ i ];
		}
		Debug.Log ( "item data not found!! id = " + id );
		return new ObachanData () { Msg = string.Empty };
	}
}

[System.Serializable]
public class ObachanData {
	public string Id	= string.Empty;
	public string Msg	= string.Empty;
	
	public ObachanData () {
	}
}
