/*
 * Groups the back button, its background and the go button found by child name. The group starts
 * hidden after onAwake and is shown or hidden together through setVisible.
 */
using UnityEngine;
using LocalExt;

public class MokutekichiGoBackButtonComponent : LocalMono
{
    SimplePolygon m_backButton;
    SimplePolygon m_goBackBg;
    SimplePolygon m_goButton;

    protected override void onAwake()
    {
        base.onAwake();
        m_backButton = this.GetComponentFromChildren<SimplePolygon>("BackButton");
        m_goBackBg = this.GetComponentFromChildren<SimplePolygon>("GoBackBG");
        m_goButton = this.GetComponentFromChildren<SimplePolygon>("GoButton");

        setVisible(false);
    }
    protected override void onStart()
    {
        base.onStart();
    }
    protected override void onUpdate()
    {
        base.onUpdate();
    }
    //表示
    public bool setVisible(bool i_b)
    {
        // All three lookups are checked before any visibility is set, so a missing child returns
        // false with none of them changed.
        if (m_backButton == null)
        {
            return (false);
        }
        if (m_goBackBg == null)
        {
            return (false);
        }
        if (m_goButton == null)
        {
            return (false);
        }
        m_backButton.visible = i_b;
        m_goBackBg.visible = i_b;
        m_goButton.visible = i_b;
        return (true);
    }
}
