/*
 * Finds the BlackBg and BlackMsg child polygons on wake, lets callers give both one material, and
 * exposes the message polygon.
 */
using UnityEngine;
using LocalExt;

public class BlackMsgCode : LocalMono
{
    private SimplePolygon bg;
    private SimplePolygon msg;

    public SimplePolygon Msg
    {
        get { return msg; }
    }

    protected override void onAwake()
    {
        base.onAwake();

        this.bg = this.GetComponentFromChildren<SimplePolygon>("BlackBg");
        this.msg = this.GetComponentFromChildren<SimplePolygon>("BlackMsg");
        this.setVisible(true);
    }

    public void SetMaterial(Material mat)
    {
        this.bg.SetMaterial(mat);
        this.msg.SetMaterial(mat);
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
    /// Only the background is toggled and marked dirty; the message polygon keeps its own
    /// visibility. Returns false when BlackBg was not found.
    /// </summary>
    public bool setVisible(bool i_b)
    {
        if (this.bg == null)
        {
            return false;
        }

        this.bg.visible = i_b;
        this.bg.DirtyFlag = true;

        return true;
    }
}
