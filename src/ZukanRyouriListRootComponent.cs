/*
 * Builds, sorts and shows the list of dishes the player has unlocked, slides it in and out, and
 * opens a detail page for a clicked dish. onAwake wires the buttons and starts the material load.
 * onStart fills a ZukanRyouriListForSort from user data, restores the saved sort key, order and
 * scroll offset, and hands the list to the slider. onUpdate runs the slide and input state
 * machine. Opening a detail page sets the state to None and restores it when the page exits.
 * ZukanRyouriListComparer orders entries by one parameter, rising or falling, with ties broken by
 * Id.
 */
using UnityEngine;
using System.Collections;
using System;
using LocalExt;
using System.Collections.Generic;
using System.Linq;

public class ZukanRyouriListRootComponent : LocalMono
{
    #region enums types ////////////////////////////
    /// <summary>
    /// Stepped by onUpdate. None is used while a detail page is open and Done after the slide out;
    /// neither has a case there.
    /// </summary>
    private enum LocalState
    {
		None,
        WaitLoading,
        SlidingIn,
        Playing,
        SlidingOut,
        Done,
    }

    #endregion //////////////////////////////////////

	#region variables ///////////////////////////////

    private LocalState state;
    /// <summary>
    /// 320 / 5 = 64 units per frame, so a slide takes five frames.
    /// </summary>
    private float animeFrames = 5f;
    private SystemScene systemScene;
	private ZukanRyouriListSliderComponent slider;
    private ZukanActiveCrawler crawler;
    private GameObject syncParent;
    private ZukanRyouriListForSort zt;
    private SimplePolygon2 category;
    private ZukanButtonComponent sortOrder;
    private SimplePolygon2 sortOrderPoly;
    private ZukanSwitchButtonComponent modoruButton;
    private bool isMaterialLoaded;
	
	#endregion //////////////////////////////////////

	#region publics /////////////////////////////////

    /// <summary>
    /// 画面を閉じた時に呼ばれるコールバック
    /// </summary>
	public Action OnExit = () => {};
	#endregion
	
	#region propagation /////////////////////////////

