/*
 * Fills one memory-list row with its name, a background that alternates by index and a new icon
 * for New entries; SetEmpty shows a blank row.
 */
using UnityEngine;
using LocalExt;

public class ZukanOmoideListCellComponent : LocalMono2 {
	public SimplePolygon3 CellBG;
	public TextMesh CellDisplayText;
	private SimplePolygon3 newIcon;
	
	protected override void onInit() {
		base.onInit();
		newIcon = this.GetComponentFromChildren<SimplePolygon3>("ZukanOmoideListCellNewIcon");
	}
	
	public void SetCellData(int i, ZukanOmoideRootComponent.ZukanOmoideCellDataEntry ent) {
		CellDisplayText.text = ent.MDEntry.Name;
		// The left texture source alternates by row: i=0 gives 8+16*1=24, and i=1 gives 8.
		CellBG.TextureSourceLeft = 8 + 16 * ((i+1)%2);
		CellBG.DirtyFlag = true;
		newIcon.Visible = ent.MSDEntry.State == MemorySaveData.MemoryState.New;
		newIcon.DirtyFlag = true;
	}

	public void SetEmpty() {
		CellDisplayText.text = string.Empty;
		CellBG.TextureSourceLeft = 40;
		CellBG.DirtyFlag = true;
		newIcon.Visible = false;
		newIcon.DirtyFlag = true;
	}
}
