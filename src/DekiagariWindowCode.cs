/*
 * Shows a finished-dish card for one recipe. A dish gets an icon, a name, up to five stars, twelve
 * key-item marks and six parameter readouts; an extra food gets an icon, a name and a description.
 * onAwake finds the children by name, hides the icon and key items, and starts every part fading
 * in. SetInfo then fills the card and, through localize, loads a window material chosen by
 * language and recipe type. The back button is driven by MouseProcessForDialog; releasing it fades
 * everything out, calls OnClose at once, and destroys the window when the button's fade finishes.
 */
using UnityEngine;
using System;
using LocalExt;

/// <summary>
/// カルテ：レシピ画面　
/// </summary>
public class DekiagariWindowCode : LocalMono {
    
    /// <summary>
    /// A new loader is created on each localize call.
    /// </summary>
    ResourceLoader<Material> mesWinMatLoader;
    /// <summary>
    /// Created once in onAwake and reused by setIcon for icons not found in external data.
    /// </summary>
    ResourceLoader<Texture> iconTexLoader;

    SimplePolygon bg;
    SimplePolygon ryouriIcon;
    SimplePolygon[] keyItem;
    SimplePolygon[] hoshi;
    SimplePolygon button;
    TextMesh text;
    TextMesh dekiagariName;
    ShinkaParamDigit3Code spOhukuro;
    ShinkaParamDigit3Code spRich;
    ShinkaParamDigit3Code spHosonaga;
    ShinkaParamDigit3Code spSpicy;
    ShinkaParamDigit3Code spSweet;
    ShinkaParamDigit3Code spStamina;
    TextMesh textMessage;
    
    SystemScene systemScene;
    
    /// <summary>
    /// Invoked at the start of the fade-out, while the window is still alive; it defaults to a
    /// no-op.
    /// </summary>
    public Action OnClose = ()=>{};

    protected override void onAwake()
    {
        base.onAwake();

        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

        iconTexLoader = new ResourceLoader<Texture>();

        text = this.GetComponentFromChildren<TextMesh>("DekiagariMsg");
        dekiagariName = this.GetComponentFromChildren<TextMesh>("DekiagariName");
        bg = this.GetComponentFromChildren<SimplePolygon>("DekiagariBg");
        ryouriIcon = this.GetComponentFromChildren<SimplePolygon>("DekiagariRyouriIcon");
        button = this.GetComponentFromChildren<SimplePolygon>("DekiagariRyoukai");
        spOhukuro = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShinkaParamOhukuro");
        spHosonaga = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShinkaParamSlim");
        spRich = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShinkaParamRich");
        spSpicy = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShinkaParamSpicy");
        spSweet = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShinkaParamSweet");
        spStamina = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShinkaParamStamina");
        textMessage = this.GetComponentFromChildren<TextMesh>("TextMessage");

        // The icon stays hidden until a setIcon load callback shows it.
        ryouriIcon.visible = false;
        ryouriIcon.DirtyFlag = true;

        keyItem = new SimplePolygon[12];
        for (int i = 0; i < 12; i++)
        {
            int cnt = i + 1;
            // The {0:00} format pads to two digits: i = 0 gives "KeyItem01", and i = 11 gives
            // "KeyItem12".
            string si = string.Format("{0:00}", cnt);
            keyItem[i] = this.GetComponentFromChildren<SimplePolygon>("KeyItem" + si);
            keyItem[i].visible = false;
            keyItem[i].DirtyFlag = true;
        }
        
        hoshi = new SimplePolygon[5];
        for (int i = 0; i < 5; i++)
        {
            int cnt = i + 1;
            // The star children are named without padding, "Hoshi1" through "Hoshi5".
            hoshi[i] = this.GetComponentFromChildren<SimplePolygon>("Hoshi" + cnt.ToString());
        }
        
        // This key must match the MouseProcess("DekiagariWindow") call in MouseProcessForDialog,
        // or these handlers never fire.
        button.AddOnMouseDownCallback("DekiagariWindow", (string name, UserInput.KeyState state)=>{
            this.OnBackButtonDown();
            return true;
        });
        
        button.AddOnMouseButtonCallback("DekiagariWindow",(string name, UserInput.KeyState state)=>{
            this.OnBackButtonButton();
            return true;
        });
        
        button.AddOnMouseUpCallback("DekiagariWindow",(string name, UserInput.KeyState state)=>{
            this.OnBackButtonUp();
            return true;
        });
        
        textMessage.StartAlphaFading( this, AnimationNumber.CreateFadingInCount());
        bg.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        button.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        text.StartAlphaFading( this, AnimationNumber.CreateFadingInCount());
        ryouriIcon.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        for (int i = 0; i < 12; i++)
        {
            keyItem[i].StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        }
        for (int i = 0; i < 5; i++)
        {
            hoshi[i].StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        }
    }
    
