/*
 * Root controller for the app: on awake it looks up shared objects, publishes them through static
 * fields, and starts loading the title scene. A state machine in onUpdate polls asynchronous
 * resource loaders. Loading instantiates the common objects and the scene once both loaders
 * finish. LoadingDialog and LoadingDekiagariWindow each instantiate a dialog and then return to
 * Update, where open dialogs receive mouse and back-key input. Every frame it also measures
 * elapsed UTC seconds against startTime to drive the user data's Manpuku updates. Game data lists
 * live here behind write-once properties paired with Clear methods.
 */
using LocalExt;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SystemScene : LocalMono
{
	public SimplePolygon BeeConnectMekakushi;

	/// <summary>
	/// Drives the switch in onUpdate; the new modifier hides a base member of the same name.
	/// </summary>
	private new SystemScene.State state;

	/// <summary>
	/// MaxValue marks that no frame has run yet, so RenjituCheck is skipped on the first update.
	/// </summary>
	private DateTime prevFrameDate = DateTime.MaxValue;

	/// <summary>
	/// UTC reference for the elapsed-seconds count in onUpdate, reset each time updateManpuku runs.
	/// </summary>
	private DateTime startTime;

	/// <summary>
	/// Elapsed-seconds value from the previous frame, so updateManpuku only fires when the
	/// whole-second count has changed.
	/// </summary>
	private int prevSecond;

	public List<string> StuffItemIdListExpensive = new List<string>();

	public List<string> StuffItemIdListCheap = new List<string>();

	/// <summary>
	/// Recipe looked up by OpenDekiagariDialog and handed to the window once its prefab has loaded.
	/// </summary>
	private RecipeData rd;

	/// <summary>
	/// Loads the common InstantiateObjects prefab alongside every scene load in changeScene.
	/// </summary>
	private ResourceLoader<GameObject> instantiateObjLoader = new ResourceLoader<GameObject>();

	/// <summary>
	/// Holds the dialog text from the Open call until the prefab finishes loading and setupDialog
	/// or setupDekiagariDialog applies it.
	/// </summary>
	private string message = string.Empty;

	private ItemDataList itemDataList;

	private MapDataList shukakuDataList;

	private StuffDataList stuffDataList;

	private RyouriDataList ryouriDataList;

	private RyouriDataList recipeRyouriDataList;

	private RyouriDataList seasonRyouriDataList;

	private DrinkDataList drinkDataList;

	private ShinkaDataList shinkaDataList;

	private ShinkaReqEventDataList shinkaReqEventDataList;

	private KaguDataList kaguDataList;

	private LevelDataList levelDataList;

	private KamauMsgDataList msgDataList;

	private DialogMsgDataList dialogMsgDataList;

	private ObachanDataList obachanDataList;

	private HakenBgDataList hakenBgDataList;

	private RecipeDataList recipeDataList;

	private RecipeDrinkDataList recipeDrinkDataList;

	private RecipeExFoodDataList recipeExFoodDataList;

	private MemoryDataList memoryDataList;

	private MoguUpdateDataList moguUpdateDataList;

	private StoryImgLocalizeDataList storyImgLocalizeDataList;

	private EventDataParentList eventDataList;

	private OshiraseDataList oshiraseDataListInner;

	private OshiraseDataList oshiraseDataListExt;

	private Material gamenAllMat;

	public GameDataLoader gameDataLoader = new GameDataLoader();

	private ResourceLoader<GameObject> sceneLoader;

	private ResourceLoader<GameObject> dialogLoader;

	private ResourceLoader<GameObject> dekiagariDialogLoader;

	/// <summary>
	/// Shared by both dialog kinds, so the callback from the most recent Open call is the one run
	/// on close.
	/// </summary>
	private Action onDialogClose;

	/// <summary>
	/// Guards the dialog-loading states so the dialog is set up only once per Open call.
	/// </summary>
	private bool isDialogLoaded;

	/// <summary>
	/// Instance of the most recently set-up dialog of either kind; destroySafetyDialog destroys it.
	/// </summary>
	private GameObject go;

	private MessageDialogCode dialog;

	private DekiagariWindowCode dekiagariDialog;

	private UserData userData;

	public bool IsAssetLoaded;

	private DebugDisplay debugDisplay;

	public bool IsDevelopping;

	public static bool IsExtDataReset = false;

	/// <summary>
	/// Common objects instantiated with each scene and destroyed again at the start of changeScene.
	/// </summary>
	public static GameObject InstantiateObjects = null;

	public static ExternalDataLoader ExtDataLoader = new ExternalDataLoader();

	public static MonoBehaviour ForCoroutineObj = null;

	public static ExternalAssetBundleMaster ExtAssetBundleMaster = new ExternalAssetBundleMaster();

	public static int OshiraseEventNo = -1;

	public static string StoryNextScenePath
	{
		get;
		set;
	}

	public DebugDisplay DebugDisp
	{
		get
		{
			return this.debugDisplay;
		}
	}

	public GameObject CurrentScene;

	public DateTime StartTime
	{
		get
		{
			return this.startTime;
		}
		set
		{
			this.startTime = value;
		}
	}

	public Material GamenAllMat
	{
		get
		{
			return this.gamenAllMat;
		}
		set
		{
			this.gamenAllMat = value;
		}
	}

	/// <summary>
	/// This setter and those of the data-list properties below ignore assignments while a list is
	/// already held; to replace a list, call its Clear method first, where one exists.
	/// </summary>
	public OshiraseDataList OshiraseDataListInnerProp
	{
		get
		{
			return this.oshiraseDataListInner;
		}
		set
		{
			if (this.oshiraseDataListInner != null)
			{
				return;
			}
			this.oshiraseDataListInner = value;
		}
	}

	public OshiraseDataList OshiraseDataListExtProp
	{
		get
		{
			return this.oshiraseDataListExt;
		}
		set
		{
			if (this.oshiraseDataListExt != null)
			{
				return;
			}
			this.oshiraseDataListExt = value;
		}
	}

	public ItemDataList ItemDataListProp
	{
		get
		{
			return this.itemDataList;
		}
		set
		{
			if (this.itemDataList != null)
			{
				return;
			}
			this.itemDataList = value;
		}
	}

	public MapDataList MapDataListProp
	{
		get
		{
			return this.shukakuDataList;
		}
		set
		{
			if (this.shukakuDataList != null)
			{
				return;
			}
			this.shukakuDataList = value;
		}
	}

	public StuffDataList StuffDataListProp
	{
		get
		{
			return this.stuffDataList;
		}
		set
		{
			if (this.stuffDataList != null)
			{
				return;
			}
			this.stuffDataList = value;
		}
	}

	public RyouriDataList RecipeRyouriDataListProp
	{
		get
		{
			return this.recipeRyouriDataList;
		}
		set
		{
			if (this.recipeRyouriDataList != null)
			{
				return;
			}
			this.recipeRyouriDataList = value;
		}
	}

	public RyouriDataList RyouriDataListProp
	{
		get
		{
			return this.ryouriDataList;
		}
		set
		{
			if (this.ryouriDataList != null)
			{
				return;
			}
			this.ryouriDataList = value;
		}
	}

	public RyouriDataList SeasonRyouriDataListProp
	{
		get
		{
			return this.seasonRyouriDataList;
		}
		set
		{
			if (this.seasonRyouriDataList != null)
			{
				return;
			}
			this.seasonRyouriDataList = value;
		}
	}

	public DrinkDataList DrinkDataListProp
	{
		get
		{
			return this.drinkDataList;
		}
		set
		{
			if (this.drinkDataList != null)
			{
				return;
			}
			this.drinkDataList = value;
		}
	}

	public ShinkaDataList ShinkaDataListProp
	{
		get
		{
			return this.shinkaDataList;
		}
		set
		{
			if (this.shinkaDataList != null)
			{
				return;
			}
			this.shinkaDataList = value;
		}
	}

	public ShinkaReqEventDataList ShinkaReqEventDataListProp
	{
		get
		{
			return this.shinkaReqEventDataList;
		}
		set
		{
			if (this.shinkaReqEventDataList != null)
			{
				return;
			}
			this.shinkaReqEventDataList = value;
		}
	}

	public KaguDataList KaguDataListProp
	{
		get
		{
			return this.kaguDataList;
		}
		set
		{
			if (this.kaguDataList != null)
			{
				return;
			}
			this.kaguDataList = value;
		}
	}

	public LevelDataList LevelDataListProp
	{
		get
		{
			return this.levelDataList;
		}
		set
		{
			if (this.levelDataList != null)
			{
				return;
			}
			this.levelDataList = value;
		}
	}

	public KamauMsgDataList MsgDataListProp
	{
		get
		{
			return this.msgDataList;
		}
		set
		{
			if (this.msgDataList != null)
			{
				return;
			}
			this.msgDataList = value;
		}
	}

	public DialogMsgDataList DialogMsgDataListProp
	{
		get
		{
			return this.dialogMsgDataList;
		}
		set
		{
			if (this.dialogMsgDataList != null)
			{
				return;
			}
			this.dialogMsgDataList = value;
		}
	}

	public ObachanDataList ObachanDataListProp
	{
		get
		{
			return this.obachanDataList;
		}
		set
		{
			if (this.obachanDataList != null)
			{
				return;
			}
			this.obachanDataList = value;
		}
	}

	public HakenBgDataList HakenBgDataListProp
	{
		get
		{
			return this.hakenBgDataList;
		}
		set
		{
			if (this.hakenBgDataList != null)
			{
				return;
			}
			this.hakenBgDataList = value;
		}
	}

	public RecipeDataList RecipeDataListProp
	{
		get
		{
			return this.recipeDataList;
		}
		set
		{
			if (this.recipeDataList != null)
			{
				return;
			}
			this.recipeDataList = value;
		}
	}

	public RecipeDrinkDataList RecipeDrinkDataListProp
	{
		get
		{
			return this.recipeDrinkDataList;
		}
		set
		{
			if (this.recipeDrinkDataList != null)
			{
				return;
			}
			this.recipeDrinkDataList = value;
		}
	}

	public RecipeExFoodDataList RecipeExFoodDataListProp
	{
		get
		{
			return this.recipeExFoodDataList;
		}
		set
		{
			if (this.recipeExFoodDataList != null)
			{
				return;
			}
			this.recipeExFoodDataList = value;
		}
	}

	public MoguUpdateDataList MoguUpdateDataListProp
	{
		get
		{
			return this.moguUpdateDataList;
		}
		set
		{
			if (this.moguUpdateDataList != null)
			{
				return;
			}
			this.moguUpdateDataList = value;
		}
	}

	public StoryImgLocalizeDataList StoryImgLocalizeDataListProp
	{
		get
		{
			return this.storyImgLocalizeDataList;
		}
		set
		{
			if (this.storyImgLocalizeDataList != null)
			{
				return;
			}
			this.storyImgLocalizeDataList = value;
		}
	}

	public MemoryDataList MemoryDataListProp
	{
		get
		{
			return this.memoryDataList;
		}
		set
		{
			if (this.memoryDataList != null)
			{
				return;
			}
			this.memoryDataList = value;
		}
	}

	public EventDataParentList EventDataParentListProp
	{
		get
		{
			return this.eventDataList;
		}
		set
		{
			if (this.eventDataList != null)
			{
				return;
			}
			this.eventDataList = value;
		}
	}

	/// <summary>
	/// These statics are assigned only in onAwake, so code such as ReizoukoScene.onAwake that uses
	/// fpp depends on SystemScene having awakened first.
	/// </summary>
	public static FadingPlainPolygon fpp;

	public static AppAudioMasterComponent aamc;

	public static SystemScene sys;

	public FadingPlainPolygon Fpp
	{
		get
		{
			return SystemScene.fpp;
		}
	}

	/// <summary>
	/// Empties the held list's Data and drops the reference so the property setter will accept a
	/// new list; the Clear methods below follow the same pattern and do nothing when no list is
	/// held.
	/// </summary>
	public void ClearOshiraseDataListExt()
	{
		if (this.oshiraseDataListExt == null)
		{
			return;
		}
		this.oshiraseDataListExt.Data.Clear();
		this.oshiraseDataListExt = null;
	}

	public void ClearItemDataList()
	{
		if (this.itemDataList == null)
		{
			return;
		}
		this.itemDataList.Data.Clear();
		this.itemDataList = null;
	}

	public void ClearMapDataList()
	{
		if (this.shukakuDataList == null)
		{
			return;
		}
		this.shukakuDataList.Data.Clear();
		this.shukakuDataList = null;
	}

	public void ClearStuffDataList()
	{
		if (this.stuffDataList == null)
		{
			return;
		}
		this.stuffDataList.Data.Clear();
		this.stuffDataList = null;
	}

	public void ClearRecipeRyouriDataList()
	{
		if (this.recipeRyouriDataList == null)
		{
			return;
		}
		this.recipeRyouriDataList.Data.Clear();
		this.recipeRyouriDataList = null;
	}

	public void ClearShinkaDataList()
	{
		if (this.shinkaDataList == null)
		{
			return;
		}
		this.shinkaDataList.Data.Clear();
		this.shinkaDataList = null;
	}

	public void ClearShinkaReqEventDataList()
	{
		if (this.shinkaReqEventDataList == null)
		{
			return;
		}
		this.shinkaReqEventDataList.Data.Clear();
		this.shinkaReqEventDataList = null;
	}

	public void ClearKaguDataList()
	{
		if (this.kaguDataList == null)
		{
			return;
		}
		this.kaguDataList.Data.Clear();
		this.kaguDataList = null;
	}

	public void ClearLevelDataList()
	{
		if (this.levelDataList == null)
		{
			return;
		}
		this.levelDataList.Data.Clear();
		this.levelDataList = null;
	}

	public void ClearDialogMsgDataList()
	{
		if (this.dialogMsgDataList == null)
		{
			return;
		}
		this.dialogMsgDataList.Data.Clear();
		this.dialogMsgDataList = null;
	}

	public void ClearHakenBgDataList()
	{
		if (this.hakenBgDataList == null)
		{
			return;
		}
		this.hakenBgDataList.Data.Clear();
		this.hakenBgDataList = null;
	}

	public void ClearRecipeDataList()
	{
		if (this.recipeDataList == null)
		{
			return;
		}
		this.recipeDataList.Data.Clear();
		this.recipeDataList = null;
	}

	public void ClearRecipeExFoodDataList()
	{
		if (this.recipeExFoodDataList == null)
		{
			return;
		}
		this.recipeExFoodDataList.Data.Clear();
		this.recipeExFoodDataList = null;
	}

	public void ClearMoguUpdateDataList()
	{
		if (this.moguUpdateDataList == null)
		{
			return;
		}
		this.moguUpdateDataList.Data.Clear();
		this.moguUpdateDataList = null;
	}

	public void ClearStoryImgLocalizeDataList()
	{
		if (this.storyImgLocalizeDataList == null)
		{
			return;
		}
		this.storyImgLocalizeDataList.Data.Clear();
		this.storyImgLocalizeDataList = null;
	}

	public void ClearMemoryDataList()
	{
		if (this.memoryDataList == null)
		{
			return;
		}
		this.memoryDataList.Data.Clear();
		this.memoryDataList = null;
	}

	/// <summary>
	/// Empties the list's Data but keeps the reference, so EventDataParentListProp returns the same
	/// object and its setter still ignores new values.
	/// </summary>
	public void ClearEventDataParentList()
	{
		if (this.eventDataList == null)
		{
			return;
		}
		this.eventDataList.Data.Clear();
	}

	/// <summary>
	/// Does nothing if the polygon reference is null; otherwise it also sets DirtyFlag along with
	/// the visibility.
	/// </summary>
	public void SetBeeConnectMekakushiVisible(bool b)
	{
		if (this.BeeConnectMekakushi == null)
		{
			return;
		}
		this.BeeConnectMekakushi.visible = b;
		this.BeeConnectMekakushi.DirtyFlag = true;
	}

	protected override void onAwake()
	{
		// Set before changeScene below, which switches the state to Loading in the same call.
		this.state = SystemScene.State.Update;
		Input.gyro.enabled = false;
		Application.targetFrameRate = 30;
		base.onAwake();
		// GameObject.Find returns null when no object has the name, so each of these lookups
		// throws if the object is absent.
		this.BeeConnectMekakushi = GameObject.Find("BeeConnectMekakushi").GetComponent<SimplePolygon>();
		this.SetBeeConnectMekakushiVisible(false);
		// The loaders must exist before changeScene runs, because it starts loading through
		// sceneLoader and instantiateObjLoader.
		this.sceneLoader = new ResourceLoader<GameObject>();
		this.dialogLoader = new ResourceLoader<GameObject>();
		this.dekiagariDialogLoader = new ResourceLoader<GameObject>();
		SystemScene.ForCoroutineObj = GameObject.Find("ForCoroutine").GetComponent<MonoBehaviour>();
		SystemScene.fpp = GameObject.Find("GlobalFader").GetComponent<FadingPlainPolygon>();
		SystemScene.aamc = GameObject.Find("AppAudioMaster").GetComponent<AppAudioMasterComponent>();
		SystemScene.sys = this;
		this.changeScene("common/Prefabs/Scenes/TitleSceneRoot");
		// onUpdate dereferences userData every frame without a null check, so it must be set here
		// in onAwake.
		this.userData = AppHelper.GetUserData();
		DateTime utcNow = DateTime.UtcNow;
		this.startTime = utcNow;
		// Outside debug mode debugDisplay stays null, and so does DebugDisp.
		if (DebugFlgChecker.IsDebugMode)
		{
			this.debugDisplay = GameObject.Find("SystemScene").GetComponent<DebugDisplay>();
		}
	}

	/// <summary>
	/// Called from onUpdate only after both loaders report done; only the scene loader's asset is
	/// unloaded after instancing.
	/// </summary>
	private void setupScene()
	{
		SystemScene.InstantiateObjects = (UnityEngine.Object.Instantiate(this.instantiateObjLoader.Resource) as GameObject);
		this.CurrentScene = (UnityEngine.Object.Instantiate(this.sceneLoader.Resource) as GameObject);
		MonoBehaviour.print("ChangeScene :: " + this.sceneLoader.Resource);
		this.sceneLoader.UnLoadAsset();
	}

	/// <summary>
	/// Destroys the current scene and common objects, then starts both loads. The state becomes
	/// Loading, so dialogs get no input until onUpdate's Loading case returns it to Update. It also
	/// saves instance data on every scene change.
	/// </summary>
	public void changeScene(string path)
	{
		LocalMono.destroySafety(this.CurrentScene);
		LocalMono.destroySafety(SystemScene.InstantiateObjects);
		this.sceneLoader.StartLoading(this, path);
		this.instantiateObjLoader.StartLoading(this, "common/Prefabs/InstantiateObjects");
		// Runs after the old instances are handed to destroySafety, releasing assets no longer
		// referenced, and then forces a managed collection.
		Resources.UnloadUnusedAssets();
		GC.Collect();
		this.state = SystemScene.State.Loading;
		MonoBehaviour.print("SaveInstanceData :: ChangeScene");
		GameDataInstance.TryLoad().SaveInstanceData();
	}

	/// <summary>
	/// The reset runs inside the delegate given to PrepareFadeInState. Until it runs, dialog stays
	/// set and OpenDialog keeps returning early. onDialogClose is invoked without a null check, so
	/// the callback passed to Open must be non-null.
	/// </summary>
	private void onCloseDialog()
	{
		SystemScene.fpp.PrepareFadeInState(delegate
		{
			this.dialog = null;
			this.dialogLoader.UnLoadAsset();
			this.onDialogClose();
		});
	}

	private void onCloseDekiagariDialog()
	{
		SystemScene.fpp.PrepareFadeInState(delegate
		{
			this.dekiagariDialog = null;
			this.dekiagariDialogLoader.UnLoadAsset();
			this.onDialogClose();
		});
	}

	/// <summary>
	/// Wires OnClose back to onCloseDialog and starts a half fade-out. The loader's asset stays
	/// loaded until the dialog closes.
	/// </summary>
	private void setupDialog()
	{
		this.go = (UnityEngine.Object.Instantiate(this.dialogLoader.Resource) as GameObject);
		this.dialog = this.go.GetComponent<MessageDialogCode>();
		this.dialog.SetDialogMessage(this.message);
		this.dialog.OnClose = delegate
		{
			this.onCloseDialog();
		};
		SystemScene.fpp.PrepareHalfFadeOutState(delegate
		{
		});
	}

	/// <summary>
	/// Same setup as setupDialog, but it also passes the recipe stored by OpenDekiagariDialog to
	/// the window.
	/// </summary>
	private void setupDekiagariDialog()
	{
		this.go = (UnityEngine.Object.Instantiate(this.dekiagariDialogLoader.Resource) as GameObject);
		this.dekiagariDialog = this.go.GetComponent<DekiagariWindowCode>();
		this.dekiagariDialog.SetDialogMessage(this.message);
		this.dekiagariDialog.SetInfo(this.rd);
		this.dekiagariDialog.OnClose = delegate
		{
			this.onCloseDekiagariDialog();
		};
		SystemScene.fpp.PrepareHalfFadeOutState(delegate
		{
		});
	}

	/// <summary>
	/// Only records the request and starts the prefab load; onUpdate's LoadingDialog case
	/// instantiates the dialog once the loader is done. The early return applies only once a dialog
	/// instance already exists.
	/// </summary>
	public void OpenDialog(string mes, bool isKaigyou, Action odc)
	{
		if (this.dialog != null)
		{
			return;
		}
		// When isKaigyou is true, the text is reformatted with Kaigyou(13, 25) before it is shown.
		if (isKaigyou)
		{
			this.message = mes.Kaigyou(13, 25);
		}
		else
		{
			this.message = mes;
		}
		this.onDialogClose = odc;
		this.isDialogLoaded = false;
		this.dialogLoader.StartLoading(this, "common/Prefabs/MessageDialog");
		this.state = SystemScene.State.LoadingDialog;
	}

	public void OpenDialog(string mes, Action odc)
	{
		// Convenience overload that always reformats the message.
		this.OpenDialog(mes, true, odc);
	}

	public void OpenDekiagariDialog(string mes, int recipeNo, Action odc)
	{
		if (this.dekiagariDialog != null)
		{
			return;
		}
		// RecipeDataListProp must already be set; a null list makes this lookup throw.
		this.rd = this.RecipeDataListProp.getData(recipeNo);
		this.message = mes;
		this.onDialogClose = odc;
		this.isDialogLoaded = false;
		this.dekiagariDialogLoader.StartLoading(this, "common/Prefabs/DekiagariWindow");
		this.state = SystemScene.State.LoadingDekiagariWindow;
	}

	protected override void onUpdate()
	{
		base.onUpdate();
		// Passes the previous frame's local time, starting from the second update. Note that
		// prevFrameDate uses DateTime.Now while the seconds counter below uses UtcNow.
		if (this.prevFrameDate != DateTime.MaxValue)
		{
			this.userData.RenjituCheck(this.prevFrameDate);
		}
		this.prevFrameDate = DateTime.Now;
		switch (this.state)
		{
		case SystemScene.State.Loading:
			// Both the scene and the common-objects loader must finish before anything is
			// instantiated.
			if (!this.sceneLoader.IsDone)
			{
				break;
			}
			if (!this.instantiateObjLoader.IsDone)
			{
				break;
			}
			this.setupScene();
			this.state = SystemScene.State.Update;
			break;
		case SystemScene.State.Update:
			// If both dialog kinds are open, each receives the same mouse and back-key input in
			// this frame.
			if (this.dialog != null)
			{
				this.dialog.MouseProcessForDialog();
				LocalMono.onBackKeyDown(delegate
				{
					this.dialog.OnBackButtonDown();
				});
				LocalMono.onBackKeyButton(delegate
				{
					this.dialog.OnBackButtonButton();
				});
				LocalMono.onBackKeyUp(delegate
				{
					this.dialog.OnBackButtonUp();
				});
			}
			if (this.dekiagariDialog != null)
			{
				this.dekiagariDialog.MouseProcessForDialog();
				LocalMono.onBackKeyDown(delegate
				{
					this.dekiagariDialog.OnBackButtonDown();
				});
				LocalMono.onBackKeyButton(delegate
				{
					this.dekiagariDialog.OnBackButtonButton();
				});
				LocalMono.onBackKeyUp(delegate
				{
					this.dekiagariDialog.OnBackButtonUp();
				});
			}
			break;
		case SystemScene.State.LoadingDialog:
			// Stays in this state, polling each frame, until the loader is done; it then returns
			// to Update.
			if (this.isDialogLoaded)
			{
				break;
			}
			if (!this.dialogLoader.IsDone)
			{
				break;
			}
			this.setupDialog();
			this.isDialogLoaded = true;
			this.state = SystemScene.State.Update;
			break;
		case SystemScene.State.LoadingDekiagariWindow:
			if (this.isDialogLoaded)
			{
				break;
			}
			if (!this.dekiagariDialogLoader.IsDone)
			{
				break;
			}
			this.setupDekiagariDialog();
			this.isDialogLoaded = true;
			this.state = SystemScene.State.Update;
			break;
		}
		DateTime utcNow = DateTime.UtcNow;
		// Whole seconds since startTime, truncated. For example, a start at 10:00:00 UTC and a
		// current time of 10:00:07.9 give 7.9 seconds, so num is 7.
		int num = (int)(utcNow - this.startTime).TotalSeconds;
		UnityEngine.Debug.Log("140313_userData = " + this.userData);
		UnityEngine.Debug.Log("140313_NowSeconds = " + this.userData.NowSeconds);
		this.userData.NowSeconds = num;
		// With ManpukuSubSecond() truncated to 5, num reaching 5 (with prevSecond 4) runs
		// updateManpuku and resets startTime, so the next frame counts from 0 again.
		if (this.prevSecond != num && num >= (int)Mogu.ManpukuSubSecond())
		{
			this.userData.updateManpuku();
			this.startTime = utcNow;
		}
		// Runs every frame, whether or not updateManpuku fired.
		this.userData.ManpukuCheck();
		this.prevSecond = num;
	}

	/// <summary>
	/// Destroys the last dialog instance of either kind and clears only the message-dialog
	/// reference. It does not unload the loader or run onDialogClose.
	/// </summary>
	public void destroySafetyDialog()
	{
		LocalMono.destroySafety(this.go);
		this.dialog = null;
	}

	/// <summary>
	/// Stops all BGM and ambient audio and releases external asset bundles. It then swaps to the
	/// dummy scene and shows an OK dialog whose callback loads the title scene. dialogMsgDataList
	/// must hold the gamen09_204 entry, which is read without a null check.
	/// </summary>
	public void ForceChangeSceneToTitle()
	{
		SystemScene.aamc.StopBgmAll();
		SystemScene.aamc.StopAmbAll();
		SystemScene.ExtAssetBundleMaster.ReleaseAll();
		this.changeScene("common/Prefabs/Scenes/DummySceneRoot");
		MesWin05Component.OpenOKDialog(this, delegate
		{
			this.changeScene("common/Prefabs/Scenes/TitleSceneRoot");
		}, new string[]
		{
			this.dialogMsgDataList.getData("gamen09_204").Msg
		});
	}

	/// <summary>
	/// Update is the idle state in which open dialogs get input; each of the three loading states
	/// returns to Update once its loader is done.
	/// </summary>
	private new enum State
	{
		None,
		Loading,
		Update,
		LoadingDialog,
		LoadingDekiagariWindow
	}
}
