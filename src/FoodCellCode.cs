/*
 * Copies the public CellText into the child "FoodText" every update, including in edit mode.
 * CellHeight reports the "FoodListBG" board height, or 0 when that child was not found.
 */
using UnityEngine;
using LocalExt;

/// カルテ用
[ExecuteInEditMode()]
public class FoodCellCode : LocalMono
{
	public string CellText;
	
	TextMesh cellText;
	
	PlainPolygon foodIcon;

	public int CellHeight{
		get
		{
			if(foodIcon==null) return 0;
			return foodIcon.PlainBoardHeight;
		}
	}
	
	protected override void onAwake()
	{
		base.onAwake();
		cellText = this.GetComponentFromChildren<TextMesh>("FoodText");
		foodIcon = this.GetComponentFromChildren<PlainPolygon>("FoodListBG");
	}

	protected override void onUpdate()
	{
		base.onUpdate();
		cellText.text = CellText;
	}
}
