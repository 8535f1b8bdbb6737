/*
 * Runs a menu panel that slides in from x=320 to 0, handles its buttons while Playing, and slides
 * back to 320 before calling OnExit. onInit wires the buttons and hides the panel's parts until
 * the language-specific material arrives; only then can the slide-in advance. The Tsuushin and
 * Sound buttons load a child panel prefab asynchronously and park this menu in None so its update
 * does nothing. The child's OnExit then restores the earlier state. The sound panel also moves
 * this object and calls SMR_SetActiveRecursively, so the two classes share its transform and
 * active state.
 */
using System;
using UnityEngine;
using System.Diagnostics;
using LocalExt;

public class SonotaMenuRootComponent : LocalMono2
{
    /// <summary>
    /// onUpdatePlaying has no case for None or Done, so those states leave the menu idle; the three
    /// ProgressTest states step MesWin06Component's ratio up, down and up again.
    /// </summary>
    private enum LocalState
    {
        None,
        SlidingIn,
        Playing,
        SlidingOut,
        ProgressTest,
        ProgressTest2,
        ProgressTest3,
        Debugging,
        Done
    }

    /// <summary>
    /// 320 / 5 gives 64 units a frame, so each slide takes five frames.
    /// </summary>
    float fadeInFrames = 5;

    /// <summary>
    /// Starts as an empty delegate so OnExit() can be called even when no owner has replaced it.
    /// </summary>
    public Action OnExit = () => { };

    private SimplePolygon3 koushinMark;

    private SystemScene systemScene;

    private LocalState state;

    float progTestValue = 0;

    ZukanMogumonSwitchButtonComponent debugButton;

    ZukanMogumonSwitchButtonComponent modoruButton;

    bool isMaterialLoaded;

    protected override void onInit()
    {
        base.onInit();
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
        transform.SetLocalPosX(320);
        // The panel starts off to the right; SlidingIn does not move it until isMaterialLoaded is
        // true.
        state = LocalState.SlidingIn;

        // コウシン中マーク
        koushinMark = this.GetComponentFromChildren<SimplePolygon3>("SonotaMenuKoushinMark");
        CheckKoushinMark();

        modoruButton = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaMenuModoru");
        modoruButton.ButtonSubmitCallback = () =>
            {
                state = LocalState.SlidingOut;
            };

        debugButton = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaMenuDebug");
        debugButton.ButtonSubmitCallback = () =>
            {
                if (DebugFlgChecker.IsDebugMode)
                {
                    if (systemScene.DebugDisp.isDebugDisplay == false)
                    {
                        state = LocalState.Debugging;
                        SystemScene.sys.DebugDisp.SwitchDebugDisplay();
                    }
                }
            };

        // Registered under the same key that onUpdatePlaying passes to MouseProcess while
        // Debugging; it returns the state to Playing and toggles the debug display again.
        this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaMenuDebug").AddOnMouseDownCallback("SonotaMenuRootComponentDebug", (string arg1, UserInput.KeyState arg2) =>
        {
            state = LocalState.Playing;
            SystemScene.sys.DebugDisp.SwitchDebugDisplay();
            return false;
        });

        this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaMenuTsuushin")
            .ButtonSubmitCallback = () =>
        {
            // The state at press time is captured in this closure and is what OnExit restores;
            // None keeps this menu's update from reacting while the child panel is open.
            var backupState = state;
            state = LocalState.None;

            var list = new ResourceLoader<UnityEngine.Object>();
            list.StartLoading(this, "common/Prefabs/Sonota/SonotaTsuushinRoot", (UnityEngine.Object arg) =>
            {
                GameObject obj = Instantiate(list.Resource) as GameObject;
                obj.transform.parent = SystemScene.InstantiateObjects.transform;
                SonotaTsuushinRootComponent root = obj.GetComponent<SonotaTsuushinRootComponent>();
                root.SetSyncObject(this);
                // OnExit is replaced per child instance, so this handler both destroys the child
                // and hands control back here.
                root.OnExit = () =>
                {
                    root.DestroyThisOnLastUpdate();
                    state = backupState;
                };
            });
        };
        this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaMenuSound")
            .ButtonSubmitCallback = () =>
            {
                var backupState = state;
                state = LocalState.None;

                // isMapBGM is captured before any change, so the exit handler calls RestoreBGM
                // only when this press started the map BGM itself.
                bool isMapBGM = SystemScene.aamc.IsPlayingMapBGM();
                if (!isMapBGM)
                {
                    // SE再生を確実にするためマップBGM再生
                    SystemScene.aamc.ChangeMapBGM(AppHelper.GetUserData());
                }

                var list = new ResourceLoader<UnityEngine.Object>();
                list.StartLoading(this, "common/Prefabs/Sonota/SonotaSoundRoot", (UnityEngine.Object arg) =>
                {
                    GameObject obj = Instantiate(list.Resource) as GameObject;
                    obj.transform.parent = SystemScene.InstantiateObjects.transform;
                    SonotaSoundRootComponent root = obj.GetComponent<SonotaSoundRootComponent>();
                    root.SetSyncObject(this);
                    root.OnExit = () =>
                    {
                        if (!isMapBGM)
                        {
                            SystemScene.aamc.RestoreBGM();
                        }

                        root.DestroyThisOnLastUpdate();
                        state = backupState;
                    };
                });
            };

