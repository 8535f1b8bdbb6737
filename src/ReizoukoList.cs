/*
 * Runs a list screen that shows items of three categories (Ryouri, Drink, ExFood) as plates owned
 * by a ReizoukoPlateParent, with a detail panel for the selected item, sort controls, a category
 * toggle, a take-out button and an end button. onAwake wires every button and collider through
 * press, hold and release callbacks, and onStart restores the saved category and starts loading
 * the language-specific material. onUpdate moves through State: it waits for the plates and
 * material, plays the in animation, then each frame resets button textures and runs mouse
 * processing. Shared flags link the callbacks to that per-frame loop. Leaving by take-out or end
 * saves the scroll and sort state into UserData first.
 */
using UnityEngine;
using LocalExt;

public class ReizoukoList : LocalMono
{
	/// <summary>
	/// Sort keys for the plate list. The six values Ohukuro to Rich match the six digit displays,
	/// and the sort button cycles through them and then Num before wrapping back to Ohukuro.
	/// </summary>
	public enum EnumSortType
	{
		Ohukuro,
		Hosonaga,
		Stamina,
		Sweet,
		Spicy,
		Rich,
		Num,
		Max,
	};

    /// <summary>
    /// Item categories the screen can show. CategoryNum holds the count, and the stored values are
    /// the ints saved through scanScrollParam.
    /// </summary>
    public enum Category
    {
        Ryouri = 0,
        Drink,
        ExFood,

        CategoryNum,
    };

    /// <summary>
    /// Number of satisfaction star sprites, looked up as Hoshi1 to Hoshi5.
    /// </summary>
    public const int HoshiNum = 5;

    UserData userData;

    SystemScene systemScene;
    IkuseiScene ikuseiScene;

    /// <summary>
    /// Each button has a Start flag and a Touch flag. Start is set on press and cleared by onUpdate
    /// in any frame where no callback sets Touch again, so moving off a button before release
    /// cancels its action.
    /// </summary>
    bool isNarabekaeStart;
    bool isNarabekaeTouch;
    bool isJougeStart;
    bool isJougeTouch;
    bool isRyouriDrinkStart;
    bool isRyouriDrinkTouch;
    bool isEndStart;
    bool isEndTouch;
    bool isToridasuStart;
    bool isToridasuTouch;

    bool isParamActive;


    SimplePolygon m_collision;

    GameObject m_plateParent;
    ReizoukoPlateParent m_plateParentComponent;

    SimplePolygon endButton;
    SimplePolygon toridasuButton;
    SimplePolygon narabekaeButton;
    SimplePolygon narabekaeJougeButton;
    SimplePolygon ryouriDrinkButton;
    SimplePolygon narabekaeFrame;

    SimplePolygon[] keyItem;
    SimplePolygon ryouriIcon;

    SimplePolygon[] hoshi;
    TextMesh ryouriName;
    TextMesh textMessage;
    TextMesh drinkText;
    SimplePolygon sortTypeName;

    SimplePolygon paramCover;

    ListFrameComponent frameComponent;

    SimplePolygon listBg;

    /// <summary>
    /// At most one of these three is non-null after a plate is picked or the category changes. The
    /// take-out button checks the one that matches the current category.
    /// </summary>
    RyouriData currentRyouri;
    DrinkData currentDrink;
    ExFoodData currentExFood;

    ResourceLoader<Material> gamenMatLoader;

    ResourceLoader<Texture> texLoader;

    /// <summary>
    /// Drives onUpdate: WaitPlateLoading until plates and material are ready, None while the in
    /// animation plays, Update for normal input, and Loading while an icon texture loads.
    /// </summary>
    State state;

    EnumSortType sortType;

    /// <summary>
    /// Sort direction flag passed to ReizoukoPlateParent.Sort. The up/down button toggles it, and
    /// it also picks which pair of up/down textures is drawn.
    /// </summary>
    bool isShoujun;

    public bool IsShoujun { get { return isShoujun; } set { isShoujun = value; } }

    Category category;

    public EnumSortType SortType { get { return sortType; } set { sortType = value; } }
    public Category CategoryProp{ get{ return category; } }

    // param関係
    GameObject paramDigit;
	ParamDigit3Code digiOhukuro;
	ParamDigit3Code digiHosonaga;
	ParamDigit3Code digiStamina;
	ParamDigit3Code digiSweet;
	ParamDigit3Code digiSpicy;
	ParamDigit3Code digiRich;

    GameObject keyItemParent;

    enum State
    {
        None,
        Loading,
        WaitPlateLoading,
        Update,
    }

