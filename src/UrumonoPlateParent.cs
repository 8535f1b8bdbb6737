/*
 * Builds a scrolling list of the user's owned items, split into Normal, Zokusei, Drink and ExFood
 * entries. onAwake sets the ScrollList layout, and onStart fills the four lists from user data and
 * the data tables. onStart then selects the first non-empty category, starts loading the plate
 * prefab, and loads the two icon materials from an external bundle when one exists, or from
 * resources otherwise. onUpdate stays in Loading until the prefab loaders, the list's background
 * material and both icon materials are ready, then calls setup and switches to Update. After that
 * the ScrollList base scrolls and calls adjustCell to place the recycled plates and fill them from
 * the active category at the scroll offset.
 */
using UnityEngine;

public class UrumonoPlateParent : ScrollList
{
    /// <summary>
    /// Both icon materials are filled asynchronously by onStart. StuffMat supplies icons for
    /// Normal, Zokusei and Drink entries; OyatuMat supplies icons for ExFood entries.
    /// </summary>
    public Material StuffMat = null;
    public Material OyatuMat = null;
    /// <summary>
    /// Holds one texture slot per plate. addTexList claims these slots in order.
    /// </summary>
    TexInfo[] texList;

    UrumonoList urumonoList;

    UrumonoPlateComponent[] plateComponent;

    UserData userData;

    /// <summary>
    /// Each list holds only entries with a non-zero owned count. A plate reads entry (plate index +
    /// scroll start id) from the list of the current category.
    /// </summary>
    System.Collections.Generic.List<CUrumono> normalList;
    System.Collections.Generic.List<CUrumono> zokuseiList;
    System.Collections.Generic.List<CUrumono> drinkList;
    System.Collections.Generic.List<CUrumono> exFoodList;

    public bool IsLoaded { get; set; }

    string[] matName = new string[] {
                "common/Food/Materials/ListMat01",
                "common/Food/Materials/ListMat02",
                "common/Food/Materials/ListMat03",
                "common/Food/Materials/ListMat04",
                "common/Food/Materials/ListMat05",
                "common/Food/Materials/ListMat06",
                "common/Food/Materials/ListMat07",
        };
    ResourceLoader<UnityEngine.GameObject>[] plateLoader;

    SystemScene systemScene;

    DrinkDataList ddl;
    RecipeDrinkDataList rddl;
    ItemDataList idl;
    RecipeExFoodDataList redl;

    /// <summary>
    /// Stays Loading until setup has run, then stays Update. Scrolling through base.onUpdate only
    /// happens in Update.
    /// </summary>
    State state;
    #region properties

    public UrumonoPlateComponent[] PlateComponent
    {
        get { return plateComponent; }
    }
    #endregion
    #region public methods

    /// <summary>
    /// Relies on setup having filled plateComponent. It runs only from onUpdate, right after setup.
    /// </summary>
    public void SetMaterial(Material mat)
    {
        for (int i = 0; i < platesNum; i++)
        {
            plateComponent[i].SetMaterial(mat);
        }
    }
    #endregion

    #region enum

    enum State
    {
        None,
        Loading,
        Update
    }

    #endregion

    #region events overrides

    protected override void onAwake()
    {
        this.IsLoaded = false;

        this.systemScene = GameObject.Find( "SystemScene" ).GetComponent<SystemScene>();
        // The list object is looked up by its clone name, so it must already exist when this awake
        // runs.
        this.urumonoList = GameObject.Find("UrumonoList(Clone)").GetComponent<UrumonoList>();
        this.ddl = this.systemScene.DrinkDataListProp;
        this.rddl = this.systemScene.RecipeDrinkDataListProp;
        this.idl = this.systemScene.ItemDataListProp;
        this.redl = this.systemScene.RecipeExFoodDataListProp;

        this.userData = AppHelper.GetUserData();
        this.normalList = new System.Collections.Generic.List<CUrumono>();
        this.zokuseiList = new System.Collections.Generic.List<CUrumono>();
        this.drinkList = new System.Collections.Generic.List<CUrumono>();
        this.exFoodList = new System.Collections.Generic.List<CUrumono>();

        // Seven plates are recycled to show six rows, leaving one spare plate. The frame height
        // matches the span: 130 − (−48) + 40 = 218.
        platesNumMax = 7;
        platesDispNum = 6;
        plateHeight = 40f;
        plateTopY = 130f;
        plateBottomY = -48f;
        frameWindowHeight = 218f;
        isYoko = false;
        startPos = plateTopY;

        base.onAwake();

        // Clamps the plate count to the item count; for example, 3 items give 3 plates.
        // CreatePlate later reallocates all arrays at the full 7.
        platesNum = platesNumMax;
        if (platesNum > itemNum)
        {
            platesNum = itemNum;
        }
        plates = new GameObject[platesNum];
        plateComponent = new UrumonoPlateComponent[platesNum];
        plateLoader = new ResourceLoader<GameObject>[platesNum];
        for (int i = 0; i < platesNum; i++)
        {
            this.plateLoader[i] = new ResourceLoader<GameObject>();
        }
    }

