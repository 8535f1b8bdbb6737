/*
 * Builds the scroll bar's mover from three parts with the same layout rule as the background bar:
 * the middle stretches to TotalHeight minus 6, and the edges sit at ±(1.5 + middle/2).
 */
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]
public class ZukanScrollBarMoverComponent : LocalMono2
{
    protected override void onRedraw()
    {
        base.onRedraw();
        float P = TotalHeight - 6; // 3 = Top, 3 = bottom
        if(P < 0) P = 0;
        Vector3 scale = MiddlePart.gameObject.transform.localScale;
        scale.y = P;
        MiddlePart.gameObject.transform.localScale = scale;
        TopEdge.gameObject.transform.SetLocalPosY(1.5f + P / 2f);
        BottomEdge.gameObject.transform.SetLocalPosY(-1.5f + -P / 2f);
    }
    
    public SimplePolygon3 TopEdge;
    public SimplePolygon3 MiddlePart;
    public SimplePolygon3 BottomEdge;
    public int TotalHeight;
}
