/*
 * Drives a screen that slides in horizontally together with a synced object, shows a list of
 * opened mogumon entries, and slides back out to the menu. onInit wires the back button, the
 * shinka button and list clicks, hides the gathered objects and starts a language-specific
 * material load. onUpdatePlaying then runs a state machine through Start, SlidingIn, Playing,
 * SlidingOut and Done. Start waits until the material callback sets isMaterialLoaded, then
 * loadData builds the list. Opening the graph or detail screen parks the state at None, so the
 * update loop does nothing, and that child's OnExit restores the saved state.
 */
using System;
using UnityEngine;
using LocalExt;
using System.Collections.Generic;

public class ZukanMogumonRootComponent : LocalMono2 {
	/// <summary>
	/// Cleared just before a detail screen is created from this list.
	/// </summary>
	public static bool IsPrevPartGraph = false;
	/// <summary>
	/// True starts the panel at x=320 and slides it left; false starts it at -320 and slides it
	/// right. It is read in onStart and again on every SlidingIn frame.
	/// </summary>
	public static bool IsSlideFromRight = true;
	/// <summary>
	/// Only the material-load callback sets this to true; the Start state waits on it.
	/// </summary>
	private bool isMaterialLoaded = false;
	private SystemScene systemScene;
	public ZukanMogumonListRootComponent ListRoot;
	private LocalState state;
	/// <summary>
	/// Moves in step with this panel during slide-in and is deactivated once the panel reaches x=0.
	/// SetSyncObject must have been called before SlidingIn runs.
	/// </summary>
	private GameObject syncObject;
	/// <summary>
	/// Called once, when slide-out reaches x=320. The empty default delegate lets Invoke run
	/// without a null check.
	/// </summary>
	public Action OnExit = delegate {};
	/// <summary>
	/// Frames for a full 320-unit slide: each frame moves 320/5 = 64 units, so a slide takes five
	/// frames.
	/// </summary>
	private float animeFrames = 5.0f;
	private ZukanMogumonSwitchButtonComponent modoruButton;
	/// <summary>
	/// Pairs a user's mogumon record with its evolution data. loadData builds these, and the list
	/// and the detail screen receive them.
	/// </summary>
	public class ZukanMogumonListEntry {
		public MoguZukanData UserZukanData;
		public ShinkaData ShikaData;
	}
	/// <summary>
	/// Done has no case in onUpdatePlaying. None is used to park the screen while a child screen is
	/// open.
	/// </summary>
	private enum LocalState {
		None,
		LoadingData,
		Start,
		SlidingIn,
		Playing,
		SlidingOut,
		Done,
	}
	
	public void SetSyncObject(GameObject go) {
		syncObject = go;
	}
	
	/// <summary>
	/// Places the panel fully off screen on the side chosen by IsSlideFromRight, so SlidingIn can
	/// move it to 0.
	/// </summary>
	protected override void onStart() {
		base.onStart();
		if (IsSlideFromRight) {
			transform.SetLocalPosX(320);
		} else {
			transform.SetLocalPosX(-320);
		}
	}
	
