/*
 * Builds the list of items the current mogu brought back, then starts loading seven plate prefabs
 * and one icon material. onUpdate stays in Loading, retrying each frame, until every loader is
 * done. setup then instantiates the plates, hides the ones beyond the item count and calls init(),
 * which places the plates through adjustCell. After that, ScrollList drives the scrolling and
 * calls adjustCell to refill the plates. IsLoaded turns true only after setup has run.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plates of the results list (class List) shown when a mogu comes back from its trip: the four
/// map items it brought, with their counts, and the attribute item if it found one. The rows are
/// the plates of the sell list (name, icon, count).
/// </summary>
public class PlateParent : ScrollList
{
	/// <summary>
	/// None until onAwake, then Loading while the assets load, then Update while the base scrolling
	/// runs.
	/// </summary>
	enum State
	{
		None,
		Loading,
		Update
	}

	private const string plateName = "common/Prefabs/UrumonoPlate";
	private const string iconMatName = "common/Images/food/Materials/stufficon";

	private UrumonoPlateComponent[] plateComponent;
	private ResourceLoader<GameObject>[] plateLoader;
	private ResourceLoader<Material> iconMatLoader;

	private List<CUrumono> itemList;
	private SystemScene systemScene;
	private State state = State.None;
	private bool isLoaded = false;

	protected override void onAwake()
	{
		isLoaded = false;
		// Requires an object named SystemScene; addItem reads its map and item lists.
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

		// These must be set before base.onAwake, which copies plateTopY into startPos.
		platesNumMax		= 7;
		platesDispNum		= 6;
		plateHeight			= 40.0f;
		plateTopY			= 130.0f;
		plateBottomY		= -48.0f;
		frameWindowHeight	= 218.0f;
		isYoko				= false;
		startPos			= plateTopY;
		base.onAwake();

		addItem();
		itemNum = itemList.Count;

		// 項目が少なくてもプレートは全部作り、余りは非表示にする
		platesNum = platesNumMax;
		// The slots stay null until setup, so the base's isPlatesReady is false and no adjustCell
		// runs before then.
		plates = new GameObject[platesNum];
		plateComponent = new UrumonoPlateComponent[platesNum];
		plateLoader = new ResourceLoader<GameObject>[platesNum];
		for(int i = 0; i < platesNum; i++) {
			plateLoader[i] = new ResourceLoader<GameObject>();
			plateLoader[i].StartLoading(this, plateName);
		}
		iconMatLoader = new ResourceLoader<Material>();
		iconMatLoader.StartLoading(this, iconMatName);
		state = State.Loading;
	}

	protected override void onUpdate()
	{
		switch(state) {
		case State.Loading:
			for(int i = 0; i < platesNum; i++) {
				if(!plateLoader[i].IsDone) return;
			}
			if(!iconMatLoader.IsDone) return;
			setup();
			state = State.Update;
			break;
		case State.Update:
			base.onUpdate();
			break;
		}
	}

	protected override bool adjustCell(int i_startId, float i_startPos, float move)
	{
		startPos = i_startPos;
		Vector3 v = new Vector3(0.0f, 0.0f, 0.0f);
		for(int i = 0; i < platesNum; i++) {
			plates[i].transform.parent = transform;
			v = plates[i].transform.localPosition;
			v.y = i_startPos;
			plates[i].transform.localPosition = v;
			// Translate works in the plate's own axes; with no scale or rotation, startPos 130 and
			// height 40 put plate 2 at 50.
			plates[i].transform.Translate(0.0f, -i * plateHeight, 0.0f);

			// 縞は項目の番号に合わせる
			plateComponent[i].setPlateBg((i + i_startId) % 2 == 0);

			// Unused plates are inactive and only get their stripe. The base keeps startId at or
			// below itemNum minus platesNum, so i + i_startId stays inside itemList.
			if(i >= itemNum) continue;
			CUrumono item = itemList[i + i_startId];
			plateComponent[i].setPlateName(item.name);
			plateComponent[i].StartLoadingIconMat(item.id, iconMatLoader.Resource);
			plateComponent[i].setItemNum(item.num);
		}
		return true;
	}

	public bool IsLoaded()
	{
		return isLoaded;
	}

	public void FadeOut()
	{
		for(int i = 0; i < platesNum; i++) {
			// Skips plates that are not yet instantiated and the hidden ones.
			if(plateComponent[i] == null) continue;
			if(i >= itemNum) continue;
			plateComponent[i].FadeOut();
		}
		if(isDispScrollBar && scrollBarMoverComponent != null) {
			scrollBarMoverComponent.FadeOut();
			scrollBarBgComponent.FadeOut();
		}
	}

	public void DestroySafety()
	{
		for(int i = 0; i < platesNum; i++) {
			if(plateLoader[i] == null) continue;
			plateLoader[i].UnLoadAsset();
			if(plateComponent[i] != null) {
				plateComponent[i].DestroySafety();
			}
		}
	}

	// 今のもぐもぐが持ち帰ったもの (UserData.Kikanが所持品に足すのと同じもの)
	private void addItem()
	{
		itemList = new List<CUrumono>();
		Mogu m = AppHelper.GetUserData().GetCurrentMogu();
		// get1 to get4 pair by index with GetHakenItemNum; counts of zero or less are skipped, so
		// the counts {2, 0, 1, 0} give two rows.
		MapData md = systemScene.MapDataListProp.getData(m.HakensakiId);
		if(md != null) {
			string[] itemIds = { md.get1, md.get2, md.get3, md.get4 };
			for(int i = 0; i < itemIds.Length && i < m.GetHakenItemNum.Length; i++) {
				if(m.GetHakenItemNum[i] <= 0) continue;
				addItem(itemIds[i], m.GetHakenItemNum[i]);
			}
		}
		if(m.GetZokuseiItem >= 0) {
			// The 0-based attribute item plus 1, padded to three digits: 4 gives at_stuff_005.
			addItem(string.Format("at_stuff_{0:000}", m.GetZokuseiItem + 1), 1);
		}
	}

	private void addItem(string id, int num)
	{
		ItemData item = systemScene.ItemDataListProp.getData(id);
		// Ids missing from the item data are dropped, so itemNum can be lower than the number of
		// things brought back.
		if(item == null) return;
		CUrumono cu = new CUrumono();
		cu.id = item.ItemId;
		cu.name = item.ItemNameJa;
		cu.num = num;
		itemList.Add(cu);
	}

	private void setup()
	{
		// スクロールバーは画面にある時だけ使う
		scrollBar = GameObject.Find("BarMover");
		scrollBarBg = GameObject.Find("BarBG");
		if(scrollBar != null && scrollBarBg != null) {
			scrollBarMoverComponent = scrollBar.GetComponent<ScrollBarMoverComponent>();
			scrollBarBgComponent = scrollBarBg.GetComponent<ScrollBarBgComponent>();
			// The range is set only when both bar objects exist; otherwise scrolling works without
			// a bar.
			scrollBarMoverComponent.ScrollBarRange = 205.0f;
		}

		for(int i = 0; i < platesNum; i++) {
			// Each plate is made from its own loader's prefab.
			plates[i] = Instantiate(plateLoader[i].Resource) as GameObject;
			plateComponent[i] = plates[i].GetComponent<UrumonoPlateComponent>();
			if(i < itemNum) {
				plates[i].SetActiveRecursively(true);
				plateComponent[i].setVisible(true);
			} else {
				plates[i].SetActiveRecursively(false);
			}
		}

		// init lays out the plates and the scroll bar; isLoaded is set only after it.
		init();
		isLoaded = true;
	}
}
