/*
 * Asset holding a Date string and a list of notice entries, each with a use flag, Id, page,
 * category, type, two value strings and placement numbers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OshiraseDataList : ScriptableObject {
	public List<OshiraseData> Data = new List<OshiraseData> ();
	public string Date	= string.Empty;

	public OshiraseDataList () {
	}
}

[System.Serializable]
public class OshiraseData {
	public bool Use	= false;
	public string Id = string.Empty;
	// どのページのお知らせか
	public int Page	= -1;

	public string Category	= string.Empty;
	public int Type = -1;
	public string Val1 = string.Empty;
	public string Val2 = string.Empty;
	// 座標
	public int X = -1;
	public int Y = -1;
	/// <summary>
	/// Left, Top, W and H default to -1, like X and Y.
	/// </summary>
	public int Left = -1;
	public int Top = -1;
	public int W = -1;
	public int H = -1;
	
	public OshiraseData () {
	}
}
