// Stand-in for the SpriteStudio player's SsPart (SpriteStudio 4 era, for Unity): one part of a playing
// sprite, with its resource data, placement, quad and material.
using UnityEngine;

public class SsPart
{
	public SsPartRes _res;
	Material material;
	internal Vector2[] uvs = new Vector2[4];
	internal Vector3[] vertices = new Vector3[4];

	internal SsPart(SsPartRes res, Material material)
	{
		_res = res;
		this.material = material;
		CalcVertices();
		CopyUVs();
	}

	public Vector3 Pos { get { return new Vector3(_res.PosX, _res.PosY, 0); } }
	public Vector3 Scale { get { return new Vector3(_res.ScaleX, _res.ScaleY, 1); } }

	public void ChangeMaterial(Material mat) { material = mat; }
	public Material GetMaterial() { return material; }

	internal void CopyUVs() { uvs = (Vector2[])_res.UVs.Clone(); }

	// The quad of the picture area around the origin, at the part's position and scale.
	internal void CalcVertices()
	{
		float w = _res.PicArea.Right - _res.PicArea.Left, h = _res.PicArea.Bottom - _res.PicArea.Top;
		float left = _res.PicArea.Left - _res.OriginX, top = _res.OriginY - _res.PicArea.Top;
		Vector3 p = Pos;
		vertices = new[] {
			new Vector3(p.x + left * _res.ScaleX, p.y + top * _res.ScaleY, 0),
			new Vector3(p.x + (left + w) * _res.ScaleX, p.y + top * _res.ScaleY, 0),
			new Vector3(p.x + left * _res.ScaleX, p.y + (top - h) * _res.ScaleY, 0),
			new Vector3(p.x + (left + w) * _res.ScaleX, p.y + (top - h) * _res.ScaleY, 0)
		};
	}
}
