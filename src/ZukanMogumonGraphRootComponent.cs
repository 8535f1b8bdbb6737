/*
 * Shows a paged graph of mogumon grouped by egg. Two sheet objects leapfrog each other as a
 * horizontal slider moves in steps of 320 units. onInit wires the slider, the sheets, the buttons
 * and the localized material load, then sets the state to Loading. onUpdatePlaying then builds the
 * page data, slides the root in, runs input while Playing, and slides out before calling OnExit.
 * Tapping an open icon or pressing the modoru button loads a detail or list prefab on top; the
 * state is parked at None until that prefab's OnExit restores it. The nested
 * ZukanMogumonDisplayData keeps one page per egg id, and each page has four level lists.
 */
using System.Collections.Generic;
using LocalExt;
using UnityEngine;
using static UserInput;
using Debug = UnityEngine.Debug;

public class ZukanMogumonGraphRootComponent : LocalMono2
{
    /// <summary>
    /// States stepped by the switch in onUpdatePlaying. None and Done have no case there, so in
    /// those states the update does nothing; None is used to suspend this screen while a child
    /// prefab is shown.
    /// </summary>
    private enum LocalState
    {
        None,
        Loading,
        SlidingIn,
        Playing,
        SlidingOut,
        Done,
    }

    /// <summary>
    /// One input group shared by slider.Setup, MouseProcess and both arrow callbacks, so arrow
    /// presses and drags are handled together.
    /// </summary>
    private const string SLIDER_GROUP = "ZukanMogumonGraphRootMouseProcess";
    private const string BUTTON_MODORU = "ZukanMogumonGraphModoru";
    private const string BUTTON_REDRAW = "ZukanMogumonGraphList";

    /// <summary>
    /// Static, so every instance shares it. onStart uses it to pick the start X (+320 or -320), and
    /// SlidingIn uses it to pick the direction of travel.
    /// </summary>
    public static bool IsSlideFromRight = true;

    private bool isButtonChecked;

    /// <summary>
    /// Makes setSheetEggMaterial run only on the first onUpdatePlaying call.
    /// </summary>
    private bool setSheetMatDone;
    private LocalState state;
    /// <summary>
    /// Treated as exactly two sheets: redrawSlider places elements 0 and 1, and page p is always
    /// drawn on sheet p % 2.
    /// </summary>
    public GameObject[] SliderObjects;

    /// <summary>
    /// Parallel to SliderObjects and filled in onInit; onStart reads it, so onInit must already
    /// have run.
    /// </summary>
    ZukanMogumonGraphSheetComponent[] sliderComponent;
    //overall slide util
    private ZukanGraphSlider slider;
    /// <summary>
    /// Indices into the page order (pageIndexData), not egg ids. redrawSlider recomputes
    /// currentPage from the slider offset on every call.
    /// </summary>
    private int prevPage;
    private int currentPage;
    //zukan db
    private ZukanMogumonDisplayData zmdd;

    /// <summary>
    /// Called when SlidingOut reaches x = 320. The empty default lets it be invoked without a null
    /// check.
    /// </summary>
    public System.Action OnExit = delegate() { /* default callback */ };

    //for tweening, must sync with ZukanMogumonRootComponent
    private GameObject syncObject;
    /// <summary>
    /// Step size is 320 / 5 = 64 units per update, so a full slide takes five updates.
    /// </summary>
    private float animeFrames = 5.0f;


    private ZukanActiveCrawler tailPageCrawler = new ZukanActiveCrawler();

    /// <summary>
    /// Set by the language material callback; SlidingIn stays where it is until this is true.
    /// </summary>
    private bool isMaterialLoaded;

    /// <summary>
    /// Hidden in onInit when not on the zukan screen. While Playing on the zukan screen, their
    /// visibility follows the slider snap state and the page bounds.
    /// </summary>
    public SimplePolygon3 LeftArrow;
    public SimplePolygon3 RightArrow;

    private ZukanMogumonSwitchButtonComponent modoruButton;
    private ZukanMogumonSwitchButtonComponent listButton;

