/*
 * Holds one page's layout data: three text slots, two image slots and two banner slots. Each slot
 * has a position, and images and banners also carry a source rectangle and paths.
 */
using System.Xml.Serialization;
using LocalExt;
using UnityEngine;
using static UserInput;

public class MesWin07Page
{
	public class CTextMeshData
	{
		public Vector2 pos;
		public string str = string.Empty;
	}
	public class CImgData
	{
		public Vector2 pos;
		public int     left;
		public int     top;
		public int     width;
		public int     height;
		public string  path = string.Empty;
	}
	public class CBannerData
	{
		public Vector2 pos;
		public int     left;
		public int     top;
		public int     width;
		public int     height;
		public string  imgPath = string.Empty;
		public string linkPath = string.Empty;
	}
	
	public CTextMeshData[] TextMeshData = new CTextMeshData[3];
	public CImgData[]      ImgData = new CImgData[2];
	public CBannerData[]   BannerData = new CBannerData[2];

	/// <summary>
	/// The loop bounds 3, 2 and 2 match the array sizes above, so resizing an array needs the
	/// matching bound changed too.
	/// </summary>
	public void Init()
	{
		for (int i = 0; i < 3; ++i)
		{
			this.TextMeshData[i] = null;
		}

		for (int i = 0; i < 2; ++i)
		{
			this.ImgData[i] = null;
		}

		for (int i = 0; i < 2; ++i)
		{
			this.BannerData[i] = null;
		}
	}
}
