/*
 * Steps a float linearly from Begin to End, one fixed step per Frame call, stops exactly on End,
 * and then runs the callbacks added through AddOnFinish, each once.
 */
using UnityEngine;
using System.Collections;
using System;

public class AnimationNumber
{
    public float Begin;
    public float End;
    public float Frames;
    ArrayList onFinishes;

    public AnimationNumber( float b, float e, float f )
    {
        onFinishes = new ArrayList();
        Begin = b;
        End = e;
        Frames = f;
        // With f equal to 0 the step stays 0, so Current never moves: the counter finishes on the
        // first Frame call only when End is not above Begin.
        if ( f != 0 )
            diff = ( e - b ) / f ;
        Current = Begin;
        isActive = true;
    }
    /// <summary>
    /// Shared by all instances; changing it affects fades created afterwards. With the default of
    /// 4, a fade-in steps 0.25 per frame.
    /// </summary>
    static public int FadingFrame = 4;
    static public AnimationNumber CreateFadingInCount()
    {
        return new AnimationNumber(0, 1, FadingFrame);
    }
    static public AnimationNumber CreateFadingOutCount()
    {
        return new AnimationNumber(1, 0, FadingFrame);
    }
    static public AnimationNumber CreateMovingCountX(GameObject gm, float move, int frame)
    {
        return new AnimationNumber(gm.transform.localPosition.x, gm.transform.localPosition.x + move, frame);
    }
    static public AnimationNumber CreateMovingCountY(GameObject gm, float move, int frame)
    {
        return new AnimationNumber(gm.transform.localPosition.y, gm.transform.localPosition.y + move, frame);
    }
    static public AnimationNumber CreateMovingCountX(TextMesh tm, float move, int frame)
    {
        return new AnimationNumber(tm.transform.localPosition.x, tm.transform.localPosition.x + move, frame);
    }
    static public AnimationNumber CreateMovingCountY(TextMesh tm, float move, int frame)
    {
        return new AnimationNumber(tm.transform.localPosition.y, tm.transform.localPosition.y + move, frame);
    }
    public void AddOnFinish(Action a)
    {
        onFinishes.Add(a);
    }
    /// <summary>
    /// The list is cleared after the calls, so each callback runs once even though Frame keeps
    /// calling this method after the end.
    /// </summary>
    void onFinishCount()
    {
        foreach (Action act in onFinishes)
        {
            act();
        }
        onFinishes.Clear();
    }


    private float diff;
    /// <summary>
    /// Assignments to Diff are ignored; the step is fixed by the constructor.
    /// </summary>
    public float Diff { get { return diff; } set{} }
    public float Current;
    bool isActive;



    /// <summary>
    /// With (0, 1, 4) the step is 0.25: Current becomes 0.25, 0.5, 0.75 and then 1.0 on the fourth
    /// call, where the counter stops; the callbacks run on the fifth call.
    /// </summary>
    public void Frame()
    {
        if (isActive == false)
        {
            onFinishCount();
            return;
        }
             
        Current += diff;
        // The direction of the step decides which overshoot test applies, so a falling count
        // clamps when it reaches End from above.
        if (diff < 0) // マイナス
        {
            if (Current <= End)
            {
                Current = End;
                isActive = false;
            }
        }
        else
        {
            if (Current >= End)
            {
                Current = End;
                isActive = false;
            }
        }
    }
}
