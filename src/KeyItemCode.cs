/*
 * Collects the twelve polygons KeyItem01 to KeyItem12 into item[0] to item[11] and lets callers
 * show or hide one of them by zero-based index, or all at once.
 */
using UnityEngine;
using LocalExt;

/// <summary>
/// 育成脳画面のテーブルに並ぶお箸スクリプト
/// </summary>
public class KeyItemCode : LocalMono
{
	SimplePolygon[] item;
	
	protected override void onAwake()
	{
		base.onAwake();
		
		item = new SimplePolygon[12];
		int id = 0;
		string itemId = string.Empty;
		for ( int i=0;i<12;++i) {
			id = i + 1;
			
			// The {0:00} format pads to two digits, so i = 0 finds KeyItem01 and i = 11 finds
			// KeyItem12.
			itemId = string.Format("KeyItem{0:00}", id);
			
			item[i] = this.GetComponentFromChildren<SimplePolygon>(itemId);
		}
	}

	protected override void onStart()
	{
		base.onStart();
	}
	
	protected override void onUpdate()
	{
		base.onUpdate();
	}
	
	/// <summary>
	/// Returns false before onAwake or for an index outside 0 to 11. Unlike SetVisibleAll, it does
	/// not set DirtyFlag.
	/// </summary>
	public bool setVisible(int id, bool i_b)
	{
		
		if (item == null) {
			return false;
		}
		
		if (id < 0 || item.Length <= id) {
			return false;
		}
		
		item[id].visible = i_b;

		return true;
	}
	
	public void SetVisibleAll(bool b)
	{
		for (int i = 0; i < 12; i++) {
			item[i].visible = b;
			item[i].DirtyFlag = true;
		}
	}
}
