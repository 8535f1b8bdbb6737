/*
 * Registers loaders that fill the game's data lists on a SystemScene. For each kind of data, a
 * downloaded .unity3d bundle is used when ExternalDataLoader reports it usable, otherwise a
 * built-in resource is used. Each call pairs true with an extensionless resource path and false
 * with a .unity3d path. Built-in loaders go into allLoaders and downloaded event files into
 * extLoaders. IsLoaded polls both sets, and SetupData derives the drink and stuff lists only after
 * loading has finished.
 */
using UnityEngine;

public class GameDataLoader
{
    /// <summary>
    /// Number of built-in event files; the loop below registers EventData_0000 up to this count
    /// minus one.
    /// </summary>
    const int resourceEventFileNum = 1;

    private SystemScene systemScene;

    private ResourceLoaders allLoaders = new ResourceLoaders();
    private ResourceLoaders extLoaders = new ResourceLoaders();

    public GameDataLoader() {}

	public void StartLoading(MonoBehaviour mb)
	{
        // Find returns null when no active object has this name, so GetComponent would then throw.
        // The field is assigned before the early return, so SetupData can still use it.
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
        // IsAssetLoaded only marks that the loaders were registered; IsLoaded reports whether they
        // have finished.
        if (systemScene.IsAssetLoaded)
            return;

		InvokeLoadingInner (mb, allLoaders, systemScene);
        InvokeLoadingExt(mb, extLoaders, systemScene);
        systemScene.IsAssetLoaded = true;
	}

    /// <summary>
    /// systemScene stays null if StartLoading never ran, hence the check.
    /// </summary>
    public void Unload()
    {
        allLoaders.UnloadAll();
        extLoaders.UnloadAll();

        if (systemScene != null)
            systemScene.IsAssetLoaded = false;
    }