    /// <summary>
    /// The object that moves in step with this root during SlidingIn and is deactivated once the
    /// slide ends.
    /// </summary>
    public void SetSyncObject(GameObject go)
    {
        syncObject = go;
    }

    /// <summary>
    /// Adds every ShinkaData from the SystemScene list to zmdd, paired with the user's zukan
    /// entries. It drops pages with no open mogumon, then orders pages by ascending egg id. The
    /// slider's maximum offset is the last page index times -320; for example, three pages give
    /// index 2 and an offset of -640, while no pages give -1 and an offset of +320.
    /// </summary>
    private void setPlayerData()
    {
        UserData userData = AppHelper.GetUserData();
        // Needs a GameObject named SystemScene in the scene; otherwise the GetComponent call has
        // nothing to run on.
        SystemScene ss = GameObject.Find("SystemScene").GetComponent<SystemScene>();
        ShinkaDataList shinkaDataList = ss.ShinkaDataListProp;

        zmdd = new ZukanMogumonDisplayData();
        for (int i = 0; i < shinkaDataList.Data.Count; i++)
        {
            ShinkaData sd = shinkaDataList.Data[i];
            zmdd.PutData(sd, userData.MoguZukanDataList);
        }

        zmdd.RemoveEmptyPages();
        zmdd.sort();

        slider.sliderMaxOffset = (int)(zmdd.SearchMaxPage() * -320.0f);

        // Returns -1 when entryData is null or not found, which leaves the slider at its current
        // offset. A match also sets IsMarked on that cell.
        int currentPageOffset = zmdd.SearchPage(entryData);
        if (currentPageOffset >= 0)
        {
            slider.ListSliderOffset = -320.0f * currentPageOffset;
        }

        // Applies the new offset to the sheet positions and derives currentPage from it.
        redrawSlider();
    }

    /// <summary>
    /// The sheet for the current page gets that page, and the other sheet gets the next one. For
    /// example, page 3 goes to sheet 1 and page 4 goes to sheet 0. Past the last page
    /// GetDisplayData returns null, so the neighbour sheet receives null.
    /// </summary>
    private void setCurrentPageData()
    {
        int currentSheetIndex = currentPage % 2;
        int nextSheetIndex = 1 - currentSheetIndex;
        sliderComponent[currentSheetIndex].SetZukanData(zmdd.GetDisplayData(currentPage));
        sliderComponent[nextSheetIndex].SetZukanData(zmdd.GetDisplayData(currentPage + 1));

    }

    /// <summary>
    /// The mogumon whose page is shown first; null starts at the offset the slider already holds.
    /// </summary>
    ZukanMogumonRootComponent.ZukanMogumonListEntry entryData;
    public void SetTargetMogumon(ZukanMogumonRootComponent.ZukanMogumonListEntry ed)
    {
        entryData = ed;
    }


    /// <summary>
    /// Entering from the right starts at x = 320. Entering from the left starts at -320 with both
    /// sheets deactivated; setPageActive and the end of SlidingIn turn them back on.
    /// </summary>
    protected override void onStart()
    {
        base.onStart();
        if (IsSlideFromRight)
        {
            transform.SetLocalPosX(320);
        }
        else
        {
            for (int i = 0; i < SliderObjects.Length; i++)
            {
                sliderComponent[i].gameObject.SetActiveRecursively(false);
            }

            transform.SetLocalPosX(-320);
        }
        setButtonMode();
    }

    /// <summary>
    /// Only acts when entering from the left. It shows the current page's sheet and keeps the other
    /// sheet inactive, with IsActive false, until the left slide-in completes.
    /// </summary>
    private void setPageActive()
    {
        if (!IsSlideFromRight)
        {
            int currentSheetIndex = currentPage % 2;
            int nextSheetIndex = 1 - currentSheetIndex;
            sliderComponent[currentSheetIndex].gameObject.SetActiveRecursively(true);
            sliderComponent[nextSheetIndex].gameObject.SetActiveRecursively(false);
            sliderComponent[nextSheetIndex].IsActive = false;
        }
    }

