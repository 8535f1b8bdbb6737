using UnityEngine;

/// <summary>
/// 自分で横にスクロールし続ける板(派遣先の背景の帯)。
/// velocityXはフレームごとの移動量で、マイナスなら絵が左へ流れます。テクスチャは横に繰り返します
/// </summary>
[ExecuteInEditMode]
public class SlideSimpleAnimationPolygon : SlideSimplePolygon
{
	public float velocityX;

	// How far the texture window has moved from TextureSourceLeft, kept within one texture width.
	private float scroll;

	protected override float sourceLeft { get { return TextureSourceLeft + scroll; } }

	public void ResetScroll() {
		scroll = 0;
		DirtyFlag = true;
	}

	protected override void onUpdate() {
		if (Application.isPlaying && velocityX != 0) {
			// The window moves against the picture: a picture flowing left means a window moving right.
			scroll -= velocityX;
			float width = textureWidth;
			if (width > 0) {
				scroll %= width;
				if (scroll < 0) {
					scroll += width;
				}
			}
			DirtyFlag = true;
		}
		base.onUpdate();
	}
}
