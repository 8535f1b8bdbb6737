/*
 * On awake, gives the TitleTexture object's renderer a copy of a loaded material whose texture has
 * each pixel's hue turned by 60 degrees. It then destroys the old material and logs the old
 * material's instance id and the elapsed milliseconds. RGBtoHSV and HSVtoRGB do the per-pixel
 * conversion in integers, with hue from 0 to 359 and saturation and value from 0 to 255.
 */
using UnityEngine;
using System;

public class EmptyScene : LocalMono {
	
	public EmptyScene() : base() {}
	protected override void onAwake(){
		base.onAwake();

		var rend = GameObject.Find("TitleTexture").gameObject.renderer;

		var preMaterial = rend.material;
		Debug.Log(preMaterial.GetInstanceID());
		var start = DateTime.Now;
		// new Material copies the loaded material, so the asset itself is not changed.
		var b = new Material(Resources.Load("en/Materials/TitleMaterialEn", typeof(Material)) as Material);

		var tex=b.mainTexture as Texture2D;
		// The shifted pixels go into a new ARGB32 texture without mipmaps instead of back into the
		// loaded texture.
		var descTex = new Texture2D(tex.width,tex.height,TextureFormat.ARGB32,false);
		var cols = tex.GetPixels32();
		conv(cols);
		descTex.SetPixels32(cols);
		descTex.Apply();
		b.mainTexture= descTex;
		
		GameObject.Find("TitleTexture").gameObject.renderer.material = b;
		// Reading renderer.material gives the renderer its own material instance, which is
		// destroyed once it has been replaced.
		GameObject.Destroy(preMaterial);

		var last = DateTime.Now;
		Debug.Log((last-start).TotalMilliseconds);
	}

	/// <summary>
	/// Turns the hue in place and leaves alpha as it is; pure red (255, 0, 0) gets hue 60, which
	/// HSVtoRGB returns as (255, 255, 0).
	/// </summary>
	void conv(Color32[] cols) {
		for (int i = 0; i < cols.Length; i++ ){
			int[] hsv= RGBtoHSV(cols[i].r,cols[i].g,cols[i].b);
			hsv[0] =(hsv[0]+60)%360;
			int[] rgb=HSVtoRGB(hsv[0],hsv[1],hsv[2]);
			cols[i].r=(byte)rgb[0];
			cols[i].g=(byte)rgb[1];
			cols[i].b=(byte)rgb[2];
		}
	}
	 /// <summary>
     /// RGBをHSVに変換する。(色相0～360[度]、彩度0～255、明度0～255)
     /// </summary>
     /// <param name="red">赤(0～255)</param>
     /// <param name="green">緑(0～255)</param>
     /// <param name="blue">青(0～255)</param>
     /// <returns>HSV(0:H,1:S,2:V)</returns>
     public int[] RGBtoHSV(int red, int green, int blue) {
         int[] ret = new int[3];
 
         float max = (float)Math.Max(red, Math.Max(green, blue));
         float min = (float)Math.Min(red, Math.Min(green, blue));
         float difference = max - min;
 
         if (max == min) {//0：定義しない
             ret[0] = 0;
         }
         else if (max == red) {//1：赤が最大
             // Adding 360 before the modulo keeps negative hues in range; (255, 0, 128) gives
             // -30.1 + 360, truncated to 329.
             ret[0] = (int)(60 * (green - blue) / difference + 360) % 360;
         }
         else if (max == green) {//2：緑が最大
             ret[0] = (int)(60 * (blue - red) / difference) + 120;
         }
         else if (max == blue) {//3：青が最大
             ret[0] = (int)(60 * (red - green) / difference) + 240;
         }
 
         // Black has max 0, so saturation is set to 0 instead of dividing by zero.
         if (max == 0.0) {
             ret[1] = 0;
         }
         else {
             ret[1] = (int)(255 * (difference / max));
         }
 
         ret[2] = (int)max;
 
         return ret;
     }//RGB⇒HSV

		/// <summary>
		/// Splits the hue into six 60-degree sectors; the modulo maps 360 back to sector 0, and f
		/// is the position within the sector used to build p, q and t.
		/// </summary>
		public int[] HSVtoRGB(int h, int s, int v) {
			float f;
			int i, p, q, t;
			int[] ret = new int[3];

			float smax = s / 255.0f;
			float hmax = h / 60.0f;

			i = (int)System.Math.Floor(hmax) % 6;//商
			f = hmax - (float)System.Math.Floor(hmax);//剰余
			
			p = (int)System.Math.Round(v * (1 - (smax)));
			q = (int)System.Math.Round(v * (1 - (smax * f)));
			t = (int)System.Math.Round(v * (1 - (smax * (1 - f))));
			
			switch (i) {
			case 0:
				ret[0] = v;
				ret[1] = t;
				ret[2] = p;
				break;
			case 1:
				ret[0] = q;
				ret[1] = v;
				ret[2] = p;
				break;
			case 2:
				ret[0] = p;
				ret[1] = v;
				ret[2] = t;
				break;
			case 3:
				ret[0] = p;
				ret[1] = q;
				ret[2] = v;
				break;
			case 4:
				ret[0] = t;
				ret[1] = p;
				ret[2] = v;
				break;
			case 5:
				ret[0] = v;
				ret[1] = p;
				ret[2] = q;
				break;
			}
			
			return ret;
		}
	protected override void onUpdate(){
		
		base.onUpdate ();
		
	}
}
