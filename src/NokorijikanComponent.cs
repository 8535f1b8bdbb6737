using UnityEngine;
using LocalExt;

/// <summary>
/// Holds a background polygon and hour, minute and second text meshes. Other code writes the text
/// meshes through the public properties.
/// </summary>
public class NokorijikanComponent : LocalMono
{
	public TextMesh Hour{ get ; set ;}
	public TextMesh Minute{ get ; set ;}
	public TextMesh Second{ get ; set ;}

    SimplePolygon bg;
    protected override void onAwake()
    {
        base.onAwake();
        bg = this.GetComponentFromChildren<SimplePolygon>("Bg");
		Hour = this.GetComponentFromChildren<TextMesh>("Hour");
		Minute = this.GetComponentFromChildren<TextMesh>("Minute");
		Second = this.GetComponentFromChildren<TextMesh>("Second");
        setVisible(true);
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
        // Only the background is toggled, and the three text meshes are left as they are.
        if (bg == null)
        {
            return (false);
        }
        bg.visible = i_b;
        return (true);
    }
    /// <summary>
    /// The material goes to the background only.
    /// </summary>
    public void SetMaterial(Material mat)
    {
        bg.SetMaterial(mat);
    }
}
