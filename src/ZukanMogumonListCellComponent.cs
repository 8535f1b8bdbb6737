/*
 * Draws one row of the scrolling creature list: a striped background, a name, a new/updated mark
 * and an icon loaded by path. The list root sets the public fields, or calls SetEmpty or
 * SetMogumonIcon, and then marks the cell dirty. onRedraw applies them and starts a texture load
 * only when IconPathString differs from the last loaded path, hiding LoadingIcon once a load
 * succeeds. onInit looks up the child polygons and text mesh by name, so the other methods need it
 * to have run.
 */
using System;
using System.Runtime.InteropServices;

using UnityEngine;
using LocalExt;
using Debug = UnityEngine.Debug;


[ExecuteInEditMode]
public class ZukanMogumonListCellComponent : LocalMono2 {
    public enum ZukanMogumonBGColor {
        None,
        LightColor,
        DarkColor,
        EmptyColor,
    }

    /// <summary>
    /// Starts at -1 and is appended to the string passed with asset bundle loads.
    /// </summary>
    public int PlateNo = -1;

    public ZukanMogumonBGColor BGColor;

    public string IconPathString;
    string currentIconPathString;

    public string MogumonName;
    public bool IsNew;
    public bool IsUpdate;

    public SsSprite LoadingIcon;

    SystemScene systemScene;
    ResourceLoader<Texture> texLoader;

    SimplePolygon3 icon;
    SimplePolygon3 bg;
    SimplePolygon3 newMark;
    TextMesh mesh;

    /// <summary>
    /// currentIconPathString is reset too, so the same entry assigned again later is reloaded
    /// instead of skipped.
    /// </summary>
    public void SetEmpty() {
        icon.Visible = false;
        BGColor = ZukanMogumonBGColor.EmptyColor;
        IsNew = false;
        IsUpdate = false;
        MogumonName = string.Empty;
        IconPathString = string.Empty;
        currentIconPathString = string.Empty;

        icon.Visible = false;
        LoadingIcon.SetDisable();
    }

    /// <summary>
    /// Only sets the path; loading waits for the next redraw. The path is
    /// common/Chara/Thumb/chEE/thm_ID_g for Kenkou and ends in _b otherwise, with EE the egg id
    /// padded to two digits.
    /// </summary>
    public void SetMogumonIcon(ZukanMogumonRootComponent.ZukanMogumonListEntry ent) {
        string kenkouString = ent.UserZukanData.Kenkou ? "g" :
(ent.UserZukanData.Hukenkou ? "b" : "b");

        IconPathString = string.Format(
        "common/Chara/Thumb/ch{0:D2}/thm_{1}_{2}", ent.ShikaData.EggId,ent.ShikaData.Id, kenkouString);
    }

    protected override void onInit() {
        base.onInit();

        icon = this.GetComponentFromChildren<SimplePolygon3>("ZukanMogumonListCellIcon");
        bg = this.GetComponentFromChildren<SimplePolygon3>("ZukanMogumonListCellBG");
        newMark = this.GetComponentFromChildren<SimplePolygon3>("ZukanMogumonListCellNew");
        mesh = this.GetComponentFromChildren<TextMesh>("ZukanMogumonListName");

        systemScene = (GameObject.Find("SystemScene")).GetComponent<SystemScene>();
        texLoader = new ResourceLoader<Texture>();
    }

    protected override void onRedraw() {
        base.onRedraw();


        // Each colour selects a horizontal offset on the background texture. None leaves the
        // previous offset in place.
        switch (BGColor) {
            case ZukanMogumonBGColor.DarkColor:
                bg.TextureSourceLeft = 8;
                break;
            case ZukanMogumonBGColor.LightColor:
                bg.TextureSourceLeft = 24;
                break;
            case ZukanMogumonBGColor.EmptyColor:
                bg.TextureSourceLeft = 40;
                break;
        }

        bg.DirtyFlag = true;

        mesh.text = MogumonName;

        // Update wins over new: update uses the region at top 480 and new the one at top 456.
        if (IsUpdate || IsNew) {
            newMark.Visible = true;

            if (IsUpdate) {
                setNewIcon(true);
            } else if (IsNew) {
                setNewIcon(false);
            }
        } else {
            newMark.Visible = false;
        }

        newMark.DirtyFlag = true;

        if (string.IsNullOrEmpty(IconPathString)) {
            return;
        }

        if (IconPathString.Equals(currentIconPathString)) {
            return;
        }


        currentIconPathString = IconPathString;





        // onInit creates a loader, so one exists here. Its previous texture is released before the
        // path changes.
        if (texLoader != null) {
            texLoader.UnLoadAsset();
        }

        string pathWithExt = currentIconPathString + ".png.unity3d";
        if (ExternalDataLoader.GetIsUseExtData(pathWithExt)) {
            // Bundle loads pass a string built from PlateNo as their last argument.
            SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(
            SystemScene.ForCoroutineObj, pathWithExt,
            (Texture arg) => {
                if (icon != null) {
                    icon.ChangeTexture(arg);
                    icon.DirtyFlag = true;
                    icon.Visible = true;
                }

                if (LoadingIcon != null) {
                    LoadingIcon.SetDisable();
                }
            }, "ZukanMogumonListCellComponent" + PlateNo);

        } else {
            texLoader = new ResourceLoader<Texture>();
            texLoader.StartLoading(this, currentIconPathString,
				true, (arg) => {
                if (icon != null) {
                    icon.ChangeTexture(texLoader.Resource);
                    icon.DirtyFlag = true;
                    icon.Visible = true;
                }

                if (LoadingIcon != null) {
                    LoadingIcon.SetDisable();
                }
            }, () => {
                // On failure the icon is cleared and hidden, and LoadingIcon is enabled.
                if (icon != null) {
                    icon.ChangeTexture(null);
                    icon.Visible = false;
                }

                if (LoadingIcon != null) {
                    LoadingIcon.SetEnable();
                }
            }
            );
        }
    }

    /// <summary>
    /// Both marks share left 0 and differ only in their top row.
    /// </summary>
    private void setNewIcon(bool isUpdate) {
        if (isUpdate) {
            newMark.TextureSourceTop = 480;
            newMark.TextureSourceLeft = 0;
        } else {
            newMark.TextureSourceTop = 456;
            newMark.TextureSourceLeft = 0;
        }

        newMark.DirtyFlag = true;
    }
}
