using UnityEngine;
using System.Collections.Generic;

/*
 * SimplePolygonBaseはテクスチャの一部を貼った板(スプライト)の共通部分です。
 * PlainPolygonの兄弟: DirtyFlagで作り直し、visibleはLateUpdateで反映します。
 * テクスチャの切り出し位置はテクスチャのピクセル単位で、Topはテクスチャの上端から下向きに数えます。
 * 板の大きさは切り出しの大きさ(1ピクセル = 1ワールド単位)で、原点が中心です。
 */
[ExecuteInEditMode]
[RequireComponent( typeof(MeshRenderer ))]
[RequireComponent( typeof(MeshFilter) )]
public abstract class SimplePolygonBase : LocalMono
{
	/// <summary>
	/// 切り出し位置・大きさを変えたらTrueにしてください。作り直しが終わるとFalseに戻ります
	/// </summary>
	public bool DirtyFlag { get; set; }

	/// <summary>
	/// Trueで、表示中(visible)かつアクティブな間だけタッチを受けます(UserInput.MouseProcess)
	/// </summary>
	public bool IsMeshCollider;

	private Mesh		myMesh;
	// True once ChangeTexture has made this polygon's own copy of the material, so a texture
	// change never reaches the other polygons that share the original.
	private bool		ownMaterial;
	private float		alpha = 1;
	private bool		grayOut;

	// Every awake polygon, for the hit test in UserInput.
	static List<SimplePolygonBase> polygons = new List<SimplePolygonBase>();

	protected abstract float sourceLeft { get; }
	protected abstract float sourceTop { get; }
	protected abstract float sourceWidth { get; }
	protected abstract float sourceHeight { get; }
	protected abstract bool isVisible { get; }

	protected override void onAwake() {
		base.onAwake();
		polygons.Add(this);
		// The mesh is created in code, so it has to be destroyed explicitly or it stays in memory.
		AddOnDestroyAction(() => {
			polygons.Remove(this);
			destroySafety(myMesh);
		});
		myMesh = null;
		calculateParams();
	}

	protected override void onUpdate() {
		base.onUpdate();
		if (!Application.isPlaying) {
			calculateParams();
		} else if (DirtyFlag) {
			calculateParams();
		}
	}

	protected override void onLateUpdate() {
		base.onLateUpdate();
		renderer.enabled = isVisible;
	}

	/// <summary>
	/// The material is shared with the other polygons given the same one (an atlas).
	/// </summary>
	public void SetMaterial(Material mat) {
		renderer.sharedMaterial = mat;
		ownMaterial = false;
		// The texture coordinates depend on the texture size.
		DirtyFlag = true;
	}

	/// <summary>
	/// Draws another texture with the current material's settings, on a copy of the material
	/// made for this polygon alone.
	/// </summary>
	public void ChangeTexture(Texture tex) {
		if (!ownMaterial) {
			Material source = renderer.sharedMaterial;
			renderer.sharedMaterial = (source != null) ? new Material(source) : new Material(Shader.Find("Unlit/Transparent"));
			ownMaterial = true;
		}
		renderer.sharedMaterial.mainTexture = tex;
		DirtyFlag = true;
	}

	/// <summary>
	/// 0(透明)から1(不透明)。範囲外は丸めます
	/// </summary>
	public void SetAlpha(float a) {
		alpha = Mathf.Clamp01(a);
		refreshColor();
	}

	/// <summary>
	/// 押せないボタンなどを半分の明るさで描きます
	/// </summary>
	public void SetGrayOut(bool b) {
		grayOut = b;
		refreshColor();
	}

	public void SetLocalPosition(float x, float y) {
		Vector3 p = transform.localPosition;
		p.x = x;
		p.y = y;
		transform.localPosition = p;
	}

	/// <summary>
	/// Keeps z, which orders the sprites.
	/// </summary>
	public void SetLocalPosition(Vector2 pos) {
		SetLocalPosition(pos.x, pos.y);
	}

	public void SetLocalPosition(Vector3 pos) {
		transform.localPosition = pos;
	}

	public Vector3 GetLocalPosition() {
		return transform.localPosition;
	}

	public Vector3 GetGrobalPosition() {
		return transform.position;
	}

