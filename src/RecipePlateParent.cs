/*
 * Builds a vertically scrolling list of recipe plates for one of two recipe categories, filled
 * from the player's unlocked recipes. onAwake sets the list geometry, and onStart builds both
 * recipe lists, picks the starting category and starts loading one plate prefab and one icon
 * material per slot. onUpdate polls those loaders and the RecipeList's shared material, builds the
 * plates once all are ready, and then hands each frame to the base scroll logic. During scrolling,
 * adjustCell places each plate and binds it to the list entry at its index plus the current start
 * id.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecipePlateParent : ScrollList
{
	/// <summary>
	/// None before loading starts, Loading while assets are pending, Update once plates exist and
	/// the base scroll logic runs.
	/// </summary>
	private enum State
	{
		None,
		Loading,
		Update
	}

	//データ
	private List<CRecipe> ryouriList;
	/// <summary>
	/// Filled in the same loop as ryouriList; which list feeds the plates depends on
	/// recipeList.CategoryProp.
	/// </summary>
	private List<CRecipe> exFoodList;
	public List<CRecipe> RyouriList { get { return ryouriList; } }
	public List<CRecipe> ExFoodList { get { return exFoodList; } }
	/// <summary>
	/// Becomes true only at the end of setup, and CreatePlate resets it to false.
	/// </summary>
	public bool IsLoaded { get; set; }
	
	//画面
	private TexInfo[] texList;
	private RecipeList recipeList;
	private RecipePlateComponent[] plateComponent;
	public RecipePlateComponent[] PlateComponent { get { return plateComponent; } }
	private UserData userData; 

	//ローダー
	private ResourceLoader<GameObject>[] plateLoader;
	private ResourceLoader<Material>[] matLoader;
	//SystemScene
	private SystemScene systemScene;
	//マスタデータ
	private RecipeDataList rdl = null;

	//状態
	private State state = State.None;
	//素材
	private string[] matName = new string[] {
		"common/Food/Materials/ListMat01",
		"common/Food/Materials/ListMat02",
		"common/Food/Materials/ListMat03",
		"common/Food/Materials/ListMat04",
		"common/Food/Materials/ListMat05",
		"common/Food/Materials/ListMat06",
		"common/Food/Materials/ListMat07",
	};
	//PublicMethod
	public void SetMaterial(Material mat) {
		// Runs only over built plates, so it is called after setup in onUpdate.
		for(int i=0;i<platesNum;i++) {
			plateComponent[i].SetMaterial (mat);
		}
	}

    /////////////////////////////////////////
    //　ResourceLoad
    ////////////////////////////////////////
    protected override void onAwake()
    {
		IsLoaded = false;
		systemScene = GameObject.Find ("SystemScene").GetComponent<SystemScene> ();
		recipeList = GameObject.Find("RecipeList(Clone)").GetComponent<RecipeList>();
		rdl = systemScene.RecipeDataListProp;
		userData = AppHelper.GetUserData ();
		ryouriList	= new List<CRecipe>();
		exFoodList = new List<CRecipe>();
		
		// startPos begins at plateTopY, so the first plate sits at y=130 and each later one is 40
		// lower.
		platesNumMax		= 7;
		platesDispNum		= 6;
		plateHeight			= 40;
		plateTopY			= 130;
		plateBottomY		= -48;
		frameWindowHeight	= 218;
		isYoko				= false;
		startPos			= plateTopY;
        base.onAwake();
        

		// CreatePlate in onStart replaces these arrays with ones sized to platesNumMax, without
		// this itemNum cap.
		platesNum = platesNumMax;
		if (platesNum > itemNum) {
			platesNum = itemNum;
		}
		plates = new GameObject[platesNum];
		plateComponent = new RecipePlateComponent[platesNum];
        plateLoader = new ResourceLoader<GameObject>[platesNum];
        for (int i = 0; i < platesNum; i++)
        {
            plateLoader[i] = new ResourceLoader<GameObject>();
        }

    }

	protected override void onStart() {
		base.onStart ();
		recipeList = GameObject.Find("RecipeList(Clone)").GetComponent<RecipeList>();
		addRecipe();
		// addRecipe must run first because the category choice reads the list counts, and
		// CreatePlate's item count reads the chosen category.
		recipeList.SetCategory(GetFirstCategory());
		CreatePlate();
		startLoading ();
	}
 
    protected override void onUpdate() {

		switch (state) {
		case State.Loading:
			bool isDone = true;
			for (int i = 0; i < platesNum; i++) {
				if(!matLoader[i].IsDone) {
					isDone = false;
					break;
				}
				if(!plateLoader[i].IsDone) {
					isDone = false;
					break ;
				}
			}
			if(!isDone) break;
			// Even with every loader done, the state stays Loading and is polled each frame until
			// RecipeList supplies its material.
			if(recipeList.Gamen0303Mat==null) break;
			setup();
			SetMaterial(recipeList.Gamen0303Mat);
			state = State.Update;
			break;
		case State.Update:
			base.onUpdate();
			break;
		}
	}

	public bool IsInPlateTouchZone(float y) {
		// Bounds are inclusive: y=155 and y=-65 count as inside, y=160 does not.
		if(y>155) return false;
		if(y<-65) return false;
		return true;
	}
  
    /// <summary>
    /// Places plate i at i_startPos - i*plateHeight, e.g. start 130 puts plate 2 at 50, then binds
    /// it to entry i + i_startId of the current list.
    /// </summary>
    protected override bool adjustCell(int i_startId, float i_startPos, float move) {
		
		Debug.Log("\t\t131118_AdjustCell/StartId = "+i_startId+" StartPos = "+i_startPos);
        Vector3 vec3 = new Vector3(0,0,0);
		for (int i=0; i<platesNum; i++)
        {
            // Reparenting first makes the localPosition written below relative to this list.
            plates[i].transform.parent = gameObject.transform;
            vec3 = plates[i].transform.localPosition;
            vec3.y = i_startPos;
            plates[i].transform.localPosition = vec3;
            plates[i].transform.Translate(0, -i * plateHeight, 0);

            // The background flag is true exactly when i and i_startId share parity, e.g. startId
            // 3 and plate 1 gives true, so the striping follows list entries rather than plate
            // slots.
            if ((i_startId % 2) == 0)
            {
                if ((i % 2) == 0)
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
                if ((i % 2) == 0)
                {
                    plateComponent[i].setPlateBg(false);
                }
                else
                {
                    plateComponent[i].setPlateBg(true);
                }
            }
			
			// list
		    if (i >= itemNum)
		    {
		    	continue;
		    }
		    
		    switch (recipeList.CategoryProp)
			{
			case  RecipeList.Category.Ryouri:
				plateComponent[i].SetPlateInfo(ryouriList[i + i_startId]);
				break;
			case RecipeList.Category.ExFood:
				plateComponent[i].SetPlateInfo(exFoodList[i + i_startId]);
				break;
			}
        }
		DispNewIcon ();
        return true;
    }

	public void DispNewIcon() {
		for (int i=0; i<platesNum; i++) {
			plateComponent[i].DispNewIcon();
			Debug.Log ("\t\tDispNewIcon : i = "+i);
		}
	}
 
 	public  void FadeOut() {
		for (int i=0; i<platesNum; i++) {
			plateComponent[i].FadeOut();
		}
		// The scroll bar fades out only when it is displayed.
		if(isDispScrollBar) {
			scrollBarMoverComponent.FadeOut();
			scrollBarBgComponent.FadeOut();
		}
	}

	public  void FadeIn() {
		for (int i=0; i<platesNum; i++) {
			plateComponent[i].FadeIn();
		}
		scrollBarMoverComponent.FadeIn();
		scrollBarBgComponent.FadeIn();
	}
 
	public void SetVisible(bool b) {
		for (int i=0; i<platesNum; i++) {
			// Stops at itemNum so unused plates stay inactive; the null check covers calls made
			// before setup.
			if(i>=itemNum) break;
			if(plateComponent[i]==null) continue;
			plateComponent[i].setVisible(b);
		}
		// Showing respects isDispScrollBar, while hiding always hides the bar.
		if(b) {
			if(isDispScrollBar) {
				scrollBarMoverComponent.setVisible(b);
				scrollBarBgComponent.setVisible(b);
			}
		} else {
			scrollBarMoverComponent.setVisible(b);
			scrollBarBgComponent.setVisible(b);
		}
	}

	//PrivateMethod
	private void addRecipe() {
		string id = string.Empty;
		string name = string.Empty;
		RecipeData rd = null;
	    // The same index i selects both the saved user flags and the master data, so each open
	    // entry becomes one CRecipe with num 1, in index order.
	    for(int i=0; i < UserData.recipeKindMax; i++)
		{
		    if(userData.RecipeRyouriInfo[i].IsOpen) {
				rd = rdl.getRyouriData(i);
				id = rd.Id;
				name = rd.Name;
				CRecipe cr = new CRecipe();
				cr.name = name;
				cr.id = id;
				cr.num = 1;
				cr.IsNew = userData.RecipeRyouriInfo[i].IsNew;
				ryouriList.Add(cr);
			}
			if(userData.RecipeExFoodInfo[i].IsOpen) {
				rd = rdl.getExFoodData(i);
				id = rd.Id;
				name = rd.Name;
				CRecipe cr = new CRecipe();
				cr.name = name;
				cr.id = id;
				cr.num = 1;
				cr.IsNew = userData.RecipeExFoodInfo[i].IsNew;
				exFoodList.Add(cr);
			}
		}
    }

	//Create必ず1回だけ呼ぶこと
	public void CreatePlate() {
		itemNum			= getItemNum();
		platesNum		= platesNumMax;
		plates			= new GameObject[platesNum];
		plateComponent	= new RecipePlateComponent[platesNum];
		plateLoader		= new ResourceLoader<GameObject>[platesNum];
		matLoader		= new ResourceLoader<Material>[platesNum];
		for (int i=0; i<platesNum; i++) {
			plateLoader[i]	= new ResourceLoader<GameObject>();
			matLoader[i]	= new ResourceLoader<Material>();
		}
		// startLoading sets Loading again, so onUpdate waits on these freshly created loaders.
		state = State.Loading;
		startLoading();
		IsLoaded = false;	
	}
	
	private void startLoading() {
		state = State.Loading;
        for (int i = 0; i < platesNum; i++)
        {
			// Each slot loads the same prefab but its own material; matName has seven entries,
			// matching platesNumMax of 7.
			plateLoader[i].StartLoading(this, "common/Prefabs/RecipePlate");
			matLoader[i].StartLoading(this, matName[i]);
        }
	}
	private void setup() {
		
		//--スクロールバー
		scrollBar = GameObject.Find("BarMover");
		scrollBarBg = GameObject.Find("BarBG");
		scrollBarMoverComponent = scrollBar.GetComponent<ScrollBarMoverComponent>();
		scrollBarBgComponent = scrollBarBg.GetComponent<ScrollBarBgComponent>();
		// Loaders are complete here, since onUpdate calls setup only after every IsDone check
		// passes.
		scrollBarMoverComponent.ScrollBarRange = 205;

		for (int i=0; i<platesNum; i++) {
			plates[i] = Instantiate(plateLoader[i].Resource) as GameObject;
		    plateComponent[i] = plates[i].GetComponent<RecipePlateComponent>();
			plateComponent[i].PlateNo = i;
		    Material mat = matLoader[i].Resource;
			plateComponent[i].Icon.GetComponent<MeshRenderer>().material = mat;
        }
		
		// Recomputed after instantiation so SetPlateActive and init use the current category's
		// count.
		itemNum = getItemNum();

		//set plates no display item
		SetPlateActive();
 
		// Base init runs before the callbacks are set, and the plates start hidden until a caller
		// shows them.
		init();
		recipeList.SetPlateCallBack();
		IsLoaded = true;
		
		//Visible
		SetVisible(false);
		
    }
	
	public void DestroySafety() {
		for (int i=0; i<platesNum; i++) {
			// Slots without a loader are skipped; otherwise the loaded asset is released and the
			// plate cleans itself up.
			if(plateLoader[i]==null) continue;
			plateLoader[i].UnLoadAsset();
			plateComponent[i].DestroySafety();
		}
	}
    

    public RecipeData getRecipeData(int plateNumber)
    {
		RecipeData rd = null;
		switch (recipeList.CategoryProp)
		{
		case  RecipeList.Category.Ryouri: 
				// Maps a visible plate to its list entry through StartId, then looks up full
				// master data by that entry's id; rd stays null for any other category.
				rd = systemScene.RecipeDataListProp.getData(ryouriList[plateNumber + StartId].id);
				break;
		case RecipeList.Category.ExFood:
				rd = systemScene.RecipeDataListProp.getData(exFoodList[plateNumber + StartId].id);
				break;
		}
		
		return rd;
    }
	//生成し直し
	public void Restart(){
		// Rebuilds both lists from current user data and reruns base initialization without
		// reloading plates.
		ryouriList.Clear();
		exFoodList.Clear();
		addRecipe();
		base.onAwake();
		
		itemNum		= getItemNum();
		platesNum	= platesNumMax;
		SetPlateActive();
	}

	//set plates no data item Active false
	public void SetPlateActive() {
		for (int i=0; i<platesNum; i++) {
			// With 3 items, plates 0 to 2 are activated and shown, and plates 3 to 6 are
			// deactivated.
			if (i < itemNum) {
				plateComponent[i].gameObject.SetActiveRecursively (true);
				plateComponent[i].setVisible(true);
			} else {
				plateComponent[i].gameObject.SetActiveRecursively (false);
			}
		}
	}

	public void SetPlatesPositionRestart(){
		Vector3 pos = new Vector3();
		for (int i=0; i<platesNum; i++) {
			pos = plateComponent[i].gameObject.transform.localPosition;
			// Only x is reset to 0; the scrolled y position is kept.
			pos.x = 0;
			plateComponent[i].gameObject.transform.localPosition = pos;
		}
	}
	
	private int getItemNum() {
		int itemNum = 0;
        // Any category other than the two handled gives 0.
        switch (recipeList.CategoryProp)
        {
		    case RecipeList.Category.Ryouri:
				itemNum	= ryouriList.Count;
				break;
			case RecipeList.Category.ExFood:
				itemNum	= exFoodList.Count;
				break;
		}	
		return itemNum;
	}
	
	public RecipeList.Category GetFirstCategory(){
		RecipeList.Category	cate = RecipeList.Category.Ryouri;
		int n = 0;
		n = ryouriList.Count;
		// Ryouri wins if it has entries, otherwise ExFood if it has entries, otherwise Ryouri;
		// e.g. 0 and 2 entries gives ExFood.
		if(n==0) {
			n = exFoodList.Count;
			cate = RecipeList.Category.ExFood;
		}
		if(n==0) {
			cate = RecipeList.Category.Ryouri;	
		}
		return cate;
	}
	
	public bool IsNormalItemEmpty() {
		return ryouriList.Count==0;
	}
		
    public bool addTexList(Texture tex, string id)
    {
        // Stores the texture in the first non-null slot not yet used and returns false when there
        // is no array or no free slot.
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

 	public void SetCategory(RecipeList.Category cate) {
		// Resets scroll state to the top, with the item count read from recipeList.CategoryProp
		// rather than from cate.
		itemNum			= getItemNum();
		platesNum		= platesNumMax;
		startId			= 0;
		topY			= 0;
		speed			= 0;
		startPos		= plateTopY;
		init ();
		SetPlateActive();
		// The message from gamen04_000 appears only for an empty ExFood list; Ryouri clears it,
		// and a non-empty ExFood list leaves it as it was.
		if (cate == RecipeList.Category.ExFood) {
			if(itemNum == 0) {
				recipeList.SetTextMessage(systemScene.DialogMsgDataListProp.getData("gamen04_000").Msg);
			}
		} else {
			recipeList.SetTextMessage(string.Empty);
		}
	}

}

/// <summary>
/// One list entry, holding an id and name copied from master data, a count and the saved new flag
/// that DispNewIcon can show.
/// </summary>
public class CRecipe
{
    public int num = 0;
	public bool IsNew = false;
	public string name = string.Empty;
    public string id = string.Empty;
}
