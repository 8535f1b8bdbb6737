/*
 * Looks up four child SimplePolygons (Back, Reset, Right, Left) during onAwake, makes them visible
 * at once and exposes them through read-only properties. setVisible then shows or hides all four
 * together.
 */
using UnityEngine;
using LocalExt;

public class AccessoryButtonComponent : LocalMono
{
    private SimplePolygon back;
    private SimplePolygon reset;
    private SimplePolygon right;
    private SimplePolygon left;

    /// <summary>
    /// These getters return null until onAwake has run, and also when the named child does not
    /// exist.
    /// </summary>
    public SimplePolygon Back
    {
        get { return back; }
    }
    public SimplePolygon Reset
    {
        get {
            return reset;
        }
    }
    public SimplePolygon Right
    {
        get
        {
            return right;
        }
    }
    public SimplePolygon Left
    {
        get
        {
            return left;
        }
    }

    protected override void onAwake()
    {
        base.onAwake();

        back = this.GetComponentFromChildren<SimplePolygon>("Back");
        reset = this.GetComponentFromChildren<SimplePolygon>("Reset");
        right = this.GetComponentFromChildren<SimplePolygon>("Right");
        left = this.GetComponentFromChildren<SimplePolygon>("Left");

        this.setVisible(true);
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
    /// Every child must have been found. If any is null, nothing is changed and false comes back,
    /// so one missing child also leaves the other three untouched.
    /// </summary>
    public bool setVisible(bool i_b)
    {
        if (back == null)
        {
            return false;
        }
        if (reset == null)
        {
            return false;
        }
        if (right == null)
        {
            return false;
        }
        if (left == null)
        {
            return false;
        }

        back.visible = i_b;
        reset.visible = i_b;
        right.visible = i_b;
        left.visible = i_b;

        return true;
    }
}
