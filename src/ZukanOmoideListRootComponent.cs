/*
 * Scrolling list of memory entries that reuses a fixed array of cells as the slider moves, and
 * plays a memory's story when a row is clicked. SetListData fills the first cells and sizes the
 * slider and scroll bar. Each Playing frame turns the slider offset into a first visible index,
 * refills the cells when that index changes and repositions every cell. A click parks the state at
 * None, fades out, hides the parent's crawled objects and loads an event scene that steps through
 * the comma-separated story ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LocalExt;

public class ZukanOmoideListRootComponent : LocalMono2 {
	private enum LocalState {
		None,
		Playing,
	}
	private LocalState state;
	
	public ZukanScrollBarComponent ScrollBar;
	public ZukanOmoideListCellComponent[] Cells;
	private ZukanSlider slider;

	private List<ZukanOmoideRootComponent.ZukanOmoideCellDataEntry> cellData;
	/// <summary>
	/// Index of the top visible entry: the slider offset divided by the 44-unit row height.
	/// </summary>
	private int currentIndexOffset, prevIndexOffset;
	private ZukanOmoideRootComponent parentRoot;

	public void SetParentRoot(ZukanOmoideRootComponent root) {
		parentRoot = root;
	}

	public void SetListData(List<ZukanOmoideRootComponent.ZukanOmoideCellDataEntry> data) {
		cellData = data;
		slider.Init();
		currentIndexOffset = 0;
		prevIndexOffset = 0;
		for (int i=0; i<Cells.Length; i++) {
			// When there are fewer entries than cells, the remaining cells are blanked.
			if (cellData.Count <= i) {
				Cells[i].SetEmpty();
			} else {
				Cells[i].SetCellData(i,cellData[i]);
			}
		}
		// 368はリストが画面を超えてるかどうか確認するための高さ
		slider.SetMaxOffset(cellData.Count * 44f - 368f);
		if (slider.IsSliderMovable()) {
			// With 10 entries this gives 1.5*44 = 66 plus BGSize.
			ScrollBar.TotalAmount = (cellData.Count - 8.5f) * 44f + ScrollBar.BGSize;
			ScrollBar.MoverAmount = ScrollBar.BGSize;
			ScrollBar.gameObject.SetActiveRecursively(true);
		} else {
			ScrollBar.gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Entry i+offset goes to slot (i+offset)%Length, so each entry keeps a fixed slot and only
	/// rows scrolling in change. Example: with 10 cells and offset 3, entry 12 goes to slot 2.
	/// Slots past the end of the data keep their old content.
	/// </summary>
	private void refreshDataList() {
		for (int i=0; i<Cells.Length; i++) {
			var index = (i + currentIndexOffset) % Cells.Length;
			int ii = i + currentIndexOffset;
			if (cellData.Count <= ii) {
				continue;
			}
			Cells[index].SetCellData(ii,cellData[ii]);
		}
	}

	protected override void onInit() {
		base.onInit();
		state = LocalState.Playing;
		slider = new ZukanSlider();
		slider.Init();
		slider.Setup(this,"ZukanOmoideRootComponentProc");
		slider.ListSliderCellHeightUnit = 44f;
		// Ignores clicks while parked, before data exists, or outside the data range.
		slider.OnCellClickedCallback = (obj) => {
			if (state == LocalState.None) return;
			if (cellData == null) return;
			if (obj < 0 || obj >= cellData.Count) return;
			var backupState = state;
			Debug.Log("backupState => " + backupState);
			state = LocalState.None;
			SystemScene.aamc.PlayButtonClick();
			print("obj = " + obj);
			print(cellData[obj].MDEntry.Story);
			// Marks the memory as read, so the refresh after the story hides its new icon.
			cellData[obj].MSDEntry.State = MemorySaveData.MemoryState.Open;
			// The first id is used when the event scene loads. OnContinue hands out the following
			// ids.
			var stories = cellData[obj].MDEntry.Story.Split(new char[]{','});
			int storyPage = 0;
			var story = new ResourceLoader<UnityEngine.Object>();
			// Hides this screen's objects and loads the event scene inside the fade-out.
			SystemScene.fpp.PrepareFadeOutState(() => {
				if (parentRoot != null) {
					parentRoot.CrawlObjects();
					parentRoot.SetActiveToCrawledObjects(false);
				}
				story.StartLoading(this, "common/Prefabs/Scenes/EventSceneRoot", arg => {
					AppHelper.GetUserData().SetStoryId(stories[storyPage]);
					GameObject storyRoot = Instantiate(story.Resource) as GameObject;
					storyRoot.transform.parent = SystemScene.InstantiateObjects.transform;
					EventScene root = storyRoot.GetComponent<EventScene>();
					root.IsChangeScene = false;
					// Destroys the scene, refreshes the rows and shows the hidden objects again.
					// The state is restored only after the fade-in.
					Action exitSequence = () => {
						Debug.Log("exitSequence()");
						root.DestroyThisOnLastUpdate();
						refreshDataList();
						parentRoot.SetActiveToCrawledObjects(true);
						SystemScene.fpp.PrepareFadeInState(() => {
							Debug.Log("state = backupState("+backupState+")");
							state = backupState;
						});
						};
					// With one id the scene exits straight away. Example with three ids: the scene
					// loads id 0, the first continue returns id 1, and the second returns id 2 and
					// attaches exitSequence.
					if (stories.Length <= 1) {
						root.OnExit = exitSequence;
						root.OnContinue = null;
					} else {
						root.OnContinue = () => {
							storyPage++;
							string content = stories[storyPage];
							if (storyPage + 1 >= stories.Length) { // 最後のページだった場合
								root.OnExit = exitSequence;
								root.OnContinue = null;
							}
							return content;
						};
					}
				});
			});

		};
	}

	protected override void onUpdatePlaying() {
		base.onUpdatePlaying();
		switch(state) {
		case LocalState.Playing:
			slider.OnUpdate();
			// indexチェック
			prevIndexOffset = currentIndexOffset;
			// Example: offset 100 gives index 2.
			currentIndexOffset = (int)(slider.ListSliderOffset / 44f);
			if (prevIndexOffset != currentIndexOffset) {
				refreshDataList();
			}
			// cell位置調整
			for (int i=0; i<Cells.Length; i++) {
				var index = (i + currentIndexOffset) % Cells.Length;
				// Offset 100 leaves 100%44 = 12, so the top row sits at y=178 and each following
				// row is 44 lower.
				Cells[index].transform.SetLocalPosY(166 - i * 44 + slider.ListSliderOffset % 44f);
			}
			
			ScrollBar.MoverOffset = slider.ListSliderOffset;
			ScrollBar.SetDirtyFlag();
			break;
		}
	}

}
