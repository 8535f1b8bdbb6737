/*
 * Shows a sliding detail panel for one list entry and links it to the list and graph screens.
 * SetDetailData fills the name and description text, the two-digit parameter readouts, the key
 * item flags, the egg and ex food icon offsets, and stores two character icon paths. onInit parks
 * the panel at x = 320, finds its child objects, loads a language material and wires the back and
 * shinka buttons. onUpdatePlaying runs a small state machine that waits for the material, slides
 * in, handles input, slides out and calls OnExit. Every frame it also compares the stored icon
 * paths with the last loaded ones, so each new path starts one texture load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LocalExt;


public class ZukanMogumonDetailRootComponent : LocalMono2
{
    /// <summary>
    /// SlidingIn moves to Playing, and SlidingOut moves to Done, inside onUpdatePlaying. None is
    /// set while a list or graph screen opened from here is showing, so the update then only runs
    /// the icon checks.
    /// </summary>
    private enum LocalState
    {
        None,
        SlidingIn,
        Playing,
        SlidingOut,
        Done,
    }

    private LocalState state;
    /// <summary>
    /// Turned off when the slide-in ends and back on during the slide-out, but only when
    /// IsZukanGamen is false.
    /// </summary>
    public ZukanActiveCrawler Crawler = new ZukanActiveCrawler();

    /// <summary>
    /// Starts as a no-op so it can be invoked without a null check. It runs once when the slide-out
    /// reaches x = 320. When IsZukanGamen is false, it also runs when a graph screen opened from
    /// this panel exits.
    /// </summary>
    public Action OnExit = () => { };

    /// <summary>
    /// Static, so every instance shares it. It chooses which button setButtonMode shows, which
    /// object is hidden and restored around the slides, and which button handles the escape key.
    /// </summary>
    public static bool IsZukanGamen = true;

    /// <summary>
    /// Moves in step with the panel during the slide-in. It is deactivated when the slide-in ends
    /// if IsZukanGamen is true.
    /// </summary>
    private UnityEngine.GameObject syncParent;
    public void SetSyncParent(GameObject go)
    {
        syncParent = go;
    }

    private SystemScene systemScene;
 

    private ZukanMogumonSwitchButtonComponent listButton;
    private ZukanMogumonSwitchButtonComponent shinkaButton;

    private TextMesh textMogumonName;
    private TextMesh textMogumonDesc;

    /// <summary>
    /// Each of these arrays holds two glyphs filled by setNumber: index 0 is the ones digit and
    /// index 1 is the tens digit.
    /// </summary>
    private ZukanFontComponent[] ofukuroChars;
    private ZukanFontComponent[] hosonagaChars;
    private ZukanFontComponent[] sweetChars;
    private ZukanFontComponent[] staminaChars;
    private ZukanFontComponent[] spicyChars;
    private ZukanFontComponent[] richChars;

    private GameObject exfoodRoot;
    /// <summary>
    /// Three slots, indexed in step with the entry's Ex array.
    /// </summary>
    private GameObject[] exfoods;
    /// <summary>
    /// Six egg slots, filled in onInit from children numbered 01 to 06.
    /// </summary>
    private GameObject[] mogumonEggs;
    /// <summary>
    /// Twelve slots, one for each of the first twelve keyItem flags.
    /// </summary>
    private GameObject[] keyFoodIcons;
    /// <summary>
    /// Uses child objects found in onInit, so it must be called after onInit. It stores the entry
    /// because the button callbacks later pass it on to the graph screen.
    /// </summary>
    public void SetDetailData(ZukanMogumonRootComponent.ZukanMogumonListEntry ent)
    {
        entryData = ent;

        textMogumonName.text = ent.ShikaData.NameJa;
        textMogumonDesc.text = ent.ShikaData.ZukanText;

        setNumber(ofukuroChars, ent.ShikaData.Ohukuro);
        setNumber(hosonagaChars, ent.ShikaData.Hosonaga);

        setNumber(sweetChars, ent.ShikaData.Sweet);
        setNumber(staminaChars, ent.ShikaData.Stamina);
        
        setNumber(spicyChars, ent.ShikaData.Spicy);
        setNumber(richChars, ent.ShikaData.Rich);

        // Reads exactly 12 flags, so keyItem must hold at least that many.
        for (int i = 0; i < 12; i++)
        {
            keyFoodIcons[i].active = ent.ShikaData.keyItem[i];
        }

        // Egg icons are shown only for level 4. At any other level all six are hidden.
        if (ent.ShikaData.Lv == 4)
        {
            var egDict = Mogu.getEggTable(AppHelper.GetUserData(), entryData.ShikaData.EggData, SystemScene.sys.EventDataParentListProp);
            // The keys are sorted ascending, so the egg slots fill in id order.
            var egList = new List<int>(egDict.Keys);
            egList.Sort();

            string eggBundlePath = "common/Images/egg/Materials/eggs_icon.png_mat.unity3d";
            // When the external bundle is used, the eggs stay hidden until the material arrives,
            // then get it and are shown. The texture offsets set below do not wait for this load.
            if (ExternalDataLoader.GetIsUseExtData(eggBundlePath))
            {
                for (int k1 = 0; k1 < mogumonEggs.Length; k1++)
                {
                    var sp3 = mogumonEggs[k1].GetComponent<SimplePolygon3>();
                    sp3.Visible = false;
                    sp3.DirtyFlag = true;
                }
                SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Material>(SystemScene.ForCoroutineObj, eggBundlePath, new Action<Material>(
                        (arg) =>
                        {
                            for (int i = 0; i < mogumonEggs.Length; i++)
                            {
                                var sp3 = mogumonEggs[i].GetComponent<SimplePolygon3>();

                                sp3.SetMaterial(arg);

                                sp3.Visible = true;
                                sp3.DirtyFlag = true;
                            }

                        }), string.Empty);
            }

            print("mogumonEggs.Length = " + mogumonEggs.Length);
            // Slots past the number of keys are hidden. Any keys beyond the six slots are not
            // shown.
            for (int i = 0; i < mogumonEggs.Length; i++)
            {
                if (egList.Count <= i)
                {
                    mogumonEggs[i].active = false;
                }
                else
                {
                    mogumonEggs[i].active = true;

                    var sp3 = mogumonEggs[i].GetComponent<SimplePolygon3>();

                    // Ids are 1-based in a grid five cells wide, with 24-unit rows and 22-unit
                    // columns. For id 7: x = 6 / 5 = 1 and y = 6 % 5 = 1, giving top 24 and left
                    // 22. For id 5: x = 0 and y = 4, giving top 0 and left 88.
                    int x = (egList[i] - 1) / 5;
                    int y = (egList[i] - 1) % 5;

                    sp3.TextureSourceTop = 24 * x;
                    sp3.TextureSourceLeft = 22 * y;

                    print("sp3.TextureSourceLeft = " + sp3.TextureSourceLeft);

                    sp3.DirtyFlag = true;
                }

            }
        }
        else
        {
            foreach (GameObject egob in mogumonEggs)
            {
                egob.active = false;
            }
        }

        // Entries that are empty or "0" are skipped, so their slot keeps its old offsets. Index i
        // addresses exfoods directly, so only three entries fit.
        if (isRequiredExField(entryData.ShikaData.Ex))
        {
            for (int i = 0; i < entryData.ShikaData.Ex.Length; i++)
            {
                string ex = entryData.ShikaData.Ex[i];
                if (string.IsNullOrEmpty(ex)) continue;
                if (ex.Equals("0")) continue;

                var sp3 = exfoods[i].GetComponent<SimplePolygon3>();
                int left = 0, top = 0;
                ImgUtil.GetExFoodIconLeftTop(ex, out left, out top);
                sp3.TextureSourceLeft = left;
                sp3.TextureSourceTop = top;
                sp3.DirtyFlag = true;
            }
        }
        else
        {
            // Runs when no Ex entry is usable, and hides the label and all three slots.
            exfoodRoot.active = false;
            foreach (GameObject exob in exfoods)
            {
                exob.active = false;
            }
        }

        // EggId is padded to two digits: EggId 3 with Id 12 gives
        // "common/Chara/Zukan/ch03/zkn_12_b". These paths are only stored here; checkReloadIconB
        // and checkReloadIconG load them on the next update.
        IconPathStringB = string.Format("common/Chara/Zukan/ch{0:D2}/zkn_{1}_b", entryData.ShikaData.EggId, entryData.ShikaData.Id);
        IconPathStringG = string.Format("common/Chara/Zukan/ch{0:D2}/zkn_{1}_g", entryData.ShikaData.EggId, entryData.ShikaData.Id);

        // Icon B is shown only when Hukenkou is set, and icon G only when Kenkou is set.
        if (entryData.UserZukanData.Hukenkou)
        {
            mogumonIconB.gameObject.active = true;
        }
        else
        {
            mogumonIconB.gameObject.active = false;
        }

        if (entryData.UserZukanData.Kenkou)
        {
            mogumonIconG.gameObject.active = true;
        }
        else
        {
            mogumonIconG.gameObject.active = false;
        }
    }

    /// <summary>
    /// Returns true at the first entry that is neither null, empty nor "0". An empty array returns
    /// false.
    /// </summary>
    private static bool isRequiredExField(string[] exs)
    {
        foreach (string e in exs)
        {
            if (string.IsNullOrEmpty(e)) continue;
            if (e.Equals("0")) continue;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Splits the 320-unit slide into steps of 64, so the slide takes five updates.
    /// </summary>
    private float animeFrames = 5f;

    /// <summary>
    /// Writes the ones digit into slot 0 and the tens digit into slot 1. Once the quotient reaches
    /// zero, v becomes -1, which blanks the remaining slot. 7 gives "7" and "", 42 gives "2" and
    /// "4", 0 gives "0" and "", and 10 gives "0" and "1". For 123 the hundreds digit is dropped,
    /// giving "3" and "2". A negative value blanks both slots.
    /// </summary>
    private static void setNumber(ZukanFontComponent[] fontChars, int para)
    {
        int v = para;
        for (int i = 0; i < 2; i++)
        {
            if (v < 0)
            {
                fontChars[i].Moji = string.Empty;
            }
            else
            {
                int c = v % 10;
                fontChars[i].Moji = c.ToString();
                v = v / 10;
                if (v <= 0) v = -1;
            }
        }
    }

    /// <summary>
    /// Applies the button layout for the current IsZukanGamen value.
    /// </summary>
    protected override void onStart() { setButtonMode(); }

    protected override void onInit()
    {
        base.onInit();
        // Starts the panel 320 units to the right. SlidingIn does not move it until
        // isMaterialLoaded is true.
        LocalExt.TransformExt.SetLocalPosX(transform, 320);
        state = LocalState.SlidingIn;

        listButton =  this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("ZukanMogumonDetailList");
        shinkaButton =  this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("ZukanMogumonDetailShinka");


        // These five objects stay hidden until the language material loads. They then get the
        // material, become visible, and the slide-in is allowed to start.
        var objects = new UnityObjectStore();
        objects.GatherGameObjects(this, "ZukanMogumonDetailBG", "ZukanMogumonDetailLabel", "ZukanMogumonDetailList", "ZukanMogumonDetailModoru", "ZukanMogumonDetailShinka");
        objects.SetActive(false);
        isMaterialLoaded = false;
        var loader = new ZukanLanguageResourceLoader(this, "ja/Images/zukan/Materials/ZukanMogumonDetail", "en/Images/zukan/Materials/ZukanMogumonDetail");
        loader.StartLoading((Material mat) =>
        {
            objects.Apply((GameObject go) =>
            {
                go.ChangeAllMaterials(mat);
            }
            );

            objects.SetActive(true);
            isMaterialLoaded = true;
        }
        );

        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

        textMogumonName = this.GetComponentFromChildren<TextMesh>("ZukanMogumonDetailMogumonName");

        textMogumonDesc = this.GetComponentFromChildren<TextMesh>("ZukanMogumonDetailExp");

        // Child names are numbered from 01, matching index i + 1.
        mogumonEggs = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            mogumonEggs[i] = this.GetGameObjectFromChildren(string.Format("ZukanMogumonDetailEgg{0:D2}", i +1));
        }

        keyFoodIcons = new GameObject[12];
        for (int i = 0; i < 12; i++)
        {
            keyFoodIcons[i] = this.GetGameObjectFromChildren(string.Format("ZukanMogumonDetailKeyFood{0:D2}", i + 1));
        }

        ofukuroChars = new ZukanFontComponent[2];
        for (int i = 0; i < 2; i++)
        {
            ofukuroChars[i] = this.GetComponentFromChildren<ZukanFontComponent>(string.Format("ZukanMogumonParamOfukuro{0:D2}", i + 1));
        }
        hosonagaChars = new ZukanFontComponent[2];
        for (int i = 0; i < 2; i++)
        {
            hosonagaChars[i] = this.GetComponentFromChildren<ZukanFontComponent>(string.Format("ZukanMogumonParamHosonaga{0:D2}", i + 1));
        }
        sweetChars = new ZukanFontComponent[2];
        for (int i = 0; i < 2; i++)
        {
            sweetChars[i] = this.GetComponentFromChildren<ZukanFontComponent>(string.Format("ZukanMogumonParamSweet{0:D2}", i + 1));
        }
        staminaChars = new ZukanFontComponent[2];
        for (int i = 0; i < 2; i++)
        {
            staminaChars[i] = this.GetComponentFromChildren<ZukanFontComponent>(string.Format("ZukanMogumonParamStamina{0:D2}", i + 1));
        }
        spicyChars = new ZukanFontComponent[2];
        for (int i = 0; i < 2; i++)
        {
            spicyChars[i] = this.GetComponentFromChildren<ZukanFontComponent>(string.Format("ZukanMogumonParamSpicy{0:D2}", i + 1));
        }
        richChars = new ZukanFontComponent[2];
        for (int i = 0; i < 2; i++)
        {
            richChars[i] = this.GetComponentFromChildren<ZukanFontComponent>(string.Format("ZukanMogumonParamRich{0:D2}", i + 1));
        }

        // The same object is also in the gathered set above, so the material callback activates it
        // again.
        exfoodRoot = this.GetGameObjectFromChildren("ZukanMogumonDetailLabel");

        exfoods = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            exfoods[i] = this.GetGameObjectFromChildren(string.Format("ZukanMogumonDetailEx{0:D2}", i+1));
 
        }


        mogumonIconB = this.GetComponentFromChildren<SimplePolygon3>("ZukanMogumonDetailIconB");
        mogumonIconG = this.GetComponentFromChildren<SimplePolygon3>("ZukanMogumonDetailIconG");

        // With both the target and current paths empty, the icon checks do nothing until
        // SetDetailData sets a path.
        currentIconPathStringB = string.Empty;
        currentIconPathStringG = string.Empty;

        IconPathStringB = string.Empty;
        IconPathStringG = string.Empty;



        modoruButton = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("ZukanMogumonDetailModoru");

        // Which screen it rebuilds depends on the static IsPrevPartGraph. Any existing instance is
        // destroyed first. The state goes to None, which stops the slide and input, and the saved
        // state comes back when the new screen's OnExit runs.
        modoruButton.ButtonSubmitCallback = () =>
            {
                if (ZukanMogumonRootComponent.IsPrevPartGraph)
                {

                    if (ZukanMenuRootComponent.MogumonGraphRoot != null)
                    {
                        destroySafety(ZukanMenuRootComponent.MogumonGraphRoot);
                        ZukanMenuRootComponent.MogumonGraphRoot = null;
                    }

                    // Captured by the closure, so that exact state is restored later.
                    var backupState = state;
                    state = LocalState.None;
                    var list = new ResourceLoader<UnityEngine.Object>();
                    list.StartLoading(this, "common/Prefabs/Zukan/ZukanMogumonGraphRoot",
                        (arg) =>
                        {
                            // The flag is set false both before and after the prefab is
                            // instantiated, so the new graph root reads false whenever it checks
                            // the flag.
                            ZukanMogumonGraphRootComponent.IsSlideFromRight = false;
                            ZukanMenuRootComponent.MogumonGraphRoot = GameObject.Instantiate(list.Resource) as GameObject;
                            ZukanMenuRootComponent.MogumonGraphRoot.transform.parent = SystemScene.InstantiateObjects.transform;
                            var root = ZukanMenuRootComponent.MogumonGraphRoot.GetComponent<ZukanMogumonGraphRootComponent>();

                            root.SetTargetMogumon(entryData);//Detailにセットしているentryを渡す
                            root.SetSyncObject(this.gameObject);
                            ZukanMogumonGraphRootComponent.IsSlideFromRight = false;

                            root.OnExit = () =>
                                {
                                    ZukanMenuRootComponent.MogumonGraphRoot = null;
                                    root.DestroyThisOnLastUpdate();

                                    state = backupState;
                                    // When IsZukanGamen is false, leaving the graph also ends this
                                    // panel.
                                    if (!IsZukanGamen)
                                    {
                                        OnExit();
                                    }
                                };
                        }
                    );


                }
                else
                {
                    if (ZukanMenuRootComponent.MogumonListRoot != null)
                    {
                        destroySafety(ZukanMenuRootComponent.MogumonListRoot);
                        ZukanMenuRootComponent.MogumonListRoot = null;
                    }

                    var backupState = state;
                    state = LocalState.None;
                    var list = new ResourceLoader<UnityEngine.Object>();
                    list.StartLoading(this, "common/Prefabs/Zukan/ZukanMogumonRoot",
                        (arg) =>
                        {
                            ZukanMenuRootComponent.MogumonListRoot = GameObject.Instantiate(list.Resource) as GameObject;
                            ZukanMenuRootComponent.MogumonListRoot.transform.parent = SystemScene.InstantiateObjects.transform;
                            var root = ZukanMenuRootComponent.MogumonListRoot.GetComponent<ZukanMogumonRootComponent>();

                            root.SetSyncObject(gameObject);
                            ZukanMogumonRootComponent.IsSlideFromRight = false;

                            root.OnExit = () =>
                                {
                                    ZukanMenuRootComponent.MogumonListRoot = null;
                                    root.DestroyThisOnLastUpdate();

                                    state = backupState;
                                };
                        }
                    );
                }
            };


        // Does nothing when IsZukanGamen is true. Otherwise it opens the graph screen with
        // IsSlideFromRight set to true, and when that screen exits it restores the saved state and
        // calls OnExit.
        this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("ZukanMogumonDetailShinka").ButtonSubmitCallback = ()  =>
            {
                if(IsZukanGamen)return;

                if (ZukanMenuRootComponent.MogumonGraphRoot != null)
                {
                    destroySafety(ZukanMenuRootComponent.MogumonGraphRoot);
                    ZukanMenuRootComponent.MogumonGraphRoot = null;
                }

                var backupState = state;
                state = LocalState.None;
                var list = new ResourceLoader<UnityEngine.Object>();
                list.StartLoading(this, "common/Prefabs/Zukan/ZukanMogumonGraphRoot",
                    (arg) =>
                    {
                        ZukanMenuRootComponent.MogumonGraphRoot = GameObject.Instantiate(list.Resource) as GameObject;
                        ZukanMenuRootComponent.MogumonGraphRoot.transform.parent = SystemScene.InstantiateObjects.transform;
                        var root = ZukanMenuRootComponent.MogumonGraphRoot.GetComponent<ZukanMogumonGraphRootComponent>();

                        root.SetTargetMogumon(entryData);//Detailにセットしているentryを渡す
                        root.SetSyncObject(this.gameObject);
                        ZukanMogumonGraphRootComponent.IsSlideFromRight = true;

                        root.OnExit = () =>
                            {
                                ZukanMenuRootComponent.MogumonGraphRoot = null;
                                root.DestroyThisOnLastUpdate();

                                state = backupState;
                                if (!IsZukanGamen)
                                {
                                    OnExit();
                                }
                            };
                    }
                );


            };



        // When the external bundle is used, all three ex food polygons get the loaded material.
        // Otherwise they keep their current material.
        string exBundlePath = "common/Images/food/Materials/oyatuicon.png_mat.unity3d";
        Debug.Log("oyatu 1");
        if (ExternalDataLoader.GetIsUseExtData(exBundlePath))
        {
            Debug.Log("oyatu 2");
            SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Material>(SystemScene.ForCoroutineObj, exBundlePath, new Action<Material>(
                    (arg) =>
                    {
                        Debug.Log("oyatu 3");
                        for (int i = 0; i < 3; i++)
                        {
                            Debug.Log("oyatu 4");
                            var sp3 = exfoods[i].GetComponent<SimplePolygon3>();

                            sp3.SetMaterial(arg);
                            sp3.DirtyFlag = true;

                            Debug.Log("arg = " + arg);
                            Debug.Log("arg.mainTexture = " + arg.mainTexture);
                        }
                        Debug.Log("oyatu 5");
                    }), string.Empty);

        }
    }

    private SimplePolygon3 mogumonIconB;
    private SimplePolygon3 mogumonIconG;


    /// <summary>
    /// Target paths written by SetDetailData. The current paths below record the last path that a
    /// load was started for.
    /// </summary>
    string IconPathStringB;
    string IconPathStringG;

    private string currentIconPathStringB;
    private string currentIconPathStringG;

    /// <summary>
    /// Kept so the previous texture can be unloaded when the path changes. The external bundle
    /// branch does not assign them.
    /// </summary>
    ResourceLoader<UnityEngine.Texture> texLoaderB;
    ResourceLoader<UnityEngine.Texture> texLoaderG;

    private bool isMaterialLoaded;

    ZukanMogumonRootComponent.ZukanMogumonListEntry entryData;

    private ZukanMogumonSwitchButtonComponent modoruButton;

    protected override void onUpdatePlaying()
    {
        base.onUpdatePlaying();

        switch (state)
        {
            case LocalState.SlidingIn:
                {
                    if (!isMaterialLoaded) break;
                    // animeFrames is a float, so each step is -64.0. Starting from 320, the panel
                    // reaches 0 after five updates.
                    transform.Translate(-320 / animeFrames, 0, 0);
                    if (syncParent != null)
                    {
                        syncParent.transform.Translate(-320 / animeFrames, 0, 0);
                    }

                    // On reaching or passing 0, the screen behind is hidden: syncParent or
                    // Crawler, depending on the mode. The position snaps to exactly 0 and input
                    // handling begins.
                    if (transform.localPosition.x <= 0)
                    {
                        if (IsZukanGamen)
                        {
                            syncParent.SetActiveRecursively(false);
                        }
                        else
                        {
                            Crawler.SetActive(false);
                        }
                        LocalExt.TransformExt.SetLocalPosX(transform, 0);

                        state = LocalState.Playing;
                    }
                }
                break;
            case LocalState.SlidingOut:
                {
                    // Each update reactivates the screen to return to and moves it along with this
                    // panel by +64.
                    if (IsZukanGamen)
                    {
                        if (ZukanMogumonRootComponent.IsPrevPartGraph)
                        {
                            ZukanMenuRootComponent.MogumonGraphRoot.SetActiveRecursively(true);
                        }
                        else
                        {
                            ZukanMenuRootComponent.MogumonListRoot.SetActiveRecursively(true);
                        }
                    }
                    else
                    {
                        Crawler.SetActive(true);
                    }

                    transform.Translate(320 / animeFrames, 0, 0);
                    if (IsZukanGamen)
                    {
                        if (ZukanMogumonRootComponent.IsPrevPartGraph)
                        {
                            ZukanMenuRootComponent.MogumonGraphRoot.transform.Translate(320 / animeFrames, 0, 0);
                        }
                        else
                        {
                            ZukanMenuRootComponent.MogumonListRoot.transform.Translate(320 / animeFrames, 0, 0);
                        }
                    }
                    // Snaps to 320 and calls OnExit once. Done stops any further slide steps.
                    if (transform.localPosition.x >= 320)
                    {
                        LocalExt.TransformExt.SetLocalPosX(transform, 320);

                        OnExit();
                        state = LocalState.Done;
                    }
                }
                break;
            case LocalState.Playing:
                {

                    // The escape key is routed to whichever of the two buttons setButtonMode made
                    // visible.
                    MouseProcess("ZukanMogumonDetailRootProcess");

                    if (IsZukanGamen)
                    {
                        modoruButton.OnEscapeKeyProc();
                    }
                    else
                    {
                        shinkaButton.OnEscapeKeyProc();
                    }
                }
                break;
        }
        // Runs every update, including in None and Done.
        checkReloadIconB();
        checkReloadIconG();
    }


    /// <summary>
    /// Returns unless the target path is non-empty and differs from the last one. The current path
    /// is recorded before loading, so each path is requested once. The old loader's asset is
    /// unloaded first. The bundle path appends ".png.unity3d" to the target, for example
    /// "…/zkn_12_b.png.unity3d". The resource fallback hides the icon if loading fails.
    /// </summary>
    private void checkReloadIconB()
    {
        if (string.IsNullOrEmpty(IconPathStringB)) return;
        if (IconPathStringB.Equals(currentIconPathStringB)) return;

        currentIconPathStringB = IconPathStringB;

        if (texLoaderB != null)
        {
            texLoaderB.UnLoadAsset();
        }

        string extBundlePath = currentIconPathStringB + ".png.unity3d";
        if (ExternalDataLoader.GetIsUseExtData(extBundlePath))
        {
            SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(SystemScene.ForCoroutineObj, extBundlePath, new Action<Texture>(
                    (arg) =>
                    {
                        mogumonIconB.ChangeTexture(arg);
                        mogumonIconB.DirtyFlag = true;
                        mogumonIconB.Visible = true;
                    }
                ), string.Empty);
        }
        else
        {
            texLoaderB = new ResourceLoader<UnityEngine.Texture>();
            texLoaderB.StartLoading(this,
                currentIconPathStringB,
                true
                ,
                (arg) =>
                {
                    mogumonIconB.ChangeTexture(texLoaderB.Resource);
                    mogumonIconB.DirtyFlag = true;
                    mogumonIconB.Visible = true;
                }
                ,
                () =>
                {
                    mogumonIconB.ChangeTexture(null);
                    mogumonIconB.Visible = false;
                }
            );
        }
    }

    /// <summary>
    /// Follows the same steps as checkReloadIconB, for icon G and its own path and loader.
    /// </summary>
    private void checkReloadIconG()
    {
        if (string.IsNullOrEmpty(IconPathStringG)) return;
        if (IconPathStringG.Equals(currentIconPathStringG)) return;

        currentIconPathStringG = IconPathStringG;

        if (texLoaderG != null)
        {
            texLoaderG.UnLoadAsset();
        }

        string extBundlePath = currentIconPathStringG + ".png.unity3d";
        if (ExternalDataLoader.GetIsUseExtData(extBundlePath))
        {
            SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(SystemScene.ForCoroutineObj, extBundlePath, new Action<Texture>(
                    (arg) =>
                    {
                        mogumonIconG.ChangeTexture(arg);
                        mogumonIconG.DirtyFlag = true;
                        mogumonIconG.Visible = true;
                    }
                ), string.Empty);
        }
        else
        {
            texLoaderG = new ResourceLoader<UnityEngine.Texture>();
            texLoaderG.StartLoading(this,
                currentIconPathStringG,
                true
                ,
                (arg) =>
                {
                    mogumonIconG.ChangeTexture(texLoaderG.Resource);
                    mogumonIconG.DirtyFlag = true;
                    mogumonIconG.Visible = true;
                }
                ,
                () =>
                {
                    mogumonIconG.ChangeTexture(null);
                    mogumonIconG.Visible = false;
                }
            );
        }
    }

    /// <summary>
    /// Leaves the layout unchanged if any of the four lookups is null. The list button is always
    /// hidden. IsZukanGamen shows the back button, otherwise the shinka button is shown. The shinka
    /// polygon's texture row is set to 224 or 128 to match.
    /// </summary>
    void setButtonMode()
    {
        SimplePolygon3 to48 = this.GetComponentFromChildren<SimplePolygon3>("ZukanMogumonDetailShinka");

        if (listButton == null) return;
        if (modoruButton == null) return;
        if (shinkaButton == null) return;
        if (to48 == null) return;
        if (IsZukanGamen)
        {
            listButton.gameObject.SetActiveRecursively(false);
            modoruButton.gameObject.SetActiveRecursively(true);
            shinkaButton.gameObject.SetActiveRecursively(false);

            to48.TextureSourceTop = 224;
        }
        else
        {
            listButton.gameObject.SetActiveRecursively(false);
            modoruButton.gameObject.SetActiveRecursively(false);
            shinkaButton.gameObject.SetActiveRecursively(true);

            to48.TextureSourceTop = 128;
        }
        to48.DirtyFlag = true;
    }
}
