/*
 * Represents one plate of the selection list, made of a BG and an Icon polygon. SetIcon picks a
 * resource path by accessory type and index from one of three arrays, starts an asynchronous
 * texture load and enters the Loading state. onUpdate polls the loader each frame. Once the loader
 * reports done, setup applies the texture and the state moves to Update, where nothing happens
 * until SetIcon is called again. DestroySafety releases the loaded asset.
 */
using UnityEngine;
using LocalExt;

/**
 *  èŸ¯è§¦éƒœé˜ªé–ƒæˆ¾é–ƒãƒ‡äº†èª¼æ’ƒé¯–é–ƒã™é–ƒã®.
 */
public class SelectBoxPlateComponent : LocalMono 
{
    enum State
    {
        None, Loading, Update
    }

    private SimplePolygon bg, icon;
    private ResourceLoader<Texture> texLoader;
    /// <summary>
    /// Starts at None, so onUpdate does nothing until the first SetIcon call.
    /// </summary>
    private State state;

    // ãƒ»è£”껁ëåµ¯å¦ä¸ºé–¨å‰¤é¯–é–ƒãƒ›è©°ã½å‟é–ƒï½µé˜ªç¥ç‡¥é–ƒã™é¯–é–ƒï½é–ƒã™é¯›ä¹žé©¥ä¸‰æ±åˆ–é¯“é¯˜å¼£ã™ãƒ†ç·´lé—•çŠ°ãƒ»é©¥ä¸‰æ±åˆ–é¯“é¯˜ã—é’è±¸å¦è¹Œ.
    private string[] dbgAtamaName = new string[]
    {
        "common/Images/accessory/tsuno",
        "common/Chara/Thumb/ch03/thm_ch03_001_b",
        "common/Chara/Thumb/ch03/thm_ch03_002_b",
        "common/Chara/Thumb/ch03/thm_ch03_003_b",
        "common/Chara/Thumb/ch03/thm_ch03_004_b",
        "common/Chara/Thumb/ch03/thm_ch03_005_b",
        "common/Chara/Thumb/ch03/thm_ch03_006_b",
        "common/Chara/Thumb/ch03/thm_ch03_007_b",
        "common/Chara/Thumb/ch03/thm_ch03_008_b",
        "common/Chara/Thumb/ch03/thm_ch03_009_b",
        "common/Chara/Thumb/ch03/thm_ch03_010_b",
        "common/Chara/Thumb/ch03/thm_ch03_011_b",
    };

    /// <summary>
    /// Like the other two path arrays, this one holds 12 entries, so valid ids run from 0 to 11;
    /// any other id throws IndexOutOfRangeException in startLoading.
    /// </summary>
    private string[] dbgKaradaName = new string[]
    {
        "common/Images/accessory/fukuro",
        "common/Chara/Thumb/ch02/thm_ch02_001_b",
        "common/Chara/Thumb/ch02/thm_ch02_002_b",
        "common/Chara/Thumb/ch02/thm_ch02_003_b",
        "common/Chara/Thumb/ch02/thm_ch02_004_b",
        "common/Chara/Thumb/ch02/thm_ch02_005_b",
        "common/Chara/Thumb/ch02/thm_ch02_006_b",
        "common/Chara/Thumb/ch02/thm_ch02_007_b",
        "common/Chara/Thumb/ch02/thm_ch02_008_b",
        "common/Chara/Thumb/ch02/thm_ch02_009_b",
        "common/Chara/Thumb/ch02/thm_ch02_010_b",
        "common/Chara/Thumb/ch02/thm_ch02_011_b",
    };

