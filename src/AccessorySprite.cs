/*
 * Draws the three accessory slots on top of the MoguSprite found under MoguParent. Each slot has a
 * Temae and an Oku SimplePolygon, which share visibility, scale, alpha and texture, plus a third
 * polygon named after the slot that set*Trans moves. ApplyMoguData copies a Mogu's Accessory
 * values into these polygons, and SetAtama and its peers start a ResourceLoader for the chosen id,
 * which switches state to Loading. onUpdate waits for every started loader, copies the loaded
 * textures into per-mogu arrays indexed by moguNo, and then, in Update state, makes this transform
 * follow the MoguSprite position plus m_basePosition, and its scale.
 */
using UnityEngine;
using LocalExt;

public class AccessorySprite : LocalMono
{
    const int MOGU_SPRITE_WIDTH = 160;

    /// <summary>
    /// Each slot is a Temae and Oku pair; every visibility, scale, alpha and texture change below
    /// is applied to both members of a pair together.
    /// </summary>
    private SimplePolygon m_atamaTemae = null;
    private SimplePolygon m_atamaOku = null;
    private SimplePolygon m_senakaTemae = null;
    private SimplePolygon m_senakaOku = null;
    private SimplePolygon m_karadaTemae = null;
    private SimplePolygon m_karadaOku = null;

    /// <summary>
    /// Found by child name in onAwake; set*Trans and get*Trans read and write these, not the Temae
    /// and Oku pairs.
    /// </summary>
    private SimplePolygon atama;
    private SimplePolygon karada;
    private SimplePolygon senaka;

    private ResourceLoader<Texture> atamaLoader = null;
    private ResourceLoader<Texture> senakaLoader = null;
    private ResourceLoader<Texture> karadaLoader = null;
    /// <summary>
    /// Per-mogu texture slots, sized to userData.moguNumMax in onAwake and written by setupAtama
    /// and its peers at index moguNo.
    /// </summary>
    private Texture[] atamaTex;
    private Texture[] karadaTex;
    private Texture[] senakaTex;

    /// <summary>
    /// Stays -1 until ApplyMoguData; the setup methods index the texture arrays with it, so it must
    /// be in 0..moguNumMax-1 by the time a started load is processed in onUpdate.
    /// </summary>
    int moguNo = -1;
    /// <summary>
    /// A Loading flag is set when a slot's loader starts and is never cleared; a Loaded flag is
    /// cleared at start and set once the slot's setup has run. All Loaded flags start false, so the
    /// first pass through State.Loading runs all three setups, even for a slot whose loader was
    /// never started.
    /// </summary>
    bool atamaLoadedFlg = false;
    bool senakaLoadedFlg = false;
    bool karadaLoadedFlg = false;
    bool atamaLoadingFlg = false;
    bool senakaLoadingFlg = false;
    bool karadaLoadingFlg = false;

    private MoguSprite m_moguSprite;
    Vector2 m_basePosition;

