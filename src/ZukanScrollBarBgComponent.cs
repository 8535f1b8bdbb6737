/*
 * Lays out a three-part vertical bar: the middle part is stretched to TotalHeight minus 6, and the
 * two edge parts are placed at either end. For TotalHeight 50, the middle gets y-scale 44 and the
 * edges sit at +23.5 and −23.5.
 */
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]
public class ZukanScrollBarBgComponent : LocalMono2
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
