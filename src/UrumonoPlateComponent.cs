/*
 * Runs one row plate of the scrolling item list. On awake it finds its background, icon, name
 * text, count text and loading sprite among its children by name, then hides itself. The owning
 * list fills it in: it sets the name, the count text, the icon cell on a shared icon material and
 * the background stripe. The list also fades the four parts together and swaps the background
 * material.
 */
using UnityEngine;
using LocalExt;

public class UrumonoPlateComponent : LocalMono
{
    #region properties

    /// <summary>
    /// Gives callers the icon polygon; Col below gives the background polygon.
    /// </summary>
    public SimplePolygon Icon
    {
        get { return this.icon; }
    }

    public SimplePolygon Col
    {
        get { return bg; }
    }

    #endregion
    //---------------------------------------
    #region private static constant

    const int m_ICON_ROW_NUM = 8;

    #endregion
    //---------------------------------------
    #region private members

     ResourceLoader<Material> iconMatLoader;
    string itemId = string.Empty;
 
    SystemScene systemScene;


    SimplePolygon bg;
    SimplePolygon icon;
    TextMesh m_name;
    TextMesh m_itemNum;

    SsSprite loading;

    State state;

    #endregion
    //---------------------------------------
    #region enum

    enum State
    {
        None,
        Loading,
        Update
    }

    #endregion

    //---------------------------------------
    #region events overrides

    protected override void onAwake()
    {
        // The parts are found by child name, so these names tie this class to the plate object's
        // hierarchy. setItemNum later uses the SystemScene reference for its message lookup.
        base.onAwake();

        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

        bg = this.GetComponentFromChildren<SimplePolygon>("PlateBG");
        icon = this.GetComponentFromChildren<SimplePolygon>("PlateIcon");

        m_name = this.GetComponentFromChildren<TextMesh>("PlateName");
        m_itemNum = this.GetComponentFromChildren<TextMesh>("PlateItemNum");

        loading = this.GetComponentFromChildren<SsSprite>("LoadingIcon");

        // Plates start hidden. The list shows only the plates that hold an entry.
        setVisible(false);
    }

    protected override void onStart()
    {
        base.onStart();
    }

    protected override void onUpdate()
    {
        base.onUpdate();
    }

    #endregion

    //---------------------------------------
    #region public methods

    public bool setVisible(bool b)
    {
        // A missing background makes this return false. The other three parts are then left
        // unchanged.
        if (bg == null)
        {
            return false;
        }

        bg.visible = b;
        icon.visible = b;
        m_name.gameObject.SetActiveRecursively(b);
        m_itemNum.gameObject.SetActiveRecursively(b);
        return true;
    }

    public void setPlateName(string i_str)
    {
        m_name.text = i_str;
    }

    public void setItemNum(int i_num)
    {
        // The count replaces the {num} placeholder in the message stored under key gamen03_002.
        // For example, 12 turns "{num}" in that text into "12".
        string numStr = string.Format("{0}", i_num);

        DialogMsgDataList dialogMsgDataList = systemScene.DialogMsgDataListProp;
        string msg = dialogMsgDataList.getData( "gamen03_002" ).Msg;
        string message = msg.Replace("{num}", numStr);
        m_itemNum.text = message;
    }

    /// <summary>
    /// The material is applied before the cell offsets, so setIcon positions the cell on the new
    /// sheet.
    /// </summary>
    public void StartLoadingIconMat(string id, Material mat)
    {
        icon.SetMaterial(mat);
        this.setIcon(id);
    }

    private void setIcon(string id)
    {
        int i = 0;
        int j = 0;

        // The helper writes the left offset into j and the top offset into i, which are assigned
        // crosswise below.
        ImgUtil.GetStuffIconLeftTop(id, out j, out i);

        icon.TextureSourceTop = i;
        icon.TextureSourceLeft = j;
        // DirtyFlag is raised after every texture-source change in these plate classes.
        icon.DirtyFlag = true;
    }

    public void setIconVisible(bool b)
    {
        if (icon == null)
        {
            return;
        }
        icon.visible = b;
        icon.DirtyFlag = true;
    }

    public void setLoadingActive(bool b)
    {
        if (loading == null)
        {
            return;
        }
        // Only the renderer is switched, so the loading sprite's object stays active.
        loading.renderer.enabled = b;
    }


    /// <summary>
    /// Chooses one of two rows of the background sheet by its top offset. The list alternates the
    /// flag so rows come out striped.
    /// </summary>
    public void setPlateBg(bool i_bWhite)
    {
        if (i_bWhite)
        {
            bg.TextureSourceTop = 402;
        }
        else
        {
            bg.TextureSourceTop = 410;
        }
        bg.DirtyFlag = true;
    }

    #endregion

    /// <summary>
    /// A new fade count is created for each part on each call, so the four fades do not share one
    /// counter.
    /// </summary>
    public void FadeOut()
    {
        bg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        icon.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        m_name.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        m_itemNum.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
    }

    public void FadeIn()
    {
        bg.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        icon.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        m_name.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        m_itemNum.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
    }

    public void DestroySafety()
    {
        LocalMono.destroySafety(this.gameObject);
    }


    /// <summary>
    /// Only the background takes this material. The list passes its shared plate material once
    /// everything has loaded.
    /// </summary>
    public void SetMaterial(Material mat)
    {
        bg.SetMaterial(mat);
    }

}
