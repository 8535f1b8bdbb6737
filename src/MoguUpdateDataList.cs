/*
 * Asset list of update entries, each with a number, a Version, a required-event string and a Mogu
 * string; lookups return the first entry matching No or Version, or log which key missed and
 * return null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoguUpdateDataList : ScriptableObject {
	public List<MoguUpdateData> Data	= new List<MoguUpdateData>();

	public MoguUpdateDataList () {
	}

	public MoguUpdateData getDataFromNo ( int no ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].No == no ) {
				return Data [ i ];
			}
		}
		Debug.Log ( "mogu update data not found!! no = " + no );
		return null;
	}

	public MoguUpdateData getDataFromVersion ( int ver ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].Version == ver ) {
				return Data [ i ];
			}
		}
		Debug.Log ( "mogu update data not found!! version = " + ver );
		return null;
	}
}

[System.Serializable]
public class MoguUpdateData {
	public int No	= -1;
	public int Version		= -1;
	public string reqEnent= string.Empty;
	public string Mogu= string.Empty;

	public MoguUpdateData () {
	}
}
