/*
 * Wraps one child SimplePolygon named "AccessoryBG", found during onAwake and shown at once;
 * setVisible later toggles it and returns false when that child was not found.
 */
using UnityEngine;
using LocalExt;

public class AccessoryBGComponent : LocalMono
{
    private SimplePolygon accessoryBg;

    protected override void onAwake()
    {
        base.onAwake();

        accessoryBg = this.GetComponentFromChildren<SimplePolygon>("AccessoryBG");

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

    public bool setVisible(bool i_b)
    {
        if (accessoryBg == null)
        {
            return false;
        }

        accessoryBg.visible = i_b;

        return true;
    }
}
