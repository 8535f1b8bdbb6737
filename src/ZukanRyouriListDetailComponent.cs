/*
 * Shows the detail page for one dish in the dish encyclopedia, slides it in and out, and moves a
 * linked parent object by the same amount. init finds the child objects, hides the backgrounds
 * until a language-specific material arrives and sets the state to SlidingIn. SetDetailData copies
 * a RyouriData into the public Food* fields, starts loading the dish image and calls redraw, which
 * turns those fields into star, digit and text displays. onUpdatePlaying then steps a state
 * machine. It slides in, handles input, and on the return button slides out and calls OnExit.
 */
using LocalExt;
using System;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class ZukanRyouriListDetailComponent : LocalMono
{
    #region enums types ////////////////////////////
    /// <summary>
    /// Stepped once per frame by onUpdatePlaying. None and Done have no case there, so nothing
    /// happens in them. SlidingIn waits for the material before moving.
    /// </summary>
    private enum LocalState
    {
		None,
        SlidingIn,
        Playing,
        SlidingOut,
        Done,
    }

    #endregion //////////////////////////////////////

    #region properties //////////////////////////////

    //--------------------------------------------------

    public bool[] KeyFoodFlags;
    /// <summary>
    /// These public fields are what redraw reads. SetDetailData fills them from a RyouriData, and
    /// in the editor values typed into them are shown by onEditorUpdate.
    /// </summary>
    public string FoodName;
    public string FoodText;
    public int FoodOfukuro;
    public int FoodHosonaga;
    public int FoodStamina;
    public int FoodSweet;
    public int FoodSpicy;
    public int FoodRich;
    public int FoodTeku;
    public int FoodManzoku;
    public int FoodRare;
    public ZukanRyouriListDetailKindComponent.ZukanRyouriKind FoodKind;

    //--------------------------------------------------

    private GameObject[] keyfoods;
    private GameObject[] rareStars;
    private GameObject[] manzokuStars;
    private ZukanFontComponent[] tekuChars;
    private ZukanFontComponent[] ofukuroChars;
    private ZukanFontComponent[] hosonagaChars;
    private ZukanFontComponent[] sweetChars;
    private ZukanFontComponent[] staminaChars;
    private ZukanFontComponent[] spicyChars;
    private ZukanFontComponent[] richChars;
    private ZukanRyouriListDetailKindComponent ryouriKind;
    private TextMesh foodName;
    private TextMesh foodText;
    private SimplePolygon2 foodIcon;
    private SimplePolygon tekuCover;
    private SimplePolygon rareCover;
    private ZukanSwitchButtonComponent modoruButton;
    private GameObject syncParent;
    private ZukanActiveCrawler crawler;
    /// <summary>
    /// Keeps the loader of the current dish image so the next SetDetailData call can unload it
    /// before loading another.
    /// </summary>
    private ResourceLoader<Texture> tex;
    /// <summary>
    /// Set only by the material callback in init. Until it is true the SlidingIn case does nothing,
    /// so the page never slides in with its backgrounds still hidden.
    /// </summary>
    private bool isMaterialLoaded;
    private LocalState state;

    #endregion //////////////////////////////////////

	#region publics /////////////////////////////////

    /// <summary>
    /// 画面を閉じた時に呼ばれるご飯リストのコールバック
    /// </summary>
	public Action OnExit = () => {};

    #endregion //////////////////////////////////////

    #region privates ////////////////////////////////

    /// <summary>
    /// Divides the 320-unit slide distance into per-frame steps: 320 / 5 = 64 units per frame, so
    /// each slide takes five frames.
    /// </summary>
    private float animeFrame = 5f;

	#endregion //////////////////////////////////////

	#region publics /////////////////////////////////
    /// <summary>
    /// 同期対象、通常は裏の文字一覧をスクロールするゲームオブジェクトが、
    /// ご飯詳細画面を移動する量と同期する
    /// </summary>
    /// <param name="go"></param>
    public void SetSyncParent(GameObject go)
    {
        syncParent = go;
    }

	#endregion

	#region privates ////////////////////////////////

    /// <summary>
    /// Called from onAwake and again on every editor update. It rebuilds every child lookup,
    /// restarts the material load and puts the page back at x = 320 in SlidingIn.
    /// </summary>
    private void init()
	{
		state = LocalState.None;
		// Starts off to the right by the same 320 that SlidingIn moves back to 0.
		transform.SetLocalPosX (320f);
		var objects = new UnityObjectStore ();
		objects.GatherGameObjects (this, "ZukanRyouriListDetailBG");
		objects.GatherGameObjects (this, "ZukanRyouriListDetailKind");
		objects.GatherGameObjects (this, "ZukanRyouriListDetailModoru");
		// The gathered backgrounds stay inactive until the material callback below has swapped
		// their materials and turned them back on.
		objects.SetActive (false);
		isMaterialLoaded = false;
		var loader = new ZukanLanguageResourceLoader (this,
													  "ja/Images/zukan/Materials/ZukanRyouriDetail",
													  "en/Images/zukan/Materials/ZukanRyouriDetail");
		loader.StartLoading (mat =>
		{
			objects.Apply(go =>
			{
			 	go.ChangeAllMaterials (mat);
			});
			objects.SetActive (true);
			isMaterialLoaded = true;
		});		
		// Child names are 1-based and two digits wide: index 0 finds
		// ZukanRyouriListDetailKeyFood01 and index 11 finds ZukanRyouriListDetailKeyFood12.
		keyfoods = new GameObject[12];
		for (int i = 0; i < 12; i++)
			keyfoods [i] = this.GetGameObjectFromChildren (string.Format ("ZukanRyouriListDetailKeyFood{0:D2}", i + 1));
        rareStars = new GameObject[5];
        for (int i = 0; i < 5; i++)
            rareStars[i] = this.GetGameObjectFromChildren(string.Format("ZukanRyouriRareStar{0:D2}", i + 1));
        manzokuStars = new GameObject[5];
        for (int i = 0; i < 5; i++)
            manzokuStars[i] = this.GetGameObjectFromChildren(string.Format("ZukanRyouriManzokuStar{0:D2}", i + 1));
        // Six digit slots for the Teku value, filled least significant digit first by redraw.
        tekuChars = new ZukanFontComponent[6];
		for (int i = 0; i < 6; i++)
			tekuChars [i] = this.GetComponentFromChildren<ZukanFontComponent> (string.Format ("ZukanRyouriTeku{0:D2}", i + 1));
        // Each of the six parameters gets two digit slots. redraw fills them ones digit first.
        ofukuroChars = new ZukanFontComponent[2];
        for (int i = 0; i < 2; i++)
            ofukuroChars[i] = this.GetComponentFromChildren<ZukanFontComponent>(string.Format("ZukanRyouriParamOfukuro{0:D2}", i + 1));
        hosonagaChars = new ZukanFontComponent[2];
        for (int i = 0; i < 2; i++)
            hosonagaChars[i] = this.GetComponentFromChildren<ZukanFontComponent>(string.Format("ZukanRyouriParamHosonaga{0:D2}", i + 1));
        sweetChars = new ZukanFontComponent[2];
        for (int i = 0; i < 2; i++)
            sweetChars[i] = this.GetComponentFromChildren<ZukanFontComponent>(string.Format("ZukanRyouriParamSweet{0:D2}", i + 1));
        staminaChars = new ZukanFontComponent[2];
        for (int i = 0; i < 2; i++)
            staminaChars[i] = this.GetComponentFromChildren<ZukanFontComponent>(string.Format("ZukanRyouriParamStamina{0:D2}", i + 1));
        spicyChars = new ZukanFontComponent[2];
        for (int i = 0; i < 2; i++)
            spicyChars[i] = this.GetComponentFromChildren<ZukanFontComponent>(string.Format("ZukanRyouriParamSpicy{0:D2}", i + 1));
        richChars = new ZukanFontComponent[2];
        for (int i = 0; i < 2; i++)
            richChars[i] = this.GetComponentFromChildren<ZukanFontComponent>(string.Format("ZukanRyouriParamRich{0:D2}", i + 1));

		foodName = this.GetComponentFromChildren<TextMesh> ("ZukanRyouriListDetailName");
		foodText = this.GetComponentFromChildren<TextMesh> ("ZukanRyouriListDetailText");
		ryouriKind = this.GetComponentFromChildren<ZukanRyouriListDetailKindComponent> ("ZukanRyouriListDetailKind");
		foodIcon = this.GetComponentFromChildren<SimplePolygon2>("ZukanRyouriListDetailFood");
		tekuCover = this.GetComponentFromChildren<SimplePolygon>("TekuCover");
		rareCover = this.GetComponentFromChildren<SimplePolygon>("RareCover");

		// 言語による調整
        if (!LanguageChecker.IsJapanese)
        {
            // Non-Japanese text sits at y = 18 with line spacing 0.7; Japanese uses y = 15 and
            // 0.9. redraw sets the same spacing again.
            foodText.transform.SetLocalPosY(18f);
            foodText.lineSpacing = 0.7f;
        }
        else
        {
            foodText.transform.SetLocalPosY(15f);
            foodText.lineSpacing = 0.9f;
        }

        modoruButton = this.GetComponentFromChildren<ZukanSwitchButtonComponent>("ZukanRyouriListDetailModoru");
        // The return button only changes the state. onUpdatePlaying performs the slide out and
        // calls OnExit.
        modoruButton.ButtonSubmitCallback = () =>
        {
            state = LocalState.SlidingOut;
        };
        crawler = new ZukanActiveCrawler();
		state = LocalState.SlidingIn;
	}
    
    #endregion
    
	#region publics /////////////////////////////////

    /// <summary>
    /// ご飯のデータを登録して、情報を反映する
    /// </summary>
    /// <param name="rd">表示するご飯のデータ</param>
    public void SetDetailData(RyouriData rd)
    {
        // Copies the data, picks the kind badge, starts the image load, redraws, and sets the two
        // covers. It relies on init having run, because it uses foodIcon, the covers and the
        // TextMesh lookups.
        FoodHosonaga = rd.Hosonaga;
        FoodOfukuro = rd.Ohukuro;
        FoodRare = rd.Rare;
        FoodManzoku = rd.Manzoku;
        FoodRich = rd.Rich;
        FoodSpicy = rd.Spicy;
        FoodStamina = rd.Stamina;
        FoodSweet = rd.Sweet;
        FoodTeku = rd.Teku;
        FoodText = rd.Text;
        FoodName = rd.NameJa;
		KeyFoodFlags = rd.keyItem;

        // ステータスカテゴリ
        if (rd.Id.Contains("r"))
        {
            // "r" is tested first, so an Id that contains both "r" and "s" is treated as Recipe.
            FoodKind = ZukanRyouriListDetailKindComponent.ZukanRyouriKind.Recipe;
        }
        else if (rd.Id.Contains("s"))
        {
            FoodKind = ZukanRyouriListDetailKindComponent.ZukanRyouriKind.Season;
        }
        else
        {
            FoodKind = ZukanRyouriListDetailKindComponent.ZukanRyouriKind.Normal;
        }

        // 料理画像
        if (tex != null)
        	tex.UnLoadAsset ();
		// The image path is common/Food/large/large_ followed by the Id. The external-data check
		// looks for that path with ".png.unity3d" appended.
		string path = string.Format("common/Food/large/large_{0}", rd.Id);
		string fileName = path + ".png.unity3d";
		bool isExt = ExternalDataLoader.GetIsUseExtData(fileName);
		if(isExt)
		{
			// Inside this callback the lambda's tex parameter hides the field and carries the
			// loaded texture directly. The field is not reassigned in this branch.
			SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(SystemScene.ForCoroutineObj, fileName, (tex) =>
			{
				if (foodIcon != null)
				{
					foodIcon.ChangeTexture(tex);
					foodIcon.visible = true;
					foodIcon.DirtyFlag = true;
				}
			}, string.Empty);			
		}
		else
		{
	        // The new loader is stored in the field, so its Resource can be read in the callback
	        // and it can be unloaded on the next call.
	        tex = new ResourceLoader<Texture>();
	        tex.StartLoading(this, path, t =>
	        {
	            // The load finishes asynchronously, so the icon is checked again in case it is
	            // gone by then.
	            if (foodIcon != null)
	            {
	                foodIcon.ChangeTexture(tex.Resource);
	                foodIcon.visible = true;
	                foodIcon.DirtyFlag = true;
	            }
	        });
 		}

        // 再描画
        redraw();

		// 手作り・鉄人料理のカバー調整
		if (AppHelper.GetRyouriType(rd.Id) == AppHelper.RyouriType.Recipe)
		{
			// The covers follow AppHelper.GetRyouriType. This is a separate test from the
			// Id-letter check that set FoodKind.
			tekuCover.visible = true;
			rareCover.visible = true;
		}
		else
		{
			tekuCover.visible = false;
			rareCover.visible = false;
		}
		// The covers are marked dirty in both branches so either visibility change is redrawn.
		tekuCover.DirtyFlag = true;
		rareCover.DirtyFlag = true;
    }

    #endregion

    #region privates ////////////////////////////////

    /// <summary>
    /// Pushes the Food* fields into the child displays. It needs init's lookups, and only keyfoods
    /// and KeyFoodFlags are null-checked.
    /// </summary>
    private void redraw()
    {
        if (keyfoods != null && KeyFoodFlags != null)
        {
            for (int i = 0; i < KeyFoodFlags.Length; i++)
            {
                // Flags past the twelfth are ignored. With fewer than twelve flags, the remaining
                // key-food objects keep their previous active state.
                if (i >= 12) break;
                keyfoods[i].active = this.KeyFoodFlags[i];
            }
        }
        for (int i = 0; i < rareStars.Length; i++)
        {
            // Shows the first FoodRare stars. For example, FoodRare = 3 turns on stars 0 to 2 and
            // turns off 3 and 4; 0 or less hides all of them.
            rareStars[i].active = this.FoodRare > i;
        }
        for (int i = 0; i < manzokuStars.Length; i++)
        {
            manzokuStars[i].active = this.FoodManzoku > i;
        }
		var tekuValue = FoodTeku;
        // Splits FoodTeku into decimal digits, ones first. For example, 123 gives slots "3", "2",
        // "1" and then three empty slots. 0 gives "0" followed by empty slots, because tekuValue
        // becomes -1 after the first digit. A negative value leaves all six slots empty.
        for (int i = 0; i < 6; i++)
        {
			if (tekuValue < 0)
			{
				tekuChars [i].Moji = string.Empty;
			}
			else
			{
				var ans = tekuValue % 10;
				tekuChars [i].Moji = ans.ToString ();
				tekuValue /= 10;
                if (tekuValue <= 0)
					tekuValue = -1;
			}
        }
        // The two arrays are matched by index, so each value must stay at the same position as its
        // digit slots.
        var ofukuroALL = new ZukanFontComponent[][] { ofukuroChars, hosonagaChars, sweetChars, spicyChars, staminaChars, richChars };
		var ofukuroValues = new int[] { FoodOfukuro, FoodHosonaga, FoodSweet, FoodSpicy, FoodStamina, FoodRich };
        for (int j = 0; j < 6; j++)
        {
            var ofukuroValue = ofukuroValues[j];
            for (int i = 0; i < 2; i++)
            {
                if (ofukuroValue < 0)
                {
                    ofukuroALL[j][i].Moji = string.Empty;
                }
                else
                {
                    // Same digit split with two slots. For example, 7 gives "7" and an empty slot,
                    // and 123 gives "3" and "2" with the hundreds digit dropped.
                    var ans = ofukuroValue % 10;
                    ofukuroALL[j][i].Moji = ans.ToString();
                    ofukuroValue /= 10;
                    if (ofukuroValue <= 0)
                        ofukuroValue = -1;
                }
            }
        }
        if (LanguageChecker.IsJapanese)
        {
            foodText.lineSpacing = 0.9f;
        }
        else
        {
            foodText.lineSpacing = 0.7f;
        }
        foodName.text = FoodName;
        foodText.text = FoodText;
        // The kind component only applies the new kind on its next redraw, so it is marked dirty
        // here.
        ryouriKind.RyouriKind = FoodKind;
        ryouriKind.SetDirtyFlag();
    }
    
    #endregion

    #region propagation /////////////////////////////
    
	protected override void onAwake()
	{
		base.onAwake();
		init();
	}
	
	/// <summary>
	/// The slide cases move this page and syncParent together, so SetSyncParent must have been
	/// called before the first SlidingIn frame.
	/// </summary>
	protected override void onUpdatePlaying()
	{
		base.onUpdatePlaying();
		switch (state)
		{
		case LocalState.SlidingIn:
			if (isMaterialLoaded == false)
				break;
			// The crawler is cleared and syncParent scanned again on every frame of the slide.
			// Once the slide ends, crawler.SetActive(false) is called, and SlidingOut calls
			// SetActive(true).
			crawler.Clear();
			crawler.Scan(syncParent.gameObject);
			// Moves 64 units left per frame. From x = 320 that reaches 0 on the fifth frame.
			transform.Translate(-(320f / animeFrame), 0f, 0f);
			syncParent.transform.Translate(-(320f / animeFrame), 0f, 0f);
			if (transform.localPosition.x <= 0)
			{
				// Snaps to exactly 0 in case the last step overshot.
				transform.SetLocalPosX (0f);
				crawler.SetActive(false);
				state = LocalState.Playing;
			}
			break;
		case LocalState.Playing:
            MouseProcess("ZukanRyouriListDetail");
            // The Escape key goes to the return button, so it starts the same slide out as
            // clicking it.
            modoruButton.OnEscapeKeyProc();
			break;
		case LocalState.SlidingOut:
            crawler.SetActive(true);
			transform.Translate(320f / animeFrame, 0f, 0f);
			syncParent.transform.Translate(320f / animeFrame, 0f, 0f);
			if (transform.localPosition.x >= 320f)
			{
				transform.SetLocalPosX(320f);
				// OnExit is called once, and then Done stops any further movement.
				OnExit.Invoke();
				state = LocalState.Done;
			}
			break;
		}
	}

	/// <summary>
	/// In edit mode, init runs again and redraw shows the values typed into the public fields.
	/// Slides do not run here.
	/// </summary>
	protected override void onEditorUpdate()
	{
		init();
		base.onEditorUpdate();
		redraw ();
	}
    
    #endregion
}
