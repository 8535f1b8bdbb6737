/*
 * Holds one set of accessory settings for three slots, Atama, Senaka and Karada, each with an id,
 * a 2D position and a 2D scale. InitData puts every slot into its empty state. SaveData and
 * LoadData move the nine values through a ByteStorage in one fixed sequence, so the two methods
 * have to stay in step. The id setters only accept ids inside the matching Define limit. The
 * position and scale setters store whatever they are given.
 */
using UnityEngine;

//----------------------------------------------------------
// "アクセサリー"情報を扱うクラス
//----------------------------------------------------------
public class Accessory
{
    /// <summary>
    /// No setter here reads these bounds; SetAtamaScale and the other scale setters store their
    /// argument as given, so any clamping to 0.5..1.0 has to happen in the caller.
    /// </summary>
    public static readonly float	MinScale	= 0.5f;			// スケール変更:最小値
    public static readonly float	MaxScale	= 1.0f;			// スケール変更:最大値

    //===========================================================
    // enum Set
    //===========================================================
    #region [ enum定義 ]
    public enum enumAccessoryType
    {
        None = 0,
        Atama,
        Karaga,             // fukuro
        Senaka,
    }
    #endregion
    const int moguSpriteWidth = 160;

    /// <summary>
    /// An id of -1 marks an empty slot; InitData and the Unset methods write it, and the Set*Id
    /// methods cannot produce it.
    /// </summary>
    int m_atamaId;
    int m_senakaId;
    int m_karadaId;
    UnityEngine.Vector2 m_atamaPos;
    UnityEngine.Vector2 m_senakaPos;
    UnityEngine.Vector2 m_karadaPos;
    UnityEngine.Vector2 m_atamaScale;
    UnityEngine.Vector2 m_senakaScale;
    UnityEngine.Vector2 m_karadaScale;

    public int AtamaId { get { return m_atamaId; } }
    public int SenakaId { get { return m_senakaId; } }
    public int KaradaId { get { return m_karadaId; } }

    public UnityEngine.Vector2 AtamaPos { get { return m_atamaPos; } }
    public UnityEngine.Vector2 SenakaPos { get { return m_senakaPos; } }
    public UnityEngine.Vector2 KaradaPos { get { return m_karadaPos; } }

    public UnityEngine.Vector2 AtamaScale { get { return m_atamaScale; } }
    public UnityEngine.Vector2 SenakaScale { get { return m_senakaScale; } }
    public UnityEngine.Vector2 KaradaScale { get { return m_karadaScale; } }

    /// <summary>
    /// The defaults are id -1, position (0,0) and scale (1,1) for every slot, which is the state a
    /// new record needs before SaveData.
    /// </summary>
    public void InitData()
    {
        m_atamaId = -1;
        m_senakaId = -1;
        m_karadaId = -1;

        m_atamaPos = new UnityEngine.Vector2(0f, 0f);
        m_senakaPos = new UnityEngine.Vector2(0f, 0f);
        m_karadaPos = new UnityEngine.Vector2(0f, 0f);

        m_atamaScale = new UnityEngine.Vector2(1f, 1f);
        m_senakaScale = new UnityEngine.Vector2(1f, 1f);
        m_karadaScale = new UnityEngine.Vector2(1f, 1f);
    }

    /// <summary>
    /// Writes three ints, then three positions, then three scales, always in Atama, Senaka, Karada
    /// order; LoadData reads in exactly this order, so reordering or adding a field here without
    /// the same change there shifts every value read after it.
    /// </summary>
    public void SaveData(ByteStorage bs)
    {
        bs.Store(m_atamaId);
        bs.Store(m_senakaId);
        bs.Store(m_karadaId);

        bs.Store(m_atamaPos);
        bs.Store(m_senakaPos);
        bs.Store(m_karadaPos);

        bs.Store(m_atamaScale);
        bs.Store(m_senakaScale);
        bs.Store(m_karadaScale);
    }

    /// <summary>
    /// Values are assigned as read, without the range check that SetAtamaId and the other id
    /// setters apply.
    /// </summary>
    public void LoadData(ByteStorage bs)
    {
        m_atamaId = bs.LoadInt();
        m_senakaId = bs.LoadInt();
        m_karadaId = bs.LoadInt();

        m_atamaPos = bs.LoadVector2();
        m_senakaPos = bs.LoadVector2();
        m_karadaPos = bs.LoadVector2();

        m_atamaScale = bs.LoadVector2();
        m_senakaScale = bs.LoadVector2();
        m_karadaScale = bs.LoadVector2();
    }

    /// <summary>
    /// Valid ids run from 0 to Define.AtamaAccessoryMax - 1; anything else, including -1, returns
    /// false and keeps the current id, so clearing the slot has to go through UnsetAtama.
    /// </summary>
    public bool SetAtamaId(int i_id)
    {
        if (i_id < 0 || i_id >= Define.AtamaAccessoryMax)
        {
            return false;
        }

        m_atamaId = i_id;
        return true;
    }

    public void UnsetAtama()
    {
        m_atamaId = -1;
    }

    public void SetAtamaPos(UnityEngine.Vector2 i_vec)
    {
        m_atamaPos = i_vec;
    }

    /// <summary>
    /// Same rule as SetAtamaId, bounded by Define.SenakaAccessoryMax.
    /// </summary>
    public bool SetSenakaId(int i_id)
    {
        if (i_id < 0 || i_id >= Define.SenakaAccessoryMax)
        {
            return false;
        }
        m_senakaId = i_id;
        return true;
    }

    public void UnsetSenaka()
    {
        m_senakaId = -1;
    }

    public void SetSenakaPos(UnityEngine.Vector2 i_vec)
    {
        m_senakaPos = i_vec;
    }
    /// <summary>
    /// Same rule as SetAtamaId, bounded by Define.KaradaAccessoryMax.
    /// </summary>
    public bool SetKaradaId(int i_id)
    {
        if (i_id < 0 || i_id >= Define.KaradaAccessoryMax)
        {
            return false;
        }
        m_karadaId = i_id;
        return true;
    }

    public void UnsetKarada()
    {
        m_karadaId = -1;
    }

    public void SetKaradaPos(UnityEngine.Vector2 i_vec)
    {
        m_karadaPos = i_vec;
    }


    /// <summary>
    /// No check against MinScale or MaxScale is made here, and x and y may differ.
    /// </summary>
    public void SetAtamaScale(UnityEngine.Vector2 i_vec)
    {
        m_atamaScale = i_vec;
    }
    public void SetSenakaScale(UnityEngine.Vector2 i_vec)
    {
        m_senakaScale = i_vec;
    }
    public void SetKaradaScale(UnityEngine.Vector2 i_vec)
    {
        m_karadaScale = i_vec;
    }

}
