/*
 * Drives the game's map screen through a per-frame state machine in onUpdate. The screen is in one
 * of three modes: a scrollable map with selectable Mokutekichi markers, a Haken view with a
 * countdown and randomly spawned StuffItem pickups, or a SeikaList result list. onAwake finds the
 * scene objects and registers the common menu handlers. onStart then allocates per-Mogu StuffItem
 * slots, starts asset loads and picks the starting mode from the current Mogu's HakenState.
 * SetMapMode, setHakenMode and SetSeikaListMode only start loads and set an Init state; the
 * matching init method runs once the loads report done. Switching Mogu slides an icon out and back
 * in while the mode is swapped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LocalExt;
using Local;

public class MapScene : LocalMono
{
    /// <summary>
    /// Assigned by localize from the external asset bundle or the packaged resource, whichever
    /// source ExternalDataLoader selects; it stays null until that load completes.
    /// </summary>
    [SerializeField]
    public Material Gamen0102Mat;

    /// <summary>
    /// Passed to MapHakenCountData when beginHaken records per-map Haken counts and checks the map
    /// achievement.
    /// </summary>
    public enum MapId
    {
        None,
        MapIdBokuranoMachi
    }

    /// <summary>
    /// Num is declared equal to eleven, so it has value 11 and does not add a twelfth distinct
    /// value.
    /// </summary>
    public enum EnumMokutekichiId
    {
        None,
        Bokuranomachi,
        Higashinosougen,
        Acchinoyama,
        Nangokukaigan,
        Yumenodaitokai,
        Ooanadani,
        Dangaitou,
        Mokumokukazan,
        nine,
        ten,
        eleven,
        Num = eleven
    }

    /// <summary>
    /// The Init states wait in onUpdate until their loaders report done, then move to the working
    /// state. None is set while a fade, slide or overlay menu runs, and onUpdate's switch does
    /// nothing in it, so map and button input is ignored until a callback sets a real state again.
    /// </summary>
    public enum LocalState
    {
        None,
        FadingIn,
        MapInit,
        Map,
        MokutekichiDialog,
        HakenInit,
        Haken,
        HakenInterstitial,
        Kikan,
        SeikaListInit,
        SeikaList,
        MoguChange,
        StuffItemInfoDialog,
    }

    /// <summary>
    /// An Out phase slides the Mogu icon off one side until it clears its rest position by one icon
    /// width. The matching In phase slides it back from the other side; Plus moves left and Minus
    /// moves right.
    /// </summary>
    private enum MoguChangeState
    {
        None,
        OutPlus,
        OutMinus,
        InMinus,
        InPlus
    }

    /// <summary>
    /// Found by name in onAwake and used in onStart, so onAwake must run first.
    /// </summary>
    private NativeMessageReceiver nativeMsgReceiver = null;

    /// <summary>
    /// While true, HakenInit goes to HakenInterstitial instead of Haken, and StuffItem spawning in
    /// the Haken state is held back. beginHaken sets it when an interstitial is due; a failed show
    /// or StartStuffItemProduct clears it.
    /// </summary>
    private bool isInterstitialOpening = false;
    private bool isInterStitialDone = false;

    /// <summary>
    /// Last gap chosen by createNextSec; a long previous gap narrows the range of the next one.
    /// </summary>
    private int prevStuffItemSec = 0;
    /// <summary>
    /// SetStuffItemName stores a timestamp here, and each delayed fade compares its own copy
    /// against it. Only the wait started by the most recent call goes on to fade the text.
    /// </summary>
    DateTime stuffItemNameAppearTime = DateTime.MinValue;
    /// <summary>
    /// Static, so the TextMesh created by initHaken is shared across MapScene instances;
    /// DestroyHaken destroys its GameObject.
    /// </summary>
    private static TextMesh stuffItemName = null;
    /// <summary>
    /// Handle of the running name fade; -1 means SetStuffItemName has not started one yet.
    /// </summary>
    int stuffNameFadingNo = -1;

    /// <summary>
    /// Seconds that must pass after prevStuffTime before the next StuffItem may spawn; refreshed by
    /// createNextSec.
    /// </summary>
    int nextStuffSec = 10;
    DateTime prevStuffTime = DateTime.MinValue;
    string stuffId = string.Empty;
    /// <summary>
    /// Column (0 or 1) of the StuffItem slot the next spawn tries first; it alternates after every
    /// spawn.
    /// </summary>
    int newStuffNumber = 0;

    /// <summary>
    /// All stuff arrays are indexed [Mogu index, slot] with moguNumMax rows and stuffMaxNum
    /// columns, so each Mogu keeps its own pair of pickups.
    /// </summary>
    private Material[,] stuffMats = null;

    /// <summary>
    /// Set in onStart to userData.moguNumMax - 1; it sizes the rows of every stuff array, so a Mogu
    /// index must stay below it when indexing them.
    /// </summary>
    private int moguNumMax;

    #region stuff_item
    ResourceLoader<Material>[,] stuffMatLoader;
    GameObject[,] goStuffItem;
    StuffItem[,] m_stuffItem;
    private ResourceLoader<GameObject>[,] stuffLoader;
    #endregion //stuff_item

    /// <summary>
    /// Frame counter that drives the 24-frame blink-and-nudge cycle in updateArrow.
    /// </summary>
    int arrowCounter = 0;
    /// <summary>
    /// Outward offset added to each arrow's rest position; it grows during part of the cycle and
    /// resets to 0 when the counter wraps.
    /// </summary>
    float arrowPos;
    float ax;

    DateTime arrowCountStart = DateTime.MinValue;
    float alpha = -1f;
    /// <summary>
    /// Number of StuffItem slots per Mogu; IsStuffItemMax reports full when both are occupied.
    /// </summary>
    const int stuffMaxNum = 2;
    const float moguChangeSpeed = 15f;
    /// <summary>
    /// Distance the down parts and common buttons slide when the destination dialog opens (down) or
    /// closes (up).
    /// </summary>
    const float MOVE_DOWN_PIXEL = 36f;
    const int NoStuffItemMax = 3;

    /// <summary>
    /// Cleared at the start of each Map frame and set by the map touch callback. If nobody touches
    /// the map in a frame, isMapTouchStart is also cleared, so every drag has to begin with a fresh
    /// Down on the map.
    /// </summary>
    bool isMapTouching = false;
    bool isMapTouchStart = false;
    float prevFrame = 0f;

    const float MAP_MIN_X = 0f;
    const float MAP_MIN_Y = 0f;
    /// <summary>
    /// Scroll baseline for the map texture. SetMapMode restores it, marker positions are computed
    /// against it, and changeMoguPlus and changeMoguMinus overwrite it with the current scroll so
    /// switching Mogu keeps the view.
    /// </summary>
    float mapDefTop = 100f;
    float mapDefLeft = 70f;
    /// <summary>
    /// Defaults until the map texture loads; both load callbacks in onStart replace them with the
    /// texture's width and height, which bound scrolling and hide the arrows at the edges.
    /// </summary>
    float MAP_MAX_X = 700f;
    float MAP_MAX_Y = 416f;
    /// <summary>
    /// Rest local position of the Mogu icon; the slide animation measures its Out and In limits
    /// from it.
    /// </summary>
    readonly Vector2 moguIconDefPos = new Vector2(95f, -60f);
    [SerializeField]
    public LocalState state = LocalState.FadingIn;
    SystemScene systemScene = null;
    ResourceLoader<GameObject> moguSetLoader;
    ResourceLoader<GameObject> hakenBgLoader;
    ResourceLoader<GameObject> nokorijikanLoader;
    ResourceLoader<GameObject> mokutekichiSetLoader;
    ResourceLoader<GameObject> seikaListLoader;
    ResourceLoader<GameObject> stuffItemNameLoader;
    ResourceLoader<Material> gamen0101MatLoader;
    ResourceLoader<Material> gamen0102MatLoader;
    ResourceLoader<Material> gamen0103MatLoader;
    ResourceLoader<Material> shMapNameMatLoader = null;
    Material mapNameMat = null;
    ResourceLoader<ItemDataList> itemDataLoader;
    ResourceLoader<HakenBgDataList> hakenBgDataLoader;
    ItemDataList itemDataList;
    bool isXmlLoaded = false;
    /// <summary>
    /// When true, the next updateMoveMap call rebases orig to the current pointer before measuring
    /// movement.
    /// </summary>
    bool mapFirstUpdate = true;
    bool isFadeDone = false;
    MoguChangeState moguChangeState = MoguChangeState.None;
    /// <summary>
    /// Remaining Haken seconds seen on the previous frame; comparing against it limits spawn checks
    /// to one per whole second.
    /// </summary>
    int prevSecond = 0;

    /// <summary>
    /// Holds stuffMaxNum + 1 entries. Each spawn shifts them one place toward index 0 and writes
    /// the newest result at the end.
    /// </summary>
    bool[] isStuffAppear = null;
    /// <summary>
    /// 1-based destination id, matching MapDataList.getData; -1 until one is chosen. Code that
    /// reads Data[] subtracts 1.
    /// </summary>
    int selHakensakiId = -1;

    /// <summary>
    /// KenkouFlag of the current Mogu on the previous frame, so onUpdate refreshes the parts only
    /// when it changes.
    /// </summary>
    bool prevKenkouFlag = false;

    public HakenBgDataList HakenBgDataProp
    {
        get { return systemScene.HakenBgDataListProp; }
    }
    public Material Gamen0103Mat
    {
        get { return gamen0103MatLoader.Resource; }
    }
    private SlideSimplePolygon map;
    /// <summary>
    /// Armed by a Mokutekichi press inside the map area. A drag of more than 5 units disarms it, so
    /// releasing after a scroll does not open the destination dialog.
    /// </summary>
    bool isMokutekichiJump = true;
    private CommonButtonsCode commonButton = null;
    private GameObject m_mokutekichiParent;
    private GameObject m_mapParent;
    private GameObject m_mokutekichiDialogParent;
    private GameObject m_mokutekichiGoBackButtonParent;
    private GameObject m_downPartsParent;
    private GameObject m_commonButtons;
    private GameObject m_hakenBG;
    private GameObject hakenParent;
    private GameObject seikaListParent;

    private GameObject goSeikaList;
    private GameObject goNokorijikan;

    private GameObject[] mokutekichi;
    private MokutekichiComponent[] mokutekichiComponent;
    private SimplePolygon m_mokutekichiDialog;
    private MokutekichiDialogComponent mokutekichiDialogComponent;
    private MokutekichiGoBackButtonComponent m_mokutekichiGoBackButtonComponent;
    private SimplePolygon goButton;
    private SimplePolygon backButton;
    private SimplePolygon goBackBg;
    private SlideSimplePolygon m_mapPoly;
    private GameObject moguSet;

    private DownPartsComponent downParts;
    private StatusPartsComponent statusParts = null;

    private NokorijikanComponent nokorijikan = null;
    private List seikaList;
    private HakenBG hakenBgComponent;

    private SimplePolygon moguIcon;
    private SimplePolygon koushinMarkSonota;
    private SimplePolygon koushinMarkZukan;
    private SimplePolygon upArrow;
    private SimplePolygon downArrow;
    private SimplePolygon leftArrow;
    private SimplePolygon rightArrow;

    private GaugeDigit3Code kenkouBunbo;
    private GaugeDigit3Code kenkouBunshi;
    private GaugeDigit3Code manpukuBunbo;
    private GaugeDigit3Code manpukuBunshi;

    UserData userData = null;
    private TekuCode teku;
    private MoguSpriteSet moguSetComponent = null;

    /// <summary>
    /// Set after CreateMapMode first registers the dialog button callbacks; the buttons persist
    /// across map rebuilds, so later rebuilds skip registering them again.
    /// </summary>
    bool isAddMapCallback = false;
    /// <summary>
    /// Length of the mokutekichi arrays, taken from MapDataList when the map is created.
    /// </summary>
    int mokutekichiNum;

    SimplePolygon m_Status;
    /// <summary>
    /// Pointer origin from the previous drag step; each Button event scrolls by the difference from
    /// it and then moves it forward.
    /// </summary>
    Vector3 orig;
    /// <summary>
    /// Pointer origin when a Mokutekichi was pressed; the map drag compares against it to decide
    /// whether the press became a scroll.
    /// </summary>
    Vector3 touchStartPos;
    // Use this for initialization
    protected override void onStart()
    {
        // Runs after onAwake has cached components. The stuff arrays must exist before the first
        // onUpdate, because it indexes them at once.
        base.onStart();

        nativeMsgReceiver.InitForMapScene();

        userData = AppHelper.GetUserData();
        // Every stuff array below uses this row count, so the arrays must be allocated before
        // localize and the mode setters run.
        moguNumMax = userData.moguNumMax - 1;
        stuffMats = new Material[moguNumMax, stuffMaxNum];
        stuffMatLoader = new ResourceLoader<Material>[moguNumMax, stuffMaxNum];
        goStuffItem = new GameObject[moguNumMax, stuffMaxNum];
        m_stuffItem = new StuffItem[moguNumMax, stuffMaxNum];
        localize();
        stuffLoader = new ResourceLoader<GameObject>[moguNumMax, stuffMaxNum];
        // The first spawn gap is drawn here; onAwake already set prevStuffTime to the scene start.
        nextStuffSec = createNextSec();

        for (int i = 0; i < moguNumMax; i++)
        {
            for (int j = 0; j < stuffMaxNum; j++)
            {
                stuffLoader[i, j] = new ResourceLoader<GameObject>();
            }
        }

        // cnt numbers the slots in row order, so each slot gets its own material: [0,0] loads
        // stuff_mat_01, [0,1] loads stuff_mat_02, [1,0] loads stuff_mat_03.
        int cnt = 0;
        {
            for (int i = 0; i < moguNumMax; i++)
            {
                for (int j = 0; j < stuffMaxNum; j++)
                {
                    // Copies of the loop variables, so each load callback writes into its own slot
                    // rather than the final loop values.
                    int ii = i;
                    int jj = j;
                    stuffMatLoader[ii, jj] = new ResourceLoader<Material>();
                    int num = cnt + 1;
                    string path = "common/SpriteStudio/StuffIcon/Materials/stuff_mat_" + string.Format("{0:00}", num);
                    stuffMatLoader[ii, jj].StartLoading(this, path, (arg) =>
                    {
                        stuffMats[ii, jj] = arg;
                    });
                    cnt++;
                }
            }
        }

        // All BGM and ambience are stopped first. The map BGM is restarted only when it is not
        // already playing, with the saved volume divided by 5 to give the 0–1 range, e.g. BgmVol 3
        // gives 0.6.
        SystemScene.aamc.StopBgmAll();
        SystemScene.aamc.StopAmbAll();

        if (SystemScene.aamc.IsPlayingBgmMap() == false)
        {
            SystemScene.aamc.PlayBgmMap(userData);
            SystemScene.aamc.PlayAmbMap();
            var configSaveData = userData.ConfigSaveDataProp;
            SystemScene.aamc.SetBGMVolume(configSaveData.BgmVol / 5.0f);
        }

        Mogu mogu = userData.GetCurrentMogu();

        // The left and right Mogu arrows start visible and are then hidden at the ends of the
        // range: the left one at index 0, the right one at the last Mogu.
        downParts.setMogu(mogu.getIntId(), mogu.KenkouFlag);
        downParts.SetVisibleLeft(true);
        downParts.SetVisibleRight(true);

        if (isCanChangeMoguMinus(userData.CurrentMogu) == false)
        {
            downParts.SetVisibleLeft(false);
        }

        if (isCanChangeMoguPlus(userData.CurrentMogu) == false)
        {
            downParts.SetVisibleRight(false);
        }

        statusParts.SetEffectItem();
        statusParts.SetEffectTime();

        // The Kenkou gauge always shows out of 100, while the Manpuku denominator comes from the
        // Mogu's own maximum.
        kenkouBunbo.ThisValue = 100;
        manpukuBunbo.ThisValue = mogu.GetManpukuMax();
        kenkouBunshi.ThisValue = mogu.Kenkou;
        manpukuBunshi.ThisValue = mogu.Manpuku;

        statusParts.Kenkou = mogu.Kenkou;
        statusParts.Manpuku = mogu.Manpuku;

        downParts.SetKenkoujoutai(mogu);

        // Taiki and None open the map, Haken resumes the Haken view, and any other HakenState
        // opens the SeikaList.
        if (userData.GetCurrentMogu().HakenState == Mogu.EnumHakenState.Taiki)
        {
            SetMapMode();
        }
        else if (userData.GetCurrentMogu().HakenState == Mogu.EnumHakenState.Haken)
        {
            setHakenMode();
        }
        else if (userData.GetCurrentMogu().HakenState == Mogu.EnumHakenState.None)
        {
            SetMapMode();
        }
        else
        {
            SetSeikaListMode();
        }

        string mapPath = "common/Images/search_map/sh_map_01";
        string mapExtPath = mapPath + ".jpg.unity3d";

        // The map stays hidden until its texture arrives. The ExternalDataLoader check picks
        // between the downloaded asset bundle and the packaged resource for the same image.
        m_mapPoly.visible = false;

        if (ExternalDataLoader.GetIsUseExtData(mapExtPath))
        {
            // 拡張アセットバンドルからのロード
            SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(SystemScene.ForCoroutineObj, mapExtPath,
                (Texture arg) =>
                {
                    // The null check covers a callback that arrives after the map polygon is gone.
                    // Taking MAP_MAX_X and MAP_MAX_Y from the texture lets a larger or smaller map
                    // image set its own scroll limits.
                    if (m_mapPoly != null)
                    {
                        m_mapPoly.ChangeTexture(arg);
                        m_mapPoly.visible = true;
                        m_mapPoly.DirtyFlag = true;

                        Texture texture = arg;
                        MAP_MAX_X = (float)texture.width;
                        MAP_MAX_Y = (float)texture.height;
                    }
                }
            );
        }
        else
        {
            // パッケージ内の通常ロード
            ResourceLoader<Texture> mapLoader = new ResourceLoader<Texture>();
            mapLoader.StartLoading(SystemScene.ForCoroutineObj, mapPath, (arg) =>
                {
                    if (m_mapPoly != null)
                    {
                        m_mapPoly.ChangeTexture(arg);
                        m_mapPoly.visible = true;
                        m_mapPoly.DirtyFlag = true;

                        Texture texture = arg;
                        MAP_MAX_X = (float)texture.width;
                        MAP_MAX_Y = (float)texture.height;
                    }
                }
            );
        }

        m_mokutekichiGoBackButtonComponent.gameObject.SetActiveRecursively(false);

        // Sets the update badges for the Asobikata and Zukan menus from the saved flags.
        checkKoushinMark();
        checkZukanKoushinMark();
    }

    protected override void onAwake()
    {
        base.onAwake();

        // Looked up by name in the scene; a missing object throws here before anything else is set
        // up.
        nativeMsgReceiver = GameObject.Find("NativeMsgReceiver").GetComponent<NativeMessageReceiver>();
        isFadeDone = false;

        orig = UserInput.MousePositionRay.origin;
        mapFirstUpdate = true;

        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

        moguSetLoader = new ResourceLoader<GameObject>();
        hakenBgLoader = new ResourceLoader<GameObject>();
        nokorijikanLoader = new ResourceLoader<GameObject>();
        mokutekichiSetLoader = new ResourceLoader<GameObject>();
        seikaListLoader = new ResourceLoader<GameObject>();
        stuffItemNameLoader = new ResourceLoader<GameObject>();
        hakenBgDataLoader = new ResourceLoader<HakenBgDataList>();
        // onUpdate returns early every frame until this data has loaded, so the whole scene waits
        // on it.
        hakenBgDataLoader.StartLoading(this, "HakenBgData");

        m_mapPoly = this.GetComponentFromChildren<SlideSimplePolygon>("MapField");

        // One entry more than stuffMaxNum, filled with false, for the spawn history shifted in the
        // Haken state.
        isStuffAppear = new bool[stuffMaxNum + 1];
        for (int i = 0; i < stuffMaxNum + 1; i++)
        {
            isStuffAppear[i] = false;
        }

        state = LocalState.FadingIn;
        moguChangeState = MoguChangeState.None;

        // GameObject.Find only returns active objects, so these parents must be active when the
        // scene wakes.
        m_mokutekichiParent = GameObject.Find("Mokutekichi");
        m_mapParent = GameObject.Find("MapParent");
        m_mokutekichiDialogParent = GameObject.Find("MokutekichiDialog");
        m_mokutekichiGoBackButtonParent = GameObject.Find("MokutekichiGoBackButton");
        m_downPartsParent = GameObject.Find("DownParts");
        m_commonButtons = GameObject.Find("CommonButtons");
        hakenParent = GameObject.Find("HakenParent");
        seikaListParent = GameObject.Find("SeikaListParent");
        
        mokutekichiDialogComponent = m_mokutekichiDialogParent.GetComponent<MokutekichiDialogComponent>();
        // The destination dialog starts inactive; appearDialog activates it.
        mokutekichiDialogComponent.gameObject.SetActiveRecursively(false);

        m_mokutekichiGoBackButtonComponent = m_mokutekichiGoBackButtonParent.GetComponent<MokutekichiGoBackButtonComponent>();
        
        m_mokutekichiDialog = this.GetComponentFromChildren<SimplePolygon>("Dialog");
        goButton = this.GetComponentFromChildren<SimplePolygon>("GoButton");
        backButton = this.GetComponentFromChildren<SimplePolygon>("BackButton");
        goBackBg = this.GetComponentFromChildren<SimplePolygon>("GoBackBG");

        kenkouBunbo = this.GetComponentFromChildren<GaugeDigit3Code>("KenkouBunbo");
        kenkouBunshi = this.GetComponentFromChildren<GaugeDigit3Code>("KenkouBunshi");
        manpukuBunbo = this.GetComponentFromChildren<GaugeDigit3Code>("ManpukuBunbo");
        manpukuBunshi = this.GetComponentFromChildren<GaugeDigit3Code>("ManpukuBunshi");

        downParts = this.GetComponentFromChildren<DownPartsComponent>("DownParts");
        statusParts = this.GetComponentFromChildren<StatusPartsComponent>("StatusParts");
        moguIcon = this.GetComponentFromChildren<SimplePolygon>("MoguIcon");
        teku = this.GetComponentFromChildren<TekuCode>("TekuParent");
        koushinMarkSonota = this.GetComponentFromChildren<SimplePolygon>("KoushinMarkSonota");
        koushinMarkZukan = this.GetComponentFromChildren<SimplePolygon>("KoushinMarkZukan");
        upArrow = this.GetComponentFromChildren<SimplePolygon>("MapUp");
        downArrow = this.GetComponentFromChildren<SimplePolygon>("MapDown");
        rightArrow = this.GetComponentFromChildren<SimplePolygon>("MapRight");
        leftArrow = this.GetComponentFromChildren<SimplePolygon>("MapLeft");

        // The arrows start visible; updateArrow then hides each one that sits at a map edge, every
        // frame.
        upArrow.visible = true;
        downArrow.visible = true;
        rightArrow.visible = true;
        leftArrow.visible = true;

        upArrow.DirtyFlag = true;
        downArrow.DirtyFlag = true;
        rightArrow.DirtyFlag = true;
        leftArrow.DirtyFlag = true;

        commonButton = this.GetComponentFromChildren<CommonButtonsCode>("CommonButtons");
        // One handler for all common menu buttons. Shiiku and Omise leave the scene after a
        // fade-out. Asobikata and Zukan hide this scene, open an overlay menu and restore
        // everything when it exits.
        commonButton.AddCommonButtonCallback((ECommonButton obj) =>
            {
                switch (obj)
                {
                    case ECommonButton.Shiiku:
                    {
                        // State None stops this scene's input during the fade. Stuff items and all
                        // modes are destroyed in the fade callback, before changeScene runs.
                        state = LocalState.None;
                        SystemScene.fpp.PrepareFadeOutState(() =>
                        {
                            destroySafetyStuffItem();                            
                            Destroy();
                            SystemScene.sys.changeScene("common/Prefabs/Scenes/IkuseiSceneRoot");
                        }
                        );
                        break;
                    }
                    case ECommonButton.Omise:
                    {
                        state = LocalState.None;
                        SystemScene.fpp.PrepareFadeOutState(() =>
                        {
                            destroySafetyStuffItem();                            
                            Destroy();
                            SystemScene.sys.changeScene("common/Prefabs/Scenes/OmiseSceneRoot");
                        }
                        );
                        break;
                    }
                    case ECommonButton.Asobikata:
                    {
                        var zukan = new ResourceLoader<UnityEngine.Object>();
                        // The current ambience index is saved now because the overlay may change
                        // it; on exit it is replayed when it is 0 or more.
                        int currentAmb = SystemScene.aamc.GetCurrentAMB();

                        // Active children are recorded and deactivated. On exit they are
                        // reactivated and the record is released, and state returns to the value
                        // saved in backupState.
                        StoreActiveChildren();
                        SetActiveStoredChildren(false);
                        LocalState backupState = state;
                        state = LocalState.None;
                        zukan.StartLoading(this, "common/Prefabs/Sonota/SonotaMenuRoot", (arg) =>
                        {
                            destroySafetyStuffItem();
                            GameObject instantiateObj = Instantiate(zukan.Resource) as GameObject;
                            instantiateObj.transform.parent = SystemScene.InstantiateObjects.transform;                            
                            SonotaMenuRootComponent root = instantiateObj.GetComponent<SonotaMenuRootComponent>();
                            
                            root.OnExit = () =>
                            {
                                root.DestroyThisOnLastUpdate();
                                // When the overlay asked for external data to be reset, the map
                                // scene is reloaded from its prefab and the flag is cleared,
                                // instead of resuming this instance.
                                if (SystemScene.IsExtDataReset)
                                {
                                    SystemScene.sys.changeScene("common/Prefabs/Scenes/MapSceneRoot");
                                    SystemScene.IsExtDataReset = false;
                                    SystemScene.fpp.SetFadingInParamsFromBlack();
                                }
                                else
                                {
                                    checkKoushinMark();
                                    SetActiveStoredChildren(true);
                                    ReleaseStoredChildren();
                                    state = backupState;
                                    checkZukanKoushinMark();
                                    if (currentAmb >= 0)
                                    {
                                        SystemScene.aamc.PlayAMB(currentAmb);
                                    }
                                }
                            };
                        }
                        );
                        break;
                    }
                    case ECommonButton.Zukan:
                    {
                        var zukan = new ResourceLoader<UnityEngine.Object>();
                        int currentAmb = SystemScene.aamc.GetCurrentAMB();

                        StoreActiveChildren();
                        SetActiveStoredChildren(false);
                        LocalState backupState = state;
                        state = LocalState.None;
                        zukan.StartLoading(this, "common/Prefabs/Zukan/ZukanMenuRoot", (arg) =>
                        {
                            destroySafetyStuffItem();
                            GameObject instantiateObj = Instantiate(zukan.Resource) as GameObject;
                            instantiateObj.transform.parent = SystemScene.InstantiateObjects.transform;
                            ZukanMenuRootComponent root = instantiateObj.GetComponent<ZukanMenuRootComponent>();
                            
                            root.OnExit = () =>
                            {
                                // Unlike the Asobikata exit, this path does not recheck the
                                // Asobikata badge; it refreshes only the Zukan one.
                                SetActiveStoredChildren(true);
                                ReleaseStoredChildren();
                                root.DestroyThisOnLastUpdate();
                                state = backupState;
                                checkZukanKoushinMark();
                                if (currentAmb >= 0)
                                {
                                    SystemScene.aamc.PlayAMB(currentAmb);
                                }                                
                            };
                        });
                        break;
                    }
                }
            }
        );
        
        // Taken as the scene-start reference, so the first StuffItem cannot appear until
        // nextStuffSec seconds have passed.
        prevStuffTime = DateTime.Now;
    }

    /// <summary>
    /// Registers the press and release handlers of the down parts' left and right arrows under the
    /// "MoguSelect" group. onUpdate processes that group only while no Mogu change animation is
    /// running.
    /// </summary>
    public void setMoguChangeCallback()
    {
        downParts.Right.AddOnMouseDownCallback("MoguSelect", (string arg1, UserInput.KeyState arg2) =>
            {
                // Returning true without acting makes the arrow inert at the last Mogu.
                if (isCanChangeMoguPlus(userData.CurrentMogu) == false)
                {
                        return true;
                }

                SystemScene.aamc.PlayButtonClick();
                return true;
            }
        );
        downParts.Right.AddOnMouseUpCallback("MoguSelect", (string arg1, UserInput.KeyState arg2) =>
            {
                if (isCanChangeMoguPlus(userData.CurrentMogu) == false)
                {
                    return true;
                }

                // A release only starts the icon slide; the actual switch happens in
                // changeMoguPlus once the icon is off screen.
                moguChangeState = MoguChangeState.OutPlus;
                state = LocalState.MoguChange;
                return true;
            }
        );

        downParts.Left.AddOnMouseDownCallback("MoguSelect", (string arg1, UserInput.KeyState arg2) =>
            {
                if (isCanChangeMoguMinus(userData.CurrentMogu) == false)
                {
                    return true;
                }

                SystemScene.aamc.PlayButtonClick();
                return true;
            }
        );
        downParts.Left.AddOnMouseUpCallback("MoguSelect", (string arg1, UserInput.KeyState arg2) =>
            {
                if (isCanChangeMoguMinus(userData.CurrentMogu) == false)
                {
                    return true;
                }

                moguChangeState = MoguChangeState.OutMinus;
                state = LocalState.MoguChange;
                return true;
            }
        );
    }

    /// <summary>
    /// True when a higher Mogu index exists. With MogumonNum 3, indexes 0 and 1 return true and
    /// index 2 returns false.
    /// </summary>
    bool isCanChangeMoguPlus(int moguNum)
    {
        if (userData.MogumonNum - 1 > moguNum)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// True for any index above 0, so the left arrow is disabled only on the first Mogu.
    /// </summary>
    bool isCanChangeMoguMinus(int moguNum)
    {
        if (0 < moguNum)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The current scroll becomes the new baseline, so SetMapMode restores the same view for the
    /// next Mogu.
    /// </summary>
    void changeMoguPlus()
    {
        mapDefLeft = m_mapPoly.TextureSourceLeft;
        mapDefTop = m_mapPoly.TextureSourceTop;

        downParts.SetVisibleLeft(true);
        downParts.SetVisibleRight(true);

        // The outgoing Mogu's HakenState is read before the index changes, so the branch below
        // compares the old and new Mogu.
        Mogu.EnumHakenState prevState = userData.GetCurrentMogu().HakenState;

        int mogunum = userData.CurrentMogu;
        int prevMogunum = mogunum;

        if (isCanChangeMoguPlus(mogunum))
        {
            mogunum++;
        }
        else
        {
            return;
        }

        // The outgoing Mogu's pickups are hidden rather than destroyed, and the incoming Mogu's
        // are shown, so each Mogu keeps its own items.
        setVisibleStuffItem(prevMogunum, false);
        setVisibleStuffItem(mogunum, true);

        if (isCanChangeMoguPlus(mogunum) == false)
        {
            downParts.SetVisibleRight(false);
        }

        userData.SetCurrentMogu(mogunum);

        downParts.setMogu(userData.GetCurrentMogu().getIntId(), userData.GetCurrentMogu().KenkouFlag);

        // Taiki to Haken loads the Haken view and drops the markers. Haken to Taiki does the
        // reverse. Haken to Haken keeps the loaded view and reapplies Mogu and background data.
        // Any other pair rebuilds the map.
        if (prevState == Mogu.EnumHakenState.Taiki
            && userData.GetCurrentMogu().HakenState == Mogu.EnumHakenState.Haken)
        {
            setHakenMode();
            DestroyMap();
        }
        else if (prevState == Mogu.EnumHakenState.Haken
                 && userData.GetCurrentMogu().HakenState == Mogu.EnumHakenState.Taiki)
        {
            SetMapMode();
            DestroyHaken();
        }
        else if (prevState == Mogu.EnumHakenState.Haken
                 && userData.GetCurrentMogu().HakenState == Mogu.EnumHakenState.Haken)
        {
            moguSetComponent.ApplyCurrentMoguData();
            hakenBgComponent.setHakenBgData(userData.GetCurrentMogu().HakensakiId);
            state = LocalState.Haken;
        }
        else
        {
            DestroyMap();
            SetMapMode();
        }

        m_mapPoly.DirtyFlag = true;

        statusParts.SetEffectItem();
        statusParts.SetEffectTime();

        // A scrolling background that survives the switch is reset to its start position.
        if (hakenBgComponent != null)
        {
            hakenBgComponent.ResetScroll();
        }
    }

    /// <summary>
    /// Mirror of changeMoguPlus that steps to the previous Mogu; the left arrow is hidden when
    /// index 0 is reached.
    /// </summary>
    void changeMoguMinus()
    {
        mapDefLeft = m_mapPoly.TextureSourceLeft;
        mapDefTop = m_mapPoly.TextureSourceTop;

        downParts.SetVisibleLeft(true);
        downParts.SetVisibleRight(true);

        Mogu.EnumHakenState prevState = userData.GetCurrentMogu().HakenState;

        int mogunum = userData.CurrentMogu;
        int prevMogunum = mogunum;

        if (isCanChangeMoguMinus(mogunum))
        {
            mogunum--;
        }
        else
        {
            return;
        }

        setVisibleStuffItem(prevMogunum, false);
        setVisibleStuffItem(mogunum, true);

        if (isCanChangeMoguMinus(mogunum) == false)
        {
            downParts.SetVisibleLeft(false);
        }

        userData.SetCurrentMogu(mogunum);

        downParts.setMogu(userData.GetCurrentMogu().getIntId(), userData.GetCurrentMogu().KenkouFlag);

        if (prevState == Mogu.EnumHakenState.Taiki
            && userData.GetCurrentMogu().HakenState == Mogu.EnumHakenState.Haken)
        {
            setHakenMode();
            DestroyMap();
        }
        else if (prevState == Mogu.EnumHakenState.Haken
                 && userData.GetCurrentMogu().HakenState == Mogu.EnumHakenState.Taiki)
        {
            SetMapMode();
            DestroyHaken();
        }
        else if (prevState == Mogu.EnumHakenState.Haken
                 && userData.GetCurrentMogu().HakenState == Mogu.EnumHakenState.Haken)
        {
            moguSetComponent.ApplyCurrentMoguData();
            hakenBgComponent.setHakenBgData(userData.GetCurrentMogu().HakensakiId);
            state = LocalState.Haken;
        }
        else
        {
            DestroyMap();
            SetMapMode();
        }

        m_mapPoly.DirtyFlag = true;

        statusParts.SetEffectItem();
        statusParts.SetEffectTime();

        if (hakenBgComponent != null)
        {
            hakenBgComponent.ResetScroll();
        }
    }

    // Update is called once per frame
    protected override void onUpdate()
    {
        // Pickup input runs before anything else, including the data-load wait below. It is
        // processed once for each occupied slot across all Mogu rows.
        for (int i = 0; i < moguNumMax; i++)
        {
            for (int j = 0; j < stuffMaxNum; j++)
            {
                if (m_stuffItem[i, j] != null)
                {
                    MouseProcess("StuffItem");
                }
            }
        }

        teku.SetTekuValue(userData.Teku);

        // Until the HakenBg data has loaded, the frame ends here and base.onUpdate and the state
        // switch are skipped. When an item data loader exists, its result is published to
        // systemScene; otherwise the list already held there is used.
        if (isXmlLoaded == false)
        {
            if (hakenBgDataLoader.IsDone == false)
            {
                return;
            }

            if (itemDataLoader != null)
            {
                itemDataList = itemDataLoader.Resource;
                systemScene.ItemDataListProp = itemDataList;
            }
            else
            {
                itemDataList = systemScene.ItemDataListProp;
            }

            isXmlLoaded = true;
        }

        base.onUpdate();

        // The end-of-Haken check is skipped while the icon slides and while the stuff info dialog
        // is open, so a finished Haken is handled only after those complete.
        if (moguChangeState == MoguChangeState.None
           && state != LocalState.StuffItemInfoDialog)
        {
            hakenEndCheck();
        }

        switch (moguChangeState)
        {
            case MoguChangeState.OutPlus:
                // OutPlus moves the icon 15 units left per frame until it passes one icon width
                // left of rest. With width 80, it must go below x = 15 and then reappears at 175.
                // The switch waits until downParts reports loaded.
                if (moguIcon.transform.localPosition.x < moguIconDefPos.x - moguIcon.TextureSourceWidth)
                {
                    if (downParts.isLoaded())
                    {
                        moguChangeState = MoguChangeState.InPlus;
                        var pos = moguIcon.transform.localPosition;
                        pos.x = moguIconDefPos.x + moguIcon.TextureSourceWidth;
                        pos.y = moguIconDefPos.y;
                        moguIcon.transform.localPosition = pos;
                        changeMoguPlus();
                    }
                }
                else
                {
                    moguIcon.transform.Translate(-15, 0, 0);
                }
                break;
            case MoguChangeState.OutMinus:
                // The mirror case: it moves right until past rest plus one width, then reappears
                // one width left of rest and calls changeMoguMinus.
                if (moguIcon.transform.localPosition.x > moguIconDefPos.x + moguIcon.TextureSourceWidth)
                {
                    if (downParts.isLoaded())
                    {
                        moguChangeState = MoguChangeState.InMinus;
                        var pos = moguIcon.transform.localPosition;
                        pos.x = moguIconDefPos.x - moguIcon.TextureSourceWidth;
                        pos.y = moguIconDefPos.y;
                        moguIcon.transform.localPosition = pos;
                        changeMoguMinus();
                    }
                }
                else
                {
                    moguIcon.transform.Translate(15, 0, 0);
                }
                break;
            case MoguChangeState.InMinus:
                moguIcon.transform.Translate(15, 0, 0);
                // The icon slides back until it passes rest, then snaps exactly onto
                // moguIconDefPos, which also undoes any overshoot from the 15-unit steps.
                if (moguIcon.transform.localPosition.x > moguIconDefPos.x)
                {
                    moguChangeState = MoguChangeState.None;
                    var pos = moguIcon.transform.localPosition;
                    pos.x = moguIconDefPos.x;
                    pos.y = moguIconDefPos.y;
                    moguIcon.transform.localPosition = pos;
                }
                break;
            case MoguChangeState.InPlus:
                moguIcon.transform.Translate(-15, 0, 0);
                if (moguIcon.transform.localPosition.x < moguIconDefPos.x)
                {
                    moguChangeState = MoguChangeState.None;
                    var pos = moguIcon.transform.localPosition;
                    pos.x = moguIconDefPos.x;
                    pos.y = moguIconDefPos.y;
                    moguIcon.transform.localPosition = pos;
                }
                break;
        }

        switch (state)
        {
            case LocalState.FadingIn:
                break;
            case LocalState.MapInit:
                // initMap runs once, on the first frame the marker prefab and the map name
                // material are both ready.
                if (isMapLoaded() == false)
                {
                    break;
                }
                initMap();
                state = LocalState.Map;
                break;
            case LocalState.Map:
                bool backKeyFlg = false;
                // The back key leaves for the title screen. The flag lets this frame return
                // immediately after the scene has been torn down, instead of touching destroyed
                // objects.
                LocalMono.onBackKeyDown(() =>
                    {
                        SystemScene.sys.changeScene("common/Prefabs/Scenes/TitleSceneRoot");
                        SystemScene.aamc.StopBgmAll();
                        SystemScene.aamc.StopAmbAll();
                        state = LocalState.None;
                        Destroy();
                        backKeyFlg = true;
                    }
                );
                if (backKeyFlg)
                {
                    return;
                }
                isMapTouching = false;
                MouseProcess("MapScene");
                if (isMapTouching == false)
                {
                    isMapTouchStart = false;
                }

                if (moguChangeState == MoguChangeState.None)
                {
                    MouseProcess("MoguSelect");
                }

                if (commonButton != null)
                {
                    commonButton.CallMouseProcess();
                }
                break;
            case LocalState.MokutekichiDialog:
            {
                var currentMogu = userData.GetCurrentMogu();
                
                // A destination whose Manpuku requirement exceeds the current Mogu's Manpuku
                // cannot be started. The state becomes None, and closing the message dismisses the
                // dialog through onBackButtonUp.
                int manpukuRate = currentMogu.Manpuku;
                if (systemScene.MapDataListProp.Data[selHakensakiId - 1].reqMan > manpukuRate)
                {
                    state = LocalState.None;
                    SystemScene.sys.OpenDialog(systemScene.DialogMsgDataListProp.getData("gamen01_003").Msg, false, () =>
                        {
                            onBackButtonUp();
                        }
                    );
                }
                
                // The button textures are reset every frame to their released offsets;
                // onBackButtonButton and the go button's hold callback replace them again while a
                // button is held.
                backButton.TextureSourceTop = 0;
                backButton.DirtyFlag = true;
                goButton.TextureSourceTop = 112;
                goButton.DirtyFlag = true;

                LocalMono.onBackKeyDown(() =>
                    {
                        onBackButtonDown();
                    }
                );
                LocalMono.onBackKeyButton(() =>
                    {
                        onBackButtonButton();
                    }
                );
                LocalMono.onBackKeyUp(() =>
                    {
                        onBackButtonUp();
                    }
                );

                MouseProcess("MokutekichiDialog");
                break;
            }
            case LocalState.HakenInit:
                if (isHakenLoaded() == false)
                {
                    break;
                }
                initHaken();
                // If an interstitial was requested in beginHaken, the view waits in
                // HakenInterstitial until the flag clears.
                if (isInterstitialOpening)
                {
                    state = LocalState.HakenInterstitial;
                }
                else
                {
                    state = LocalState.Haken;
                }
                break;
            case LocalState.StuffItemInfoDialog:
                // While the info dialog is open, only the countdown keeps running: spawning, input
                // and the end check pause.
                calcNokoriJikan();
                break;
            case LocalState.HakenInterstitial:
                calcNokoriJikan();
                playMoguJumpSe();
                if (isInterstitialOpening == false)
                {
                    state = LocalState.Haken;
                }
                break;
            case LocalState.Haken:
                backKeyFlg = false;
                LocalMono.onBackKeyDown(() =>
                    {
                        destroySafetyStuffItem();
                        SystemScene.aamc.StopBgmAll();
                        SystemScene.aamc.StopAmbAll();
                        Destroy();
                        SystemScene.sys.changeScene("common/Prefabs/Scenes/TitleSceneRoot");
                        backKeyFlg = true;
                    }
                );
                if (backKeyFlg)
                {
                    return;
                }
                playMoguJumpSe();
                MouseProcess("MapScene");
                if (commonButton != null)
                {
                    commonButton.CallMouseProcess();
                }

                if (moguChangeState == MoguChangeState.None)
                {
                    MouseProcess("MoguSelect");
                }

                // Remaining seconds, which can go negative once HakenEnd has passed.
                int nowSecond = calcNokoriJikan();

                if (prevSecond != nowSecond)
                {
                    print("nowSecond = " + nowSecond);
                    print("nextStuffSec = " + nextStuffSec);
                    print("newStuffNumber = " + newStuffNumber);
                }

                DateTime now = DateTime.Now;

                // A spawn needs all of the following: a new whole second, nextStuffSec elapsed
                // since the last spawn, at least 10 seconds of Haken left, a free slot for the
                // current Mogu, and no interstitial pending.
                if (prevSecond != nowSecond
                    && now > prevStuffTime.AddSeconds(nextStuffSec)
                    && nowSecond >= 10
                    && IsStuffItemMax() == false
                    && isInterstitialOpening == false
                    )
                {
                    prevStuffTime = DateTime.Now;

                    // This value is drawn but not used in choosing the item.
                    int stuffTypeRandom = RandomUtil.GetMTRandomInt(100);

                    nextStuffSec = createNextSec();

                    bool isCreate = false;

                    string stuffItemId = string.Empty;
                    int stuffPattern = RandomUtil.GetMTRandomInt(100);

                    // A low stuffPattern roll takes an item from the shared lists. A second low
                    // roll picks the expensive list, otherwise the cheap one, and an index is
                    // drawn within that list's count.
                    if (stuffPattern <= 5)
                    {
                        int stuffCostPattern = RandomUtil.GetMTRandomInt(100);

                        if (stuffCostPattern <= 5)
                        {
                            int expensiveListNum = systemScene.StuffItemIdListExpensive.Count;
                            int selExpensiveItemNum = RandomUtil.GetMTRandomInt(expensiveListNum);
                            stuffItemId = systemScene.StuffItemIdListExpensive[selExpensiveItemNum];

                            Debug.Log("131217_expensive");
                        }
                        else
                        {
                            int cheapListNum = systemScene.StuffItemIdListCheap.Count;
                            int selcheapItemNum = RandomUtil.GetMTRandomInt(cheapListNum);
                            stuffItemId = systemScene.StuffItemIdListCheap[selcheapItemNum];

                            Debug.Log("131217_cheap");
                        }
                    }
                    else
                    {
                        // Otherwise the item comes from the destination's Get table by cumulative
                        // thresholds: up to 50 gives Get[0], up to 75 Get[1], up to 90 Get[2], up
                        // to 98 Get[3], above that Get[4]. A roll of 80 gives Get[2].
                        int itemPattern = RandomUtil.GetMTRandomInt(100);
                        selHakensakiId = userData.GetCurrentMogu().HakensakiId;
                        if (itemPattern <= 50)
                        {
                            stuffItemId = systemScene.StuffDataListProp.getData(selHakensakiId).Get[0];
                        }
                        else if (itemPattern <= 75)
                        {
                            stuffItemId = systemScene.StuffDataListProp.getData(selHakensakiId).Get[1];
                        }
                        else if (itemPattern <= 90)
                        {
                            stuffItemId = systemScene.StuffDataListProp.getData(selHakensakiId).Get[2];
                        }
                        else if (itemPattern <= 98)
                        {
                            stuffItemId = systemScene.StuffDataListProp.getData(selHakensakiId).Get[3];
                        }
                        else
                        {
                            stuffItemId = systemScene.StuffDataListProp.getData(selHakensakiId).Get[4];
                        }
                    }
                    // If the preferred slot is taken, the other one is used. IsStuffItemMax was
                    // false, so at least one of the two is free.
                    if (m_stuffItem[userData.CurrentMogu, newStuffNumber] != null)
                    {
                        newStuffNumber = (newStuffNumber == 0) ? 1 : 0;
                    }
                    CreateStuffItem(stuffItemId, userData.CurrentMogu, newStuffNumber);

                    if (newStuffNumber == 0)
                    {
                        newStuffNumber = 1;
                    }
                    else
                    {
                        newStuffNumber = 0;
                    }

                    print("userData.CurrentMogu = " + userData.CurrentMogu);
                    isCreate = true;

                    // Shifts the spawn history left and appends the new result: [a, b, c] becomes
                    // [b, c, true].
                    int j = 0;
                    int size = stuffMaxNum + 1;
                    for (j = 0; j < size; ++j)
                    {
                        if (j == 0)
                        {
                            continue;
                        }
                        isStuffAppear[j - 1] = isStuffAppear[j];
                    }
                    isStuffAppear[j - 1] = isCreate;
                }

                prevSecond = nowSecond;
                break;
            case LocalState.SeikaListInit:
                // The list needs both its prefab and the gamen_01_03 material, which initSeikaList
                // assigns to it.
                if (seikaListLoader.IsDone == false)
                {
                    break;
                }
                if (gamen0103MatLoader.IsDone == false)
                {
                    break;
                }
                initSeikaList();
                state = LocalState.SeikaList;
                break;
            case LocalState.Kikan:
                calcNokoriJikan();
                // Kikan also advances the countdown. Both Kikan and SeikaList return to the map
                // once the list reports it has ended.
                if (seikaList == null)
                {
                    break;
                }
                if (seikaList.IsEnd())
                {
                    DestroySeikaList();
                    SetMapMode();
                }
                break;
            case LocalState.SeikaList:
                if (seikaList == null)
                {
                    break;
                }
                if (seikaList.IsEnd())
                {
                    DestroySeikaList();
                    SetMapMode();
                }
                break;
        }

        // The gauges are refreshed every frame in every state, so stat changes made elsewhere show
        // up without an explicit call.
        Mogu currentmogu = userData.GetCurrentMogu();
        kenkouBunbo.ThisValue = 100;
        manpukuBunbo.ThisValue = currentmogu.GetManpukuMax();
        kenkouBunshi.ThisValue = currentmogu.Kenkou;
        manpukuBunshi.ThisValue = currentmogu.Manpuku;

        if (mokutekichiComponent != null)
        {
            int currentMoguManpuku = userData.GetCurrentMogu().Manpuku;

            // Destinations whose Manpuku requirement is above the current Manpuku are deactivated.
            // This loop only turns markers off; CreateMapMode sets them from map data when the map
            // is rebuilt.
            for (int j = 0; j < mokutekichiNum; j++)
            {
                if (mokutekichiComponent[j] != null &&
                    systemScene.MapDataListProp.Data[j].reqMan > currentMoguManpuku)
                {
                    mokutekichiComponent[j].setMokutekichiActive(false);
                }
            }
        }

        // The down parts and the Mogu sprite are refreshed only on the frame KenkouFlag changes,
        // not every frame.
        if (prevKenkouFlag != currentmogu.KenkouFlag)
        {
            downParts.CheckKenkouChange(currentmogu);
            if (moguSetComponent != null)
            {
                moguSetComponent.ApplyCurrentMoguData();
            }
        }
        prevKenkouFlag = currentmogu.KenkouFlag;

        updateArrow();
    }

    void hakenEndCheck()
    {
        bool hakenEnd = false;

        // userData decides whether the Haken time is over. The state is set to Kikan at once so
        // this check and the Haken logic stop, and the rest of the transition waits for the dialog
        // to be closed.
        hakenEnd = userData.HakenEndCheck();

        if (hakenEnd)
        {
            destroySafetyStuffItem();
            state = LocalState.Kikan;
            userData.GetCurrentMogu().HakenState = Mogu.EnumHakenState.Kikan;
            SystemScene.aamc.PlayKikan();
            SystemScene.sys.OpenDialog(systemScene.DialogMsgDataListProp.getData("gamen01_000").Msg, false, () =>
                {
                    // After the message closes, the SeikaList mode starts, the Haken objects are
                    // released, the results are applied through userData.Kikan using the item
                    // data, and the save is written.
                    SetSeikaListMode();
                    DestroyHaken();
                    systemScene.destroySafetyDialog();
                    userData.Kikan(itemDataList);
                    print("SaveInstanceData :: MapScene_Kikan");
                    GameDataInstance.TryLoad().SaveInstanceData();
                }
            );
        }
    }

    /// <summary>
    /// Slides the down parts and common buttons down by MOVE_DOWN_PIXEL over the fade length.
    /// onFinish is tied to the down parts animation only; the buttons' animation has an empty
    /// callback.
    /// </summary>
    void downStatus(Action onFinish)
    {
        m_downPartsParent.startMoveAnimationY(this, -MOVE_DOWN_PIXEL, AnimationNumber.CreateMovingCountY(m_downPartsParent, -MOVE_DOWN_PIXEL, AnimationNumber.FadingFrame), onFinish);
        m_commonButtons.startMoveAnimationY(this, -MOVE_DOWN_PIXEL, AnimationNumber.CreateMovingCountY(m_commonButtons, -MOVE_DOWN_PIXEL, AnimationNumber.FadingFrame), () =>
            {			
            }
        );
        downParts.SetCursorFade(false);
    }

    /// <summary>
    /// Reverse of downStatus; the caller's callback again runs when the down parts finish moving.
    /// </summary>
    void upStatus(Action onFinish)
    {
        m_downPartsParent.startMoveAnimationY(this, MOVE_DOWN_PIXEL, AnimationNumber.CreateMovingCountY(m_downPartsParent, MOVE_DOWN_PIXEL, AnimationNumber.FadingFrame), onFinish);
        m_commonButtons.startMoveAnimationY(this, MOVE_DOWN_PIXEL, AnimationNumber.CreateMovingCountY(m_commonButtons, MOVE_DOWN_PIXEL, AnimationNumber.FadingFrame), () =>
            {			
            }
        );
        downParts.SetCursorFade(true);
    }

    /// <summary>
    /// id is the 1-based destination id; SetChimei and the Data[] lookups use id - 1.
    /// </summary>
    void appearDialog(int id)
    {
        // Makes the next map drag rebase orig, so a drag after the dialog closes does not jump by
        // the movement made while it was open.
        mapFirstUpdate = true;

        mokutekichiDialogComponent.gameObject.SetActiveRecursively(true);
        MapData tmd = systemScene.MapDataListProp.getData(id);
        mokutekichiDialogComponent.SetChimei(id - 1);

        if (tmd != null)
        {
            string path = "common/Images/food/Materials/stufficon";
            string extPath = path + ".png_mat.unity3d";

            // The item icon material comes from the bundle or the package. Once it is loaded, the
            // four harvest rows are filled from the destination's get1–get4 item ids.
            if (ExternalDataLoader.GetIsUseExtData(extPath))
            {
                // 拡張アセットバンドルからのロード
                SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Material>(SystemScene.ForCoroutineObj, extPath,
                    (arg) =>
                    {
                        ItemData itemdata = systemScene.ItemDataListProp.getData(tmd.get1);
                        mokutekichiDialogComponent.setShukakuItem(0, itemdata.ItemNameJa, itemdata.Teku, itemdata.ItemId, arg);
                        
                        itemdata = systemScene.ItemDataListProp.getData(tmd.get2);
                        mokutekichiDialogComponent.setShukakuItem(1, itemdata.ItemNameJa, itemdata.Teku, itemdata.ItemId, arg);
                        
                        itemdata = systemScene.ItemDataListProp.getData(tmd.get3);
                        mokutekichiDialogComponent.setShukakuItem(2, itemdata.ItemNameJa, itemdata.Teku, itemdata.ItemId, arg);
                                         
                        itemdata = systemScene.ItemDataListProp.getData(tmd.get4);
                        mokutekichiDialogComponent.setShukakuItem(3, itemdata.ItemNameJa, itemdata.Teku, itemdata.ItemId, arg);
                    }
                );
            }
            else
            {
                // パッケージ内の通常ロード
                ResourceLoader<Material> tmp = new ResourceLoader<Material>();
                tmp.StartLoading(SystemScene.ForCoroutineObj, path,
                    (arg) =>
                    {
                        ItemData itemdata = systemScene.ItemDataListProp.getData(tmd.get1);
                        mokutekichiDialogComponent.setShukakuItem(0, itemdata.ItemNameJa, itemdata.Teku, itemdata.ItemId, arg);
                        
                        itemdata = systemScene.ItemDataListProp.getData(tmd.get2);
                        mokutekichiDialogComponent.setShukakuItem(1, itemdata.ItemNameJa, itemdata.Teku, itemdata.ItemId, arg);
                        
                        itemdata = systemScene.ItemDataListProp.getData(tmd.get3);
                        mokutekichiDialogComponent.setShukakuItem(2, itemdata.ItemNameJa, itemdata.Teku, itemdata.ItemId, arg);
                                         
                        itemdata = systemScene.ItemDataListProp.getData(tmd.get4);
                        mokutekichiDialogComponent.setShukakuItem(3, itemdata.ItemNameJa, itemdata.Teku, itemdata.ItemId, arg);
                    }
                );
            }
            

            // In debug mode a non-negative override replaces the duration. Otherwise it is reqMin
            // × 60 × TansakuJikanRate, truncated: reqMin 30 with rate 0.5 gives 900 seconds.
            if (DebugFlgChecker.IsDebugMode)
            {
                int debugTansakuSec = userData.DbgGetTansakuSec();

                if (debugTansakuSec >= 0)
                {
                    mokutekichiDialogComponent.setTime(debugTansakuSec);
                }
                else
                {
                    mokutekichiDialogComponent.setTime((int)((tmd.reqMin * 60) * userData.GetCurrentMogu().TansakuJikanRate()));
                }
            }
            else
            {
                mokutekichiDialogComponent.setTime((int)((tmd.reqMin * 60) * userData.GetCurrentMogu().TansakuJikanRate()));
            }

            mokutekichiDialogComponent.setManpuku(tmd.reqMan);
        }

        mokutekichiDialogComponent.FadeIn();

        m_mokutekichiGoBackButtonComponent.gameObject.SetActiveRecursively(true);
        goButton.visible = true;
        backButton.visible = true;
        goBackBg.visible = true;
        goButton.DirtyFlag = true;
        backButton.DirtyFlag = true;
        goBackBg.DirtyFlag = true;
        goButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        backButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        goBackBg.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());

        goButton.TextureSourceTop = 112;
        backButton.TextureSourceTop = 0;

        // Input stays blocked while the status bar slides down; the dialog state begins only when
        // the slide finishes.
        state = LocalState.None;
        
        downStatus(() =>
            {
                state = LocalState.MokutekichiDialog;
            }
        );
    }

    void onBackButtonDown()
    {
        SystemScene.aamc.PlayButtonClick();
    }

    void onBackButtonButton()
    {
        backButton.TextureSourceTop = 56;
        backButton.DirtyFlag = true;
    }

    /// <summary>
    /// Fades out the dialog and both buttons, deactivating them when each fade ends. Input stays
    /// blocked until the status bar has slid back up, then the map state resumes.
    /// </summary>
    void onBackButtonUp()
    {
        m_mokutekichiDialog.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () =>
            {
                mokutekichiDialogComponent.gameObject.SetActiveRecursively(false);
            }
        );
        mokutekichiDialogComponent.FadeOut();

        goButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        backButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        goBackBg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () =>
            {
                m_mokutekichiGoBackButtonComponent.setVisible(false);
            }
        );

        backButton.TextureSourceTop = 56;
        state = LocalState.None;

        upStatus(() =>
            {
                state = LocalState.Map;
            }
        );
    }

    /// <summary>
    /// Starts a Haken for the current Mogu at selHakensakiId. It may schedule an interstitial, sets
    /// the end time, rolls the Haken items and an optional Zokusei item, and deducts Manpuku. It
    /// then counts achievements, switches to the Haken view and saves.
    /// </summary>
    void beginHaken()
    {
        state = LocalState.None;

        upStatus(() =>
            {			
            }
        );

        bool canInterstitialAdv = true; // すべてのもぐが探索中か
        // 全てのもんすたーのhavestateをチェックする。
        const int standByNumForInterstitialAdv = 4; // 探検開始すると先送りされる広告の待機数

        // canInterstitialAdv stays true only if every other Mogu is already in Haken; the current
        // Mogu is skipped.
        for (int i = 0; i < userData.MogumonNum; i++)
        {
            if (userData.CurrentMogu == i)
            {
                continue;
            }
            Mogu.EnumHakenState moguState = userData.GetMogu(i).HakenState;
            if (userData.GetMogu(i) == null)
            {
                UnityEngine.Debug.Log("140114_userData.GetMogu(" + i + ") = null");
            }
            else
            {
                UnityEngine.Debug.Log("140114_moguState[" + i + "] = " + moguState);
                if (moguState != Mogu.EnumHakenState.Haken)
                {
                    canInterstitialAdv = false;
                }
            }
        }

        UnityEngine.Debug.Log("140124_SystemScene.InterstitialWaitCount = " + userData.InterstitialWaitCount);

        // Each Haken start below the threshold adds 1 to the wait count. At 4 or more, an ad is
        // scheduled only when all other Mogu are in Haken; otherwise the count is left unchanged.
        if (userData.InterstitialWaitCount >= standByNumForInterstitialAdv)
        {
            if (canInterstitialAdv)
            {
                // インタースティシャル広告を表示する
                UnityEngine.Debug.Log("140124_AdMobUtility.ShowInterstitialAdv()");
                isInterstitialOpening = true;
                userData.InterstitialWaitCount = 0;
                isInterStitialDone = false;
                // The ad is shown after a 2-second wait. If it does not open, the flag is cleared
                // at once so the Haken view does not stay in HakenInterstitial.
                Local.MonoBehaviourHelper.Wait(this, 2.0f, new Local.LocalWaiter.afterWait(() =>
                    {
                        bool isOpen = false;
                        isOpen = AdMobUtility.ShowInterstitialAdv();
                        isInterStitialDone = true;
                        if (isOpen == false)
                        {
                            isInterstitialOpening = false;
                        }
                    }
                ));
            }
        }
        else
        {
            ++userData.InterstitialWaitCount;
        }

        goButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        backButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        goBackBg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () =>
            {
                m_mokutekichiGoBackButtonComponent.setVisible(false);
            }
        );

        // HakenEnd is stored in UTC, matching calcNokoriJikan, which compares it with
        // DateTime.UtcNow.
        DateTime now = DateTime.UtcNow;
        int tansakuSec = systemScene.MapDataListProp.Data[selHakensakiId - 1].reqMin * 60;

        Mogu mogu = userData.GetCurrentMogu();

        if (DebugFlgChecker.IsDebugMode)
        {
            int debugTansakuSec = userData.DbgGetTansakuSec();
            
            if (debugTansakuSec >= 0)
            {
                tansakuSec = debugTansakuSec;
            }
            else
            {
                // Same duration rule as appearDialog, so the shown time and the real end time
                // agree. For example, reqMin 20 with rate 0.8 gives 960 seconds.
                tansakuSec = (int)((float)tansakuSec * userData.GetCurrentMogu().TansakuJikanRate());
            }
        }
        else
        {
            tansakuSec = (int)((float)tansakuSec * userData.GetCurrentMogu().TansakuJikanRate());        
        }
        userData.AddHakenSeconds(tansakuSec);

        mogu.HakenEnd = now.AddSeconds(tansakuSec);

        mogu.HakenState = Mogu.EnumHakenState.Haken;
        nextStuffSec = createNextSec();

        int itemPattern = 0;
        int itemKind = 0;

        // One Haken item plus DrinkAddShokuzai() extra. Both boost flags are then reset, so each
        // boost applies to a single Haken.
        int hakenItemKind = 1 + mogu.DrinkAddShokuzai();
        mogu.AddFoodFlg = Mogu.EnumAddFoodFlg.None;
        mogu.TansakuJikanFlg = Mogu.EnumTansakuJikanFlg.None;
        statusParts.SetEffectItem();
        statusParts.SetEffectTime();

        for (int i = 0; i < hakenItemKind; i++)
        {
            // Each item goes to one of four kinds in equal quarters: a roll below 25 gives kind 0
            // and a roll of 75 or more gives kind 3.
            itemPattern = RandomUtil.GetMTRandomInt(100);
            if (itemPattern < 25)
            {
                itemKind = 0;
            }
            else if (itemPattern < 50)
            {
                itemKind = 1;
            }
            else if (itemPattern < 75)
            {
                itemKind = 2;
            }
            else
            {
                itemKind = 3;
            }

            mogu.GetHakenItemNum[itemKind]++;
        }

        mogu.GetZokuseiItem = -1;
        // A low roll grants a Zokusei item when the Mogu's ShinkaData allows any. Otherwise
        // GetZokuseiItem stays -1.
        int zokuseiPattern = RandomUtil.GetMTRandomInt(100);
        if (zokuseiPattern < 25)
        {
            ShinkaData tmd = systemScene.ShinkaDataListProp.getData(mogu.IntId);

            int ableZokuseiItemNum = 0;
            int zokuseiCount = itemDataList.ZokuseiItemNum;
            // First pass: counts the allowed Zokusei items. Second pass: walks them again and
            // stops at the rand-th allowed one. With flags [F, T, F, T], two are allowed, and rand
            // 1 selects index 3.
            for (int k = 0; k < zokuseiCount; k++)
            {
                if (tmd.getZokuseiItem[k])
                {
                    ableZokuseiItemNum++;
                }
            }

            if (ableZokuseiItemNum != 0)
            {
                int rand = 0;

                if (ableZokuseiItemNum == 1)
                {
                    rand = 0;
                }
                else
                {
                    rand = RandomUtil.GetMTRandomInt(ableZokuseiItemNum);
                }

                int selZokuseiItemNum = 0;
                ableZokuseiItemNum = 0;

                for (int k = 0; k < zokuseiCount; k++)
                {
                    if (tmd.getZokuseiItem[k])
                    {
                        if (ableZokuseiItemNum == rand)
                        {
                            selZokuseiItemNum = k;
                            break;
                        }
                        ableZokuseiItemNum++;
                    }
                }
                print("m.GetZokuseiItem = " + selZokuseiItemNum);
                mogu.GetZokuseiItem = selZokuseiItemNum;
            }
            else
            {
                mogu.GetZokuseiItem = -1;
            }
        }

        // Manpuku is spent by the destination's requirement after the Haken has been set up.
        MapData data = systemScene.MapDataListProp.getData(mogu.HakensakiId);
        userData.UseManpuku(data.reqMan);

        userData.AddHakenCount();

        // 回数　実績チェック
        AchievementCode.AchievementCheck(userData, 9, () => userData.HakenCount >= 1);
        // Each threshold achievement is checked against the total Haken count after this start has
        // been added.
        AchievementCode.AchievementCheck(userData, 10, () => userData.HakenCount >= 10);
        AchievementCode.AchievementCheck(userData, 11, () => userData.HakenCount >= 20);
        AchievementCode.AchievementCheck(userData, 12, () => userData.HakenCount >= 40);
        AchievementCode.AchievementCheck(userData, 13, () => userData.HakenCount >= 100);
        AchievementCode.AchievementCheck(userData, 14, () => userData.HakenCount >= 200);
        
        // 地方　実績チェック
        userData.MapHakenCountData.AddMapHakenCount(MapScene.MapId.MapIdBokuranoMachi, mogu.HakensakiId);
        AchievementCode.AchievementCheck(userData, 15, () => userData.MapHakenCountData.GetIsMapTouha(MapScene.MapId.MapIdBokuranoMachi,
                                                                                                      systemScene.MapDataListProp));
        
        // The Haken assets start loading before the markers are destroyed, and the save is written
        // after the Mogu's Haken fields are final.
        setHakenMode();
        DestroyMap();

        print("SaveInstanceData :: MapScene_HakenKaishi");        
        GameDataInstance.TryLoad().SaveInstanceData();
        
        m_mokutekichiDialog.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () =>
            {
                mokutekichiDialogComponent.gameObject.SetActiveRecursively(false);
                Debug.Log("140114_FadeoutEnd");
                Debug.Log("140114_userData.MogumonNum = " + userData.MogumonNum);
            }
        );
        mokutekichiDialogComponent.FadeOut();
    }

    /// <summary>
    /// Only the marker prefab is loaded here; isMapLoaded also waits for mapNameMat from localize.
    /// </summary>
    void startMapLoading()
    {
        mokutekichiSetLoader.StartLoading(this, "common/Prefabs/MokutekichiSet");
    }

    void startHakenLoading()
    {
        moguSetLoader.StartLoading(this, "common/Prefabs/MogumonSpriteSet");
        hakenBgLoader.StartLoading(this, "common/Prefabs/HakenBG");
        nokorijikanLoader.StartLoading(this, "common/Prefabs/Nokorijikan");
        stuffItemNameLoader.StartLoading(this, "common/Prefabs/StuffItemName");
    }

    void initMap()
    {
        downParts.updateMessage();
        CreateMapMode();
    }

    /// <summary>
    /// Only the first init of any mode starts the scene fade-in; isFadeDone keeps later mode
    /// switches from fading in again.
    /// </summary>
    void initHaken()
    {
        if (!isFadeDone)
        {
            SystemScene.fpp.PrepareFadeInState(() =>
                {

                }
            );
        }
        isFadeDone = true;
        // The Haken parent is shown and the map parent hidden, so only one view renders at a time.
        hakenParent.SetActiveRecursively(true);

        m_mapParent.SetActiveRecursively(false);

        moguSet = Instantiate(moguSetLoader.Resource) as GameObject;
        moguSetComponent = moguSet.GetComponent<MoguSpriteSet>();
        moguSet.transform.parent = hakenParent.transform;
        m_hakenBG = Instantiate(hakenBgLoader.Resource) as GameObject;
        m_hakenBG.transform.parent = hakenParent.transform;
        hakenBgComponent = m_hakenBG.GetComponent<HakenBG>();
        hakenBgComponent.setHakenBgData(userData.GetCurrentMogu().HakensakiId);
        hakenBgComponent.MapSceneObj = this;
        // Fixed local position for the Mogu sprite in the Haken view.
        Vector2 pos = new Vector2(0f, 40f);
        moguSetComponent.setPosition(pos);
        moguSetComponent.SetMoguAnime(MoguSprite.EnumAnimType.HAKEN);
        moguSetComponent.ApplyCurrentMoguData();

        goNokorijikan = Instantiate(nokorijikanLoader.Resource) as GameObject;
        goNokorijikan.transform.parent = hakenParent.transform;
        nokorijikan = goNokorijikan.GetComponent<NokorijikanComponent>();
        goNokorijikan.transform.parent = hakenParent.transform;
        nokorijikan.SetMaterial(gamen0101MatLoader.Resource);

        // The stuff name TextMesh starts hidden; SetStuffItemName shows it.
        GameObject stuffNameObj = Instantiate(stuffItemNameLoader.Resource) as GameObject;
        stuffItemName = stuffNameObj.GetComponent<TextMesh>();
        stuffItemName.gameObject.SetActiveRecursively(false);

        downParts.updateMessage();
    }

    /// <summary>
    /// Instantiates the result list under SeikaListParent and gives it the gamen_01_03 material;
    /// SeikaListInit guarantees both assets are loaded.
    /// </summary>
    void initSeikaList()
    {
        if (!isFadeDone)
        {
            SystemScene.fpp.PrepareFadeInState(() =>
                {			
                }
            );
        }
        isFadeDone = true;

        goSeikaList = Instantiate(seikaListLoader.Resource) as GameObject;
        goSeikaList.transform.parent = SystemScene.InstantiateObjects.transform;

        seikaList = goSeikaList.GetComponent<List>();
        seikaList.gameObject.transform.parent = seikaListParent.transform;
        seikaList.SetMaterial(gamen0103MatLoader.Resource);
    }

    /// <summary>
    /// Loading starts now; onUpdate's HakenInit case runs initHaken once isHakenLoaded is true.
    /// </summary>
    public void setHakenMode()
    {
        state = LocalState.HakenInit;
        startHakenLoading();
    }

    /// <summary>
    /// Destroys every Haken-view object that exists and clears the component references, so later
    /// null checks skip them. It then unloads three of the Haken loaders.
    /// </summary>
    public void DestroyHaken()
    {
        moguSetComponent = null;

        if (moguSet != null)
        {
            destroySafety(moguSet);
        }

        nokorijikan = null;

        if (goNokorijikan != null)
        {
            destroySafety(goNokorijikan);
        }

        if (hakenBgComponent != null)
        {
            hakenBgComponent.destroySafetyBg();
            hakenBgComponent = null;
        }

        if (m_hakenBG != null)
        {
            destroySafety(m_hakenBG);
        }

        if (stuffItemName != null)
        {
            destroySafety(stuffItemName.gameObject);
        }

        moguSetLoader.UnLoadAsset();
        nokorijikanLoader.UnLoadAsset();
        hakenBgLoader.UnLoadAsset();
    }

    /// <summary>
    /// Builds a marker for each destination the current Mogu's level allows and registers the map
    /// drag handler. The dialog button handlers are registered on the first call only.
    /// </summary>
    public void CreateMapMode()
    {
        if (!isFadeDone)
        {
            SystemScene.fpp.PrepareFadeInState(() =>
                {			
                }
            );
        }
        isFadeDone = true;

        mapFirstUpdate = true;

        mokutekichiNum = systemScene.MapDataListProp.Data.Count;
        mokutekichi = new GameObject[mokutekichiNum];
        mokutekichiComponent = new MokutekichiComponent[mokutekichiNum];

        Vector3 v;
        GameObject tmpParent = GameObject.Find("Mokutekichi");
        Mogu mogu = userData.GetCurrentMogu();
        int moguLv = systemScene.ShinkaDataListProp.getData(mogu.IntId).Lv;
        MapDataList mapData = systemScene.MapDataListProp;
        // The marker parent is reset to the origin. Marker positions are computed against
        // mapDefLeft and mapDefTop, and updateMoveMap later shifts the parent by the scroll
        // relative to them.
        m_mokutekichiParent.transform.localPosition = new Vector3(0f, 0f, 0f);

        // 目的地ダイアログにもTextMeshコンポーネントにマテリアルを指定できるよう、
        // 各場所ごとに、場所名マテリアルを持つようにする。
        // 但し、共通マテリアルかわからないので、一つずつロードはしない。
        // 最初に全場所名を表示するボタンにマテリアルを設定して、
        // そのマテリアルで「Create」を行っておく。

        for (int i = 0; i < mokutekichiNum; i++)
        {
            // Destinations whose required level is above the Mogu's level get no marker. Their
            // array entries stay null, which is why later loops check for null.
            if (moguLv < mapData.getData(i + 1).reqLv)
            {
                continue;
            }

            mokutekichi[i] = Instantiate(mokutekichiSetLoader.Resource) as GameObject;
            mokutekichi[i].transform.parent = tmpParent.transform;
            mokutekichiComponent[i] = mokutekichi[i].GetComponent<MokutekichiComponent>();

            v = mokutekichi[i].transform.localPosition;
            // Converts map-image coordinates to screen-centred coordinates, flipping y and
            // subtracting the baseline scroll, so a marker sits on its spot in the image while the
            // map is at the baseline.
            v.x = systemScene.MapDataListProp.getData(i + 1).posX - Define.SCREEN_WIDTH / 2.0f - mapDefLeft;
            v.y = -(systemScene.MapDataListProp.getData(i + 1).posY - Define.SCREEN_HEIGHT / 2.0f) + mapDefTop;
            mokutekichi[i].transform.position = v;
            float ribbonX = systemScene.MapDataListProp.getData(i + 1).ribbonX - Define.SCREEN_WIDTH / 2.0f - mapDefLeft;
            float ribbonY = -(systemScene.MapDataListProp.getData(i + 1).ribbonY - Define.SCREEN_HEIGHT / 2.0f) + mapDefTop;

            mokutekichiComponent[i].SetRibbonPos(ribbonX, ribbonY);

            mokutekichiComponent[i].SetRibbonYama(systemScene.MapDataListProp.getData(i + 1).isRibbonYama);
            Vector3 s = mokutekichiComponent[i].CollisionRect.gameObject.transform.localScale;
            s.x = systemScene.MapDataListProp.Data[i].imgW;
            s.y = systemScene.MapDataListProp.Data[i].imgH;
            mokutekichiComponent[i].CollisionRect.gameObject.transform.localScale = s;
            mokutekichiComponent[i].CollisionRect.DirtyFlag = true;
            mokutekichiComponent[i].setMokutekichiActive(systemScene.MapDataListProp.Data[i].isActive);
            mokutekichiComponent[i].SetMokutekichiText(i);
            mokutekichiComponent[i].SetMaterial(mapNameMat);

            mokutekichiComponent[i].setVisible(true);
        }

        // Dragging scrolls the map: Left goes down as the pointer moves right, and Top goes up as
        // it moves up. Each step uses the movement since the previous event, then updateMoveMap
        // clamps it and moves the markers.
        m_mapPoly.AddMouseCallback((UserInput.KeyState ket, String str) =>
            {
                if (str.CompareTo("MapScene") != 0)
                {
                    return;
                }
                if (state == LocalState.Map)
                {
                    switch (ket)
                    {
                        case UserInput.KeyState.Up:
                            break;
                        case UserInput.KeyState.Down:
                            isMapTouchStart = true;
                            isMapTouching = true;
                            orig = UserInput.MousePositionRay.origin;
                            break;
                        case UserInput.KeyState.Button:
                            isMapTouching = true;
                            if (isMapTouchStart)
                            {
                                // A press that moves more than 5 units on either axis counts as a
                                // drag, so releasing over a marker no longer opens its dialog.
                                Vector3 diff = touchStartPos - UserInput.MousePositionRay.origin;
                                if (Mathf.Abs(diff.x) > 5f || Mathf.Abs(diff.y) > 5f)
                                {
                                    isMokutekichiJump = false;
                                }
                                Vector3 v1 = UserInput.MousePositionRay.origin - orig;
                                orig = UserInput.MousePositionRay.origin;
                                m_mapPoly.TextureSourceLeft -= v1.x;
                                m_mapPoly.TextureSourceTop += v1.y;
                                updateMoveMap();
                            }
                            break;
                    }
                }
            }
        );

        for (int k = 0; k < mokutekichiNum; k++)
        {
            if (mokutekichiComponent[k] == null)
            {
                continue;
            }
            // The 1-based destination id is captured for this marker's callbacks.
            int id = k + 1;

            mokutekichiComponent[k].CollisionRect.AddOnMouseUpCallback("MapScene", (string arg1, UserInput.KeyState arg2) =>
                {
                    if (arg1.CompareTo("MapScene") != 0)
                    {
                        return true;
                    }

                    if (isMokutekichiJump == false)
                    {
                        return true;
                    }

                    // Releases in the strip below y = 12 are ignored. The jump flag is cleared
                    // after any release, so each selection needs a new press.
                    if (isInMap())
                    {
                        selHakensakiId = id;
                        userData.GetCurrentMogu().HakensakiId = selHakensakiId;
                        appearDialog(selHakensakiId);
                    }
                    isMokutekichiJump = false;

                    return true;
                }
            );
            mokutekichiComponent[k].CollisionRect.AddOnMouseDownCallback("MapScene", (string arg1, UserInput.KeyState arg2) =>
                {
                    if (arg1.CompareTo("MapScene") != 0)
                    {
                        return true;
                    }
                    
                    if (isInMap())
                    {
                        isMokutekichiJump = true;
                        touchStartPos = UserInput.MousePositionRay.origin;
                        SystemScene.aamc.PlayButtonClick();
                    }
                
                    return true;
                }
            );
        }

        if (isAddMapCallback)
        {
            return;
        }

        // Back button: a press plays the click, holding shows the pressed texture, and a release
        // closes the dialog and rebases orig for the next drag.
        backButton.AddOnMouseDownCallback("MokutekichiDialog", (string arg1, UserInput.KeyState arg2) =>
            {
                onBackButtonDown();
                return true;
            }
        );
        backButton.AddOnMouseButtonCallback("MokutekichiDialog", (string arg1, UserInput.KeyState arg2) =>
            {
                if (arg1.CompareTo("MokutekichiDialog") != 0)
                {
                    return true;
                }
                onBackButtonButton();
                return true;
            }
        );
        backButton.AddOnMouseUpCallback("MokutekichiDialog", (string arg1, UserInput.KeyState arg2) =>
            {
                if (arg1.CompareTo("MokutekichiDialog") != 0)
                {
                    return true;
                }
                onBackButtonUp();
                orig = UserInput.MousePositionRay.origin;
                print("orig = " + orig);
                print("UserInput.MousePositionRay.origin = " + UserInput.MousePositionRay.origin);
                return true;
            }
        );
        goButton.AddOnMouseDownCallback("MokutekichiDialog", (string arg1, UserInput.KeyState arg2) =>
            {
                SystemScene.aamc.PlayButtonClick();
                return true;
            }
        );
        goButton.AddOnMouseButtonCallback("MokutekichiDialog", (string arg1, UserInput.KeyState arg2) =>
            {
                if (arg1.CompareTo("MokutekichiDialog") != 0)
                {
                    return true;
                }
                goButton.TextureSourceTop = 168;
                goButton.DirtyFlag = true;
                return true;
            }
        );
        // A release of the go button starts the Haken for the selected destination.
        goButton.AddOnMouseUpCallback("MokutekichiDialog", (string arg1, UserInput.KeyState arg2) =>
            {
                if (arg1.CompareTo("MokutekichiDialog") != 0)
                {
                    return true;
                }
                beginHaken();
                return true;
            }
        );
        isAddMapCallback = true;
    }

    /// <summary>
    /// Restores the baseline scroll and starts the marker load; onUpdate's MapInit case calls
    /// initMap when it is ready.
    /// </summary>
    public void SetMapMode()
    {
        state = LocalState.MapInit;
        m_mapParent.SetActiveRecursively(true);
        startMapLoading();
        m_mapPoly.TextureSourceLeft = mapDefLeft;
        m_mapPoly.TextureSourceTop = mapDefTop;
        m_mapPoly.DirtyFlag = true;
    }

    /// <summary>
    /// Hides both the Haken and map views and starts loading the list prefab.
    /// </summary>
    public void SetSeikaListMode()
    {
        state = LocalState.SeikaListInit;
        hakenParent.SetActiveRecursively(false);
        m_mapParent.SetActiveRecursively(false);
        seikaListLoader.StartLoading(this, "common/Prefabs/List");
    }

    /// <summary>
    /// Pointer y below 12 counts as outside the map area, both for drags and for marker presses.
    /// </summary>
    bool isInMap()
    {
        if (UserInput.MousePositionRay.origin.y < 12f)
        {
            return false;
        }
        return true;
    }

    public void DestroySeikaList()
    {
        seikaList = null;

        if (goSeikaList != null)
        {
            destroySafety(goSeikaList);
        }
        seikaListLoader.UnLoadAsset();

        if (null != seikaList)
        {
            seikaList.DestroySafety();
        }
    }

    /// <summary>
    /// Destroys each marker that was created and unloads the marker prefab; CreateMapMode builds
    /// them again.
    /// </summary>
    public void DestroyMap()
    {
        for (int i = 0; i < mokutekichiNum; i++)
        {
            if (mokutekichi[i] != null)
            {
                destroySafety(mokutekichi[i]);
            }
        }
        mokutekichiSetLoader.UnLoadAsset();
    }

    /// <summary>
    /// Also waits for the gamen_01_01 material used by the countdown and for every stuff material,
    /// so no pickup can spawn before its material exists.
    /// </summary>
    bool isHakenLoaded()
    {
        if (!moguSetLoader.IsDone)
        {
            return false;
        }
        if (nokorijikanLoader.IsDone == false)
        {
            return false;
        }
        if (!hakenBgLoader.IsDone)
        {
            return false;
        }
        if (gamen0101MatLoader.IsDone == false)
        {
            return false;
        }
        if (stuffItemNameLoader.IsDone == false)
        {
            return false;
        }
        for (int i = 0; i < moguNumMax; i++)
        {
            for (int j = 0; j < stuffMaxNum; j++)
            {
                if (stuffMatLoader[i, j].IsDone == false)
                {
                    return false;
                }
            }
        }
        return true;
    }

    bool isMapLoaded()
    {
        if (!mokutekichiSetLoader.IsDone)
        {
            return false;
        }

        if (mapNameMat == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Tears down every mode; called before leaving the scene.
    /// </summary>
    void Destroy()
    {
        DestroyMap();
        DestroyHaken();
        DestroySeikaList();
    }

    void updateMoveMap()
    {
        if (!isInMap())
        {
            return;
        }

        // Rebases after the dialog or a new map, so the first step is measured from the current
        // pointer.
        if (mapFirstUpdate)
        {
            mapFirstUpdate = false;
            orig = UserInput.MousePositionRay.origin;
        }

        Vector3 vec = UserInput.MousePositionRay.origin - orig;
        print("UserInput.MousePositionRay.origin = ( " + UserInput.MousePositionRay.origin.x + " , " + UserInput.MousePositionRay.origin.y);
        print("orig = ( " + orig.x + " , " + orig.y);

        // The texture source is kept inside [0, MAP_MAX − size] on both axes. At the far edges
        // orig is also rebased, so pulling past the edge is not stored as pending movement.
        if (m_mapPoly.TextureSourceLeft - vec.x < MAP_MIN_X)
        {
            m_mapPoly.TextureSourceLeft = MAP_MIN_X;
        }
        if (m_mapPoly.TextureSourceTop + vec.y < MAP_MIN_Y)
        {
            m_mapPoly.TextureSourceTop = MAP_MIN_Y;
        }
        if (m_mapPoly.TextureSourceLeft + m_mapPoly.TextureSourceWidth > MAP_MAX_X)
        {
            m_mapPoly.TextureSourceLeft = MAP_MAX_X - m_mapPoly.TextureSourceWidth;
            m_mapPoly.DirtyFlag = true;
            orig = UserInput.MousePositionRay.origin;
        }
        if (m_mapPoly.TextureSourceTop + vec.y + m_mapPoly.TextureSourceHeight > MAP_MAX_Y)
        {
            m_mapPoly.TextureSourceTop = MAP_MAX_Y - m_mapPoly.TextureSourceHeight;
            m_mapPoly.DirtyFlag = true;
            orig = UserInput.MousePositionRay.origin;
        }

        // The markers move opposite to the texture scroll, measured from the baseline. If Left
        // goes from 70 to 100, the parent moves to x = −30 and the markers follow the image.
        float x = -(m_mapPoly.TextureSourceLeft - mapDefLeft);
        float y = m_mapPoly.TextureSourceTop - mapDefTop;
        
        m_mokutekichiParent.transform.localPosition = new Vector3(x, y, 0f);

        print("dif = ( " + vec.x + " , " + vec.y);
        m_mapPoly.DirtyFlag = true;
    }

    /// <summary>
    /// Loads the per-language materials: Japanese paths when LanguageChecker reports Japanese,
    /// English otherwise. The buttons and Mogu icon stay hidden until the gamen_01_01 material is
    /// applied to them.
    /// </summary>
    void localize()
    {
        setVisible(false);

        gamen0101MatLoader = new ResourceLoader<Material>();
        gamen0102MatLoader = new ResourceLoader<Material>();
        gamen0103MatLoader = new ResourceLoader<Material>();
        shMapNameMatLoader = new ResourceLoader<Material>();

        string gamen0101MatPath = string.Empty;
        string gamen0102MatPath = string.Empty;
        string gamen0103MatPath = string.Empty;
        string shMapNameMatpath = string.Empty;

        if (LanguageChecker.IsJapanese)
        {
            gamen0101MatPath = "ja/Images/gamen/Materials/gamen_01_01ja";
            gamen0102MatPath = "ja/Images/gamen/Materials/gamen_01_02ja";
            gamen0103MatPath = "ja/Images/gamen/Materials/gamen_01_03ja";
            shMapNameMatpath = "ja/Images/search_map/Materials/sh_map_01_name_ja";
        }
        else
        {
            gamen0101MatPath = "en/Images/gamen/Materials/gamen_01_01en";
            gamen0102MatPath = "en/Images/gamen/Materials/gamen_01_02en";
            gamen0103MatPath = "en/Images/gamen/Materials/gamen_01_03en";
            shMapNameMatpath = "en/Images/search_map/Materials/sh_map_01_name_en";
        }

        gamen0101MatLoader.StartLoading(this, gamen0101MatPath, 
            (arg) =>
            {
                Material mat = gamen0101MatLoader.Resource;
                goButton.SetMaterial(mat);
                backButton.SetMaterial(mat);
                goBackBg.SetMaterial(mat);
                downParts.SetMaterial(mat);
                setVisible(true);
            }
        );

        string intermediateGamen0102MatPath = gamen0102MatPath;
        string extGamen0102MatPath = intermediateGamen0102MatPath + ".png_mat.unity3d";

        // The same check-bundle-then-package choice as the map texture, used for gamen_01_02 and
        // for the map name material that isMapLoaded waits on.
        if (ExternalDataLoader.GetIsUseExtData(extGamen0102MatPath))
        {
            // 拡張アセットバンドルからのロード
            SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Material>(SystemScene.ForCoroutineObj, extGamen0102MatPath,
                                                                                      (arg) =>
                                                                                      {
                                Gamen0102Mat = arg;
                            }
            );
        }
        else
        {
            // パッケージ内の通常ロード
            gamen0102MatLoader.StartLoading(this, gamen0102MatPath,
                                             (arg) =>
            {
                Gamen0102Mat = arg;
            }
            );
        }

        gamen0103MatLoader.StartLoading(this, gamen0103MatPath, 
            (arg) =>
            {
                
            }
        );
        
        string intermediateShMapPath = shMapNameMatpath;
        string extShMapPath = intermediateShMapPath + ".png_mat.unity3d";
        if (ExternalDataLoader.GetIsUseExtData(extShMapPath))
        {
            // 拡張アセットバンドルからのロード
            SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Material>(SystemScene.ForCoroutineObj, extShMapPath,
                (arg) =>
                {
                    mapNameMat = arg;
                }
            );
        }
        else
        {
            // パッケージ内の通常ロード
            shMapNameMatLoader.StartLoading(SystemScene.ForCoroutineObj, shMapNameMatpath, 
                (arg) =>
                {
                    mapNameMat = arg;
                }
            );
        }

        // The status parts use a shared material held by systemScene rather than one loaded here.
        Material mat2 = systemScene.GamenAllMat;
        statusParts.SetMaterial(mat2);
    }

    /// <summary>
    /// Shows up to two one-time explanation dialogs in order, skipping any already marked done in
    /// userData. The current state is saved and StuffItemInfoDialog set, then the saved state is
    /// restored when the last dialog closes.
    /// </summary>
    public void OpenStuffItemInfoDialog()
    {
        Debug.Log("131225_IsStuffItemInfo_1_Done = " + userData.IsStuffItemInfo_1_Done);
        Debug.Log("131225_IsStuffItemInfo_2_Done = " + userData.IsStuffItemInfo_2_Done);

        if (userData.IsStuffItemInfo_1_Done == false)
        {
            LocalState prev = state;
            state = LocalState.StuffItemInfoDialog;
            
            MesWin05Component.OpenOKDialog(SystemScene.ForCoroutineObj, () =>
                {
                    if (userData.IsStuffItemInfo_2_Done == false)
                    {
                        stuffInfoDialog2(prev);
                    }
                    else
                    {
                        state = prev;
                    }
                    userData.IsStuffItemInfo_1_Done= true;
                    Debug.Log("131225_IsStuffItemInfo_1_Done->true");
                }, systemScene.DialogMsgDataListProp.getData("gamen01_005").Msg
            );
        } 
        else if (userData.IsStuffItemInfo_2_Done == false)
        {
            LocalState prev = state;
            state = LocalState.StuffItemInfoDialog;
            stuffInfoDialog2(prev);
        }
    }

    void stuffInfoDialog2(LocalState prev)
    {
        MesWin05Component.OpenOKDialog(SystemScene.ForCoroutineObj, () =>
            {
                state = prev;
                userData.IsStuffItemInfo_2_Done = true;
                Debug.Log("131225_IsStuffItemInfo_2_Done->true");
            }, systemScene.DialogMsgDataListProp.getData("gamen01_006").Msg
        );
    }

    /// <summary>
    /// Shows the pickup message, with {name} replaced by str, at full opacity, then fades it out.
    /// Each call cancels the previous fade and bumps the timestamp token, so only the latest call's
    /// delayed fade runs.
    /// </summary>
    public void SetStuffItemName(string str)
    {
        if (stuffItemName == null)
        {
            return;
        }

        if (stuffNameFadingNo >= 0)
        {
            TextMeshHelper.StopFading(stuffNameFadingNo);
        }

        stuffItemName.SetRenderColorAlpha(1f);
        stuffItemName.gameObject.SetActiveRecursively(true);
        DialogMsgData tmd = systemScene.DialogMsgDataListProp.getData("gamen01_004");

        if (tmd != null)
        {
            string message = tmd.Msg.Replace("{name}", str);
            stuffItemName.text = message;
        }

        stuffItemNameAppearTime = DateTime.Now;
        DateTime threadDatetime = stuffItemNameAppearTime;

        // After 1 second, a wait whose captured time still matches the token starts a fade from 1
        // to 0 over 4, and the text is deactivated when the fade ends.
        MonoBehaviourHelper.Wait(this, 1.0f, new LocalWaiter.afterWait(() =>
        {
            // 期待されたスレッドか
            if (threadDatetime != stuffItemNameAppearTime)
            {
                return;
            }

            stuffNameFadingNo = stuffItemName.StartAlphaFadingInt(SystemScene.ForCoroutineObj, new AnimationNumber(1f, 0f, 4f), () =>
                {
                    stuffItemName.gameObject.SetActiveRecursively(false);
                });
        }));
    }

    /// <summary>
    /// Shows or hides the dialog buttons and the Mogu icon together; localize hides them until
    /// their material is ready.
    /// </summary>
    void setVisible(bool b)
    {
        goButton.visible = b;
        backButton.visible = b;
        goBackBg.visible = b;
        moguIcon.visible = b;
        goButton.DirtyFlag = true;
        backButton.DirtyFlag = true;
        goBackBg.DirtyFlag = true;
        moguIcon.DirtyFlag = true;
    }

    private int calcNokoriJikan()
    {
        // HakenEnd is in UTC, so the remaining time is measured against UtcNow.
        DateTime now = DateTime.UtcNow; // 残りは純粋な開始時間と純粋な終了時間との比較でないとだめなのでUtcにする
        if (nokorijikan != null)
        {
            // Each displayed field is clamped at 0 so an expired Haken shows 00:00:00. With 1 h 2
            // min 5 s left, the fields show 01, 02, 05 and the return value is 3725.
            int nokoriHours = (userData.GetCurrentMogu().HakenEnd - now).Hours;
            int nokoriMinutes = (userData.GetCurrentMogu().HakenEnd - now).Minutes;
            int nokoriSecond = (userData.GetCurrentMogu().HakenEnd - now).Seconds;

            if (nokoriHours < 0)
            {
                nokoriHours = 0;
            }
            if (nokoriMinutes < 0)
            {
                nokoriMinutes = 0;
            }
            if (nokoriSecond < 0)
            {
                nokoriSecond = 0;
            }

            nokorijikan.Hour.text = string.Format("{0:00}", nokoriHours);
            nokorijikan.Minute.text = string.Format("{0:00}", nokoriMinutes);
            nokorijikan.Second.text = string.Format("{0:00}", nokoriSecond);
        }

        // Truncated total seconds left; negative once HakenEnd has passed, which is why the spawn
        // check requires at least 10.
        int nowSecond = (int)(userData.GetCurrentMogu().HakenEnd - now).TotalSeconds;
        return nowSecond;
    }

    private void checkKoushinMark()
    {
        if (userData.IsKoushin)
        {
            koushinMarkSonota.visible = true;
        }
        else
        {
            koushinMarkSonota.visible = false;
        }
        koushinMarkSonota.DirtyFlag = true;
    }

    private void checkZukanKoushinMark()
    {
        // The Zukan badge is shown when any of the three Zukan sections has news.
        if (userData.GetIsZukanKoushin() || userData.GetIsZukanRyouriKoushin() || userData.GetIsZukanOmoideKoushin())
        {
            koushinMarkZukan.visible = true;
        }
        else
        {
            koushinMarkZukan.visible = false;
        }
        koushinMarkZukan.DirtyFlag = true;
    }

    /// <summary>
    /// Hides each arrow whose map edge has been reached, then runs a blink cycle over all four
    /// arrows.
    /// </summary>
    void updateArrow()
    {
        upArrow.visible = true;
        downArrow.visible = true;
        rightArrow.visible = true;
        leftArrow.visible = true;

        if (m_mapPoly.TextureSourceLeft == 0)
        {
            leftArrow.visible = false;
        }
        if (m_mapPoly.TextureSourceTop == 0)
        {
            upArrow.visible = false;
        }
        if (m_mapPoly.TextureSourceLeft + m_mapPoly.TextureSourceWidth == MAP_MAX_X)
        {
            rightArrow.visible = false;
        }
        if (m_mapPoly.TextureSourceTop + m_mapPoly.TextureSourceHeight == MAP_MAX_Y)
        {
            downArrow.visible = false;
        }

        // Counter values 0–3 show the arrows fully. Values 4–6 move them out by 4/3 per frame, 4
        // units in all, and 7–9 hold. Values 10–12 fade the alpha to 2/3, 1/3 and 0, and 13–23
        // keep them hidden. At 24 the counter, alpha and offset reset, giving a 24-frame loop.
        if (arrowCounter > 23)
        {
            arrowCounter = 0;
            upArrow.SetAlpha(1);
            downArrow.SetAlpha(1);
            rightArrow.SetAlpha(1);
            leftArrow.SetAlpha(1);
            arrowPos = 0f;
        }
        else if (arrowCounter > 12)
        {
            upArrow.SetAlpha(0);
            downArrow.SetAlpha(0);
            rightArrow.SetAlpha(0);
            leftArrow.SetAlpha(0);
        }
        else if (arrowCounter > 9)
        {
            float alpha = 1f - ((arrowCounter - 9) / 3f);
            upArrow.SetAlpha(alpha);
            downArrow.SetAlpha(alpha);
            rightArrow.SetAlpha(alpha);
            leftArrow.SetAlpha(alpha);
        }
        else if (arrowCounter > 6)
        {

        }
        else if (arrowCounter > 3)
        {
            arrowPos += 4f / 3f;
        }
        else
        {
            upArrow.SetAlpha(1);
            downArrow.SetAlpha(1);
            rightArrow.SetAlpha(1);
            leftArrow.SetAlpha(1);
        }
        arrowCounter++;

        // Rest positions of the four arrows; the offset pushes each arrow outward along its own
        // direction.
        Vector3 defUp = new Vector3(0f, 223f, 200f);
        Vector3 defDown = new Vector3(0f, 25f, 200f);
        Vector3 defRight = new Vector3(143f, 124f, 200f);
        Vector3 defLeft = new Vector3(-143f, 124, 200f);

        if (upArrow != null)
        {
            upArrow.SetLocalPosition(defUp.x, defUp.y + arrowPos);
        }
        if (downArrow != null)
        {
            downArrow.SetLocalPosition(defDown.x, defDown.y - arrowPos);
        }
        if (rightArrow != null)
        {
            rightArrow.SetLocalPosition(defRight.x + arrowPos, defRight.y);
        }
        if (leftArrow != null)
        {
            leftArrow.SetLocalPosition(defLeft.x - arrowPos, defLeft.y);
        }
        upArrow.DirtyFlag = true;
        downArrow.DirtyFlag = true;
        rightArrow.DirtyFlag = true;
        leftArrow.DirtyFlag = true;
    }

    #region stuff_item
    /// <summary>
    /// Records the item id and starts loading the StuffItem prefab into slot [no, number]. The id
    /// is read when the load finishes.
    /// </summary>
    public void CreateStuffItem(string i_id, int no, int number)
    {
        stuffId = i_id;
        startLoadingStuff(no, number);
    }

    void startLoadingStuff(int i, int k)
    {
        stuffLoader[i, k].StartLoading(this, "common/Prefabs/StuffItem", (arg) =>
            {
                setupStuffItem(i, k);
            }
        );
    }

    /// <summary>
    /// Instantiates the pickup, gives it this scene and the slot's own material when that has
    /// loaded, starts its movement at HakenBG's speed and plays the appear sound.
    /// </summary>
    void setupStuffItem(int i, int k)
    {
        goStuffItem[i, k] = Instantiate(stuffLoader[i, k].Resource) as GameObject;
        m_stuffItem[i, k] = goStuffItem[i, k].GetComponent<StuffItem>();
        m_stuffItem[i, k].MapSceneObj = this;
        if (stuffMats[i, k] != null)
        {
            m_stuffItem[i, k].SetMaterial(stuffMats[i, k]);
        }
        m_stuffItem[i, k].startMove(HakenBG.stuffItemSpeed, stuffId);
        SystemScene.aamc.PlayShutugenStuffItem();
    }

    /// <summary>
    /// Clears the reference before destroying and unloading each occupied slot, so IsStuffItemMax
    /// and the spawn logic treat the slot as free straight away.
    /// </summary>
    public void destroySafetyStuffItem()
    {
        for (int i = 0; i < moguNumMax; i++)
        {
            for (int j = 0; j < stuffMaxNum; j++)
            {
                if (m_stuffItem[i, j] != null)
                {
                    m_stuffItem[i, j] = null;
                    destroySafety(goStuffItem[i, j]);
                    stuffLoader[i, j].UnLoadAsset();
                }
            }
        }
    }

    /// <summary>
    /// Same release as the all-slot version, for one slot.
    /// </summary>
    public void destroySafetyStuffItem(int i, int k)
    {
        if (m_stuffItem[i, k] != null)
        {
            m_stuffItem[i, k] = null;
            destroySafety(goStuffItem[i, k]);
            stuffLoader[i, k].UnLoadAsset();
        }
    }

    /// <summary>
    /// Shows or hides both pickups of one Mogu row; used when switching Mogu so only the current
    /// Mogu's items are visible.
    /// </summary>
    public void setVisibleStuffItem(int i, bool b)
    {
        for (int j = 0; j < stuffMaxNum; j++)
        {
            if (m_stuffItem[i, j] != null)
            {
                print("setVisibleStuffItem " + i + " " + b);
                m_stuffItem[i, j].SetVisible(b);
            }
        }
    }
    #endregion //stuff_item

    /// <summary>
    /// Picks the seconds until the next spawn as 3 plus a random draw. After a gap over 26, the
    /// draw uses 23 instead of 57, so a long wait is followed by a shorter range. For example,
    /// after 40, the next gap is 3 + GetMTRandomInt(23).
    /// </summary>
    private int createNextSec()
    {
        if (prevStuffItemSec > 26)
        {
            nextStuffSec = RandomUtil.GetMTRandomInt(23) + 3;
        }
        else
        {
            nextStuffSec = RandomUtil.GetMTRandomInt(57) + 3;
        }
        prevStuffItemSec = nextStuffSec;
        return nextStuffSec;
    }

    /// <summary>
    /// True only when both slots of the current Mogu hold a pickup.
    /// </summary>
    bool IsStuffItemMax()
    {
        int moguNo = userData.CurrentMogu;

        for (int j = 0; j < stuffMaxNum; j++)
        {
            if (m_stuffItem[moguNo, j] == null)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Clears the interstitial flag, which lets HakenInterstitial move on to Haken and spawning
    /// resume.
    /// </summary>
    public void StartStuffItemProduct()
    {
        isInterstitialOpening = false;
    }

    /// <summary>
    /// Plays the Haken sound on the frame the sprite's frame value first reaches 1. For example,
    /// going from 0 to 1 plays it, and staying at 1 on the next frame does not.
    /// </summary>
    private void playMoguJumpSe()
    {
        float currentFrame = (float)moguSetComponent.GetMoguFrame();
        if (currentFrame >= 1f && prevFrame < 1f)
        {
            SystemScene.aamc.PlayMoguHaken();
        }
        prevFrame = currentFrame;
    }
}
