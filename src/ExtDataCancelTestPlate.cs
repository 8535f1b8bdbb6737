/*
 * Loads an icon texture for one plate from an external asset bundle and shows it on the PlateIcon
 * child. StartLoad requests one path, and when TestNo is 2 it requests a second path straight
 * away. Each new request marks any earlier one from this plate as canceled and drops it.
 * currentExtResourceLoader holds the pending request, and its completion callback passes the
 * texture to setupIcon and then clears the field. TestNo must be set before StartLoad, because it
 * goes into the log lines and into the key sent with each request.
 */
using UnityEngine;
using LocalExt;

/// <summary>
/// レシピプレート用クラス
/// </summary>
public class ExtDataCancelTestPlate : LocalMono
{

    /// <summary>
    /// アイコンを表示するレイヤー
    /// </summary>
    SimplePolygon icon;

    string IconPath = "";

    /// <summary>
    /// ExtDataCancelTest sets this to 1 or 2 before it calls StartLoad.
    /// </summary>
    public int TestNo;

    //  ロード処理
    ResourceLoader<Texture> currentExtResourceLoader;

    protected override void onAwake()
    {
        base.onAwake();

        // アイコンの表示
        icon = this.GetComponentFromChildren<SimplePolygon>("PlateIcon");
        icon.visible = true;
        icon.DirtyFlag = true;

    }
    public void StartLoad()
    {


        IconPath = "common/Food/thm/thm_r_ex_stuff_008.png.unity3d";
        // 外部データ有効な場合、参照対象をExtに変更
        if (ExternalDataLoader.GetIsUseExtData(IconPath))
        {
            // Flags any pending request from this plate as canceled before replacing it.
            if (currentExtResourceLoader != null)
            {
                currentExtResourceLoader.IsCanceled = true;
                currentExtResourceLoader = null;
            }
            // アイコンのロード開始
            Debug.Log("131118_StartLoading/" + IconPath + " " + "PlateY/" + gameObject.transform.localPosition.y + " No/" + TestNo);

            // 前のURLが不要な場合はキャンセルとする
            currentExtResourceLoader =
                SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(
                    SystemScene.ForCoroutineObj, IconPath, arg =>

                    {
                        setupIcon(arg);

                        // Clearing the field after setupIcon records that nothing is pending, so a
                        // later StartLoad finds nothing to cancel.
                        currentExtResourceLoader = null;

                    }, "PecipePlateComponent" + TestNo);
        }
        // For plate 2 the second request follows at once, so the first request, if it has not
        // completed, is flagged canceled by the check below.
        if (TestNo == 2)
        {
            IconPath = "common/Food/thm/thm_r_ex_stuff_009.png.unity3d";
            // 外部データ有効な場合、参照対象をExtに変更
            if (ExternalDataLoader.GetIsUseExtData(IconPath))
            {
                if (currentExtResourceLoader != null)
                {
                    currentExtResourceLoader.IsCanceled = true;
                    currentExtResourceLoader = null;
                }
                // アイコンのロード開始
                Debug.Log("131118_StartLoading/" + IconPath + " " + "PlateY/" + gameObject.transform.localPosition.y + " No/" + TestNo);

                // 前のURLが不要な場合はキャンセルとする
                currentExtResourceLoader =
                    SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(
                        SystemScene.ForCoroutineObj, IconPath, arg =>

                        {
                            setupIcon(arg);

                            currentExtResourceLoader = null;

                        }, "PecipePlateComponent" + TestNo);
            }
        }
    }

    protected override void onStart()
    {
        base.onStart();
    }

    protected override void onUpdate()
    {
        base.onUpdate();
    }

    /// <summary>
    /// tex must not be null, because its name is read for the log before the texture is applied.
    /// </summary>
    public void setupIcon(Texture tex)
    {
        Debug.Log("131118_Loaded" + "/" + "TexName = " + tex.name + " " + "PlateY/" + gameObject.transform.localPosition.y + " No/" + TestNo);

        icon.ChangeTexture(tex);
        icon.visible = true;
        icon.DirtyFlag = true;

    }
}