    public static void InvokeLoadingInner(MonoBehaviour mb, ResourceLoaders loaders, SystemScene setTarget)
    {
		// serverDataPath is shared across languages, while langServerDataPath below changes with
		// the locale.
		string serverDataPath    = "common/";                      //サーバデータか？
		string langServerDataPath= string.Empty;                   //言語別サーバデータパス
		//======================================================================
		//言語サーババスを取得
		//======================================================================
		langServerDataPath = AppHelper.GetLocaleDirName();

        int addSeNameNumber = 0;
        // With number 0, the D2 format gives "common/Audios/Effects/mgs_add_se00.wav.unity3d".
        string filePath = string.Format("common/Audios/Effects/mgs_add_se{0:D2}.wav.unity3d", addSeNameNumber); // 追加SEファイル のパス

        Debug.Log("140217_InvokeLoadingInner()");
        // No built-in fallback exists for this sound; it is registered only when the external
        // bundle is usable.
        if (ExternalDataLoader.GetIsUseExtData(filePath))
        {
            Debug.Log("140217_GetIsExtData() == true");
            loaders.AddLoader<AudioClip>(mb, filePath, false, (AudioClip res) => {
                SystemScene.aamc.LoadAddSe(addSeNameNumber, res);
            });
        }

		// The external list is added to, not swapped for, the built-in list: the built-in list
		// below is always loaded into its own property.
		if (ExternalDataLoader.GetIsUseExtData (langServerDataPath + "OshiraseDataExt.unity3d"))
        {
			setTarget.ClearOshiraseDataListExt();

			loaders.AddLoader<OshiraseDataList>(mb, langServerDataPath + "OshiraseDataExt.unity3d", false, (OshiraseDataList res) => {
				setTarget.OshiraseDataListExtProp = res;
			});
		}

		loaders.AddLoader<OshiraseDataList>(mb, langServerDataPath + "OshiraseDataInner", true, (OshiraseDataList res) => {
			setTarget.OshiraseDataListInnerProp = res;
		});

        // アイテムデータの読み込み
		if (ExternalDataLoader.GetIsUseExtData (langServerDataPath + "ItemData.unity3d"))
        {
            // In this and each later choice, the Clear call runs only on the external branch,
            // before that loader is registered.
            setTarget.ClearItemDataList();

			loaders.AddLoader<ItemDataList>(mb, langServerDataPath + "ItemData.unity3d", false, (ItemDataList res) => {
                setTarget.ItemDataListProp = res;
            });
        }
        else
        {
			loaders.AddLoader<ItemDataList>(mb, langServerDataPath + "ItemData", true, (ItemDataList res) =>{
                setTarget.ItemDataListProp = res;
            });
        }

        // マップデータの読み込み
		if (ExternalDataLoader.GetIsUseExtData (langServerDataPath + "MapData.unity3d"))
        {
            setTarget.ClearMapDataList();

			loaders.AddLoader<MapDataList>(mb, langServerDataPath + "MapData.unity3d", false, (MapDataList res) => {
                setTarget.MapDataListProp = res;
            });
        }
        else
        {
			loaders.AddLoader<MapDataList>(mb, langServerDataPath + "MapData", true, (MapDataList res) =>
            {
                setTarget.MapDataListProp = res;
            });
        }

        if (ExternalDataLoader.GetIsUseExtData(serverDataPath + "StuffData.unity3d"))
        {
            setTarget.ClearStuffDataList();

            loaders.AddLoader<StuffDataList>(mb, serverDataPath + "StuffData.unity3d", false, (StuffDataList res) => {
                setTarget.StuffDataListProp = res;
            });
        }
        else
        {
			loaders.AddLoader<StuffDataList>(mb, serverDataPath + "StuffData", true, (StuffDataList res) => {
                setTarget.StuffDataListProp = res;
            });
        }

		// RyouriData and SeasonRyouriData, like KamauMsgData and ObachanData, always come from
		// built-in resources.
		loaders.AddLoader<RyouriDataList>(mb, langServerDataPath + "RyouriData", true, (RyouriDataList res) => {
            setTarget.RyouriDataListProp = res;
        });

		if (ExternalDataLoader.GetIsUseExtData (langServerDataPath + "RecipeRyouriData.unity3d"))
        {
            setTarget.ClearRecipeRyouriDataList();

			// Loads into RyouriDataList, the same type as RyouriData, but into the separate
			// RecipeRyouri property.
			loaders.AddLoader<RyouriDataList>(mb, langServerDataPath + "RecipeRyouriData.unity3d", false, (RyouriDataList res) => {
                setTarget.RecipeRyouriDataListProp = res;
            });
        }
        else
        {
			loaders.AddLoader<RyouriDataList>(mb, langServerDataPath + "RecipeRyouriData", true, (RyouriDataList res) => {
                setTarget.RecipeRyouriDataListProp = res;
            });
        }
		loaders.AddLoader<RyouriDataList>(mb, langServerDataPath + "SeasonRyouriData", true, (RyouriDataList res) => {
            setTarget.SeasonRyouriDataListProp = res;
        });


        // 進化データの読み込み
		if (ExternalDataLoader.GetIsUseExtData (langServerDataPath + "ShinkaData.unity3d"))
        {
            setTarget.ClearShinkaDataList();

			loaders.AddLoader<ShinkaDataList>(mb, langServerDataPath + "ShinkaData.unity3d", false, (ShinkaDataList res) => {
                setTarget.ShinkaDataListProp = res;
            });
        }
        else
        {
			loaders.AddLoader<ShinkaDataList>(mb, langServerDataPath + "ShinkaData", true, (ShinkaDataList res) => {
                setTarget.ShinkaDataListProp = res;
            });

        }

        // レベルデータの読み込み
        if (ExternalDataLoader.GetIsUseExtData(serverDataPath + "LevelData.unity3d"))
        {
            setTarget.ClearLevelDataList();

            loaders.AddLoader<LevelDataList>(mb, serverDataPath + "LevelData.unity3d", false, (LevelDataList res) => {
                setTarget.LevelDataListProp = res;
            });
        }
        else
        {
			loaders.AddLoader<LevelDataList>(mb, serverDataPath + "LevelData", true, (LevelDataList res) => {
                setTarget.LevelDataListProp = res;
            });

        }

        // 会話データの読み込み
		loaders.AddLoader<KamauMsgDataList>(mb, langServerDataPath + "KamauMsgData", true, (KamauMsgDataList res) =>
		{
            setTarget.MsgDataListProp = res;
        });

		// おばちゃんデータの読み込み
		loaders.AddLoader<ObachanDataList>(mb, langServerDataPath + "ObachanData", true, (ObachanDataList res) => {
			setTarget.ObachanDataListProp = res;
		});

		
		if (ExternalDataLoader.GetIsUseExtData (serverDataPath + "HakenBgData.unity3d"))
		{
			setTarget.ClearHakenBgDataList();
			
			loaders.AddLoader<HakenBgDataList>(mb, serverDataPath + "HakenBgData.unity3d", false, (HakenBgDataList res) => {
				setTarget.HakenBgDataListProp = res;
			});
		}
		else
		{
			
			loaders.AddLoader<HakenBgDataList>(mb, serverDataPath + "HakenBgData", true, (HakenBgDataList res) => {
				setTarget.HakenBgDataListProp = res;
			});
		}

		// レシピデータの読み込み
		if (ExternalDataLoader.GetIsUseExtData(langServerDataPath + "RecipeData.unity3d"))
		{
			setTarget.ClearRecipeDataList();
			
			loaders.AddLoader<RecipeDataList>(mb, langServerDataPath + "RecipeData.unity3d", false, (RecipeDataList res) => {
				setTarget.RecipeDataListProp = res;
			});
		}
		else
		{
			
			loaders.AddLoader<RecipeDataList>(mb, langServerDataPath + "RecipeData", true, (RecipeDataList res) => {
				setTarget.RecipeDataListProp = res;
			});
			
		}
		
		//現在作っている例外案件のデータ140318作業分
		if (ExternalDataLoader.GetIsUseExtData(langServerDataPath + "RecipeExFoodData.unity3d"))
		{
			setTarget.ClearRecipeExFoodDataList();
			
			loaders.AddLoader<RecipeExFoodDataList>(mb, langServerDataPath + "RecipeExFoodData.unity3d", false, (RecipeExFoodDataList res) => {
				setTarget.RecipeExFoodDataListProp = res;
			});
		}
		else
		{
			
			loaders.AddLoader<RecipeExFoodDataList>(mb, langServerDataPath + "RecipeExFoodData", true, (RecipeExFoodDataList res) => {
				setTarget.RecipeExFoodDataListProp = res;
			});
			
		}
		
		if (ExternalDataLoader.GetIsUseExtData(langServerDataPath + "MemoryData.unity3d"))
		{
			setTarget.ClearMemoryDataList();
			
			loaders.AddLoader<MemoryDataList>(mb, langServerDataPath + "MemoryData.unity3d", false, (MemoryDataList res) => {
				setTarget.MemoryDataListProp = res;
			});
		}
		else
		{
			
			loaders.AddLoader<MemoryDataList>(mb, langServerDataPath + "MemoryData", true, (MemoryDataList res) => {
				setTarget.MemoryDataListProp = res;
			});
			
		}
		
		
		//もぐちゃん分も！
		
		if (ExternalDataLoader.GetIsUseExtData(serverDataPath + "MoguUpdateData.unity3d"))
		{
			setTarget.ClearMoguUpdateDataList();
			
			loaders.AddLoader<MoguUpdateDataList>(mb, serverDataPath + "MoguUpdateData.unity3d", false, (MoguUpdateDataList res) => {
				setTarget.MoguUpdateDataListProp = res;
			});
		}
		else
		{
			
			loaders.AddLoader<MoguUpdateDataList>(mb, serverDataPath + "MoguUpdateData", true, (MoguUpdateDataList res) => {
				setTarget.MoguUpdateDataListProp = res;
			});
		}
		
		//もぐちゃん分も！
		
		if (ExternalDataLoader.GetIsUseExtData(serverDataPath + "ShinkaReqEventData.unity3d"))
		{
			setTarget.ClearShinkaReqEventDataList();
			
			loaders.AddLoader<ShinkaReqEventDataList>(mb, serverDataPath + "ShinkaReqEventData.unity3d", false, (ShinkaReqEventDataList res) => {
				setTarget.ShinkaReqEventDataListProp = res;
			});
		}

		// Like ShinkaReqEventData above, KaguData has no built-in fallback. Without a usable
		// external bundle, neither the Clear call nor a loader runs.
		if (ExternalDataLoader.GetIsUseExtData(langServerDataPath + "KaguData.unity3d"))
		{
			setTarget.ClearKaguDataList();
			
			loaders.AddLoader<KaguDataList>(mb, langServerDataPath + "KaguData.unity3d", false, (KaguDataList res) => {
				setTarget.KaguDataListProp = res;
			});
		}

        // 画像縦横幅データの読み込み
        loaders.AddLoader<StoryImgLocalizeDataList>(mb, "common/" + "StoryImgLocalizeData", true, (StoryImgLocalizeDataList res) => {
            setTarget.StoryImgLocalizeDataListProp = res;
        });

        // イベントデータの読み込み お仕事とチャレンジは別枠に!

        for (int i = 0; i < resourceEventFileNum; i++)
        {
            // This runs inside the loop, so it clears before each built-in event file is
            // registered. Downloaded event files from InvokeLoadingExt also feed
            // EventDataParentListProp.Set.
            setTarget.ClearEventDataParentList();
            int cnt = i;
            // For cnt 0 this gives "EventData_0000".
            string no = string.Format("EventData_{0:0000}", cnt);
			loaders.AddLoader<EventDataList>(mb, langServerDataPath + no, true, (EventDataList res) => {
                setTarget.EventDataParentListProp.Set(res);
            });
            Debug.Log("IntEventDataListPath : " + langServerDataPath + no);
        }
    }
    /// <summary>
    /// Registers nothing when DLC is off or an external-data-lost error is recorded.
    /// </summary>
    public static void InvokeLoadingExt(MonoBehaviour mb, ResourceLoaders loaders, SystemScene setTarget)
    {
        // 外部アセットの読み込み
        if (AppHelper.GetUserData().IsUseDLC == false)
            return;

        if (AppHelper.GetUserData().IsExtDataLostError == true)
            return;

		string localStr = string.Empty;       //言語名取得
		
		//======================================================================
		//言語サーババスを取得;
		//======================================================================
		localStr = AppHelper.GetLocaleDirName();
		
        string XMLPath = localStr + "XML/";
        string path = ExternalDataLoader.GetExtDataRootPath() + "/" + XMLPath;
        // If the locale's XML directory has not been downloaded, no loader is added to extLoaders.
        if (System.IO.Directory.Exists(path))
        { // アセットがダウンロードされているとき
            
            string[] fname = System.IO.Directory.GetFiles(path);
            foreach (string s in fname)
            {
                string fn = getFileName(s);
                // Example: ".../XML/EventData_0003.unity3d" gives fn "EventData_0003", which is
                // loaded as XMLPath + "EventData_0003.unity3d". The extension check ignores case.
                if (fn.Contains("EventData_") && s.ToLower().EndsWith(".unity3d"))
                {
                    loaders.AddLoader<EventDataList>(mb, XMLPath+fn+".unity3d", false, (EventDataList res) =>
                    {
                        setTarget.EventDataParentListProp.Set(res);
						Debug.Log("res "+res);
                    });
                    Debug.Log("ExtEventDataListPath : " + XMLPath);
                }
            }
        }
    }