    protected override void onStart()
    {
        base.onStart();

        this.urumonoList = GameObject.Find("UrumonoList(Clone)").GetComponent<UrumonoList>();

        // The lists must be filled before the category is chosen and before CreatePlate, because
        // both read the list counts.
        this.addUrumono();
        this.urumonoList.SetAllUruGray();
        this.urumonoList.SetCategory(this.GetFirstCategory());

        this.CreatePlate();

        this.startLoading();

        //------ メニュー画面用アイコンファイルの存在時は優先する処理
        string iconPath = "common/Images/food/Materials/stufficon";
        string iconFilePath = iconPath + ".png_mat.unity3d";
        // The external bundle is preferred when present. In both branches the oyatuicon material
        // is requested only after stufficon has arrived, so the two loads run one after the other.
        if (ExternalDataLoader.GetIsUseExtData(iconFilePath))
        {
            SystemScene.ExtAssetBundleMaster.LoadAssetBundle<UnityEngine.Material>(
                SystemScene.ForCoroutineObj,
                iconFilePath,
                (arg_s) =>
                {
                    this.StuffMat = arg_s;
                    string oyatuPath = "common/Images/food/Materials/oyatuicon";
                    string oyatuFilePath = oyatuPath + ".png_mat.unity3d";
                    if (ExternalDataLoader.GetIsUseExtData(oyatuFilePath))
                    {
                        SystemScene.ExtAssetBundleMaster.LoadAssetBundle<UnityEngine.Material>(
                            SystemScene.ForCoroutineObj,
                            oyatuFilePath,
                            (arg_o) =>
                            {
                                this.OyatuMat = arg_o;
                            }
                            , string.Empty
                        );
                    }
                    else
                    {
                        // With no external bundle, oyatuicon is loaded from resources instead.
                        ResourceLoader<UnityEngine.Material> oyatumatloader = new ResourceLoader<UnityEngine.Material>();
                        oyatumatloader.StartLoading(this, oyatuPath,
                            (arg_o) =>
                            {
                                this.OyatuMat = arg_o;
                            }
                        );
                    }
                }
                , string.Empty
            );
        }
        else
        {
            // Resource fallback for stufficon. It chains to oyatuicon exactly as the bundle branch
            // does.
            ResourceLoader<UnityEngine.Material> iconmatloader = new ResourceLoader<UnityEngine.Material>();
            iconmatloader.StartLoading(this,
                iconPath,
                (arg_s) =>
                {
                    this.StuffMat = arg_s;
                    string oyatuPath = "common/Images/food/Materials/oyatuicon";
                    string oyatuFilePath = oyatuPath + ".png_mat.unity3d";
                    if (ExternalDataLoader.GetIsUseExtData(oyatuFilePath))
                    {
                        SystemScene.ExtAssetBundleMaster.LoadAssetBundle<UnityEngine.Material>(
                            SystemScene.ForCoroutineObj,
                            oyatuFilePath,
                            (arg_o) =>
                            {
                                this.OyatuMat = arg_o;
                            }
                            , string.Empty
                        );
                    }
                    else{
                        ResourceLoader<UnityEngine.Material> oyatumatloader = new ResourceLoader<UnityEngine.Material>();
                        oyatumatloader.StartLoading(this, oyatuPath,
                                (arg_o) =>
                                {
                                    this.OyatuMat = arg_o;
                                }
                        );
                    }
                }
            );
        }
    }

