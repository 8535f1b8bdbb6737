/*
 * Fades a polygon sized to cover the camera view, moving its alpha in a straight line from
 * BeginAlpha to EndAlpha by one step per update. A Prepare method sets the direction, may replace
 * the late callback, activates the object and starts the fade. onUpdate adds diff to the current
 * alpha c, clamps it at EndAlpha and flags completion. On the next update the queued one-shot
 * callbacks run and are cleared, then onLateFinished runs.
 */
using UnityEngine;
using System;
using System.Collections;

public class FadingPlainPolygon : PlainPolygon
{
    public float BeginAlpha;
    public float EndAlpha;
    public float FadingFrames;
    private ArrayList onFinisheds;
    /// <summary>
    /// Current alpha. The Prepare methods don't reset it, so a fade starts from wherever c was
    /// left, except after onAwake or SetFadingInParamsFromBlack.
    /// </summary>
    private float c;
    private float diff;
    private bool fading;
    /// <summary>
    /// Set when c reaches EndAlpha; the callbacks fire one update later, when onUpdate sees this
    /// flag.
    /// </summary>
    private bool isFinished;
    /// <summary>
    /// Starts as a no-op so OnFinished can call it without a check. It is never cleared, so it runs
    /// after every later fade until it is replaced.
    /// </summary>
    private Action onLateFinished = () =>
    {
    };


    public FadingPlainPolygon()
    {
        onFinisheds = new ArrayList();
    }

    public void PrepareFadeOutState(Action a = null)
    {
        SetFadingOutParams();
        if (a != null)
        {
            this.onLateFinished = a;
        }
        this.gameObject.active = true;
        PlayFading();
    }
    public void PrepareHalfFadeOutState(Action a = null)
    {
        SetHalfFadingOutParams();
        if (a != null)
        {
            this.onLateFinished = a;
        }
        this.gameObject.active = true;
        PlayFading();
    }
    public void PrepareFadeInState(Action a = null)
    {
        SetFadingInParams();
        if (a != null)
        {
            this.onLateFinished = a;
        }
        // A fade-in ends at alpha 0, and this queued callback then deactivates the object.
        this.AddOnFinished(()=>{
            this.gameObject.active = false;
        });
        this.gameObject.active = true;

        PlayFading();
    }

    public void PlayFading()
    {
        fading = true;
    }

    public void StopFading()
    {
        isFinished = false;
        fading = false;
        onFinisheds.Clear();
    }

    public void AddOnFinished(Action a)
    {
        onFinisheds.Add(a);
    }

    private void OnFinished()
    {
        foreach (Action a in onFinisheds)
        {
            a();
        }
        onFinisheds.Clear();
        onLateFinished();
    }

    public bool Fading
    {
        get { return fading; }
    }


    protected override void onAwake()
    {
        base.onAwake();
        c = BeginAlpha;
        diff = 0;
        // With FadingFrames 0, diff stays 0 and onUpdate never ends the fade. Example: fading 0 to
        // 1 over 30 frames gives a diff of about 0.033, so c reaches 1 after about 30 updates.
        if (FadingFrames != 0)
        {
            diff = (EndAlpha - BeginAlpha) / FadingFrames;
        }
        isFinished = false;
    }

    public void SetFadingInParams()
    {
        this.isFinished = false;
		this.BeginAlpha = 1;
		this.EndAlpha = 0;
		if (this.FadingFrames != 0)
		{
			this.diff = (this.EndAlpha - this.BeginAlpha) / this.FadingFrames;
		}
    }
	public void SetFadingInParamsFromBlack()
	{
		// Forces full alpha now and sets c to 1, so the fade-in starts fully opaque. The empty
		// action replaces any earlier onLateFinished.
		this.BaseColor.a = 1;
		this.DirtyFlag = true;
		this.c = 1;
		this.PrepareFadeInState(()=>{});
	}
    public void SetFadingOutParams()
    {
        this.isFinished = false;
		this.BeginAlpha = 0;
		this.EndAlpha = 1;
		if (this.FadingFrames != 0)
		{
			this.diff = (this.EndAlpha - this.BeginAlpha) / this.FadingFrames;
		}
    }
    public void SetHalfFadingOutParams()
    {
        this.isFinished = false;
		this.BeginAlpha = 0;
		this.EndAlpha = 0.5f;
		if (this.FadingFrames != 0)
		{
			this.diff = (this.EndAlpha - this.BeginAlpha) / this.FadingFrames;
		}
    }

    protected override void onStart()
    {
        base.onStart();

        if (Application.isPlaying)
        {
            // This is the top-right corner of the view in world space, and doubling it gives the
            // full extent when the view is centred on the origin. Example: a corner at (5.3, 3.2)
            // gives width 11 and height 7.
            Vector3 p = Camera.mainCamera.ViewportToWorldPoint(Vector3.one);
            PlainBoardWidth = (int)(Mathf.Abs(p.x) * 2) + 1;
            PlainBoardHeight = (int)(Mathf.Abs(p.y) * 2) + 1;
        }
    }

    // Update is called once per frame
    protected override void onUpdate()
    {
        if (isFinished)
        {
            OnFinished();
            isFinished = false;
        }

        if (this.fading && Application.isPlaying)
        {
            c += diff;
            if (diff > 0)
            {
                if (c >= EndAlpha)
                {
                    c = EndAlpha;
                    fading = false;
                    isFinished = true;
                }
            }
            else if (diff < 0)
            {
                if (c <= EndAlpha)
                {
                    c = EndAlpha;
                    fading = false;
                    isFinished = true;
                }
            }

            if (diff != 0)
            {
                BaseColor.a = c;
                DirtyFlag = true;
            }
        }
        base.onUpdate();
    }
}