	/// <summary>
	/// Polygons that take touches at the world point: the collider is on, the polygon is shown,
	/// its object and all its parents are active, and the point is on the quad (edges included).
	/// </summary>
	public static List<SimplePolygonBase> FindTouched(Vector3 worldPoint) {
		List<SimplePolygonBase> hits = new List<SimplePolygonBase>();
		polygons.RemoveAll(p => p == null);
		foreach (SimplePolygonBase p in polygons) {
			if (p.IsMeshCollider && p.isVisible && isActiveInScene(p.transform) && p.contains(worldPoint)) {
				hits.Add(p);
			}
		}
		return hits;
	}

	static bool isActiveInScene(Transform t) {
		for (; t != null; t = t.parent) {
			if (!t.gameObject.active) {
				return false;
			}
		}
		return true;
	}

	bool contains(Vector3 worldPoint) {
		// The game never rotates its sprites, so the quad is the source size scaled by the world
		// scale, centred on the world position.
		Vector3 scale = transform.lossyScale;
		Vector3 centre = transform.position;
		float halfWidth = Mathf.Abs(0.5f * sourceWidth * scale.x);
		float halfHeight = Mathf.Abs(0.5f * sourceHeight * scale.y);
		return centre.x - halfWidth <= worldPoint.x && worldPoint.x <= centre.x + halfWidth
			&& centre.y - halfHeight <= worldPoint.y && worldPoint.y <= centre.y + halfHeight;
	}

	/// <summary>
	/// 矩形情報の最終更新
	/// </summary>
	private void calculateParams() {
		if (myMesh == null) {
			myMesh = MeshCreator.CreateMesh();
			myMesh.name = "SimplePolygon";
			destroySafety(GetComponent< MeshFilter >().mesh);
			GetComponent< MeshFilter >().mesh = myMesh;
		}
		recalculateSize();
		recalculateUV();
		refreshColor();
		DirtyFlag = false;
	}

	private void recalculateSize() {
		float halfWidth = 0.5f * sourceWidth;
		float halfHeight = 0.5f * sourceHeight;
		myMesh.vertices = new Vector3[] {
			new Vector3( -halfWidth,  halfHeight, 0 ),
			new Vector3(  halfWidth,  halfHeight, 0 ),
			new Vector3( -halfWidth, -halfHeight, 0 ),
			new Vector3(  halfWidth, -halfHeight, 0 )
		};
	}

	private void recalculateUV() {
		Texture tex = texture;
		if (tex == null || tex.width <= 0 || tex.height <= 0) {
			// No texture yet: the whole (blank) texture.
			myMesh.uv = new Vector2[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 0), new Vector2(1, 0) };
			return;
		}
		// Example: left 32, top 0, 64 x 32 of a 256 x 128 texture gives u 0.125..0.375 and
		// v 1..0.75 (uv v counts up from the bottom).
		float u0 = sourceLeft / tex.width;
		float u1 = (sourceLeft + sourceWidth) / tex.width;
		float vTop = 1f - sourceTop / tex.height;
		float vBottom = 1f - (sourceTop + sourceHeight) / tex.height;
		myMesh.uv = new Vector2[] {
			new Vector2( u0, vTop ),
			new Vector2( u1, vTop ),
			new Vector2( u0, vBottom ),
			new Vector2( u1, vBottom )
		};
	}

	private void refreshColor() {
		if (myMesh == null) {
			return;
		}
		float g = grayOut ? 0.5f : 1f;
		Color c = new Color(g, g, g, alpha);
		myMesh.colors = new Color[] { c, c, c, c };
	}

	private Texture texture {
		get {
			Material mat = renderer.sharedMaterial;
			return (mat != null) ? mat.mainTexture : null;
		}
	}

	protected float textureWidth {
		get {
			Texture tex = texture;
			return (tex != null) ? tex.width : 0;
		}
	}
}

/// <summary>
/// テクスチャの一部を貼った板。切り出し位置はint、表示はvisible
/// </summary>
[ExecuteInEditMode]
public class SimplePolygon : SimplePolygonBase
{
	public int	TextureSourceLeft;
	public int	TextureSourceTop;
	public int	TextureSourceWidth;
	public int	TextureSourceHeight;
	public bool	visible = true;

	protected override float sourceLeft { get { return TextureSourceLeft; } }
	protected override float sourceTop { get { return TextureSourceTop; } }
	protected override float sourceWidth { get { return TextureSourceWidth; } }
	protected override float sourceHeight { get { return TextureSourceHeight; } }
	protected override bool isVisible { get { return visible; } }
}