    /// <summary>
    /// Resource paths indexed by accessory id, 12 entries per array; SetAtamaTexture and its peers
    /// check the id against the Define maximum, not against the array length, so that maximum must
    /// not exceed 12.
    /// </summary>
    string[] dbgAtamaName = new string[]
    {	"common/Images/accessory/tsuno",
        "common/Chara/Thumb/ch03/thm_ch03_001_b",
        "common/Chara/Thumb/ch03/thm_ch03_002_b",
        "common/Chara/Thumb/ch03/thm_ch03_003_b",
        "common/Chara/Thumb/ch03/thm_ch03_004_b",
        "common/Chara/Thumb/ch03/thm_ch03_005_b",
        "common/Chara/Thumb/ch03/thm_ch03_006_b",
        "common/Chara/Thumb/ch03/thm_ch03_007_b",
        "common/Chara/Thumb/ch03/thm_ch03_008_b",
        "common/Chara/Thumb/ch03/thm_ch03_009_b",
        "common/Chara/Thumb/ch03/thm_ch03_010_b",
        "common/Chara/Thumb/ch03/thm_ch03_011_b",
    };
    string[] dbgSenakaName = new string[]
    {	"common/Images/accessory/tsubasa",
        "common/Chara/Thumb/ch01/thm_ch01_001_b",
        "common/Chara/Thumb/ch01/thm_ch01_002_b",
        "common/Chara/Thumb/ch01/thm_ch01_003_b",
        "common/Chara/Thumb/ch01/thm_ch01_004_b",
        "common/Chara/Thumb/ch01/thm_ch01_005_b",
        "common/Chara/Thumb/ch01/thm_ch01_006_b",
        "common/Chara/Thumb/ch01/thm_ch01_007_b",
        "common/Chara/Thumb/ch01/thm_ch01_008_b",
        "common/Chara/Thumb/ch01/thm_ch01_009_b",
        "common/Chara/Thumb/ch01/thm_ch01_010_b",
        "common/Chara/Thumb/ch01/thm_ch01_011_b",
    };
    string[] dbgKaradaName = new string[]
    {	"common/Images/accessory/fukuro",
        "common/Chara/Thumb/ch02/thm_ch02_001_b",
        "common/Chara/Thumb/ch02/thm_ch02_002_b",
        "common/Chara/Thumb/ch02/thm_ch02_003_b",
        "common/Chara/Thumb/ch02/thm_ch02_004_b",
        "common/Chara/Thumb/ch02/thm_ch02_005_b",
        "common/Chara/Thumb/ch02/thm_ch02_006_b",
        "common/Chara/Thumb/ch02/thm_ch02_007_b",
        "common/Chara/Thumb/ch02/thm_ch02_008_b",
        "common/Chara/Thumb/ch02/thm_ch02_009_b",
        "common/Chara/Thumb/ch02/thm_ch02_010_b",
        "common/Chara/Thumb/ch02/thm_ch02_011_b",
    };

    /// <summary>
    /// None is the default before any load, Loading waits for loaders, and Update tracks the
    /// MoguSprite every frame.
    /// </summary>
    private enum State
    {
        None,
        Loading,
        Update,
    }

    private State state;

    public SimplePolygon Atama
    {
        get
        {
            return atama;
        }

    }
    public SimplePolygon Karada
    {
        get
        {
            return karada;
        }

    }
    public SimplePolygon Senaka
    {
        get
        {
            return senaka;
        }

    }

    /// <summary>
    /// GameObject.Find returns null when no object named MoguParent exists, and the chained
    /// GetComponent call would then throw, so the scene needs that object before this component
    /// wakes.
    /// </summary>
    protected override void onAwake()
    {
        base.onAwake();

        atamaLoader = new ResourceLoader<Texture>();
        senakaLoader = new ResourceLoader<Texture>();
        karadaLoader = new ResourceLoader<Texture>();

        m_atamaTemae = this.GetComponentFromChildren<SimplePolygon>("AtamaTemae");
        m_senakaTemae = this.GetComponentFromChildren<SimplePolygon>("SenakaTemae");
        m_karadaTemae = this.GetComponentFromChildren<SimplePolygon>("KaradaTemae");
        m_atamaOku = this.GetComponentFromChildren<SimplePolygon>("AtamaOku");
        m_senakaOku = this.GetComponentFromChildren<SimplePolygon>("SenakaOku");
        m_karadaOku = this.GetComponentFromChildren<SimplePolygon>("KaradaOku");

        atama = this.GetComponentFromChildren<SimplePolygon>("Atama");
        karada = this.GetComponentFromChildren<SimplePolygon>("Karada");
        senaka = this.GetComponentFromChildren<SimplePolygon>("Senaka");

        // The reference is kept for onUpdate, which reads the Mogu's current position and scale
        // from it.
        m_moguSprite = GameObject.Find("MoguParent").GetComponent<MoguSprite>();

        // The texture arrays get one entry per possible mogu, so moguNo has to stay below
        // moguNumMax.
        UserData userData = AppHelper.GetUserData();
        atamaTex = new Texture[userData.moguNumMax];
        karadaTex = new Texture[userData.moguNumMax];
        senakaTex = new Texture[userData.moguNumMax];
        for(int i = 0; i < userData.moguNumMax; i++){
            atamaTex[i] = null;
            karadaTex[i] = null;
            senakaTex[i] = null;
        }

        m_basePosition = new Vector2(0f, 0f);
    }

    protected override void onStart()
    {
        base.onStart();

        // All three pairs are shown at start, before any texture load has been requested.
        setVisible(true);
    }

