/*
 * Builds a drink list from the item table by copying each item whose Id starts with "dr", and
 * finds drinks by Id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DrinkDataList {
	public List<DrinkData> Data = new List<DrinkData> ();

	public DrinkDataList () {
	}

	public void Set ( ItemDataList idl ) {
		int id = 0;
		for ( int i = 0; i < idl.Data.Count; i++ ) {
			// Ids shorter than two characters are skipped so Substring(0, 2) cannot throw.
			if ( idl.Data [ i ].ItemId.Length < 2 ) {
				continue;
			}
			if ( idl.Data [ i ].ItemId.Substring ( 0, 2 ).CompareTo ( "dr" ) == 0 ) {
				DrinkData d = new DrinkData ();
				// No counts drinks from 0 in table order, so the third "dr" item gets No 2
				// whatever its ItemNo.
				d.No = id;
				d.Id = idl.Data [ i ].ItemId;
				d.Name = idl.Data [ i ].ItemNameJa;
				d.Manzoku	= 0;
				d.Teku	= idl.Data [ i ].Teku;
				d.Category = idl.Data [ i ].Category;
				d.Text = idl.Data [ i ].Text;
				Data.Add ( d );
				id++;
			}
		}
	}

	public DrinkData getData ( string id ) {
		for ( int i = 0; i < Data.Count; i++ ) {
			if ( Data [ i ].Id.CompareTo ( id ) == 0 )
				return Data [ i ];
		}
		Debug.Log ( "ryouri data not found!! id = " + id );
		return null;
	}
}
