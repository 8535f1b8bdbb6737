/*
 * Event lists are numbered assets that each hold numbered events; EventDataParentList collects
 * these lists, finds one by No, and skips null or repeated lists when adding.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventDataList : ScriptableObject {
	public int No = -1;
	public string Msg	= string.Empty;
	public string Date	= string.Empty;
	public List<EventData> Data	= new List<EventData> ();

	public EventDataList () {
	}

	/// <summary>
	/// Returns the first event with that No, or null with no log.
	/// </summary>
	public EventData getData ( int no ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].No == no ) {
				return Data [ i ];
			}
		}
		return null;
	}
}

[System.Serializable]
public class EventData {
	public int No		= -1;
	public string Name	= string.Empty;
	// 開催期限
	public string OpenConditions	= string.Empty;
	// クリア条件
	public string ClearConditions	= string.Empty;
	// 種目
	public string Addition	= string.Empty;
	// ストーリーID
	public string Story	= string.Empty;
	// シーン移行先のイベントNo
	public int EventNo	= -1;
	// 鍵を作った時にtrue
	public bool IsKey	= false;
	// お知らせ表示に使用するかどうか
	public bool DispOshirase	= false;
	
	public EventData () {
	}
}

public class EventDataParentList {
	public const int StoryDigitNum = 3;
	public List<EventDataList> Data	= new List<EventDataList>();

	public EventDataParentList () {
	}

	public EventDataList GetData ( int no ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].No == no ) {
				return Data [ i ];
			}
		}
		return null;
	}

	/// <summary>
	/// Ignores null and a list already held as the same object. The list must hold at least one
	/// event, as the first event's fields are logged before it is added.
	/// </summary>
	public void Set ( EventDataList e ) {
		if ( Data.Count > 0 ) {
			if ( Data.Contains ( e ) ) {
				return;
			}
		}
		if ( e == null ) {
			return;
		}
		Debug.Log ( "EventDataSet :::::" );
		Debug.Log ( e.Data [ 0 ].OpenConditions );
		Debug.Log ( e.Data [ 0 ].Story );
		Data.Add ( e );
	}
}