    public bool IsLoaded()
    {
        bool r1 = allLoaders.IsAllDone();
        bool r2 = extLoaders.IsAllDone();

        return r1 && r2;
    }

	/// <summary>
	/// Call this only after IsLoaded is true, since it reads ItemDataListProp and
	/// RecipeExFoodDataListProp.
	/// </summary>
	public void SetupData()
	{
		//飲み物データを飲み物データのリストを作る
		DrinkDataList drinkList = new DrinkDataList();
		drinkList.Set(systemScene.ItemDataListProp);
		systemScene.DrinkDataListProp = drinkList;
		systemScene.RecipeExFoodDataListProp.SetRecipeExFood(systemScene.ItemDataListProp);
		// Appends to the stuff lists without clearing them, so a second SetupData adds duplicate
		// IDs.
		createStuffItemIdList(); // 素材IDリストの作成!
		Debug.Log("systemScene.EventDataParentListProp.Data.Count = " + systemScene.EventDataParentListProp.Data.Count);
	}

	static string getFileName(string path)
	{
		string fileName = getFileNameExt (path);
		// Only the last extension is removed. A name with no dot gives index -1, and Substring
		// then throws ArgumentOutOfRangeException.
		int index = fileName.LastIndexOf(".");
		fileName = fileName.Substring (0, index);
		return fileName;
	}
	
