/*
 * Shows seven named SimplePolygon children and places them in Temae/Oku pairs, and lets a click
 * step the animation of a MoguSprite found elsewhere in the scene. onAwake first finds the sprite
 * and the children, makes them visible, then sets a position and scale for each pair. Each pair
 * setter writes both members of the pair together, so the two stay aligned. onUpdate runs
 * MouseProcess for the "Button" group each frame, which is what lets the registered click callback
 * fire. The pair setters need the lookups to have found their children, and only setVisible checks
 * for null.
 */
using UnityEngine;

using LocalExt;

// 未使用クラス
public class AccessoryTest : LocalMono
{
	private const int m_MOGU_SPRITE_WIDTH = 160;

    private SimplePolygon   m_atamaTemae;
    private SimplePolygon   m_atamaOku;
    private SimplePolygon   m_senakaTemae;
    private SimplePolygon   m_senakaOku;
    private SimplePolygon   m_karadaTemae;
    private SimplePolygon   m_karadaOku;
    private SimplePolygon   m_button;
    private MoguSprite      m_mogu;
	private Vector2			m_atamaPos;

	// テストで使用する
	private int				m_animNumber = 1;

	protected override void onAwake()
    {
        base.onAwake();

		// ゲームオブジェクトを取得
		GameObject mogu = GameObject.Find("MoguSprite");
        // An object named MoguSprite must exist in the scene; GameObject.Find returns null
        // otherwise, and the GetComponent call then fails.
        m_mogu = mogu.GetComponent<MoguSprite>();

		// ムギュアクセサリを取得
        m_atamaTemae = this.GetComponentFromChildren<SimplePolygon>("AtamaTemae");
        m_senakaTemae = this.GetComponentFromChildren<SimplePolygon>("SenakaTemae");
        m_karadaTemae = this.GetComponentFromChildren<SimplePolygon>("KaradaTemae");

        m_atamaOku = this.GetComponentFromChildren<SimplePolygon>("AtamaOku");
        m_senakaOku = this.GetComponentFromChildren<SimplePolygon>("SenakaOku");
        m_karadaOku = this.GetComponentFromChildren<SimplePolygon>("KaradaOku");

		// テスト用ボタンを取得
        m_button = this.GetComponentFromChildren<SimplePolygon>("Button");

		// ムギュアクセサリ表示
		setVisible(true);

		// ムギュアクセサリの位置・拡大率設定
		Vector2 pos = new Vector2(5, 35);
		// One Vector2 is reused for both positions and scales. It is a struct passed by value, so
		// changing it afterwards does not affect the earlier setter calls.
		setAtamaPos(pos);
		pos.x = 0.5f;
		pos.y = 0.5f;
		setAtamaScale(pos);

		pos.x = 18;
		pos.y = 18;
		setSenakaPos(pos);
		pos.x = 0.5f;
		pos.y = 0.5f;
		setSenakaScale(pos);

		pos.x = 30;
		pos.y = 5;
		setKaradaPos(pos);
		pos.x = 0.5f;
		pos.y = 0.5f;
		setKaradaScale(pos);


		// テスト用ボタンにコールバック追加
		m_atamaPos.x = m_atamaTemae.transform.localPosition.x;
		m_atamaPos.y = m_atamaTemae.transform.localPosition.y;
        m_button.AddOnMouseDownCallback("Button", (arg1, arg2) =>
        {
			// ムギュのアニメーション切り替え
			{
				// Steps the value 2, 3, 4, 5, then back to 1, so the cast to EnumAnimType only
				// ever sees 1 to 5. Starting from 1, the first click gives 2, and the click after
				// 5 gives 1.
				if( m_animNumber < 5 )
				{
					m_animNumber++;
				}
				else
				{
					m_animNumber = 1;
				}
				m_mogu.setMoguAnime((MoguSprite.EnumAnimType)m_animNumber);
				m_mogu.setMoguMaterial(0);
			}
			return true;
	    }

	    );
	}

	protected override void onStart()
	{
		base.onStart();
	}

	protected override void onUpdate()
    {
        base.onUpdate();

		// ボタンのクリック処理
		MouseProcess("Button");

	}

