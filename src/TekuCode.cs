/*
 * Finds a background polygon and a digit display among its children on awake, shows both, applies
 * the scene-wide material from SystemScene at start, and passes integers through to the digit
 * display.
 */
using UnityEngine;

public class TekuCode : LocalMono
{
    private SimplePolygon bg;
    private TekuDigit8Code teku;
    private SystemScene systemScene;

    protected override void onAwake()
    {
        base.onAwake();
        bg = LocalExt.MonoBehavirotExt.GetComponentFromChildren<SimplePolygon>(this, "StatusTeku");
        teku = LocalExt.MonoBehavirotExt.GetComponentFromChildren<TekuDigit8Code>(this, "TekuDigits");
        // Looked up in onAwake so onStart can read its material.
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
        setVisible(true);
    }

    protected override void onStart()
    {
        base.onStart();
        SetMaterial(systemScene.GamenAllMat);
    }

    protected override void onUpdate()
    {
        base.onUpdate();
    }

    public bool setVisible(bool b)
    {
        // Returns false and changes nothing when the background child was not found.
        if (bg == null)
        {
            return false;
        }

        bg.visible = b;
        // Switches the digit object and all its children on or off together with the background.
        teku.gameObject.SetActiveRecursively(b);

        return true;
    }

    public void SetMaterial(Material mat)
    {
        bg.SetMaterial(mat);
    }

    public void SetTekuValue(int i)
    {
        teku.ThisValue = i;
    }
}