    /// <summary>
    /// Finds the scene objects and child sprites by name, sets the resting texture offsets, and
    /// registers the mouse callbacks. Every object it finds must already exist, because each lookup
    /// result is used at once. It ends in WaitPlateLoading, so no input is handled until onUpdate
    /// sees loading finish.
    /// </summary>
    protected override void onAwake()
    {
        {
            // 初期化処理
            base.onAwake();

            isParamActive = false;

            userData = AppHelper.GetUserData();
            texLoader = new ResourceLoader<Texture>();

            frameComponent = GameObject.Find("ListFrameParent").GetComponent<ListFrameComponent>();
            ikuseiScene = GameObject.Find("IkuseiSceneRoot(Clone)").GetComponent<IkuseiScene>();

			digiOhukuro = GameObject.Find("ParamDigit3_1").GetComponent<ParamDigit3Code>();
			digiHosonaga = GameObject.Find("ParamDigit3_2").GetComponent<ParamDigit3Code>();
			digiStamina = GameObject.Find("ParamDigit3_3").GetComponent<ParamDigit3Code>();
			digiSweet = GameObject.Find("ParamDigit3_4").GetComponent<ParamDigit3Code>();
			digiSpicy = GameObject.Find("ParamDigit3_5").GetComponent<ParamDigit3Code>();
			digiRich = GameObject.Find("ParamDigit3_6").GetComponent<ParamDigit3Code>();
			paramDigit = GameObject.Find("ParamDigit");

			keyItemParent = GameObject.Find ("KeyItemParent");

            systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

            endButton = this.GetComponentFromChildren<SimplePolygon>("EndButton");
            // These resting texture offsets match the ones buttonPressReset restores every frame.
            endButton.TextureSourceTop = 400;
            endButton.DirtyFlag = true;

            toridasuButton = this.GetComponentFromChildren<SimplePolygon>("ToridasuButton");
            toridasuButton.TextureSourceTop = 288;
            toridasuButton.DirtyFlag = true;

            narabekaeButton = this.GetComponentFromChildren<SimplePolygon>("NarabekaeButton");
            narabekaeButton.TextureSourceLeft = 56;
            narabekaeButton.DirtyFlag = true;

            narabekaeJougeButton = this.GetComponentFromChildren<SimplePolygon>("NarabekaeJougeButton");
            narabekaeJougeButton.TextureSourceLeft = 232;
            narabekaeJougeButton.DirtyFlag = true;

            ryouriDrinkButton = this.GetComponentFromChildren<SimplePolygon>("RyouriDrinkButton");
            ryouriDrinkButton.TextureSourceTop = 0;
            ryouriDrinkButton.DirtyFlag = true;

            sortTypeName = this.GetComponentFromChildren<SimplePolygon>("StageName");

            ryouriDrinkButton.TextureSourceTop = 0;
            ryouriDrinkButton.DirtyFlag = true;

            ryouriName = this.GetComponentFromChildren<TextMesh>("RyouriName");
            setRyouriName(string.Empty);

            textMessage = this.GetComponentFromChildren<TextMesh>("TextMessage");
            SetTextMessage(string.Empty);

            drinkText = this.GetComponentFromChildren<TextMesh>("DrinkText");

            {
                // Text layout depends on language: Japanese gets line spacing 0.9 at y = -96, any
                // other language gets 0.8 at y = -94.
                if( LanguageChecker.IsJapanese == true )
                {
                    drinkText.lineSpacing = 0.9f;
                    Vector3 p = drinkText.transform.localPosition;
                    p.y = -96f;
                    drinkText.transform.localPosition = p;
                }
                else
                {
                    drinkText.lineSpacing = 0.8f;
                    Vector3 p = drinkText.transform.localPosition;
                    p.y = -94f;
                    drinkText.transform.localPosition = p;
                }
            }

            // sortType still has its default Ohukuro here, so the label starts at TextureSourceTop
            // 32.
            SetSortTypeName(sortType);

            paramCover = this.GetComponentFromChildren<SimplePolygon>("ParamCover");

            listBg = this.GetComponentFromChildren<SimplePolygon>("ListBg");

            narabekaeFrame = this.GetComponentFromChildren<SimplePolygon>("NarabekaeFrame");

            ryouriIcon = this.GetComponentFromChildren<SimplePolygon>("RyouriIcon");
            ryouriIcon.visible = false;
            ryouriIcon.DirtyFlag = true;

            // Looks up the 12 key item sprites KeyItem01 to KeyItem12. The {0:00} format pads the
            // index, so i = 0 gives KeyItem01, and all of them start hidden.
            keyItem = new SimplePolygon[12];
            for (int i = 0; i < 12; i++)
            {
                int workNum = i + 1;
                string str = string.Format("{0:00}", workNum);
                keyItem[i] = this.GetComponentFromChildren<SimplePolygon>("KeyItem" + str);
                keyItem[i].visible = false;
                keyItem[i].DirtyFlag = true;
            }
            

            hoshi = new SimplePolygon[HoshiNum];
            for (int i = 0; i < HoshiNum; i++)
            {
                int hoshiNo = i + 1;
                hoshi[i] = this.GetComponentFromChildren<SimplePolygon>("Hoshi" + hoshiNo.ToString());
            }

            m_plateParent = GameObject.Find("PlateParent");
            m_plateParentComponent = m_plateParent.GetComponent<ReizoukoPlateParent>();

            // プレート上下順番関連
            isShoujun = false;

            // カテゴリ関連
            category = Category.Ryouri;

            paramCover.visible = false;
            paramCover.DirtyFlag = true;

            // コールバック設定
            {
                // Each callback first compares its tag with "ReizoukoAll" and ignores other tags,
                // so it only acts during the MouseProcess pass for that tag in onUpdate. Returning
                // true in every branch keeps the result the same whether or not the callback
                // acted.
                endButton.AddOnMouseDownCallback("ReizoukoAll", (arg1, arg2) =>
                {
                    if( arg1.CompareTo("ReizoukoAll") != 0)
                    {
                        return true;
                    }
                    isEndStart = true;
                    isEndTouch = true;

                    onEndButtonDown();
                    
                    return true;
                });

                // The hold callback only acts after a press on this button set isEndTouch. It
                // shows the pressed texture and keeps isEndTouch set, which stops onUpdate from
                // cancelling the press.
                endButton.AddOnMouseButtonCallback("ReizoukoAll", (arg1, arg2) =>
                {
                    if (arg1.CompareTo("ReizoukoAll") != 0)
                    {
                        return true;
                    }

                    if (isEndStart == false)
                    {
                        return true;
                    }
                    
                    onEndButtonButton();
                    return true;
                });

                endButton.AddOnMouseUpCallback("ReizoukoAll", (arg1, arg2) =>
                {
                    if (arg1.CompareTo("ReizoukoAll") != 0)
                    {
                        return true;
                    }


                    if (isEndStart == false)
                    {
                        return true;
                    }

                    onEndButtonUp();
                    
                    return true;
                });


                // The press is ignored when nothing of the current category is selected, or when
                // the current Mogu's HakenState is Haken. Otherwise it arms the take-out action
                // and plays the click sound.
                toridasuButton.AddOnMouseDownCallback("ReizoukoAll", (arg1, arg2) =>
                {
                    if (arg1.CompareTo("ReizoukoAll") != 0)
                    {
                        return true;
                    }

                    // 何も食材が選択されていなかったら反応しない。
                    if (category == Category.Ryouri && currentRyouri == null)
                    {
                        return true;
                    }

                    if (category == Category.Drink && currentDrink == null)
                    {
                        return true;
                    }

                    if (category == Category.ExFood && currentExFood == null)
                    {
                        return true;
                    }

                    //レシピの出兵料理の場合、取り出すとゲーム終了するので押せなくする。
                    if (userData.GetCurrentMogu().HakenState == Mogu.EnumHakenState.Haken)
                    {
                        return true;
                    }

                    isToridasuStart = true;
                    isToridasuTouch = true;

                    SystemScene.aamc.PlayButtonClick();


                    return true;
                });

                // The hold and release callbacks check the same conditions again, so the action is
                // blocked if the selection or HakenState changes while the button is held. While
                // held, it shows the pressed texture 344.
                toridasuButton.AddOnMouseButtonCallback("ReizoukoAll", (arg1, arg2) =>
                {
					if (arg1.CompareTo("ReizoukoAll") != 0)
                    {
                        return true;
                    }

                    // 何も食材が選択されていなかったら反応しない。
                    if (category == Category.Ryouri && currentRyouri == null)
                    {
                        return true;
                    }

                    if (category == Category.Drink && currentDrink == null)
                    {
                        return true;
                    }

                    if (category == Category.ExFood && currentExFood == null)
                    {
                        return true;
                    }

                    //レシピの出兵料理の場合、取り出すとゲーム終了するので押せなくする。
                    if (userData.GetCurrentMogu().HakenState == Mogu.EnumHakenState.Haken)
                    {
                        return true;
                    }


                    if (isToridasuStart == false)
                    {
                        return true;
                    }

                    toridasuButton.TextureSourceTop = 344;
                    toridasuButton.DirtyFlag = true;

                    isToridasuTouch = true;

                    return true;
                });

                toridasuButton.AddOnMouseUpCallback("ReizoukoAll", (arg1, arg2) =>
                {
                    if (arg1.CompareTo("ReizoukoAll") != 0)
                    {
                        return true;
                    }

                    // 何も食材が選択されていなかったら反応しない。
                    if (category == Category.Ryouri && currentRyouri == null)
                    {
                        return true;
                    }

                    if (category == Category.Drink && currentDrink == null)
                    {
                        return true;
                    }

                    if (category == Category.ExFood && currentExFood == null)
                    {
                        return true;
                    }

                    //レシピの出兵料理の場合、取り出すとゲーム終了するので押せなくする。
                    if (userData.GetCurrentMogu().HakenState == Mogu.EnumHakenState.Haken)
                    {
                        return true;
                    }


                    if (isToridasuStart == false)
                    {
                        return true;
                    }

                    // Saves the scroll position before leaving, so the list can reopen where it
                    // was.
                    scanScrollParam();

                    ikuseiScene.SetActive(true);
                    toridasuButton.DirtyFlag = true;

                    // アセットバンドルをロードさせる
                    print("toridasu");

                    // Each branch starts the take-out animation load for the selected item's id,
                    // then fades out the end button. When the fade finishes it tears down this
                    // screen and hands the selected item to IkuseiScene. The field is read when
                    // the fade ends, not when the branch runs.
                    string id = string.Empty;
                    if (category == Category.Ryouri)
                    {
                        id = currentRyouri.Id;

                        ikuseiScene.ToridasuAnimLoading(id, Category.Ryouri);

                        endButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () =>
                        {
                            DestroySafety();

                            ikuseiScene.ToridasuReizouko(currentRyouri);
    		});
                    }
                    else if (category == Category.Drink)
                    {
                        id = currentDrink.Id;

                        ikuseiScene.ToridasuAnimLoading(id, Category.Drink);

                        endButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () =>
                        {
                            DestroySafety();

                            ikuseiScene.ToridasuReizouko(currentDrink);
                        });
                    }
                    else
                    {
                        id = currentExFood.Id;

                        ikuseiScene.ToridasuAnimLoading(id, Category.ExFood);

                        endButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () =>
                        {
                            DestroySafety();

                            ikuseiScene.ToridasuReizouko(currentExFood);
                        });
                    }



                    return true;
                });


