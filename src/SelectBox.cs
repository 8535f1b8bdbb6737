/*
 * Manages a selection panel made of four category polygons and their label polygons. It also holds
 * a SelectBoxPlateParent list found under PlateParent and a ListCollision polygon whose mouse
 * events scroll that list. Each frame it runs mouse processing for three names, and the callback
 * registered here reacts only to ListCollision. SetIcon forwards a type to the list so its plates
 * reload their icons.
 */
using UnityEngine;
using LocalExt;

/**
 *  é–¨å—‰æ…µç²‰å‹»é—‚çŸ½é—Šä¼™éƒœÉ”ã‚‰#.ç·¤ç²‰å‹»é©€åœ­ç´¦çœé˜ªæ²®ïˆã¤é–ƒæˆžé–ƒã™é–¿çµž.
 */
public class SelectBox : LocalMono 
{
    private SimplePolygon atama;
    private SimplePolygon karada;
    private SimplePolygon senaka;
    private SimplePolygon hatena;

    private SimplePolygon atamaText;
    private SimplePolygon karadaText;
    private SimplePolygon senakaText;
    private SimplePolygon hatenaText;

    private SimplePolygon m_collision;

    private SelectBoxPlateParent plateParentComponent;

    public SimplePolygon Atama { get {return this.atama;} }
    public SimplePolygon Karada { get {return this.karada;} }
    public SimplePolygon Senaka { get {return this.senaka;} }
    public SimplePolygon Hatena { get {return this.hatena;} }

    protected override void onAwake()
    {
        base.onAwake();

        // èŸ­é˜®è¶³é—•çŠ°ãƒ»é©¥ä¸‰æ±åˆ–é¯“é¯˜ã—é’è±¸å¦è¹Œ.
        this.atama = this.GetComponentFromChildren<SimplePolygon>("Atama");
        this.karada = this.GetComponentFromChildren<SimplePolygon>("Karada");
        this.senaka = this.GetComponentFromChildren<SimplePolygon>("Senaka");
        this.hatena = this.GetComponentFromChildren<SimplePolygon>("Hatena");
        this.atamaText = this.GetComponentFromChildren<SimplePolygon>("AtamaText");
        this.karadaText = this.GetComponentFromChildren<SimplePolygon>("KaradaText");
        this.senakaText = this.GetComponentFromChildren<SimplePolygon>("SenakaText");
        this.hatenaText = this.GetComponentFromChildren<SimplePolygon>("HatenaText");
        // setVisible covers only the four polygons and their labels; the list and the collision
        // polygon are not toggled by it.
        this.setVisible(true);

        // The plate list is fetched before the callback is registered because the callback reads
        // it on every event.
        this.plateParentComponent = this.GetComponentFromChildren<SelectBoxPlateParent>("PlateParent");

        this.m_collision = this.GetComponentFromChildren<SimplePolygon>("ListCollision");

        this.m_collision.AddMouseCallback((UserInput.KeyState ket, string str) => {
            if(str.CompareTo("ListCollision") != 0) return;
            // Scrolling is ignored while the list holds fewer than PlatesNumMax - 1 plates.
            if(this.plateParentComponent.PlatesNum < this.plateParentComponent.PlatesNumMax - 1) return;
            this.plateParentComponent.ScrollMove(ket);
        });
    }

    protected override void onStart()
    {
        base.onStart();
    }

    protected override void onUpdate()
    {
        base.onUpdate();

        // These names match the strings that the callbacks here and in ScaleBarParentComponent
        // compare against before acting.
        this.MouseProcess("ScaleBarParentComponent");
        this.MouseProcess("SelectBoxComponent");
        this.MouseProcess("ListCollision");
    }

    /// <summary>
    /// éŸåµ¯å¦ä¸ºé–¨å‰¤é¯–é–ƒãƒ›å¥„îˆé–ƒã‚Šé¯–é–ƒã®é˜ªç¥ç‡¥è¹Œ.
    /// </summary>
    /// <param name="i_b">If set to <c>true</c> i_b.</param>
    public bool setVisible(bool i_b)
    {
        // Returns false before changing anything if any of the eight polygons is missing.
        if(null == this.atama) return false;
        if( null == this.karada) return false;
        if( null == this.senaka) return false;
        if( null == this.hatena) return false;
        if(null == this.atamaText) return false;
        if(null == this.karadaText) return false;
        if(null == this.senakaText) return false;
        if(null == this.hatenaText) return false;

        this.atama.visible = i_b;
        this.karada.visible = i_b;
        this.senaka.visible = i_b;
        this.hatena.visible = i_b;
        this.atamaText.visible = i_b;
        this.karadaText.visible = i_b;
        this.senakaText.visible = i_b;
        this.hatenaText.visible = i_b;
        return true;
    }

    public AccessoryScene GetParent() {
        // Expects the direct parent to carry an AccessoryScene component.
        return this.transform.parent.GetComponent<AccessoryScene>();
    }

    public void SetIcon(AccessoryScene.EnumAccessoryType type) {
        this.plateParentComponent.SetIcon(type);
    }
}