	protected override void onInit() {
		base.onInit();
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		modoruButton = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("ZukanMogumonModoru");
		// Hands the list's current scroll offset to the user data before leaving. loadData later
		// reads the offset from ScrollParam.MoguZukanOffset.
		modoruButton.ButtonSubmitCallback = () => {
			AppHelper.GetUserData().ScanMoguScrollParam(ListRoot.ZukanSliderProp.ListSliderOffset);
			state = LocalState.SlidingOut;
		};
		var shinkaButton = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("ZukanMogumonShinka");
		shinkaButton.ButtonSubmitCallback = () => {
			AppHelper.GetUserData().ScanMoguScrollParam(ListRoot.ZukanSliderProp.ListSliderOffset);
			ZukanMogumonGraphRootComponent.IsSlideFromRight = true;
			// Parking at None stops input handling while the graph loads and runs. The graph's
			// OnExit restores the captured state.
			var backupState = state;
			state = LocalState.None;
			// Destroys any earlier graph screen, so the static slot refers to one instance only.
			if (ZukanMenuRootComponent.MogumonGraphRoot != null) {
				destroySafety(ZukanMenuRootComponent.MogumonGraphRoot);
				ZukanMenuRootComponent.MogumonGraphRoot = null;
			}
			var rl = new ResourceLoader<UnityEngine.Object>();
			rl.StartLoading(this, "common/Prefabs/Zukan/ZukanMogumonGraphRoot", arg => {
				ZukanMenuRootComponent.MogumonGraphRoot = Instantiate(rl.Resource) as GameObject;
				ZukanMenuRootComponent.MogumonGraphRoot.transform.parent = SystemScene.InstantiateObjects.transform;
				var com = ZukanMenuRootComponent.MogumonGraphRoot.GetComponent<ZukanMogumonGraphRootComponent>();
				com.SetSyncObject(gameObject);
				ZukanMogumonGraphRootComponent.IsSlideFromRight = true;
				// Clears the static slot, schedules the graph's destruction and resumes this
				// screen from the state captured when the button was pressed.
				com.OnExit = () => {
					ZukanMenuRootComponent.MogumonGraphRoot = null;
					com.DestroyThisOnLastUpdate();
					state = backupState;
				};
			});
		};
		// obj is the clicked index into list. A null list or an out-of-range index is ignored
		// before any state changes.
		ListRoot.OnListClicked = (obj,list) => {
			if (list == null) return;
			if (obj < 0 || obj >= list.Count) return;
			AppHelper.GetUserData().ScanMoguScrollParam(ListRoot.ZukanSliderProp.ListSliderOffset);
			var backupState = state;
			state = LocalState.None;
			SystemScene.aamc.PlayButtonClick();
			var ent = list[obj];
			// Clears the new and updated flags on the shared record as soon as the entry is
			// opened, before the detail screen has loaded.
			ent.UserZukanData.IsNew = false;
			ent.UserZukanData.IsUpdate = false;
			// Destroys any earlier detail screen before the new one is loaded.
			if (ZukanMenuRootComponent.MogumonDetailRoot != null) {
				destroySafety(ZukanMenuRootComponent.MogumonDetailRoot);
				ZukanMenuRootComponent.MogumonDetailRoot = null;
			}
			var rl = new ResourceLoader<UnityEngine.Object>();
			rl.StartLoading(this, "common/Prefabs/Zukan/ZukanMogumonDetailRoot", arg => {
				IsPrevPartGraph = false;
				ZukanMenuRootComponent.MogumonDetailRoot = Instantiate(rl.Resource) as GameObject;
				ZukanMenuRootComponent.MogumonDetailRoot.transform.parent = SystemScene.InstantiateObjects.transform;
				var com = ZukanMenuRootComponent.MogumonDetailRoot.GetComponent<ZukanMogumonDetailRootComponent>();
				com.SetDetailData(ent);
				com.SetSyncParent(gameObject);
				// Clears the static slot, schedules the detail screen's destruction and resumes
				// this screen from the captured state.
				com.OnExit = () => {
					ZukanMenuRootComponent.MogumonDetailRoot = null;
					com.DestroyThisOnLastUpdate();
					state = backupState;
				};
			});
		};
		// Collects the background, both buttons and every list cell's background and badges. They
		// stay hidden until the language-specific material arrives, which is then applied to all
		// of them before they are shown.
		var objects = new UnityObjectStore();
		objects.GatherGameObjects(this,new string[]{
			"ZukanMogumonBG",
			"ZukanMogumonModoru",
			"ZukanMogumonShinka",
		});
		objects.GatherAllGameObjects(this,new string[]{
			"ZukanMogumonListCellBG",
			"ZukanMogumonListCellNew",
			"ZukanMogumonListCellUpdated",
		});
		objects.SetActive(false);
		isMaterialLoaded = false;
		var ldData = new ZukanLanguageResourceLoader (
			this,
			"ja/Images/zukan/Materials/ZukanMogumon",
			"en/Images/zukan/Materials/ZukanMogumon");
			// Runs once the material is loaded. Only this callback unlocks the Start state.
			ldData.StartLoading(mat => {
			objects.Apply(go => {
				go.ChangeAllMaterials(mat);
			});
			objects.SetActive(true);
			isMaterialLoaded = true;
		});
		
		// Begins at Start; LoadingData would only redirect to Start.
		state = LocalState.Start;
	}
	
