/*
 * Finds the child polygon named "UpperMargin" at wake and shows it. setVisible then toggles it,
 * returning false without change if that child was not found.
 */
using UnityEngine;
using LocalExt;

public class UpperMarginComponent : LocalMono {
    private SimplePolygon m_upperMargin;

    protected override void onAwake() {
        base.onAwake();

        m_upperMargin = this.GetComponentFromChildren<SimplePolygon>("UpperMargin");

        setVisible(true);
    }
    protected override void onStart() {
        base.onStart();
    }
    protected override void onUpdate() {
        base.onUpdate();
    }

    public bool setVisible(bool i_b) {
        if(m_upperMargin == null) {
            return false;
        }

        m_upperMargin.visible = i_b;

        return true;
    }
}
