/*
 * Shows ThisValue as three digits taken from one texture row at top 152, each glyph 16 pixels wide
 * starting at left 160. The digits are recomputed every update, also in the editor, with leading
 * zeros hidden. FadeOut fades all three digits out.
 */
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]
public class ParamDigit3Code : LocalMono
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

    private void calc()
    {
        int su1 = (ThisValue / 100) % 10;
        int su2 = (ThisValue / 10) % 10;
        int su3 = (ThisValue / 1) % 10;

        n3.TextureSourceTop = 152;
        n2.TextureSourceTop = 152;
        n1.TextureSourceTop = 152;

        // Example: a digit of 3 gives left 160 + 48 = 208.
        n3.TextureSourceLeft = 160 + (su3 * 16);
        n2.TextureSourceLeft = 160 + (su2 * 16);
        n1.TextureSourceLeft = 160 + (su1 * 16);

        n1.DirtyFlag = true;
        n2.DirtyFlag = true;
        n3.DirtyFlag = true;

        // A nonzero hundreds digit shows n1 and n2 and returns, so a middle zero, as in 305, stays
        // visible. When it is zero, n1 is queued to hide just before late update and the tens
        // digit is checked the same way. So 7 shows only n3, and 42 shows n2 and n3.
        if (su1 == 0)
        {
            n1.addBeforeLateUpdateAction(() =>
                {
                    n1.DirtyFlag = false;
                    n1.visible = false;
                });
        }
        else
        {
            n1.DirtyFlag = true;
            n1.visible = true;
            n2.visible = true;

            return;
        }

        if (su2 == 0)
        {
            n2.addBeforeLateUpdateAction(() =>
                {
                    n2.DirtyFlag = false;
                    n2.visible = false;
                });
        }
        else
        {
            n2.DirtyFlag = true;

            n2.visible = true;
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

    /// <summary>
    /// Returns false without starting any fade when a digit was not found; otherwise the three
    /// fades start together.
    /// </summary>
    public bool FadeOut()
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

        n1.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        n2.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        n3.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());

        return true;
    }

}