                // The press arms the sort button and plays the click sound. The hold callback
                // shows texture offset 144 until release.
                narabekaeButton.AddOnMouseDownCallback("ReizoukoAll", (arg1, arg2) =>
                {
                    isNarabekaeStart = true;
                    isNarabekaeTouch = true;

                    SystemScene.aamc.PlayButtonClick();

                    return true;
                });

                narabekaeButton.AddOnMouseButtonCallback("ReizoukoAll", (arg1, arg2) =>
                {
					if (arg1.CompareTo("ReizoukoAll") != 0)
                    {
                        return true;
                    }

                    if (isNarabekaeStart == false)
                    {
                        return true;
                    }

                    isNarabekaeTouch = true;

                    narabekaeButton.TextureSourceLeft = 144;
                    narabekaeButton.DirtyFlag = true;



                    return true;
                });

                narabekaeButton.AddOnMouseUpCallback("ReizoukoAll", (arg1, arg2) =>
                {
					if (arg1.CompareTo("ReizoukoAll") != 0)
                    {
                        return true;
                    }

                    if (isNarabekaeStart == false)
                    {
                        return true;
                    }

                    // Moves one step through the sort keys. Rich (5) plus one gives Num (6), which
                    // the label maps to TextureSourceTop 0. On the next release Num falls to
                    // default and wraps to Ohukuro, so a full cycle takes seven presses.
                    switch(sortType)
                    {
                        case EnumSortType.Ohukuro:
                        case EnumSortType.Hosonaga:
                        case EnumSortType.Stamina:
                        case EnumSortType.Sweet:
                        case EnumSortType.Spicy:
                        case EnumSortType.Rich:
                            sortType = (EnumSortType)((int)sortType + 1);
                            break;
                        default:
                            sortType = EnumSortType.Ohukuro;
                            break;
                    }

                    SetSortTypeName(sortType);

                    // Re-sorts with the new key and the current direction, then calls
                    // adjustCellDefault on the plate layout.
                    m_plateParentComponent.Sort(sortType, isShoujun);
                    m_plateParentComponent.adjustCellDefault();

                    // Clears the armed state so one press sorts only once.
                    isNarabekaeStart = false;

                    return true;
                });

                narabekaeJougeButton.AddOnMouseDownCallback("ReizoukoAll", (arg1, arg2) =>
                {
                    if (arg1.CompareTo("ReizoukoAll") != 0)
                    {
                        return true;
                    }

                    isJougeStart = true;
                    isJougeTouch = true;

                    SystemScene.aamc.PlayButtonClick();

                    return true;
                });

                narabekaeJougeButton.AddOnMouseButtonCallback("ReizoukoAll", (arg1, arg2) =>
                {
					if (arg1.CompareTo("ReizoukoAll") != 0)
                    {
                        return true;
                    }

                    if (isJougeStart == false)
                    {
                        return true;
                    }

                    // Pressed textures for the up/down button: 328 when isShoujun is true and 264
                    // when it is false. The resting textures are 296 and 232.
                    if (isShoujun)
                    {
                        narabekaeJougeButton.TextureSourceLeft = 328;
                    }
                    else
                    {
                        narabekaeJougeButton.TextureSourceLeft = 264;
                    }
                    narabekaeJougeButton.DirtyFlag = true;

                    isJougeTouch = true;
                    return true;
                });

