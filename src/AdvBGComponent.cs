/*
 * Holds the child SimplePolygon named "AdvBG", shows it on wake, and lets callers toggle it or
 * swap its material.
 */
using UnityEngine;
using LocalExt;

public class AdvBGComponent : LocalMono
{
    private SimplePolygon m_advBg;

    protected override void onAwake()
    {
        base.onAwake();

        m_advBg = this.GetComponentFromChildren<SimplePolygon>("AdvBG");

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
        if (m_advBg == null)
        {
            return false;
        }

        m_advBg.visible = i_b;

        return true;
    }

    /// <summary>
    /// Unlike setVisible, this has no null check, so it needs the child to have been found in
    /// onAwake.
    /// </summary>
    public void SetMaterial(Material mat)
    {
        m_advBg.SetMaterial(mat);
    }
}