	static string getFileNameExt(string path)
	{
		// With no "/", the index is -1 and the whole string is returned.
		int index = path.LastIndexOf( "/" );
		string fileName = path.Substring(index + 1);
		return fileName;
	}

	// 素材のIDリストを作る
	private void createStuffItemIdList()
	{
		for( int i=0; i<systemScene.ItemDataListProp.Data.Count; ++i )
		{
			string id_ = systemScene.ItemDataListProp.Data[i].ItemId;
			// Substring throws for IDs shorter than three characters.
			if( id_ . Substring(0, 3).CompareTo( "fd_" ) == 0 )
			{
				// 素材は、fd_stuff_001 (海水) と、fd_stuff_002 (塩分)は、使わない
				if( id_ . CompareTo( "fd_stuff_001" ) == 0 ||
				   id_ . CompareTo( "fd_stuff_002" ) == 0 )
				{
					continue;
				}
				// Example: Teku 2999 goes to the cheap list, and Teku 3000 goes to the expensive
				// list.
				if( systemScene.ItemDataListProp.Data[i].Teku < 3000 )
				{  // Listの分け方
					systemScene.StuffItemIdListCheap.Add( id_ );
				}else
				{
					systemScene.StuffItemIdListExpensive.Add( id_ );
				}
			}
		}
		Debug.Log("140217_cheapNum = "+systemScene.StuffItemIdListCheap.Count);
		Debug.Log("140217_expensiveNum = "+systemScene.StuffItemIdListExpensive.Count);
	}


}