    protected override void onUpdate()
    {

        switch (state)
        {
            case State.Loading:
                // This check is polled every frame. Any loader still busy ends the frame without
                // calling setup.
                bool isAllDone = true;
                for (int i = 0; i < platesNum; i++)
                {
                    if (!this.plateLoader[i].IsDone)
                    {
                        isAllDone = false;
                        break;
                    }
                }

                if (!isAllDone)
                {
                    break;
                }

                // The background material comes from UrumonoList. Setup waits for it, just as it
                // waits for both icon materials.
                if (urumonoList.Gamen0303Mat == null)
                {
                    break;
                }

                if (StuffMat == null)
                {
                    break;
                }

                if (OyatuMat == null)
                {
                    break;
                }

                // setup must come first, because SetMaterial walks the plate components that setup
                // creates.
                this.setup();
                SetMaterial(urumonoList.Gamen0303Mat);
                state = State.Update;
                break;
            case State.Update:
                base.onUpdate();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Places each plate at i_startPos and then moves it down i plate heights. For example, with
    /// start 130 and a height of 40, plate 2 sits at 50. Each plate's stripe and content follow the
    /// list entry i + i_startId, not the plate itself.
    /// </summary>
    protected override bool adjustCell(int i_startId, float i_startPos, float move)
    {
        startPos = i_startPos;
        Vector3 v = new Vector3(0.0f, 0.0f, 0.0f);
        for (int i = 0; i < this.platesNum; i++)
        {
            plates[i].transform.parent = this.transform;

            v = plates[i].transform.localPosition;
            v.y = i_startPos;
            plates[i].transform.localPosition = v;
            plates[i].transform.Translate(0f, -i * plateHeight, 0f);

            // A plate gets the light background when its index has the same parity as i_startId.
            // For example, with i_startId 1, plate 0 shows entry 1 on the dark background.
            if (i_startId % 2 == 0)
            {
                if (i % 2 == 0)
                {
                    plateComponent[i].setPlateBg(true);
                }
                else
                {
                    plateComponent[i].setPlateBg(false);
                }
            }
            else
            {
                if (i % 2 == 0)
                {
                    plateComponent[i].setPlateBg(false);
                }
                else
                {
                    plateComponent[i].setPlateBg(true);
                }
            }


            // Only plates below itemNum are filled. Each one reads entry i + i_startId from the
            // list of the active category.
            if (i < itemNum)
            {
                switch (urumonoList.CategoryProp)
                {
                    case UrumonoList.Category.Normal:
                        plateComponent[i].setPlateName(normalList[i + i_startId].name);
                        plateComponent[i].StartLoadingIconMat(normalList[i + i_startId].id, StuffMat);
                        plateComponent[i].setItemNum(normalList[i + i_startId].num);
                        break;

                    case UrumonoList.Category.Zokusei:
                        plateComponent[i].setPlateName(zokuseiList[i + i_startId].name);
                        plateComponent[i].StartLoadingIconMat(zokuseiList[i + i_startId].id, StuffMat);
                        plateComponent[i].setItemNum(zokuseiList[i + i_startId].num);
                        break;

                    case UrumonoList.Category.Drink:
                        plateComponent[i].setPlateName(drinkList[i + i_startId].name);
                        plateComponent[i].StartLoadingIconMat(drinkList[i + i_startId].id, StuffMat);
                        plateComponent[i].setItemNum(drinkList[i + i_startId].num);
                        break;
                    case UrumonoList.Category.ExFood:
                        plateComponent[i].setPlateName(exFoodList[i + i_startId].name);
                        // ExFood icons are cut from OyatuMat; the other categories use StuffMat.
                        plateComponent[i].StartLoadingIconMat(exFoodList[i + i_startId].id, OyatuMat);
                        plateComponent[i].setItemNum(exFoodList[i + i_startId].num);
                        break;
                    default:
                        break;
                }
            }
            
        }

        return true;
    }
    #endregion
    public void FadeOut()
    {
        for (int i = 0; i < platesNum; i++)
        {
            this.plateComponent[i].FadeOut();
        }
        // The scroll bar fades out only when it is displayed. FadeIn below fades it in
        // unconditionally.
        if (isDispScrollBar)
        {
            this.scrollBarMoverComponent.FadeOut();
            this.scrollBarBgComponent.FadeOut();
        }
    }

    public void FadeIn()
    {
        for (int i = 0; i < platesNum; i++)
        {
            this.plateComponent[i].FadeIn();
        }
        this.scrollBarMoverComponent.FadeIn();
        this.scrollBarBgComponent.FadeIn();
    }

    public void SetVisible(bool b)
    {
        for (int i = 0; i < platesNum; i++)
        {
            // Plates past the item count are skipped, so they keep whatever visibility they had.
            if (i >= itemNum)
            {
                break;
            }
            if (plateComponent[i] == null)
            {
                continue;
            }
            plateComponent[i].setVisible(b);
        }

        // Showing reveals the scroll bar only if it is meant to be displayed. Hiding always hides
        // it.
        if (b)
        {
            if (isDispScrollBar)
            {
                this.scrollBarMoverComponent.setVisible(b);
                this.scrollBarBgComponent.setVisible(b);
            }
        }
        else
        {
            this.scrollBarMoverComponent.setVisible(b);
            this.scrollBarBgComponent.setVisible(b);
        }
    }

    /// <summary>
    /// Appends an entry for each slot with a non-zero owned count and a data row. Zokusei items go
    /// first, then drinks followed by recipe drinks (both in drinkList), then normal items, then
    /// ExFood recipes. Nothing is cleared here, so Restart empties the lists before calling it
    /// again.
    /// </summary>
    private void addUrumono()
    {
        string urumonoID_tmp = string.Empty;
        string urumonoName_tmp = string.Empty;

        int drinkData = 0;
        int drinkDataMax;

        drinkData = this.ddl.Data.Count;

        // Takes the smaller of the kind limit and the table size; for example, a limit of 30 and
        // 25 rows give 25. The recipe loop below uses the same bound.
        drinkDataMax = (UserData.drinkKindMax < drinkData) ? UserData.drinkKindMax : drinkData;

        int exFoodData = 0;
        int exFoodDataMax = 0;
        exFoodData = this.redl.Data.Count;
        exFoodDataMax = (UserData.exFoodKindMax < exFoodData) ? UserData.exFoodKindMax : exFoodData;

        //----- 属性アイテム
        for (int i = 0; i < UserData.zokuseiItemKindMax; i++)
        {
            // A count of zero means the item isn't owned, so no entry is made.
            if (this.userData.ZokuseiItem[i] != 0)
            {
                ItemData zokuseiItemData = this.idl.getDataAtt(i);
                // Slots with no data row are skipped. The row is fetched again below for its name.
                if( zokuseiItemData == null ) continue;
                urumonoID_tmp = zokuseiItemData.ItemId;
                urumonoName_tmp = idl.getDataAtt(i).ItemNameJa;

                CUrumono curu = new CUrumono();
                curu.name = urumonoName_tmp;
                curu.id = urumonoID_tmp;
                curu.num = this.userData.ZokuseiItem[i];
                this.zokuseiList.Add(curu);
            }
        }

        //----- 飲み物
        for (int i = 0; i < drinkDataMax; i++)
        {
            if (this.userData.Drink[i] != 0)
            {
                DrinkData drinkData2 = this.ddl.Data[i];
                if( drinkData2 == null ) continue;

                urumonoID_tmp = drinkData2.Id;
                urumonoName_tmp = this.ddl.Data[i].Name;
                CUrumono curu = new CUrumono();
                curu.name = urumonoName_tmp;
                curu.id = urumonoID_tmp;
                curu.num = this.userData.Drink[i];

                this.drinkList.Add(curu);
            }
        }

        // Recipe drinks are appended after plain drinks in the same list, so they scroll as one
        // category.
        for (int i = 0; i < drinkDataMax; i++)
        {
            if (this.userData.DrinkRecipe[i] != 0)
            {
                DrinkData recupeDrinkData = this.rddl.Data[i];
                if( recupeDrinkData == null ) continue;

                urumonoID_tmp = recupeDrinkData.Id;
                urumonoName_tmp = this.rddl.Data[i].Name;
                CUrumono curu = new CUrumono();
                curu.name = urumonoName_tmp;
                curu.id = urumonoID_tmp;
                curu.num = this.userData.DrinkRecipe[i];

                this.drinkList.Add(curu);
            }
        }

        //----- ノーマルアイテム
        for (int i = 0; i < UserData.shokuzaiItemKindMax; i++)
        {
            if (this.userData.ShokuzaiItem[i] != 0)
            {
                ItemData shokuzaiData = this.idl.getDataFood(i);
                if( shokuzaiData == null ) continue;

                urumonoID_tmp = shokuzaiData.ItemId;
                urumonoName_tmp = idl.getDataFood(i).ItemNameJa;

                CUrumono curu = new CUrumono();
                curu.name = urumonoName_tmp;
                curu.id = urumonoID_tmp;
                curu.num = this.userData.ShokuzaiItem[i];
                this.normalList.Add(curu);
            }
        }

        //----- おやつ
        for (int i = 0; i < exFoodDataMax; i++)
        {
            if (this.userData.ExFoodRecipe[i] != 0)
            {
                ExFoodData exFoodData2 = this.redl.Data[i];
                if( exFoodData2 == null ) continue;

                urumonoID_tmp = exFoodData2.Id;

                urumonoName_tmp = this.redl.Data[i].Name;
				CUrumono curu = new CUrumono();
				curu.name = urumonoName_tmp;
				curu.id = urumonoID_tmp;
				curu.num = this.userData.ExFoodRecipe[i];
				exFoodList.Add(curu);
            }
        }

    }

    /// <summary>
    /// Recounts items for the current category, then allocates the full set of texture slots,
    /// plates, components and loaders. It switches to Loading and starts the loaders. IsLoaded
    /// stays false until setup completes.
    /// </summary>
    public void CreatePlate()
    {
        this.itemNum = getItemNum();
        this.platesNum = platesNumMax;
        this.texList = new TexInfo[this.platesNum];
        for (int i = 0; i < this.platesNum; i++)
        {
            this.texList[i] = new TexInfo();
        }
        plates = new GameObject[platesNum];
        this.plateComponent = new UrumonoPlateComponent[platesNum];
        plateLoader = new ResourceLoader<GameObject>[platesNum];
        for (int i = 0; i < platesNum; i++)
        {
            this.plateLoader[i] = new ResourceLoader<GameObject>();
        }
        state = State.Loading;
        this.startLoading();

        this.IsLoaded = false;
    }


    private void startLoading()
    {
        state = State.Loading;
        for (int i = 0; i < platesNum; i++)
        {
            this.plateLoader[i].StartLoading(this, "common/Prefabs/UrumonoPlate");
        }
    }

    /// <summary>
    /// Runs once everything is loaded. It finds the scroll bar objects by name, instantiates one
    /// plate per loader, recounts, activates the plates in use and resets the ScrollList. It then
    /// registers UrumonoList's plate callback, marks the list loaded and hides it.
    /// </summary>
    private void setup()
    {
        this.scrollBar = GameObject.Find("BarMover");
        this.scrollBarBg = GameObject.Find("BarBG");
        scrollBarMoverComponent = scrollBar.GetComponent<ScrollBarMoverComponent>();
        scrollBarBgComponent = scrollBarBg.GetComponent<ScrollBarBgComponent>();

        this.scrollBarMoverComponent.ScrollBarRange = 205f;

        for (int i = 0; i < platesNum; i++)
        {
            // Every loader loaded the same prefab; each plate gets its own instance.
            plates[i] = Instantiate(plateLoader[i].Resource) as GameObject;
            plateComponent[i] = plates[i].GetComponent<UrumonoPlateComponent>();
        }

        this.itemNum = getItemNum();

        this.SetPlateActive();

        this.init();

        this.urumonoList.SetPlateCallBack();

        this.IsLoaded = true;

        // The finished list ends hidden. Callers show it with SetVisible(true).
        this.SetVisible(false);
    }

    /// <summary>
    /// Unloads each plate's prefab asset and destroys its plate. Slots without a loader are
    /// skipped.
    /// </summary>
    public void DestroySafety()
    {
        for (int i = 0; i < platesNum; i++)
        {
            if (this.plateLoader[i] == null)
            {
                continue;
            }
            this.plateLoader[i].UnLoadAsset();
            this.plateComponent[i].DestroySafety();
        }
    }
    /// <summary>
    /// Maps a plate to its list entry through plateNumber + StartId; for example, plate 2 with
    /// StartId 5 reads entry 7. It then looks that entry's id up in ItemDataListProp for every
    /// category. An unlisted category returns null.
    /// </summary>
    public ItemData getItemData(int plateNumber)
    {
        ItemData itemData = null;
        switch (urumonoList.CategoryProp)
        {
            case UrumonoList.Category.Normal:
                itemData = this.systemScene.ItemDataListProp.getData(normalList[plateNumber + StartId].id);
                break;
            case UrumonoList.Category.Zokusei:
                itemData = this.systemScene.ItemDataListProp.getData(zokuseiList[plateNumber + StartId].id);
                break;
            case UrumonoList.Category.Drink:
                itemData = this.systemScene.ItemDataListProp.getData(drinkList[plateNumber + StartId].id);
                break;
            case UrumonoList.Category.ExFood:
                itemData = this.systemScene.ItemDataListProp.getData(exFoodList[plateNumber + StartId].id);
                break;
            default:
                break;
        }

        return itemData;
    }

    /// <summary>
    /// Rebuilds the lists from current user data and recounts, then reactivates plates. Plates and
    /// loaders are kept rather than reloaded.
    /// </summary>
    public void Restart()
    {
        this.normalList.Clear();
        this.zokuseiList.Clear();
        this.drinkList.Clear();
        this.exFoodList.Clear();
        this.addUrumono();

        this.urumonoList.SetAllUruGray();

        base.onAwake();
        this.itemNum = getItemNum();
        this.platesNum = platesNumMax;
        this.SetPlateActive();
    }

    /// <summary>
    /// With 4 items, plates 0 to 3 are activated and shown, and plates 4 to 6 are deactivated.
    /// </summary>
    public void SetPlateActive()
    {
        for (int i = 0; i < platesNum; i++)
        {
            if (i >= this.itemNum)
            {
                this.plateComponent[i].gameObject.SetActiveRecursively(false);
            }
            else
            {
                this.plateComponent[i].gameObject.SetActiveRecursively(true);
                this.plateComponent[i].setVisible(true);
            }
        }
    }

    /// <summary>
    /// Moves every plate back to x = 0 and keeps its vertical position.
    /// </summary>
    public void SetPlatesPositionRestart()
    {
        for (int i = 0; i < platesNum; i++)
        {
            Vector3 pos = this.plateComponent[i].transform.localPosition;
            pos.x = 0f;
            this.plateComponent[i].transform.localPosition = pos;
        }
    }

    /// <summary>
    /// An unlisted category counts as zero items.
    /// </summary>
    private int getItemNum()
    {
        int itemNumTmp = 0;
        switch (urumonoList.CategoryProp)
        {
            case UrumonoList.Category.Normal:
                itemNumTmp = this.normalList.Count;
                break;

            case UrumonoList.Category.Zokusei:
                itemNumTmp = this.zokuseiList.Count;
                break;

            case UrumonoList.Category.Drink:
                itemNumTmp = this.drinkList.Count;
                break;

            case UrumonoList.Category.ExFood:
                itemNumTmp = this.exFoodList.Count;
                break;

            default:
                break;
        }
        return itemNumTmp;
    }

    /// <summary>
    /// Tries Normal, then Zokusei, then Drink, then ExFood, and returns the first non-empty one.
    /// For example, no normal items but 2 Zokusei items gives Zokusei. If all four are empty, it
    /// falls back to Normal.
    /// </summary>
    public UrumonoList.Category GetFirstCategory()
    {
        UrumonoList.Category cate = UrumonoList.Category.Normal;
        int itemNumTmp = 0;

        itemNumTmp = this.normalList.Count;

        if (itemNumTmp == 0)
        {
            itemNumTmp = this.zokuseiList.Count;
            cate = UrumonoList.Category.Zokusei;
        }

        if (itemNumTmp == 0)
        {
            itemNumTmp = this.drinkList.Count;
            cate = UrumonoList.Category.Drink;
        }

        if (itemNumTmp == 0)
        {
            itemNumTmp = this.exFoodList.Count;
            cate = UrumonoList.Category.ExFood;
        }

        if (itemNumTmp == 0)
        {
            cate = UrumonoList.Category.Normal;
        }

        return cate;
    }

    public bool IsNormalItemEmpty()
    {
        return (this.normalList.Count == 0);
    }

    /// <summary>
    /// The count comes from urumonoList's current category through getItemNum, so that category
    /// must already be switched.
    /// </summary>
    public void setCategory(UrumonoList.Category cate)
    {
        itemNum = this.getItemNum();
        platesNum = platesNumMax;

        // Resets the scroll to the top before re-initialising the list and plates.
        this.startId = 0;
        this.topY = 0f;
        this.speed = 0f;
        startPos = plateTopY;

        this.init();
        this.SetPlateActive();
    }

    /// <summary>
    /// Claims the first unused slot, skipping null ones. It returns false when no list exists yet
    /// or every slot is in use.
    /// </summary>
    public bool addTexList(Texture tex, string id)
    {
        if (texList == null)
        {
            return false;
        }
        for (int i = 0; i < platesNum; i++)
        {
            if (texList[i] == null)
            {
                continue;
            }
            if (!texList[i].isUsed)
            {
                texList[i].tex = tex;
                texList[i].id = id;
                texList[i].isUsed = true;
                return true;
            }
        }
        return false;
    }
}