    /// <summary>
    /// The key passed to MouseProcess while the list is in the Playing state.
    /// </summary>
    private string mouseProcessMessage = "ZukanRyouriListRootMouse";
    protected override void onAwake()
    {
        base.onAwake();
        // onStart switches this to SlidingIn after loading the user data, so WaitLoading mostly
        // does not last past the first update.
        state = LocalState.WaitLoading;
        var lPos = transform.localPosition;
        lPos.x = 320f;
        transform.localPosition = lPos;
        var objects = new UnityObjectStore();

        objects.GatherGameObjects(this, "ZukanRyouriListBG");
        objects.GatherGameObjects(this, "ZukanRyouriListCategory");
        objects.GatherGameObjects(this, "ZukanRyouriListModoru");
        objects.GatherGameObjects(this, "ZukanRyouriListSort");
        objects.GatherGameObjects(this, "ZukanRyouriListSortBG");
        objects.GatherGameObjects(this, "ZukanRyouriListSortOrder");
        objects.GatherAllGameObjects(this, "ZukanRyouriListCellBG");
        objects.SetActive(false);
		isMaterialLoaded = false;
		var loader = new ZukanLanguageResourceLoader(this,
													 "ja/Images/zukan/Materials/ZukanRyouri",
													 "en/Images/zukan/Materials/ZukanRyouri");
		loader.StartLoading(mat =>
		{
			objects.Apply(go =>
			{
				go.ChangeAllMaterials(mat);
			});
			objects.SetActive(true);
			isMaterialLoaded = true;
		});
        category = this.GetComponentFromChildren<SimplePolygon2>("ZukanRyouriListCategory");
        sortOrder = this.GetComponentFromChildren<ZukanButtonComponent>("ZukanRyouriListSortOrder");
        sortOrderPoly = this.GetComponentFromChildren<SimplePolygon2>("ZukanRyouriListSortOrder");
        // Shows the pressed image for the current order: Desc (1) moves to left 264 and Asc (2) to
        // 328, each 32 more than the released image.
        sortOrder.OnMouseDown = () =>
        {
            sortOrderPoly.TextureSourceLeft = ((int)zt.comper.OrderBy - 1) * 64 + 264;
            sortOrderPoly.DirtyFlag = true;
        };
        // The order is flipped before resorting and before choosing the image. For example, Desc
        // becomes Asc, so left = (2 - 1) * 64 + 232 = 296.
        sortOrder.OnMouseUp = () =>
        {
            zt.comper.SwitchOrder();
            zt.Sort();
            sortOrderPoly.TextureSourceLeft = ((int)zt.comper.OrderBy - 1) * 64 + 232;
            sortOrderPoly.DirtyFlag = true;
            slider.SetData(zt);
        };
        // Dragging off the button while pressed restores the released image without changing the
        // order.
        sortOrder.OnMousePushingLeave = () =>
        {
            sortOrderPoly.TextureSourceLeft = ((int)zt.comper.OrderBy - 1) * 64 + 232;
            sortOrderPoly.DirtyFlag = true;
        };
        modoruButton = this.GetComponentFromChildren<ZukanSwitchButtonComponent>("ZukanRyouriListModoru");
        // Saves the slider offset, key and order before sliding out, so loadUserData can restore
        // them next time.
        modoruButton.ButtonSubmitCallback = (() =>
        {
            AppHelper.GetUserData().ScanRyouriScrollParam(slider.ListSliderOffset, zt.comper.OrderKey, zt.comper.OrderBy);
            state = LocalState.SlidingOut;
        });
        var sort = this.GetComponentFromChildren<ZukanSwitchButtonComponent>("ZukanRyouriListSort");
        // Moves to the next key and resorts. For example, Ofukuro becomes Hosonaga, so the
        // category image top becomes (2 - 1) * 24 = 24.
        sort.ButtonSubmitCallback = () =>
        {
            zt.comper.NextKey();
            zt.Sort();
            category.TextureSourceTop = ((int)zt.comper.OrderKey - 1) * 24;
            category.DirtyFlag = true;
            slider.SetData(zt);
        };
		crawler = new ZukanActiveCrawler();
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		slider = this.GetComponentFromChildren<ZukanRyouriListSliderComponent>("ZukanRyouriListEntries");
		// Saves the scroll parameters, then sets the state to None so this list stops handling
		// input while the detail prefab loads and is shown.
		slider.OnListClicked = (obj) =>
		{
			AppHelper.GetUserData().ScanRyouriScrollParam(slider.ListSliderOffset, zt.comper.OrderKey, zt.comper.OrderBy);
			var backupState = state;
			state = LocalState.None;

			SystemScene.aamc.PlayButtonClick();

            // ご飯詳細表示画面を表示
            ResourceLoader<UnityEngine.Object> detail = new ResourceLoader<UnityEngine.Object>();
            detail.StartLoading(this, "common/Prefabs/Zukan/ZukanRyouriListDetailRoot", (arg) =>
            {
                GameObject tmp = Instantiate(detail.Resource) as GameObject;
                tmp.transform.parent = SystemScene.InstantiateObjects.transform;
                var com = tmp.GetComponent<ZukanRyouriListDetailComponent>();
                // The detail page moves this list by the same amount it slides.
                com.SetSyncParent(this.gameObject);
                com.SetDetailData(obj);
                // ご飯詳細表示画面の終了処理（何かすれば）
                com.OnExit = () =>
                {
                    // Refreshes the slider, returns to the state saved before the click, and
                    // destroys the detail page.
                    slider.ForceUpdateForNewFlag = true;
					slider.SetDirtyFlag();
                    state = backupState;
                    com.DestroyThisOnLastUpdate();
                };
            });
		};

	}

	/// <summary>
	/// Runs after onAwake has found category, sortOrderPoly and slider, which loadUserData uses.
	/// </summary>
	protected override void onStart()
	{
		base.onStart();
        loadUserData();
        state = LocalState.SlidingIn;
    }

