/*
 * Screen listing memory entries that slides in from the right over a synced object and slides back
 * out. onInit parks the panel at x=320, wires the back button and the list's parent link, hides
 * the gathered objects and starts the material load. The first update builds the list data;
 * SlidingIn then waits for the material before moving, Playing handles input, and SlidingOut
 * returns the panel to x=320 and calls OnExit. CrawlObjects and SetActiveToCrawledObjects let the
 * list hide this screen while a story plays and show it again afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LocalExt;

public class ZukanOmoideRootComponent : LocalMono2 {
	public class ZukanOmoideCellDataEntry {
		public MemoryData MDEntry;
		public MemorySaveData MSDEntry;
	}
	private enum LocalState {
		None,
		LoadingData,
		SlidingIn,
		Playing,
		SlidingOut,
		Done,
	}
	public ZukanOmoideListRootComponent ListEntry;
	public ZukanMogumonSwitchButtonComponent ModoruButton;
	private ZukanActiveCrawler crawler;
	private bool isMaterialLoaded = false;
	private GameObject syncObject;
	private LocalState state;

	public Action OnExit = delegate {};
	private float animeFrames = 5.0f;
	
	private List<ZukanOmoideCellDataEntry> cellData;
	
	/// <summary>
	/// Empties the crawler, then scans this object's hierarchy. The list calls this just before
	/// hiding the objects.
	/// </summary>
	public void CrawlObjects() {
		crawler.Clear();
		crawler.ScanFull(gameObject);
	}

	public void SetActiveToCrawledObjects(bool b) {
		crawler.SetActive(b);
	}
	
	public void SetSyncObject(GameObject go) {
		syncObject = go;
	}
	
	private void loadUserData() {
		// リストのデータ作る
		cellData = new List<ZukanOmoideCellDataEntry>();
		SystemScene sceneRoot = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		// Checks each memory slot. Only New or Open entries are listed, and the same index i
		// selects both the save state and the memory data, so the list follows memory index order.
		for (int i=0; i<UserData.memoryNumMax; i++) {
			var msdEnt = AppHelper.GetUserData().MemorySaveDataList[i];
			var state = msdEnt.State;
			if (state == MemorySaveData.MemoryState.New || state == MemorySaveData.MemoryState.Open) {
				var ent = new ZukanOmoideCellDataEntry();
				ent.MDEntry = sceneRoot.MemoryDataListProp.getData(i);
				ent.MSDEntry = msdEnt;
				cellData.Add(ent);
			}
		}
		ListEntry.SetListData(cellData);
	}
	
	
	protected override void onInit() {
		base.onInit();
		crawler = new ZukanActiveCrawler();
		transform.SetLocalPosX(320);
		if (ModoruButton != null) {
			ModoruButton.ButtonSubmitCallback = () => {
				state = LocalState.SlidingOut;
			};
		}
		if (ListEntry != null) {
			ListEntry.SetParentRoot(this);
		}
		var objects = new UnityObjectStore();
		objects.GatherGameObjects(this,new string[]{
			"ZukanOmoideBG",
			"ZukanOmoideModoru",
		});
		objects.GatherAllGameObjects(this,new string[]{
			"ZukanOmoideListCellBG",
		});
		objects.SetActive(false);
		isMaterialLoaded = false;
		var ldData = new ZukanLanguageResourceLoader (
			this,
			"ja/Images/zukan/Materials/ZukanOmoide",
			"en/Images/zukan/Materials/ZukanOmoide");
		ldData.StartLoading(mat => {
			objects.Apply(go => {
				go.ChangeAllMaterials(mat);
			});
			objects.SetActive(true);
			isMaterialLoaded = true;
		});
		
		// The data is built on the first update whether or not the material is ready; SlidingIn
		// does the waiting.
		state = LocalState.LoadingData;
	}
	protected override void onUpdatePlaying() {
		base.onUpdatePlaying();
		switch(state) {
		case LocalState.LoadingData:
			loadUserData();
			state = LocalState.SlidingIn;
			break;
		// Each frame moves the panel 64 units left: 320, 256, 192, 128, 64, 0. At 0 it snaps and
		// hides the sync object.
		case LocalState.SlidingIn:
			// マテリアルロードのチェック
			if (!isMaterialLoaded) break;
			transform.Translate(-320/animeFrames,0,0);
			syncObject.transform.Translate(-320/animeFrames,0,0);
			
			if (transform.localPosition.x <= 0) {
				syncObject.SetActiveRecursively(false);
				transform.SetLocalPosX(0);
				state = LocalState.Playing;
			}
			break;
		// Shows the sync object again and moves it right with the panel until x>=320.
		case LocalState.SlidingOut:
			syncObject.SetActiveRecursively(true);
			transform.Translate(320/animeFrames,0,0);
			syncObject.transform.Translate(320/animeFrames,0,0);
			
			if (transform.localPosition.x >= 320) {
				transform.SetLocalPosX(320);
				OnExit.Invoke();
				state = LocalState.Done;
				// Refreshes the menu's memory mark once the screen has fully left.
				ZukanMenuRootComponent.ZukanMenuRootComp.CheckOmoideKoushinMark();
			}
			break;
		case LocalState.Playing:
			MouseProcess("ZukanOmoideRootComponentProc");
			ModoruButton.OnEscapeKeyProc();
			break;
		}
	}
}
