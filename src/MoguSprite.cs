/*
 * Drives the SsSprite of one mogu. It loads an animation from built-in resources and a body
 * material from either resources or an external asset bundle, then applies both once they are
 * ready. setMoguAnime and setMoguMaterial start loads and set state to Loading. onUpdate polls the
 * loaders, runs setup when everything has arrived and moves to Update, where the renderer is shown
 * again. setMoguMaterial and setup index mats by moguNo, which ApplyMoguData sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LocalExt;
using Coroutine = System.Collections.IEnumerator;

public class MoguSprite : LocalMono
{
    /// <summary>
    /// Indexed by the EnumAnimType value minus 1, so the order must follow the enum: WAIT (1) uses
    /// entry 0 and EAT (2) uses entry 1.
    /// </summary>
    public string[] animName = {
        "ch_gen_01_ssa",
        "ch_eat_01_ssa",
        "ch_gen_02_ssa",
        "ch_gen_03_ssa",
        "ch_gen_04_ssa",
    };

    public enum EnumAnimType : int
    {
        WAIT = 1,
        EAT,
        HAKEN,
        EGG,
        RELEASE,
    }

    private SsSprite m_sprite;
    public SsSprite Sprite
    {
        get { return m_sprite; }
    }

    private bool isExt = false;
    private bool isExtDone = false;
    /// <summary>
    /// Counter of external material requests; each callback compares its captured number with it
    /// and drops results of requests that a newer one has replaced.
    /// </summary>
    private int extLoadSeq = 0;

    private ResourceLoader<Material> matLoader;
    private ResourceLoader<SsAnimation> animLoader;

    private enum State
    {
        None = 0,
        Loading,
        Update,
    }

    private State state = State.None;

    private EnumAnimType anime = EnumAnimType.WAIT;

    private int moguId = -1;
    private int moguNo = -1;

    private Material[] mats;
    private UserData userData;
    private SystemScene systemScene;


    protected override void onAwake()
    {
        base.onAwake();

        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
        userData = AppHelper.GetUserData();
        mats = new Material[userData.moguNumMax];
        for (int i = 0; i < userData.moguNumMax; i++) {
            mats[i] = null;
        }
        matLoader = new ResourceLoader<Material>();
        animLoader = new ResourceLoader<SsAnimation>();
        m_sprite = this.GetComponentFromChildren<SsSprite>("Mogu");
    }

    protected override void onStart()
    {
        base.onStart();
    }

    protected override void onUpdate()
    {
        switch (state) {
            case State.Loading:
                // Waits for the animation and for whichever material source was chosen last.
                // animLoader.IsDone starts false, so setup only runs after at least one
                // setMoguAnime load has finished.
                if (!animLoader.IsDone) break;
                if (!isExt && !matLoader.IsDone) break;
                if (isExt && !isExtDone) break;

                setup();
                state = State.Update;

                break;
            case State.Update:
                // Shows the sprite again after setMoguMaterial hid it with isRenderOff, so it
                // reappears only once the new assets have been applied.
                if (!m_sprite.renderer.enabled) {
                    m_sprite.renderer.enabled = true;
                }

                base.onUpdate();

                break;
            default:
                break;
        }
    }
    public bool isLoaded()
    {
        // True in None as well as in Update; only Loading counts as not loaded.
        return !(state == State.Loading);
    }

    private void setup()
    {
        m_sprite.ReplaceAnimation(animLoader.Resource);
        m_sprite.GetPart(1).ChangeMaterial(mats[moguNo]);
        m_sprite.GetPart(2).ChangeMaterial(mats[moguNo]);
    }

    public bool setMoguMaterial(int id)
    {
        return setMoguMaterial(id, false);
    }
    public bool setMoguMaterial(int id, bool isRenderOff)
    {
        ShinkaDataList sdl = systemScene.ShinkaDataListProp;
        string allId = sdl.getData(id).Id;

        return setMoguMaterial(allId, isRenderOff);
    }
    public bool setMoguMaterial(string id, bool isRenderOff)
    {
        if (isRenderOff) {
            m_sprite.renderer.enabled = false;
        }

        ShinkaDataList sdl = systemScene.ShinkaDataListProp;
        if (sdl.getData(id) == null) { return false; }

        // The material name joins the animation kind, the id and the health flag: with anime EAT,
        // id "12" and KenkouFlag false, the path ends in "Materials/eat_12_b".
        string kenkouColorSignature = "g";
        if (!userData.GetMogu(moguNo).KenkouFlag) {
            kenkouColorSignature = "b";
        }
        string animeColorSignature = "gen";
        if (this.anime == EnumAnimType.EAT) {
            animeColorSignature = "eat";
        }

        string path = string.Format(
          "common/SpriteStudio/Chara/Anime/Materials/" +
          animeColorSignature + "_" + id + "_" + kenkouColorSignature
      );
        string extFilePath = path + ".png_mat.unity3d";
        Debug.Log("extFilePath = " + extFilePath);

        if (ExternalDataLoader.GetIsUseExtData(extFilePath)) {

            isExtDone = false;
            isExt = true;
            int seq = ++extLoadSeq;


            SystemScene.ExtAssetBundleMaster.LoadAssetBundle(

                SystemScene.ForCoroutineObj,
                extFilePath,

                (Material arg) =>
                {
                    if (seq != extLoadSeq) { return; }
                    // moguNo is read when the bundle arrives, not when the request was made.
                    mats[moguNo] = arg;
                    isExtDone = true;
                },

                string.Empty
            );

        } else {
            isExt = false;
            // This overload loads from built-in Resources synchronously, so the callback has
            // already run and matLoader.IsDone is set before StartLoading returns.
            matLoader.StartLoading(this, path, (Material arg) =>
            {
                mats[moguNo] = arg;
            });
        }

        state = State.Loading;

        return true;
    }

    /// <summary>
    /// Plays animation id once. When it ends, a handler queued with addLateUpdateAction reloads the
    /// material, switches back to WAIT and reapplies the current mogu without hiding it. It then
    /// resets PlayCount to 0, plays, clears itself so it fires only once, and calls a.
    /// </summary>
    public bool setMoguAnimeOnce(EnumAnimType id, System.Action a)
    {
        //最後にMOGUのアニメを待機に戻し、マテリアルを再設定する
        m_sprite.AnimationFinished = delegate(SsSprite sprite)
        {
            addLateUpdateAction(delegate()
            {
                var m = userData.GetCurrentMogu();
                setMoguMaterial(moguId);
                setMoguAnime(EnumAnimType.WAIT);
                ApplyMoguData(m, false);
                sprite.PlayCount=0;
                m_sprite.Play();
                m_sprite.AnimationFinished = null;

                a();
            });
        };
        m_sprite.PlayOnce();

        return this.setMoguAnime(id);
    }

    public bool setMoguAnime(EnumAnimType i_id)
    {
        anime = i_id;
        int id = (int)this.anime - 1;

        var path = string.Format(
           "common/SpriteStudio/Chara/Anime/assets/" + animName[id]
       );

        // Rewinds to the start frame before setup swaps in the new animation.
        m_sprite.AnimFrame = m_sprite.StartFrame;
        animLoader.StartLoading(this, path);

        state = State.Loading;

        return true;
    }

    public void setPosition(Vector2 i_vec)
    {
        var p = m_sprite.transform.localPosition;
        p.x = i_vec.x;
        p.y = i_vec.y;
        m_sprite.transform.localPosition = p;
    }

    public Vector3 getCurrentPosition()
    {

        var pos = new Vector3(0, 0, 0);
        // Returns the origin when the sprite has no parts yet or no "body" part.
        if (m_sprite.Parts == null) { return pos; }

        var bodyPart = m_sprite.GetPart("body");
        if (bodyPart == null) { return pos; }
        pos = bodyPart.Pos;

        return pos;
    }

    public Vector3 getCurrentScale()
    {
        return m_sprite.GetPart("body").Scale;
    }

    public void ApplyMoguData(Mogu m)
    {
        ApplyMoguData(m, true);
    }

    public void ApplyMoguData(Mogu m, bool isRengerOff)
    {
        moguId = m.getIntId();
        moguNo = m.No;
        // The one-argument overload passes true, which hides the sprite until the new material has
        // been applied.
        setMoguMaterial(moguId, isRengerOff);
    }

    public void Stop()
    {
        m_sprite.Pause();
    }

    public void SetAnimeFrame(int frame)
    {
        m_sprite.AnimFrame = frame;
    }

    public void RemoveMaterial(int no)
    {
        mats[no] = null;
    }

    public float GetAnimFrame()
    {
        return m_sprite.AnimFrame;
    }

    public void Destroy()
    {
    }
}