    /// <summary>
    /// Checks all seven polygons before changing any of them. If one is missing it returns false
    /// and nothing changes; otherwise every polygon gets i_b and it returns true.
    /// </summary>
    public bool setVisible(bool i_b)
    {
        if (m_atamaTemae == null)
        {
            return false;
        }
        if (m_senakaTemae == null)
        {
            return false;
        }
        if (m_karadaTemae == null)
        {
            return false;
        }

        if (m_atamaOku == null)
        {
            return false;
        }
        if (m_senakaOku == null)
        {
            return false;
        }
        if (m_karadaOku == null)
        {
            return false;
        }

        if (m_button == null)
        {
            return false;
        }

        m_atamaTemae.visible = i_b;
        m_senakaTemae.visible = i_b;
        m_karadaTemae.visible = i_b;

        m_atamaOku.visible = i_b;
        m_senakaOku.visible = i_b;
        m_karadaOku.visible = i_b;
        
        m_button.visible = i_b;
        return true;
    }

    /// <summary>
    /// Sets x and y on both Atama polygons while each keeps its own z, so their depth order is
    /// unchanged. For example, (5, 35) with z values 0 and 1 gives (5, 35, 0) and (5, 35, 1).
    /// </summary>
    public void setAtamaPos(Vector2 i_pos)
    {
        Vector3 pos;
        pos.x = i_pos.x;
        pos.y = i_pos.y;
        pos.z = m_atamaTemae.transform.localPosition.z;
        m_atamaTemae.transform.localPosition = pos;

        pos.z = m_atamaOku.transform.localPosition.z;
        m_atamaOku.transform.localPosition = pos;
    }

    /// <summary>
    /// Moves both polygons by the same offset with Transform.Translate, which uses each object's
    /// own axes by default; z is left alone.
    /// </summary>
    public void moveAtamaPos(float i_x, float i_y)
    {
        m_atamaTemae.transform.Translate(i_x, i_y, 0);
        m_atamaOku.transform.Translate(i_x, i_y, 0);
    }

    /// <summary>
    /// Only x and y come from the argument, and z scale is reset to 1 on every call. Both polygons
    /// get the same scale.
    /// </summary>
    public void setAtamaScale(Vector2 i_scale)
    {
        Vector3 scale = new Vector3(1f, 1f, 1f);
        scale.x = i_scale.x;
        scale.y = i_scale.y;
        m_atamaTemae.transform.localScale = scale;
        m_atamaOku.transform.localScale = scale;
    }

    /// <summary>
    /// Works like setAtamaPos, for the Senaka pair.
    /// </summary>
    public void setSenakaPos(Vector2 i_pos)
    {
        Vector3 pos;
        pos.x = i_pos.x;
        pos.y = i_pos.y;
        pos.z = m_senakaTemae.transform.localPosition.z;
        m_senakaTemae.transform.localPosition = pos;

        pos.z = m_senakaOku.transform.localPosition.z;
        m_senakaOku.transform.localPosition = pos;
    }

    public void setSenakaScale(Vector2 i_scale)
    {
        Vector3 scale = new Vector3(1f, 1f, 1f);
        scale.x = i_scale.x;
        scale.y = i_scale.y;
        m_senakaTemae.transform.localScale = scale;
        m_senakaOku.transform.localScale = scale;
    }

    /// <summary>
    /// Works like setAtamaPos, for the Karada pair.
    /// </summary>
    public void setKaradaPos(Vector2 i_pos)
    {
        Vector3 pos;
        pos.x = i_pos.x;
        pos.y = i_pos.y;
        pos.z = m_karadaTemae.transform.localPosition.z;
        m_karadaTemae.transform.localPosition = pos;

        pos.z = m_karadaOku.transform.localPosition.z;
        m_karadaOku.transform.localPosition = pos;
    }

    /// <summary>
    /// Works like setAtamaScale, so z scale is forced to 1 here too.
    /// </summary>
    public void setKaradaScale(Vector2 i_scale)
    {
        Vector3 scale = new Vector3(1f, 1f, 1f);
        scale.x = i_scale.x;
        scale.y = i_scale.y;
        m_karadaTemae.transform.localScale = scale;
        m_karadaOku.transform.localScale = scale;
    }
}
