/*
 * Asset list of memory entries found by Id or No, each holding a comma-separated Story string from
 * which GetLastStoryId takes the final id.
 */
using System; 
using UnityEngine;
using System.Collections.Generic;

public class MemoryDataList : ScriptableObject {
	public List<MemoryData> Data = new List<MemoryData> ();

	public MemoryDataList () {
	}

	public MemoryData getData ( string id ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].Id.CompareTo ( id ) == 0 )
				return Data [ i ];
		}
		Debug.Log ( "memory data not found!! id = " + id );
		return null;
	}

	public MemoryData getData ( int no ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].No == no )
				return Data [ i ];
		}
		Debug.Log ( "memory data not found!! no = " + no );
		return null;
	}
}

[System.Serializable]
public class MemoryData {
	public int No			= -1;
	public string Id		= string.Empty;
	public string Name		= string.Empty;
	public string Story		= string.Empty;

	public MemoryData () {
	}

	/// <summary>
	/// Splits on commas and returns the last piece: "a,b,c" gives "c", a Story with no comma comes
	/// back whole, and a trailing comma gives an empty id.
	/// </summary>
	public string GetLastStoryId () {
		string[] storyArr = Story.Split ( new char [] { ',' } );
		string lastStoryId = storyArr [ storyArr.Length - 1 ];
		Debug.Log ( "lastStoryId ===== " + lastStoryId );
		return lastStoryId;
	}
}
