/*
 * Asset list of map entries holding position, image size, ribbon placement, three requirement
 * values and four get strings; getData finds an entry by mapId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapDataList : ScriptableObject {
	public List<MapData> Data = new List<MapData> ();

	public MapDataList () {
	}

	public MapData getData ( int id ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].mapId == id )
				return Data [ i ];
		}
		// Unlike most lookups here, a miss returns null with no log.
		return null;
	}
}

[System.Serializable]
public class MapData {
	public int mapId			= -1;
	public string mapNameJa		= string.Empty;
	public int posX				= 0;
	public int posY				= 0;
	public int imgW				= 0;
	public int imgH				= 0;
	public int ribbonX			= 0;
	public int ribbonY			= 0;
	public bool isRibbonYama	= false;
	public bool isActive		= false;
	public int reqLv			= -1;
	public int reqMin			= -1;
	public int reqMan			= -1;
	public string get1			= string.Empty;
	public string get2			= string.Empty;
	public string get3			= string.Empty;
	public string get4			= string.Empty;
	
	public MapData () {
	}
}
