/*
 * Builds a 512x512 texture once at awake and shows it on the child polygon named Gazou. The
 * 256x256 icon is copied onto a blank canvas at (200,200), skipping fully transparent pixels. A
 * 512x512 image is then alpha-blended over the whole canvas.
 */
using UnityEngine;
using LocalExt;

public class PixelMixTest : LocalMono
{
	SimplePolygon m_gazou;
	Texture2D tex;

	protected override void onAwake()
	{
		base.onAwake();

		m_gazou = this.GetComponentFromChildren<SimplePolygon>("Gazou");

		int		i, j;
		int		x1, y1;
		int		wt2, ht2;
		int		x2 = 512;
		int		y2 = 512;
		tex = new Texture2D(x2, y2, TextureFormat.ARGB32, false);

		Color[]	pix2;
		Color[]	pix3;
		
		Texture2D t1 = (Texture2D)Resources.Load("test/gohanIcon");
		Texture2D t2 = (Texture2D)Resources.Load("test/gohan");
		
		// A new Color array is all (0,0,0,0), so the canvas starts transparent black.
		pix2 = new Color[x2 * y2];
		tex.SetPixels( pix2 );	

		x1 = 200;	y1 = 200; 
		wt2 = 256; ht2 = 256;
		Color[] pix1 = t1.GetPixels();
		for (i = 0; i < wt2; i++)
		{
			for (j = 0; j < ht2; j++)
			{
				// Pixels with any alpha are copied whole, not blended; icon pixel (0,0) lands at
				// 200 + 200 * 512 = 102600, and the icon must be at least 256 wide and tall for
				// this indexing to hold.
				if( pix1[i + j * wt2].a > 0.0f )
					pix2[x1 + i + (y1 + j) * x2] = pix1[i + j * wt2];
			}
		}

		x1 = 0; y1 = 0; 
		wt2 = 512; ht2 = 512;

		pix3 = t2.GetPixels();	

		Color p1, p2, pd;
		float hitokasi;
		for (i = 0; i < wt2; i++)
		{
			for (j = 0; j < ht2; j++)
			{
                p1 = pix2[x1 + i + (y1 + j) * x2];
                p2 = pix3[i + j * wt2];

                // The result is canvas × (1 - a) + image × a for each colour channel, for example
                // a = 0.25, canvas red 1 and image red 0 give 0.75; alpha takes the larger of the
                // two.
                hitokasi = 1.0f - p2.a;

                pd.r = (p1.r * hitokasi) + (p2.r * p2.a);
                pd.g = (p1.g * hitokasi) + (p2.g * p2.a);
                pd.b = (p1.b * hitokasi) + (p2.b * p2.a);
                pd.a = Mathf.Max(p1.a, p2.a);

                pix2[x1 + i + (y1 + j) * x2] = pd;
			}
		}

		tex.SetPixels( pix2 );	
		tex.Apply();

        m_gazou.ChangeTexture(tex);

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
    public bool setVisible(bool i_b )
    {
        if( m_gazou == null )
            return false;
        m_gazou.visible = i_b;
        return true;
    }
}