    protected override void onUpdate()
    {
        base.onUpdate();
        switch (state)
        {
            case LocalState.WaitLoading:
                state = LocalState.SlidingIn;
                break;
            case LocalState.SlidingIn:
				if (isMaterialLoaded == false)
					break;
                // syncParent is used here, so SetSyncObject must have been called before the first
                // SlidingIn frame.
                crawler.Clear();
                crawler.Scan(syncParent.gameObject);
                transform.Translate(-(320f / animeFrames), 0f, 0f);
                syncParent.transform.Translate(-(320f / animeFrames), 0f, 0f);
                // From x = 320, five steps of 64 reach 0. The position is then snapped to exactly
                // 0.
                if (transform.localPosition.x <= 0)
                {
                    crawler.SetActive(false);
                    this.transform.SetLocalPosX(0f);
                    state = LocalState.Playing;
                }
                break;
            case LocalState.Playing:
                MouseProcess(mouseProcessMessage);
                modoruButton.OnEscapeKeyProc();
                break;
            case LocalState.SlidingOut:
                // The crawler is turned back on before moving, unlike the detail page, and cleared
                // but not scanned again.
                crawler.SetActive(true);
                crawler.Clear();
                transform.Translate(320f / animeFrames, 0f, 0f);
                syncParent.transform.Translate(320f / animeFrames, 0f, 0f);
                if (transform.localPosition.x >= 320f)
                {
                    this.transform.SetLocalPosX(320f);
                    OnExit.Invoke();
                    state = LocalState.Done;
                    // After OnExit, the menu root checks its marker for this list.
                    ZukanMenuRootComponent.ZukanMenuRootComp.CheckRyouriKoushinMark();
                }
                break;
        }
	}
    
    #endregion
    
    /// <summary>
    /// Only New and Open entries are listed. Any other state leaves the dish out.
    /// </summary>
    private static bool isNewOrOpen(RyouriZukanData.RyouriZukanState s)
    {
        return s == RyouriZukanData.RyouriZukanState.New || s == RyouriZukanData.RyouriZukanState.Open;
    }

