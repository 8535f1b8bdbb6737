/*
 * Sizes and places a scroll bar's mover inside its background from the scrolled amounts: the mover
 * length is BGSize × MoverAmount / TotalAmount, and its top starts at the bar's top and moves down
 * in proportion to MoverOffset. With BGSize 200, TotalAmount 400 and MoverAmount 200, offset 0
 * puts a 100-unit mover at y 50.
 */
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]
public class ZukanScrollBarComponent : LocalMono2
{
    protected override void onRedraw()
    {
        base.onRedraw();
        BGPart.TotalHeight = (int)BGSize;
        if(TotalAmount != 0)
        {
            MvPart.TotalHeight = (int)(MoverAmount / TotalAmount * BGSize);
        }
        if(TotalAmount != 0)
            MvPart.gameObject.transform.SetLocalPosY(-(MoverOffset / TotalAmount) * BGSize + BGSize / 2f - MoverAmount / TotalAmount * BGSize / 2);

        BGPart.SetDirtyFlag();
        MvPart.SetDirtyFlag();
    }

    public ZukanScrollBarBgComponent BGPart;
    public ZukanScrollBarMoverComponent MvPart;
    
    public float BGSize; // total size [0, h]
    public float TotalAmount; // (0, amount]
    public float MoverAmount; // [0, amount]
    public float MoverOffset; // [0, amount]
}
