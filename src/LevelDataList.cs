/*
 * Asset list of per-level limits keyed by Lv; getData returns the first entry whose Lv equals the
 * given level, or logs and returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelDataList : ScriptableObject {
	public List<LevelData> Data = new List<LevelData> ();

	public LevelDataList () {
	}

	public LevelData getData ( int lv ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].Lv == lv )
				return Data [ i ];
		}
		Debug.Log ( "item data not found!! id = " + lv );
		return null;
	}
}

[System.Serializable]
public class LevelData {
	public int Lv			= -1;
	public string Place		= string.Empty;
	public int ManpukuMax	= -1;
	public int ManzokuMax	= -1;
	public int ParamMax		= -1;

	public LevelData () {
	}
}
