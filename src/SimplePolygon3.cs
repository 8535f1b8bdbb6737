/*
 * Concrete SimplePolygonBase that takes its texture window from four whole-pixel fields and its
 * shown state from Visible. In play mode, the base rebuilds the mesh only after DirtyFlag is set.
 */
using UnityEngine;

/// <summary>
/// メッセージウィンドウ・その他・図鑑の画面で使う板。表示はVisible(大文字)、切り出し位置はint
/// </summary>
[ExecuteInEditMode]
public class SimplePolygon3 : SimplePolygonBase
{
	public int	TextureSourceLeft;
	public int	TextureSourceTop;
	public int	TextureSourceWidth;
	public int	TextureSourceHeight;
	/// <summary>
	/// Read through isVisible and applied to the renderer at each LateUpdate.
	/// </summary>
	public bool	Visible = true;

	protected override float sourceLeft { get { return TextureSourceLeft; } }
	protected override float sourceTop { get { return TextureSourceTop; } }
	protected override float sourceWidth { get { return TextureSourceWidth; } }
	protected override float sourceHeight { get { return TextureSourceHeight; } }
	protected override bool isVisible { get { return Visible; } }
}
