/*
 * Asset list of dishes found by Id or No, where each season's dishes are numbered up from that
 * season's offset; GetSeasonRyouriData turns a season and a number within that season into the
 * full No.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RyouriDataList : ScriptableObject {
	public enum Season {
		S1 = 0,
		S2 = 1,
		S3 = 2,
		S4 = 3
	};
	public const int Offset 					= 10000;
	public const int Season1RyouriOffset	= 10000;
	public const int Season2RyouriOffset	= 20000;
	public const int Season3RyouriOffset	= 30000;
	public const int Season4RyouriOffset	= 40000;
	public const int RecieRyouriOffset		= 50000;
	public List<RyouriData> Data = new List<RyouriData> ();

	public RyouriDataList () {
	}

	public RyouriData getData ( string id ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].Id.CompareTo ( id ) == 0 )
				return Data [ i ];
		}
		Debug.Log ( "ryouri data not found!! id = " + id );
		return null;
	}

	public RyouriData getData ( int no ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].No == no )
				return Data [ i ];
		}
		Debug.Log ( "ryouri data not found!! no = " + no );
		return null;
	}
	
	/// <summary>
	/// Adds the season's offset to no and searches No, so S2 with no 7 looks for 20007; a miss logs
	/// the number within the season, not the full No.
	/// </summary>
	public RyouriData GetSeasonRyouriData ( RyouriDataList.Season s, int no ) {
		int offset = 0;
		// A value outside S1 to S4 leaves offset at 0, so no is searched as a raw No.
		switch ( s ) {
			case Season.S1:
				offset = Season1RyouriOffset;
				break;
			case Season.S2:
				offset = Season2RyouriOffset;
				break;
			case Season.S3:
				offset = Season3RyouriOffset;
				break;
			case Season.S4:
				offset = Season4RyouriOffset;
				break;
		}
		int idx = offset + no;
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].No == idx )
				return Data [ i ];
		}
		Debug.Log ( "ryouri data not found!! no = " + no );
		return null;
	}
}

[System.Serializable]
public class RyouriData {
  public int No = -1;
  public string Id = string.Empty;
  public string NameJa = string.Empty;
  public int Manzoku = 0;
  public int Ohukuro = 0;
  public int Hosonaga = 0;
  public int Stamina = 0;
  public int Sweet = 0;
  public int Spicy = 0;
  public int Rich = 0;
  public int Rare = 0;
  public string Text = string.Empty;
  public int Teku = 0;
  public int Month = 0;
  /// <summary>
  /// Twelve flags, indexed 0 to 11, all false until filled.
  /// </summary>
  public bool[] keyItem = new bool[ 12 ];
	
	public RyouriData () {
	}
}
