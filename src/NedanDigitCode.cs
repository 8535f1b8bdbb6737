/*
 * Shows ThisValue in DigitNum child polygons named Num1, Num2 and so on, with Num1 holding the
 * highest digit. Each update picks every digit's glyph by a 16-pixel texture offset and hides
 * leading zeros, also in the editor.
 */
using UnityEngine;
using LocalExt;

[ExecuteInEditMode]
public class NedanDigitCode : LocalMono
{


    private SimplePolygon[] numb;

    private int thisValue;

    public int DigitNum = 8;

    public int ThisValue
    {
        get { return thisValue; }
        set { thisValue = value; }
    }



    protected override void onAwake()
    {
        base.onAwake();

        int i = 0;
        string buff = string.Empty;
        // DigitNum sizes the array only here, while update and SetVisible loop up to its current
        // value, so it must not grow after wake.
        this.numb = new SimplePolygon[DigitNum];
        for (i = 0; i < DigitNum; ++i)
        {
            buff = string.Format("Num{0:0}", i + 1);

            this.numb[i] = this.GetComponentFromChildren<SimplePolygon>(buff);
        }

        this.SetVisible(true);
    }

    protected override void onUpdate()
    {
        base.onUpdate();



        int[] keta = new int[DigitNum];
        SimplePolygon[] sp = new SimplePolygon[DigitNum];

        for (int i = 0; i < DigitNum; i++)
        {
            sp[i] = this.numb[i];
        }


        bool bZeroFlag = true;

        // Example: DigitNum 3 and value 45. su runs through 100, 10 and 1, giving digits 0, 4 and
        // 5. Only the first digit is hidden, because bZeroFlag stays true only until a nonzero
        // digit appears. A value of 0 hides every digit.
        int su = (int)Mathf.Pow(10, DigitNum - 1);
        for (int i = 0; i < DigitNum; i++)
        {
            keta[i] = ( this.ThisValue / su) % 10;
            if (keta[i] != 0)
            {
                bZeroFlag = false;
            }
            sp[i].TextureSourceLeft = keta[i] * 16;
            if (bZeroFlag == true)
            {
                sp[i].visible = false;
            }
            else
            {
                sp[i].visible = true;
            }
            sp[i].DirtyFlag = true;

            su /= 10;
        }

    }

    private void setCallback(SimplePolygon s)
    {
        s.addBeforeLateUpdateAction(() =>
            {
                s.DirtyFlag = false;
                s.visible = false;
            });
    }

    public void SetVisible(bool b)
    {
        for (int i = 0; i < DigitNum; i++)
        {
            this.numb[i].visible = (b);
            this.numb[i].DirtyFlag = true;
        }
    }

}
