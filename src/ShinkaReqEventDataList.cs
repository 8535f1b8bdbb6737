/*
 * Asset list pairing each Id and No with a ReqEvent string; lookups by Id or by No return the
 * first match, or log which key missed and return null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShinkaReqEventDataList : ScriptableObject {
	public List<ShinkaReqEventData> Data = new List<ShinkaReqEventData> ();

	public ShinkaReqEventDataList () {
	}

	/// <summary>
	/// CompareTo makes the Id match case-sensitive.
	/// </summary>
	public ShinkaReqEventData getData ( string id ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].Id.CompareTo ( id ) == 0 )
				return Data [ i ];
		}
		Debug.Log ( "shinkaReqEvent data not found!! id = " + id );
		return null;
	}

	public ShinkaReqEventData getData ( int no ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].No == no )
				return Data [ i ];
		}
		Debug.Log ( "shinkaReqEvent data not found!! no = " + no );
		return null;
	}
}

[System.Serializable]
public class ShinkaReqEventData {
	public int No			= -1;
	public string Id			= string.Empty;
	public string ReqEvent		= string.Empty;
	
	public ShinkaReqEventData () {
	}
}
