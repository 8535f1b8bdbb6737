/*
 * Gives SimplePolygonBase a float texture window, so fractional offsets become fractional texture
 * coordinates.
 */
using UnityEngine;

/// <summary>
/// 切り出し窓をずらして中身をスクロールさせる板(マップ)。切り出し位置はfloatで、指の移動量をそのまま足せます
/// </summary>
[ExecuteInEditMode]
public class SlideSimplePolygon : SimplePolygonBase
{
	public float	TextureSourceLeft;
	public float	TextureSourceTop;
	public float	TextureSourceWidth;
	public float	TextureSourceHeight;
	public bool		visible = true;

	/// <summary>
	/// SlideSimpleAnimationPolygon overrides this to add its wrapped scroll to TextureSourceLeft.
	/// </summary>
	protected override float sourceLeft { get { return TextureSourceLeft; } }
	protected override float sourceTop { get { return TextureSourceTop; } }
	protected override float sourceWidth { get { return TextureSourceWidth; } }
	protected override float sourceHeight { get { return TextureSourceHeight; } }
	protected override bool isVisible { get { return visible; } }
}
