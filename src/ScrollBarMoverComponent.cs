/*
 * Sizes and places a three-part scroll thumb. calcMoverRange turns a fraction of the track into a
 * length, and setMoverScale stretches BarMiddle and places BarTop and BarBottom symmetrically
 * around the centre. The track length starts from the static SCROLL_BAR_RANGE and can be replaced
 * through ScrollBarRange. Once a size is applied, isScaleSet blocks further resizing until
 * IsScaleSet is set to false.
 */
using UnityEngine;
using LocalExt;

/// <summary>
/// é­ï„¨å–¦è¶³é«˜æ±ºé–ƒã™é¯›åšŠé—˜ç¥žæ°‘é–ƒãƒ†ç·´laé¯–é–ƒ.
/// </summary>
public class ScrollBarMoverComponent : LocalMono
{
    public static float SCROLL_BAR_RANGE = 280.0f;

    /// <summary>
    /// Copied from SCROLL_BAR_RANGE when the instance is created, so later changes to the static do
    /// not reach existing instances.
    /// </summary>
    private float scrollBarRange = ScrollBarMoverComponent.SCROLL_BAR_RANGE;

    /// <summary>
    /// Length of each end cap; the two caps together take 6 units.
    /// </summary>
    private const float m_TOP_BOTTOM_LENGTH = 3.0f;

    private SimplePolygon m_top;
    private SimplePolygon m_middle;
    private SimplePolygon m_bottom;

    private bool isScaleSet;

    /// <summary>
    /// é—•çŠ°ç§³é˜ªäº†é–¨é­ã·ä¸˜é¯˜ãƒ»ï¿½_";
    /// </summary>
    public float ScrollBarRange {
        get {return this.scrollBarRange;}
        set {
            this.scrollBarRange = value;
            Debug.Log("131217_2_" + value);
        }
    }

    public bool IsScaleSet { set { this.isScaleSet = value; }}

    protected override void onAwake()
    {
        base.onAwake();

        this.m_top = this.GetComponentFromChildren<SimplePolygon>("BarTop");
        this.m_middle = this.GetComponentFromChildren<SimplePolygon>("BarMiddle");
        this.m_bottom = this.GetComponentFromChildren<SimplePolygon>("BarBottom");
        this.setVisible(false);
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
    /// è¼”ãƒ»æ…«èŸ¯ãƒ»ï¥†ä¸˜é—–å“¨é˜ªí€¶ç…§è¹Œ.
    /// </summary>
    public bool setVisible(bool i_b)
    {
        if(null == this.m_top) return false;
        if(null == this.m_middle) return false;
        if(null == this.m_bottom) return false;

        this.m_top.visible = i_b;
        this.m_middle.visible = i_b;
        this.m_bottom.visible = i_b;
        return true;
    }

    /// <summary>
    /// é–¨å—‰æ…µé˜ªé©æ€§å—šã™è®é›ã¤è¹Œ.
    /// </summary>
    /// <returns><c>true</c>, if move was set, <c>false</c> otherwise.</returns>
    /// <param name="i_scale">I_scale.æ—Šå­²æ±•é–ƒãƒ†é–ƒã®ç¶©.</param>
    public bool setMoverScale(float i_scale)
    {
        // Returns true without resizing once a size has been set, so only the first call after
        // IsScaleSet is cleared has any effect.
        if(this.isScaleSet) return true;
        // Fractions outside 0 to 1 are refused with false.
        if(0.0f > i_scale || 1.0f < i_scale) return false;
        if(null == this.m_top) return false;
        if(null == this.m_middle) return false;
        if(null == this.m_bottom) return false;

        // 6é™‹é™¸é¯–ï½¿ï¿½_";
        float moverRange = this.calcMoverRange(i_scale) - ScrollBarMoverComponent.m_TOP_BOTTOM_LENGTH * 2.0f;
        // Example with ScrollBarRange 303 and i_scale 0.5: calcMoverRange gives 151.5 - 6 = 145.5,
        // leaving a middle of 139.5 once both caps are removed; i_scale 0 leaves a middle of 0.
        Vector3 calcedSize = new Vector3(1.0f, moverRange, 1.0f);
        this.m_middle.transform.localScale = calcedSize;

        // é˜ªè¯æ’°ç¥•ï½¾è¹Œé–¨èŸ¯å¦.
        float calcedMove = (moverRange + ScrollBarMoverComponent.m_TOP_BOTTOM_LENGTH) / 2.0f;
        // Caps sit at plus and minus (middle + cap) / 2, which is 71.25 in the example above,
        // keeping the thumb centred on this object.
        Vector3 topPos = this.m_top.transform.localPosition;
        topPos.y = calcedMove;
        this.m_top.transform.localPosition = topPos;
        topPos.y *= -1.0f;
        this.m_bottom.transform.localPosition = topPos;
        this.isScaleSet = true;
        return true;
    }

    /// <summary>
    /// é–¨å—‰æ…µæ™·é–€ãƒ¼å°‹è–™é¯–é–ƒãƒ†æŒŒîˆ±é–ƒã™éµæˆ’æˆé–ƒï½¤é–ƒã®é–¨ãƒ¼.
    /// </summary>
    /// <returns>The mover range.æ—Šå­²æ±•é–ƒãƒ†é–ƒã®ç¶©.</returns>
    /// <param name="i_scale">Scale.</param>
    public float calcMoverRange(float i_scale)
    {
        float moverRange = this.ScrollBarRange * i_scale - ScrollBarMoverComponent.m_TOP_BOTTOM_LENGTH * 2.0f;
        // The result never drops below 6, the length of both caps, so the middle computed in
        // setMoverScale is never negative.
        if(ScrollBarMoverComponent.m_TOP_BOTTOM_LENGTH * 2.0f > moverRange) moverRange = ScrollBarMoverComponent.m_TOP_BOTTOM_LENGTH * 2.0f;
        return moverRange;
    }

    public void FadeOut() {
        this.m_top.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        this.m_middle.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        this.m_bottom.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
    }

    public void FadeIn() {
        this.m_top.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        this.m_middle.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        this.m_bottom.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
    }
}
