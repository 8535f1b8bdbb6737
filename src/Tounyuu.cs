/*
 * Runs a modal dialog for one recipe. It shows the recipe's name, icon and up to six ingredient
 * slots, and lets the player close it, discard the pot's contents, or confirm putting ingredients
 * into the pot through UserData. onAwake finds the child objects and works out which screen opened
 * the dialog. onStart loads the localized material, resolves the recipe and starts the icon load.
 * The icon load callback sets ShokuzaiIconLoading, onUpdate then loads the shared ingredient icon
 * material, and only after that does the state reach Update and accept input. Each input state
 * passes a group name to MouseProcess that matches the group used when setCallBack registered that
 * button's handlers. setButton swaps the visible button set, and closing plays a slide or scale
 * animation before the object destroys itself.
 */
using UnityEngine;
using LocalExt;

/// <summary>
/// 投入ダイアログ制御
/// </summary>
public class Tounyuu
    : LocalMono
{
    #region 定義
    /// <summary>
    /// Records which screen opened the dialog. It is set once in onAwake and then chooses three
    /// things: the entry animation, where CurrentRecipeData comes from, and which exit animation
    /// onEndButtonUp plays.
    /// </summary>
    private enum EnumPrevScene
    {
        None,
        Recipe,
        Omise,
        Story,
    }

    /// <summary>
    /// Phase read by onUpdate. None makes onUpdate do nothing, and every animation and load step
    /// assigns None first, so buttons and the back key are ignored until a callback moves the state
    /// on.
    /// </summary>
    public enum State
    {
        None,

        // StartAwakeで実行
        ShokuzaiIconLoading,

        // 通常
        Update,

        // 捨てる確認
        SuteruSelect,

        // 入れちゃう確認
        IrechauSelect
    }

    /// <summary>
    /// Read-only view of the current phase for other components; only this class changes the state.
    /// </summary>
    public State StateProp
    {
        get { return state; }
    }

    /// <summary>
    /// Selects which button set setButton activates. None has no case in setButton and falls
    /// through to default, which changes nothing.
    /// </summary>
    private enum BtnType
    {
        None,
        Default,
        SuteruSelect,
        IrechauSelect,
    }
    #endregion

    #region メンバ変数
    /// <summary>
    /// 食材列挙数
    /// </summary>
    public const int ShokuzaiNum = 6;

    /// <summary>
    /// 現在表示しているレシピのデータ
    /// </summary>
    public RecipeData CurrentRecipeData
    {
        // Assigned by the creator on the recipe-menu path. On the shop and story paths onStart
        // overwrites it with the entry for userData.CurrentRecipe.
        get;
        set;
    }

    /// <summary>
    /// ひとつ前の画面
    /// レシピメニュー、調理中、ストーリー選択
    /// </summary>
    private EnumPrevScene prevScene = EnumPrevScene.None;

    /// <summary>
    /// 投入できるかどうか
    /// </summary>
    private bool isCanTounyuu;

    /// <summary>
    /// 鍋が空かどうか
    /// </summary>
    private bool isNabeEmpty;

    /// <summary>
    /// おみせ
    /// </summary>
    private OmiseScene omiseScene;

    /// <summary>
    /// テクスチャロード用
    /// </summary>
    private ResourceLoader<Texture> texLoader;

    /// <summary>
    /// マテリアルロード用
    /// </summary>
    private ResourceLoader<Material> gamen0306MatLoader;

    /// <summary>
    /// 状態
    /// </summary>
    private State state = State.None;

    /// <summary>
    /// ユーザデータ
    /// </summary>
    private UserData userData;

    /// <summary>
    /// せりふ
    /// </summary>
    private TextMesh serihu;

    /// <summary>
    /// システムシーン
    /// </summary>
    private SystemScene systemScene;

    /// <summary>
    /// おばちゃんセリフリストデータ
    /// </summary>
    private ObachanDataList odl;

    /// <summary>
    /// 背景
    /// </summary>
    private SimplePolygon bg;

    /// <summary>
    /// アイコン
    /// </summary>
    private SimplePolygon icon;

    /// <summary>
    /// やめとく
    /// </summary>
    private SimplePolygon yametoku;

    /// <summary>
    /// 入れちゃう
    /// </summary>
    private SimplePolygon irechau;

    /// <summary>
    /// ゴミ箱
    /// </summary>
    private SimplePolygon gomibako;

    /// <summary>
    /// 捨てる選択肢：やめとく
    /// </summary>
    private SimplePolygon suterunoYametoku;

    /// <summary>
    /// 捨てちゃう
    /// </summary>
    private SimplePolygon sutechau;

    /// <summary>
    /// はい
    /// </summary>
    private SimplePolygon hai;

    /// <summary>
    /// いいえ
    /// </summary>
    private SimplePolygon iie;

    /// <summary>
    /// レシピ名
    /// </summary>
    private TextMesh tounyuuName;

    /// <summary>
    /// 食材
    /// </summary>
    private TounyuuShokuzaiCode[] shokuzaiData;
    #endregion

    /// <summary>
    /// レシピリスト（メニューリスト）
    /// </summary>
    public RecipeList RecipeListProp
    {
        // onStart's Recipe branch and both slide animations dereference this, so it must be
        // assigned before onStart whenever no shop root object exists.
        get;
        set;
    }

    #region コールバック系
    protected override void onAwake()
    {
        // The base call runs before any child lookups in this override.
        base.onAwake();

        // One slot per ingredient, found by child name. "{0:0}" prints the integer without
        // padding, so index 0 looks up "TounyuuShokuzai1" and index 5 looks up "TounyuuShokuzai6".
        shokuzaiData = new TounyuuShokuzaiCode[ShokuzaiNum];
        for (int i = 0; i < ShokuzaiNum; ++i)
        {
            int num = i + 1;
            string path = string.Format("{0:0}", num);
            shokuzaiData[i] = this.GetComponentFromChildren<TounyuuShokuzaiCode>("TounyuuShokuzai" + path);
        }

        texLoader
            = new ResourceLoader<Texture>();

        userData
            = AppHelper.GetUserData();

        bg
            = this.GetComponentFromChildren<SimplePolygon>("TounyuuBg");

        icon
            = this.GetComponentFromChildren<SimplePolygon>("TounyuuIcon");

        yametoku
            = this.GetComponentFromChildren<SimplePolygon>("TounyuuYametoku");

        irechau
            = this.GetComponentFromChildren<SimplePolygon>("TounyuuIrechau");

        gomibako
            = this.GetComponentFromChildren<SimplePolygon>("TounyuuGomibako");

        tounyuuName
            = this.GetComponentFromChildren<TextMesh>("TounyuuRecipeName");

        serihu
            = this.GetComponentFromChildren<TextMesh>("TounyuuSerihu");

        suterunoYametoku
            = this.GetComponentFromChildren<SimplePolygon>("TounyuuSuterunoYametoku");

        sutechau
            = this.GetComponentFromChildren<SimplePolygon>("TounyuuSutechau");

        hai
            = this.GetComponentFromChildren<SimplePolygon>("TounyuuHai");

        iie
            = this.GetComponentFromChildren<SimplePolygon>("TounyuuIie");

        // The shop root existing in the scene decides between the shop paths and the recipe-menu
        // path. On the recipe-menu path omiseScene stays null until onStart takes it from
        // RecipeListProp.
        GameObject omiseSceneRoot = GameObject.Find("OmiseSceneRoot(Clone)");

        // ひとつ前の画面設定
        if (omiseSceneRoot != null)
        {
            // おみせ
            omiseScene = omiseSceneRoot.GetComponent<OmiseScene>();

            if (omiseScene.IsFromStory)
            {
                // ストーリー
                prevScene = EnumPrevScene.Story;
                // The story flag is consumed here, so the next dialog opened from the same shop
                // root is treated as an ordinary shop entry.
                omiseScene.IsFromStory = false;
            }
            else
            {
                prevScene = EnumPrevScene.Omise;
            }
        }
        else
        {
            // レシピメニュー
            prevScene = EnumPrevScene.Recipe;
        }

        // Starts hidden. An entry animation or onStart's story branch shows the window later.
        setVisible(false);
    }

    protected override void onStart()
    {
        // The base call is made first, before this override does its own setup.
        base.onStart();

        // Starts the asynchronous load of the dialog material. Buttons keep whatever material they
        // had until its callback runs.
        localize();

        // Looked up by name each time the dialog starts. Every later data list this dialog uses
        // (recipes, items, speech lines, events) comes from this object.
        systemScene
            = GameObject.Find("SystemScene").GetComponent<SystemScene>();

        // レシピメニューからの場合、アニメーションを再生する
        if (prevScene == EnumPrevScene.Recipe)
        {
            // Slide entry from the recipe menu. Input is still disabled because startSlideInAnim
            // sets the state to None.
            startSlideInAnim();
        }
        else if (prevScene == EnumPrevScene.Omise)
        {
            // Scale-and-move entry from the shop.
            startInAnim();
        }
        else
        {
            // Story entry has no animation. The shop is hidden at once and the dialog is shown
            // with the default buttons. setIcon's callback will still switch the state to
            // ShokuzaiIconLoading once the icon arrives.
            omiseScene.gameObject.SetActiveRecursively(false);
            setVisible(true);
            setButton(BtnType.Default);
            state = State.Update;
        }

        // Handlers are registered once per dialog instance. Which group is active later depends
        // only on the string onUpdate passes to MouseProcess.
        setCallBack();

        // ストーリーからの場合は、
        // ここで初めてデータがセットされるため、
        // リストの変化に合わせて現レシピ構造体を取得する
        if (prevScene == EnumPrevScene.Story)
        {
            // On the story path the selected recipe index in UserData is the only source, so the
            // recipe is looked up by that index here.
            RecipeDataList rdl = systemScene.RecipeDataListProp;
            CurrentRecipeData = rdl.getData(userData.CurrentRecipe);
            rd = CurrentRecipeData;
        }
        // レシピメニューやおみせからは、リスト生成時に渡されている
        else if (prevScene == EnumPrevScene.Recipe)
        {
            // There is no shop root on this path, so the shop scene reference comes from the
            // recipe list. startOutAnim and the discard handler dereference it later.
            omiseScene
                = RecipeListProp.OmiseSceneProp;

            rd = CurrentRecipeData;
        }
        else
        {
            RecipeDataList rdl = systemScene.RecipeDataListProp;
            CurrentRecipeData = rdl.getData(userData.CurrentRecipe);
            rd = CurrentRecipeData;
        }

        // Must be assigned before the first setSerihu call two lines below, because setSerihu
        // reads odl.
        odl = systemScene.ObachanDataListProp;
        setName(CurrentRecipeData.Name);
        // Starts the asynchronous icon load. Its callback is what moves the dialog toward
        // accepting input.
        setIcon(CurrentRecipeData.Id);
        // Sets the default speech line. onSuteruEndButtonUp and onIieButtonUp use the same id when
        // returning to the default phase.
        setSerihu("oba_04_0000");

        // 投入できるか
        isCanTounyuu = userData.IsCanTounyuu(
            CurrentRecipeData,
            systemScene.ItemDataListProp);

        // 投入できない時はボタンを灰色に
        if (!isCanTounyuu)
        {
            // Graying is only visual. The three irechau handlers and hai's release handler also
            // check isCanTounyuu, so a grayed button does nothing.
            irechau.SetGrayOut(true);
        }

        // 鍋が空かどうか
        isNabeEmpty = userData.IsNabeEmpty();

        // 鍋が空の時はゴミ箱を灰色に
        if (isNabeEmpty)
        {
            // An empty pot has nothing to discard. The gomibako handlers read isNabeEmpty and
            // return early while it is true.
            gomibako.SetGrayOut(true);
        }
        else
        {
            gomibako.SetGrayOut(false);
        }

        for (int i = 0; i < ShokuzaiNum; ++i)
        {
            // The slots stay hidden until loadShokuzaiIcon's callback assigns their icon material
            // and makes them visible.
            shokuzaiData[i].setVisible(false);
        }

        // Fills each slot with its current counts. Slots whose recipe entry needs zero items are
        // deactivated.
        setShokuzaiDigit();
    }

    protected override void onUpdate()
    {
        base.onUpdate();

        // 状態ごとに振り分け
        switch (state)
        {
            // 初期状態
            case State.None:
                break;

            // 投入材料の食材アイコンをロード中
            case State.ShokuzaiIconLoading:
                // Runs only on the first frame in this state, because loadShokuzaiIcon sets the
                // state to None straight away and its callback later sets Update.
                loadShokuzaiIcon();
                break;

            // 通常
            case State.Update:
                // These offsets are written every frame before MouseProcess runs. An offset
                // written by a held-button handler (for example 275 on yametoku) therefore lasts
                // only as long as the handler keeps writing it.
                yametoku.TextureSourceLeft = 157;
                irechau.TextureSourceTop = 407;
                gomibako.TextureSourceLeft = 1;

                // In the default phase the back key goes to the same handlers as the yametoku
                // button, so it closes the dialog.
                onBackKeyDown(() => onEndButtonDown());
                onBackKeyButton(() => onEndButtonButton());
                onBackKeyUp(() => onEndButtonUp());

                // The group name matches the one used when setCallBack registered the yametoku,
                // irechau and gomibako handlers.
                MouseProcess("TounyuuDefault");

                yametoku.DirtyFlag = true;
                irechau.DirtyFlag = true;
                gomibako.DirtyFlag = true;
                break;

            // ごみ箱を押したときはごみ箱を押したアイコンに変え
            // 専用の選択肢ボタンを表示する必要がある
            case State.SuteruSelect:
                sutechau.TextureSourceTop = 106;
                suterunoYametoku.TextureSourceTop = 106;

                // While discard is being confirmed, the back key acts like suterunoYametoku and
                // returns to the default phase without discarding.
                onBackKeyDown(() => onSuteruEndButtonDown());
                onBackKeyButton(() => onSuteruEndButtonButton());
                onBackKeyUp(() => onSuteruEndButtonUp());

                MouseProcess("TounyuuSuteruSelect");

                sutechau.DirtyFlag = true;
                suterunoYametoku.DirtyFlag = true;
                break;

            // 入れちゃうを押したときは入れちゃうを押したアイコンに変え
            // 専用の選択肢ボタンを表示する必要がある
            case State.IrechauSelect:
                hai.TextureSourceTop = 106;
                iie.TextureSourceTop = 1;

                // While insertion is being confirmed, the back key acts like iie: it restores the
                // current counts and returns to the default phase.
                onBackKeyDown(() => onIieButtonDown());
                onBackKeyButton(() => onIieButtonButton());
                onBackKeyUp(() => onIieButtonUp());

                MouseProcess("TounyuuSelect");

                hai.DirtyFlag = true;
                iie.DirtyFlag = true;
                break;

            default:
                break;
        }
    }
    #endregion

    /// <summary>
    /// 食材アイコンのロードを行う
    /// テクスチャのロードではなくマテリアルのロードを行っている
    /// </summary>
    private void loadShokuzaiIcon()
    {
        // Setting None keeps onUpdate from starting a second load while this one is pending. Both
        // load callbacks set Update when they finish.
        state = State.None;

        ResourceLoader<Material> loader = new ResourceLoader<Material>();

        loader = new ResourceLoader<Material>();

        // The same base path serves both sources. The external bundle key appends
        // ".png_mat.unity3d" to it, and the local loader uses the path as is.
        string resPath = "common/Images/food/Materials/stufficon";

        string extKey = resPath + ".png_mat.unity3d";

        if (ExternalDataLoader.GetIsUseExtData(extKey))
        {
            SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Material>(
                SystemScene.ForCoroutineObj,
                extKey,
                (res) =>
                {
                    // All six slots receive the same icon material and become visible. Only then
                    // does input start, through the Update state.
                    for (int i = 0; i < ShokuzaiNum; ++i)
                    {
                        shokuzaiData[i].SetIconMaterial(res);
                        shokuzaiData[i].setVisible(true);
                    }

                    state = State.Update;
                },
                string.Empty);
        }
        else
        {
            loader.StartLoading(
                this,
                resPath,
                (res) =>
                {
                    for (int i = 0; i < ShokuzaiNum; ++i)
                    {
                        shokuzaiData[i].SetIconMaterial(res);
                        shokuzaiData[i].setVisible(true);
                    }

                    state = State.Update;
                });
        }
    }

    /// <summary>
    /// 割り込み表示ウィンドウ表示設定
    /// </summary>
    private void setVisible(bool b)
    {
        // Each of the nine polygons is checked first. If any is missing, the method returns
        // without changing visibility on any of them.
        if (bg == null)
        {
            return;
        }

        if (icon == null)
        {
            return;
        }

        if (yametoku == null)
        {
            return;
        }

        if (irechau == null)
        {
            return;
        }

        if (gomibako == null)
        {
            return;
        }

        if (sutechau == null)
        {
            return;
        }

        if (suterunoYametoku == null)
        {
            return;
        }

        if (hai == null)
        {
            return;
        }

        if (iie == null)
        {
            return;
        }

        bg.visible = b;              //背景
        icon.visible = b;            //アイコン
        yametoku.visible = b;        //やめとく
        irechau.visible = b;    // 入れちゃう
        gomibako.visible = b;              //ごみ箱
        sutechau.visible = b;       // 捨てちゃう
        suterunoYametoku.visible = b;   // 捨てるのやめとく
        hai.visible = b;                // はい
        iie.visible = b;                // いいえ

        // As elsewhere in this class, DirtyFlag is set after each visual property write.
        bg.DirtyFlag = true;
        icon.DirtyFlag = true;
        yametoku.DirtyFlag = true;
        irechau.DirtyFlag = true;
        gomibako.DirtyFlag = true;
        sutechau.DirtyFlag = true;
        suterunoYametoku.DirtyFlag = true;
        hai.DirtyFlag = true;
        iie.DirtyFlag = true;
    }

    /// <summary>
    /// スライドするイン
    /// </summary>
    private void startSlideInAnim()
    {
        // Keeps input off during the slide. Input comes back through the icon-load chain, not when
        // the animation ends.
        state = State.None;

        setVisible(true);

        setButton(BtnType.Default);

        int num = AnimationNumber.FadingFrame;

        Vector3 v = GetComponent<Tounyuu>().transform.localPosition;
        // The dialog is placed at x = 320 and -320 is passed to CreateMovingCountX with
        // FadingFrame frames. startSlideOutAnim mirrors this, starting from x = 0 and passing
        // +320.
        v.x = 320;
        GetComponent<Tounyuu>().transform.localPosition = v;

        gameObject.startMoveAnimationX(
            this,
            320,
            AnimationNumber.CreateMovingCountX(gameObject, -320, num),
            () =>
            {
                // The recipe list is deactivated only after the slide finishes, so it stays on
                // screen behind the dialog while it moves in.
                RecipeListProp.gameObject.SetActiveRecursively(false);
            });
    }

    /// <summary>
    /// スライドするアウト
    /// </summary>
    private void startSlideOutAnim()
    {
        // Input stops at once so that no second button press can start another exit.
        state = State.None;

        int num = AnimationNumber.FadingFrame;

        Vector3 v = GetComponent<Tounyuu>().transform.localPosition;
        v.x = 0;
        GetComponent<Tounyuu>().transform.localPosition = v;

        // The recipe list is reactivated and restarted before the dialog slides away, so the two
        // animations run at the same time.
        RecipeListProp.gameObject.SetActiveRecursively(true);
        RecipeListProp.SetPlateActive();
        RecipeListProp.StartSlideInAnim();
        RecipeListProp.Restart();

        gameObject.startMoveAnimationX(
            this,
            320,
            AnimationNumber.CreateMovingCountX(gameObject, 320, num),
            () =>
            {
                // The dialog is destroyed only after the slide has finished.
                Resources.UnloadUnusedAssets();
                DestroySafety();
            });
    }

    /// <summary>
    /// 拡大表示アニメーション
    /// </summary>
    private void startInAnim()
    {
        // The state is set to None so input stays off during the entry animation.
        state = State.None;
        setVisible(true);

        setButton(BtnType.Default);

        // Four frames are used both for the scale (0.1 up to 1) and for the move, which starts at
        // y = 129 with -129 passed to CreateMovingCountY. startOutAnim reverses both values.
        int num = 4;

        gameObject.startScaleAnimation(this,
            new AnimationNumber(0.1f, 1, num));

        Vector3 v = GetComponent<Tounyuu>().transform.localPosition;
        v.y = 129;
        GetComponent<Tounyuu>().transform.localPosition = v;

        gameObject.startMoveAnimationY(
            this,
            129,
            AnimationNumber.CreateMovingCountY(gameObject, -129, num),
            () =>
            {
                // The shop is deactivated only once the dialog has finished growing over it.
                omiseScene.gameObject.SetActiveRecursively(false);
            });
    }

    /// <summary>
    /// 縮小消失アニメーション
    /// </summary>
    private void startOutAnim()
    {
        state = State.None;

        // The shop's own state is set to None before it is reactivated. It restarts through
        // Restart.
        omiseScene.StateProp = OmiseScene.State.None;

        int num = 4;

        gameObject.startScaleAnimation(
            this,
            new AnimationNumber(1, 0.1f, num));

        Vector3 v = GetComponent<Tounyuu>().transform.localPosition;
        v.y = 0;
        GetComponent<Tounyuu>().transform.localPosition = v;

        omiseScene.gameObject.SetActiveRecursively(true);
        omiseScene.Restart();
        // The shop's IsTaishutuOut flag stays true for the whole exit animation and is cleared in
        // the completion callback after this dialog is destroyed.
        omiseScene.IsTaishutuOut = true;

        gameObject.startMoveAnimationY(
            this,
            129,
            AnimationNumber.CreateMovingCountY(gameObject, 129, num),
            () =>
            {
                DestroySafety();
                Resources.UnloadUnusedAssets();
                omiseScene.IsTaishutuOut = false;
            });
    }

    private void onEndButtonDown()
    {
        // Only plays the click sound. The close happens on release, in onEndButtonUp.
        SystemScene.aamc.PlayButtonClick();
    }

    private void onEndButtonButton()
    {
        // Changes the button's texture offset while it is held. onUpdate writes the normal offset
        // back each frame.
        yametoku.TextureSourceLeft = 275;
        yametoku.DirtyFlag = true;
    }

    private void onEndButtonUp()
    {
        // おみせからの場合
        if (prevScene == EnumPrevScene.Omise || prevScene == EnumPrevScene.Story)
        {
            startOutAnim();
        }
        else
        {
            startSlideOutAnim();
        }

        // CurrentRecipe is reset to -1 only when the pot holds nothing. If the pot has contents,
        // the selected recipe is kept.
        if (userData.IsNabeEmpty())
        {
            userData.CurrentRecipe = -1;
        }
    }

    /// <summary>
    /// コールバックの設定を行う
    /// </summary>
    private void setCallBack()
    {
        // やめとくボタン -押した時
        yametoku.AddOnMouseDownCallback(
            "TounyuuDefault",
            (arg1, arg2) =>
            {
                // Every handler registered here returns true, whether it acted or returned early
                // because of a guard.
                onEndButtonDown();
                return true;
            });

        // やめとくボタン - ボタンを押している時
        yametoku.AddOnMouseButtonCallback(
            "TounyuuDefault",
            (arg1, arg2) =>
            {
                onEndButtonButton();
                return true;
            });

        // やめとくボタン - 離した時
        yametoku.AddOnMouseUpCallback(
            "TounyuuDefault",
            (arg1, arg2) =>
            {
                onEndButtonUp();
                return true;
            });

        // 入れちゃうボタン - 押した時
        irechau.AddOnMouseDownCallback(
            "TounyuuDefault",
            (arg1, arg2) =>
            {
                // Checked in each of the three irechau handlers, so a recipe that cannot be
                // inserted produces no sound, no pressed look and no confirm phase.
                if (!isCanTounyuu)
                {
                    return true;
                }

                SystemScene.aamc.PlayButtonClick();
                return true;
            });

        // 入れちゃうボタン - ボタンを押している時
        irechau.AddOnMouseButtonCallback(
            "TounyuuDefault",
            (arg1, arg2) =>
            {
                if (!isCanTounyuu)
                {
                    return true;
                }

                irechau.TextureSourceTop = 459;
                irechau.DirtyFlag = true;
                return true;
            });

        // 入れちゃうボタン - 離した時
        irechau.AddOnMouseUpCallback(
            "TounyuuDefault",
            (arg1, arg2) =>
            {
                if (!isCanTounyuu)
                {
                    return true;
                }

                // Switches to the yes/no button set and the IrechauSelect input group. The slot
                // figures are then replaced with a preview of the result of inserting.
                setButton(BtnType.IrechauSelect);
                state = State.IrechauSelect;

                setSerihu("oba_04_0002");

                for (int i = 0; i < ShokuzaiNum; ++i)
                {
                    RecipeShokuzaiData rec = rd.shokuzaiData[i];

                    // A slot the recipe does not use is deactivated. setShokuzaiDigit does the
                    // same, so returning through iie keeps those slots hidden.
                    if (rec.num <= 0)
                    {
                        shokuzaiData[i].gameObject.SetActiveRecursively(false);
                    }
                    else
                    {
                        Debug.Log("preview");

                        // 登録食材個数
                        int registerNum = userData.GetItemNum(
                            rec.id,
                            systemScene.ItemDataListProp);

                        // 必要食材個数
                        int numMax = rec.num;

                        // Example: 3 needed, 1 already in the pot, 5 owned. num = min(3, 5 + 1) =
                        // 3, the amount the pot will hold afterward.
                        int num = Mathf.Min(
                            numMax,
                            registerNum + userData.GetNakamiNum(rd, i));

                        // 鍋の中身の食材数
                        int nakamiNum = userData.GetNakamiNum(rd, i);

                        // 投入する食材数
                        int zanNakamiNum = Mathf.Min(
                            numMax - nakamiNum,
                            registerNum);

                        // 入れた後の持ち食材数
                        int finalReg = registerNum - zanNakamiNum;

                        // 要求水準
                        int youkyu = 0;

                        shokuzaiData[i].SetShokuzaiInfo(
                            rec.id,
                            numMax,
                            num,
                            finalReg,
                            youkyu,
                            true);
                    }
                }

                return true;
            });

        // いいえボタン - 押した時
        iie.AddOnMouseDownCallback(
            "TounyuuSelect",
            (arg1, arg2) =>
            {
                // The iie handlers share their methods with the back key in the IrechauSelect
                // state.
                onIieButtonDown();

                return true;
            });

        // いいえボタン - ボタンを押している時
        iie.AddOnMouseButtonCallback(
            "TounyuuSelect",
            (arg1, arg2) =>
            {
                onIieButtonButton();

                return true;
            });

        // いいえボタン - 離した時
        iie.AddOnMouseUpCallback(
            "TounyuuSelect",
            (arg1, arg2) =>
            {
                onIieButtonUp();

                return true;
            });

        // はいボタン - 押した時
        hai.AddOnMouseDownCallback(
            "TounyuuSelect",
            (arg1, arg2) =>
            {
                SystemScene.aamc.PlayButtonClick();
                return true;
            });

        // はいボタン - ボタンを押している時
        hai.AddOnMouseButtonCallback(
            "TounyuuSelect",
            (arg1, arg2) =>
            {
                // Pressed offset for the yes button while it is held. onUpdate writes 106 back
                // each frame in this state.
                hai.TextureSourceTop = 256;
                return true;
            });

        // はいボタン - 離した時
        hai.AddOnMouseUpCallback(
            "TounyuuSelect",
            (arg1, arg2) =>
            {
                // Guarded again so that yes cannot insert anything when insertion is not possible.
                if (!isCanTounyuu)
                {
                    return true;
                }

                // UserData is updated before the exit animation starts. On the recipe-menu path
                // the scale-out uses the shop scene taken from RecipeListProp.
                tounyuu();
                startOutAnim();

                return true;
            });

        // ゴミ箱押した時
        gomibako.AddOnMouseDownCallback(
            "TounyuuDefault",
            (arg1, arg2) =>
            {
                // isNabeEmpty is read from UserData in onStart and again each time
                // setButton(Default) runs, so these guards follow the pot's latest state.
                if (isNabeEmpty)
                {
                    return true;
                }

                SystemScene.aamc.PlayButtonClick();

                return true;
            });

        // ゴミ箱遷移しているとき
        gomibako.AddOnMouseButtonCallback(
            "TounyuuDefault",
            (arg1, arg2) =>
            {
                if (isNabeEmpty)
                {
                    return true;
                }

                gomibako.TextureSourceLeft = 57;
                gomibako.DirtyFlag = true;

                return true;
            });

        // ゴミ箱離した時
        gomibako.AddOnMouseUpCallback(
            "TounyuuDefault",
            (arg1, arg2) =>
            {
                if (isNabeEmpty)
                {
                    return true;
                }

                // Shows the discard confirmation pair and switches onUpdate to the
                // TounyuuSuteruSelect group.
                setButton(BtnType.SuteruSelect);
                state = State.SuteruSelect;

                setSerihu("oba_04_0001");

                return true;
            });

        // 捨てちゃうボタン - 押した時
        sutechau.AddOnMouseDownCallback(
            "TounyuuSuteruSelect",
            (arg1, arg2) =>
            {
                SystemScene.aamc.PlayButtonClick();
                return true;
            });

        // 捨てちゃうボタン - 遷移時
        sutechau.AddOnMouseButtonCallback(
            "TounyuuSuteruSelect",
            (arg1, arg2) =>
            {
                sutechau.TextureSourceTop = 256;
                sutechau.DirtyFlag = true;

                return true;
            });

        // 捨てちゃうボタン - 離した時
        sutechau.AddOnMouseUpCallback(
            "TounyuuSuteruSelect",
            (arg1, arg2) =>
            {
                // The pot is emptied for the current recipe first. The shop is then reactivated,
                // flagged with SutetaFlag, and the dialog closes with the scale-out animation,
                // which reactivates the shop again.
                userData.CancelNabe(CurrentRecipeData);
                omiseScene.gameObject.SetActiveRecursively(true);
                omiseScene.SutetaFlag = true;
                startOutAnim();

                return true;
            });

        // 捨てるやめとくボタン - 押した時
        suterunoYametoku.AddOnMouseDownCallback(
            "TounyuuSuteruSelect",
            (arg1, arg2) =>
            {
                // The suterunoYametoku handlers share their methods with the back key in the
                // SuteruSelect state.
                onSuteruEndButtonDown();
                return true;
            });

        // 捨てるやめとくボタン - 遷移時
        suterunoYametoku.AddOnMouseButtonCallback(
            "TounyuuSuteruSelect",
            (arg1, arg2) =>
            {
                onSuteruEndButtonButton();
                return true;
            });

        // 捨てるやめとくボタン - 離した時
        suterunoYametoku.AddOnMouseUpCallback(
            "TounyuuSuteruSelect",
            (arg1, arg2) =>
            {
                onSuteruEndButtonUp();
                return true;
            });
    }

    private void onSuteruEndButtonDown()
    {
        SystemScene.aamc.PlayButtonClick();
    }

    private void onSuteruEndButtonButton()
    {
        // Pressed offset while held. onUpdate writes 106 back each frame in this state.
        suterunoYametoku.TextureSourceTop = 256;
        suterunoYametoku.DirtyFlag = true;
    }

    private void onSuteruEndButtonUp()
    {
        // Returning to the default set also re-reads whether the pot is empty and grays the trash
        // button to match.
        setButton(BtnType.Default);
        state = State.Update;
        setSerihu("oba_04_0000");
    }

    private void onIieButtonDown()
    {
        SystemScene.aamc.PlayButtonClick();
    }

    private void onIieButtonButton()
    {
        iie.TextureSourceTop = 53;
        iie.DirtyFlag = true;
    }

    private void onIieButtonUp()
    {
        setButton(BtnType.Default);
        // Puts back the figures that the insertion preview overwrote in each slot.
        setShokuzaiDigit();
        setSerihu("oba_04_0000");
        state = State.Update;
    }

    /// <summary>
    /// 自身を破棄する
    /// </summary>
    public void DestroySafety()
    {
        // Public so other code can close this dialog. Both exit animations call it when they
        // finish.
        destroySafety(gameObject);
    }

    /// <summary>
    /// レシピ名設定
    /// </summary>
    /// <param name="str">レシピ名</param>
    private void setName(string str)
    {
        // Writes the recipe name into the dialog's name text.
        tounyuuName.text = str;
    }

    /// <summary>
    /// せりふセット
    /// </summary>
    /// <param name="id">ID</param>
    private void setSerihu(string id)
    {
        // Looks up the speech line by id in odl and shows its message. odl must already be set,
        // which onStart does before its first call.
        serihu.text = odl.getData(id).Msg;
    }

    #region 読み込み系
    /// <summary>
    /// アイコン設定
    /// </summary>
    /// <param name="id">アイコンに使用するIDを与える</param>
    private void setIcon(string id)
    {
        // The format string has no placeholders, so the result is the concatenated path. For an id
        // abc the resource path is "common/Food/thm/thm_abc" and the bundle key is that path plus
        // ".png.unity3d".
        string resId = string.Format(@"common/Food/thm/thm_" + id);

        string extKey = resId + ".png.unity3d";

        if (ExternalDataLoader.GetIsUseExtData(extKey))
        {
            SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(
                SystemScene.ForCoroutineObj,
                extKey,
                (res) =>
                {
                    // The state moves to ShokuzaiIconLoading only if the icon object exists.
                    // Loading the ingredient icons and enabling input both depend on this callback
                    // running.
                    if (icon != null)
                    {
                        icon.ChangeTexture(res);
                        icon.visible = true;
                        icon.DirtyFlag = true;
                        state = State.ShokuzaiIconLoading;
                    }
                },
                string.Empty);
        }
        else
        {
            texLoader.StartLoading(
                this,
                resId,
                (res) =>
                {
                    if (icon != null)
                    {
                        icon.ChangeTexture(res);
                        icon.visible = true;
                        icon.DirtyFlag = true;
                        state = State.ShokuzaiIconLoading;
                    }
                });
        }
    }

    /// <summary>
    /// ローカライズ
    /// </summary>
    private void localize()
    {
        // The language check chooses the Japanese or English material. Once it loads, the same
        // material goes to the eight dialog polygons and all six slots, but not to icon, which
        // gets its own texture in setIcon.
        gamen0306MatLoader = new ResourceLoader<Material>();

        string gamenPath = string.Empty;

        if (LanguageChecker.IsJapanese)
        {
            gamenPath = "ja/Images/gamen/Materials/gamen_03_06ja";
        }
        else
        {
            gamenPath = "en/Images/gamen/Materials/gamen_03_06en";
        }

        gamen0306MatLoader.StartLoading(
            this,
            gamenPath,
            (res) =>
            {
                // Reads the material from the loader's Resource property rather than from the
                // callback argument.
                Material m = gamen0306MatLoader.Resource;

                bg.SetMaterial(m);
                yametoku.SetMaterial(m);
                irechau.SetMaterial(m);
                hai.SetMaterial(m);
                iie.SetMaterial(m);
                sutechau.SetMaterial(m);
                suterunoYametoku.SetMaterial(m);
                gomibako.SetMaterial(m);

                for (int i = 0; i < ShokuzaiNum; ++i)
                {
                    shokuzaiData[i].SetMaterial(m);
                }
            });
    }
    #endregion

    #region その他
    /// <summary>
    /// ボタン実体表示設定
    /// </summary>
    /// <param name="type">処理の分岐用</param>
    private void setButton(BtnType type)
    {
        // Chooses one of three button sets. In all three, gomibako stays active and only its
        // graying changes. bg and icon are never touched here.
        switch (type)
        {
            // 初期状態
            case BtnType.Default:
                suterunoYametoku.gameObject.SetActiveRecursively(false);
                sutechau.gameObject.SetActiveRecursively(false);

                yametoku.gameObject.SetActiveRecursively(true);
                irechau.gameObject.SetActiveRecursively(true);

                // The pot state is re-read each time the default set is restored, and the trash
                // guards and graying follow the new value.
                isNabeEmpty = userData.IsNabeEmpty();

                if (isNabeEmpty)
                {
                    gomibako.SetGrayOut(true);
                }
                else
                {
                    gomibako.SetGrayOut(false);
                }

                hai.gameObject.SetActiveRecursively(false);
                iie.gameObject.SetActiveRecursively(false);
                break;

            // ごみ箱を押したとき（実際に捨てる選択肢を表示）
            case BtnType.SuteruSelect:
                suterunoYametoku.gameObject.SetActiveRecursively(true);
                sutechau.gameObject.SetActiveRecursively(true);

                yametoku.gameObject.SetActiveRecursively(false);
                irechau.gameObject.SetActiveRecursively(false);

                // The trash button is grayed in both confirmation phases, so it reads as
                // unavailable while a choice is open.
                gomibako.SetGrayOut(true);

                hai.gameObject.SetActiveRecursively(false);
                iie.gameObject.SetActiveRecursively(false);
                break;

            // 入れちゃうを押したとき
            case BtnType.IrechauSelect:
                suterunoYametoku.gameObject.SetActiveRecursively(false);
                sutechau.gameObject.SetActiveRecursively(false);

                yametoku.gameObject.SetActiveRecursively(false);
                irechau.gameObject.SetActiveRecursively(false);

                gomibako.SetGrayOut(true);

                hai.gameObject.SetActiveRecursively(true);
                iie.gameObject.SetActiveRecursively(true);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 投入を行う
    /// </summary>
    private void tounyuu()
    {
        // The ingredients are put into the pot first, and then creating the dish is attempted.
        // CurrentRecipe is set to the recipe's No whether or not that attempt succeeds.
        userData.ShokuzaiTounyuu(
            CurrentRecipeData.Id,
            systemScene.RecipeDataListProp,
            systemScene.ItemDataListProp);

        bool res = userData.TryCreateRecipeMenu(CurrentRecipeData);
        Debug.Log("res = " + res);
        userData.CurrentRecipe = CurrentRecipeData.No;

        // Only a successful creation sets the shop's DekiagariFlag, runs the event check and
        // raises a per-type count. Each of the three recipe types then checks six achievements at
        // thresholds 1, 10, 20, 40, 100 and 200.
        if (res)
        {
            omiseScene.DekiagariFlag = true;
            userData.EventClearCheckRecipe(
                systemScene.EventDataParentListProp, CurrentRecipeData.Id);

            RecipeDataList.RecipeType t = RecipeDataList.GetRecipeType(CurrentRecipeData.Id);

            if (t == RecipeDataList.RecipeType.Ryouri)
            {
                userData.AddRecipeRyouriSakuseiCount();
                AchievementCode.AchievementCheck(userData, 61, () => userData.RecipeRyouriSakuseiCount >= 1);
                AchievementCode.AchievementCheck(userData, 62, () => userData.RecipeRyouriSakuseiCount >= 10);
                AchievementCode.AchievementCheck(userData, 63, () => userData.RecipeRyouriSakuseiCount >= 20);
                AchievementCode.AchievementCheck(userData, 64, () => userData.RecipeRyouriSakuseiCount >= 40);
                AchievementCode.AchievementCheck(userData, 65, () => userData.RecipeRyouriSakuseiCount >= 100);
                AchievementCode.AchievementCheck(userData, 66, () => userData.RecipeRyouriSakuseiCount >= 200);

                RyouriData r = systemScene.RecipeRyouriDataListProp.getData(CurrentRecipeData.Id);

                if (r != null)
                {
                    // The remainder after division by 10000 indexes the recipe picture-book list.
                    // For example, No 10023 gives index 23.
                    int ry = r.No % 10000;

                    // Only an entry still in the Unkwown state is set to New, so entries already
                    // seen keep their state.
                    if (userData.RyouriZukanDataListRecipe[ry].State
                        == RyouriZukanData.RyouriZukanState.Unkwown)
                    {
                        userData.RyouriZukanDataListRecipe[ry].State
                            = RyouriZukanData.RyouriZukanState.New;
                    }
                }
            }
            else if (t == RecipeDataList.RecipeType.Drink)
            {
                userData.AddRecipeDrinkSakuseiCount();
                AchievementCode.AchievementCheck(userData, 67, () => userData.RecipeDrinkSakuseiCount >= 1);
                AchievementCode.AchievementCheck(userData, 68, () => userData.RecipeDrinkSakuseiCount >= 10);
                AchievementCode.AchievementCheck(userData, 69, () => userData.RecipeDrinkSakuseiCount >= 20);
                AchievementCode.AchievementCheck(userData, 70, () => userData.RecipeDrinkSakuseiCount >= 40);
                AchievementCode.AchievementCheck(userData, 71, () => userData.RecipeDrinkSakuseiCount >= 100);
                AchievementCode.AchievementCheck(userData, 72, () => userData.RecipeDrinkSakuseiCount >= 200);
            }
            else if (t == RecipeDataList.RecipeType.ExFood)
            {
                userData.AddRecipeExFoodSakuseiCount();
                AchievementCode.AchievementCheck(userData, 73, () => userData.RecipeExFoodSakuseiCount >= 1);
                AchievementCode.AchievementCheck(userData, 74, () => userData.RecipeExFoodSakuseiCount >= 10);
                AchievementCode.AchievementCheck(userData, 75, () => userData.RecipeExFoodSakuseiCount >= 20);
                AchievementCode.AchievementCheck(userData, 76, () => userData.RecipeExFoodSakuseiCount >= 40);
                AchievementCode.AchievementCheck(userData, 77, () => userData.RecipeExFoodSakuseiCount >= 100);
                AchievementCode.AchievementCheck(userData, 78, () => userData.RecipeExFoodSakuseiCount >= 200);
            }
        }
    }

    /// <summary>
    /// Holds the same reference as CurrentRecipeData once onStart has run. It is null before that,
    /// and both setShokuzaiDigit and the insertion preview dereference it.
    /// </summary>
    private RecipeData rd = null;

    /// <summary>
    /// 食材必要数設定
    /// </summary>
    private void setShokuzaiDigit()
    {
        // Example: 3 needed, 1 in the pot, 5 owned gives finalReg = min(3 - 1, 5) = 2, and the
        // slot receives (id, 3, 1, 5, 2, false). With the pot already holding 3, finalReg is
        // min(0, 5) = 0.
        for (int i = 0; i < ShokuzaiNum; ++i)
        {
            RecipeShokuzaiData rec = rd.shokuzaiData[i];

            if (rec.num <= 0)
            {
                shokuzaiData[i].gameObject.SetActiveRecursively(false);
            }
            else
            {
                // 必要食材数
                int numMax = rec.num;

                // 鍋の中身の食材数
                int nakamiNum = userData.GetNakamiNum(rd, i);

                // 登録食材個数
                int registerNum = userData.GetItemNum(
                    rec.id,
                    systemScene.ItemDataListProp);

                // 投入する食材数
                int finalReg = Mathf.Min(numMax - nakamiNum, registerNum);

                shokuzaiData[i].SetShokuzaiInfo(
                    rec.id,
                    numMax,
                    nakamiNum,
                    registerNum,
                    finalReg,
                    false);
            }
        }
    }
    #endregion
}
