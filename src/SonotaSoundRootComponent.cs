/*
 * Runs a sound panel that slides in over the menu given by SetSyncObject, pushing that menu off to
 * the left. The player can change the BGM volume, SE volume and BGM type. Both volumes are levels
 * 0 to 5 kept in the user's config data. Their setters apply the level to the audio controller and
 * drop out-of-range values, so the minus, plus and tap handlers need no bounds checks.
 * SetSyncObject must be called before the first update, because both slide states move and toggle
 * that menu.
 */
using System;
using UnityEngine;
using LocalExt;

public class SonotaSoundRootComponent : LocalMono2
{
    private enum LocalState
    {
        None,
        SlidingIn,
        Playing,
        SlidingOut,
        Done
    }

    LocalState state;
    float animeFrames = 5;

    private GameObject syncRoot;

    SonotaMenuRootComponent syncRootComp;

    /// <summary>
    /// Unlike the other parts, these two are not looked up in onInit, so they must already be
    /// assigned when onRedraw first runs.
    /// </summary>
    public SimplePolygon3 BGMVolume;

    public SimplePolygon3 SEVolume;

    UserData ud;

    SimplePolygon3 bgmButtonPolygon;

    ZukanButtonComponent bgmButtonComponent;

    ZukanMogumonSwitchButtonComponent modoruButton;

    private bool isMaterialLoaded;

    public Action OnExit = () => { };

    public void SetSyncObject(SonotaMenuRootComponent go)
    {
        syncRoot = go.gameObject;
        syncRootComp = go;
    }

    //BGMのボリューム値
    private int bgmvol
    {
        get
        {
            // With no user data the getter reads 0 and the setter ignores writes.
            if (ud == null)
            {
                return 0;
            }
            return ud.ConfigSaveDataProp.BgmVol;
        }
        set
        {
            if (ud == null)
            {
                return;
            }
            // Writes outside 0..5 are dropped, so --bgmvol at 0 and ++bgmvol at 5 change nothing;
            // a kept level is scaled to 0..1 for the audio controller, e.g. 3 becomes 0.6, then
            // stored.
            if ((value < 0) || (value > 5))
            {
                return;
            }
            SystemScene.aamc.SetBGMVolume(value / 5.0f);
            ud.ConfigSaveDataProp.BgmVol = value;
        }
    }

    //効果音のボリューム値
    private int sevol
    {
        get
        {
            if (ud == null)
            {
                return 0;
            }
            return ud.ConfigSaveDataProp.SeVol;
        }
        set
        {
            if (ud == null)
            {
                return;
            }
            if ((value < 0) || (value > 5))
            {
                return;
            }

            SystemScene.aamc.SetSEVolume(value / 5.0f);
            ud.ConfigSaveDataProp.SeVol = value;
        }
    }

    private int bgmType
    {
        get
        {
            if (ud == null)
            {
                return 0;
            }
            return Convert.ToInt32(ud.ConfigSaveDataProp.Bgm);


        }
        set
        {
            if (ud == null)
            {
                return;
            }

            // The int goes through its string form, so Enum.Parse matches it as a number, e.g. 3
            // becomes (EnumBgm)3; every write also restarts the map BGM.
            ud.ConfigSaveDataProp.Bgm = (ConfigSaveData.EnumBgm)Enum.Parse(typeof(ConfigSaveData.EnumBgm), value.ToString());

            // マップのBGMを再生
            SystemScene.aamc.PlayBgmMap(AppHelper.GetUserData());
        }
    }

    private void incrBGMType()
    {
        // Cycles 1, 2, 3, 4, 5 and back to 1; each step writes through the setter, so the map BGM
        // restarts on every press.
        if (bgmType == 5)
        {
            bgmType = 1;
        }
        else
        {
            ++bgmType;
        }
    }