                narabekaeJougeButton.AddOnMouseUpCallback("ReizoukoAll", (arg1, arg2) =>
                {
					if (arg1.CompareTo("ReizoukoAll") != 0)
                    {
                        return true;
                    }

                    if (isJougeStart == false)
                    {
                        return true;
                    }

                    // Sets the resting texture for the direction in force before the toggle. On
                    // the next frame buttonPressReset draws the texture for the new direction.
                    if (isShoujun)
                    {
                        narabekaeJougeButton.TextureSourceLeft = 296;
                    }
                    else
                    {
                        narabekaeJougeButton.TextureSourceLeft = 232;
                    }
                    narabekaeJougeButton.DirtyFlag = true;

                    // Flips the direction and re-sorts with the same key.
                    isShoujun = !isShoujun;
                    m_plateParentComponent.Sort(sortType, isShoujun);
                    m_plateParentComponent.adjustCellDefault();

                    return true;
                });


                //ryouriDrinkButton
                ryouriDrinkButton.AddOnMouseDownCallback("ReizoukoAll", (arg1, arg2) =>
                {
                    if (arg1.CompareTo("ReizoukoAll") != 0)
                    {
                        return true;
                    }

                    isRyouriDrinkStart = true;
                    isRyouriDrinkTouch = true;

                    SystemScene.aamc.PlayButtonClick();


                    return true;
                });

                ryouriDrinkButton.AddOnMouseButtonCallback("ReizoukoAll", (arg1, arg2) =>
                {
					if (arg1.CompareTo("ReizoukoAll") != 0)
                    {
                        return true;
                    }

                    if (isRyouriDrinkStart == false)
                    {
                        return true;
                    }

                    // Pressed texture for each category is its resting offset plus 40, for example
                    // Drink goes from 80 to 120.
                    switch (category)
                    {
                        case Category.Ryouri: // Ryouri
                            ryouriDrinkButton.TextureSourceTop = 40;
                            break;
                        case Category.Drink: // Drink
                            ryouriDrinkButton.TextureSourceTop = 120;
                            break;
                        case Category.ExFood: // ExFood
                            ryouriDrinkButton.TextureSourceTop = 200;
                            break;
                        default:
                            break;
                    }
                    ryouriDrinkButton.DirtyFlag = true;

                    isRyouriDrinkTouch = true;
                    return true;
                });

                ryouriDrinkButton.AddOnMouseUpCallback("ReizoukoAll", (arg1, arg2) =>
                {
					if (arg1.CompareTo("ReizoukoAll") != 0)
                    {
                        return true;
                    }

                    if (isRyouriDrinkStart == false)
                    {
                        return true;
                    }


                    ryouriDrinkButton.DirtyFlag = true;

                    // スクロールバーを消す
                    m_plateParentComponent.ScrollBarMoverComponent.setVisible(false);


                    scanScrollParam();

                    // Cycles Ryouri, then Drink, then ExFood, then back to Ryouri. The parameter
                    // cover is shown for Drink and ExFood because only Ryouri fills the six digit
                    // displays.
                    switch (category)
                    {
                        case Category.Ryouri: // Ryouri
                            category = Category.Drink;
                            paramCover.visible = true;
                            break;
                        case Category.Drink: // Drink
                            category = Category.ExFood;
                            paramCover.visible = true;
                            break;
                        case Category.ExFood: // ExFood
                            category = Category.Ryouri;
                            paramCover.visible = false;
                            break;
                        default:
                            break;
                    }
                    paramCover.DirtyFlag = true;


                    // Clears the detail panel and grays out take-out, because the new category
                    // starts with nothing selected.
                    setRyouriName(string.Empty);
                    ryouriIcon.visible = false;
                    ryouriIcon.DirtyFlag = true;
                    toridasuButton.SetGrayOut(true);

                    setCategory(category);

                    m_plateParentComponent.SetCategory(category);

                    return true;
                });

                // Scrolls the list with drags on the list collider, passing the callback's first
                // argument to ScrollMove during the "ReizoukoAll" pass only.
                m_collision = this.GetComponentFromChildren<SimplePolygon>("ListCollision");

                m_collision.AddMouseCallback((ket, str) =>
                {
					if (str.CompareTo("ReizoukoAll") != 0)
                    {
                        return;
                    }

                    m_plateParentComponent.ScrollMove(ket);
                });


