/*
 * Shows one glyph of a small bitmap font on a SimplePolygon2 by pointing its texture source at
 * that glyph's cell. The static constructor builds a table per font type that maps '0' to '9' to
 * 16×16 cells laid out in one row. Because of ExecuteInEditMode, redraw runs on every play update
 * and every editor update. It hides the polygon unless the first character of Moji is in the table
 * for FontType.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ZukanFontComponent : LocalMono
{
    static ZukanFontComponent()
    {
        ZukanFontComponent.fontData = new Dictionary<ZukanFontType, Dictionary<char, Rect>>();
  
        {
            string parts = "0123456789";
            Dictionary<char, Rect> dic = new Dictionary<char, Rect>();
            for (int i = 0; i < parts.Length; i++)
            {
                Rect r = new Rect(0, 0, 0, 0);
                // Cells sit side by side; for example, '7' in TekuFont starts at x 112, y 136.
                r.x = 0 + i * 16;
                r.y = 136f;
                r.width = 16;
                r.height = 16;
                dic[parts[i]] = r;
            }
            ZukanFontComponent.fontData[ZukanFontType.TekuFont] = dic;
        }

        {
            string parts = "0123456789";
            Dictionary<char, Rect> dic = new Dictionary<char, Rect>();
            for (int i = 0; i < parts.Length; i++)
            {
                Rect r = new Rect(0, 0, 0, 0);
                r.x = 0 + i * 16;
                r.y = 184;
                r.width = 16;
                r.height = 16;
                dic[parts[i]] = r;
            }
            // ParamFont uses the same ten cells one row further down, at y 184.
            ZukanFontComponent.fontData[ZukanFontType.ParamFont] = dic;
        }
     
    }

    public enum ZukanFontType
    {
        None,
        TekuFont,
        ParamFont,
    }

    public ZukanFontType FontType;

    public string Moji;
    
    private static Dictionary<ZukanFontType, Dictionary<char, Rect>> fontData;

    private SimplePolygon2 target;

    private void init()
    {
        this.target = this.GetComponent<SimplePolygon2>();
    }

    /// <summary>
    /// Only the first character of Moji is drawn. An empty string, the None type or an unknown
    /// character leaves the polygon hidden.
    /// </summary>
    private void redraw()
    {
        this.target.visible = false;


        if (string.IsNullOrEmpty(this.Moji))
        {
            return;
        }

        if (!ZukanFontComponent.fontData.ContainsKey(this.FontType))
        {
            return;
        }

        Dictionary<char, Rect> dic = ZukanFontComponent.fontData[this.FontType];
        if (!dic.ContainsKey(this.Moji[0]))
        {
            return;
        }

        Rect source = dic[this.Moji[0]];

        this.target.TextureSourceLeft = (int)source.x;
        this.target.TextureSourceTop = (int)source.y;
        this.target.TextureSourceWidth = (int)source.width;
        this.target.TextureSourceHeight = (int)source.height;
        this.target.visible = true;

        this.target.DirtyFlag = true;
    }

    protected override void onAwake()
    {
        base.onAwake();
        this.init();
    }

    protected override void onUpdatePlaying()
    {
        base.onUpdatePlaying();
        this.redraw();
    }

    protected override void onEditorUpdate()
    {
        base.onEditorUpdate();
        // init is repeated here, so the target component is fetched again on every editor update.
        this.init();
        this.redraw();
    }
}
