/*
 * Finds four child SimplePolygons by the names HidariUe, HidariShita, MigiUe and MigiShita when it
 * wakes and makes them visible; setVisible later shows or hides all four together.
 */
using UnityEngine;
using LocalExt;

public class AccessoryFrameComponent : LocalMono
{
    private SimplePolygon hidariUe;
    private SimplePolygon hidariShita;
    private SimplePolygon migiUe;
    private SimplePolygon migiShita;

    protected override void onAwake()
    {
        base.onAwake();

        hidariUe = this.GetComponentFromChildren<SimplePolygon>("HidariUe");
        hidariShita = this.GetComponentFromChildren<SimplePolygon>("HidariShita");
        migiUe = this.GetComponentFromChildren<SimplePolygon>("MigiUe");
        migiShita = this.GetComponentFromChildren<SimplePolygon>("MigiShita");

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
    /// Each child is checked before any is changed, so a missing one makes the call return false
    /// with no polygon's visibility altered.
    /// </summary>
    public bool setVisible(bool i_b)
    {
        if (hidariUe == null)
        {
            return false;
        }
        if (hidariShita == null)
        {
            return false;
        }
        if (migiUe == null)
        {
            return false;
        }
        if (migiShita == null)
        {
            return false;
        }

        hidariUe.visible = i_b;
        hidariShita.visible = i_b;
        migiUe.visible = i_b;
        migiShita.visible = i_b;

        return true;
    }
}