    protected override void onInit()
    {
        base.onInit();
        transform.SetLocalPosX(320);
        ud = AppHelper.GetUserData();

        // A stored type of 0 or below is raised to 1 before the button image is chosen, which also
        // starts the map BGM through the setter.
        if (bgmType <= 0)
        {
            bgmType = 1;
        }

        this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaSoundBGMVolMinus")
            .ButtonSubmitCallback = () =>
            {
                --bgmvol;
                SetDirtyFlag();
            };

        this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaSoundBGMVolPlus")
            .ButtonSubmitCallback = () =>
            {
                ++bgmvol;
                SetDirtyFlag();
            };

        this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaSoundSEVolMinus")
            .ButtonSubmitCallback = () =>
            {
                --sevol;
                SetDirtyFlag();
            };

        this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaSoundSEVolPlus")
            .ButtonSubmitCallback = () =>
            {
                ++sevol;
                SetDirtyFlag();
            };

        modoruButton = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaSoundModoru");
        modoruButton.ButtonSubmitCallback = () =>
        {
            state = LocalState.SlidingOut;
        };

        AddOnMouseDownCallback("SonotaSoundProcess", (arg1, arg2) =>
        {
            OnMouseDownForVolume();
            return true;
        });

        bgmButtonPolygon = this.GetComponentFromChildren<SimplePolygon3>("SonotaSoundBGM");
        bgmButtonComponent = this.GetComponentFromChildren<ZukanButtonComponent>("SonotaSoundBGM");
        // Types 1 to 4 sit in a column at left 328, 112 apart, e.g. type 3 uses top 224; type 5
        // has its own cell at left 584, top 0.
        if (bgmType == 5)
        {
            bgmButtonPolygon.TextureSourceTop = 0;
            bgmButtonPolygon.TextureSourceLeft = 584;
        }
        else
        {
            bgmButtonPolygon.TextureSourceTop = (bgmType - 1) * (112);
            bgmButtonPolygon.TextureSourceLeft = 328;
        }
        bgmButtonPolygon.DirtyFlag = true;

        bgmButtonComponent.OnMouseDown = () =>
        {
            if (bgmType == 5)
            {
                // The pressed image lies 56 below the normal one, e.g. type 3 shows top 280 while
                // held.
                bgmButtonPolygon.TextureSourceTop = 56;
                bgmButtonPolygon.TextureSourceLeft = 584;
            }
            else
            {
                bgmButtonPolygon.TextureSourceTop = (bgmType - 1) * (112) + 56;
                bgmButtonPolygon.TextureSourceLeft = 328;
            }
            bgmButtonPolygon.DirtyFlag = true;
        };
        bgmButtonComponent.OnMouseUp = () =>
        {
            // Release advances the type first and then shows the new type's normal image; leaving
            // while pressed only restores the current one.
            incrBGMType();
            if (bgmType == 5)
            {
                bgmButtonPolygon.TextureSourceTop = 0;
                bgmButtonPolygon.TextureSourceLeft = 584;
            }
            else
            {
                bgmButtonPolygon.TextureSourceTop = (bgmType - 1) * (112);
                bgmButtonPolygon.TextureSourceLeft = 328;
            }
            bgmButtonPolygon.DirtyFlag = true;
        };
        bgmButtonComponent.OnMousePushingLeave = () =>
        {
            if (bgmType == 5)
            {
                bgmButtonPolygon.TextureSourceTop = 0;
                bgmButtonPolygon.TextureSourceLeft = 584;
            }
            else
            {
                bgmButtonPolygon.TextureSourceTop = (bgmType - 1) * (112);
                bgmButtonPolygon.TextureSourceLeft = 328;
            }
            bgmButtonPolygon.DirtyFlag = true;
        };

        this.SetDirtyFlag();
        state = LocalState.SlidingIn;
        var objects = new UnityObjectStore();
        objects.GatherGameObjects(this,
            "SonotaSoundBG",
            "SonotaSoundBGM",
            "SonotaSoundBGMVol",
            "SonotaSoundBGMVolMinus",
            "SonotaSoundBGMVolPlus",
            "SonotaSoundModoru",
            "SonotaSoundSEVol",
            "SonotaSoundSEVolMinus",
            "SonotaSoundSEVolPlus");

        objects.SetActive(false);

        // 言語別マテリアルの取得
        isMaterialLoaded = false;

        var loader = new ZukanLanguageResourceLoader(this, "ja/Images/sonota/Materials/SonotaSoundRoot",
            "en/Images/sonota/Materials/SonotaSoundRoot");
        loader.StartLoading((mat) =>
        {
            objects.Apply((go) => go.ChangeAllMaterials(mat));
            objects.SetActive(true);
            isMaterialLoaded = true;
        });
    }

    /**
     * 音量による音量UIが押された時に呼ばれる
     */

    private void OnMouseDownForVolume()
    {
        // Tap x maps to levels 26 units wide starting at -78: x=0 gives (0+78)/26=3; the int cast
        // truncates toward zero, and x from 78 upward gives 6, which the setter drops.
        float posY = UserInput.MousePositionRay.origin.y;
        int vol = (int)((UserInput.MousePositionRay.origin.x + 78) / 26);
        // Only y from -130 to 31 counts: above 7 sets the BGM level, below -106 sets the SE level,
        // and the band between them is ignored.
        if (posY < -130)
        {
            return;
        }
        if (posY > 31)
        {
            return;
        }
        if (posY > 7)
        {
            bgmvol = vol;

            SetDirtyFlag();
        }
        else if (posY < -106)
        {
            sevol = vol;

            SetDirtyFlag();
        }
    }

    // BGMとSEの音量を表示
    protected override void onRedraw()
    {
        base.onRedraw();
        // Marker x is level*26 - 65, so level 0 sits at -65 and level 5 at 65; level 0 also
        // switches the marker to the texture at left 864.
        BGMVolume.gameObject.transform.SetLocalPosX(bgmvol * 26 - 65);
        if (bgmvol == 0)
        {
            BGMVolume.TextureSourceLeft = 864;
        }
        else
        {
            BGMVolume.TextureSourceLeft = 840;
        }
        BGMVolume.DirtyFlag = true;
        SEVolume.gameObject.transform.SetLocalPosX(sevol * 26 - 65);
        if (sevol == 0)
        {
            SEVolume.TextureSourceLeft = 864;
        }
        else
        {
            SEVolume.TextureSourceLeft = 840;
        }
        SEVolume.DirtyFlag = true;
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

                // Both objects move 64 a frame together, this panel from 320 to 0 and the menu the
                // same distance left, after which the menu is deactivated.
                transform.Translate(-320 / animeFrames, 0, 0);
                syncRoot.transform.Translate(-320 / animeFrames, 0, 0);
                if (transform.localPosition.x <= 0)
                {
                    syncRoot.SetActiveRecursively(false);
                    transform.SetLocalPosX(0);
                    state = LocalState.Playing;
                }
                break;
            case LocalState.SlidingOut:
                // The menu is re-activated on every slide-out frame and moved back by the same
                // steps, so it ends where it was before the slide-in.
                syncRootComp.SMR_SetActiveRecursively(true);
                transform.Translate(320 / animeFrames, 0, 0);
                syncRoot.transform.Translate(320 / animeFrames, 0, 0);
                if (transform.localPosition.x >= 320)
                {
                    transform.SetLocalPosX(320);
                    // OnExit runs once, when the panel is clamped at 320; the menu's handler
                    // destroys this object and restores its own state.
                    OnExit();
                    state = LocalState.Done;
                }
                break;
            case LocalState.Playing:
                MouseProcess("SonotaSoundProcess");
                modoruButton.OnEscapeKeyProc();
                break;
        }
    }
}