    /// <summary>
    /// Adds the unlocked entries from the normal, recipe and four season lists. It then applies the
    /// sort settings and restores the scroll offset.
    /// </summary>
    private void loadUserData()
    {
        var ud = AppHelper.GetUserData();
        zt = new ZukanRyouriListForSort();
        for (int i = 0; i < ud.RyouriZukanDataListNormal.Length; i++)
        {
            var e = ud.RyouriZukanDataListNormal[i];
            if (isNewOrOpen(e.State))
            	zt.AddEntry(i, systemScene.RyouriDataListProp.getData(i), e);
        }
        for (int i = 0; i < ud.RyouriZukanDataListRecipe.Length; i++)
        {
            // Recipe data is looked up with 50000 + i, so index 0 reads entry 50000. Normal data
            // uses i directly.
            var e = ud.RyouriZukanDataListRecipe[i];
            if (isNewOrOpen(e.State))
                zt.AddEntry(i, systemScene.RecipeRyouriDataListProp.getData(50000 + i), e);
        }
        for (int i = 0; i < ud.RyouriZukanDataListSeason1.Length; i++)
        {
            var e = ud.RyouriZukanDataListSeason1[i];
            if (isNewOrOpen(e.State))
                zt.AddEntry(i, systemScene.SeasonRyouriDataListProp.GetSeasonRyouriData(RyouriDataList.Season.S1, i), e);
        }
        for (int i = 0; i < ud.RyouriZukanDataListSeason2.Length; i++)
        {
            var e = ud.RyouriZukanDataListSeason2[i];
            if (isNewOrOpen(e.State))
                zt.AddEntry(i, systemScene.SeasonRyouriDataListProp.GetSeasonRyouriData(RyouriDataList.Season.S2, i), e);
        }
        for (int i = 0; i < ud.RyouriZukanDataListSeason3.Length; i++)
        {
            var e = ud.RyouriZukanDataListSeason3[i];
            if (isNewOrOpen(e.State))
                zt.AddEntry(i, systemScene.SeasonRyouriDataListProp.GetSeasonRyouriData(RyouriDataList.Season.S3, i), e);
        }
        for (int i = 0; i < ud.RyouriZukanDataListSeason4.Length; i++)
        {
            var e = ud.RyouriZukanDataListSeason4[i];
            if (isNewOrOpen(e.State))
                zt.AddEntry(i, systemScene.SeasonRyouriDataListProp.GetSeasonRyouriData(RyouriDataList.Season.S4, i), e);
        }
        // These are the defaults: Ofukuro, largest first. A saved key or order that is not None
        // replaces them.
        zt.comper.OrderBy = ZukanRyouriListEntry.ZukanOrderBy.Desc;
        zt.comper.OrderKey = ZukanRyouriListEntry.ZukanOrderKey.Ofukuro;
        var ok = AppHelper.GetUserData().ScrollParam.RyouriZukanOrderKey;
        if (ok != ZukanRyouriListEntry.ZukanOrderKey.None)
        {
            zt.comper.OrderKey = ok;
        }
        var od = AppHelper.GetUserData().ScrollParam.RyouriZukanOrderBy;
        if (od != ZukanRyouriListEntry.ZukanOrderBy.None)
        {
            zt.comper.OrderBy = od;
        }
        zt.Sort();

        // Both enums start with None, so the value minus 1 is a 0-based index. For example, Rich
        // (6) gives top (6 - 1) * 24 = 120.
        category.TextureSourceTop = ((int)zt.comper.OrderKey - 1) * 24;
        category.DirtyFlag = true;
        sortOrderPoly.TextureSourceLeft = ((int)zt.comper.OrderBy - 1) * 64 + 232;
        sortOrderPoly.DirtyFlag = true;
        slider.SetData(zt);
        // The offset is set after SetData, so it applies to the list that was just loaded.
        slider.ListSliderOffset = AppHelper.GetUserData().ScrollParam.RyouriZukanOffset;
            
    }

    public void SetSyncObject(GameObject go)
    {
        syncParent = go;
    }
}

/// <summary>
/// Holds the list entries together with the comparer whose key and order the buttons change.
/// </summary>
public class ZukanRyouriListForSort
{
    public List<ZukanRyouriListEntry> data;
    public ZukanRyouriListComparer comper;

    public ZukanRyouriListForSort()
    {
        data = new List<ZukanRyouriListEntry>();
        comper = new ZukanRyouriListComparer();
    }

    public void AddEntry(int id, RyouriData rd, RyouriZukanData rzd)
    {
        // Entries without RyouriData are skipped. The id argument is not stored.
        if (rd == null) return;
        var b = new ZukanRyouriListEntry();
        b.data = rd;
        b.rzData = rzd;
        data.Add(b);
    }

    public void Sort()
    {
        // Ties on the chosen value are broken by Id in Compare, so the result does not depend on
        // the input order.
        data.Sort(comper);
    }
}

public class ZukanRyouriListEntry
{
    public RyouriData data;
    public RyouriZukanData rzData;

    public enum ZukanOrderBy { None, Desc, Asc };
    public enum ZukanOrderKey { None, Ofukuro, Hosonaga, Stamina, Sweet, Spicy, Rich };
}

public class ZukanRyouriListComparer : IComparer<ZukanRyouriListEntry>
{
    public ZukanRyouriListEntry.ZukanOrderKey OrderKey;
    public ZukanRyouriListEntry.ZukanOrderBy OrderBy;

    public ZukanRyouriListComparer()
    {
    }
    
