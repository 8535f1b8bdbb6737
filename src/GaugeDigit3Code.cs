/*
 * Draws ThisValue as three digits, each child polygon choosing its glyph by shifting its texture
 * source 8 pixels per digit. It recomputes on every update, also in the editor, and hides leading
 * zeros.
 */
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]
public class GaugeDigit3Code : LocalMono
{
    private SimplePolygon n1;
    private SimplePolygon n2;
    private SimplePolygon n3;
    public int ThisValue;

    protected override void onAwake()
    {
        base.onAwake();

        n1 = this.GetComponentFromChildren<SimplePolygon>("Num1");
        n2 = this.GetComponentFromChildren<SimplePolygon>("Num2");
        n3 = this.GetComponentFromChildren<SimplePolygon>("Num3");

        this.setVisible(true);
    }

    /// <summary>
    /// Example: 47 gives su1 0, su2 4, su3 7. All three digits are first made visible and dirty,
    /// then n1 is queued to hide just before late update, while n2 stays because su2 is nonzero. n2
    /// is hidden only when n1 is too, so 405 keeps its middle zero. The units digit is never hidden
    /// here, so 0 reads as 0. Only the last three digits of larger values are drawn.
    /// </summary>
    private void calc()
    {
        int su1 = (ThisValue / 100) % 10;
        int su2 = (ThisValue / 10) % 10;
        int su3 = (ThisValue / 1) % 10;

        n3.TextureSourceLeft = su3 * 8;
        n2.TextureSourceLeft = su2 * 8;
        n1.TextureSourceLeft = su1 * 8;


        n1.visible = true;
        n2.visible = true;
        n3.visible = true;

        n1.DirtyFlag = true;
        n2.DirtyFlag = true;
        n3.DirtyFlag = true;

        if (su1 == 0)
        {
            n1.addBeforeLateUpdateAction(() =>
                {
                    n1.DirtyFlag = false;
                    n1.visible = false;
                });

            if (su2 == 0)
            {
                n2.addBeforeLateUpdateAction(() =>
                    {
                        n2.DirtyFlag = false;
                        n2.visible = false;
                    });
            }
        }
    }

    protected override void onUpdate()
    {
        base.onUpdate();

        this.calc();
    }

    public bool setVisible(bool i_b)
    {
        if (n1 == null)
        {
            return false;
        }
        if (n2 == null)
        {
            return false;
        }
        if (n3 == null)
        {
            return false;
        }

        n1.visible = i_b;
        n2.visible = i_b;
        n3.visible = i_b;

        return true;
    }
}