	protected override void onUpdatePlaying() {
		base.onUpdatePlaying();
		switch(state) {
		case LocalState.LoadingData:
			state = LocalState.Start;
			break;
		case LocalState.Start:
			// マテリアルロードのチェック
			if (!isMaterialLoaded) break;
			
			// Builds the list only after the material is ready, and then starts the slide-in.
			loadData();
			
			state = LocalState.SlidingIn;
			break;
		// Trace from the right: x goes 320 → 256 → 192 → 128 → 64 → 0. On the fifth frame x<=0 is
		// true, so x is snapped to exactly 0 and the sync object is hidden.
		case LocalState.SlidingIn:
			if (IsSlideFromRight) {
				transform.Translate(-320/animeFrames,0,0);
				syncObject.transform.Translate(-320/animeFrames,0,0);
				if (transform.localPosition.x <= 0) {
					syncObject.SetActiveRecursively(false);
					transform.SetLocalPosX(0);
					state = LocalState.Playing;
				}
			} else {
				transform.Translate(320/animeFrames,0,0);
				syncObject.transform.Translate(320/animeFrames,0,0);
				if (transform.localPosition.x >= 0) {
					syncObject.SetActiveRecursively(false);
					transform.SetLocalPosX(0);
					state = LocalState.Playing;
				}
			}
			break;
		// Reactivates the menu root and moves it right together with this panel, 64 units per
		// frame. Reaching x>=320 fires OnExit, resets the menu, updates its mark and ends in Done,
		// after which updates do nothing.
		case LocalState.SlidingOut:
			ZukanMenuRootComponent.ZukanMenuRoot.SetActiveRecursively(true);
			transform.Translate(320/animeFrames,0,0);
			ZukanMenuRootComponent.ZukanMenuRoot.transform.Translate(320/animeFrames,0,0);
			if (transform.localPosition.x >= 320) {
				transform.SetLocalPosX(320);
				OnExit.Invoke();
				ZukanMenuRootComponent.ZukanMenuRootComp.ResetMenuState();
				ZukanMenuRootComponent.ZukanMenuRootComp.CheckKoushinMark();
				state = LocalState.Done;
			}
			break;
		// Routes mouse input under the "ZukanMogumonRoot" hook and lets the back key act as the
		// return button.
		case LocalState.Playing:
			MouseProcess("ZukanMogumonRoot");
			modoruButton.OnEscapeKeyProc();
			break;
		}
	}

	/// <summary>
	/// Walks each egg and each of its mogu in order. It skips entries that are not open and entries
	/// with no evolution data for the number from GetNo(i,j). It passes the result to the list and
	/// then restores the saved slider offset.
	/// </summary>
	private void loadData() {
		SystemScene sceneRoot = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		// モグモンのずかん用のデータ作る
		var list = AppHelper.GetUserData().MoguZukanDataList.egg;
		var sourceList = new List<ZukanMogumonListEntry>();
		for (int i=0; i<list.Length; i++) {
			EggZukanData egg = list[i];
			MoguZukanData[] mogu = egg.mogu;
			for (int j=0; j<mogu.Length; j++) {
				// もし未開示モグモンだったら次
				if (!mogu[j].IsMoguOpen()) continue;
				int no = MoguZukanData.GetNo(i,j);
				ZukanMogumonListEntry ent = new ZukanMogumonListEntry();
				ent.UserZukanData = mogu [j];
				ent.ShikaData = sceneRoot.ShinkaDataListProp.getData(no);
				// null参照チェック 無いことは無いと思うがつい
				if (ent.ShikaData == null) continue;
				sourceList.Add(ent);
			}
		}
		ListRoot.SetData(sourceList);
		// Set after SetData, so the offset applies to the freshly loaded list.
		ListRoot.ZukanSliderProp.ListSliderOffset = AppHelper.GetUserData().ScrollParam.MoguZukanOffset;
	}
	
}