        this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaMenuOtoiawase")
            .ButtonSubmitCallback = () =>
            {
                if (LanguageChecker.IsJapanese)
                {
                    Application.OpenURL("http://support.example/contact/user/");
                }
                else
                {
                    Application.OpenURL("http://support.example/en/contact/user/");
                }

            };

        var helpButton = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaMenuAsobikata");
        helpButton.ButtonSubmitCallback = () =>
        {
            HelpUtility.Show();
        };

        // These six parts stay hidden until the ja or en material has loaded; the callback swaps
        // all their materials, shows them and sets isMaterialLoaded so that SlidingIn can move.
        var objects = new UnityObjectStore();
        objects.GatherGameObjects(this, "SonotaMenuAsobikata",
         "SonotaMenuBG",
         "SonotaMenuModoru",
         "SonotaMenuOtoiawase",
         "SonotaMenuSound",
         "SonotaMenuTsuushin");

        objects.SetActive(false);

        // 言語別マテリアルの取得
        isMaterialLoaded = false;

        var loader = new ZukanLanguageResourceLoader(this,
            "ja/Images/sonota/Materials/SonotaMenuRoot",
            "en/Images/sonota/Materials/SonotaMenuRoot");
        loader.StartLoading((mat) =>
        {
            objects.Apply((go) => go.ChangeAllMaterials(mat));
            objects.SetActive(true);
            isMaterialLoaded = true;

        });

        if (!DebugFlgChecker.IsDebugMode)
        {
            // Outside debug mode the debug button is kept inactive; SMR_SetActiveRecursively
            // repeats this because re-activating the whole tree would turn it back on.
            debugButton.gameObject.SetActiveRecursively(false);
        }
    }


    public void SMR_SetActiveRecursively(bool b)
    {
        this.gameObject.SetActiveRecursively(b);
        if (!DebugFlgChecker.IsDebugMode)
        {
            debugButton.gameObject.SetActiveRecursively(false);
        }
    }

    protected override void onUpdatePlaying()
    {
        base.onUpdatePlaying();

        switch (state)
        {
            case LocalState.SlidingIn:
                if (!isMaterialLoaded)
                {
                    break;
                }

                // -320 / fadeInFrames is float division, giving -64 a step, so from 320 the panel
                // reaches 0 in five steps; it is clamped at 0 in case a step overshoots.
                transform.Translate(-320 / fadeInFrames, 0, 0);
                if (transform.localPosition.x <= 0)
                {
                    transform.SetLocalPosX(0);
                    state = LocalState.Playing;
                }
                break;
            case LocalState.SlidingOut:
                transform.Translate(320 / fadeInFrames, 0, 0);
                if (transform.localPosition.x >= 320)
                {
                    transform.SetLocalPosX(320);
                    OnExit();
                    state = LocalState.Done;
                }
                break;
            case LocalState.ProgressTest:
                // Trace: +0.005 a frame reaches 0.9 after about 180 frames, -0.0075 a frame brings
                // it to 0.1 in about 107 more, and +0.01 reaches 1.0 in about 90, where the
                // progress window closes and an OK dialog opens.
                progTestValue += 0.005f;
                MesWin06Component.SetRatio(progTestValue);
                if (progTestValue >= 0.9f)
                {
                    MesWin06Component.SetMessage("やっぱ無理……");
                    state = LocalState.ProgressTest2;
                }
                break;
            case LocalState.ProgressTest2:
                progTestValue -= 0.0075f;
                MesWin06Component.SetRatio(progTestValue);
                if (progTestValue <= 0.1f)
                {
                    MesWin06Component.SetMessage("そんなことはなかった");
                    state = LocalState.ProgressTest3;
                }
                break;
            case LocalState.ProgressTest3:
                progTestValue += 0.01f;
                MesWin06Component.SetRatio(progTestValue);
                if (progTestValue >= 1.0f)
                {
                    state = LocalState.None;
                    MesWin06Component.CloseProgressWindow();
                    MesWin05Component.OpenOKDialog(this,
                        () =>
                        {
                            state = LocalState.Playing;
                            return;
                        },
                        new String[] { "Done." });
                    state = LocalState.Playing;

                }
                break;
            case LocalState.Playing:

                // Mouse input and the back button's Escape handling run only in this state.
                MouseProcess("SonotaMenuRootComponent");
                modoruButton.OnEscapeKeyProc();
                break;
            case LocalState.Debugging:
                if (DebugFlgChecker.IsDebugMode)
                {
                    MouseProcess("SonotaMenuRootComponentDebug");
                }
                break;
        }
    }

    /// <summary>
    /// コウシン中マークを描画
    /// </summary>
    public void CheckKoushinMark()
    {
        // Visibility follows IsKoushin on each call, and DirtyFlag is raised in both branches, so
        // calling this again after the user data changes applies the new state.
        if (AppHelper.GetUserData().IsKoushin)
        {
            koushinMark.Visible = true;
            UnityEngine.Debug.Log("koushinMark.Visible = true;");
        }
        else
        {
            koushinMark.Visible = false;
            UnityEngine.Debug.Log("koushinMark.Visible = false;");
        }

        koushinMark.DirtyFlag = true;
    }
}
