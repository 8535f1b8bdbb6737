/*
 * Groups the mogu sprite, its accessory sprite and a collision polygon taken from child objects,
 * and forwards calls to them. Position and mogu data go to both sprites together. Animation, frame
 * and material calls go only to the mogu, while accessory part positions and scales go only to the
 * accessory. isLoaded is true only when both sprites report that they are loaded.
 */
using UnityEngine;
using LocalExt;

public class MoguSpriteSet : LocalMono
{
    private MoguSprite mogu;
    private AccessorySprite accessory;
    private UserData userData;
    private SimplePolygon col;
    public SimplePolygon Col
    {
        get { return col; }
    }

    public AccessorySprite Accessory
    {
        get { return accessory; }
    }

    protected override void onAwake()
    {
        base.onAwake();

        // Looked up by the child object names MoguParent, AccessoryParent and Collision.
        mogu = this.GetComponentFromChildren<MoguSprite>("MoguParent");
        accessory = this.GetComponentFromChildren<AccessorySprite>("AccessoryParent");
        col = this.GetComponentFromChildren<SimplePolygon>("Collision");
        userData = AppHelper.GetUserData();
    }

    protected override void onStart()
    {
        base.onStart();
    }

    protected override void onUpdate()
    {
        base.onUpdate();
    }

    /// <summary>
    /// The same vector becomes the mogu position and the accessory base position.
    /// </summary>
    public void setPosition(Vector2 i_vec)
    {
        mogu.setPosition(i_vec);
        accessory.setBasePosition(i_vec);
    }

    public bool SetMoguAnimeOnce(MoguSprite.EnumAnimType i_id, System.Action a)
    {
        // The callback a runs after the one-shot animation ends and the mogu has been set back to
        // WAIT.
        return mogu.setMoguAnimeOnce(i_id, a);
    }

    public bool SetMoguAnime(MoguSprite.EnumAnimType i_id)
    {
        return this.mogu.setMoguAnime(i_id);
    }

    public void StopAnime()
    {
        mogu.Stop();
    }

    /// <summary>
    /// Reads the current mogu from user data and applies it to both sprites. The mogu side uses the
    /// overload that hides its renderer until the new material has loaded.
    /// </summary>
    public void ApplyCurrentMoguData()
    {
        Mogu m = userData.GetCurrentMogu();
        mogu.ApplyMoguData(m);
        accessory.ApplyMoguData(m);
    }

    public bool isLoaded()
    {
        return mogu.isLoaded() && accessory.isLoaded();
    }

    public void SetAtamaSpritePosition(Vector2 vec)
    {
        accessory.setAtamaTrans(vec);
    }
    public void SetAtamaSpritePositionGlobal(Vector2 vec)
    {
        accessory.SetAtamaTransGlobal(vec);
    }
    public Vector2 GetAtamaSpritePosition()
    {
        return accessory.getAtamaTrans();
    }

    public void SetSenakaSpritePosition(Vector2 vec)
    {
        accessory.setSenakaTrans(vec);
    }
    public void SetSenakaSpritePositionGlobal(Vector2 vec)
    {
        accessory.setSenakaTransGlobal(vec);
    }
    public Vector2 GetSenakaSpritePosition()
    {
        return accessory.getSenakaTrans();
    }

    public void SetKaradaSpritePosition(Vector2 vec)
    {
        accessory.setKaradaTrans(vec);
    }
    public void SetKaradaSpritePositionGlobal(Vector2 vec)
    {
        accessory.setKaradaTransGlobal(vec);
    }
    public Vector2 GetKaradaSpritePosition()
    {
        return accessory.getKaradaTrans();
    }

    public void SetAtamaSpriteScale(Vector2 vec)
    {
        accessory.setAtamaScale(vec);
    }

    public void SetSenakaSpriteScale(Vector2 vec)
    {
        accessory.setSenakaScale(vec);
    }

    public void SetKaradaSpriteScale(Vector2 vec)
    {
        accessory.setKaradaScale(vec);
    }

    public void SetAnimeFrame(int frame)
    {
        mogu.SetAnimeFrame(frame);
    }

    public void SetMoguMaterial(int id)
    {
        mogu.setMoguMaterial(id);
    }
    public void SetMoguMaterial(int id, bool isRenderOff)
    {
        mogu.setMoguMaterial(id, isRenderOff);
    }

    public void RemoveCurrentMoguMaterial()
    {
        // Clears the material slot in MoguSprite that is indexed by the current mogu's No.
        int no = userData.GetCurrentMogu().No;
        mogu.RemoveMaterial(no);
    }

    public float GetMoguFrame()
    {
        return mogu.GetAnimFrame();
    }

    public void Destroy()
    {
        mogu.Destroy();
    }
}