    private string[] dbgSenakaName = new string[]
    {
        "common/Images/accessory/tsubasa",
        "common/Chara/Thumb/ch01/thm_ch01_001_b",
        "common/Chara/Thumb/ch01/thm_ch01_002_b",
        "common/Chara/Thumb/ch01/thm_ch01_003_b",
        "common/Chara/Thumb/ch01/thm_ch01_004_b",
        "common/Chara/Thumb/ch01/thm_ch01_005_b",
        "common/Chara/Thumb/ch01/thm_ch01_006_b",
        "common/Chara/Thumb/ch01/thm_ch01_007_b",
        "common/Chara/Thumb/ch01/thm_ch01_008_b",
        "common/Chara/Thumb/ch01/thm_ch01_009_b",
        "common/Chara/Thumb/ch01/thm_ch01_010_b",
        "common/Chara/Thumb/ch01/thm_ch01_011_b",
    };

    public SimplePolygon Bg { get {return this.bg;} }

    public SimplePolygon Icon { get {return this.icon;} }

    public int Id { get; set; }

    protected override void onAwake()
    {
        base.onAwake();

        this.bg = this.GetComponentFromChildren<SimplePolygon>("BG");
        this.icon = this.GetComponentFromChildren<SimplePolygon>("Icon");

        // One loader is created per plate and reused for every icon change.
        this.texLoader = new ResourceLoader<Texture>();

        this.setVisible(true);
    }

    protected override void onStart()
    {
        base.onStart();
    }

    protected override void onUpdate()
    {
        base.onUpdate();

        switch(this.state) {
        case State.Loading:
            // Returning here keeps the state at Loading, so the check repeats next frame.
            if(false == this.texLoader.IsDone) return;

            // è¬—èŽæ─é‘‹å·›æ£é–ƒã™é¯–ãã›ç›§ç¾Žè¹Œ.
            this.setup();
            // Moving to Update after setup applies each loaded texture only once.
            this.state = State.Update;
            break;
        case State.Update:
            break;
        }
    }

    /// <summary>
    /// è¼”ãƒ»æ…«èŸ¯ãƒ»ï¥†ä¸˜é—–å“¨é˜ªí€¶ç…§è¹Œ.
    /// </summary>
    public bool setVisible(bool i_b)
    {
        if(null == this.bg) return false;
        if(null == this.icon) return false;

        this.bg.visible = i_b;
        this.icon.visible = i_b;
        return true;
    }

    public void SetIcon(int id, AccessoryScene.EnumAccessoryType type) {
        // A second call, even during a running load, starts a new load on the same loader and
        // re-enters Loading.
        this.startLoading(id, type);
        this.state = State.Loading;
    }

    private void startLoading(int id, AccessoryScene.EnumAccessoryType type) {
        // é–ƒæ°¾ïﺻç¥”ç¹‡é©ç–µç·¤çœæ·«é˜³ç£é—¥å†å¿åˆ’é¯–ãã›è©›è ï¤ƒé¯–é«–æ”æ€åŠñè¹Œ.
        string url = string.Empty;
        switch(type) {
        case AccessoryScene.EnumAccessoryType.Atama:
            url = this.dbgAtamaName[id];
            break;
        case AccessoryScene.EnumAccessoryType.Karada:
            url = this.dbgKaradaName[id];
            break;
        case AccessoryScene.EnumAccessoryType.Senaka:
            url = this.dbgSenakaName[id];
            break;
        // Any other type, including None, uses the dbgAtamaName paths.
        default:
            url = this.dbgAtamaName[id];
            break;
        }

        this.texLoader.StartLoading(this, url);
    }

    // ç¥”çƒå§™è­™é­èŸ¥å¿œé˜¬å—‚é©€åœ­è¹Œ.
    private void setup() {
        // Reads the loader's resource, so setup runs only after IsDone is true, as onUpdate
        // ensures.
        this.icon.ChangeTexture(this.texLoader.Resource);

        this.icon.visible = true;
        this.icon.DirtyFlag = true;
    }
    
    public void DestroySafety()
    {
        // Releases the asset held by the loader; the plate's GameObject is destroyed separately in
        // SelectBoxPlateParent.DestroySafety.
        this.texLoader.UnLoadAsset();
    }
}
