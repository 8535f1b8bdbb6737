/*
 * Builds a scrolling list of the user's held dishes, drinks or ex-food items on top of ScrollList,
 * reusing a pool of six plates as the view scrolls. onUpdate drives a state machine. LoadingData
 * gathers the three CRyouri lists from user data, applies the saved sort and starts one prefab
 * load and one material load per plate. Loading waits until every loader is done and then
 * instantiates the plates in setup, after which Update hands control to ScrollList. adjustCell
 * places the plates and fills each one from the active category's list at the scroll offset.
 * texList is an icon cache shared with the plates: adjustCell clears its used flags, marks the
 * entries it reuses and empties the rest, while plates add new textures through addTexList.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalExt;
using System;

/// <summary>
/// One list row. Drink and ex-food entries fill only num, name and id, so their six parameter
/// fields stay 0; the parameters matter only to the sort of ryouriList.
/// </summary>
public class CRyouri
{
	public int ohukuro = 0;
	public int hosonaga = 0;
	public int stamina = 0;
	public int sweet = 0;
	public int spicy = 0;
	public int rich = 0;
	public int num = 0;
	public string name = string.Empty;
	public string id = string.Empty;//dishId
}

//プレイヤーの持つTexによって、同じだけのプレートを表示
//テクスチャ付きプレートの中身を書き換え
public class ReizoukoPlateParent : ScrollList
{
	/// <summary>
	/// One material path per plate slot; startLoading reads matName[i] for every plate, so the six
	/// entries must cover platesNumMax.
	/// </summary>
	private string[] matName = {
		"common/Food/Materials/ListMat01",
		"common/Food/Materials/ListMat02",
		"common/Food/Materials/ListMat03",
		"common/Food/Materials/ListMat04",
		"common/Food/Materials/ListMat05",
		"common/Food/Materials/ListMat06"
	};

	/// <summary>
	/// Icon cache with one TexInfo per plate slot, created in addRyouri.
	/// </summary>
	private TexInfo[] texList;
	private ReizoukoPlateComponent[] plateComponent;
	
	private DrinkDataList drinkDataList;
	
	SystemScene systemScene;
	UserData userData;

	private
	enum State
	{
		None,
		LoadingData,
		Loading,
		Update
	}

	public List<CRyouri> RyouriList
	{
		get{ return ryouriList; }
	}
	public List<CRyouri> DrinkList
	{
		get{ return drinkList; }
	}
	public ReizoukoPlateComponent[] PlateComponent
	{
		get{ return plateComponent; }
	}

	List<CRyouri> ryouriList;
	List<CRyouri> drinkList;
	List<CRyouri> recipeExFoodList;
	
	/// <summary>
	/// Set at the end of addRyouri so the lists are never filled twice.
	/// </summary>
	private bool isAdded = false;

	ReizoukoList reizoukoList;
	public IkuseiScene IkuseiSceneObj;
	ResourceLoader<GameObject>[] plateLoader;
	ResourceLoader<Material>[] matLoader;

	State state = State.None;

	public bool IsLoaded {get;set;}

	/// <summary>
	/// plateComponent is filled only in setup, so this must not run before loading has finished.
	/// </summary>
	public void SetMaterial( Material mat )
	{
		for(int i=0; i<platesNum; i++)
		{
			plateComponent[i].SetMaterial(mat);
		}
	}
	
	protected override void onAwake()
	{
		IsLoaded = false;
		userData = AppHelper.GetUserData();

		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		reizoukoList = GameObject.Find("ReizoukoList(Clone)").GetComponent<ReizoukoList>();
		IkuseiSceneObj = GameObject.Find("IkuseiSceneRoot(Clone)").GetComponent<IkuseiScene>();

		drinkDataList = systemScene.DrinkDataListProp;

		ryouriList = new List<CRyouri>();
		drinkList = new List<CRyouri>();
		recipeExFoodList = new List<CRyouri>();

		// Six plates are pooled while five are shown at once, each 40 units tall; these values are
		// assigned before base.onAwake is called.
		platesNumMax = 6;
		platesDispNum = 5;
		
		plateHeight = 40.0f;
		plateTopY = 168.0f;
		plateBottomY = 20.0f;
		frameWindowHeight = 188.0f;
		
		isYoko = false;
		base.onAwake();
		state = State.LoadingData;
	}
	
	protected override void onStart()
	{
		base.onStart();
	}

	protected override void onUpdate()
	{
		switch(state)
		{
			// Runs once: setupData fills the lists and starts the loaders, and then the state
			// moves to Loading.
			case State.LoadingData:
				setupData();
				state = State.Loading;
				break;
			case State.Loading:
			{
				// Any loader not yet done leaves loadFlag false, and the check repeats on the next
				// frame.
				bool loadFlag = true;
				for(int i=0; i< platesNum; i++)
				{
					if(matLoader[i].IsDone == false )
					{
						loadFlag = false;
					}
					
					if(plateLoader[i].IsDone == false)
					{
						loadFlag = false;
					}
				}
				
				if( loadFlag == false)
				{
					break;
				}
			
				setup();
				state = State.Update;
			}
				break;
			case State.Update:
				// ScrollList's update runs only in this state, after the plates exist.
				base.onUpdate();
				break;
		}
	}

	//アイコン画像準備 オーバーライド
	protected override bool adjustCell(int i_startId, float i_startPos, float move)
	{
		startPos = i_startPos;
		
		// Cache handling runs in three steps in this order: clear every used flag here, mark the
		// entries still shown inside the loop, then empty the unmarked ones after it.
		clearUseFlagIconTexture();
		Vector3 vec = new Vector3(0,0,0);;
		for (int i = 0; i < platesNum; i++)
		{
			plates[i].transform.parent = transform;
			vec = plates[i].transform.localPosition;
			vec.y = i_startPos;
			plates[i].transform.localPosition = vec;
			// Plate i sits i plate heights below startPos; with startPos 168 and no rotation or
			// scaling, plate 2 lands at y 88.
			plates[i].transform.Translate(0, -i * plateHeight , 0);
			
			// Colors follow the parity of the absolute row i_startId + i, so each item keeps its
			// stripe while scrolling; startId 3 with slot 1 gives row 4, which is white.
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
			// The icon is hidden before refilling; setupIcon shows it again when the matching
			// texture arrives.
			plateComponent[i].setIconVisible(false);
			
			// Slots past itemNum are left unfilled; setup and SetCategory deactivate them.
			if (i >= itemNum) continue;

			if ((int)reizoukoList.CategoryProp == (int)ReizoukoList.Category.Ryouri)
			{
				if (ryouriList.Count > i)
				{
					// The list index is the scroll offset plus the slot, so startId 4 with slot 1
					// reads element 5.
					plateComponent[i].setPlateName(ryouriList[i + i_startId].name);
					plateComponent[i].setIconLoading(ryouriList[i + i_startId].id);
					plateComponent[i].setItemNum(ryouriList[i + i_startId].num);

					// A cached texture with this id is marked used so the pass at the end keeps
					// it. With no cache entry, the icon load is requested and the loading sprite
					// is shown.
					TexInfo f = getPlateIconTexture(ryouriList[i + i_startId].id);
					if(f != null)
					{
						if(f.tex != null)
						{
							f.isUsed = true;
						}
					}
					else
					{
						plateComponent[i].setIconLoading(ryouriList[i + i_startId].id);
						plateComponent[i].setLoadingActive(true);
					}
				}
			}
            else if (reizoukoList.CategoryProp == ReizoukoList.Category.Drink)
            {
                if (drinkList.Count > i)
                {
                    plateComponent[i].setPlateName(drinkList[i + i_startId].name);
                    // Drink and ex-food rows do not consult texList, but setupIcon still adds
                    // their loaded textures through addTexList.
                    plateComponent[i].setIconLoading(drinkList[i + i_startId].id);
                    plateComponent[i].setItemNum(drinkList[i + i_startId].num);
                    plateComponent[i].setLoadingActive(true);
                }
            }
            else
            {
                if (recipeExFoodList.Count > i)
                {
                    print("\t\t\t\ti = " + i + " recipeExFoodList[i+i_startId].id = " + recipeExFoodList[i + i_startId].id);
                    plateComponent[i].setPlateName(recipeExFoodList[i + i_startId].name);
                    plateComponent[i].setIconLoading(recipeExFoodList[i + i_startId].id);
                    plateComponent[i].setItemNum(recipeExFoodList[i + i_startId].num);
                    plateComponent[i].setLoadingActive(true);
                }
            }
		}
		clearUnusePlateIconTexture();
		return true;
	}
	
	public void FadeOut()
	{
		for(int i=0; i< platesNum; i++)
		{
			// Skips plates deactivated because they lie beyond itemNum.
			if(plateComponent[i].gameObject.active == false)
			{
				continue;
			}
			
			plateComponent[i].FadeOut();

			if(isDispScrollBar == true)
			{
				scrollBarMoverComponent.FadeOut();
				scrollBarBgComponent.FadeOut();
			}
		}
	}
	
	public void FadeIn()
	{
		for(int i=0; i< platesNum; i++)
		{
			if(plateComponent[i].gameObject.active == false)
			{
				continue;
			}
			
			plateComponent[i].FadeIn();
			
			scrollBarMoverComponent.FadeIn();
			scrollBarBgComponent.FadeIn();
		}
	}
	
	//userVDataから料理の一覧を取って、ryouriListに格納
	private void addRyouri()
	{
		// Fills the three lists from data tables and user counts, then sizes the plate pool and
		// starts loading. It returns at once on a second call or when drinkDataList is null.
		if(isAdded == true)
			return;
		
		if (drinkDataList == null)
		{
			return;
		}
		
		int num = 0;
		
		//レシピ一覧
		RyouriDataList recipeDataList = systemScene.RyouriDataListProp;
		for (int i = 0; i < recipeDataList.Data.Count; i++)
		{
			// userData.Ryouri is indexed in step with the recipe table; a count of 0 means the
			// dish is not held, and no row is made.
			num = userData.Ryouri[i];
			if (num == 0)
			{
				continue;
			}
			
			CRyouri cr = new CRyouri();
			
			cr.ohukuro = recipeDataList.Data[i].Ohukuro;
			cr.hosonaga = recipeDataList.Data[i].Hosonaga;
			cr.stamina = recipeDataList.Data[i].Stamina;
			cr.sweet = recipeDataList.Data[i].Sweet;
			cr.spicy = recipeDataList.Data[i].Spicy;
			cr.rich = recipeDataList.Data[i].Rich;
			cr.num = num;
			// Only this table's names are shortened with Shouryaku(12, 20); the other tables use
			// the full NameJa.
			cr.name = recipeDataList.Data[i].NameJa.Shouryaku( 12, 20 );
			cr.id = recipeDataList.Data[i].Id;
			ryouriList.Add(cr);
		}
		
		//四季料理
		RyouriDataList seasonDataList = systemScene.SeasonRyouriDataListProp;
		
		//春料理
		for (int i = 0; i < seasonDataList.Data.Count; i++)
		{
			num = userData.RyouriS1[i];
			if (num == 0)
			{
				continue;
			}
			
			CRyouri cr = new CRyouri();
			
			// Each season loop walks seasonDataList.Data.Count indexes into its own count array
			// and skips any index whose season lookup returns null.
			RyouriData ryouriData = seasonDataList.GetSeasonRyouriData( RyouriDataList.Season.S1, i );
			if( ryouriData == null ) continue;
			
			cr.ohukuro = ryouriData.Ohukuro;
			cr.hosonaga = ryouriData.Hosonaga;
			cr.stamina = ryouriData.Stamina;
			cr.sweet = ryouriData.Sweet;
			cr.spicy = ryouriData.Spicy;
			cr.rich = ryouriData.Rich;
			cr.num = num;
			cr.name = ryouriData.NameJa;
			cr.id = ryouriData.Id;
			ryouriList.Add(cr);
		}
		
		//夏料理
		for (int i = 0; i < seasonDataList.Data.Count; i++)
		{
			num = userData.RyouriS2[i];
			if (num == 0)
			{
				continue;
			}
			
			CRyouri cr = new CRyouri();
			
			
			RyouriData ryouriData = seasonDataList.GetSeasonRyouriData( RyouriDataList.Season.S2, i );
			if( ryouriData == null ) continue;
			
			cr.ohukuro = ryouriData.Ohukuro;
			cr.hosonaga = ryouriData.Hosonaga;
			cr.stamina = ryouriData.Stamina;
			cr.sweet = ryouriData.Sweet;
			cr.spicy = ryouriData.Spicy;
			cr.rich = ryouriData.Rich;
			cr.num = num;
			cr.name = ryouriData.NameJa;
			cr.id = ryouriData.Id;
			ryouriList.Add(cr);
		}
		//秋料理
		for (int i = 0; i < seasonDataList.Data.Count; i++)
		{
			num = userData.RyouriS3[i];
			if (num == 0)
			{
				continue;
			}
			
			CRyouri cr = new CRyouri();
			
			RyouriData ryouriData = seasonDataList.GetSeasonRyouriData( RyouriDataList.Season.S3, i );
			if( ryouriData == null ) continue;
			
			cr.ohukuro = ryouriData.Ohukuro;
			cr.hosonaga = ryouriData.Hosonaga;
			cr.stamina = ryouriData.Stamina;
			cr.sweet = ryouriData.Sweet;
			cr.spicy = ryouriData.Spicy;
			cr.rich = ryouriData.Rich;
			cr.num = num;
			cr.name = ryouriData.NameJa;
			cr.id = ryouriData.Id;
			ryouriList.Add(cr);
		}
		//冬料理
		for (int i = 0; i < seasonDataList.Data.Count; i++)
		{
			num = userData.RyouriS4[i];
			if (num == 0)
			{
				continue;
			}
			
			CRyouri cr = new CRyouri();
			
			RyouriData ryouriData = seasonDataList.GetSeasonRyouriData( RyouriDataList.Season.S4, i );
			if( ryouriData == null ) continue;
			
			cr.ohukuro = ryouriData.Ohukuro;
			cr.hosonaga = ryouriData.Hosonaga;
			cr.stamina = ryouriData.Stamina;
			cr.sweet = ryouriData.Sweet;
			cr.spicy = ryouriData.Spicy;
			cr.rich = ryouriData.Rich;
			cr.num = num;
			cr.name = ryouriData.NameJa;
			cr.id = ryouriData.Id;
			ryouriList.Add(cr);
		}
		

		//レシピノート
		RyouriDataList RecipeRyouriDataList = systemScene.RecipeRyouriDataListProp;
		for( int i = 0 ; i < RecipeRyouriDataList.Data.Count ; i++ )
		{
			num = userData.RyouriRecipe[i];
			if (num == 0)
			{
				continue;
			}
			
			print("num = " + num);
			
			CRyouri cr = new CRyouri();
			
			print("i = " + i);
			cr.ohukuro = RecipeRyouriDataList.Data[i].Ohukuro;
			cr.hosonaga = RecipeRyouriDataList.Data[i].Hosonaga;
			cr.stamina = RecipeRyouriDataList.Data[i].Stamina;
			cr.sweet = RecipeRyouriDataList.Data[i].Sweet;
			cr.spicy = RecipeRyouriDataList.Data[i].Spicy;
			cr.rich = RecipeRyouriDataList.Data[i].Rich;
			cr.num = num;
			cr.name = RecipeRyouriDataList.Data[i].NameJa;
			cr.id = RecipeRyouriDataList.Data[i].Id;
			ryouriList.Add(cr);
		}
		
		//ドリンク
        for (int i = 0; i < drinkDataList.Data.Count; ++i)
        {
            num = userData.Drink[i];
            if (num == 0)
            {
                continue;
            }

            CRyouri cr = new CRyouri();
			cr.num = num;
            cr.name = drinkDataList.Data[i].Name; ;
            cr.id = drinkDataList.Data[i].Id;
            drinkList.Add(cr);
        }
        

        for (int i = 0; i < systemScene.RecipeExFoodDataListProp.Data.Count; ++i)
        {
            num = userData.ExFoodRecipe[i];
            if (num == 0)
            {
                continue;
            }

            CRyouri cr = new CRyouri();
			cr.num = num;
            cr.name = systemScene.RecipeExFoodDataListProp.Data[i].Name;
            cr.id = systemScene.RecipeExFoodDataListProp.Data[i].Id;
            recipeExFoodList.Add(cr);
        }
        
        // itemNum follows the category shown now; SetCategory recomputes it when the category
        // changes.
        if( (int)reizoukoList.CategoryProp == (int)ReizoukoList.Category.Ryouri )
		{
			itemNum = ryouriList.Count;
		}
        else if (reizoukoList.CategoryProp == ReizoukoList.Category.Drink)
        {
            itemNum = drinkList.Count;
        }
        else
        {
            itemNum = recipeExFoodList.Count;
        }
			
		// The pool is always platesNumMax plates regardless of itemNum; setup deactivates the ones
		// beyond itemNum.
		platesNum = platesNumMax;
		plates = new GameObject[platesNum];
	
		plateComponent = new ReizoukoPlateComponent[platesNum];
	
	
		texList = new TexInfo[platesNum];
		for(int i=0; i< platesNum; i++)
		{
			texList[i] = new TexInfo();
		}
	
	
		plateLoader = new ResourceLoader<GameObject>[platesNum];
		matLoader = new ResourceLoader<Material>[platesNum];
		for(int i=0; i<platesNum; i++)
		{
			plateLoader[i] = new ResourceLoader<GameObject>();
			matLoader[i] = new ResourceLoader<Material>();
		}
		
		state = State.Loading;
		startLoading();
		
		isAdded = true;
		
		// IsLoaded stays false until setup finishes.
		IsLoaded = false;
	}
	
	//プレート、テクスチャのLoading
	private void startLoading()
	{
		for(int i=0; i< platesNum; i++)
		{	
			// Every slot loads the same plate prefab through its own loader, plus its own
			// material.
			plateLoader[i].StartLoading(this, "common/Prefabs/ReizoukoListPlate");
			matLoader[i].StartLoading(this, matName[i]);
		}
	}

	private void setupData()
	{
		addRyouri();

		// The stored sort type and direction are restored first, and then Sort reorders ryouriList
		// with them.
		reizoukoList.SortType = (ReizoukoList.EnumSortType)userData.ScrollParam.sortType;
		reizoukoList.IsShoujun = userData.ScrollParam.isShoujun;
		reizoukoList.SetSortTypeName(reizoukoList.SortType);
		
		Sort(reizoukoList.SortType, reizoukoList.IsShoujun);
	}

	//setupが呼ばれるのは、単一のリソースなすべてのLoading終了時のみ
	private void setup()
	{
		// BarMover and BarBG must exist in the scene by name when loading finishes.
		scrollBar = GameObject.Find("BarMover");
		scrollBarBg = GameObject.Find("BarBG");
		scrollBarMoverComponent = scrollBar.GetComponent<ScrollBarMoverComponent>();
		scrollBarBgComponent = scrollBarBg.GetComponent<ScrollBarBgComponent>();
		
		scrollBarMoverComponent.ScrollBarRange = 177f;
		
		for (int i = 0; i < platesNum; i++)
		{
			plates[i] = Instantiate (plateLoader[i].Resource) as GameObject;
			plateComponent[i] = plates[i].GetComponent<ReizoukoPlateComponent>();

			plateComponent[i].PlateNo = i;
			
			Material m = matLoader[i].Resource;
			// Each plate's icon renderer gets its slot's material, so plate i uses matName[i].
			plateComponent[i].Icon.GetComponent<MeshRenderer>().material = m;
		}
		
		for(int i=0; i< platesNum; i++)
		{
			// With itemNum 3, plates 3 to 5 are deactivated and plates 0 to 2 are activated.
			if (i >= itemNum)
			{
				plateComponent[i].gameObject.SetActiveRecursively(false);
				continue;
			}
			
			plateComponent[i].gameObject.SetActiveRecursively(true);
		}

		initThis();

		reizoukoList.setCallback();
		// An empty category shows a message looked up by a key that depends on the category.
		if (itemNum == 0)
		{
			string gamenName = string.Empty;
			if ((int)reizoukoList.CategoryProp == (int)ReizoukoList.Category.Ryouri)
			{
				gamenName = "gamen03_000";
			}
            else if (reizoukoList.CategoryProp == ReizoukoList.Category.Drink)
            {
                gamenName = "gamen03_001";
            }
            else
            {
                gamenName = "gamen03_003";
            }

			reizoukoList.SetTextMessage(systemScene.DialogMsgDataListProp.getData(gamenName).Msg);
		}

		IsLoaded = true;
	}
	
	public void DestroySafety()
	{
		// Plate prefab assets are unloaded first; then each plate unloads its icon and destroys
		// itself.
		for(int i=0; i< platesNum; i++)
		{
			if(plateLoader[i] == null)
				continue;
			
			plateLoader[i].UnLoadAsset();
		}
		
		for(int i=0; i< platesNum; i++)
		{
			plateComponent[i].destroySafety();
		}
	}

	//isSelectedがtrue時に選択されたものを取得しに行く
	public RyouriData getRyouriData(int plateNumber)
	{
		// plateNumber is a visible slot, so StartId is added: slot 2 with StartId 7 reads
		// ryouriList[9]. The id is then looked up in the plain, season and recipe note tables in
		// that order until one returns non-null.
		RyouriData rd = systemScene.RyouriDataListProp.getData(ryouriList[plateNumber + StartId].id);
		
		if(rd == null)
		{
			rd = systemScene.SeasonRyouriDataListProp.getData(ryouriList[plateNumber + StartId].id);
		}
		
		if(rd == null)
		{
			rd = systemScene.RecipeRyouriDataListProp.getData(ryouriList[plateNumber + StartId].id);
		}
		
		return rd;
	}

    //isSelectedがtrue時に選択されたものを取得しに行く
	public DrinkData getDrinkData(int plateNumber)
	{
		// The drink id is looked up in the drink table first and the recipe drink table second.
		// The found entry's No then picks the returned element from the table it was found in.
		DrinkData dd = systemScene.DrinkDataListProp.getData(drinkList[plateNumber + StartId].id);
		
		if(dd == null)
		{
			dd = systemScene.RecipeDrinkDataListProp.getData(drinkList[plateNumber + StartId].id);
            return systemScene.RecipeDrinkDataListProp.Data[dd.No];
            
		}
		
		return drinkDataList.Data[dd.No];
	}

    public ExFoodData getExFoodData(int plateNumber)
    {
        // Same lookup pattern, with the recipe ex-food table alone.
        ExFoodData dd = systemScene.RecipeExFoodDataListProp.getData(recipeExFoodList[plateNumber + StartId].id);
        return systemScene.RecipeExFoodDataListProp.Data[dd.No];
    }

    private int paramSum(CRyouri r)
	{
		// Sum of the six parameters, used as the first tie-break in Sort.
		return r.ohukuro + r.hosonaga + r.stamina + r.sweet + r.spicy + r.rich;
	}

	public void Sort(ReizoukoList.EnumSortType st, bool isShoujun)
	{
		// The scroll offset is reset to 0 so the list starts from the first sorted item.
		startId = 0;
		
		ryouriList.Sort( (CRyouri r1, CRyouri r2) => {
			
			int ret = 0;
			// With Sweet ascending, r1.sweet 3 and r2.sweet 5 give -2, so r1 comes first;
			// descending negates this to 2, so r2 comes first. A sort type not listed leaves ret 0
			// and falls through to the tie-breaks.
			switch (st)
			{
				case ReizoukoList.EnumSortType.Ohukuro:
					ret = r1.ohukuro - r2.ohukuro;
					break;
					
				case ReizoukoList.EnumSortType.Hosonaga:
					ret = r1.hosonaga - r2.hosonaga;
					break;
					
				case ReizoukoList.EnumSortType.Stamina:
					ret = r1.stamina - r2.stamina;
					break;
					
				case ReizoukoList.EnumSortType.Sweet:
					ret = r1.sweet - r2.sweet;
					break;
					
				case ReizoukoList.EnumSortType.Spicy:
					ret = r1.spicy - r2.spicy;
					break;
					
				case ReizoukoList.EnumSortType.Rich:
					ret = r1.rich - r2.rich;
					break;
					
				case ReizoukoList.EnumSortType.Num:
					ret = r1.num - r2.num;
					break;
			}

			if (isShoujun == false)
				ret = -ret;

			if (ret != 0)
			{
				return (ret);
			}
			
			//数値の等しい場合はNo順にする
			//デフォルトでは、Idが小さい順だが、降順で最大値だとデフォルトと同じにならない
			int r1Sum = paramSum(r1);
			int r2Sum = paramSum(r2);
			
			// Ties on the chosen key fall back to the parameter sum in the same direction, and
			// then to the id string, ascending or descending with isShoujun.
			ret = r1Sum - r2Sum;
			if (isShoujun == false)
				ret = -ret;
			
			if (ret != 0)
			{
				return (ret);
			}
			
			if (isShoujun)
			{
				return ( r1.id.CompareTo(r2.id) );
			}
			return ( r2.id.CompareTo(r1.id) );
			
		}
		);
		
	}

	public void adjustCellDefault()
	{
		// Redraws from the first item, with the plates starting at plateTopY.
		adjustCell(0, plateTopY, 0.0f);
	}

	public void Sort()
	{
		// Only drinkList is ordered here, by id ascending; then the plates are refilled at the
		// current offset.
		drinkList.Sort( (CRyouri r1, CRyouri r2) => {
			return r1.id.CompareTo(r2.id);
		});
		
		adjustCell(startId, startPos, 0.0f);
	}

	public void SetCategory( ReizoukoList.Category cate)
	{
		// The message is cleared first and set again only when the new category is empty.
		reizoukoList.SetTextMessage(string.Empty);
		
		if((int)cate == (int)ReizoukoList.Category.Ryouri)
		{
			itemNum = ryouriList.Count;
			
			if (itemNum == 0)
				reizoukoList.SetTextMessage(systemScene.DialogMsgDataListProp.getData("gamen03_000").Msg);
		}
        else if (cate == ReizoukoList.Category.Drink)
        {
            itemNum = drinkList.Count;
            if (itemNum == 0)
                reizoukoList.SetTextMessage(systemScene.DialogMsgDataListProp.getData("gamen03_001").Msg);
        }
        else
        {
            itemNum = recipeExFoodList.Count;
            if (itemNum == 0)
                reizoukoList.SetTextMessage(systemScene.DialogMsgDataListProp.getData("gamen03_003").Msg);
        }
		
		// Offset, position and speed are reset. initThis then overwrites startId, startPos and
		// movePos with the values saved for reizoukoList.CategoryProp, not for cate.
		platesNum = platesNumMax;
		startId = 0;
		topY = 0.0f;
		speed = 0.0f;
		startPos = plateTopY;

		initThis();
		
		// Switching to drinks or ex-food runs Sort(), which sorts drinkList and refills the
		// plates.
		if ((int)cate != (int)ReizoukoList.Category.Ryouri)
			Sort();
			
		for(int i=0; i< platesNum; i++)
		{
			if (i >= itemNum)
			{
				plateComponent[i].gameObject.SetActiveRecursively(false);
				continue;
			}
			
			plateComponent[i].gameObject.SetActiveRecursively(true);
		}
	}
	
	private void initThis()
	{
		// Checks only slot 0; when it is null, all three per-category slots are created, and they
		// are indexed by the category's int value.
		if (userData.ScrollParam.reizoukoScrollParam[0] == null)
		{
			for (int i = 0; i < 3; ++i)
			{
				userData.ScrollParam.reizoukoScrollParam[i] = new CScrollParam.CReizoukoScrollParam();
			}
		}
		
		startId = userData.ScrollParam.reizoukoScrollParam[(int)reizoukoList.CategoryProp].StartId;
		startPos = userData.ScrollParam.reizoukoScrollParam[(int)reizoukoList.CategoryProp].StartPos;
		movePos = userData.ScrollParam.reizoukoScrollParam[(int)reizoukoList.CategoryProp].Move;
		
		// With fewer items than the five displayed, for example 3, the list always starts at
		// plateTopY instead of the saved position.
		if (itemNum < platesDispNum)
		{
			startPos = plateTopY;
		}
		
		init();
	}
	
	private TexInfo getPlateIconTexture(string id)
	{
		if(texList == null)
		{
			return null;
		}
		
		for(int i=0; i<platesNum; i++)
		{
			if(texList[i] == null)
			{
				continue;
			}
			// Linear search by exact id; returns the first match, or null when none matches.
			if(texList[i].id.CompareTo(id) == 0)
			{
				return texList[i];
			}
		}
		return null;
		
	}

	//isUseの立ってない（プレートにアサインされていない）Textureは開放  
    //※ 現アタッチ中FlagをOFFにする（notコルーチン）ReLoadの時にフリーズの対応
	private void clearUnusePlateIconTexture()
	{
		if(texList == null)
		{
			return;
		}

		for(int i=0; i<platesNum; i++)
		{
			if(texList[i] == null)
			{
				continue;
			}
			
			// Entries not marked during this adjustCell pass lose their id and texture reference,
			// which frees the slot for addTexList.
			if(texList[i].isUsed == false)
			{
				//関係ないテクスチャなので開放する
                //コルーチン内のNOT条件が安全だけど、再ロードのフリーズを防ぎたい。
                texList[i].id = string.Empty;
				texList[i].isUsed = false;
				texList[i].tex = null;
			}
		}
	}
	
	private void clearUseFlagIconTexture()
	{
		if(texList == null)
		{
			return;
		}
		
		for(int i=0; i<platesNum; i++)
		{
			if(texList[i] == null)
			{
				continue;
			}
			
			// Only the flags are reset; id and tex stay, so reused icons can still be found by
			// getPlateIconTexture.
			texList[i].isUsed = false;
		}
	}

	public bool addTexList(Texture tex, string id)
	{
		if(texList == null)
		{
			return false;
		}
		
		for(int i=0; i<platesNum; i++)
		{
			if(texList[i] == null)
			{
				continue;
			}

			// The first unused slot takes the texture, and the method returns false when all
			// platesNum slots are in use. Ids are not checked for duplicates.
			if(texList[i].isUsed == false)
			{
				texList[i].tex = tex;
				texList[i].id = id;
				texList[i].isUsed = true;
				
				return true;
			}
		}
		
		return false;
	}

	public void SetCollidorActive(bool b)
	{
		for(int i=0; i< platesNum; i++)
		{
			if(plateComponent[i].gameObject.active == false)
			{
				continue;
			}
			
			plateComponent[i].SetCollidorActive(b);
		}
	}
}

/// <summary>
/// Cache slot holding a texture, the id it belongs to, and whether a shown plate uses it in the
/// current pass.
/// </summary>
public class TexInfo
{
	public Texture tex;
	public bool isUsed;
	public string id = string.Empty;
}