    protected override void onUpdate()
    {
        base.onUpdate();

        switch (state)
        {
            case State.Loading:
                // Only loaders that were started hold the state in Loading; a slot never loaded
                // does not block the others.
                if (atamaLoadingFlg && !atamaLoader.IsDone)
                    break;
                if (senakaLoadingFlg && !senakaLoader.IsDone)
                    break;
                if (karadaLoadingFlg && !karadaLoader.IsDone)
                    break;
                // Setup runs once per finished load because the Loaded flag is cleared again only
                // by a new start.
                if (!atamaLoadedFlg)
                {
                    setupAtama();
                    atamaLoadedFlg = true;
                }
                if (!senakaLoadedFlg)
                {
                    setupSenaka();
                    senakaLoadedFlg = true;
                }
                if (!karadaLoadedFlg)
                {
                    setupKarada();
                    karadaLoadedFlg = true;
                }
                // The move to Update happens after all three checks, so a load started on another
                // slot during this frame is still picked up on a later frame.
                state = State.Update;
                break;
            case State.Update:
                // Mogu座標が更新されていないと前の位置が更新されてしまう
                if (m_moguSprite.Sprite.Parts == null) break;
                // The Mogu's position is offset by m_basePosition in x and y only; for example a
                // Mogu at (10,20) with a base of (5,-3) puts this object at (15,17), with z copied
                // from the Mogu.
                Vector3 moguPosition = m_moguSprite.getCurrentPosition();
                moguPosition.x += m_basePosition.x;
                moguPosition.y += m_basePosition.y;
                this.transform.localPosition = moguPosition;
                this.transform.localScale = m_moguSprite.getCurrentScale();
                break;
        }

    }

    /// <summary>
    /// Returns true in both None and Update, so a component that never started a load also reports
    /// as loaded.
    /// </summary>
    public bool isLoaded()
    {
        return state != State.Loading;
    }

    /// <summary>
    /// Stops at the first slot that fails; for example, if the Karada pair is missing, Atama has
    /// already been changed to b and Senaka is left as it was.
    /// </summary>
    public bool setVisible(bool b)
    {
        if (!SetAtamaVisible(b))
            return false;
        if (!SetKaradaVisible(b))
            return false;
        if (!SetSenakaVisible(b))
            return false;
        return true;
    }

    /// <summary>
    /// Returns false without changing either polygon if either one is missing.
    /// </summary>
    public bool SetAtamaVisible(bool b)
    {
        if (m_atamaTemae == null)
            return false;
        if (m_atamaOku == null)
            return false;
        m_atamaTemae.visible = b;
        m_atamaOku.visible = b;
        return true;
    }

    public bool SetKaradaVisible(bool b)
    {
        if (m_karadaTemae == null)
            return false;
        if (m_karadaOku == null)
            return false;
        m_karadaTemae.visible = b;
        m_karadaOku.visible = b;
        return true;
    }

    public bool SetSenakaVisible(bool b)
    {
        if (m_senakaTemae == null)
            return false;
        if (m_senakaOku == null)
            return false;
        m_senakaTemae.visible = b;
        m_senakaOku.visible = b;
        return true;
    }

    /// <summary>
    /// moguNo is set first because the loads started by SetAtama and its peers at the end are later
    /// stored at that index; positions and scales are applied straight away, while textures change
    /// only after loading.
    /// </summary>
    public void ApplyMoguData(Mogu i_mogu)
    {
        moguNo = i_mogu.No;

        setAtamaTrans(i_mogu.Accessory.AtamaPos);
        setSenakaTrans(i_mogu.Accessory.SenakaPos);
        setKaradaTrans(i_mogu.Accessory.KaradaPos);

        setAtamaScale(i_mogu.Accessory.AtamaScale);
        setSenakaScale(i_mogu.Accessory.SenakaScale);
        setKaradaScale(i_mogu.Accessory.KaradaScale);

        SetAtama(i_mogu.Accessory.AtamaId);
        SetSenaka(i_mogu.Accessory.SenakaId);
        SetKarada(i_mogu.Accessory.KaradaId);
    }

