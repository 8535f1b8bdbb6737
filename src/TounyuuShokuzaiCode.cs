/*
 * Fills one row of UI from an item id and a set of counts. onAwake must run first: it caches the
 * child components by name and the scene-wide SystemScene, and every other method uses those
 * fields. SetShokuzaiInfo is the main entry. It looks up the item name, sets the icon's texture
 * corner, writes three digit displays, and toggles the yajirushi and kanryou polygons. Each change
 * to visibility or texture is followed by setting DirtyFlag on the same polygon.
 */
using UnityEngine;
using LocalExt;

public class TounyuuShokuzaiCode : LocalMono {
    private SystemScene systemScene;

    private SimplePolygon shokuzaiIcon;
    private TextMesh      shokuzaiName;
    private SimplePolygon yajirushi;
    private SimplePolygon kanryou;

    private ShinkaParamDigit3Code nabeBunshi;
    private RecipeMiniDigit3Code  nabeBunbo;
    private ShinkaParamDigit3Code shojiBunshi;

    private SimplePolygon slashNabe;

    protected override void onAwake() {
        base.onAwake();

        // SetShokuzaiInfo reads the item data list from this object, so a GameObject named
        // "SystemScene" must exist when this component wakes.
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

        kanryou       = this.GetComponentFromChildren<SimplePolygon>("Kanryou");
        yajirushi     = this.GetComponentFromChildren<SimplePolygon>("Yajirushi");
        shokuzaiName  = this.GetComponentFromChildren<TextMesh>("ShokuzaiName");
        shokuzaiIcon  = this.GetComponentFromChildren<SimplePolygon>("ShokuzaiIcon");
        slashNabe     = this.GetComponentFromChildren<SimplePolygon>("SlashNabe");
        nabeBunbo     = this.GetComponentFromChildren<RecipeMiniDigit3Code>("NabeBunbo");
        nabeBunshi    = this.GetComponentFromChildren<ShinkaParamDigit3Code>("NabeBunshi");
        shojiBunshi   = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShojiBunshi");

        // Only slashNabe and shokuzaiIcon are shown here. setVisible returns false and changes
        // nothing if either of them was not found.
        setVisible(true);
    }
    protected override void onStart() {
        base.onStart();
    }
    protected override void onUpdate() {
        base.onUpdate();
    }

    public bool setVisible(bool b) {
        if (slashNabe == null) { return false; }
        if (shokuzaiIcon == null) { return false; }

        slashNabe.visible = b;
        shokuzaiIcon.visible = b;

        slashNabe.DirtyFlag = true;
        shokuzaiIcon.DirtyFlag = true;

        return true;
    }

    void setIcon(string id) {
        int left, top;

        // ImgUtil turns the id into a left and top offset, which become the icon's texture source
        // corner.
        ImgUtil.GetStuffIconLeftTop(id, out left, out top);
        shokuzaiIcon.TextureSourceLeft = left;
        shokuzaiIcon.TextureSourceTop  = top;
        shokuzaiIcon.visible   = true;
        shokuzaiIcon.DirtyFlag = true;
    }

    public void SetIconMaterial(Material mat) {
        shokuzaiIcon.SetMaterial(mat);
    }

    public void SetShokuzaiInfo(string id, int reqShokuzaiNum, int curShokuzaiNum, int haveNum, int tounyuuNum, bool isPreview) {
        string _id = id;

        shokuzaiName.text = systemScene.ItemDataListProp.getData(_id).ItemNameJa.Shouryaku(9, 15);

        setIcon(id);

        nabeBunbo.ThisValue  = reqShokuzaiNum;
        nabeBunshi.ThisValue = curShokuzaiNum;

        shojiBunshi.ThisValue = haveNum;

        // In preview mode yajirushi keeps whatever visibility it had. Otherwise it is shown only
        // when tounyuuNum is positive, so 0 hides it and 2 shows it.
        if (isPreview == false) {
            if (tounyuuNum > 0) {
                setCanTounyuu(true);
            } else {
                setCanTounyuu(false);
            }
        }

        // Only exact equality counts as complete. With req 5 and cur 5, kanryou shows, both nabe
        // digits get NoMoreFlag, and slashNabe's left offset becomes 320. With cur 4 or 6, the
        // else branch runs and sets it to 336.
        if (reqShokuzaiNum == curShokuzaiNum) {
            //食材が足りた
            setIsKanryou(true);
            nabeBunbo.NoMoreFlag = true;
            nabeBunshi.NoMoreFlag = true;

            slashNabe.TextureSourceLeft = 320;
            slashNabe.DirtyFlag = true;

        } else {
            //食材が足りてない
            setIsKanryou(false);
            nabeBunbo.NoMoreFlag = false;
            nabeBunshi.NoMoreFlag = false;

            slashNabe.TextureSourceLeft = 336;
            slashNabe.DirtyFlag = true;
        }
    }

    void setCanTounyuu(bool b) {
        yajirushi.visible   = b;
        yajirushi.DirtyFlag = true;
    }
    void setIsKanryou(bool b) {
        kanryou.visible     = b;
        kanryou.DirtyFlag   = true;
    }

    /// <summary>
    /// Unlike SetIconMaterial, this returns quietly when kanryou was not found.
    /// </summary>
    public void SetMaterial(Material mat) {
        if (kanryou == null) { return; }
        kanryou.SetMaterial(mat);
    }
}
