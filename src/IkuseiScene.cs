/*
 * Runs the raising screen for the current mogu as a state machine that advances once per frame.
 * onAwake caches scene objects, creates the resource loaders, registers the touch and button
 * callbacks and picks the entry state. onStart then fills the display from userData. onUpdate
 * switches on state and hands off to smaller state machines for switching mogu, feeding, evolving
 * or laying an egg, and the kamau window. Any step that needs an asset starts a ResourceLoader,
 * and a later frame polls IsDone before instantiating the asset under
 * SystemScene.InstantiateObjects. While a dialog, fade or animation is running, state is parked at
 * None or Dialog, and the completion callback sets the next state, usually PlayingUserInput.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Local;
using LocalExt;

public class IkuseiScene : LocalMono
{
    #region 関数

    /// <summary>
    /// Set true when the fridge button is released, and cleared after the fridge closes, after
    /// feeding ends or after a rejection dialog closes. onUpdate reads it every frame to choose the
    /// fridge button's TextureSourceLeft: 64 while open, 0 otherwise.
    /// </summary>
    public bool isReizoukoOpen
    {
        get;
        set;
    }

    /// <summary>
    /// Every transition of the main state machine goes through this property. Setting None or
    /// Dialog parks onUpdate's switch, because neither case does any work. Whichever dialog, wait
    /// or animation callback caused the park is then responsible for setting the next state.
    /// </summary>
    LocalState state {
        get { return _state; }
        set { _state = value; }
    }

    /// <summary>
    /// 立札のオン・オフを制御する。
    /// </summary>
    public void SetIsTatehuda(bool b)
    {
        // Shows either the mogu sprite set or the sign, never both. For example, b = true
        // deactivates moguSet recursively and activates tatehuda. As elsewhere in this class, each
        // visibility change on a SimplePolygon is paired with DirtyFlag = true.
        moguSet.gameObject.SetActiveRecursively( !b );
        tatehuda.gameObject.SetActiveRecursively( b );

        tatehuda.visible = b;
        tatehuda.DirtyFlag = true;

        // Puts moguSet back at moguPos (0, 40) after the toggle, whatever x offset the slide in
        // updateMoguChange left behind.
        moguSet.setPosition(moguPos);
    }

    /// <summary>
    /// Fills the screen for the current mogu. It relies on the references onAwake cached (userData,
    /// systemScene, moguSet, statusParts and the polygons). It also depends on the material loaders
    /// that localize creates, so localize must run first.
    /// </summary>
    protected override void onStart()
    {
        base.onStart();

        // Creates the three localized material loaders and hides the main polygons through
        // setVisible(false). They become visible again once the gamen_02_01 material arrives.
        localize();

        userData.ScrollParam.ResetReizouko();

        // The extra frame follows IsMoguPlus01. DirtyFlag is set in both branches so the new
        // visibility is always pushed.
        if(userData.IsMoguPlus01)
        {
            shiikuWaku01.visible = true;
        }
        else
        {
            shiikuWaku01.visible = false;
        }
        shiikuWaku01.DirtyFlag = true;

        // On the first session only, every inner notice is marked read and the flags are written.
        // A later visit's PlayingCheckOshiraseInnerBug step then skips them, because checkOshirase
        // ignores ids whose flag is already true.
        if (!userData.IsOpeningDone )
        {
            OshiraseDataList innerDat = systemScene.OshiraseDataListInnerProp;
            checkOshiraseAll( innerDat );
            ocd.WriteOshiraseCheck();
        }

        // Refreshes event open and clear status from the system lists. The same pair runs again
        // when the Asobikata menu closes without a data reset.
        userData.EventOpenCheck( systemScene.EventDataParentListProp, systemScene.RecipeDataListProp );
        userData.EventClearCheck( systemScene.EventDataParentListProp );

        // IsOpeningDone only becomes true in onUpdate's LoadingFirst case, so at this point it is
        // still false on the first entry, and InitMoguData runs then.
        if (!userData.IsOpeningDone )
        {
            userData.InitMoguData();
        }

        // Stops every BGM and ambience track before starting this screen's, so music left over
        // from the previous scene does not overlap.
        SystemScene.aamc.StopBgmAll ();
        SystemScene.aamc.StopAmbAll ();
        SystemScene.aamc.PlayBgmIkusei();
        SystemScene.aamc.PlayAmbIkusei();

        ConfigSaveData config = userData.ConfigSaveDataProp;
        // The config volume is divided by 5 to give the player volume. For example, BgmVol 5 gives
        // 1.0 and BgmVol 3 gives 0.6.
        SystemScene.aamc.SetBGMVolume(config.BgmVol / 5f);

        // mdl supplies kamau messages by index and by category. dmdl supplies dialog texts by
        // "gamen02_xxx" id.
        mdl = systemScene.MsgDataListProp;
        dmdl = systemScene.DialogMsgDataListProp;

        Mogu mogu = userData.GetCurrentMogu();
        moguSet.SetMoguAnime( MoguSprite.EnumAnimType.WAIT );
        moguSet.ApplyCurrentMoguData();

        // Shows the sign instead of the mogu when the current mogu is in Haken or Kikan state.
        tatehudaCheck();

        // A mogu already marked Kikan on entry goes straight into the return dialog. kikan sets
        // state to Dialog and, when the dialog closes, opens the seika list.
        if(mogu.HakenState == Mogu.EnumHakenState.Kikan)
        {
            kikan();
        }

        // dispManzokuValue starts at 0, so on scene entry the satisfaction gauge animates up from
        // empty to the current value.
        applyManzoku();
        applyParam();

        statusParts.Kenkou = mogu.Kenkou;
        statusParts.Manpuku = mogu.Manpuku;

        // Mogu at level 4 or higher show their 12 key items on the koteiKeyItem set and hide
        // keyItem; lower levels do the reverse. Each slot i follows mogu.KeyItem[i]. If there is
        // no ShinkaData for the id, neither set is touched. onUpdate repeats this block every
        // frame.
        ShinkaData sda = systemScene.ShinkaDataListProp.getData(mogu.IntId);
        if( sda != null )
        {
            if(sda.Lv >= 4)
            {
                keyItem.SetVisibleAll(false);
                for(int i=0; i<12; i++)
                {
                    koteiKeyItem.setVisible(i, mogu.KeyItem[i]);
                }
            }
            else
            {
                koteiKeyItem.SetVisibleAll(false);
                for(int i=0; i<12; i++)
                {
                    keyItem.setVisible(i, mogu.KeyItem[i]);
                }
            }
        }
        applyMoguName();

        // Seeds the previous flag so that onUpdate swaps the mogu material only when KenkouFlag
        // changes after entry, not on the first frame.
        prevKenkouFlag = mogu.KenkouFlag;

        // Hides the satisfaction preview gauge and the after-evolution parameter panel until a
        // dish is selected.
        setAfterParamActive(false);

        // A press counts only if it starts on the mogu: down sets both flags. onUpdate clears
        // isMoguTouch before MouseProcess("IkuseiAll") each frame and clears isMoguStart if no
        // callback set isMoguTouch again. A release that follows frames without any touch on the
        // collision is therefore ignored.
        moguCollision.AddOnMouseDownCallback("IkuseiAll", (n, state) =>
        {
            isMoguStart = true;
            isMoguTouch = true;
            return true;
        });

        // Hold callback: keeps the touch alive only for a press that began on the mogu.
        moguCollision.AddOnMouseButtonCallback("IkuseiAll", (n, state) =>
        {
            if(isMoguStart == false)
            {
                return true;
            }

            isMoguTouch = true;

            return true;
        });

        // Release on the mogu opens the kamau window, provided the press started there.
        moguCollision.AddOnMouseUpCallback("IkuseiAll", (n, state) =>
        {
            if(isMoguStart == false)
            {
                return true;
            }

            initKamauWindow();
            return true;
        });

    // Chooses the background texture row from the current local month.
    setSeason();

    statusParts.SetEffectItem ();
    statusParts.SetEffectTime ();

        checkKoushinMark ();
        checkZukanKoushinMark ();

        // A waiting (Taiki) mogu is put back at its standard position, in case SetIsTatehuda was
        // not called on this path.
        if( userData.GetCurrentMogu().HakenState == Mogu.EnumHakenState.Taiki )
        {
            moguSet.setPosition(moguPos);
        }
    }

    /// <summary>
    /// Refreshes the three extra-food stock slots. A slot is shown when its ExFoodStock value is 0
    /// or more and hidden when negative. For example, stock {5, -1, -1} shows only slot 0. A slot
    /// whose food id has no ExFoodData, or a mogu without ShinkaData, stays visible but gets no new
    /// icon.
    /// </summary>
    public void SetStockIcon ()
    {
        Mogu mogu = userData.GetCurrentMogu ();
        ShinkaData sda = systemScene.ShinkaDataListProp.getData (mogu.IntId);

        for (int i = 0; i < 3; i++)
        {
            // A negative stock entry means the slot is empty, so it is hidden and skipped.
            bool visible = mogu.ExFoodStock [i] >= 0;
            exFoodStock.setVisible (i, visible);
            if(visible == false)
            {
                continue;
            }

            RecipeExFoodDataList list = systemScene.RecipeExFoodDataListProp;
            ExFoodData data = list.getData (mogu.ExFoodStock [i]);
            // Unknown food ids are skipped, leaving whatever icon the slot already had.
            if (data == null) {
                continue;
            }
            if (sda != null) {
                exFoodStock.SetIcon (i, data.Id, sda.Lv);
            }
        }
    }

    /// <summary>
    /// Runs before onStart. It builds every loader that later states poll and resolves scene
    /// objects by name, either globally with GameObject.Find or under this object with
    /// GetComponentFromChildren. It registers the touch callbacks for the "IkuseiAll" and
    /// "YesNoSelect" groups and chooses the entry state from IsOpeningDone.
    /// </summary>
    protected override void onAwake()
    {
        base.onAwake();

        // Starts the speech-bubble timer: the first bubble becomes eligible after 3 seconds.
        resetHukidashiTime ();

        foodToridasuLoader = new ResourceLoader<GameObject>();
        foodShimauLoader = new ResourceLoader<GameObject>();
        foodTaberuLoader = new ResourceLoader<GameObject>();
        matLoader = new ResourceLoader<Material>();
        texLoader = new ResourceLoader<Texture>();
        hukidashiLoader = new ResourceLoader<GameObject>();
        blackMsgLoader = new ResourceLoader<GameObject>();
        eggAnimLoader = new ResourceLoader<GameObject>();
        bornAnimLoader = new ResourceLoader<GameObject>();
        kemuriAnimLoader = new ResourceLoader<GameObject>();
        kamauEffectLoader = new ResourceLoader<GameObject>();
        eggMatLoader = new ResourceLoader<Material>();

        // userData and systemScene are used by almost every method, so they must be resolved
        // before any callback can fire. A "SystemScene" object must exist in the scene.
        userData = AppHelper.GetUserData();
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

        moguSet = GameObject.Find ("MogumonSpriteSet").GetComponent<MoguSpriteSet> ();

        statusParts = GameObject.Find ("StatusParts").GetComponent<StatusPartsComponent> ();

        teku = this.GetComponentFromChildren<TekuCode> ("TekuParent");

        ikuseiBack = GameObject.Find ("IkuseiBack").GetComponent<SimplePolygon> ();

        right = GameObject.Find("IkuseiRightSwitchButton").GetComponent<SimplePolygon>();
        left = GameObject.Find("IkuseiLeftSwitchButton").GetComponent<SimplePolygon>();
        // The arrows start hidden. onUpdate hides them every frame and shows them again only in
        // PlayingUserInput.
        setVisibleRightLeftButton(false);

        kenkouGauge = GameObject.Find ("StatusKenkouGauge").GetComponent<SimplePolygon> ();
        kenkouGaugeCover = GameObject.Find ("KenkouGaugeCover").GetComponent<SimplePolygon> ();
        manpukuGauge = GameObject.Find ("StatusManpukuGauge").GetComponent<SimplePolygon> ();
        manpukuGaugeCover = GameObject.Find ("ManpukuGaugeCover").GetComponent<SimplePolygon> ();
        manzokuGauge = GameObject.Find ("ManzokuGauge").GetComponent<SimplePolygon> ();
        manzokuYokokuGauge = GameObject.Find ("ManzokuGaugeYokoku").GetComponent<SimplePolygon> ();

        manzokuGaugeMemori = GameObject.Find ("ManzokuGaugeMemori").GetComponent<SimplePolygon> ();
        manzokuGaugeBg = GameObject.Find ("ManzokuGaugeBG").GetComponent<SimplePolygon> ();

        statusBg = GameObject.Find ("IkuseiParams").GetComponent<SimplePolygon> ();

        tatehuda = GameObject.Find ("IkuseiGaishutsuchu").GetComponent<SimplePolygon> ();

        kenkoujoutai = GameObject.Find ("StatusKenkouJoutai").GetComponent<SimplePolygon> ();

        agechauButton = GameObject.Find ("Agechau").GetComponent<SimplePolygon> ();
        agenaiButton = GameObject.Find ("Agenai").GetComponent<SimplePolygon> ();

        moguCollision = GameObject.Find ("MoguCollision").GetComponent<SimplePolygon> ();

        koushinMarkSonota = this.GetComponentFromChildren<SimplePolygon> ("KoushinMarkSonota");
        koushinMarkZukan = this.GetComponentFromChildren<SimplePolygon> ("KoushinMarkZukan");

        koyaCollision = this.GetComponentFromChildren<SimplePolygon> ("KoyaCollision");

        shiikuWaku01 = this.GetComponentFromChildren<SimplePolygon>("ShiikuWaku01");

        keyItem = GameObject.Find("KeyItemParent").GetComponent<KeyItemCode>();
        koteiKeyItem = GameObject.Find("KoteiKeyItemParent").GetComponent<KeyItemCode>();

        exFoodStock = this.GetComponentFromChildren<ExFoodStockCode> ("Stock");

        shinkaParam = GameObject.Find("ShinkaParam");
        shinkaParamAfterComponent = GameObject.Find("ShinkaParamAfter").GetComponent<ShinkaParamAfterCode>();

        moguName = GameObject.Find("MoguName").GetComponent<TextMesh>();

        // Each right-arrow callback first checks that a next mogu exists, so presses at the last
        // mogu do nothing. Down plays the click sound.
        right.AddOnMouseDownCallback("IkuseiAll", (arg1, arg2) =>
        {
            if(!isCanChangeMoguPlus(userData.CurrentMogu))
            {
                return true;
            }

            SystemScene.aamc.PlayButtonClick();

            return true;
        });

        right.AddOnMouseButtonCallback("IkuseiAll", (arg1, arg2) =>
        {
            if(!isCanChangeMoguPlus(userData.CurrentMogu))
            {
                return true;
            }

            destroyHukidashi();
            // This callback runs from MouseProcess after onUpdate has written 208, so offset 256
            // applies on frames where the button is held. Any open speech bubble is removed first.
            right.TextureSourceTop = 256;
            return true;
        });

        right.AddOnMouseUpCallback("IkuseiAll", (arg1, arg2) =>
        {
            if(!isCanChangeMoguPlus(userData.CurrentMogu))
            {
                return true;
            }

            // Release starts the slide-out to the left. updateMoguChange switches to the next mogu
            // once the sprite is off screen.
            state = LocalState.MoguChange;
            moguChangeState = MoguChangeState.OutPlus;
            return true;
        });

        // The left arrow mirrors the right one: it is gated by isCanChangeMoguMinus and starts
        // OutMinus, which slides right and then switches to the previous mogu.
        left.AddOnMouseDownCallback("IkuseiAll", (arg1, arg2) =>
        {
            if(!isCanChangeMoguMinus(userData.CurrentMogu))
            {
                return true;
            }

            SystemScene.aamc.PlayButtonClick();

            return true;
        });

        left.AddOnMouseButtonCallback("IkuseiAll", (arg1, arg2) =>
        {
            if(!isCanChangeMoguMinus(userData.CurrentMogu))
            {
                return true;
            }

            destroyHukidashi();
            left.TextureSourceTop = 256;
            return true;
        });

        left.AddOnMouseUpCallback("IkuseiAll", (arg1, arg2) =>
        {
            if(!isCanChangeMoguMinus(userData.CurrentMogu))
            {
                return true;
            }

            state = LocalState.MoguChange;
            moguChangeState = MoguChangeState.OutMinus;
            return true;
        });

        // Loaders for the fridge list, the seika list and the kamau window. They are polled in the
        // Loading, SeikaListInit and KamauWindow states.
        reizoukoLoader = new ResourceLoader<GameObject>();
        seikaListLoader = new ResourceLoader<GameObject>();
        kamauWindowLoader = new ResourceLoader<GameObject>();

        commonButton = this.GetComponentFromChildren<CommonButtonsCode>("CommonButtons");
        // Handles the shared footer buttons. Map, Omise and Asobikata are blocked while the mogu
        // count is at its maximum: checkMoguOverDialog shows the gamen02_001 dialog and returns
        // true. Zukan has no such check.
        commonButton.AddCommonButtonCallback((obj) =>
        {
            switch(obj)
            {
                case ECommonButton.Map:
                    if(checkMoguOverDialog())
                    {
                        break;
                    }
                    state = LocalState.None;
                    SystemScene.fpp.PrepareFadeOutState( ()=>{
                        SystemScene.sys.changeScene("common/Prefabs/Scenes/MapSceneRoot");
                        destroyHukidashi();
                        destroy ();

                    } );
                    // Runs immediately, while the fade-out is still pending. The scene change,
                    // bubble cleanup and sprite destroy happen only in the fade callback.
                    userData.ScrollParam.ResetReizouko();
                    break;
                
                case ECommonButton.Omise:
                    if(checkMoguOverDialog())
                    {
                        break;
                    }
                    state = LocalState.None;
                    SystemScene.fpp.PrepareFadeOutState(()=>{
                        SystemScene.sys.changeScene("common/Prefabs/Scenes/OmiseSceneRoot");
                        destroyHukidashi();
                        destroy ();
                    });
                    userData.ScrollParam.ResetReizouko();
                    break;
                
                // Opens the Sonota menu over this screen instead of changing scenes.
                case ECommonButton.Asobikata:
                    if(checkMoguOverDialog())
                    {
                        break;
                    }
                    // Records which children are active and deactivates them, so the menu has the
                    // screen to itself. They are restored from that record when the menu exits.
                    StoreActiveChildren();
                    SetActiveStoredChildren(false);
                    state = LocalState.None;
                    {
                        var asobiKataObj = new ResourceLoader<UnityEngine.Object>();
                        asobiKataObj.StartLoading(this, "common/Prefabs/Sonota/SonotaMenuRoot", 
                            (arg) => {
                                var menuObj = Instantiate(asobiKataObj.Resource) as GameObject;
                                menuObj.transform.parent = SystemScene.InstantiateObjects.transform;
                                var root = menuObj.GetComponent<SonotaMenuRootComponent>();
                                // On exit the menu destroys itself. A data reset in the menu
                                // reloads this scene from black; otherwise the screen is restored
                                // in place.
                                root.OnExit = () => { 
                                    root.DestroyThisOnLastUpdate();
                                    // IsExtDataReset is cleared after the reload is requested, so
                                    // the next menu exit restores in place unless another reset
                                    // happens.
                                    if(SystemScene.IsExtDataReset){
                                        SystemScene.sys.changeScene("common/Prefabs/Scenes/IkuseiSceneRoot");
                                        SystemScene.IsExtDataReset = false;
                                        SystemScene.fpp.SetFadingInParamsFromBlack();
                                    }else{
                                        // Restoring in place restarts the notice chain from
                                        // PlayingCheckOshiraseInnerBug, and rechecks the update
                                        // marks and events, since the menu may have changed them.
                                        checkKoushinMark ();
                                        SetActiveStoredChildren(true);
                                        ReleaseStoredChildren();
                                        state = LocalState.PlayingCheckOshiraseInnerBug;
                                        checkZukanKoushinMark();
                                        userData.EventOpenCheck( systemScene.EventDataParentListProp, systemScene.RecipeDataListProp );
                                        userData.EventClearCheck( systemScene.EventDataParentListProp );
                                    }
                                };
                            }
                        );
                    }
                    break;
                
                // Opens the encyclopedia menu. Unlike Asobikata, it restores the exact state that
                // was active before it opened.
                case ECommonButton.Zukan:
                    StoreActiveChildren();
                    SetActiveStoredChildren(false);
                    // Captured by the OnExit closure, so the state saved at open time is the one
                    // restored, whatever state was set in between.
                    var backupState = state;
                    state = LocalState.None;
                    {
                        var zukanObj = new ResourceLoader<UnityEngine.Object>();
                        zukanObj.StartLoading(this, "common/Prefabs/Zukan/ZukanMenuRoot",
                            (arg) => {
                                var menuObj = Instantiate(zukanObj.Resource) as GameObject;
                                menuObj.transform.parent = SystemScene.InstantiateObjects.transform;
                                var root = menuObj.GetComponent<ZukanMenuRootComponent>();
                                root.OnExit = () => {
                                    SetActiveStoredChildren(true);
                                    ReleaseStoredChildren();
                                    root.DestroyThisOnLastUpdate();
                                    state = backupState;
                                    checkZukanKoushinMark();
                                };
                            }
                        );
                    }
                    break;
            }
        });

    kenkouC = this.GetComponentFromChildren<GaugeDigit3Code>("KenkouBunshi");
        kenkouX = this.GetComponentFromChildren<GaugeDigit3Code>("KenkouBunbo");
        manpukuC = this.GetComponentFromChildren<GaugeDigit3Code>("ManpukuBunshi");
        manpukuX = this.GetComponentFromChildren<GaugeDigit3Code>("ManpukuBunbo");

        spOhukuro = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShinkaParamOhukuro");
        spHosonaga = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShinkaParamSlim");
        spRich = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShinkaParamRich");
        spSpicy = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShinkaParamSpicy");
        spSweet = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShinkaParamSweet");
        spStamina = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShinkaParamStamina");

        // EggSprite stays null until LoadingFirst or the egg-laying BlackWait step instantiates
        // it.
        EggSprite = null;

        // First session: the egg and hatching prefabs are loaded, and LoadingFirst waits for both
        // before instantiating them. When the fade-in finishes, the egg-breaking sequence starts.
        if( !userData.IsOpeningDone )
        {
            eggAnimLoader.StartLoading(this, "common/Prefabs/EggSprite");
            bornAnimLoader.StartLoading(this, "common/Prefabs/BornSprite");

            state = LocalState.LoadingFirst;

            // PlayingBreakingEgg uses EggSprite and BornSprite, which only exist after
            // LoadingFirst has instantiated them.
            SystemScene.fpp.PrepareFadeInState(()=>{
                state = LocalState.PlayingBreakingEgg;
            });
        }
        else
        {
            // Later sessions: once the fade-in completes, the notice chain starts, and it ends in
            // PlayingUserInput.
            state = LocalState.FadingIn;
            SystemScene.fpp.PrepareFadeInState(()=>{
                state = LocalState.PlayingCheckOshiraseInnerBug;
            });
        }

        bg = this.GetComponentFromChildren<SimplePolygon>("IkuseiBG");

        reizoukoButton = this.GetComponentFromChildren<SimplePolygon>("IkuseiReizoukoSwitchButton");
        // Fridge button. Down plays the open sound. Hold removes any speech bubble and shows
        // offset 64.
        reizoukoButton.AddOnMouseDownCallback("IkuseiAll", (arg1, arg2) =>
                                                  {
            SystemScene.aamc.PlayReizoukoOpen();

            return true;
        });
        reizoukoButton.AddOnMouseButtonCallback("IkuseiAll", (arg1, arg2) =>
                                                  {
            destroyHukidashi();
            // onUpdate rewrites TextureSourceLeft from isReizoukoOpen each frame before input is
            // processed. This write makes offset 64 hold while the button is pressed.
            reizoukoButton.TextureSourceLeft = 64;
            reizoukoButton.DirtyFlag = true;
            return true;
        });
        reizoukoButton.AddOnMouseUpCallback("IkuseiAll", (arg1, arg2) =>
                                                {
            // At the mogu limit the fridge cannot open. The gamen02_001 dialog is shown instead.
            if(checkMoguOverDialog())
            {
                return true;
            }

            isReizoukoOpen = true;

            reizoukoButton.TextureSourceLeft = 64;
            reizoukoButton.DirtyFlag = true;
            // The Loading state waits for this prefab, calls setup and moves to Reizouko. That
            // state ends through CloseReizouko or ToridasuReizouko.
            reizoukoLoader.StartLoading (this, "common/Prefabs/ReizoukoList");
            state = LocalState.Loading;

            return true;
        });

        // "Give" button. Its group is processed only by MouseProcess("YesNoSelect") in
        // FeedState.UpdateSelect, so it responds only while the dish is on screen.
        agechauButton.AddOnMouseDownCallback("YesNoSelect", (arg1, arg2) => {
            SystemScene.aamc.PlayButtonClick();

            return true;
        });

        agechauButton.AddOnMouseButtonCallback("YesNoSelect", (arg1, arg2) => {
            // Hold offset 64, against the 0 that UpdateSelect writes each frame before
            // MouseProcess.
            agechauButton.TextureSourceTop = 64;
            agechauButton.DirtyFlag = true;
            return true;
        });

        // Parks the state machine for the whole eating sequence. After 0.3 seconds the eating
        // animation starts; when it ends, and 1 more second has passed, the next state is chosen
        // from what was fed.
        agechauButton.AddOnMouseUpCallback("YesNoSelect", (arg1, arg2) => {
            state = LocalState.None;
            this.Wait(0.3f, ()=>{
                feedState = FeedState.Eat;
                setVisibleYesNoButton(false);
                SystemScene.aamc.PlayEating();
                
                // The eat animation plays once. Its completion and the 1 second wait decide
                // between a drink result dialog, evolution when satisfaction is full, or a plain
                // return to input.
                moguSet.SetMoguAnimeOnce(MoguSprite.EnumAnimType.EAT, ()=>{
                    this.Wait (1f, ()=>{
                                                                                           
                                      // Drink path: for normal drinks, No 0 to 7 select the dialog
                                      // index, the drink counter and an achievement id.
                                      if (currentDrinkData != null)
                                      {
                                          int index = -1;
                                          if (AppHelper.GetDrinkType(currentDrinkData.Id) == AppHelper.DrinkType.Normal)
                                          {
                                              // Mapping of No to dialog index and achievement:
                                              // 0→16/16, 1→17/17, 2→14/18, 3→15/19, 4→10/20,
                                              // 5→11/21, 6→12/22, 7→13/23. Each case adds one
                                              // drink of its kind, then checks the achievement for
                                              // a count of at least 1.
                                              switch (currentDrinkData.No)
                                              {
                                                  case 0:
                                                      index = 16;
                                                      userData.DrinkCountData.AddDrinkCount(DrinkCount.DrinkKind.HukenkouDrinkShou);
                                                      AchievementCode.AchievementCheck (userData, 16, () => {return (userData.DrinkCountData.GetDrinkCount (DrinkCount.DrinkKind.HukenkouDrinkShou) >= 1);});
                                                      break;
                                                  case 1:
                                                      index = 17;
                                                      userData.DrinkCountData.AddDrinkCount(DrinkCount.DrinkKind.HukenkouDrinkDai);
                                                      AchievementCode.AchievementCheck (userData, 17, () => {return (userData.DrinkCountData.GetDrinkCount (DrinkCount.DrinkKind.HukenkouDrinkDai) >= 1);});
                                                      break;
                                                  case 2:
                                                      index = 14;
                                                      userData.DrinkCountData.AddDrinkCount(DrinkCount.DrinkKind.KenkouDrinkShou);
                                                      AchievementCode.AchievementCheck (userData, 18, () => {return (userData.DrinkCountData.GetDrinkCount (DrinkCount.DrinkKind.KenkouDrinkShou) >= 1);});
                                                      break;
                                                  case 3:
                                                      index = 15;
                                                      userData.DrinkCountData.AddDrinkCount(DrinkCount.DrinkKind.KenkouDrinkDai);
                                                      AchievementCode.AchievementCheck (userData, 19, () => {return (userData.DrinkCountData.GetDrinkCount (DrinkCount.DrinkKind.KenkouDrinkDai) >= 1);});
                                                      break;
                                                  case 4:
                                                      index = 10;
                                                      userData.DrinkCountData.AddDrinkCount(DrinkCount.DrinkKind.JitanDrinkShou);
                                                      AchievementCode.AchievementCheck (userData, 20, () => {return (userData.DrinkCountData.GetDrinkCount (DrinkCount.DrinkKind.JitanDrinkShou) >= 1);});
                                                      break;
                                                  case 5:
                                                      index = 11;
                                                      userData.DrinkCountData.AddDrinkCount(DrinkCount.DrinkKind.JitanDrinkDai);
                                                      AchievementCode.AchievementCheck (userData, 21, () => {return (userData.DrinkCountData.GetDrinkCount (DrinkCount.DrinkKind.JitanDrinkDai) >= 1);});
                                                      break;
                                                  case 6:
                                                      index = 12;
                                                      userData.DrinkCountData.AddDrinkCount(DrinkCount.DrinkKind.OtokuDrinkShou);
                                                      AchievementCode.AchievementCheck (userData, 22, () => {return (userData.DrinkCountData.GetDrinkCount (DrinkCount.DrinkKind.OtokuDrinkShou) >= 1);});
                                                      break;
                                                  case 7:
                                                      index = 13;
                                                      userData.DrinkCountData.AddDrinkCount(DrinkCount.DrinkKind.OtokuDrinkDai);
                                                      AchievementCode.AchievementCheck (userData, 23, () => {return (userData.DrinkCountData.GetDrinkCount (DrinkCount.DrinkKind.OtokuDrinkDai) >= 1);});
                                                      break;
                                              }
                                          }
                                          
                                          // A drink that is not Normal, or a No outside 0 to 7,
                                          // leaves index at -1, and the state returns to input
                                          // without a dialog.
                                          if (index > 0)
                                          {
                                              // "{0:000}" pads to three digits; for example, index
                                              // 14 gives "gamen02_014".
                                              string id = string.Format ("gamen02_{0:000}", index);
                                              SystemScene.sys.OpenDialog(dmdl.getData(id).Msg, false,
                                                                         () => {
                                                          state = LocalState.PlayingUserInput;
                                              });
                                          }
                                          else
                                          {
                                              state = LocalState.PlayingUserInput;
                                          }
                                      }
                                      else if(userData.GetCurrentMogu().Manzoku >= userData.GetCurrentMogu().GetManzokuMax())
                                      {
                                          // Satisfaction at or above its maximum after eating
                                          // starts evolution. updateShinka's Init step calls
                                          // ExcelMogu.
                                          state = LocalState.Shinka;
                                          shinkaState = ShinkaState.Init;
                                      }
                                      else
                                      {
                                          // Without evolution, the stock icons and the gauge are
                                          // refreshed, since Feed may have changed them.
                                          SetStockIcon ();
                                          applyManzoku();

                                          state = LocalState.PlayingUserInput;
                                      }

                                      // Clears the selection only here, after the 1 second wait,
                                      // because the foodTaberu finish callback reads these fields
                                      // when it applies Feed.
                                      currentDrinkData = null;
                                      currentRyouriData = null;
                                      currentExFoodData = null;
                    });
                });

                // Runs right after the eat animation is scheduled: the dish stops, and the eating
                // sprite that carries out Feed on completion plays once.
                moguSet.SetMoguMaterial(userData.GetCurrentMogu().IntId, false);
                foodToridasu.SetDisable();
                foodTaberu.PlayOnce();
                foodTaberu.SetEnable();

            });

            return true;
        });

        // "Don't give" button. Its handlers are methods so the back key can reuse them in
        // updateFeed.
        agenaiButton.AddOnMouseDownCallback("YesNoSelect", (arg1, arg2) => {
            onAgenaiButtonDown();

            return true;
        });

        agenaiButton.AddOnMouseButtonCallback("YesNoSelect", (arg1, arg2) => {
            onAgenaiButtonButton();
            
            return true;
        });

        agenaiButton.AddOnMouseUpCallback("YesNoSelect", (arg1, arg2) => {
            onAgenaiButtonUp();

            return true;
        });
    }

    /// <summary>
    /// Press feedback for cancelling a dish, shared by the button and the back key.
    /// </summary>
    void onAgenaiButtonDown()
    {
        SystemScene.aamc.PlayButtonClick();
    }

    void onAgenaiButtonButton()
    {
        // Hold offset 192, against the 128 that UpdateSelect writes each frame.
        agenaiButton.TextureSourceTop = 192;
        agenaiButton.DirtyFlag = true;
    }

    /// <summary>
    /// Cancels the dish: the shimau animation plays once. Its finish callback destroys the three
    /// food sprites and returns to PlayingUserInput, so state is not set here.
    /// </summary>
    void onAgenaiButtonUp()
    {
        feedState = FeedState.AnimShimau;

        setVisibleYesNoButton(false);
        foodToridasu.SetDisable();
        SystemScene.aamc.PlayRyouriJoushou();
        foodShimau.PlayOnce();
        foodShimau.SetEnable();

        // Clears the preview and the selection at once, so the shimau finish callback feeds
        // nothing.
        setAfterParamActive(false);

        currentRyouriData = null;
        currentDrinkData = null;
        currentExFoodData = null;
    }

    /// <summary>
    /// Instantiates the loaded fridge list under InstantiateObjects. Called from the Loading state
    /// only after reizoukoLoader.IsDone.
    /// </summary>
    void setup()
    {
        reizouko = Instantiate(reizoukoLoader.Resource) as GameObject;
        reizouko.transform.parent = SystemScene.InstantiateObjects.transform;
        reizoukoComponent = reizouko.GetComponent<ReizoukoList>();
    }

    /// <summary>
    /// 公開用。冷蔵庫を終了する。
    /// </summary>
    public void CloseReizouko ()
    {
        // Tears down the fridge list and unloads its asset, so the next open loads a fresh copy.
        destroySafety(reizouko);
        reizouko = null;
        reizoukoComponent.DestroySafety();
        reizoukoComponent = null;
        reizoukoLoader.UnLoadAsset();

        state = LocalState.PlayingUserInput;
        // isReizoukoOpen stays true for 0.2 seconds, so the button keeps offset 64 briefly; the
        // close sound plays when it flips.
        this.Wait (0.2f, ()=>{
                isReizoukoOpen = false;
                SystemScene.aamc.PlayReizoukoClose();
        });

        setAfterParamActive(false);

        currentRyouriData = null;
        currentDrinkData = null;
        currentExFoodData = null;
    }

    /// <summary>
    /// Each overload sets only its own current*Data field and then runs the shared toridasu checks.
    /// </summary>
    public void ToridasuReizouko (RyouriData r)
    {
        currentRyouriData = r;
        toridasu ();
    }

    public void ToridasuReizouko (DrinkData d)
    {
        currentDrinkData = d;
        toridasu ();
    }

    public void ToridasuReizouko (ExFoodData e)
    {
        currentExFoodData = e;
        toridasu ();
    }

    /// <summary>
    /// Closes the fridge list, then validates the chosen item. A rejected drink, extra food or dish
    /// opens a dialog, and that dialog's close handler returns to input and resets isReizoukoOpen.
    /// An accepted item enters Feed, where updateFeed waits for the loads that ToridasuAnimLoading
    /// starts.
    /// </summary>
    void toridasu()
    {
        // Same teardown as CloseReizouko, but isReizoukoOpen stays true until feeding ends or a
        // rejection dialog closes.
        destroySafety(reizouko);
        reizoukoComponent.DestroySafety();
        reizouko = null;
        reizoukoComponent = null;
        reizoukoLoader.UnLoadAsset();

        // drinkKoukaCheck returns false, after opening gamen02_009, when normalDrinkKoukaCheck's
        // condition holds. An example is drink No 2 while Kenkou is 100.
        if (currentDrinkData != null && drinkKoukaCheck (currentDrinkData) == false) {
            currentDrinkData = null;
            return;
        }

        // Extra food restricted to other mogu is rejected with gamen02_021.
        if (currentExFoodData != null && exFoodCheck (currentExFoodData) == false) {
            currentExFoodData = null;
            return;
        }

        // A dish is refused while Manpuku is at or above its maximum; gamen02_008 is shown
        // instead.
        if (currentRyouriData != null && userData.GetCurrentMogu().Manpuku >= userData.GetCurrentMogu().GetManpukuMax())
        {
            currentRyouriData = null;
            SystemScene.sys.OpenDialog(dmdl.getData("gamen02_008").Msg, false,
                                       () =>
                                       {
                state = LocalState.PlayingUserInput;
                SystemScene.aamc.PlayReizoukoClose();
                isReizoukoOpen = false;
            });
            return;
        }
        
        // The food prefabs and texture must already be loading: FeedState.Loading waits for all
        // four before it builds the animation.
        state = LocalState.Feed;
        feedState = FeedState.Loading;

        setAfterParamActive(false);
    }
    
    /// <summary>
    /// Starts the three food animation prefabs and the food texture. updateFeed's Loading step
    /// waits on all four, so feeding cannot go past Loading until this has been called.
    /// </summary>
    public void ToridasuAnimLoading (string id, ReizoukoList.Category cate)
    {
        foodShimauLoader.StartLoading (this, "common/Prefabs/FoodShimau");
        foodToridasuLoader.StartLoading (this, "common/Prefabs/FoodToridasu");
        foodTaberuLoader.StartLoading (this, "common/Prefabs/FoodTaberu");

        string imagePath = string.Empty;
        // Extra food and drinks use the small image, other categories the large one. For example,
        // a drink with id "d01" becomes "common/Food/small/small_d01".
        if (cate == ReizoukoList.Category.ExFood || cate == ReizoukoList.Category.Drink) {
            imagePath = "common/Food/small/small_" + id;
        } else {
            imagePath = "common/Food/large/large_" + id;
        }
        // Asset-bundle form of the same path, with ".png.unity3d" appended. It is used only when
        // external data provides it.
        string pathForAssetBundle = imagePath + ".png.unity3d";

Debug.Log (imagePath);
        isFoodMatLoaded = false;
        // Either source sets texResource and then isFoodMatLoaded. The flag is reset just before,
        // so an older texture cannot satisfy the wait.
        if (ExternalDataLoader.GetIsUseExtData (pathForAssetBundle)) {
            SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture> (
                SystemScene.ForCoroutineObj,
                pathForAssetBundle,
                (arg) => {
                    texResource = arg as Texture;
                    isFoodMatLoaded = true;
                },
                string.Empty);
        } else {
            texLoader.StartLoading (this, imagePath,
                (arg) => {
                    texResource = arg as Texture;
                        isFoodMatLoaded = true;
                });
        }
    }

    /// <summary>
    /// Converts a satisfaction value to a gauge width on the 200-unit scale. For example, 30 of a
    /// maximum of 120 gives 50.
    /// </summary>
    float getManzokuAim (int manzoku)
    {
        float range = (float)manzoku / (float)userData.GetCurrentMogu().GetManzokuMax() * manzokuGaugeRange;
        return range;
    }

    /// <summary>
    /// Runs once per frame. It refreshes the always-visible widgets, runs the current state's step,
    /// and then redraws the gauges, the health icon, the key items and the level-4 flags from the
    /// current mogu.
    /// </summary>
    protected override void onUpdate()
    {
        base.onUpdate();

        teku.SetTekuValue(userData.Teku);

        // The arrows are hidden every frame and shown again only by the PlayingUserInput case, so
        // they disappear during every other state.
        setVisibleRightLeftButton(false);
        if (isReizoukoOpen == false) {
            reizoukoButton.TextureSourceLeft = 0;
        } else {
            reizoukoButton.TextureSourceLeft = 64;
        }
        reizoukoButton.DirtyFlag = true;

        switch (state) {
        // First session: waits for both egg prefabs, then instantiates them paused, with the hatch
        // sprite hidden until the egg has broken.
        case LocalState.LoadingFirst:
            if (eggAnimLoader.IsDone == false)
                break;
            if (bornAnimLoader.IsDone == false)
                break;
            
            // Set here, so onStart's first-session branches run only in the session that shows the
            // egg.
            userData.IsOpeningDone = true;
            
            EggSprite = (Instantiate (eggAnimLoader.Resource) as GameObject).GetComponent<SsSprite> ();
            EggSprite.transform.parent = SystemScene.InstantiateObjects.transform;
            
            BornSprite = (Instantiate (bornAnimLoader.Resource) as GameObject).GetComponent<SsSprite> ();
            BornSprite.transform.parent = SystemScene.InstantiateObjects.transform;
            
            // Pausing is deferred to late update, after the new sprites have had their first
            // update.
            this.addLateUpdateAction (()=>{
                BornSprite.Pause ();
                BornSprite.renderer.enabled = false;
                EggSprite.Pause ();
            });

            state = LocalState.FadingIn;
            // The achievement check for 111 always passes, so it is granted on the first hatching.
            AchievementCode.AchievementCheck (userData, 111, ()=>{
                return true;
            });

            break;
            
        case LocalState.Loading:
            if (reizoukoLoader.IsDone == false) {
                break;
            }
            setup ();
            state = LocalState.Reizouko;
            break;
            
        case LocalState.FadingIn:
            break;

        // Notice chain. Each step skips a null or empty list. If checkOshirase queues any unread
        // notice of its category, it writes the read flags, parks in None and shows one OK dialog,
        // and closing the dialog moves to the next step. Order: inner "bug", external "bug",
        // external "event", inner "change", external "change", then the mogu-slot check.
        case LocalState.PlayingCheckOshiraseInnerBug:
            var nextState = LocalState.PlayingCheckOshiraseExtBug;
            
            mesWin07.Clear ();

            {
                var innerDat = systemScene.OshiraseDataListInnerProp;
                // The read flags are loaded only at the first step. Later steps add to these
                // in-memory flags and write them after each shown dialog.
                ocd.LoadOshiraseCheckData ();
                if (innerDat == null) {
                    state = nextState;
                }
                else if (innerDat.Data.Count <= 0) {
                    state = nextState;
                }
                else if (checkOshirase ("bug", innerDat)) {
                    // Flags are written before the dialog opens, so the notices stay read even if
                    // the dialog is not closed.
                    ocd.WriteOshiraseCheck();
                    state = LocalState.None;
                    // Clearing mesWin07 after the dialog empties the queued content before the
                    // next category is collected.
                    MesWin07Component.OpenOKDialog(this, () => { state = nextState; mesWin07.Clear (); });
                }
                else {
                    state = nextState;
                }
            }
            
            break;

        // Same pattern for the external list's "bug" notices.
        case LocalState.PlayingCheckOshiraseExtBug:
            var nextState4 = LocalState.PlayingCheckOshiraseExtEvent;
            var extDat = systemScene.OshiraseDataListExtProp;
            
            if (extDat == null) {
                state = nextState4;
            }
            else if (extDat.Data.Count <= 0) {
                state = nextState4;
            }
            else if (checkOshirase ("bug", extDat)) {
                ocd.WriteOshiraseCheck();
                state = LocalState.None;
                MesWin07Component.OpenOKDialog(this, () => { state = nextState4; mesWin07.Clear (); });
            }
            else {
                state = nextState4;
            }
            break;

            
        // External "event" notices.
        case LocalState.PlayingCheckOshiraseExtEvent:
            var nextState2 = LocalState.PlayingCheckOshiraseExtChange;
            var extDat2 = systemScene.OshiraseDataListExtProp;
            
            if (extDat2 == null) {
                state = nextState2;
            }
            else if (extDat2.Data.Count <= 0) {
                state = nextState2;
            }
            else if (checkOshirase ("event", extDat2)) {
                ocd.WriteOshiraseCheck();
                state = LocalState.None;
                MesWin07Component.OpenOKDialog(this, () => { state = nextState2; mesWin07.Clear (); });
            }
            else {
                state = nextState2;
            }
            
            break;
            
        // This step checks the inner list's "change" notices.
        case LocalState.PlayingCheckOshiraseExtChange:
            var nextState3 = LocalState.PlayingCheckOshiraseInnerChange;
            var innerDat2 = systemScene.OshiraseDataListInnerProp;
            
            if (innerDat2 == null) {
                state = nextState3;
            }
            else if (innerDat2.Data.Count <= 0) {
                state = nextState3;
            }
            else if (checkOshirase ("change", innerDat2)) {
                ocd.WriteOshiraseCheck();
                state = LocalState.None;
                MesWin07Component.OpenOKDialog(this, () => { state = nextState3; mesWin07.Clear (); });
            }
            else {
                state = nextState3;
            }
            
            break;
            
        // This step checks the external list's "change" notices, and then hands over to the
        // mogu-slot check.
        case LocalState.PlayingCheckOshiraseInnerChange:
            var nextState5 = LocalState.PlayingCheckMogu5Dialog;
            var extDat3 = systemScene.OshiraseDataListExtProp;
            
            if (extDat3 == null) {
                state = nextState5;
            }
            else if (extDat3.Data.Count <= 0) {
                state = nextState5;
            }
            else if (checkOshirase ("change", extDat3)) {
                ocd.WriteOshiraseCheck();
                state = LocalState.None;
                MesWin07Component.OpenOKDialog(this, () => { state = nextState5; mesWin07.Clear (); });
            }
            else {
                state = nextState5;
            }
            
            break;
            
        // Unlocks the extra mogu slot once the first quest of event 6 is cleared and the slot is
        // not yet open; otherwise input starts.
        case LocalState.PlayingCheckMogu5Dialog:
            if (userData.IsMoguPlus01 == false) {
                if (userData.EventSaveDataProp [6].Quest [0].IsClear ()) {
                    state = LocalState.None;
                    SystemScene.sys.OpenDialog (systemScene.DialogMsgDataListProp.getData("gamen02_022").Msg, false,
                                                ()=>{
                                                                        state = LocalState.PlayingUserInput;
                                                                        // The flag is set when the dialog closes, and the
                                                                        // scene reloads from black so onStart shows the
                                                                        // extra frame.
                                                                        userData.IsMoguPlus01 = true;
                                                                        SystemScene.sys.changeScene ("common/Prefabs/Scenes/IkuseiSceneRoot");                                              
                                                                        SystemScene.fpp.SetFadingInParamsFromBlack ();
                    });
                    break;
                }
            }
            state = LocalState.PlayingUserInput;
            break;
            
        // Runs once: it moves to the waiting state at once, then chains egg, hatch and zukan
        // detail through finish callbacks. moguOverCheck sets the final state.
        case LocalState.PlayingBreakingEgg:
            state = LocalState.PlayingBreakingEggWaiting;
            SystemScene.aamc.PlayEggBreaking ();

            EggSprite.PlayCount = 1;
            // Destruction is deferred to late update, since this callback runs while the egg
            // sprite is still animating.
            EggSprite.AnimationFinished = (sprite) => {
                this.addLateUpdateAction (()=>{
                    destroySafety (EggSprite.gameObject);
                    EggSprite = null;
                    state = LocalState.None;
                    SystemScene.aamc.PlayCracker ();

                    BornSprite.renderer.enabled = true;
                    BornSprite.PlayCount = 1;
                    // When hatching ends, volume returns to the config value (egg laying had set
                    // BGM to 0) and the zukan detail entry for the new mogu opens.
                    BornSprite.AnimationFinished = (sprite2) => {
                        this.addLateUpdateAction (()=>{
                            SystemScene.aamc.SetVolumeFromConfig (userData);
                            destroySafety (BornSprite.gameObject);
                            BornSprite = null;
                            this.appearZukan(()=>{
                                moguOverCheck ();
                            });
                        });
                    };
                    BornSprite.Play ();
                });
            };
            EggSprite.Play ();
            
            break;

        // Watches the egg animation for frame 14 and shows moguSet at that frame, while the egg
        // animation continues.
        case LocalState.PlayingBreakingEggWaiting:

            // Comparing against the previous frame detects the crossing once. For example, frames
            // 13.5 then 14.2 trigger it; 14.2 then 15 do not.
            if (prevBreakingEggFrame < 14 && EggSprite.AnimFrame >= 14)
            {
                moguSet.gameObject.SetActiveRecursively(true);
                state = LocalState.None;
            }

            prevBreakingEggFrame = EggSprite.AnimFrame;

            break;
            
        // Normal play. It binds the back key to the title screen, handles the footer buttons,
        // arrows and touches, checks whether a dispatch has ended, and runs the speech-bubble
        // timer.
        case LocalState.PlayingUserInput:
            LocalMono.onBackKeyDown(() => {
              SystemScene.sys.changeScene ("common/Prefabs/Scenes/TitleSceneRoot");
              SystemScene.aamc.StopBgmAll ();
              SystemScene.aamc.StopAmbAll ();
            });

            // The footer callbacks may change state. The code below still runs this frame, and the
            // bubble check then sees the new state.
            commonButton.CallMouseProcess ();

            // Shows both arrows, then hides any that cannot be used. For example, the first mogu
            // (No 0) hides the left arrow.
            setVisibleRightLeftButton(true);
            int moguNum = userData.GetCurrentMogu().No;
            if(!isCanChangeMoguPlus(moguNum))
            {
                right.visible = false;
                right.DirtyFlag = true;
            }
            if(!isCanChangeMoguMinus(moguNum))
            {
                left.visible = false;
                left.DirtyFlag = true;
            }
            // Resets the normal offsets each frame. The hold callbacks inside MouseProcess
            // override them with 256 while pressed.
            right.TextureSourceTop = 208;
            left.TextureSourceTop = 208;
            right.DirtyFlag = true;
            left.DirtyFlag = true;

            // Cleared before input, so only a touch callback from this frame can keep isMoguStart
            // alive.
            isMoguTouch = false;

            MouseProcess("IkuseiAll");

            if(isMoguTouch == false)
            {
                isMoguStart = false;
            }

            // May call kikan, which sets state to Dialog. The check below then removes any bubble.
            hakenEndCheck();

            // No bubble while the mogu is away or once the state has left PlayingUserInput this
            // frame.
            if (userData.GetCurrentMogu().HakenState == Mogu.EnumHakenState.Haken || state != LocalState.PlayingUserInput) {
                destroyHukidashi ();
            } else {
                var nowTime = System.DateTime.UtcNow;
                int nowSecond = (int)(nowTime - startTime).TotalSeconds;
                // Runs at most once per whole second, and only once the wait has elapsed. The
                // first wait is 3 seconds after a reset; after the first try it is 30.
                if (prevSecond != nowSecond && nowSecond >= hukidashiWait) {
                    // Once 30 seconds have passed, a draw is made every second until one succeeds,
                    // because startTime resets only when a bubble is started.
                    hukidashiWait = 30;
                    int rand = RandomUtil.GetMTRandomInt(100);
                    // A draw of at most 25 from GetMTRandomInt(100) starts a bubble.
                    if (rand <= 25) {
                        print ("nowSecond = " + nowSecond);
                        startLoadingHukidashi (this);
                        startTime = nowTime;
                    }
                }
                prevSecond = nowSecond;
            }

            break;
            
        // The fridge list runs on its own. This state only waits for CloseReizouko or
        // ToridasuReizouko.
        case LocalState.Reizouko:
            break;
            
        // Waits for both the list prefab and the gamen_01_03 material, because initSeikaList
        // applies that material.
        case LocalState.SeikaListInit:
            if (seikaListLoader.IsDone == false) {
                break;
            }
            if (gamen0103MatLoader.IsDone == false) {
                break;
            }
            initSeikaList();
            state = LocalState.SeikaList;
            // The sign is hidden 0.5 seconds after the list appears, so the mogu shows again
            // behind it.
            this.Wait (0.5f, new LocalWaiter.afterWait(() => { SetIsTatehuda(false); }));
            break;
            
        // Polls the list until it reports the end, then destroys it and returns to input.
        case LocalState.SeikaList:
            if (null == seikaList) {
                break;
            }
            if (seikaList.IsEnd ()) {
                DestroySeikaList ();
                state = LocalState.PlayingUserInput;
            }
            break;

        // Sub-state machines take over the frame while their main state is active. Each one sets
        // state when it finishes.
        case LocalState.MoguChange:
            updateMoguChange ();
            break;

        case LocalState.Shinka:
            updateShinka ();
            break;

        case LocalState.Feed:
            updateFeed ();
            break;

        case LocalState.KamauWindow:
            updateKamauWindow ();
            break;
        case LocalState.Dialog:
            break;

        default:
            break;
        }

        // Redrawn every frame after the state step, so any change made this frame shows at once.
        Mogu mogu = userData.GetCurrentMogu ();
        ShinkaData sda = systemScene.ShinkaDataListProp.getData (mogu.IntId);
        kenkouC.ThisValue = mogu.Kenkou;
        // Health is shown out of a fixed 100; fullness is shown out of the mogu's own maximum.
        kenkouX.ThisValue = 100;
        manpukuC.ThisValue = mogu.Manpuku;
        manpukuX.ThisValue = mogu.GetManpukuMax();

        // Re-applies the displayed width each frame. manzokuAnimProc moves dispManzokuValue, and
        // this keeps the gauge in step with it.
        setManzokuGaugeScale(dispManzokuValue);

        setKenkouJoutai(mogu.KenkouFlag);

        // The material is reloaded only when the health flag changes, not every frame.
        if(prevKenkouFlag != mogu.KenkouFlag)
        {
            moguSet.SetMoguMaterial (mogu.IntId);
        }
        prevKenkouFlag = mogu.KenkouFlag;

        // Same key-item split as in onStart: level 4 and above use the kotei set.
        if(sda != null)
        {
            if(sda.Lv >= 4)
            {
                keyItem.SetVisibleAll(false);
                for(int i=0; i<12; i++)
                {
                    koteiKeyItem.setVisible(i, mogu.KeyItem[i]);
                }
            }
            else
            {
                koteiKeyItem.SetVisibleAll(false);
                for(int i=0; i<12; i++)
                {
                    keyItem.setVisible(i, mogu.KeyItem[i]);
                }
            }
        }

        // At level 4 every parameter digit gets NoMoreFlag; other levels clear it.
        if (systemScene.ShinkaDataListProp.getData (mogu.IntId).Lv == 4) {
            setNoMoreFlag (true);
        } else {
            setNoMoreFlag (false);
        }
    }

    /// <summary>
    /// Moves the mogu 40 units per frame. An out phase slides until it is more than 250 past the
    /// centre, jumps to the opposite side, switches mogu, and an in phase slides back and snaps to
    /// 0. For OutPlus: 0, -40, …, -280, then x = 250 and the next mogu is chosen; 210, …, 10, -30,
    /// then snap to 0 and PlayingUserInput.
    /// </summary>
    void updateMoguChange ()
    {
        var loc = new Vector3();
        loc = moguSet.transform.localPosition;

        switch (moguChangeState) {
        // Slides left and brings the next mogu in from the right.
        case MoguChangeState.OutPlus:
            if (loc.x < moguSetDefPos.x -moguSlideRange) {
                moguChangeState = MoguChangeState.InPlus;
                // The switch happens while the sprite is off screen, so the new mogu slides in
                // with its own appearance.
                loc.x = moguSetDefPos.x +moguSlideRange;
                changeMoguPlus ();
            } else {
                loc.x -= moguChangeSpeed;
            }
            break;

        case MoguChangeState.OutMinus:
            if (loc.x > moguSetDefPos.x +moguSlideRange) {
                moguChangeState = MoguChangeState.InMinus;
                loc.x = moguSetDefPos.x -moguSlideRange;
                changeMoguMinus ();
            } else {
                loc.x += moguChangeSpeed;
            }
            break;

        // The in phases overshoot by at most one step, then snap to the default x and hand control
        // back.
        case MoguChangeState.InMinus:
            loc.x += moguChangeSpeed;
            if (loc.x > moguSetDefPos.x) {
                moguChangeState = MoguChangeState.None;
                state = LocalState.PlayingUserInput;
                loc.x = moguSetDefPos.x;
            }
            break;

        case MoguChangeState.InPlus:
            loc.x -= moguChangeSpeed;
            if (loc.x < moguSetDefPos.x) {
                moguChangeState = MoguChangeState.None;
                state = LocalState.PlayingUserInput;
                loc.x = moguSetDefPos.x;
            }
            break;
        }

        moguSet.transform.localPosition = loc;

        // The sign follows the slide horizontally at a fixed height and depth, so it moves
        // together with the mogu.
        loc.y = 74;
        loc.z = 450;
        tatehuda.transform.localPosition = loc;
    }

    /// <summary>
    /// Feeding sequence: wait for the assets, play the dish taking-out animation, let the player
    /// choose give or don't give, then play either eat or put-away. The Eat and AnimShimau states
    /// do nothing here, because their callbacks finish the work.
    /// </summary>
    void updateFeed()
    {
        switch (feedState) {
        // All three prefabs and the food texture must be ready, because setupFoodToridashiAnime
        // applies texResource to every sprite.
        case FeedState.Loading:
            if (foodToridasuLoader.IsDone == false)
                break;
            if (foodShimauLoader.IsDone == false)
                break;
            if (foodTaberuLoader.IsDone == false)
                break;
            if (isFoodMatLoaded == false)
                break;

            setupFoodToridashiAnime ();
            feedState = FeedState.AnimToridashi;
            break;

        // Waits for the take-out animation's finish callback, which sets Select and shows the
        // buttons.
        case FeedState.AnimToridashi:
            break;
            
        // One frame of setup before selection. The preview appears only for dishes, since
        // setAfterParam compares against RyouriData.
        case FeedState.Select:
            if (currentRyouriData != null)
            {
                setAfterParamActive(true);
                setAfterParam ();
            }
            // Normal offsets: 0 for give and 128 for don't give. The hold callbacks switch them to
            // 64 and 192.
            agechauButton.TextureSourceTop = 0;
            agenaiButton.TextureSourceTop = 128;
            agechauButton.DirtyFlag = true;
            agenaiButton.DirtyFlag = true;
            feedState = FeedState.UpdateSelect;

            // The back key acts as "don't give" for the whole selection.
            LocalMono.onBackKeyDown(() => { onAgenaiButtonDown(); });
            LocalMono.onBackKeyButton(() => { onAgenaiButtonButton(); });
            LocalMono.onBackKeyUp(() => { onAgenaiButtonUp(); });

            break;
            
        // Offsets are reset before MouseProcess each frame, so a released button returns to normal
        // and a held one shows its pressed offset.
        case FeedState.UpdateSelect:
            agechauButton.TextureSourceTop = 0;
            agechauButton.DirtyFlag = true;
            agenaiButton.TextureSourceTop = 128;
            agenaiButton.DirtyFlag = true;
            // Processes only the give and don't-give buttons; the "IkuseiAll" callbacks are not
            // run in this state.
            MouseProcess("YesNoSelect");

            LocalMono.onBackKeyUp(() => { onAgenaiButtonUp(); }); 
            LocalMono.onBackKeyButton(() => { onAgenaiButtonButton(); });
            LocalMono.onBackKeyDown(() => { onAgenaiButtonDown(); });

            break;
            
        // The agechau and agenai callbacks end these states.
        case FeedState.Eat:
            break;

        case FeedState.AnimShimau:
            break;

        default:
            break;
        }
    }

    /// <summary>
    /// Evolution and egg laying. Below level 4: Init, then KemuriLoading, Kemuri and Wait. At level
    /// 4: Init, SanranAnim, BlackLoading, BlackIn, BlackWait, BlackOut, EggWait, which hands off to
    /// PlayingBreakingEgg. The None stretches between them are ended by animation or fade
    /// callbacks.
    /// </summary>
    void updateShinka()
    {
        switch (shinkaState) {

        // ExcelMogu picks the branch from the current level and starts its first load.
        case ShinkaState.Init:
            ExcelMogu ();
            break;

        // Plays the smoke effect once. A rank increase uses the special sound. When the smoke
        // finishes, the next step moves to Wait.
        case ShinkaState.KemuriLoading:
            if(kemuriAnimLoader.IsDone == false)
            {
                break;
            }
            
            kemuriSprite = (Instantiate(kemuriAnimLoader.Resource) as GameObject).GetComponent<SsSprite>();
            kemuriSprite.transform.parent = SystemScene.InstantiateObjects.transform;

            if (specialEvolutionFlg)
            {
            SystemScene.aamc.PlaySpecialEvolution();
            }
            else
            {
            SystemScene.aamc.PlayEvolution();
            }

            kemuriSprite.PlayCount = 1;
            // Destruction is deferred to late update, because this runs from the sprite's own
            // finish callback.
            kemuriSprite.AnimationFinished = (sprite)=>{
                this.addLateUpdateAction(()=>{
                    destroySafety(kemuriSprite.gameObject);
                    kemuriSprite = null;
                    shinkaState = ShinkaState.Wait;
                });
            };
            kemuriSprite.Play();

            shinkaState = ShinkaState.Kemuri;
            break;

        // Keeps running while the smoke plays, and swaps the mogu once the smoke reaches frame 8.
        case ShinkaState.Kemuri:
            // Fires once on the crossing. The new form is applied partway through the smoke, not
            // when it ends.
            if(prevKemuriFrame < 8.0f && kemuriSprite.AnimFrame >= 8.0f)
            {
                moguSet.RemoveCurrentMoguMaterial();
                // Applies the evolution to the id ExcelMogu picked. The id is then reset to -1,
                // and all per-mogu widgets are refreshed.
                userData.ShinkaMogu(nextShinkaMoguId);
                nextShinkaMoguId = -1;
                moguSet.ApplyCurrentMoguData();

                    applyManzoku();
                    applyMoguName();
                    resetHukidashiTime ();
                    applyParam();

                SetStockIcon ();

                checkZukanKoushinMark ();
            }
            prevKemuriFrame = kemuriSprite.AnimFrame;
            break;

        // Waits for the EGG animation's callback, which sets BlackLoading.
        case ShinkaState.SanranAnim:
            break;

        // Needs the message prefab and the localized gamen_02_03 material before the black panel
        // can be built.
        case ShinkaState.BlackLoading:
            if(blackMsgLoader.IsDone == false)
            {
                break;
            }
            if(gamen0203MatLoader.IsDone == false)
            {
                break;
            }

            blackMsg = Instantiate(blackMsgLoader.Resource) as GameObject;
            blackMsg.transform.parent = SystemScene.InstantiateObjects.transform;
            blackMsgComponent = blackMsg.GetComponent<BlackMsgCode>();
            blackMsgComponent.SetMaterial(gamen0203MatLoader.Resource);

            var bmpos = blackMsg.transform.localPosition;
            // Starts the panel 416 units to the right, so BlackIn slides it across the screen.
            bmpos.x += 416;
            blackMsg.transform.localPosition = bmpos;

            blackMsgComponent.setVisible(true);

            shinkaState = ShinkaState.BlackIn;
            SystemScene.aamc.PlayTamagoWipe();
            break;

        // Slides the panel left 30 units per frame. From 416 it passes 0 on the 14th frame (416 -
        // 14×30 = -4) and snaps to 0.
        case ShinkaState.BlackIn:
            {
            var pos = blackMsg.transform.localPosition;
            pos.x -= blMsgSpeed;

            blackMsg.transform.localPosition = pos;

            // shinkaState is parked at None while the message fades in over 2, holds for 0.5
            // seconds and fades out over 2. The fade-out callback sets BlackWait.
            if(pos.x < 0)
            {
                    SystemScene.aamc.PlayTamago();
                    shinkaState = ShinkaState.None;
                    pos.x = 0;
                    blackMsg.transform.localPosition = pos;

                blackMsgComponent.Msg.visible = true;
                blackMsgComponent.Msg.DirtyFlag = true;

                // The message fades in from alpha 0 to 1, holds for half a second, then fades back
                // to 0.
                blackMsgComponent.Msg.StartAlphaFading(this, new AnimationNumber(0f, 1f, 2f), ()=>{
                    this.Wait(0.5f, ()=>{
                        blackMsgComponent.Msg.StartAlphaFading(this, new AnimationNumber(1f, 0f, 2f), ()=>{
                            shinkaState = ShinkaState.BlackWait;                    
                                    moguSet.RemoveCurrentMoguMaterial();
                                    // While the screen is black, the current mogu is replaced by a
                                    // newly born one, and egg loading starts for its egg design.
                                    userData.BornMogu (userData, systemScene.EventDataParentListProp);
                            
                                    eggAnimLoader.StartLoading(this, "common/Prefabs/EggSprite");
                            bornAnimLoader.StartLoading(this, "common/Prefabs/BornSprite");
                        
                                    ShinkaData sd = systemScene.ShinkaDataListProp.getData (userData.GetCurrentMogu().IntId);
                                    
                                    // The egg material follows the new mogu's EggId, padded to two
                                    // digits; for example, EggId 3 gives "egg_ch03". The bundle
                                    // form adds ".png_mat.unity3d".
                                    string eggMatPath = string.Format("common/SpriteStudio/Egg/Materials/egg_ch{0:00}", sd.EggId);
                                    string pathForAssetBundle = eggMatPath + ".png_mat.unity3d";

                                    // Either source sets eggMat. BlackWait treats a non-null
                                    // eggMat as loaded.
                                    if (ExternalDataLoader.GetIsUseExtData (pathForAssetBundle)) {
                                        SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Material> (
                                            SystemScene.ForCoroutineObj,
                                            pathForAssetBundle,
                                            (arg) => {
                                                eggMat = arg as Material;
                                            },
                                            string.Empty);
                                    } else {
                                        eggMatLoader.StartLoading (this, eggMatPath,
                                            (arg) => {
                                                eggMat = arg as Material;
                                            });
                                    }

                                    print(eggMatPath);

                            moguSet.ApplyCurrentMoguData();

                            applyManzoku();
                            applyMoguName();
                            resetHukidashiTime ();
                            applyParam();

                            SetStockIcon ();

                                    // The new mogu stays hidden until the egg animation reaches
                                    // frame 14 in PlayingBreakingEggWaiting.
                                    moguSet.gameObject.SetActiveRecursively(false);

                                    checkZukanKoushinMark ();

                        statusParts.SetEffectItem ();
                        statusParts.SetEffectTime ();
                    });
                    });
                });
            }
            
            }
            break;

        // Waits for both egg prefabs and the egg material, then builds a paused egg that wears the
        // new material.
        case ShinkaState.BlackWait:
            if(eggAnimLoader.IsDone == false)
            {
                break;
            }
            if(bornAnimLoader.IsDone == false)
            {
                break;
            }

            // eggMat is set only by the load callbacks started in BlackIn, so this waits for the
            // new egg's material.
            if(eggMat == null)
            {
                break;
            }

            EggSprite = (Instantiate (eggAnimLoader.Resource) as GameObject).GetComponent<SsSprite> ();
            EggSprite.transform.parent = SystemScene.InstantiateObjects.transform;

            BornSprite = (Instantiate (bornAnimLoader.Resource) as GameObject).GetComponent<SsSprite> ();
            BornSprite.transform.parent = SystemScene.InstantiateObjects.transform;

            // The same material goes on both egg parts and the shadow.
            EggSprite.GetPart("part 1").ChangeMaterial(eggMat);
            EggSprite.GetPart("part 2").ChangeMaterial(eggMat);
            EggSprite.GetPart("shadow").ChangeMaterial(eggMat);
            // Cleared so that a later egg-laying run waits for its own material, not this one.
            eggMat = null;

            // Paused and hidden in late update, as in LoadingFirst, until PlayingBreakingEgg plays
            // them.
            this.addLateUpdateAction (()=>{
                BornSprite.Pause ();
                BornSprite.renderer.enabled = false;
                EggSprite.Pause ();
            });

            shinkaState = ShinkaState.BlackOut;
            break;

        // Slides the black panel off to the left at 30 units per frame, then destroys it. From 0
        // it passes -416 on the 14th frame (-420).
        case ShinkaState.BlackOut:
            {
                var pos = blackMsg.transform.localPosition;
                pos.x -= blMsgSpeed;
                
                blackMsg.transform.localPosition = pos;
                
                // The panel is destroyed once fully off screen, and both references are cleared.
                if(pos.x < -416f)
                {
                    destroySafety(blackMsg);
                    blackMsg = null;
                    blackMsgComponent = null;
                    
                    shinkaState = ShinkaState.EggWait;
                }
            }
            break;

        // Parks both machines for 1 second, then starts the shared egg-breaking sequence that
        // first-session hatching also uses.
        case ShinkaState.EggWait:
            shinkaState = ShinkaState.None;
            state = LocalState.None;
            // The shared sequence ends with the zukan detail and moguOverCheck, which sets the
            // final state.
            this.Wait(1f, ()=>{
                state = LocalState.PlayingBreakingEgg;
                shinkaState = ShinkaState.None;
            });

            break;

        // Pass-through steps: each moves straight on to the next state.
        case ShinkaState.EggAnim:
            shinkaState = ShinkaState.Fanfare;
            break;

        case ShinkaState.Fanfare:
            shinkaState = ShinkaState.Wait;
            break;
            
        // Runs once after the smoke: it opens the zukan detail for the evolved mogu, then shows
        // gamen02_020 if it can still evolve.
        case ShinkaState.Wait:
            shinkaState = ShinkaState.None;
            appearZukan(()=>{
                // The level is read after ShinkaMogu, so it describes the new form; a form that
                // reached level 4 returns straight to input.
                if(systemScene.ShinkaDataListProp.getData (userData.GetCurrentMogu().IntId).Lv < 4){
                    state = LocalState.None;
                    SystemScene.sys.OpenDialog (dmdl.getData("gamen02_020").Msg,
                                                false, () => {
                        state = LocalState.PlayingUserInput;
                        shinkaState = ShinkaState.None;
                    }
                                                );
                    
                }else{
                    state = LocalState.PlayingUserInput;
                }
                shinkaState = ShinkaState.None;
            });
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Kamau window flow. Loading builds the window and preloads the reaction effect. The select
    /// states only bind the back key, because the window's click handlers drive the next step.
    /// KamauEffectLoading plays the effect, then shows the result dialog.
    /// </summary>
    void updateKamauWindow()
    {
        switch (kamauWindowState) {
        // The window needs both its prefab and the localized mes_win_02 material.
        case KamauWindowState.Loading:
            if(kamauWindowLoader.IsDone == false)
            {
                break;
            }
            if(kamauMatLoader.IsDone == false)
            {
                break;
            }

            setupKamauWindow();

            // At the mogu limit the window opens straight in release mode with gamen02_002, and
            // kamau is disabled.
            if(checkIsMoguOver())
            {
                kamauWindowState = KamauWindowState.NigasuSelect;
                kamauWindow.SetIsKamau(false);
                kamauWindow.SetMsg(systemScene.DialogMsgDataListProp.getData("gamen02_002").Msg);
            }
            else
            {
                kamauWindowState = KamauWindowState.KamauSelect;
            }

            // Preloads the reaction effect for the chosen message. For example, Effect 7 loads
            // "Gamen02Eff07".
            string resoucePath = string.Format("common/Prefabs/Effect/Gamen02/Gamen02Eff{0:00}", kamauMsgData.Effect);
            print (resoucePath);
            kamauEffectLoader.StartLoading(this, resoucePath);

            break;

        // Entered from onKamauButtonUp once the window has faded out. It waits only for the effect
        // preloaded in Loading.
        case KamauWindowState.KamauEffectLoading:
            if(kamauEffectLoader.IsDone == false)
            {
                break;
            }

            kamauEffect = (Instantiate(kamauEffectLoader.Resource) as GameObject).GetComponent<SsSprite>();
            kamauEffect.transform.parent = SystemScene.InstantiateObjects.transform;
            // Places the effect slightly above the origin, under InstantiateObjects.
            kamauEffect.transform.localPosition = new Vector3(0, 26, 0);//インスタンシエイトするときのposition
            // Effect 7 plays the displeased sound; every other effect plays the pleased one.
            if(kamauMsgData.Effect == 7)
            {
                SystemScene.aamc.PlayKamauHukigen();
            }
            else
            {
                SystemScene.aamc.PlayKamauGokigen();
            }
            kamauEffect.PlayCount = 1;
            // When the effect ends, it is destroyed in late update, the result dialog opens, and
            // the kamau count and its achievement are updated.
            kamauEffect.AnimationFinished = (sprite)=>{
                this.addLateUpdateAction(()=>{
                    destroySafety(kamauEffect.gameObject);
                    kamauEffect = null;

                    kamauWindowState = KamauWindowState.KamauEffect;

                    string result = kamauMsgData.Msg;
                    // Message 0 grants a random health bonus and writes it into the "{num}"
                    // placeholder.
                    if(kamauMsgData.Id == 0)
                    {
                        int r = 0;
                        // Draws under 25 give 1, under 50 give 2, under 75 give 5, and the rest
                        // give 10. For example, a draw of 60 adds 5 Kenkou, and the text shows 5.
                        int dex = RandomUtil.GetMTRandomInt(100);

                        int n1 = 25;
                        int n2 = 25;
                        int n3 = 25;

                        if(dex < n1)
                        {
                            r = 1;
                        }
                        else if(dex < n1 + n2)
                        {
                            r = 2;
                        }
                        else if(dex < n1 + n2 + n3)
                        {
                            r = 5;
                        }
                        else
                        {
                            r = 10;
                        }

                        userData.AddKenkou(r);

                        // The message is only changed for Id 0; other messages are shown as
                        // stored.
                        result = result.Replace("{num}", r.ToString());
                    }

                    SystemScene.sys.OpenDialog(result, false, () =>
                                               {
                        systemScene.destroySafetyDialog();
                        kamauWindowState = KamauWindowState.None;
                        state = LocalState.PlayingUserInput;
                    });
                    
                    // Counted when the effect ends, so the dialog and the achievement see the
                    // incremented count.
                    userData.AddKamauCount();
                    AchievementCode.AchievementCheck (userData, 7, ()=>{
                        return userData.KamauCount >= 1;
                    });
                    
                });
            };
            kamauEffect.Play();
            kamauWindowState = KamauWindowState.KamauEffectWait;
            break;

        case KamauWindowState.KamauEffectWait:
            break;

        case KamauWindowState.KamauEffect:
            break;

        case KamauWindowState.KamauMsg:
            break;

        // Back key in kamau mode acts as choosing kamau; in release mode it acts as not releasing.
        case KamauWindowState.KamauSelect:

            LocalMono.onBackKeyUp(() => { onKamauButtonUp(); });
            break;

        case KamauWindowState.NigasuSelect:
            LocalMono.onBackKeyUp(() => { onNigasanaiButtonUp(); });

            break;
        }
    }

    /// <summary>
    /// Handles a mogu returning from dispatch. It parks in Dialog, marks it Kikan and shows
    /// gamen02_000. Closing the dialog opens the seika list, applies the return rewards through
    /// userData.Kikan and saves.
    /// </summary>
    void kikan()
    {
        state = LocalState.Dialog;
        userData.GetCurrentMogu().HakenState = Mogu.EnumHakenState.Kikan;
        SystemScene.aamc.PlayKikan();
        SystemScene.sys.OpenDialog(systemScene.DialogMsgDataListProp.getData("gamen02_000").Msg, false, ()=>{
                SetSeikaListMode();
            systemScene.destroySafetyDialog();
            // Rewards are applied after the seika list load has started, and the result is saved
            // immediately.
            userData.Kikan (systemScene.ItemDataListProp);
            
                print("SaveInstanceData :: IkuseiScene_Kikan");
                // Saves the instance data at once, so the return is not lost if the app stops
                // before the next save.
                GameDataInstance.TryLoad().SaveInstanceData();

        });

    }

    /// <summary>
    /// ハケンが終わっていたら帰宅させる。
    /// </summary>    
    void hakenEndCheck ()
    {
        // Called every frame in PlayingUserInput. A finished dispatch triggers kikan right away.
        bool hakenOwari = false;
        hakenOwari = userData.HakenEndCheck();
        if(hakenOwari)
        {
            kikan();
        }
    }

    /// <summary>
    /// Shows or hides the twelve main polygons as a group. localize hides them until their material
    /// arrives. It does nothing while bg is unresolved.
    /// </summary>
    void setVisible (bool b)
    {
        if (null == bg) {
            return;
        }

        bg.visible = b;
        ikuseiBack.visible = b;

        kenkouGauge.visible = b;
        kenkouGaugeCover.visible = b;
        manpukuGauge.visible = b;
        manpukuGaugeCover.visible = b;
        manzokuGauge.visible = b;
        statusBg.visible = b;
        kenkoujoutai.visible = b;
        reizoukoButton.visible = b;
        manzokuGaugeMemori.visible = b;
        manzokuGaugeBg.visible = b;

        bg.DirtyFlag = true;
        ikuseiBack.DirtyFlag = true;
        kenkouGauge.DirtyFlag = true;
        kenkouGaugeCover.DirtyFlag = true;
        manpukuGauge.DirtyFlag = true;
        manpukuGaugeCover.DirtyFlag = true;
        manzokuGauge.DirtyFlag = true;
        statusBg.DirtyFlag = true;
        kenkoujoutai.DirtyFlag = true;
        reizoukoButton.DirtyFlag = true;
        manzokuGaugeMemori.DirtyFlag = true;
        manzokuGaugeBg.DirtyFlag = true;
    }

    /// <summary>
    /// 公開用。制作リストを削除する。
    /// </summary>
    public void DestroySeikaList()
    {
        // Called by the SeikaList state once the list reports its end. It destroys the list object
        // and unloads its prefab.
        seikaList = null;
        if (null != goSeikaList) {
            destroySafety(goSeikaList);
        }
        seikaListLoader.UnLoadAsset();
        if (null != seikaList) {
            seikaList.DestroySafety();
        }
    }

    /// <summary>
    /// Needs both the list prefab and the gamen_01_03 material; SeikaListInit checks both before
    /// calling.
    /// </summary>
    void initSeikaList()
    {
        goSeikaList = Instantiate(seikaListLoader.Resource) as GameObject;
        goSeikaList.transform.parent = SystemScene.InstantiateObjects.transform;
        seikaList = goSeikaList.GetComponent<List>();
        seikaList.SetMaterial(gamen0103MatLoader.Resource);
    }

    /// <summary>
    /// 公開用。制作リストモード
    /// </summary>
    public void SetSeikaListMode()
    {
        // The SeikaListInit state polls this load and the gamen_01_03 material.
        state = LocalState.SeikaListInit;
        seikaListLoader.StartLoading (this, "common/Prefabs/List");
    }

    /// <summary>
    /// True while a next mogu exists. For example, with 3 mogu, indices 0 and 1 can move right but
    /// 2 cannot.
    /// </summary>
    bool isCanChangeMoguPlus (int moguNum)
    {
        if (userData.MogumonNum -1 > moguNum) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True for any index above 0.
    /// </summary>
    bool isCanChangeMoguMinus (int moguNum)
    {
        if (0 < moguNum) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Switches to the next mogu and refreshes every widget that depends on it. updateMoguChange
    /// calls it while the sprite is off screen.
    /// </summary>
    void changeMoguPlus ()
    {
Mogu.EnumHakenState prevHakenState = userData.GetCurrentMogu().HakenState;
Debug.Log ("prevHakenState = " + prevHakenState);

        int moguNum = userData.CurrentMogu;
        if (isCanChangeMoguPlus (moguNum)) {
            moguNum++;
        }
        else {
            return ;
        }
        
        // After this call, every GetCurrentMogu in the refresh below returns the new mogu.
        userData.SetCurrentMogu (moguNum);
        
        moguSet.SetMoguAnime (MoguSprite.EnumAnimType.WAIT);
        moguSet.ApplyCurrentMoguData ();
        
        applyManzoku();
        applyMoguName();
        resetHukidashiTime ();
        applyParam();

        SetStockIcon ();
print("userData.GetCurrentMogu().HakenState = " + userData.GetCurrentMogu().HakenState);
        tatehudaCheck ();

        // Clears the after-evolution max markers left from the previous mogu.
        shinkaParamAfterComponent.afterMaxFlagReset();

        statusParts.SetEffectItem ();
        statusParts.SetEffectTime ();
    }
    
    /// <summary>
    /// Mirror of changeMoguPlus for the previous mogu. It returns without changes at index 0.
    /// </summary>
    void changeMoguMinus ()
    {
        int moguNum = userData.CurrentMogu;
        if (isCanChangeMoguMinus (moguNum)) {
            moguNum--;
        }
        else {
            return ;
        }
        
        userData.SetCurrentMogu (moguNum);
        
        moguSet.SetMoguAnime (MoguSprite.EnumAnimType.WAIT);
        moguSet.ApplyCurrentMoguData ();
        
        applyManzoku();
        applyMoguName();
        resetHukidashiTime ();
        
        applyParam();

        SetStockIcon ();

        tatehudaCheck ();

        shinkaParamAfterComponent.afterMaxFlagReset();

        statusParts.SetEffectItem ();
        statusParts.SetEffectTime ();
    }

    /// <summary>
    /// Converts a satisfaction value to a width, as getManzokuAim does, and applies it immediately
    /// without animation.
    /// </summary>
    void setManzokuGauge (int val)
    {
        float range = 0;
        Mogu current = userData.GetCurrentMogu ();
        range = manzokuGaugeRange * ((float)val / (float)current.GetManzokuMax());
        
        setManzokuGaugeScale (range);
    }

    /// <summary>
    /// Sets the gauge length and moves its centre left by half the unused length. For example,
    /// range 50 gives outrange 75 and x = 48 - 75 = -27. If the polygon scales around its centre,
    /// the left end stays fixed.
    /// </summary>
    void setManzokuGaugeScale (float range)
    {
        if (null == manzokuGauge) {
            return ;
        }

        // Only the x scale carries the value; y and z keep their editor values.
        var manScale = manzokuGauge.transform.localScale;
        manScale.x = range;
        manzokuGauge.transform.localScale = manScale;

        float outrange = 0;
        outrange = (manzokuGaugeRange - range)/2;

        var manPos = manzokuGauge.transform.localPosition;
        manPos.x = manzokuGaugeDefaultPos.x - outrange;
        manPos.y = manzokuGaugeDefaultPos.y;
        manzokuGauge.transform.localPosition = manPos;

        // Records the displayed width. onUpdate re-applies it every frame, and applyManzoku starts
        // its next animation from it.
        dispManzokuValue = range;
    }

    /// <summary>
    /// Animates the gauge from the displayed width to the current mogu's width over
    /// AnimationNumber.FadingFrame frames. It also updates the scale marks for the level.
    /// </summary>
    void applyManzoku ()
    {
        float from = dispManzokuValue;
        float to = getManzokuAim (userData.GetCurrentMogu ().Manzoku);

        // Starting from dispManzokuValue means a mogu switch animates from the old mogu's width to
        // the new one's.
        AnimationNumber dispVal = new AnimationNumber(from, to, AnimationNumber.FadingFrame);

        StartManzokuAnim (this, dispVal);

        setManzokuGaugeMemori ();
    }

    /// <summary>
    /// Runs the animation as a coroutine on the given MonoBehaviour, so it lasts only as long as
    /// that object is active.
    /// </summary>
    public void StartManzokuAnim(MonoBehaviour mono, AnimationNumber dispVal)
    {
        mono.StartCoroutine (manzokuAnimProc (dispVal));
    }

    /// <summary>
    /// Each frame it advances the number and applies its current value. Once the finish callback
    /// has fired, it stores the exact end value and stops.
    /// </summary>
    IEnumerator manzokuAnimProc(AnimationNumber dispVal)
    {
        bool isActive = true;
        // The finish callback only sets a flag; the loop checks the flag after applying the
        // frame's value.
        dispVal.AddOnFinish (()=>{ isActive = false; }); 

        while (true) {
            dispVal.Frame ();
            setManzokuGaugeScale (dispVal.Current);
            if (!isActive) {
                // Snaps to End so that rounding during the animation does not leave the stored
                // width off target.
                dispManzokuValue = dispVal.End;
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Same conversion as setManzokuGauge, applied to the preview gauge that shows satisfaction
    /// after the selected dish.
    /// </summary>
    void setManzokuYokokuGauge(int val)
    {
        float range = 0;
        Mogu current = userData.GetCurrentMogu ();
        range = manzokuGaugeRange * ((float)val / (float)current.GetManzokuMax());
        
        setManzokuYokokuGaugeScale (range);
    }

    /// <summary>
    /// Same left-anchored placement as setManzokuGaugeScale, but it does not touch
    /// dispManzokuValue, so the preview never affects the main gauge animation.
    /// </summary>
    void setManzokuYokokuGaugeScale(float range)
    {
        var manScale = manzokuYokokuGauge.transform.localScale;
        manScale.x = range;
        manzokuYokokuGauge.transform.localScale = manScale;
        
        float outrange = 0;
        outrange = (manzokuGaugeRange - range)/2;
        
        var manPos = manzokuYokokuGauge.transform.localPosition;
        manPos.x = manzokuGaugeDefaultPos.x - outrange;
        manPos.y = manzokuGaugeDefaultPos.y;
        manzokuYokokuGauge.transform.localPosition = manPos;
    }

    /// <summary>
    /// Starts evolution or egg laying from updateShinka's Init step, depending on the current
    /// level. Both branches reset the six parameter max markers.
    /// </summary>
    public void ExcelMogu()
    {
        ShinkaData sda = systemScene.ShinkaDataListProp.getData(userData.GetCurrentMogu().IntId);
        
        // Below level 4 the mogu evolves: the target id comes from ShinkaCheck, and the smoke
        // effect is loaded.
        if (sda.Lv < 4) {
            shinkaState = ShinkaState.KemuriLoading;
            
            // Stored for the Kemuri step, which applies it at smoke frame 8.
            nextShinkaMoguId = userData.ShinkaCheck();

Debug.Log ("nextShinkaMoguId = " + nextShinkaMoguId);

            ShinkaData nextSd = systemScene.ShinkaDataListProp.getData(nextShinkaMoguId);

Debug.Log ("sd.Kaikyu = " + sda.Kaikyu);
Debug.Log ("nextSd.Kaikyu = " + nextSd.Kaikyu);

            string kemuriName = string.Empty;
            // A higher Kaikyu on the target selects the special smoke (Eff03) and the special
            // sound; otherwise Eff02 is used.
            if (sda.Kaikyu < nextSd.Kaikyu)
            {
                kemuriName = "Gamen02Eff03";
                specialEvolutionFlg = true;
            }
            else
            {
                kemuriName = "Gamen02Eff02";
                specialEvolutionFlg = false;
            }
            string kemuriPath = string.Format("common/Prefabs/Effect/Gamen02/" + kemuriName, nextShinkaMoguId);
            
            kemuriAnimLoader.StartLoading(this, kemuriPath);
        } else {
            // At level 4 the mogu lays an egg: the EGG animation plays once, and its end moves the
            // state machine to BlackLoading.
            moguSet.SetMoguAnimeOnce(
                MoguSprite.EnumAnimType.EGG,
                ()=>{shinkaState = ShinkaState.BlackLoading;});

            moguSet.SetMoguMaterial(userData.GetCurrentMogu().IntId);

            shinkaState = ShinkaState.SanranAnim;
            // BGM is silenced for the egg sequence. Hatching restores it with SetVolumeFromConfig.
            SystemScene.aamc.SetVolBgm (userData, 0);
            SystemScene.aamc.PlayMoguHunbari ();
            
            blackMsgLoader.StartLoading(this, "common/Prefabs/BlackMsgParent");

            string path = string.Empty;
            // The black message material is chosen by language, like the ones in localize.
            if (LanguageChecker.IsJapanese) {
                path = "ja/Images/gamen/Materials/gamen_02_03ja";
            } else {
                path = "en/Images/gamen/Materials/gamen_02_03en";
            }
            gamen0203MatLoader = new ResourceLoader<Material>();
            gamen0203MatLoader.StartLoading(this, path);
        }

        applyManzoku();
        applyMoguName();
        
        // Resets the max markers, so stale MAX indicators do not stay on the parameter digits
        // after the form changes.
        spOhukuro.MaxFlag = false;
        spHosonaga.MaxFlag = false;
        spStamina.MaxFlag = false;
        spSweet.MaxFlag = false;
        spSpicy.MaxFlag = false;
        spRich.MaxFlag = false;
    }

    /// <summary>
    /// Shows or hides the give and don't-give buttons together.
    /// </summary>
    void setVisibleYesNoButton(bool b)
    {
        agechauButton.visible = b;
        agenaiButton.visible = b;
        agechauButton.DirtyFlag = true;
        agenaiButton.DirtyFlag = true;
    }

    /// <summary>
    /// Shows or hides both arrows. onUpdate hides them every frame and shows them only in
    /// PlayingUserInput.
    /// </summary>
    void setVisibleRightLeftButton(bool b)
    {
        right.visible = b;
        left.visible = b;
        right.DirtyFlag = true;
        left.DirtyFlag = true;
    }

    /// <summary>
    /// Builds the three food sprites. All three use the loaded food texture. The take-out sprite
    /// plays now, while the eat and put-away sprites are created paused and disabled until the
    /// player chooses.
    /// </summary>
    void setupFoodToridashiAnime()
    {
        foodToridasu = (Instantiate(foodToridasuLoader.Resource) as GameObject).GetComponent<SsSprite>();
        foodToridasu.transform.parent = SystemScene.InstantiateObjects.transform;
        // Puts the food image on part 1's main texture, so one prefab can show any dish.
        foodToridasu.GetPart(1).GetMaterial().SetTexture("_MainTex", texResource);

        // The take-out sprite stops on its last frame, and the selection buttons appear.
        foodToridasu.AnimationFinished = (sprite)=>
        {
            this.addLateUpdateAction(() => 
            {
                foodToridasu.Pause();
                feedState = FeedState.Select;
                setVisibleYesNoButton(true);
            });
        };
        foodToridasu.PlayOnce();

        SystemScene.aamc.PlayRyouriRakkaChakuti();

        // The eat sprite applies the feeding on completion. Dishes, drinks and extra food each
        // call their own Feed overload, and then all three food sprites are destroyed.
        foodTaberu = (Instantiate(foodTaberuLoader.Resource) as GameObject).GetComponent<SsSprite>();
        foodTaberu.transform.parent = SystemScene.InstantiateObjects.transform;
        foodTaberu.GetPart(1).GetMaterial().SetTexture("_MainTex", texResource);

        foodTaberu.AnimationFinished = (sprite)=>
        {
            this.addLateUpdateAction(() => 
            {
                // A dish updates the parameters right away. state is left to the agechau callback
                // chain, which is still waiting.
                if (currentRyouriData != null)
                {
                    userData.Feed(currentRyouriData);

                    applyParam();
                }

                // Drinks refresh the active effect display and park the state in Dialog until the
                // agechau chain shows the drink result.
                if (currentDrinkData != null)
                {
                    userData.Feed(currentDrinkData);
                    statusParts.SetEffectItem ();
                    statusParts.SetEffectTime ();

                    state = LocalState.Dialog;
                }

                // The stock count is read before Feed, so pushing an icon out happens only when
                // all three slots were already full.
                if (currentExFoodData != null)
                {
                    int beforeStockNum = userData.GetCurrentMogu ().ExFoodStockNum;
                    userData.Feed(currentExFoodData);
                    // With the stock full at 3, the oldest icon is pushed out to make room.
                    if (beforeStockNum >= 3) {
                        exFoodStock.OshidashiIcon(this, systemScene, userData.GetCurrentMogu ());
                    }
                }

                // Destroys all three sprites, whichever path ran, so the next feeding builds new
                // ones.
                destroySafety(foodTaberu.gameObject);
                foodTaberu = null;
                destroySafety(foodShimau.gameObject);
                foodShimau = null;
                destroySafety(foodToridasu.gameObject);
                foodToridasu = null;

                setAfterParamActive(false);

                feedState = FeedState.None;

                SystemScene.aamc.PlayReizoukoClose();
                isReizoukoOpen = false;
            });
        };
        // Kept paused and disabled until agechau enables it and calls PlayOnce.
        foodTaberu.Pause();
        foodTaberu.SetDisable();

        foodShimau = (Instantiate(foodShimauLoader.Resource) as GameObject).GetComponent<SsSprite>();
        foodShimau.transform.parent = SystemScene.InstantiateObjects.transform;
        foodShimau.GetPart(1).GetMaterial().SetTexture("_MainTex", texResource);
        // The put-away sprite ends a cancelled dish. It destroys the three sprites and returns
        // straight to input, without calling Feed.
        foodShimau.AnimationFinished = (sprite)=>
        {
            this.addLateUpdateAction(() => 
            {
                destroySafety(foodTaberu.gameObject);
                foodTaberu = null;
                destroySafety(foodShimau.gameObject);
                foodShimau = null;
                destroySafety(foodToridasu.gameObject);
                foodToridasu = null;
                
                feedState = FeedState.None;
                state = LocalState.PlayingUserInput;

                SystemScene.aamc.PlayReizoukoClose();
                SystemScene.aamc.PlayFoodCancel();

                isReizoukoOpen = false;
                
            });
        };
        foodShimau.Pause();
        foodShimau.SetDisable();
    }

    /// <summary>
    /// Builds the bubble with its localized background. The icon type comes from
    /// userData.SelectHukidashiType. The loading guard is cleared at the end, so another bubble can
    /// be requested.
    /// </summary>
    void setupHukidashi()
    {
        var o = Instantiate(hukidashiLoader.Resource) as GameObject;
        o.transform.parent = SystemScene.InstantiateObjects.transform;
        hukidashi = o.GetComponent<HukidashiCode>();

        HukidashiCode.HukidashiType hukiType = userData.SelectHukidashiType ();
        print("hukiType = " + hukiType);

        hukidashi.SetBgMaterial(gamen0201MatLoader.Resource);
        hukidashi.setIcon(hukiType);

        // Cleared only after setup, so repeated timer hits while loading do not create a second
        // bubble.
        isHukidasiLoading = false;
    }

    /// <summary>
    /// Starts one bubble load, guarded by isHukidasiLoading. The coroutine runs on the given
    /// MonoBehaviour and calls setupHukidashi when the waits are done.
    /// </summary>
    public void startLoadingHukidashi (MonoBehaviour mono)
    {
        // A bubble already loading blocks the request.
        if (isHukidasiLoading) {
            return ;
        }
        isHukidasiLoading = true;
        print ("startLoadingHukidashi");

        hukidashiLoader.StartLoading(this, "common/Prefabs/Hukidashi");
        mono.StartCoroutine (loadingHukidashiProc ());
    }

    /// <summary>
    /// Yields a frame while the prefab or the gamen_02_01 material is still loading, then builds
    /// the bubble.
    /// </summary>
    IEnumerator loadingHukidashiProc ()
    {
        if (hukidashiLoader.IsDone == false) {
            yield return null;
        }
        if (gamen0201MatLoader.IsDone == false) {
            yield return null;
        }
        setupHukidashi ();
        yield break;
    }

    /// <summary>
    /// Removes the current bubble, if any, and restarts the bubble timer. The next bubble is then
    /// counted from this moment.
    /// </summary>
    void destroyHukidashi ()
    {
        if (null == hukidashi) {
            return ;
        }
        destroySafety(hukidashi.gameObject);
        hukidashi = null;
        // UTC time is used for the timer, so local clock changes such as time zones do not affect
        // it.
        var nowTime = System.DateTime.UtcNow;
        startTime = nowTime;
    }

    /// <summary>
    /// Shows the NameJa field of the current form's ShinkaData.
    /// </summary>
    void applyMoguName ()
    {
        Mogu mogu = userData.GetCurrentMogu();
        ShinkaData sda = systemScene.ShinkaDataListProp.getData(mogu.IntId);
        
        moguName.text = sda.NameJa;
    }
    
    /// <summary>
    /// 吹き出し表示間隔計測タイマーの初期化
    /// </summary>
    void resetHukidashiTime ()
    {
        // The first bubble after a reset becomes possible after 3 seconds; onUpdate then raises
        // the wait to 30.
        var nowTime = System.DateTime.UtcNow;
        startTime = nowTime;
        hukidashiWait = 3;
    }

    /// <summary>
    /// Health icon offset: 320 when KenkouFlag is true, 392 when false.
    /// </summary>
    void setKenkouJoutai (bool b)
    {
        if (b) {
            kenkoujoutai.TextureSourceLeft = 320;
        } else {
            kenkoujoutai.TextureSourceLeft = 392;
        }

        kenkoujoutai.DirtyFlag = true;

    }

    /// <summary>
    /// Shows the satisfaction preview for the selected dish, and below level 4 the parameters after
    /// eating.
    /// </summary>
    public void setAfterParam ()
    {
        int a = userData.GetAfterManzoku(currentRyouriData);

        setManzokuYokokuGauge (a);

        Mogu mogu = userData.GetCurrentMogu ();
        ShinkaData sda = systemScene.ShinkaDataListProp.getData(mogu.IntId);
        // At level 4 only the satisfaction preview is shown.
        if (sda.Lv == 4) {
            return ;
        }
        if (currentRyouriData == null) {
            return ;
        }
        shinkaParamAfterComponent.setAfterParam (userData, currentRyouriData);
    }

    /// <summary>
    /// Shows or hides the satisfaction preview gauge and the after-evolution parameter panel. When
    /// shown at level 4, only the gauge appears.
    /// </summary>
    public void setAfterParamActive (bool b)
    {
        manzokuYokokuGauge.visible = b;
        manzokuYokokuGauge.DirtyFlag = true;

        Mogu mogu = userData.GetCurrentMogu ();
        ShinkaData sda = systemScene.ShinkaDataListProp.getData(mogu.IntId);
        // Returns after the gauge update, so at level 4 the parameter panel stays as it was.
        if (b && sda.Lv == 4) {
            return ;
        }

        shinkaParamAfterComponent.SetActive(b);

        shinkaParamAfterComponent.SetVisible(false);
        
        // Moves the parameter column to x = 0 while the preview is on and to 51 while it is off.
        var loc = shinkaParam.transform.localPosition;
        if (b) {
            loc.x = 0;
        } else {
            loc.x = 51;
        }
        shinkaParam.transform.localPosition = loc;
        if (b) {
            if(systemScene.ShinkaDataListProp.getData(userData.GetCurrentMogu().IntId).Lv == 4)
            {
                shinkaParamAfterComponent.SetNoMoreFlag(true);    
            }
            else
            {
                shinkaParamAfterComponent.SetNoMoreFlag(false);    
            }
        }
    }

    /// <summary>
    /// Chooses the scale marks for the current level: 1→304, 2→315, 3 and 4→326. Any other level
    /// keeps 304.
    /// </summary>
    void setManzokuGaugeMemori ()
    {
        Mogu mogu = userData.GetCurrentMogu();
        var sda = systemScene.ShinkaDataListProp.getData(mogu.IntId);
        int lv = sda.Lv;
        // 304 is also the fallback for a level outside 1 to 4.
        int top = 304;
        
        switch(lv)
        {
            case 1: top = 304; break;
            case 2: top = 315; break;
            case 3: top = 326; break;
            case 4: top = 326; break;
        }
        
        manzokuGaugeMemori.TextureSourceTop = top;
        manzokuGaugeMemori.DirtyFlag = true;
    }

    /// <summary>
    /// Starts loading the kamau window and chooses its message before the window exists.
    /// updateKamauWindow's Loading step preloads the effect named by that message.
    /// </summary>
    void initKamauWindow ()
    {
        kamauWindowLoader.StartLoading(this, "common/Prefabs/KamauWindow");
        state = LocalState.KamauWindow;
        kamauWindowState = KamauWindowState.Loading;

        Mogu mogu = userData.GetCurrentMogu();
        // An unhealthy mogu gets message 0 on a draw below 25, and that message later grants a
        // health bonus.
        if (mogu.KenkouFlag == false) {
            int dice = RandomUtil.GetMTRandomInt(100);
            if (dice < 25) {
                kamauMsgData = mdl.getData(0);
                return ;
            }
        }

        // Fullness band: exactly at the maximum is Manpuku, below 20% of the maximum is Kuuhuku,
        // anything else Chuukurai. For example, with a maximum of 50: 50 is Manpuku, 9 is Kuuhuku,
        // 30 is Chuukurai.
        KamauMsgDataList.ManpukuFlg manpukuFlg = KamauMsgDataList.ManpukuFlg.Chuukurai;
        if (mogu.Manpuku == mogu.GetManpukuMax ()) {
            manpukuFlg = KamauMsgDataList.ManpukuFlg.Manpuku;
        } else if (mogu.Manpuku < (mogu.GetManpukuMax () * 0.2)) {
            manpukuFlg = KamauMsgDataList.ManpukuFlg.Kuuhuku;
        }
        
        var list = mdl.getMsgList(mogu.KenkouFlag, manpukuFlg);
        // Picks a random message from the list for the health flag and fullness band.
        int index = RandomUtil.GetMTRandomInt(list.Count);
        int maxcoung = list.Count -1;
        print ("list.Count - 1 = " + maxcoung);
        print ("rand = " + index);

        kamauMsgData = list[index];
    }

    /// <summary>
    /// かまうウィンドウ右クリック
    /// </summary>
    public void KamauWindowRightClicked()
    {
        // Right button of the kamau window: in kamau mode it switches to release mode, and in
        // release mode it cancels.
        if (kamauWindowState == KamauWindowState.KamauSelect) {
            // With one mogu or fewer, release mode cannot be entered, and the press does nothing.
            if (userData.MogumonNum <= 1) {
                return ;
            }
            kamauWindow.FadeOut ();
            systemScene.Fpp.PrepareFadeInState ( ()=> {
                fadeInKamauWindow();
                kamauWindowState = KamauWindowState.NigasuSelect;
                kamauWindow.SetIsKamau(false);
                kamauWindow.SetMsg(systemScene.DialogMsgDataListProp.getData("gamen02_004").Msg);
            });
        } else if (kamauWindowState == KamauWindowState.NigasuSelect) {
            onNigasanaiButtonUp ();
        }
    }

    /// <summary>
    /// Closes the window. When the fade-in completes, input resumes and the window state is
    /// cleared.
    /// </summary>
    void onNigasanaiButtonUp()
    {
        kamauWindow.FadeOutDestroy ();
        systemScene.Fpp.PrepareFadeInState(()=>{
            state = LocalState.PlayingUserInput;
            kamauWindowState = KamauWindowState.None;
        });
    }

    /// <summary>
    /// Chooses kamau. A dispatched mogu cannot be played with, so it shows gamen02_006 and returns
    /// to input. Otherwise the effect preloaded in Loading is played.
    /// </summary>
    void onKamauButtonUp()
    {
        kamauWindow.FadeOutDestroy ();
        systemScene.Fpp.PrepareFadeInState (() => {
            // A dispatched mogu cannot be played with; the sign sound and gamen02_006 are shown
            // instead.
            if (userData.GetCurrentMogu().HakenState == Mogu.EnumHakenState.Haken) {
                SystemScene.aamc.PlayTatehuda();
                SystemScene.sys.OpenDialog (systemScene.DialogMsgDataListProp.getData("gamen02_006").Msg, false, 
                                            () => {
                                                                                    state = LocalState.PlayingUserInput;
                });
                                   
            } else{
                kamauWindowState = KamauWindowState.KamauEffectLoading;
            }
        });
    }

    /// <summary>
    /// かまうウィンドウ左クリック
    /// </summary>
    public void KamauWindowLeftClicked()
    {
        // Left button of the kamau window: in kamau mode it plays with the mogu, and in release
        // mode it confirms the release.
        if (kamauWindowState == KamauWindowState.KamauSelect) {
            onKamauButtonUp ();
        } else if (kamauWindowState == KamauWindowState.NigasuSelect) {
            // Confirms the release. The window closes, and after the fade the mogu is released.
            kamauWindow.FadeOutDestroy ();
            systemScene.Fpp.PrepareFadeInState(()=>{
                kamauWindowState = KamauWindowState.NigasuAnim;
                // A dispatched mogu is released after 3 seconds, without the jump animation. A
                // present mogu plays RELEASE once first. Both paths show gamen02_005 and then call
                // Nigasu and refresh every widget.
                if (userData.GetCurrentMogu().HakenState == Mogu.EnumHakenState.Haken) {
                    this.Wait (3.0f, ()=>{
                        moguSet.gameObject.SetActiveRecursively(false);
                        
                        SystemScene.sys.OpenDialog(systemScene.DialogMsgDataListProp.getData("gamen02_005").Msg, false, ()=>{
                            moguSet.gameObject.SetActiveRecursively(true);

                            state = LocalState.PlayingUserInput;
                            kamauWindowState = KamauWindowState.None;
                            userData.Nigasu ();
                            applyMoguName();
                            applyManzoku ();
                            moguSet.SetMoguAnime (MoguSprite.EnumAnimType.WAIT);
                            moguSet.ApplyCurrentMoguData ();
                            applyParam();
                            SetStockIcon ();
                            statusParts.SetEffectItem ();
                            statusParts.SetEffectTime ();
                            tatehudaCheck ();
                            
                        });
                        SystemScene.aamc.PlayNigasu();
                    });
                } else {
                    // The jump sound and RELEASE animation play before the mogu is hidden.
                    SystemScene.aamc.PlayMoguNigasuJump();
                    moguSet.SetMoguAnimeOnce(MoguSprite.EnumAnimType.RELEASE, ()=>{
                        moguSet.gameObject.SetActiveRecursively(false);
                        
                        SystemScene.sys.OpenDialog(systemScene.DialogMsgDataListProp.getData("gamen02_005").Msg, false, ()=>{
                            moguSet.gameObject.SetActiveRecursively(true);
                            
                            state = LocalState.PlayingUserInput;
                            kamauWindowState = KamauWindowState.None;
                            userData.Nigasu ();
                            applyMoguName();
                            applyManzoku ();
                            moguSet.SetMoguAnime (MoguSprite.EnumAnimType.WAIT);
                            moguSet.ApplyCurrentMoguData ();
                            applyParam();
                            SetStockIcon ();
                            statusParts.SetEffectItem ();
                            statusParts.SetEffectTime ();
                            tatehudaCheck ();
                        });
                        
                        SystemScene.aamc.PlayNigasu();                        
                    });

                }  
                // Runs as soon as the fade callback fires, before either delayed branch continues.
                moguSet.SetMoguMaterial(userData.GetCurrentMogu().IntId);
            });
        }
    }

    /// <summary>
    /// Instantiates the window, fills in the mogu info and the default message gamen02_003, and
    /// allows release only when there is more than one mogu. It then fades the window in over a
    /// half-darkened background.
    /// </summary>
    void setupKamauWindow ()
    {
        var o = Instantiate(kamauWindowLoader.Resource) as GameObject;
        o.transform.parent = SystemScene.InstantiateObjects.transform;
        kamauWindow = o.GetComponent<KamauWindowCode>();
        kamauWindow.SetMoguInfo(systemScene, userData.GetCurrentMogu ());
        kamauWindow.SetMsg(systemScene.DialogMsgDataListProp.getData("gamen02_003").Msg);
        // Release is disabled for the last mogu, matching the check in KamauWindowRightClicked.
        if (userData.MogumonNum <= 1) {
            kamauWindow.SetCanNigasu (false);
        } else {
            kamauWindow.SetCanNigasu (true);
        }

        kamauWindow.SetMaterial(kamauMatLoader.Resource);

        fadeInKamauWindow ();
    }

    /// <summary>
    /// Fades the window in while the background fades halfway out.
    /// </summary>
    void fadeInKamauWindow ()
    {
        kamauWindow.FadeIn ();
        systemScene.Fpp.PrepareHalfFadeOutState (() => {});
    }

    /// <summary>
    /// ステータス反映させる
    /// </summary>
    void applyParam ()
    {
        // Copies the six evolution parameters to their digits. A parameter that reaches
        // GetParamMax gets MaxFlag. All flags are cleared first, so a value that fell below the
        // maximum loses its marker.
        shinkaParamAfterComponent.afterMaxFlagReset();

        Mogu mogu = userData.GetCurrentMogu();
        
        spOhukuro.MaxFlag = false;
        spHosonaga.MaxFlag = false;
        spRich.MaxFlag = false;
        spSpicy.MaxFlag = false;
        spSweet.MaxFlag = false;
        spStamina.MaxFlag = false;
        
        spOhukuro.ThisValue = mogu.ShinkaParam.Ohukuro;
        // The maximum comes from the mogu itself, so the same value can be maxed for one mogu and
        // not for another.
        if (mogu.ShinkaParam.Ohukuro >= mogu.GetParamMax ()) {
            spOhukuro.MaxFlag = true;
        }
        
        spHosonaga.ThisValue = mogu.ShinkaParam.Hosonaga;
        if (mogu.ShinkaParam.Hosonaga >= mogu.GetParamMax ()) {
            spHosonaga.MaxFlag = true;
        }
        
        spRich.ThisValue = mogu.ShinkaParam.Rich;
        if(mogu.ShinkaParam.Rich >= mogu.GetParamMax ()) {
            spRich.MaxFlag = true;
        }
        
        spSpicy.ThisValue = mogu.ShinkaParam.Spicy;
        if (mogu.ShinkaParam.Spicy >= mogu.GetParamMax ()) {
            spSpicy.MaxFlag = true;
        }
        
        spSweet.ThisValue = mogu.ShinkaParam.Sweet;
        if(mogu.ShinkaParam.Sweet >= mogu.GetParamMax ()) {
            spSweet.MaxFlag = true;
        }
        
        spStamina.ThisValue = mogu.ShinkaParam.Stamina;
        if (mogu.ShinkaParam.Stamina >= mogu.GetParamMax ()) {
            spStamina.MaxFlag = true;
        }
    }

    /// <summary>
    /// Picks the background row by season in steps of 248: March to May 0, June to August 248,
    /// September to November 496, December to February 744.
    /// </summary>
    void setSeason()
    {
        // Uses local time, so the season follows the device's calendar month.
        var now = System.DateTime.Now;
        print(now);
        int month = now.Month;
        switch(month)
        {
            case 3:
            case 4:
            case 5:
            bg.TextureSourceTop = 0;
            break;
            
            case 6:
            case 7:
            case 8:
            bg.TextureSourceTop = 248;
            break;
            
            case 9:
            case 10:
            case 11:
            bg.TextureSourceTop = 496;
            break;
            
            
            case 1:
            case 2:
            case 12:
            bg.TextureSourceTop = 744;
            break;
            
        }

        bg.DirtyFlag = true;
    }

    /// <summary>
    /// Returns true when the normal drink's condition holds: No 0 or 1 with Kenkou 0, No 2 or 3
    /// with Kenkou 100, No 4 with TansakuJikanFlg Short1 or Short2, No 5 with Short2, No 6 with
    /// AddFoodFlg Add1 or Add2, No 7 with Add2. Any other No returns false.
    /// </summary>
    bool normalDrinkKoukaCheck (DrinkData d)
    {
        Mogu mogu = userData.GetCurrentMogu ();
        bool isKouka = false;                  
        switch (d.No)
        {
            case 0:
            case 1:
                if (mogu.Kenkou == 0) {
                    isKouka = true;
                }
                break;
            case 2:
            case 3:
                if (mogu.Kenkou == 100) {
                    isKouka = true;
                }
                break;
            case 4:
                if (mogu.TansakuJikanFlg == Mogu.EnumTansakuJikanFlg.Short1
                    || mogu.TansakuJikanFlg == Mogu.EnumTansakuJikanFlg.Short2) {
                    isKouka = true;
                }
                break;
            case 5:
                if (mogu.TansakuJikanFlg == Mogu.EnumTansakuJikanFlg.Short2) {
                    isKouka = true;
                }
                break;
            case 6:
                if (mogu.AddFoodFlg == Mogu.EnumAddFoodFlg.Add1
                    || mogu.AddFoodFlg == Mogu.EnumAddFoodFlg.Add2) {
                    isKouka = true;
                }
                break;
            case 7:
                if (mogu.AddFoodFlg == Mogu.EnumAddFoodFlg.Add2) {
                    isKouka = true;
                }
                break;
        default:
                break;
        }
        return isKouka;
    }

    bool recipeDrinkKoukaCheck (DrinkData d)
    {
        return false;
    }

    /// <summary>
    /// Returns false, after showing gamen02_009, when a Normal drink meets normalDrinkKoukaCheck's
    /// condition. Drinks of other types always return true.
    /// </summary>
    bool drinkKoukaCheck (DrinkData d)
    {
        bool isKouka = false;
        
        if (AppHelper.GetDrinkType (d.Id) == AppHelper.DrinkType.Normal) {
            isKouka = normalDrinkKoukaCheck (d);
        }
        
        // The dialog's close handler ends the fridge interaction, because toridasu has already
        // destroyed the list.
        if (isKouka) {
            SystemScene.sys.OpenDialog(dmdl.getData("gamen02_009").Msg, false, ()=>{
                state = LocalState.PlayingUserInput;
                SystemScene.aamc.PlayReizoukoClose();
                isReizoukoOpen = false;
            });
            return false;
        }
        return true;
    }

    /// <summary>
    /// Allows extra food whose MoguList is empty, or that lists the current form's ShinkaData Id.
    /// Otherwise it shows gamen02_021 and returns false.
    /// </summary>
    bool exFoodCheck (ExFoodData e)
    {
        // An empty list means the food is allowed for every mogu.
        if (e.MoguList.Count == 0) {
            return true;
        }
        Mogu mogu = userData.GetCurrentMogu ();
        var sda = systemScene.ShinkaDataListProp.getData(mogu.IntId);
        var moguStr = sda.Id;
        // Matching uses the form's ShinkaData Id, so evolving can change whether a food is
        // allowed.
        int index = e.MoguList.IndexOf(moguStr);
        if (index < 0) {
            SystemScene.sys.OpenDialog(dmdl.getData("gamen02_021").Msg, false, ()=>{
                state = LocalState.PlayingUserInput;
                SystemScene.aamc.PlayReizoukoClose();
                isReizoukoOpen = false;
            });
            return false;
        }
        return true;
    }

    /// <summary>
    /// Toggles this whole object recursively, and always hides the preview panels afterwards.
    /// </summary>
    public void SetActive(bool b)
    {
        this.gameObject.SetActiveRecursively(b);
        setAfterParamActive(false);
    }

    /// <summary>
    /// Sets NoMoreFlag on all six parameter digits; onUpdate calls it every frame for level 4.
    /// </summary>
    void setNoMoreFlag(bool b)
    {
        spOhukuro.NoMoreFlag = b;
        spHosonaga.NoMoreFlag = b;
        spStamina.NoMoreFlag = b;
        spSweet.NoMoreFlag = b;
        spSpicy.NoMoreFlag = b;
        spRich.NoMoreFlag = b;
    }

    /// <summary>
    /// Picks the Japanese or English material paths and starts all three loads. Only gamen_02_01 is
    /// applied on arrival. The kamau and gamen_01_03 materials are read later by setupKamauWindow
    /// and initSeikaList, after their loaders report IsDone.
    /// </summary>
    void localize()
    {
        gamen0201MatLoader = new ResourceLoader<Material>();
        gamen0103MatLoader = new ResourceLoader<Material>();
        kamauMatLoader = new ResourceLoader<Material>();
        string gamen0201path= string.Empty;
        string gamenkamau02path = string.Empty;
        string gamen0103path = string.Empty;
        // The language check decides every path together, so all three materials match.
        if (LanguageChecker.IsJapanese) {
            gamen0201path = "ja/Images/gamen/Materials/gamen_02_01ja";
            gamenkamau02path = "ja/Images/mes_win/Materials/mes_win_02ja";
            gamen0103path = "ja/Images/gamen/Materials/gamen_01_03ja";
        } else {
            gamen0201path = "en/Images/gamen/Materials/gamen_02_01en";
            gamenkamau02path = "en/Images/mes_win/Materials/mes_win_02en";
            gamen0103path = "en/Images/gamen/Materials/gamen_01_03en";
        }

        // The main polygons stay hidden until the shared material is applied, and then they are
        // shown in one step.
        setVisible(false);
        gamen0201MatLoader.StartLoading (this, gamen0201path,
                                       (arg) =>
                                         {
            var mat = gamen0201MatLoader.Resource as Material;
            bg.SetMaterial(mat);
            statusBg.SetMaterial(mat);
            tatehuda.SetMaterial (mat);
            reizoukoButton.SetMaterial(mat);
            manzokuGauge.SetMaterial(mat);
            agechauButton.SetMaterial(mat);
            agenaiButton.SetMaterial(mat);
            manzokuGaugeMemori.SetMaterial(mat);
            manzokuGaugeBg.SetMaterial(mat);
            manzokuYokokuGauge.SetMaterial(mat);
            setVisible(true);
        });

        // Empty callbacks: these materials are only fetched here and read from the loaders later.
        kamauMatLoader.StartLoading (this, gamenkamau02path,
                                       (arg) =>
                                         {
        });

        gamen0103MatLoader.StartLoading (this, gamen0103path,
                                       (arg) =>
                                         {
        });

        // The shared material is already loaded by systemScene, so it is applied at once.
        Material gamenAll = systemScene.GamenAllMat;
        statusParts.SetMaterial(gamenAll);
        kenkoujoutai.SetMaterial(gamenAll);
    }

    /// <summary>
    /// Returns true and opens gamen02_001 when the mogu count is at its maximum. The state goes to
    /// Dialog and back to input when the dialog closes, so callers only stop their action.
    /// </summary>
    bool checkMoguOverDialog ()
    {
        if (checkIsMoguOver ()) {
            state = LocalState.Dialog;
            SystemScene.sys.OpenDialog (systemScene.DialogMsgDataListProp.getData("gamen02_001").Msg, false, 
                                        ()=>{
                                                        state = LocalState.PlayingUserInput;});
            return true;
        }
        return false;
    }

    /// <summary>
    /// True at or above the maximum. For example, with moguNumMax 5, five mogu block new eggs and
    /// scene exits.
    /// </summary>
    bool checkIsMoguOver ()
    {
        return (userData.MogumonNum >= userData.moguNumMax);
    }

    /// <summary>
    /// 立札のオン／オフを制御する。
    /// </summary>
    void tatehudaCheck()
    {
        // The sign is shown while the mogu is dispatched or returning, and the mogu sprite
        // otherwise.
        Mogu mogu = userData.GetCurrentMogu ();
        if (mogu.HakenState == Mogu.EnumHakenState.Haken
            || mogu.HakenState == Mogu.EnumHakenState.Kikan) {
            SetIsTatehuda (true);
        } else {
            SetIsTatehuda (false);
        }
    }

    /// <summary>
    /// こうしんのマークを、付けるかどうか。
    /// </summary>
    void checkKoushinMark ()
    {
        // Shows the update mark on the Sonota button whenever userData.IsKoushin is set.
        if (userData.IsKoushin) {
            koushinMarkSonota.visible = true;
        } else {
            koushinMarkSonota.visible = false;
        }
        koushinMarkSonota.DirtyFlag = true;
    }

    void checkZukanKoushinMark ()
    {
        // The Zukan mark shows if any of the three encyclopedia sections has an update.
        if (userData.GetIsZukanKoushin () || userData.GetIsZukanRyouriKoushin () || userData.GetIsZukanOmoideKoushin ()) {
            koushinMarkZukan.visible = true;
        } else {
            koushinMarkZukan.visible = false;
        }
        koushinMarkZukan.DirtyFlag = true;

    }

    /// <summary>
    /// Opens the zukan detail for the current mogu and calls onFinish when it exits. It is used
    /// after hatching and after evolution.
    /// </summary>
    void appearZukan(System.Action onFinish)
    {
        ZukanActiveCrawler crawler = new ZukanActiveCrawler();
        var entity = new ZukanMogumonRootComponent.ZukanMogumonListEntry();
        int moguID = userData.GetCurrentMogu().IntId;
        // The mogu id is split into an egg number and a mogu number to find the user's zukan
        // entry.
        int eggNo = MoguZukanData.GetEggNo(moguID);
        int moguNo = MoguZukanData.GetMoguNo(moguID);
        entity.UserZukanData = userData.MoguZukanDataList.egg[eggNo].mogu[moguNo];
        entity.ShikaData = systemScene.ShinkaDataListProp.getData(moguID);
        var detail = new ResourceLoader<UnityEngine.Object>();
        detail.StartLoading(this, "common/Prefabs/Zukan/ZukanMogumonDetailRoot",
            (arg) => {
                // The detail root is kept in ZukanMenuRootComponent's static field and cleared on
                // exit.
                ZukanMenuRootComponent.MogumonDetailRoot = Instantiate(detail.Resource) as GameObject;
                ZukanMenuRootComponent.MogumonDetailRoot.transform.parent = SystemScene.InstantiateObjects.transform;
                var com = ZukanMenuRootComponent.MogumonDetailRoot.GetComponent<ZukanMogumonDetailRootComponent>();
                com.SetDetailData(entity);
                // Marks the detail as opened from outside the encyclopedia screen.
                ZukanMogumonDetailRootComponent.IsZukanGamen = false;
                // onFinish runs after the detail has scheduled its own destruction, so the caller
                // can set the next state.
                com.OnExit = () => {
                    ZukanMenuRootComponent.MogumonDetailRoot = null;
                    com.DestroyThisOnLastUpdate();
                    onFinish();
                };
            }
            );
    }

    /// <summary>
    /// Final step of hatching. At the mogu limit the gamen02_001 dialog is shown before input
    /// resumes; otherwise input resumes at once.
    /// </summary>
    void moguOverCheck ()
    {
        if (userData.MogumonNum >= userData.moguNumMax) {
            state = LocalState.Dialog;
            
            SystemScene.sys.OpenDialog (systemScene.DialogMsgDataListProp.getData("gamen02_001").Msg, false, ()=>{
                state = LocalState.PlayingUserInput;
            });
        } else {
            state = LocalState.PlayingUserInput;
        }
    }

    /// <summary>
    /// Only the mogu sprite set is destroyed. It runs inside the fade callback just before the
    /// scene changes.
    /// </summary>
    void destroy ()
    {
        moguSet.Destroy();
    }

    #endregion


    #region オシラセ用変数と関数
    /// <summary>
    /// Read flags for notices, keyed by notice id. They are loaded by the first chain step and
    /// written after each shown dialog or a first-session mark-all.
    /// </summary>
    OshiraseCheckData ocd = new OshiraseCheckData ();

    /// <summary>
    /// 全てのオシラセを既読にする。
    /// </summary>
    void checkOshiraseAll (OshiraseDataList oshirase)
    {
        // Marks every entry read, whatever its Use flag or category. Only the in-memory flags
        // change; the caller writes them.
        for (int i = 0; i < oshirase.Data.Count; i++) {
            OshiraseData data = oshirase.Data [i];
            string id = data.Id;
            ocd.OshiraseCheckFlg [id] = true;
            Debug.Log ("Set " + id + " To Kidoku:::::::::::::: ");
        }
    }

    /// <summary>
    /// 未読のオシラセをカテゴリごとに登録する。登録があればtrue。
    /// </summary>
    bool checkOshirase (string category, OshiraseDataList oshirase)
    {
        bool isAdded = false;
        // Queues every unread, in-use notice of the given category into MesWin07Component and
        // marks it read. It returns true if at least one was queued.
        for (int i = 0; i < oshirase.Data.Count; i++) {
            OshiraseData data = oshirase.Data [i];
            // Notices with Use false are ignored and get no flag.
            if (!data.Use) {
                continue;
            }
            string id = data.Id;
            // Already-read ids are skipped. A new id is registered as unread even when its
            // category does not match, so it is still shown at its own category's step.
            if (ocd.OshiraseCheckFlg.ContainsKey (id)) {
                if (ocd.OshiraseCheckFlg [id]) {
                    continue;
                }
            } else {
                ocd.OshiraseCheckFlg.Add (id, false);
            }
            // Category match is an exact, case-sensitive string comparison.
            if (data.Category.CompareTo (category) != 0) {
                continue;
            }
            ocd.OshiraseCheckFlg [id] = true;
            Debug.Log ("Set " + id + " To Kidoku???????????????????? ");
            // Type 0 is added as text, type 1 as an image cut from the given rectangle, and any
            // other type as a banner that also carries Val2. All of them are placed at (X, Y) on
            // the given page.
            if (data.Type == 0) {
                MesWin07Component.AddText (data.Val1, new Vector2 ((float)data.X, (float)data.Y), data.Page);
            } else if (data.Type == 1) {
                MesWin07Component.AddImg (data.Val1, new Vector2 ((float)data.X, (float)data.Y), data.Left, data.Top, data.W, data.H, data.Page);
            } else {
                MesWin07Component.AddBanner (data.Val1, new Vector2 ((float)data.X, (float)data.Y), data.Left, data.Top, data.W, data.H, data.Val2, data.Page);
            }
            isAdded = true;
        }
        return isAdded;
    }
    #endregion

    #region 定数
    /// <summary>
    /// Standard resting position for the mogu sprite set, used by SetIsTatehuda and onStart.
    /// </summary>
    readonly Vector2 moguPos = new Vector2(0, 40);

    /// <summary>
    /// Only Clear is called on this instance; dialogs are opened through MesWin07Component's static
    /// methods.
    /// </summary>
    MesWin07Component mesWin07 = new MesWin07Component();

    /// <summary>
    /// Slide speed in units per frame. With the 250 range, each half of a switch takes about 7
    /// frames.
    /// </summary>
    const float moguChangeSpeed = 40;
    /// <summary>
    /// How far past the centre the mogu must slide before switching. The incoming mogu starts at
    /// this offset on the other side.
    /// </summary>
    const float moguSlideRange = 250;
    /// <summary>
    /// Black panel speed in units per frame. The 416-unit trip in or out takes 14 frames.
    /// </summary>
    const float blMsgSpeed = 30;
    
    /// <summary>
    /// もぐの初期位置
    /// </summary>
    readonly Vector2 moguSetDefPos = new Vector2(0, 0);

    /// <summary>
    /// 満足度ゲージの長さ
    /// </summary>
    readonly int manzokuGaugeRange = 200;

    /// <summary>
    /// 満足度ゲージの初期値
    /// </summary>
    readonly Vector2 manzokuGaugeDefaultPos = new Vector2(48, -70);
    #endregion

    #region set値
    /// <summary>
    /// Main states that onUpdate switches on. None and Dialog do nothing and are used to wait for
    /// callbacks. The PlayingCheckOshirase steps run in a fixed order before PlayingUserInput.
    /// </summary>
    enum LocalState
    {
        None,
        LoadingFirst,
        Loading,
        FadingIn,
        PlayingCheckOshiraseInnerBug,
        PlayingCheckOshiraseExtBug,
        PlayingCheckOshiraseExtEvent,
        PlayingCheckOshiraseInnerChange,
        PlayingCheckOshiraseExtChange,
        PlayingCheckMogu5Dialog,
        PlayingBreakingEgg,
        PlayingBreakingEggWaiting,
        PlayingUserInput,
        Reizouko,
        SeikaList,
        SeikaListInit,
        MoguChange,
        Shinka,
        Feed,
        KamauWindow,
        Dialog
    }

    /// <summary>
    /// Phases of a mogu switch: an out phase slides the old mogu off, the switch happens, and the
    /// matching in phase slides the new mogu back to the centre.
    /// </summary>
    enum MoguChangeState
    {
        None,
        OutPlus,
        OutMinus,
        InMinus,
        InPlus,
    }

    /// <summary>
    /// Steps of updateShinka. The first group is the evolution path below level 4, the second the
    /// level-4 egg-laying path, and the last two are pass-through steps.
    /// </summary>
    enum ShinkaState
    {
        None,
        Init,
        KemuriLoading,
        Kemuri,
        Wait,

        /// <summary>
        /// Egg-laying steps, from the EGG animation to the handoff to PlayingBreakingEgg.
        /// </summary>
        SanranAnim,
        BlackLoading,
        BlackIn,
        BlackWait,
        BlackOut,
        EggWait,

        EggAnim,
        Fanfare,
    }

    /// <summary>
    /// Steps of updateFeed, from asset loading through selection to eating or putting away.
    /// </summary>
    enum FeedState
    {
        None,
        AnimToridashi,
        AnimShimau,
        Select,
        Eat,
        Loading,
        UpdateSelect,
    }

    /// <summary>
    /// Steps of updateKamauWindow. Loading and KamauEffectLoading do the work; the select states
    /// only bind the back key.
    /// </summary>
    enum KamauWindowState
    {
        None,
        Loading,
        KamauSelect,
        KamauEffectLoading,
        KamauEffectWait,
        KamauEffect,
        KamauMsg,
        NigasuSelect,
        NigasuKakunin,
        NigasuAnim,
        NigasuMsg,
        FadeOut,
    }

    #endregion

    #region 本体
    /// <summary>
    /// Food image loaded by ToridasuAnimLoading and applied to all three food sprites.
    /// </summary>
    private Texture texResource;
    /// <summary>
    /// Set by the texture load callback; FeedState.Loading waits for it.
    /// </summary>
    private bool isFoodMatLoaded = false;
    /// <summary>
    /// Egg frame from the previous update, used to detect when the animation crosses frame 14.
    /// </summary>
    private float prevBreakingEggFrame = 0.0f;

    private ResourceLoader<GameObject> foodToridasuLoader;
    private ResourceLoader<GameObject> foodShimauLoader;
    private ResourceLoader<GameObject> foodTaberuLoader;
    private ResourceLoader<Material> matLoader;
    private ResourceLoader<Texture> texLoader;
    private ResourceLoader<GameObject> blackMsgLoader;
    private ResourceLoader<Material> gamen0203MatLoader;
    private ResourceLoader<Material> kamauMatLoader;
    private ResourceLoader<GameObject> eggAnimLoader;
    private ResourceLoader<GameObject> bornAnimLoader;
    private ResourceLoader<GameObject> kemuriAnimLoader;
    private ResourceLoader<GameObject> kamauWindowLoader;
    private ResourceLoader<GameObject> kamauEffectLoader;
    private ResourceLoader<Material> eggMatLoader;

    /// <summary>
    /// Egg material for egg laying. BlackWait waits until it is non-null, then clears it after use.
    /// </summary>
    private Material eggMat;

    private TekuCode teku;

    /// <summary>
    /// Smoke frame from the previous update, used to detect when it crosses frame 8.
    /// </summary>
    private float prevKemuriFrame = 0.0f;

    /// <summary>
    /// Width currently shown by the satisfaction gauge, on the 0 to 200 scale.
    /// </summary>
    private float dispManzokuValue = 0.0f;
    /// <summary>
    /// The dish, drink or extra food being fed. Only one is expected to be set at a time, and every
    /// end path clears all three.
    /// </summary>
    private RyouriData currentRyouriData = null;
    private DrinkData currentDrinkData = null;
    private ExFoodData currentExFoodData = null;

    /// <summary>
    /// Last whole second seen by the bubble timer, so a draw happens at most once per second.
    /// </summary>
    private int prevSecond = 0;

    /// <summary>
    /// Start of the current bubble wait, in UTC. It resets on resetHukidashiTime, on a new bubble
    /// and on removing a bubble.
    /// </summary>
    private System.DateTime startTime;
    
    /// <summary>
    /// True from the start of a bubble load until setupHukidashi finishes.
    /// </summary>
    private bool isHukidasiLoading = false;

    /// <summary>
    /// Seconds before the next bubble draw: 3 after a reset, 30 after the first draw.
    /// </summary>
    private int hukidashiWait = 0;

    /// <summary>
    /// KenkouFlag seen on the previous frame, so the material changes only when the flag changes.
    /// </summary>
    private bool prevKenkouFlag = false;

    /// <summary>
    /// Set by ExcelMogu when the evolution raises Kaikyu; it selects the special evolution sound.
    /// </summary>
    private bool specialEvolutionFlg = false;

    private MoguChangeState moguChangeState = MoguChangeState.None;
    private FeedState feedState = FeedState.None;
    private ShinkaState shinkaState = ShinkaState.None;
    /// <summary>
    /// Backing field of state. Its starting value None is replaced in onAwake.
    /// </summary>
    private LocalState _state = LocalState.None;
    private KamauWindowState kamauWindowState = KamauWindowState.None;
    /// <summary>
    /// Egg and hatch animations. They exist from LoadingFirst or BlackWait until the egg sequence
    /// destroys them.
    /// </summary>
    SsSprite EggSprite;
    SsSprite BornSprite;
    SsSprite kemuriSprite;
    SsSprite kamauEffect;

    /// <summary>
    /// Health and fullness digits: C holds the current value and X the maximum.
    /// </summary>
    GaugeDigit3Code kenkouC;
    GaugeDigit3Code kenkouX;
    GaugeDigit3Code manpukuC;
    GaugeDigit3Code manpukuX;

    ShinkaParamDigit3Code spOhukuro;
    ShinkaParamDigit3Code spRich;
    ShinkaParamDigit3Code spHosonaga;
    ShinkaParamDigit3Code spSpicy;
    ShinkaParamDigit3Code spSweet;
    ShinkaParamDigit3Code spStamina;

    /// <summary>
    /// Fridge list instance and its component. They exist between setup and CloseReizouko or
    /// toridasu.
    /// </summary>
    GameObject reizouko;
    ReizoukoList reizoukoComponent;
    HukidashiCode hukidashi;
    ResourceLoader<GameObject> hukidashiLoader;
    CommonButtonsCode commonButton;
    List seikaList;
 
    GameObject goSeikaList;
    ResourceLoader<Material> gamen0201MatLoader;
    ResourceLoader<Material> gamen0103MatLoader;
    ResourceLoader<GameObject> seikaListLoader;
    ResourceLoader<GameObject> reizoukoLoader;

    /// <summary>
    ///ユーザーデータ
    /// </summary>
    UserData userData;

    SystemScene systemScene;

    /// <summary>
    ///もぐ
    /// </summary>
    MoguSpriteSet moguSet;
    
    /// <summary>
    ///ベース
    /// </summary>
    SimplePolygon bg;
    
    /// <summary>
    ///育成と遠征の背景
    /// </summary>
    SimplePolygon ikuseiBack;
    
    /// <summary>
    ///次のもぐに移る
    /// </summary>
    SimplePolygon right;
    
    /// <summary>
    ///前のもぐに移る
    /// </summary>
    SimplePolygon left;
    
    /// <summary>
    ///健康ゲージ
    /// </summary>
    SimplePolygon kenkouGauge;
    
    /// <summary>
    ///健康ゲージ閉じるやつ
    /// </summary>
    SimplePolygon kenkouGaugeCover;
    
    /// <summary>
    ///満腹ゲージ
    /// </summary>
    SimplePolygon manpukuGauge;
    
    /// <summary>
    ///満腹ゲージ閉じるやつ
    /// </summary>
    SimplePolygon manpukuGaugeCover;
    
    /// <summary>
    ///満足ゲージ
    /// </summary>
    SimplePolygon manzokuGauge;

    /// <summary>
    ///満足予告ゲージ
    /// </summary>
    SimplePolygon manzokuYokokuGauge;

    /// <summary>
    ///満足ゲージメモリ
    /// </summary>
    SimplePolygon manzokuGaugeMemori;

    /// <summary>
    ///満足ゲージのバックグラウンド
    /// </summary>
    SimplePolygon manzokuGaugeBg;

    /// <summary>
    ///Statusの文字
    /// </summary>
    SimplePolygon statusBg;
    
    /// <summary>
    ///立札
    /// </summary>
    SimplePolygon tatehuda;
    
    /// <summary>
    ///僕のステータス
    /// </summary>
    SimplePolygon kenkoujoutai;

    /// <summary>
    ///冷蔵庫スイッチ
    /// </summary>
    SimplePolygon reizoukoButton;

    /// <summary>
    ///あげちゃう
    /// </summary>
    SimplePolygon agechauButton;

    /// <summary>
    ///あげない
    /// </summary>
    SimplePolygon agenaiButton;

    /// <summary>
    ///もぐ当たり判定
    /// </summary>
    SimplePolygon moguCollision;

    /// <summary>
    ///こうしんマークその他
    /// </summary>
    SimplePolygon koushinMarkSonota;

    /// <summary>
    ///こうしんマークずかん
    /// </summary>
    SimplePolygon koushinMarkZukan;

    /// <summary>
    ///小屋の当たり判定
    /// </summary>
    SimplePolygon koyaCollision;

    /// <summary>
    ///育成拡張枠01
    /// </summary>
    SimplePolygon shiikuWaku01;

    /// <summary>
    ///料理とることん
    /// </summary>
    SsSprite foodToridasu;
    
    /// <summary>
    ///料理たべたことにしてしまう
    /// </summary>
    SsSprite foodShimau;

    /// <summary>
    ///料理たべるやつ
    /// </summary>
    SsSprite foodTaberu;

    /// <summary>
    ///もぐの名前
    /// </summary>
    TextMesh moguName;

    ///効果中アイテムとか
    StatusPartsComponent statusParts;

    ///キーアイテム
    KeyItemCode keyItem;
    /// <summary>
    /// Key-item display used at level 4 and above; keyItem covers lower levels.
    /// </summary>
    KeyItemCode koteiKeyItem;

    ///追加料理
    ExFoodStockCode exFoodStock;

    ///シンカ後のステータス表現
    GameObject shinkaParam;
    /// <summary>
    /// After-evolution parameter panel that the preview shows next to shinkaParam.
    /// </summary>
    ShinkaParamAfterCode shinkaParamAfterComponent;

    KamauWindowCode kamauWindow;

    /// <summary>
    /// もぐをタッチし始まったかどうか
    /// </summary>
    bool isMoguStart = false;

    /// <summary>
    /// もぐをタッチしたかどうか
    /// </summary>
    bool isMoguTouch = false;

    /// <summary>
    /// Blackmsgのオブジェクト
    /// </summary>
    GameObject blackMsg;

    /// <summary>
    /// Component of blackMsg. It is cleared together with blackMsg in BlackOut.
    /// </summary>
    BlackMsgCode blackMsgComponent;

    /// <summary>
    /// KamauMessageDataリスト
    /// </summary>
    KamauMsgDataList mdl;

    /// <summary>
    /// DialogMessageDataリスト
    /// </summary>
    DialogMsgDataList dmdl;

    /// <summary>
    /// かまうデータ
    /// </summary>
    MsgData kamauMsgData;

    /// <summary>
    /// Target id for the pending evolution, set by ExcelMogu. It is -1 when none is pending and
    /// reset to -1 right after ShinkaMogu uses it.
    /// </summary>
    int nextShinkaMoguId = -1;
    #endregion
}
