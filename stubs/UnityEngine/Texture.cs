// Stand-in for Unity's UnityEngine.Material, Shader, Texture, Texture2D and TextAsset (Unity 4.x API): the data
// is kept (textures hold real pixel arrays), nothing is drawn.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Color mainColor = Color.white;

		Material() { }

		public Material(Shader shader) { this.shader = shader; name = ""; }

		public Material(Material source)
		{
			name = source.name;
			textures = new Dictionary<string, Texture>(source.textures);
			mainColor = source.mainColor;
			shader = source.shader;
		}

		internal Shader shader;

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return mainColor; } set { mainColor = value; } }

		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		internal override Object CloneObject()
		{
			var m = (Material)base.CloneObject();
			m.textures = new Dictionary<string, Texture>(textures);
			return m;
		}
	}

	// No shaders run here: every shader name is found, as the built-in ones are in Unity.
	public sealed class Shader : Object
	{
		Shader() { }
		public static Shader Find(string name) { return string.IsNullOrEmpty(name) ? null : new Shader { name = name }; }
	}

	public class Texture : Object
	{
		int w, h;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
	}

	public sealed class Texture2D : Texture
	{
		// Allocated on first use, so large placeholders cost nothing until their pixels are touched.
		Color[] pixels;
		internal TextureFormat format = TextureFormat.ARGB32;

		Texture2D() { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.format = format;
			base.width = width;
			base.height = height;
		}

		public override int width { get { return base.width; } set { base.width = value; pixels = null; } }
		public override int height { get { return base.height; } set { base.height = value; pixels = null; } }

		Color[] Pixels()
		{
			if (pixels == null) pixels = new Color[Math.Max(0, width * height)];
			return pixels;
		}

		public Color[] GetPixels() { return (Color[])Pixels().Clone(); }

		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != Pixels().Length) {
				Debug.LogError("SetPixels: size of data to be filled was larger than array");
				return;
			}
			pixels = (Color[])colors.Clone();
		}

		public Color32[] GetPixels32()
		{
			Color[] p = Pixels();
			var result = new Color32[p.Length];
			for (int i = 0; i < p.Length; i++) result[i] = p[i];
			return result;
		}

		public void SetPixels32(Color32[] colors)
		{
			Color[] p = Pixels();
			if (colors == null || colors.Length != p.Length) {
				Debug.LogError("SetPixels32: size of data to be filled was larger than array");
				return;
			}
			for (int i = 0; i < colors.Length; i++) p[i] = colors[i];
		}

		// Uploads to the GPU in Unity; there is no GPU here, the pixels stay as set.
		public void Apply() { }

		internal override Object CloneObject()
		{
			var t = (Texture2D)base.CloneObject();
			if (pixels != null) t.pixels = (Color[])pixels.Clone();
			return t;
		}
	}

	public class TextAsset : Object
	{
		byte[] data = new byte[0];
		string str;

		// Raw bytes; text is their UTF-8 reading without a byte-order mark.
		public byte[] bytes { get { return data; } internal set { data = value ?? new byte[0]; str = null; } }
		public string text {
			get {
				if (str == null) {
					int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
					str = Encoding.UTF8.GetString(data, skip, data.Length - skip);
				}
				return str;
			}
			internal set { data = Encoding.UTF8.GetBytes(value ?? ""); str = value ?? ""; }
		}
	}
}
