// Stand-in for the SpriteStudio player's animation data (SpriteStudio 4 era, for Unity): SsAnimation
// (an asset: FPS, last frame, parts), SsPartRes (one part's picture area and placement) and SsRect.
using System;
using UnityEngine;

public class SsAnimation : ScriptableObject
{
	public int FPS = 30;
	public int EndFrame;
	public SsPartRes[] PartList;
}

[Serializable]
public class SsRect
{
	public int Left, Top, Right, Bottom;
}

[Serializable]
public class SsPartRes
{
	public string Name = "";
	public SsRect PicArea = new SsRect();
	public float OriginX, OriginY;
	public float PosX, PosY;
	public float ScaleX = 1, ScaleY = 1;
	public int ImageWidth = 1, ImageHeight = 1;
	[NonSerialized] public Vector2[] UVs = new Vector2[4];

	// The picture area (moved/grown by the offsets) in texture coordinates, v up from the bottom.
	public void CalcUVs(int ofsX, int ofsY, int ofsW, int ofsH)
	{
		float w = Math.Max(1, ImageWidth), h = Math.Max(1, ImageHeight);
		float left = (PicArea.Left + ofsX) / w, right = (PicArea.Right + ofsX + ofsW) / w;
		float top = 1 - (PicArea.Top + ofsY) / h, bottom = 1 - (PicArea.Bottom + ofsY + ofsH) / h;
		UVs = new[] { new Vector2(left, top), new Vector2(right, top), new Vector2(left, bottom), new Vector2(right, bottom) };
	}
}