    /// <summary>
    /// The current z is kept so that only x and y move; the Temae and Oku pair is not touched
    /// directly.
    /// </summary>
    public void setAtamaTrans(UnityEngine.Vector2 vec)
    {
        Vector3 vec3;
        vec3.x = vec.x;
        vec3.y = vec.y;
        vec3.z = atama.transform.localPosition.z;

        atama.transform.localPosition = vec3;
    }

    /// <summary>
    /// Writes the world position, but z is taken from the local position.
    /// </summary>
    public void SetAtamaTransGlobal(UnityEngine.Vector2 vec)
    {
        Vector3 vec3;
        vec3.x = vec.x;
        vec3.y = vec.y;
        vec3.z = atama.transform.localPosition.z;

        atama.transform.position = vec3;
    }

    /// <summary>
    /// The conversion to Vector2 drops z.
    /// </summary>
    public UnityEngine.Vector2 getAtamaTrans()
    {
        return atama.transform.localPosition;
    }

    /// <summary>
    /// Transform.Translate with no Space argument moves both polygons in their own local space.
    /// </summary>
    private void moveAtamaTrans(float x, float y)
    {
        m_atamaTemae.transform.Translate(x, y, 0);
        m_atamaOku.transform.Translate(x, y, 0);
    }
    /// <summary>
    /// Scale z is always 1; only x and y come from the argument.
    /// </summary>
    public void setAtamaScale(UnityEngine.Vector2 vec)
    {
        Vector3 vec3 = new Vector3(1.0f, 1.0f, 1.0f);
        vec3.x = vec.x;
        vec3.y = vec.y;
        m_atamaTemae.transform.localScale = vec3;
        m_atamaOku.transform.localScale = vec3;
    }

    public void setSenakaTrans(UnityEngine.Vector2 vec)
    {
        Vector3 vec3;
        vec3.x = vec.x;
        vec3.y = vec.y;
        vec3.z = senaka.transform.localPosition.z;

        senaka.transform.localPosition = vec3;
    }

    public void setSenakaTransGlobal(UnityEngine.Vector2 vec)
    {
        Vector3 vec3;
        vec3.x = vec.x;
        vec3.y = vec.y;
        vec3.z = senaka.transform.localPosition.z;

        senaka.transform.position = vec3;
    }
    public UnityEngine.Vector2 getSenakaTrans()
    {
        return senaka.transform.localPosition;
    }

    public void setSenakaScale(UnityEngine.Vector2 vec)
    {
        Vector3 vec3 = new Vector3(1.0f, 1.0f, 1.0f);
        vec3.x = vec.x;
        vec3.y = vec.y;
        m_senakaTemae.transform.localScale = vec3;
        m_senakaOku.transform.localScale = vec3;
    }

    public void setKaradaTrans(UnityEngine.Vector2 vec)
    {
        Vector3 vec3;
        vec3.x = vec.x;
        vec3.y = vec.y;
        vec3.z = karada.transform.localPosition.z;

        karada.transform.localPosition = vec3;
    }
    public void setKaradaTransGlobal(UnityEngine.Vector2 vec)
    {
        Vector3 vec3;
        vec3.x = vec.x;
        vec3.y = vec.y;
        vec3.z = karada.transform.localPosition.z;

        karada.transform.position = vec3;
    }
    public UnityEngine.Vector2 getKaradaTrans()
    {
        return karada.transform.localPosition;
    }

    public void setKaradaScale(UnityEngine.Vector2 vec)
    {
        Vector3 vec3 = new Vector3(1.0f, 1.0f, 1.0f);
        vec3.x = vec.x;
        vec3.y = vec.y;
        m_karadaTemae.transform.localScale = vec3;
        m_karadaOku.transform.localScale = vec3;
    }

    /// <summary>
    /// A negative id hides the pair and returns whether that succeeded; otherwise the pair is shown
    /// at once and keeps its previous texture until onUpdate applies the loaded one.
    /// </summary>
    public bool SetAtama(int id)
    {

        if (id < 0)
        {
            return SetAtamaVisible(false);

        }
        if (!SetAtamaVisible(true))
        {
            return false;
        }

        return SetAtamaTexture(id);
    }

    public bool SetKarada(int id)
    {

        if (id < 0)
        {
            return SetKaradaVisible(false);

        }
        if (!SetKaradaVisible(true))
        {
            return false;
        }

        return SetKaradaTexture(id);
    }

