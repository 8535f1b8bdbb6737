/*
 * Sets the source rectangle of a SimplePolygon2 on the same GameObject according to RyouriKind. A
 * caller assigns the kind and marks it dirty, and onRedraw applies it.
 */
using LocalExt;
using UnityEngine;

/// <summary>
/// 料理ずかんが家庭料理かレシピなのか特別料理なにのか外部から設定できる
/// </summary>
[ExecuteInEditMode]
public class ZukanRyouriListDetailKindComponent : LocalMono2
{
    #region value types /////////////////////////////

    /// <summary>
    /// None has no case in onRedraw, so it keeps whatever rectangle was already set.
    /// </summary>
    public enum ZukanRyouriKind
    {
        None,
        Normal,         // 家庭料理
        Season,         // 特別料理
        Recipe,         // レシピ料理
    }

    #endregion

    #region properties //////////////////////////////

    public ZukanRyouriKind RyouriKind;


    #endregion

    #region privates ////////////////////////////////

    private SimplePolygon2 target;

    #endregion

    #region unityevents /////////////////////////////

    protected override void onInit()
    {
        base.onInit();
        target = GetComponent<SimplePolygon2>();
    }

    /// <summary>
    /// Every kind uses column 456. Normal uses row 0, Season row 32 and Recipe row 64. DirtyFlag is
    /// set even for None.
    /// </summary>
    protected override void onRedraw()
    {
        base.onRedraw();
        switch (RyouriKind)
        {
            case ZukanRyouriKind.Normal:
                target.TextureSourceLeft = 456;
                target.TextureSourceTop = 0;
                break;
            case ZukanRyouriKind.Recipe:
                target.TextureSourceLeft = 456;
                target.TextureSourceTop = 64;
                break;
            case ZukanRyouriKind.Season:
                target.TextureSourceLeft = 456;
                target.TextureSourceTop = 32;
                break;
        }
        target.DirtyFlag = true;
    }

    protected override void onEditorUpdate()
    {
        base.onEditorUpdate();
    }
    
    #endregion
}