    /// <summary>
    /// Cycles Ofukuro, Hosonaga, Stamina, Sweet, Spicy, Rich and back to Ofukuro. None has no case
    /// and stays None.
    /// </summary>
    public void NextKey()
    {
        switch (OrderKey)
        {
            case ZukanRyouriListEntry.ZukanOrderKey.Ofukuro:
                OrderKey = ZukanRyouriListEntry.ZukanOrderKey.Hosonaga;
                break;
            case ZukanRyouriListEntry.ZukanOrderKey.Hosonaga:
                OrderKey = ZukanRyouriListEntry.ZukanOrderKey.Stamina;
                break;
            case ZukanRyouriListEntry.ZukanOrderKey.Stamina:
                OrderKey = ZukanRyouriListEntry.ZukanOrderKey.Sweet;
                break;
            case ZukanRyouriListEntry.ZukanOrderKey.Sweet:
                OrderKey = ZukanRyouriListEntry.ZukanOrderKey.Spicy;
                break;
            case ZukanRyouriListEntry.ZukanOrderKey.Spicy:
                OrderKey = ZukanRyouriListEntry.ZukanOrderKey.Rich;
                break;
            case ZukanRyouriListEntry.ZukanOrderKey.Rich:
                OrderKey = ZukanRyouriListEntry.ZukanOrderKey.Ofukuro;
                break;
        }
    }
    /// <summary>
    /// Swaps Asc and Desc. None stays None.
    /// </summary>
    public void SwitchOrder()
    {
        switch (OrderBy)
        {
            case ZukanRyouriListEntry.ZukanOrderBy.Asc:
                OrderBy = ZukanRyouriListEntry.ZukanOrderBy.Desc;
                break;
            case ZukanRyouriListEntry.ZukanOrderBy.Desc:
                OrderBy = ZukanRyouriListEntry.ZukanOrderBy.Asc;
                break;
        }
    }

    /// <summary>
    /// Maps Normal to 1, Recipe to 2, Season to 3 and any other type to 4.
    /// </summary>
    private int getRyouriCategorySortOrder(AppHelper.RyouriType type)
    {
        int ans = 0;
        switch (type)
        {
            case AppHelper.RyouriType.Normal:
                ans = 1;
                break;
            case AppHelper.RyouriType.Recipe:
                ans = 2;
                break;
            case AppHelper.RyouriType.Season:
                ans = 3;
                break;
            default:
                ans = 4;
                break;
        }
        return ans;
    }

    /// <summary>
    /// Subtracts the chosen value and negates the result for Desc. For example, with Ohukuro 5 and
    /// 3 under Desc, ret = -(5 - 3) = -2, so the 5 comes first. With the key None the value
    /// difference is 0, so only Id decides.
    /// </summary>
    public int Compare(ZukanRyouriListEntry x, ZukanRyouriListEntry y)
    {
        int ret = 0;
        switch (OrderKey)
        {
            case ZukanRyouriListEntry.ZukanOrderKey.Ofukuro:
                ret = x.data.Ohukuro - y.data.Ohukuro;
                break;
            case ZukanRyouriListEntry.ZukanOrderKey.Hosonaga:
                ret = x.data.Hosonaga - y.data.Hosonaga;
                break;
            case ZukanRyouriListEntry.ZukanOrderKey.Spicy:
                ret = x.data.Spicy - y.data.Spicy;
                break;
            case ZukanRyouriListEntry.ZukanOrderKey.Sweet:
                ret = x.data.Sweet - y.data.Sweet;
                break;
            case ZukanRyouriListEntry.ZukanOrderKey.Stamina:
                ret = x.data.Stamina - y.data.Stamina;
                break;
            case ZukanRyouriListEntry.ZukanOrderKey.Rich:
                ret = x.data.Rich - y.data.Rich;
                break;
        }
        switch (OrderBy)
        {
            case ZukanRyouriListEntry.ZukanOrderBy.Asc:
                break;
            case ZukanRyouriListEntry.ZukanOrderBy.Desc:
                ret = -ret;
                break;
        }
        // The Id tie-break is always ascending, whether the order is Asc or Desc.
        if (ret == 0)
        {
            return x.data.Id.CompareTo(y.data.Id);
        }
        else
        {
            return ret;
        }
    }
}