    public bool SetSenaka(int id)
    {

        if (id < 0)
        {
            return SetSenakaVisible(false);

        }
        if (!SetSenakaVisible(true))
        {
            return false;
        }

        return SetSenakaTexture(id);
    }

    /// <summary>
    /// A true result means only that the load was started; isLoaded turns true again after onUpdate
    /// has applied the texture.
    /// </summary>
    public bool SetAtamaTexture(int id)
    {
        if (0 > id || Define.AtamaAccessoryMax <= id)
        {
            return false;
        }
        startLoadingAtama(id);
        return true;
    }
    public bool SetSenakaTexture(int id)
    {
        if (0 > id || Define.SenakaAccessoryMax <= id)
        {
            return false;
        }
        startLoadingSenaka(id);
        return true;
    }

    public bool SetKaradaTexture(int id)
    {
        if (0 > id || Define.KaradaAccessoryMax <= id)
        {
            return false;
        }
        startLoadingKarada(id);
        return true;
    }

    public void setBasePosition(UnityEngine.Vector2 vec){
        m_basePosition = vec;
    }

	/// <summary>
	/// Takes AccessoryScene.EnumAccessoryType, a different enum from Accessory.enumAccessoryType,
	/// and any value other than the three listed leaves every polygon as it was.
	/// </summary>
	public void SetAlpha(AccessoryScene.EnumAccessoryType type, float a)
    {
		switch (type) {
		case AccessoryScene.EnumAccessoryType.Atama:
			m_atamaTemae.SetAlpha(a);
			m_atamaOku.SetAlpha(a);
			m_atamaTemae.DirtyFlag = true;
			m_atamaOku.DirtyFlag = true;
			break;
		case AccessoryScene.EnumAccessoryType.Karada:
			m_karadaTemae.SetAlpha(a);
			m_karadaOku.SetAlpha(a);
			m_karadaTemae.DirtyFlag = true;
			m_karadaOku.DirtyFlag = true;
			break;
		case AccessoryScene.EnumAccessoryType.Senaka:
			m_senakaTemae.SetAlpha(a);
			m_senakaOku.SetAlpha(a);
			m_senakaTemae.DirtyFlag = true;
			m_senakaOku.DirtyFlag = true;
			break;
		}
   }

    /// <summary>
    /// Setting state to Loading makes every slot wait together; a second slot started before the
    /// first finishes joins the same wait.
    /// </summary>
    private void startLoadingAtama(int id)
    {
        atamaLoader.StartLoading(this, dbgAtamaName[id]);
        state = State.Loading;
        atamaLoadedFlg = false;
        atamaLoadingFlg = true;
    }
    private void startLoadingSenaka(int id)
    {
        senakaLoader.StartLoading(this, dbgSenakaName[id]);
        state = State.Loading;
        senakaLoadedFlg = false;
        senakaLoadingFlg = true;
    }
    private void startLoadingKarada(int id)
    {
        karadaLoader.StartLoading(this, dbgKaradaName[id]);
        state = State.Loading;
        karadaLoadedFlg = false;
        karadaLoadingFlg = true;
    }


    /// <summary>
    /// The loaded texture is kept in this mogu's entry and set on both polygons, which are then
    /// marked dirty.
    /// </summary>
    private void setupAtama()
    {
        atamaTex[moguNo] = atamaLoader.Resource;
        m_atamaTemae.ChangeTexture(atamaTex[moguNo]);
        m_atamaOku.ChangeTexture(atamaTex[moguNo]);
        m_atamaTemae.DirtyFlag = true;
        m_atamaOku.DirtyFlag = true;
    }
    private void setupSenaka()
    {
        senakaTex[moguNo] = senakaLoader.Resource;
        m_senakaTemae.ChangeTexture(senakaTex[moguNo]);
        m_senakaOku.ChangeTexture(senakaTex[moguNo]);
        m_senakaTemae.DirtyFlag = true;
        m_senakaOku.DirtyFlag = true;
    }

    private void setupKarada()
    {
        karadaTex[moguNo] = karadaLoader.Resource;
        m_karadaTemae.ChangeTexture(karadaTex[moguNo]);
        m_karadaOku.ChangeTexture(karadaTex[moguNo]);
        m_karadaTemae.DirtyFlag = true;
        m_karadaOku.DirtyFlag = true;
    }

}