                state = State.WaitPlateLoading;
            }
        }
    }

    /// <summary>
    /// Applies a category to the controls. It clears the selections that belong to other
    /// categories, sets the category button's resting texture (0, 80 or 160), and shows the sort
    /// controls only for Ryouri. Only the Ryouri case also resets the stars, digits and item text.
    /// Values outside the three categories change only the dirty flag.
    /// </summary>
    private void setCategory(Category c)
    {
        switch (c)
        {
            case Category.Ryouri:
                currentDrink = null;
                currentExFood = null;
                ryouriDrinkButton.TextureSourceTop = 0;
                narabekaeFrame.gameObject.SetActiveRecursively(true);
                narabekaeButton.gameObject.SetActiveRecursively(true);
                narabekaeJougeButton.gameObject.SetActiveRecursively(true);
                sortTypeName.gameObject.SetActiveRecursively(true);

                setHoshiNum(0);
                digiOhukuro.ThisValue = 0;
				digiHosonaga.ThisValue = 0;
				digiStamina.ThisValue = 0;
				digiSweet.ThisValue = 0;
				digiSpicy.ThisValue = 0;
                digiRich.ThisValue = 0;
                setDrinkText(string.Empty);
                break;
            case Category.Drink:
                currentRyouri = null;
                currentExFood = null;
                ryouriDrinkButton.TextureSourceTop = 80;
                narabekaeFrame.gameObject.SetActiveRecursively(false);
                narabekaeButton.gameObject.SetActiveRecursively(false);
                narabekaeJougeButton.gameObject.SetActiveRecursively(false);
                sortTypeName.gameObject.SetActiveRecursively(false);
                break;
            case Category.ExFood:
                currentRyouri = null;
                currentDrink = null;
                ryouriDrinkButton.TextureSourceTop = 160;
                narabekaeFrame.gameObject.SetActiveRecursively(false);
                narabekaeButton.gameObject.SetActiveRecursively(false);
                narabekaeJougeButton.gameObject.SetActiveRecursively(false);
                sortTypeName.gameObject.SetActiveRecursively(false);
                break;
            default:
                break;
        }
        ryouriDrinkButton.DirtyFlag = true;
    }

    /// <summary>
    /// Restores the saved category from UserData. A negative stored value falls back to Ryouri.
    /// Then it starts loading the Japanese or English screen material. The controls stay hidden
    /// until onUpdate sees both that load and the plate load finish.
    /// </summary>
    protected override void onStart()
    {
        {
            // 初期化が終わるまでは動作させたくないのでStart処理へ移動
            base.onStart();

            //  設定されたカテゴリを表示させるように
            category = (Category)userData.ScrollParam.ReizoukoCategory;
            if((int)category < 0)
            {
                category = Category.Ryouri;
            }


            setCategory(category);


            gamenMatLoader = new ResourceLoader<Material>();

            string url = string.Empty;

            // 日本語か英語によって画像を変えます。
            if (LanguageChecker.IsJapanese)
            {
                url = "ja/Images/gamen/Materials/gamen_02_02ja";
            }
            else
            {
                url = "en/Images/gamen/Materials/gamen_02_02en";
            }

            setVisible(false);

            // The load callback puts the same material on every sprite of the screen. onUpdate
            // also checks IsDone before using the resource on the plates.
            gamenMatLoader.StartLoading(
                this
                , url
                , (arg) =>
                {
                    Material mat = gamenMatLoader.Resource;

                    listBg.SetMaterial(mat);
                    endButton.SetMaterial(mat);
                    toridasuButton.SetMaterial(mat);
                    narabekaeButton.SetMaterial(mat);
                    narabekaeJougeButton.SetMaterial(mat);
                    ryouriDrinkButton.SetMaterial(mat);

                    narabekaeFrame.SetMaterial(mat);

                    sortTypeName.SetMaterial(mat);

                    paramCover.SetMaterial(mat);

                    frameComponent.SetMaterial(mat);

                });

            toridasuButton.SetGrayOut(true);

            // The stars, key items and digits stay hidden until a plate is picked. startInAnim
            // turns the digits back on.
            setParamVisible(false);
            setDigitVisible(false);
        }
    }

    /// <summary>
    /// Each frame starts by restoring resting button textures, so a pressed texture lasts only
    /// while a hold callback sets it again in the same frame. The state switch then either waits
    /// for loading or processes input.
    /// </summary>
    protected override void onUpdate()
    {
        {
            // Update処理
            base.onUpdate();

            buttonPressReset();

            switch (state)
            {
                case State.Loading:
                    break;
                case State.WaitPlateLoading:
                     // Both the plates and the material must be ready. The first frame that sees
                     // both starts the in animation and sets state to None. The animation's
                     // completion sets Update, so input is not processed while it plays.
                     if( m_plateParentComponent.IsLoaded == false )
                     {
                         break;
                     }

                    if( gamenMatLoader.IsDone == false )
                     {
                         break;
                     }

                     m_plateParentComponent.SetMaterial(gamenMatLoader.Resource);

                     startInAnim();
                     setVisible(true);

                     state = State.None;
                    
                    break;
                case State.Update:
                    // The back key routes to the same three handlers as the end button's press,
                    // hold and release.
                    onBackKeyDown(() =>
                        {
                            onEndButtonDown();
                        });

                    onBackKeyButton(() =>
                        {
                            onEndButtonButton();
                        });

                    onBackKeyUp(() =>
                        {
                            onEndButtonUp();
                        });

                    // Touch flags are cleared before mouse processing. Any flag a callback does
                    // not set back to true during MouseProcess shows that the button was not held
                    // this frame, and the checks below then disarm its Start flag.
                    m_plateParentComponent.IsTouch = false;

                    isNarabekaeTouch = false;
                    isJougeTouch = false;
                    isRyouriDrinkTouch = false;
                    isToridasuTouch = false;
                    isEndTouch = false;
                    

                    // Plate selection callbacks use the "ReizoukoPlateSel" tag and screen buttons
                    // use "ReizoukoAll". Each callback ignores the other tag.
                    MouseProcess("ReizoukoPlateSel");
                    MouseProcess("ReizoukoAll");

                    if (isNarabekaeTouch == false)
                    {
                        isNarabekaeStart = false;
                    }

                    if (isJougeTouch == false)
                    {
                        isJougeStart = false;
                    }

                    if (isRyouriDrinkTouch == false)
                    {
                        isRyouriDrinkStart = false;
                    }

                    if (isToridasuTouch == false)
                    {
                        isToridasuStart = false;
                    }

                    if (isEndTouch == false)
                    {
                        isEndStart = false;
                    }


                    // A touch on the plates that was active last frame and is not active now
                    // counts as a release, so Release is called once on that falling edge.
                    if (m_plateParentComponent.IsTouchPrev && m_plateParentComponent.IsTouch == false)
                    {
                        m_plateParentComponent.Release();
                    }
                    m_plateParentComponent.IsTouchPrev = m_plateParentComponent.IsTouch;


                    // Key items come from the selected Ryouri's 12 flags. They are hidden whenever
                    // no Ryouri is selected, which is the case for any other category because
                    // setCategory and plate selection clear currentRyouri.
                    if (currentRyouri == null)
                    {
                        for (int i = 0; i < 12; i++)
                        {
                            setKeyItemVisible(i, false);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < 12; i++)
                        {
                            if (category == Category.Ryouri)
                            {
                                setKeyItemVisible(i, currentRyouri.keyItem[i]);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Shows or hides the screen's main sprites and frame. It returns false and changes nothing if
    /// any of the eight references is still null, and true once they have all been updated.
    /// </summary>
    public bool setVisible(bool b)
    {
        if( endButton == null )
        {
            return false;
        }

        if( listBg == null )
        {
            return false;
        }

        if( toridasuButton == null )
        {
            return false;
        }

        if (narabekaeButton == null)
        {
            return false;
        }

        if (narabekaeJougeButton == null)
        {
            return false;
        }

        if (ryouriDrinkButton == null)
        {
            return false;
        }

        if (narabekaeFrame == null)
        {
            return false;
        }

        if (frameComponent == null)
        {
            return false;
        }

        endButton.visible = b;
        listBg.visible = b;
        toridasuButton.visible = b;
        narabekaeButton.visible = b;
        narabekaeJougeButton.visible = b;
        ryouriDrinkButton.visible = b;
        narabekaeFrame.visible = b;

        endButton.DirtyFlag = true;
        listBg.DirtyFlag = true;
        toridasuButton.DirtyFlag = true;
        narabekaeButton.DirtyFlag = true;
        narabekaeJougeButton.DirtyFlag = true;
        ryouriDrinkButton.DirtyFlag = true;
        narabekaeFrame.DirtyFlag = true;

        frameComponent.setVisible(b);

        return true;
    }

    

    public void DestroySafety()
    {
        // まずは子から削除しないと最後に子のDestroySafetyが発動しない。
        m_plateParentComponent.DestroySafety();

        destroySafety(this);
    }

    /// <summary>
    /// Loads the thumbnail texture for an item id from the path common/Food/thm/thm_ followed by
    /// the id. If ExternalDataLoader reports external data for the .png.unity3d bundle name, it
    /// loads through the asset bundle master. Otherwise it uses texLoader. State stays Loading,
    /// which pauses input handling, until the texture arrives and is applied.
    /// </summary>
    private void setRyouriIcon(string id)
    {
        string url = string.Format("common/Food/thm/thm_" + id);

        string externalUrl = url + ".png.unity3d";

        print(url);

        state = State.Loading;
        if (ExternalDataLoader.GetIsUseExtData(externalUrl))
        {
            SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(
                SystemScene.ForCoroutineObj
                , externalUrl
                , (arg) =>
                {
                    state = State.Update;
                    setup(arg);
                }
                , string.Empty
            );
        }
        else
        {
            texLoader.StartLoading(this, url,
                (arg) =>
                {
                    state = State.Update;
                    setup(arg);
                });
        }
    }

    private void setup(Texture tex)
    {
        ryouriIcon.ChangeTexture(tex);
        ryouriIcon.DirtyFlag = true;
    }

    private void setRyouriName(string name)
    {
        
        ryouriName.text = name;
    }

    public void SetTextMessage(string msg)
    {
        textMessage.text = msg;
    }

    private void setDrinkText(string text)
    {
        drinkText.text = text;
    }

    

    /// <summary>
    /// Registers press and release callbacks on each plate's collider under the "ReizoukoPlateSel"
    /// tag. This needs PlatesNum and PlateComponent to be filled already. num copies the loop index
    /// so each closure keeps its own plate index and does not see the final value of no.
    /// </summary>
    public void setCallback()
    {
        // コールバック設定
        for (int no = 0; no < m_plateParentComponent.PlatesNum; no++)
        {
            int num = no;

            m_plateParentComponent.PlateComponent[num].Col.AddOnMouseDownCallback("ReizoukoPlateSel", (arg1, arg2) =>
                {
                    // Pointer positions with y above 190 or below -2 are ignored. Plates scrolled
                    // outside that band cannot be picked through parts that extend past the list
                    // area.
                    Vector3 pos = UserInput.MousePositionRay.origin;
                    if( pos.y > 190f )
                    {
                        return true;
                    }

                    if (pos.y < -2f)
                    {
                        return true;
                    }

					if (arg1.CompareTo("ReizoukoPlateSel") != 0)
                    {
                        return true;
                    }

                    // The click sound plays only when nothing is selected or a different plate is
                    // pressed. Pressing the already selected item stays silent.
                    if (category == Category.Ryouri)
                    {
                        if (currentRyouri == null)
                        {
                            SystemScene.aamc.PlayButtonClick();
                        }
                        else if (currentRyouri.Id.CompareTo(m_plateParentComponent.getRyouriData(num).Id) != 0)
                        {
                            SystemScene.aamc.PlayButtonClick();
                        }
                    }else if( category == Category.Drink)
                    {
                        if (currentDrink == null)
                        {
                            SystemScene.aamc.PlayButtonClick();
                        }
                        else if (currentDrink.Id.CompareTo(m_plateParentComponent.getDrinkData(num).Id) != 0)
                        {
                            SystemScene.aamc.PlayButtonClick();
                        }

                    }
                    else
                    {
                        if (currentExFood == null)
                        {
                            SystemScene.aamc.PlayButtonClick();
                        }
                        else if (currentExFood.Id.CompareTo(m_plateParentComponent.getExFoodData(num).Id) != 0)
                        {
                            SystemScene.aamc.PlayButtonClick();
                        }
                    }

                    
                    if (m_plateParentComponent.IsClick == false)
                    {
                        return true;
                    }

                    return true;
                });

            m_plateParentComponent.PlateComponent[num].Col.AddOnMouseUpCallback("ReizoukoPlateSel", (arg1, arg2) =>
            {
                Vector3 pos = UserInput.MousePositionRay.origin;
                if (pos.y > 190f)
                {
                    return true;
                }

                if (pos.y < -2f)
                {
                    return true;
                }

                // Selection happens only when the plate parent reports IsClick on release.
                if (m_plateParentComponent.IsClick == false)
                {
                    return true;
                }

				if (arg1.CompareTo("ReizoukoPlateSel") != 0)
                {
                    return true;
                }

                setParamVisible(true);
                ryouriIcon.visible = true;
                ryouriIcon.DirtyFlag = true;

                // A Ryouri fills all six digit displays and uses NameJa. Drink and ExFood show
                // their wrapped Text, zero the digits and hide the key items. ExFood passes 27
                // instead of 25 to Kaigyou. Every branch also loads the icon and sets the star
                // count from Manzoku.
                if (category == Category.Ryouri)
                {
                    currentDrink = null;
                    currentRyouri = m_plateParentComponent.getRyouriData(num);
                    currentExFood = null;
                    print("sel!!! " + currentRyouri.Id);
                    setRyouriIcon(currentRyouri.Id);
                    setRyouriName(currentRyouri.NameJa);
                    setDrinkText(string.Empty);
                    setHoshiNum(currentRyouri.Manzoku);
                    digiOhukuro.ThisValue = currentRyouri.Ohukuro;
					digiHosonaga.ThisValue = currentRyouri.Hosonaga;
					digiStamina.ThisValue = currentRyouri.Stamina;
					digiSweet.ThisValue = currentRyouri.Sweet;
					digiSpicy.ThisValue = currentRyouri.Spicy;
                    digiRich.ThisValue = currentRyouri.Rich;
                }
                else if(category == Category.Drink)
                {
                    currentRyouri = null;
                    currentDrink = m_plateParentComponent.getDrinkData(num);
                    currentExFood = null;
                    print("sel!!! " + currentDrink.Id);
                    setRyouriIcon(currentDrink.Id);
                    setRyouriName(currentDrink.Name);
                    setDrinkText(LocalExt.StringExt.Kaigyou(currentDrink.Text, 12, 25));
                    setHoshiNum(currentDrink.Manzoku);
                    digiOhukuro.ThisValue = 0;
					digiHosonaga.ThisValue = 0;
					digiStamina.ThisValue = 0;
					digiSweet.ThisValue = 0;
					digiSpicy.ThisValue = 0;
                    digiRich.ThisValue = 0;
			
                    for (int i = 0; i < 12; i++)
                    {
                        keyItem[i].visible = false;
                        keyItem[i].DirtyFlag = true;
                    }
                }
                else
                {
                    currentRyouri = null;
                    currentDrink = null;
                    currentExFood = m_plateParentComponent.getExFoodData(num);
                    print("sel!!! " + currentExFood.Id);
                    setRyouriIcon(currentExFood.Id);
                    setRyouriName(currentExFood.Name);
                    setDrinkText(LocalExt.StringExt.Kaigyou(currentExFood.Text, 12, 27));
                    setHoshiNum(currentExFood.Manzoku);
                    digiOhukuro.ThisValue = 0;
                    digiHosonaga.ThisValue = 0;
                    digiStamina.ThisValue = 0;
                    digiSweet.ThisValue = 0;
                    digiSpicy.ThisValue = 0;
                    digiRich.ThisValue = 0;

                    for (int i = 0; i < 12; i++)
                    {
                        keyItem[i].visible = false;
                        keyItem[i].DirtyFlag = true;
                    }
                }

                // Take-out is enabled only when the current Mogu's HakenState is not Haken. When
                // it is Haken the button keeps its current gray-out state.
                if (userData.GetCurrentMogu().HakenState == Mogu.EnumHakenState.Haken)
                {
                    
                }
                else
                {
                    toridasuButton.SetGrayOut(false);
                }

                return true;
            });
        }
    }

    /// <summary>
    /// Sets one key item's visibility. An index outside 0 to 11, a missing array or a missing
    /// sprite leaves everything unchanged.
    /// </summary>
    private void setKeyItemVisible(int no, bool b)
    {
        if (no < 0 || no >= 12)
        {
            return;
        }

        if( keyItem == null )
        {
            return;
        }

        if(keyItem[no] == null )
        {
            return;
        }

        keyItem[no].visible = b;
        keyItem[no].DirtyFlag = true;
    }

    

    /// <summary>
    /// Shows the first n stars and hides the rest. For n = 3, stars 0, 1 and 2 are shown because i
    /// &lt;= 2, and stars 3 and 4 are hidden. Values below 0 or above 5 leave the stars as they
    /// are.
    /// </summary>
    private void setHoshiNum(int n)
    {
        if (n < 0 || n > HoshiNum)
        {
            return;
        }

        if (hoshi == null)
        {
            return;
        }

        for (int i = 0; i < HoshiNum; i++)
        {
            if ((i) <= (n - 1))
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


    /// <summary>
    /// Picks the label row from the sprite sheet in 32-pixel steps: Ohukuro 32, Hosonaga 64, up to
    /// Rich 192, with Num at 0. Max leaves the offset unchanged but still marks the sprite dirty.
    /// </summary>
    public void SetSortTypeName(EnumSortType sortType)
    {
        int height = 32;

        switch (sortType)
        {
            case EnumSortType.Ohukuro:
                sortTypeName.TextureSourceTop = height * 1;
                break;
            case EnumSortType.Hosonaga:
                sortTypeName.TextureSourceTop = height * 2;
                break;
            case EnumSortType.Stamina:
                sortTypeName.TextureSourceTop = height * 3;
                break;
            case EnumSortType.Sweet:
                sortTypeName.TextureSourceTop = height * 4;
                break;
            case EnumSortType.Spicy:
                sortTypeName.TextureSourceTop = height * 5;
                break;
            case EnumSortType.Rich:
                sortTypeName.TextureSourceTop = height * 6;
                break;
            case EnumSortType.Num:
                sortTypeName.TextureSourceTop = height * 0;
                break;
            case EnumSortType.Max:
            default:
                break;
        }


        sortTypeName.DirtyFlag = true;
    }

    /// <summary>
    /// Resting textures for every button, applied at the start of each frame. Up/down uses 296 or
    /// 232 by direction, and the category button uses 0, 80 or 160 by category.
    /// </summary>
    private void buttonPressReset()
    {
        endButton.TextureSourceTop = 400;
        endButton.DirtyFlag = true;

        toridasuButton.TextureSourceTop = 288;
        toridasuButton.DirtyFlag = true;

        narabekaeButton.TextureSourceLeft = 56;
        narabekaeButton.DirtyFlag = true;

        if (isShoujun)
        {
            narabekaeJougeButton.TextureSourceLeft = 296;
        }
        else
        {
            narabekaeJougeButton.TextureSourceLeft = 232;
        }
        narabekaeJougeButton.DirtyFlag = true;


        if (category == Category.Ryouri) // Ryouri
        {
            ryouriDrinkButton.TextureSourceTop = 0;
        }
        else if (category == Category.Drink) // Drink
        {
            ryouriDrinkButton.TextureSourceTop = 80;
        }
        else // ExFood
		{
            ryouriDrinkButton.TextureSourceTop = 160;
        }
        ryouriDrinkButton.DirtyFlag = true;
    }

    /// <summary>
    /// Fades the main controls and frame in. When the end button's fade finishes, the IkuseiScene
    /// object is deactivated.
    /// </summary>
    private void FadeIn()
    {
        endButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount(), () =>
        {
            ikuseiScene.SetActive(false);
        });
        toridasuButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        narabekaeButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        listBg.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        narabekaeFrame.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        ryouriDrinkButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());
        narabekaeJougeButton.StartAlphaFading(this, AnimationNumber.CreateFadingInCount());

        frameComponent.FadeIn();
    }

    /// <summary>
    /// Fades out every part of the screen, including the detail panel, digits and plates. Teardown,
    /// asset unloading and the close notice to IkuseiScene are tied to the end button's fade, so
    /// they run once when that fade completes.
    /// </summary>
    private void FadeOut()
    {
        endButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () =>
        {
            DestroySafety();
            Resources.UnloadUnusedAssets();
            ikuseiScene.CloseReizouko();

        });
        listBg.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        narabekaeFrame.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        narabekaeButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        narabekaeJougeButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        ryouriDrinkButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        

        ryouriIcon.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        ryouriName.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        toridasuButton.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());

        for (int i = 0; i < 5; i++)
        {
            hoshi[i].StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        }

        for (int i = 0; i < 12; i++)
        {
            keyItem[i].StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
        }

        digiOhukuro.FadeOut();
        digiHosonaga.FadeOut();
        digiStamina.FadeOut();
        digiSweet.FadeOut();
        digiSpicy.FadeOut();
        digiRich.FadeOut();

        m_plateParentComponent.FadeOut();

        frameComponent.FadeOut();

    }

    /// <summary>
    /// Plays the in animation with colliders off: a scale from 0.1 to 1 and a move, both with a
    /// count of 4. The move starts at (-125, 129) with x count 125 and y count -129. Colliders come
    /// back on and state becomes Update only when the move completes.
    /// </summary>
    private void startInAnim()
    {
        setDigitVisible(true);

        setCollidorActive(false);

        int animFrame = 0;
        {
            animFrame = 4;

            gameObject.startScaleAnimation(this, new AnimationNumber(0.1f, 1f, animFrame));

            Vector3 pos = GetComponent<ReizoukoList>().transform.localPosition;
            pos.x = -125f;
            pos.y = 129f;
            GetComponent<ReizoukoList>().transform.localPosition = pos;

            gameObject.startMoveAnimationXY(this, 125f, 129f
                , AnimationNumber.CreateMovingCountX(gameObject, 125f, animFrame)
                , AnimationNumber.CreateMovingCountY(gameObject, -129f, animFrame)
                , () =>
                {
                    state = State.Update;

                    ikuseiScene.SetActive(false);


                    setCollidorActive(true);
                });
        }

        // The parameter cover hides the zeroed digits for every category except Ryouri.
        if (category == Category.Ryouri) // Ryouri
        {
            paramCover.visible = false;
        }
        else
		{
            paramCover.visible = true;
        }
        paramCover.DirtyFlag = true;
    }

    /// <summary>
    /// Mirrors startInAnim: it starts at the origin with x count -125 and y count 129 while scaling
    /// from 1 to 0.1. Colliders are off so no input lands during the animation. When the move
    /// finishes it destroys the screen, unloads unused assets and tells IkuseiScene to close.
    /// </summary>
    private void startOutAnim()
    {
        setCollidorActive(false);


        int animFrame = 0;
        {
            animFrame = 4;

            gameObject.startScaleAnimation(this, new AnimationNumber(1f, 0.1f, animFrame));

            Vector3 pos = GetComponent<ReizoukoList>().transform.localPosition;
            pos.x = 0f;
            pos.y = 0f;
            GetComponent<ReizoukoList>().transform.localPosition = pos;

            gameObject.startMoveAnimationXY(this, 125f, 129f
                , AnimationNumber.CreateMovingCountX(gameObject, -125f, animFrame)
                , AnimationNumber.CreateMovingCountY(gameObject, 129f, animFrame)
                , () =>
                {
                    DestroySafety();
                    Resources.UnloadUnusedAssets();
                    ikuseiScene.CloseReizouko();
                });
        }
    }

    /// <summary>
    /// Turns hit testing on or off for all five buttons and the list scroll collider together.
    /// </summary>
    private void setCollidorActive(bool b)
    {
        endButton.IsMeshCollider = b;
        toridasuButton.IsMeshCollider = b;
        narabekaeButton.IsMeshCollider = b;
        narabekaeJougeButton.IsMeshCollider = b;
        ryouriDrinkButton.IsMeshCollider = b;
        m_collision.IsMeshCollider = b;
    }

    /// <summary>
    /// Activates or deactivates the star objects, the digit group and the key item group as whole
    /// objects, rather than just toggling visibility.
    /// </summary>
    private void setParamActive(bool b)
    {
        for (int i = 0; i < 5; i++)
        {
            hoshi[i].gameObject.SetActiveRecursively(b);
        }

        
        paramDigit.gameObject.SetActiveRecursively(b);

        keyItemParent.gameObject.SetActiveRecursively(b);
    }

    /// <summary>
    /// Shows or hides all 5 stars and all 12 key items together. setHoshiNum or the per-frame key
    /// item loop then narrows what actually appears.
    /// </summary>
    private void setParamVisible(bool b)
    {
        for (int i = 0; i < 5; i++)
        {
            hoshi[i].visible = b;
            hoshi[i].DirtyFlag = true;
        }

        for (int i = 0; i < 12; i++)
        {
            keyItem[i].visible = b;
            keyItem[i].DirtyFlag = true;
        }
    }

    private void setDigitVisible(bool b)
    {
        digiOhukuro.setVisible(b);
		digiHosonaga.setVisible(b);
		digiStamina.setVisible(b);
		digiSweet.setVisible(b);
		digiSpicy.setVisible(b);
        digiRich.setVisible(b);
    }

    /// <summary>
    /// Runs the end action on release. It activates IkuseiScene, passes it whether the current Mogu
    /// is Haken, starts the out animation, and sets state None so onUpdate stops processing input.
    /// It then saves the scroll state.
    /// </summary>
    private void onEndButtonUp()
    {
        ikuseiScene.SetActive(true);

        bool isTatehuda = userData.GetCurrentMogu().HakenState == Mogu.EnumHakenState.Haken;
        ikuseiScene.SetIsTatehuda(isTatehuda);

        startOutAnim();

        state = State.None;

        scanScrollParam();
    }

    /// <summary>
    /// Shows the pressed end texture 456 and sets isEndTouch, so onUpdate keeps isEndStart armed
    /// while the button or back key is held.
    /// </summary>
    private void onEndButtonButton()
    {
        endButton.TextureSourceTop = 456;
        endButton.DirtyFlag = true;
        isEndTouch = true;
    }

    private void onEndButtonDown()
    {
        SystemScene.aamc.PlayButtonClick();
    }

    /// <summary>
    /// Logs and stores the category, the plate list's StartId, StartPos and Move, the sort key and
    /// the direction into UserData. onStart reads the category back from
    /// ScrollParam.ReizoukoCategory the next time the screen opens.
    /// </summary>
    void scanScrollParam()
    {
        Debug.Log("scanScrollParam category : " + (int)category);
        Debug.Log("scanScrollParam startId : " + m_plateParentComponent.StartId);
        Debug.Log("scanScrollParam startPos : " + m_plateParentComponent.StartPos);
        Debug.Log("scanScrollParam move : " + m_plateParentComponent.Move);
        Debug.Log("scanScrollParam sortType : " + (int)sortType);
        Debug.Log("scanScrollParam isShoujun : " + isShoujun);

        userData.ScanReizoukoScrollParam(
            (int)category
            , m_plateParentComponent.StartId
            , m_plateParentComponent.StartPos
            , m_plateParentComponent.Move
            , (int)sortType
            , isShoujun
            );
    }
}
