/*
 * Shows details for a destination: a background and a place-name polygon, label and value text
 * meshes, and four harvest item slots. onAwake finds the children, the SystemScene object by name
 * and the MapScene on the parent. onStart fills the fixed labels from message data by key.
 * onUpdate waits in the Loading state until the map scene's material exists, applies it to both
 * polygons, and then idles in Update. The public setters format numbers into the text meshes and
 * fill slots.
 */
using UnityEngine;
using LocalExt;

public class MokutekichiDialogComponent : LocalMono
{
    SimplePolygon dialog;
    SimplePolygon chimei;
    TextMesh shukakudekirumono;
    TextMesh time;
    TextMesh manpuku;
    TextMesh kakutokujikan;
    TextMesh manpukushouhi;
    ShukakuItem[] shukakuItem;
    MapScene mapScene;
    /// <summary>
    /// The number of item slots is fixed at 4, matching the Item1 to Item4 children.
    /// </summary>
    readonly int shukakuItemMax = 4;
    State state;
    SystemScene systemScene;

    enum State
    {
        None,
        Loading,
        Update,
    }

    protected override void onAwake()
    {
        base.onAwake();
        dialog = this.GetComponentFromChildren<SimplePolygon>("Dialog");
        chimei = this.GetComponentFromChildren<SimplePolygon>("Chimei");
        shukakudekirumono = this.GetComponentFromChildren<TextMesh>("Shukakudekirumono");
        time = this.GetComponentFromChildren<TextMesh>("Time");
        manpuku = this.GetComponentFromChildren<TextMesh>("Manpuku");
        kakutokujikan = this.GetComponentFromChildren<TextMesh>("Kakutokujikan");
        manpukushouhi = this.GetComponentFromChildren<TextMesh>("Manpukushouhi");
        // This needs a GameObject named SystemScene in the scene and a MapScene component on the
        // direct parent.
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
        mapScene = transform.parent.GetComponent<MapScene>();
        //shukakuItem
        shukakuItem = new ShukakuItem[shukakuItemMax];
        shukakuItem[0] = this.GetComponentFromChildren<ShukakuItem>("Item1");
        shukakuItem[1] = this.GetComponentFromChildren<ShukakuItem>("Item2");
        shukakuItem[2] = this.GetComponentFromChildren<ShukakuItem>("Item3");
        shukakuItem[3] = this.GetComponentFromChildren<ShukakuItem>("Item4");

        setVisible(true);
        // Loading is set last, so the first onUpdate starts polling for the material.
        state = State.Loading;
    }

    protected override void onStart()
    {
        base.onStart();
        shukakudekirumono.text = systemScene.DialogMsgDataListProp.getData("gamen07_000").Msg;
        kakutokujikan.text = systemScene.DialogMsgDataListProp.getData("gamen07_001").Msg;
        manpukushouhi.text = systemScene.DialogMsgDataListProp.getData("gamen07_002").Msg;
    }

    protected override void onUpdate()
    {
        base.onUpdate();
        switch (state)
        {
            case State.Loading:
                // The material is checked each frame, and nothing is applied until it is non-null.
                if (mapScene.Gamen0102Mat == null)
                {
                    break;
                }
                SetMaterial(mapScene.Gamen0102Mat);
                state = State.Update;
                break;
            case State.Update:
                break;
        }
    }

    /// <summary>
    /// Only the two polygons are toggled, and the text meshes and slots keep their state. Returns
    /// false if either polygon is missing.
    /// </summary>
    public bool setVisible(bool b)
    {
        if (dialog == null)
        {
            return (false);
        }
        if (chimei == null)
        {
            return (false);
        }
        dialog.visible = b;
        chimei.visible = b;
        return (true);
    }
    public void setTime(int second)
    {
        // For example, 3725 seconds gives hour 1, minute 125/60 = 2 and sec 125%60 = 5, shown as
        // "1:02:05". Hours are not padded and may take more than one digit.
        int hour = second / (60 * 60);
        int minute = second % (60 * 60) / 60;
        int sec = (second % (60 * 60)) % 60;
        string str = string.Format("{0:0}:{1:00}:{2:00}", hour, minute, sec);
        time.text = str;
    }
    public void setManpuku(int i)
    {
        string str = string.Format("{0:0}", i);
        manpuku.text = str;
    }

    public bool setShukakuItem(int no, string name, int teku, string id, Material mat)
    {
        // Slot numbers outside 0 to 3, or a null material, return false before any slot is
        // touched.
        if (shukakuItemMax <= no)
        {
            return (false);
        }
        if (0 > no)
        {
            return (false);
        }
        if (mat == null)
        {
            return (false);
        }
        shukakuItem[no].setName(name);
        shukakuItem[no].setTeku(teku);
        shukakuItem[no].setIcon(id , mat);

        return (true);
    }
    public void SetChimei( int id )
    {
        // Place names are stacked in rows 32 pixels high, so id 3 selects top 96.
        chimei.TextureSourceTop = id * 32;
        chimei.DirtyFlag = true;
    }
    public void FadeIn()
    {
        dialog.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        chimei.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        shukakudekirumono.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        time.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        manpuku.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        kakutokujikan.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        manpukushouhi.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());

        // Each of the four slots runs its own fade-in alongside the polygons and text meshes.
        for (int i = 0; i < shukakuItemMax; ++i)
        {
            shukakuItem[i].FadeIn();
        }
    }
    public void FadeOut()
    {
        chimei.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        shukakudekirumono.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        time.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        manpuku.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        kakutokujikan.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        manpukushouhi.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());

        for (int i = 0; i < shukakuItemMax; ++i)
        {
            shukakuItem[i].FadeOut();
        }
    }

    /// <summary>
    /// Only the background and place-name polygons get the material. The text meshes and slot icons
    /// keep their own.
    /// </summary>
    public void SetMaterial(Material mat)
    {
        dialog.SetMaterial(mat);
        chimei.SetMaterial(mat);
    }
}