    /// <summary>
    /// Resets the paging state, builds the slider and sheet components, and attaches all callbacks.
    /// It sets Loading last, so the next onUpdatePlaying builds the data.
    /// </summary>
    protected override void onInit()
    {
        base.onInit();

        state = LocalState.None;
        prevPage = -1;
        currentPage = 0;
        slider = new ZukanGraphSlider();

        //hide arrow when user is not in Zukan Gamen
        if (!ZukanMogumonDetailRootComponent.IsZukanGamen)
        {
            LeftArrow.Visible = false;
            RightArrow.Visible = false;
            LeftArrow.DirtyFlag = true;
            RightArrow.DirtyFlag = true;
        }

        slider.Setup(this, SLIDER_GROUP);


        //object sheet component
        sliderComponent = new ZukanMogumonGraphSheetComponent[SliderObjects.Length];
        for (int i = 0; i < SliderObjects.Length; i++)
        {
            sliderComponent[i] = SliderObjects[i].GetComponent<ZukanMogumonGraphSheetComponent>();
            sliderComponent[i].SetDirtyFlag();
        }

        //slide detector
        slider.OnClickedCallback = delegate (Vector2 DetectPoint)
        {
            // Ignores taps while the list sits between pages. The offset must be an exact multiple
            // of 320, so -640 is accepted and -650 is not.
            if (slider.ListSliderOffset % 320.0f != 0.0f)
            {
                return;
            }
            int currentSheetIndex = currentPage % 2;
            // A negative slot means no icon was hit. The slot is a display position, resolved
            // through GetMogumonData(int).
            int slotnum = sliderComponent[currentSheetIndex].JudgeHitIcon(DetectPoint);
            if (slotnum < 0)
            {
                return;
            }
            ZukanMogumonDisplayData.ZukanMoguDisplayEntry.ZukanMoguDisplayCell data =
                zmdd.GetDisplayData(currentPage).GetMogumonData(slotnum);
            // Locked mogumon cannot be opened.
            if (!data.zukanData.IsMoguOpen())
            {
                return;
            }

            if (!ZukanMogumonDetailRootComponent.IsZukanGamen)
            {
                return;
            }

            // Saves the state and sets it to None so this screen's update does nothing while the
            // detail is up; the detail's OnExit puts the saved state back.
            LocalState backupState = state;
            state = LocalState.None;


            //hide next sheet
            SystemScene.aamc.PlayButtonClick();
            int previousSheetIndex = 1 - currentSheetIndex;
            // Deactivates the sheet that is not showing the current page.
            sliderComponent[previousSheetIndex].gameObject.SetActiveRecursively(false);
            ZukanActiveCrawler crawler = new ZukanActiveCrawler();

            if (!ZukanMogumonDetailRootComponent.IsZukanGamen)
            {
                crawler.Clear();
                crawler.Scan(gameObject);
            }


            ZukanMogumonRootComponent.ZukanMogumonListEntry ent = new ZukanMogumonRootComponent.ZukanMogumonListEntry();
            ent.ShikaData = data.shinkaData;
            ent.UserZukanData = data.zukanData;
            // Destroys any detail root that is still around so only one exists at a time.
            if (ZukanMenuRootComponent.MogumonDetailRoot != null)
            {
                destroySafety(ZukanMenuRootComponent.MogumonDetailRoot);
                ZukanMenuRootComponent.MogumonDetailRoot = null;
            }

            // The prefab loads asynchronously. The callback instantiates it under
            // InstantiateObjects, hands it the captured entry, clears that entry's IsNew and
            // IsUpdate flags, and makes this object its sync parent.
            ResourceLoader<Object> detail = new ResourceLoader<Object>();
            detail.StartLoading(this, "common/Prefabs/Zukan/ZukanMogumonDetailRoot",
                delegate(Object arg)
                {
                    Debug.Log("\t\t\tAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA");
                    ZukanMogumonRootComponent.IsPrevPartGraph = true;
                    ZukanMenuRootComponent.MogumonDetailRoot = Instantiate(detail.Resource) as GameObject;
                    ZukanMenuRootComponent.MogumonDetailRoot.transform.parent = SystemScene.InstantiateObjects.transform;
                    ZukanMogumonDetailRootComponent com = ZukanMenuRootComponent.MogumonDetailRoot.GetComponent<ZukanMogumonDetailRootComponent>();
                    com.SetDetailData(ent);

                    ent.UserZukanData.IsNew = false;
                    ent.UserZukanData.IsUpdate = false;

                    com.SetSyncParent(gameObject);
                    
                    if (!ZukanMogumonDetailRootComponent.IsZukanGamen)
                    {
                        com.Crawler = crawler;
                    }

                    // Clears the shared reference, schedules the detail for destruction, and
                    // resumes this screen from the saved state.
                    com.OnExit = delegate()
                        {
                            ZukanMenuRootComponent.MogumonDetailRoot = null;
                            com.DestroyThisOnLastUpdate();
                            state = backupState;
                        };
                }
            );
        };

        //Close Button for zukan view mode
        modoruButton = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>(BUTTON_MODORU);
        // Only acts on the zukan screen. It hides the other sheet, replaces any existing list root
        // and parks the state at None. It then loads the list prefab, which gets this object as
        // its sync object and restores the saved state in its OnExit.
        modoruButton.ButtonSubmitCallback = delegate { if (!ZukanMogumonDetailRootComponent.IsZukanGamen) return;

        //hide next sheet
            int currentSheetIndex = currentPage % 2;
            int previousSheetIndex = 1 - currentSheetIndex;
            sliderComponent[previousSheetIndex].gameObject.SetActiveRecursively(false);
        
        
        if (ZukanMenuRootComponent.MogumonListRoot != null)
            {
                destroySafety(ZukanMenuRootComponent.MogumonListRoot);
                ZukanMenuRootComponent.MogumonListRoot = null;
            }

            LocalState backupState = state;
            state = LocalState.None;

            ResourceLoader<Object> list = new ResourceLoader<Object>();
            list.StartLoading(this, "common/Prefabs/Zukan/ZukanMogumonRoot", delegate(Object arg)
            {
                ZukanMenuRootComponent.MogumonListRoot = Instantiate(list.Resource) as GameObject;
                ZukanMenuRootComponent.MogumonListRoot.transform.parent = SystemScene.InstantiateObjects.transform;
                ZukanMogumonRootComponent root = ZukanMenuRootComponent.MogumonListRoot
                    .GetComponent<ZukanMogumonRootComponent>();

                root.SetSyncObject(gameObject);
                ZukanMogumonRootComponent.IsSlideFromRight = false;
                root.OnExit = delegate()
                {
                    ZukanMenuRootComponent.MogumonListRoot = null;
                    root.DestroyThisOnLastUpdate();
                    state = backupState;
                };
            }
            );
        };

        //Close Button for list mode
        listButton = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>(BUTTON_REDRAW);
        // Only acts outside the zukan screen, where it starts SlidingOut; that state ends by
        // calling OnExit.
        listButton.ButtonSubmitCallback = delegate
        {
            if (ZukanMogumonDetailRootComponent.IsZukanGamen)
            {
                return;
            }
            state = LocalState.SlidingOut;
        };

        //Objects to swap materials
        UnityObjectStore objects = new UnityObjectStore();
        objects.GatherGameObjects(this,
                                  new string[]
                                      {
                                          "ZukanMogumonGraphBG", BUTTON_REDRAW, BUTTON_MODORU,
                                          "ZukanMogumonGraphPageLeft", "ZukanMogumonGraphPageRight"
                                      });
        objects.GatherAllGameObjects(this,
                                  new string[]
                                      {
                                          "ZukanMogumonGraphThumBorder", "ZukanMogumonGraphThumNew"
                                      });

        //hide game objects for a while
        objects.SetActive(false);

        isMaterialLoaded = false;

        // The loader is given both the Japanese and the English material paths.
        ZukanLanguageResourceLoader loader = new ZukanLanguageResourceLoader(this,
                                                                             "ja/Images/zukan/Materials/ZukanMogumonGraph",
																			 "en/Images/zukan/Materials/ZukanMogumonGraph");
        loader.StartLoading(delegate(Material mat)
        {
            objects.Apply(delegate(GameObject go)
            {
                go.ChangeAllMaterials(mat);
            });
            objects.SetActive(true);
            isMaterialLoaded = true;
        });


        // Each arrow starts an automatic slide: the left arrow passes false and the right arrow
        // passes true.
        LeftArrow.AddOnMouseUpCallback(SLIDER_GROUP, delegate(string arg1, KeyState arg2)
        {
            Debug.Log("push LeftArrow");
            slider.StartAutoSlide(false);

            return true;
        });
        RightArrow.AddOnMouseUpCallback(SLIDER_GROUP, delegate(string arg1, KeyState arg2)
        {
            Debug.Log("push RightArrow");
            slider.StartAutoSlide(true);

            return true;
        });


        state = LocalState.Loading;
    }

