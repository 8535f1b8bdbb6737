/*
 * Asset list of messages flagged by health state and fullness level; getData finds one by Id, and
 * getMsgList keeps the messages whose flags fit a given health state and fullness level.
 */
using UnityEngine;
using System.Collections.Generic;

public class KamauMsgDataList : ScriptableObject {
	public enum ManpukuFlg {
		Manpuku = 0,
		Chuukurai = 1,
		Kuuhuku = 2
	}
	public List<MsgData> Data = new List<MsgData> ();

	public KamauMsgDataList () {
	}

	public MsgData getData ( int id ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].Id == id )
				return Data [ i ];
		}
		Debug.Log ( "item data not found!! id = " + id );
		return null;
	}

	/// <summary>
	/// Returns a new list in table order, possibly empty. An entry needs Ryoukou when kenkouFlg is
	/// true, otherwise Huryou, plus the flag for manpukuFlg; kenkouFlg false with Kuuhuku keeps
	/// entries that have both Huryou and Kuuhuku.
	/// </summary>
	public List<MsgData> getMsgList ( bool kenkouFlg, KamauMsgDataList.ManpukuFlg manpukuFlg ) {
		List<MsgData> d = new List<MsgData> ();
		for ( int i = 0; i < Data.Count; i++ ) {
			// 最初の要素は使わない。
			if ( Data [ i ].Id == 0 ) {
				continue;
			}
			// 健康
			if ( kenkouFlg ) {
				if ( Data [ i ].Ryoukou == false ) {
					continue;
				}
			}
			else {
				if ( Data [ i ].Huryou == false ) {
					continue;
				}
			}
			// 満腹
			if ( manpukuFlg == ManpukuFlg.Manpuku ) {
				if ( Data [ i ].Manpuku == false ) {
					continue;
				}
			}
			else if ( manpukuFlg == ManpukuFlg.Kuuhuku ) {
				if ( Data [ i ].Kuuhuku == false ) {
					continue;
				}
			}
			else  {
				if ( Data [ i ].Chuukurai == false ) {
					continue;
				}
			}
			d.Add ( Data [ i ] );
		}
		// An empty result is only logged; the caller still gets an empty list.
		if ( d.Count == 0 ) {
			Debug.Log ( "item data not found!!" );
		}
		return d;
	}
}

[System.Serializable]
public class MsgData {
	public int Id	= -1;
	public bool Ryoukou = false;
	public bool Huryou = false;
	public bool Manpuku = false;
	public bool Chuukurai = false;
	public bool Kuuhuku = false;
	public string Msg	= string.Empty;
	// 1はhp増、2はmana増、それ以外は何も無し
	public int Effect	= -1;

	public MsgData () {
	}
}
