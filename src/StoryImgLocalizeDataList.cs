/*
 * Asset list of story image paths, each with flags for adding an extension and for being a common
 * image; entries are found by No or by Path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoryImgLocalizeDataList : ScriptableObject {
	public List<StoryImgLocalizeData> Data = new List<StoryImgLocalizeData> ();

	public StoryImgLocalizeDataList () {
	}

	public StoryImgLocalizeData getData ( int no ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].No == no )
				return Data [ i ];
		}
		Debug.Log ( "storyImgLocalizeData not found!! no = " + no );
		return null;
	}

	/// <summary>
	/// Path must match exactly as stored, with or without its extension; a miss logs the path and
	/// returns null.
	/// </summary>
	public StoryImgLocalizeData getData ( string path ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].Path.CompareTo ( path ) == 0 )
				return Data [ i ];
		}
		Debug.Log ( "storyImgLocalizeData not found!! path = " + path );
		return null;
	}
}

[System.Serializable]
public class StoryImgLocalizeData {
	public int No			= -1;
	public string Path	= string.Empty;
	// 拡張子を追加するか
	public bool IsExt		= false;
	// CommonStoryImgかどうか
	public bool IsCommon	= false;
	
	public StoryImgLocalizeData () {
	}
}