    /// <summary>
    /// Only runs when external data is in use for the egg icon path. It hides the egg icon on both
    /// sheets, then loads the material asynchronously and assigns it to both sheets.
    /// </summary>
    void setSheetEggMaterial()
    {
        const string RESOURCE_EGG_PATH = "common/Images/egg/Materials/eggs_icon.png_mat.unity3d";
        if (ExternalDataLoader.GetIsUseExtData(RESOURCE_EGG_PATH))
        {
            for (int i = 0; i < SliderObjects.Length; i++)
            {
                sliderComponent[i].SetEggIconVisible(false);
            }
            SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Material>(SystemScene.ForCoroutineObj, RESOURCE_EGG_PATH,
                delegate(Material arg)
                {
                    for (int i = 0; i < SliderObjects.Length; i++)
                    {
                        sliderComponent[i].SetEggIconMaterial(arg);
                    }
                },string.Empty);
        }
    }


    protected override void onUpdatePlaying()
    {
        base.onUpdatePlaying();
        if (!setSheetMatDone)
        {
            setSheetEggMaterial();
            setSheetMatDone = true;
        }

        switch (state)
        {
            // Runs once: builds zmdd, fills both sheets, switches to SlidingIn, then applies
            // setPageActive for a left entry.
            case LocalState.Loading:
            {
                setPlayerData();
                setCurrentPageData();
                state = LocalState.SlidingIn;
                setPageActive();
                break;
            }
            case LocalState.SlidingIn:
            {
                if (!isMaterialLoaded)
                {
                    //wait for materials to load
                    break;
                }

                // Moves this root and the sync object left by 64 each step, so x = 320 reaches 0
                // after five steps. It then snaps x to exactly 0, hides the sync object and starts
                // Playing.
                if (IsSlideFromRight)
                {
                    transform.Translate(-320 / animeFrames, 0.0f, 0.0f);
                    if (syncObject != null)
                    {
                        syncObject.transform.Translate(-320 / animeFrames, 0.0f, 0.0f);
                    }


                    if (transform.localPosition.x <= 0)
                    {
                        if (syncObject != null)
                        {
                            syncObject.SetActiveRecursively(false);
                        }
                        transform.SetLocalPosX(0.0f);
                        state = LocalState.Playing;
                    }
                }
                else {
                    // Mirror of the right entry, moving from -320 up to 0. On arrival it also
                    // reactivates the sheet that setPageActive hid and refills both sheets.
                    transform.Translate(320 / animeFrames, 0.0f, 0.0f);
                    if (syncObject != null)
                    {
                        syncObject.transform.Translate(320 / animeFrames, 0.0f, 0.0f);
                    }


                    if (transform.localPosition.x >= 0)
                    {
                        if (syncObject != null)
                        {
                            syncObject.SetActiveRecursively(false);
                        }
                        transform.SetLocalPosX(0.0f);
                        state = LocalState.Playing;
                        int currentSheetIndex = currentPage % 2;
                        int nextSheetIndex = 1 - currentSheetIndex;
                        sliderComponent[nextSheetIndex].gameObject.SetActiveRecursively(true);
                        sliderComponent[nextSheetIndex].IsActive = true;
                        setCurrentPageData();
                    }

                }



                break;
            }
            case LocalState.SlidingOut:
            {

                // On the zukan screen the menu root is reactivated and moves with this root. Both
                // travel from 0 to 320 in five steps. At 320, x is clamped, the menu state is
                // reset, OnExit runs, and Done stops all further work.
                if (ZukanMogumonDetailRootComponent.IsZukanGamen)
                {
                    ZukanMenuRootComponent.ZukanMenuRoot.SetActiveRecursively(true);
                }
                transform.Translate(320 / animeFrames, 0.0f, 0.0f);
                if (ZukanMogumonDetailRootComponent.IsZukanGamen)
                {
                    ZukanMenuRootComponent.ZukanMenuRoot.transform.Translate(320 / animeFrames, 0.0f, 0.0f);
                }


                if (transform.localPosition.x >= 320)
                {

                    transform.SetLocalPosX(320);
                    if (ZukanMogumonDetailRootComponent.IsZukanGamen)
                    {
                        ZukanMenuRootComponent.ZukanMenuRootComp.ResetMenuState();
                    }

                    OnExit();
                    state = LocalState.Done;
                }
                break;
            }
            case LocalState.Playing:
            {
                // Input is processed first. Escape goes to whichever button the current mode
                // shows, and then the sheets are redrawn.
                MouseProcess(SLIDER_GROUP);
                //escape
                if (ZukanMogumonDetailRootComponent.IsZukanGamen)
                {
                    modoruButton.OnEscapeKeyProc();
                }
                else
                {
                    listButton.OnEscapeKeyProc();
                }
                redrawSlider();

                if (ZukanMogumonDetailRootComponent.IsZukanGamen)
                {
                    // Both arrows are hidden while the slider is moving. Once snapped, the left
                    // arrow is hidden on page 0 and the right arrow on the last page.
                    if (!slider.IsSnapped)
                    {
                        LeftArrow.Visible = false;
                        RightArrow.Visible = false;
                        RightArrow.DirtyFlag = true;
                        LeftArrow.DirtyFlag = true;
                    }
                    else
                    {
                        RightArrow.Visible = true;
                        LeftArrow.Visible = true;
                        if (currentPage == 0)
                        {
                            LeftArrow.Visible = false;
                        }
                        if (currentPage == zmdd.SearchMaxPage())
                        {
                            RightArrow.Visible = false;
                        }
                        RightArrow.DirtyFlag = true;
                        LeftArrow.DirtyFlag = true;
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Positions the two sheets within a 640-unit cycle. For an offset of -400: offset = 400, so
    /// pos_left = 640 - 400 = 240 and pos_right = 320 - 400 = -80. currentPage = 1, shown on sheet
    /// 1 at -80, with page 2 on sheet 0 at 240.
    /// </summary>
    private void redrawSlider()
    {
        slider.OnUpdate();
        float offset = -slider.ListSliderOffset % 640.0f;
        float pos_left = offset < 320 ? -offset : 640 - offset;
        float pos_right = 320 - offset;

        SliderObjects[0].transform.SetLocalPosX(pos_left);
        SliderObjects[1].transform.SetLocalPosX(pos_right);

        // Because prevPage is taken from the previous call, the sheets are refilled only when the
        // offset crosses a 320 boundary. The int cast truncates, so -319 still counts as page 0.
        prevPage = currentPage;
        currentPage = (int)(-slider.ListSliderOffset/320.0f);
        if (prevPage != currentPage)
        {
            setCurrentPageData();
        }
    }

    /// <summary>
    /// Shows exactly one of the list and modoru buttons for the current mode and sets the list
    /// button's texture top to 320 or 224. It returns early if either button is not found, so
    /// modoruButton must already be set by onInit.
    /// </summary>
    private void setButtonMode()
    {
        SimplePolygon3 returnButton = this.GetComponentFromChildren<SimplePolygon3>(BUTTON_REDRAW);
        if (returnButton == null)
        {
            return;
        }
        if (modoruButton == null)
        {
            return;
        }

        if (ZukanMogumonDetailRootComponent.IsZukanGamen)
        {
            returnButton.gameObject.SetActiveRecursively(false);
            modoruButton.gameObject.SetActiveRecursively(true);
            returnButton.TextureSourceTop = 320;
        }
        else
        {
            returnButton.gameObject.SetActiveRecursively(true);
            modoruButton.gameObject.SetActiveRecursively(false);
            returnButton.TextureSourceTop = 224;
        }

        returnButton.DirtyFlag = true;
    }


    /// <summary>
    /// Holds the pages keyed by egg id. pageIndexData gives the page order (index to egg id), and
    /// displayData holds each page's entry.
    /// </summary>
    public class ZukanMogumonDisplayData
    {
        private List<int> pageIndexData;
        private Dictionary<int, ZukanMoguDisplayEntry> displayData;

        public ZukanMogumonDisplayData()
        {
            pageIndexData = new List<int>();
            displayData = new Dictionary<int, ZukanMoguDisplayEntry>();
        }

        /// <summary>
        /// Returns the page index (a position in pageIndexData, not an egg id) of the first page
        /// whose cells contain the entry's ShinkaData Id, or -1.
        /// </summary>
        public int SearchPage(ZukanMogumonRootComponent.ZukanMogumonListEntry entryData)
        {
            if (entryData == null)
            {
                return -1;
            }
            for (int i = 0; i < pageIndexData.Count; i++)
            {
                ZukanMoguDisplayEntry page = displayData[pageIndexData[i]];
                if (page == null)
                {
                    continue;
                }

                if (page.Contains(entryData.ShikaData))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the last index whose entry is non-null, or -1 when there are no pages. register
        /// never stores null, so this equals Count - 1.
        /// </summary>
        public int SearchMaxPage()
        {
            int result = -1;
            for (int i = 0; i < pageIndexData.Count; i++)
            {
                ZukanMoguDisplayEntry page = displayData[pageIndexData[i]];
                if (page == null)
                {
                    continue;
                }

                result = i;
            }
            return result;
        }

        /// <summary>
        /// Returns null when the index is past the end or the egg id has no entry.
        /// </summary>
        public ZukanMoguDisplayEntry GetDisplayData(int currentPage)
        {
            if (pageIndexData.Count <= currentPage)
            {
                return null;
            }

            if (!displayData.ContainsKey(pageIndexData[currentPage]))
            {
                return null;
            }

            return displayData[pageIndexData[currentPage]];
        }

        /// <summary>
        /// eggId is 1-based into egg and moguId is 0-based into mogu; ids out of range are dropped
        /// without effect. For example, eggId 3 needs egg.Length of at least 3. The first time an
        /// egg id is seen, a new page is appended. The cell then goes into the level list chosen by
        /// sd.Lv.
        /// </summary>
        public void register(int eggId, int moguId, ShinkaData sd, MoguZukanDataList moguZukanDataList)
        {
            if (moguZukanDataList.egg.Length <= eggId - 1)
            {
                return;
            }

            if (moguZukanDataList.egg[eggId - 1].mogu.Length <= moguId)
            {
                return;
            }

            if (!pageIndexData.Contains(eggId))
            {
                pageIndexData.Add(eggId);

                ZukanMoguDisplayEntry entry = new ZukanMoguDisplayEntry();
                entry.PageNo = eggId;
                displayData.Add(eggId, entry);
            }

            ZukanMoguDisplayEntry data = displayData[eggId];
            data.AddMogumonData(moguId, sd, moguZukanDataList.egg[eggId - 1].mogu[moguId]);
        }

        /// <summary>
        /// Derives the mogu index from the ShinkaData number via GetMoguNo.
        /// </summary>
        public void PutData(ShinkaData sd, MoguZukanDataList moguZukanDataList)
        {
            register(sd.EggId, MoguZukanData.GetMoguNo(sd.No), sd, moguZukanDataList);
        }

        /// <summary>
        /// Keys are collected first because a dictionary cannot be changed while its keys are being
        /// enumerated; each removed key is also taken out of the page order.
        /// </summary>
        public void RemoveEmptyPages()
        {
            List<int> removeCandidate = new List<int>();
            foreach (int key in displayData.Keys)
            {
                ZukanMoguDisplayEntry entry = displayData[key];
                if (entry.IsEmpty())
                {
                    removeCandidate.Add(key);
                }
            }

            foreach (int wd in removeCandidate)
            {
                displayData.Remove(wd);
                pageIndexData.RemoveAll(delegate(int obj)
                {
                    return obj == wd;
                });
            }
        }

        /// <summary>
        /// Orders pages by ascending egg id, whatever order the ShinkaData arrived in.
        /// </summary>
        public void sort()
        {
            pageIndexData.Sort();
        }

        /// <summary>
        /// One page, with cells split into four lists for levels 1 to 4.
        /// </summary>
        public class ZukanMoguDisplayEntry
        {
            public class ZukanMoguDisplayCell
            {
                public ShinkaData shinkaData;
                public MoguZukanData zukanData;
                /// <summary>
                /// Set when Contains finds this cell.
                /// </summary>
                public bool IsMarked;

                public ZukanMoguDisplayCell()
                {
                    shinkaData = null;
                    zukanData = null;
                    IsMarked = false;
                }
            }

            private List<ZukanMoguDisplayCell>[] levels;
            public int PageNo;

            public ZukanMoguDisplayEntry()
            {
                levels = new List<ZukanMoguDisplayCell>[]
                {
                    new List<ZukanMoguDisplayCell>(),
                    new List<ZukanMoguDisplayCell>(),
                    new List<ZukanMoguDisplayCell>(),
                    new List<ZukanMoguDisplayCell>(),
                };
            }

            /// <summary>
            /// level is 1-based.
            /// </summary>
            public int GetMogumonAmount(int level)
            {
                return levels[level - 1].Count;
            }

            /// <summary>
            /// level is 1-based and only its upper bound is checked. A level above 4 or a pos past
            /// the list's end returns null.
            /// </summary>
            public ZukanMoguDisplayCell GetMogumonData(int level, int pos)
            {
                if (levels.Length < level)
                {
                    return null;
                }
                if (levels[level - 1].Count <= pos)
                {
                    return null;
                }
                return levels[level - 1][pos];
            }

            /// <summary>
            /// Maps a display slot to a level: 0-4 is level 1, 5-9 is level 2, 10-19 is level 3,
            /// and 20 and up is level 4. For example, 12 gives levels[2][2]. A slot beyond the
            /// filled cells makes the list indexer throw ArgumentOutOfRangeException.
            /// </summary>
            public ZukanMoguDisplayCell GetMogumonData(int displayPos)
            {
                if (displayPos >= 20)
                {
                    return levels[3][displayPos - 20];
                }
                else if (displayPos >= 10)
                {
                    return levels[2][displayPos - 10];
                }
                else if (displayPos >= 5)
                {
                    return levels[1][displayPos - 5];
                }
                else
                {
                    return levels[0][displayPos - 0];
                }

            }

            /// <summary>
            /// sd.Lv picks the list and must be 1 to 4.
            /// </summary>
            public void AddMogumonData(int moguId, ShinkaData sd, MoguZukanData mzd)
            {
                ZukanMoguDisplayCell cell = new ZukanMoguDisplayCell();
                cell.shinkaData = sd;
                cell.zukanData = mzd;

                levels[sd.Lv - 1].Add(cell);
            }

            /// <summary>
            /// Compares by Id, stops at the first match and marks that cell.
            /// </summary>
            public bool Contains(ShinkaData shikaData)
            {
                for (int j = 0; j < 4; j++)
                {
                    for (int i = 0; i < levels[j].Count; i++)
                    {
                        if (levels[j][i].shinkaData.Id.Equals(shikaData.Id))
                        {
                            levels[j][i].IsMarked = true;
                            return true;
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// A page counts as empty when none of its cells has an open mogumon; a page with no
            /// cells is empty too.
            /// </summary>
            public bool IsEmpty()
            {
                foreach (List<ZukanMoguDisplayCell> ev in levels)
                {
                    foreach (ZukanMoguDisplayCell cell in ev)
                    {
                        if (cell.zukanData.IsMoguOpen())
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }
    }
}
