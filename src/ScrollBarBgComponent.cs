/*
 * Holds the three polygons of a scroll bar background, found by child name, and hides them on
 * awake. Afterwards they are shown, hidden or faded together as one group.
 */
using UnityEngine;
using LocalExt;

/// <summary>
/// é­ï„¨å–¦è¶³é«˜æ±ºé–ƒã™é¯›åšŠé—˜ç¥žæ°‘é–ƒãƒ†ç·´laé¯–é–ƒ.
/// </summary>
public class ScrollBarBgComponent : LocalMono
{
    private SimplePolygon m_top;
    private SimplePolygon m_middle;
    private SimplePolygon m_bottom;

    protected override void onAwake()
    {
        base.onAwake();

        this.m_top = this.GetComponentFromChildren<SimplePolygon>("BarTop");
        this.m_middle = this.GetComponentFromChildren<SimplePolygon>("BarMiddle");
        this.m_bottom = this.GetComponentFromChildren<SimplePolygon>("BarBottom");
        // Stays hidden until setVisible(true) or FadeIn is called.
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
        // Returns false before touching any polygon if a child was not found in onAwake.
        if(null == this.m_top) return false;
        if(null == this.m_middle) return false;
        if(null == this.m_bottom) return false;

        this.m_top.visible = i_b;
        this.m_middle.visible = i_b;
        this.m_bottom.visible = i_b;
        return true;
    }

    public void FadeOut() {
        // Starts a fade-out on all three parts in the same call, each with a count from its own
        // CreateFadingOutCount call.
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
