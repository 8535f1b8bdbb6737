/*
 * Asset list of entries with a number, Id and name, found by Id or by No; each lookup scans in
 * order and returns the first match, or logs and returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class KaguDataList : ScriptableObject {
	public List<KaguData> Data = new List<KaguData> ();

	public KaguDataList () {
	}

	public KaguData getData ( string id ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].Id.CompareTo ( id ) == 0 )
				return Data [ i ];
		}
		Debug.Log ( "item data not found!! id = " + id );
		return null;
	}

	/// <summary>
	/// This overload matches on No, so getData(3) and getData("3") check different fields.
	/// </summary>
	public KaguData getData ( int no ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].No == no )
				return Data [ i ];
		}
		Debug.Log ( "item data not found!! id = " + no );
		return null;
	}
}

[System.Serializable]
public class KaguData {
	public int No = -1;
	public string Id = string.Empty;
	public string Name = string.Empty;
	
	public KaguData () {
	}
}
