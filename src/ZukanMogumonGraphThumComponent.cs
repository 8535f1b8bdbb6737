/*
 * Shows one graph-sheet thumbnail: a creature icon loaded by path, a border and a new/updated
 * badge. SetIconData only records the path and flags. onRedraw applies the flags and, when the
 * path differs from the last one loaded, releases the previous texture. It then loads the new one
 * from an external asset bundle or through a ResourceLoader and swaps it in from the completion
 * callback.
 */
using System;
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]
public class ZukanMogumonGraphThumComponent : LocalMono2 {
    public bool BorderVisible;
    public bool NewIconVisible;

    private SimplePolygon3 moguIcon;
    private SimplePolygon3 border;
    private SimplePolygon3 newIcon;

    private ResourceLoader<Texture> texLoader;

    /// <summary>
    /// A null cell changes nothing. Unopened entries get the unknown thumbnail and no badge. Opened
    /// ones build the path from the two-digit egg id, the id, and "g" for Kenkou or "b" otherwise;
    /// egg 3, id 12 with Kenkou gives common/Chara/Thumb/ch03/thm_12_g.
    /// </summary>
    public void SetIconData(ZukanMogumonGraphRootComponent.ZukanMogumonDisplayData.ZukanMoguDisplayEntry.ZukanMoguDisplayCell cell) {
        if (cell == null) {
            return;
        }

        if (cell.zukanData.IsMoguOpen() == false) {
            IconPathString = string.Format(
            "common/Chara/Thumb/thm_unknown");
            NewIconVisible = false;
        } else {

            string kenkouString = cell.zukanData.Kenkou ? "g" :
			    (cell.zukanData.Hukenkou ? "b" : "b");

            IconPathString = string.Format(
            "common/Chara/Thumb/ch{0:D2}/thm_{1}_{2}", cell.shinkaData.EggId,cell.shinkaData.Id,kenkouString);

            // The badge shows only while the static IsZukanGamen flag is set, and update takes
            // precedence over new.
            if (ZukanMogumonDetailRootComponent.IsZukanGamen) {
                NewIconVisible = cell.zukanData.IsNew || cell.zukanData.IsUpdate;

                if (cell.zukanData.IsUpdate) {
                    setNewIcon(true);
                } else if (cell.zukanData.IsNew) {
                    setNewIcon(false);
                }

            } else {
                NewIconVisible = false;
            }
        }
        BorderVisible = cell.IsMarked;
    }


    /// <summary>
    /// Picks the badge region on the texture. Both regions sit at top 456 with height 24; update is
    /// at left 104, width 56, and new is at left 0, width 48.
    /// </summary>
    private void setNewIcon(bool isUpdate) {
        if (isUpdate) {
            newIcon.TextureSourceTop = 456;
            newIcon.TextureSourceLeft = 104;
            newIcon.TextureSourceHeight = 24;
            newIcon.TextureSourceWidth = 56;
        } else {
            newIcon.TextureSourceTop = 456;
            newIcon.TextureSourceLeft = 0;
            newIcon.TextureSourceHeight = 24;
            newIcon.TextureSourceWidth = 48;
        }

        newIcon.DirtyFlag = true;
    }


    /// <summary>
    /// Path of the last load started, so redraws with an unchanged path do not reload. onInit
    /// starts it empty.
    /// </summary>
    string currentIconPathString;
    public string IconPathString;
    protected override void onInit() {
        base.onInit();

        currentIconPathString = string.Empty;

        moguIcon = this.GetComponentFromChildren<SimplePolygon3>("ZukanMogumonGraphThumIcon");
        border = this.GetComponentFromChildren<SimplePolygon3>("ZukanMogumonGraphThumBorder");
        newIcon = this.GetComponentFromChildren<SimplePolygon3>("ZukanMogumonGraphThumNew");
    }


    protected override void onRedraw() {
        base.onRedraw();

        newIcon.Visible = NewIconVisible;
        border.Visible = BorderVisible;
        newIcon.DirtyFlag = true;

        if (string.IsNullOrEmpty(IconPathString)) {
            return;
        }

        if (IconPathString.Equals(currentIconPathString)) {
            return;
        }

        currentIconPathString = IconPathString;

        // Releases the previous ResourceLoader's asset before a new load replaces it.
        if (texLoader != null) {
            texLoader.UnLoadAsset();
        }

        string pathWithExt = currentIconPathString + ".png.unity3d";
        if (ExternalDataLoader.GetIsUseExtData(pathWithExt)) {
            SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(
            SystemScene.ForCoroutineObj, pathWithExt,
            (Texture arg) => {
                if (moguIcon != null) {
                    moguIcon.ChangeTexture(arg);
                    moguIcon.DirtyFlag = true;
                    moguIcon.Visible = true;
                }
            }, string.Empty
            );

        } else {
            texLoader = new ResourceLoader<Texture>();
            texLoader.StartLoading(this, currentIconPathString,
				true,
			(Texture arg) => {
                if (moguIcon != null) {
                    moguIcon.ChangeTexture(texLoader.Resource);
                    moguIcon.DirtyFlag = true;
                    moguIcon.Visible = true;
                }
            },
			() => {
                // On failure the icon's texture is cleared and the icon hidden.
                if (moguIcon != null) {
                    moguIcon.ChangeTexture(null);
                    moguIcon.Visible = false;

                }
            }
			);
        }
    }
}