    /// <summary>
    /// 戻るボタンダウン
    /// </summary>
    public void OnBackButtonDown()
    {
        SystemScene.aamc.PlayButtonClick();
    }

    public void OnBackButtonButton()
    {
        // Row 56 is the pressed look; MouseProcessForDialog puts row 0 back before every dispatch,
        // so it shows only while held events arrive.
        button.TextureSourceTop = 56;
        button.DirtyFlag = true;
    }

    public void OnBackButtonUp()
    {
        textMessage.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());
        text.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        dekiagariName.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        ryouriIcon.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        for (int i = 0; i < 5; i++)
        {
            hoshi[i].StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        }
        for (int i = 0; i < 12; i++)
        {
            keyItem[i].StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        }
        
        // setParamActive toggles all six readouts together, so checking spOhukuro decides for all
        // of them; after an ExFood SetInfo they are inactive and are not faded.
        if (spOhukuro.gameObject.active)
        {
            spOhukuro.FadeOut();
            spHosonaga.FadeOut();
            spStamina.FadeOut();
            spSweet.FadeOut();
            spSpicy.FadeOut();
            spRich.FadeOut();
        }
        
        bg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        // Destruction is tied to the end of the button's fade, not to the other parts' fades.
        button.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () =>
        {
            this.DestroyThisOnLastUpdate();
        });
        
        // Runs right away, before any fade-out has finished.
        OnClose();
    }

    protected override void onStart()
    {
        base.onStart();
    }

    public void SetDialogMessage(string m)
    {
        text.text = m;
    }

    public void MouseProcessForDialog()
    {
        // Resetting before dispatch means the pressed row survives only if OnBackButtonButton
        // fires again in this call.
        button.TextureSourceTop = 0;
        button.DirtyFlag = true;
        MouseProcess("DekiagariWindow");
    }

    void setVisible(bool b)
    {
        // If either part is missing, the method returns without changing anything.
        if (bg == null)
        {
            return;
        }

        if (button == null)
        {
            return;
        }

        bg.visible = b;
        button.visible = b;
    }

    void localize(RecipeData rd)
    {
        mesWinMatLoader = new ResourceLoader<Material>();
        string loadPath = string.Empty;

        // The background and button stay hidden from here until the material load callback calls
        // setVisible(true).
        setVisible(false);

        // Four materials are possible, chosen by language and by whether the recipe is a dish; for
        // example, English with an extra food loads mes_win_04en.
        if(LanguageChecker.IsJapanese)
        {
            if (RecipeDataList.GetRecipeType(rd.Id) == RecipeDataList.RecipeType.Ryouri)
            {
                loadPath = "ja/Images/mes_win/Materials/mes_win_03ja";
            }
            else
            {
                loadPath = "ja/Images/mes_win/Materials/mes_win_04ja";
            }
        }
        else
        {
            if (RecipeDataList.GetRecipeType(rd.Id) == RecipeDataList.RecipeType.Ryouri)
            {
                loadPath = "en/Images/mes_win/Materials/mes_win_03en";
            }
            else
            {
                loadPath = "en/Images/mes_win/Materials/mes_win_04en";
            }
        }

        mesWinMatLoader.StartLoading(this, loadPath, (arg)=>{
            Material mi = mesWinMatLoader.Resource;

            bg.SetMaterial(mi);
            button.SetMaterial(mi);

            setVisible(true);
        });
    }

    public void SetInfo(RecipeData rd)
    {
        if (RecipeDataList.GetRecipeType(rd.Id) == RecipeDataList.RecipeType.Ryouri)
        {
            RyouriDataList rs = systemScene.RecipeRyouriDataListProp;
            
            // Keeps the last four digits as the index into the dish data; for example, DekiagariNo
            // 10023 gives index 23.
            int recipe_no = rd.DekiagariNo % 10000;
            RyouriData rs1 = rs.Data[recipe_no];
            setIcon(rd.Id, RecipeDataList.RecipeType.Ryouri);
            // Manzoku sets the star count; a value outside 0 to 5 leaves the stars as they were
            // (see setHoshiNum).
            setHoshiNum(rs1.Manzoku);
            setMenuName(rd.Name);
            for (int i = 0; i < 12; i++)
            {
                setKeyItemVisible(i, rs1.keyItem[i]);
            }
            spOhukuro.ThisValue = rs1.Ohukuro;
            spHosonaga.ThisValue = rs1.Hosonaga;
            spStamina.ThisValue = rs1.Stamina;
            spSweet.ThisValue = rs1.Sweet;
            spSpicy.ThisValue = rs1.Spicy;
            spRich.ThisValue = rs1.Rich;
            // The readouts are reactivated here because an earlier ExFood SetInfo may have turned
            // them off.
            setParamActive(true);
            textMessage.text = string.Empty;
        }
        else if (RecipeDataList.GetRecipeType(rd.Id) == RecipeDataList.RecipeType.ExFood)
        {
            setIcon(rd.Id, RecipeDataList.RecipeType.ExFood);
            setHoshiNum(0);
            setMenuName(rd.Name);
            for (int i = 0; i < 12; i++)
            {
                setKeyItemVisible(i, false);
            }
            setParamActive(false);

            ExFoodData efd = systemScene.RecipeExFoodDataListProp.getData(rd.Id);
            textMessage.text = efd.Text.Kaigyou(17, 30);
        }
        
        // Runs for every recipe type; for a type that neither branch handles, only the window
        // material changes.
        localize(rd);
    }
    
    void setParamActive(bool b)
    {
        // SetActiveRecursively switches each readout object together with all its children.
        spOhukuro.gameObject.SetActiveRecursively(b);
        spHosonaga.gameObject.SetActiveRecursively(b);
        spStamina.gameObject.SetActiveRecursively(b);
        spSweet.gameObject.SetActiveRecursively(b);
        spSpicy.gameObject.SetActiveRecursively(b);
        spRich.gameObject.SetActiveRecursively(b);
    }

    void setIcon(string id, RecipeDataList.RecipeType type)
    {
        string loadPath = string.Empty;

        if (type == RecipeDataList.RecipeType.ExFood)
        {
            loadPath = "common/Food/small/small_" + id;
            // Small icons are offset by a quarter of their texture size, and the y value is raised
            // by 133. For example, width 200 and height 160 give (50, -40), then y becomes 93.
            // Large icons keep their existing position and scale.
            var position = new Vector2(ryouriIcon.TextureSourceWidth / 4f, -ryouriIcon.TextureSourceHeight / 4f);
            ryouriIcon.SetLocalPosition(position.x, position.y + 133);
            Vector3 scale = new Vector3(1f, 1f, 1f);
            ryouriIcon.gameObject.transform.localScale = scale;
        }
        else
        {
            loadPath = "common/Food/large/large_" + id;
        }

        // The suffixed path is used to check for and load external data; the fallback loader gets
        // loadPath without the suffix.
        var path = loadPath + ".png.unity3d";
        Debug.Log("path = " + loadPath);
        
        if (ExternalDataLoader.GetIsUseExtData(path))
        {
            SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(SystemScene.ForCoroutineObj, path, (o) =>
            {
                // Unity's == reports a destroyed component as null, so this check skips the update
                // if the icon was destroyed before the load finished.
                if (this.ryouriIcon!=null)
                {
                    this.ryouriIcon.ChangeTexture(o);
                    this.ryouriIcon.visible = true;
                    this.ryouriIcon.DirtyFlag = true;
                }
            });
        }
        else
        { 
            iconTexLoader.StartLoading(this, loadPath, (arg) =>
            {
                if (this.ryouriIcon!=null)
                {
                    this.ryouriIcon.ChangeTexture(arg);
                    this.ryouriIcon.visible = true;
                    this.ryouriIcon.DirtyFlag = true;
                }
            });
        }
    }
    
    void setMenuName(string s)
    {
        dekiagariName.text = s;
    }
    
    void setKeyItemVisible(int no, bool b)
    {
        // An index outside 0 to 11 is ignored, as are a missing array or a missing element.
        if (no < 0 || no >= 12)
        {
            return;
        }

        if (keyItem == null)
        {
            return;
        }

        if (keyItem[no] == null)
        {
            return;
        }

        keyItem[no].visible = b;
        keyItem[no].DirtyFlag = true;
    }

    void setHoshiNum(int n)
    {
        // Example: n = 3 shows hoshi[0] to hoshi[2] and hides the other two; n = 0 hides all five;
        // n = 6 returns and leaves the stars unchanged.
        if (n < 0 || n > 5)
        {
            return;
        }

        if (hoshi == null)
        {
            return;
        }

        for (int i = 0; i < 5; i++)
        {
            if (i <= n - 1)
            {
                hoshi[i].visible = true;
            }
            else
            {
                hoshi[i].visible = false;
            }
            hoshi[i].DirtyFlag = true;
        }
    }
}
