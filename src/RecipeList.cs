/*
 * Drives a recipe list panel through a state machine polled in onUpdate. onAwake finds the
 * sprites, the plate parent and the OmiseScene, registers the button callbacks and waits until
 * RecipePlateParent reports IsLoaded; then an entry animation runs and the list enters Update,
 * where button, plate and scroll input is dispatched through MouseProcess group names. Picking a
 * plate either plays an event scene, for a recipe still flagged new, or loads the Tounyuu prefab
 * and slides the list out. The end button restarts the OmiseScene and, once it is active, shrinks
 * the list away and destroys it together with its plates.
 */
using System;
using System.Collections.Generic;
using LocalExt;
using UnityEngine;


public class RecipeList : LocalMono
{
	/// <summary>
	/// None is set while an animation, the Tounyuu screen or an event scene holds control, so
	/// onUpdate does nothing for the list; Kakunin only dispatches the "RecipeAll" group.
	/// </summary>
	public enum State
	{
		None = 0,
		Loading,
		WaitPlateLoading,
		WaitPlateLoadingRestart,
		Update,
		LoadingTounyuu,
		OmiseWait,
		Kakunin
	}
	/// <summary>
	/// The switch button toggles only between Ryouri and ExFood; with None it changes nothing.
	/// </summary>
	public enum Category
	{
		None = 0,
		Ryouri,
		ExFood
	}
	public enum BtnType
	{
		None = 0,
		Other,
		NormalItem,
		Kakunin
	}

	private UserData userData;

	private State state;

	private SimplePolygon collision;

	private GameObject plateParent;

	private RecipePlateParent plateParentComponent;
	
	private SimplePolygon endButton;
	
	private SimplePolygon kirikaeButton;
	
	private SimplePolygon categorySp = null;

	private ListFrameComponent frameComponent;

	private SimplePolygon listBg;
	
	private TextMesh serihu;
	
	private TextMesh textMessage;

	private Category category = Category.Ryouri;

	/// <summary>
	/// Passed to the plate parent on each Update frame and shrunk by 10 percent every frame,
	/// whatever the state.
	/// </summary>
	protected float speed;
	
	private bool isEnd = false;
	
	//タッチスタートフラグ
	private bool isEndStart = false;
	
	//ボタン範囲内にページングされた時にONになる 
	private bool isEndTouch = false;
	
	
	//タッチスタートフラグ
	private bool isKiriStart = false;
	
	//ボタン範囲内にページングされた時にONになる 
	private bool isKiriTouch = false;
	
	private OmiseScene omiseScene;
	
	private SystemScene systemScene;
	
	private ObachanDataList odl;

	public RecipeData CurrentRecipeData
	{
		get;
		set;
	}

	private Tounyuu tounyuu;
	
	/// <summary>
	/// Created in localize during onStart, so Gamen0303Mat can only be read after onStart has run.
	/// </summary>
	ResourceLoader<Material> gamen0303MatLoader;
	
	public State StateProp
	{
		get { return state; }
	}

	public Category CategoryProp
	{
		get { return category; }
	}
	
	ResourceLoader<GameObject> tounyuuLoader;

	public OmiseScene OmiseSceneProp
	{
		get { return omiseScene; }
	}
	
	public Material Gamen0303Mat
	{
		get { return gamen0303MatLoader.Resource; }
	}
	
	/// <summary>
	/// The lookups must come before setCallBack, which registers on endButton and kirikaeButton and
	/// reads plate counts. Each named GameObject must already exist, or the GetComponent call on
	/// the null result throws.
	/// </summary>
	protected override void onAwake()
	{
		base.onAwake();

		category = Category.Ryouri;
		
		frameComponent = GameObject.Find("ListFrameParent").GetComponent<ListFrameComponent>();
		
		endButton = this.GetComponentFromChildren<SimplePolygon>("EndButton");
		endButton.TextureSourceTop = 400;
		endButton.DirtyFlag = true;
		
		kirikaeButton = this.GetComponentFromChildren<SimplePolygon>("KirikaeButton");
				
		categorySp = this.GetComponentFromChildren<SimplePolygon>("StageName");
		listBg = this.GetComponentFromChildren<SimplePolygon>("ListBg");
		
		plateParent = GameObject.Find("PlateParent");

		plateParentComponent = plateParent.GetComponent<RecipePlateParent>();
		
		omiseScene = GameObject.Find("OmiseSceneRoot(Clone)").GetComponent<OmiseScene>();
		
		serihu = GameObject.Find("SerihuUrumono").GetComponent<TextMesh>();
		
		tounyuuLoader = new ResourceLoader<GameObject>();

		textMessage = this.GetComponentFromChildren<TextMesh>("TextMessage");
		// Starts the message text out empty.
		SetTextMessage(string.Empty);
		
		setCallBack();
		state = State.WaitPlateLoading;
	}
	
	/// <summary>
	/// systemScene and odl must be set before setSerihu, which reads odl. The panel stays hidden
	/// until the plates report loaded.
	/// </summary>
	protected override void onStart()
	{
		base.onStart();

		localize();
		
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		
		userData = AppHelper.GetUserData();
		
		odl = systemScene.ObachanDataListProp;

		setSerihu("oba_03_0000");

		setVisible(false);
	}
	
	protected override void onUpdate()
	{
		base.onUpdate();
		
		switch(state)
		{
		case State.WaitPlateLoading:
			{
				// Polled each frame until the plates are ready; startInAnim sets state to None at
				// once, so the branch below runs only once.
				if(!plateParentComponent.IsLoaded)
					break;
				
				startInAnim();
				dispNewIcon();
				setVisible(true);
				plateParentComponent.SetVisible(true);
				break;
			}
		case State.WaitPlateLoadingRestart:
			{
				if(!plateParentComponent.IsLoaded)
					break;
				
				// The restart path slides in sideways instead of scaling in like the first entry.
				plateParentComponent.SetPlatesPositionRestart();
				StartSlideInAnim();
				setVisible(true);
				break;
			}
		case State.Update:
			{
				// Button images go back to the normal row on every frame, and the held-button
				// callbacks run later, inside MouseProcess, to set the pressed row again, so a
				// pressed image lasts only while the button is held.
				endButton.TextureSourceTop = 400;
				kirikaeButton.TextureSourceTop = 432;
				endButton.DirtyFlag = true;
				kirikaeButton.DirtyFlag = true;
				
				// The touch flags are cleared before dispatch; a held callback sets them again, so
				// a press that leaves its button drops its Start flag just below.
				isEndTouch = false;
				isKiriTouch = false;
				
				// The back key runs the same three handlers as the end button.
				onBackKeyDown(delegate() {
					onEndButtonDown();
				});
				
				onBackKeyButton(delegate() {
					onEndButtonButton();
				});
				
				onBackKeyUp(delegate() {
					onEndButtonUp();
				});
				
				MouseProcess("RecipePlateSel");
				MouseProcess("RecipeAll");
				MouseProcess("RecipeList");
				
				if(!isEndTouch)
					isEndStart = false;
				if(!isKiriTouch)
					isKiriStart = false;
				
				plateParentComponent.movePositionY(speed);
				
				break;
			}
		case State.LoadingTounyuu:
			{
				if(!tounyuuLoader.IsDone)
					break;
				
				// setup needs the loaded prefab, so it runs only after IsDone; the list then idles
				// in None until Restart.
				setup();
				
				startSlideOutAnim();
				
				state = State.None;
				break;
			}
		case State.OmiseWait:
			{
				// The OmiseScene was restarted in onEndButtonUp; the exit animation starts only
				// once it reports active.
				if(!omiseScene.IsOmiseSceneActive())
					break;

				startOutAnim();
				
				state = State.None;
				break;
			}
		case State.Kakunin:
			{
				MouseProcess("RecipeAll");
				break;
			}
		}
		
		// Example: a speed of 10 falls below 0.1 after 44 frames and is then snapped to zero.
		speed *= 0.9f;
		if(Mathf.Abs(speed) < 0.1)
		{
			speed = 0.0f;
		}
	}
	
	/// <summary>
	/// Returns false and changes nothing while any of the sprites is null, as before onAwake has
	/// run. textMessage and the plates are not touched; the plates are shown through
	/// plateParentComponent.SetVisible.
	/// </summary>
	public bool setVisible(bool b)
	{
		if(endButton == null)
			return false;
		if(listBg == null)
			return false;
		if(frameComponent == null)
			return false;
		if(serihu == null)
			return false;
		if(kirikaeButton == null)
			return false;
		if(categorySp == null)
			return false;
		
		endButton.visible = b;
		listBg.visible = b;
		kirikaeButton.visible = b;
		categorySp.visible = b;
		serihu.gameObject.SetActiveRecursively(b);
		
		endButton.DirtyFlag = true;
		listBg.DirtyFlag = true;
		kirikaeButton.DirtyFlag = true;
		categorySp.DirtyFlag = true;
		
		frameComponent.setVisible(b);
		
		return true;
	}
	
	/// <summary>
	/// The plates are destroyed before the list object itself.
	/// </summary>
	public void DestroySafety()
	{
		plateParentComponent.DestroySafety();
		destroySafety(this.gameObject);
	}
	
	public bool IsEnd()
	{
		return isEnd;
	}
	
	/// <summary>
	/// The list scales from 0.1 to 1 with frameNum 4 while moving from y 129 down by 129 to 0;
	/// state stays None until the move finishes, and only then does input start and the OmiseScene
	/// get deactivated.
	/// </summary>
	private void startInAnim()
	{
		state = State.None;
		
		int frameNum = 4;

		gameObject.startScaleAnimation(this, new AnimationNumber(0.1f, 1.0f, frameNum));
		
		Vector3 t = GetComponent<RecipeList>().transform.localPosition;
		t.y = 129f;
		GetComponent<RecipeList>().transform.localPosition = t;
		
		gameObject.startMoveAnimationY(this, 129, AnimationNumber.CreateMovingCountY(gameObject, -129, frameNum), delegate() {

			state = State.Update;

			omiseScene.gameObject.SetActiveRecursively(false);
			
		});
	}

	/// <summary>
	/// The reverse of startInAnim: the scale goes from 1 to 0.1 while the list moves from y 0 up by
	/// 129. The OmiseScene state is held at None during the move and set to Update only after the
	/// list is destroyed.
	/// </summary>
	private void startOutAnim()
	{
		state = State.None;
		
		omiseScene.StateProp = OmiseScene.State.None; 	

		int frameNum = 4;
		
		gameObject.startScaleAnimation(this, new AnimationNumber(1f, 0.1f, frameNum));
		
		Vector3 t = GetComponent<RecipeList>().transform.localPosition;
		t.y = 0.0f;
		GetComponent<RecipeList>().transform.localPosition = t;
		gameObject.startMoveAnimationY(this, 129, AnimationNumber.CreateMovingCountY(gameObject,  129, frameNum), delegate() {
			
			DestroySafety();
			
			Resources.UnloadUnusedAssets();
			
			// ページ更新
			omiseScene.StateProp = OmiseScene.State.Update;
		});
	}
	
	/// <summary>
	/// Needs odl, which onStart sets.
	/// </summary>
	void setSerihu(string id)
	{
		serihu.text = odl.getData(id).Msg;
	}
	
	private void playStory()
	{
		// Captured by the OnExit closure, so the list comes back in the state it had when the
		// story began.
		RecipeList.State backupState = state;

		state = State.None;

		ResourceLoader<UnityEngine.Object> story = new ResourceLoader<UnityEngine.Object>();

		// Once the fade-out finishes, the list is deactivated and the event scene is instantiated.
		// Its OnExit restarts the OmiseScene, points it back at this list and starts its Tounyuu
		// loading, then fades back in.
		SystemScene.fpp.PrepareFadeOutState(delegate() {

			// フェードアウト後にイベントシーンをロード
			this.gameObject.SetActiveRecursively(false);
			
			story.StartLoading(this, "common/Prefabs/Scenes/EventSceneRoot", delegate(UnityEngine.Object obj) {
								
				GameObject g = Instantiate(story.Resource) as GameObject;
				EventScene root = g.GetComponent<EventScene>();
				root.IsChangeScene = false;
				root.OnExit = delegate() 
				{
					root.DestroyThisOnLastUpdate();

					state = backupState;

					this.omiseScene.gameObject.SetActiveRecursively(true);
					this.omiseScene.Restart();
					this.omiseScene.RecipeListProp = this;
					this.omiseScene.StartLoadingTounyuu();


					SystemScene.fpp.PrepareFadeInState(delegate() {
					});
				};

			});
		});
	}
	/// <summary>
	/// Call only after the plates exist, since the loop runs up to PlatesNum and indexes
	/// PlateComponent.
	/// </summary>
	public void SetPlateCallBack()
	{
		for(int i = 0; i < plateParentComponent.PlatesNum; i ++)
		{
			// Each delegate keeps its own copy of the index; capturing i itself would leave every
			// delegate reading its final value, PlatesNum.
			int no = i;
			plateParentComponent.PlateComponent[no].Col.AddOnMouseUpCallback("RecipePlateSel",  delegate(string arg1, UserInput.KeyState arg2) {
				
				if(arg1.CompareTo("RecipePlateSel") != 0)
					return true;
				
				// A release whose ray origin y lies outside the plate touch zone is ignored.
				if(!plateParentComponent.IsInPlateTouchZone(UserInput.MousePositionRay.origin.y))
					return true;
				
				SystemScene.aamc.PlayButtonClick();
				
				// The click sound has already played, so a release that the parent does not count
				// as a click still sounds but selects nothing.
				if(plateParentComponent.IsDispScrollBar && !plateParentComponent.IsClick)
				{
					//pageingが画面外だったら処理しない
					return true;
				}
				
				CurrentRecipeData = plateParentComponent.getRecipeData(no);
				
				print("sel!!! " + CurrentRecipeData.Id);
				
				// Example: No 10023 gives index 23 into RecipeRyouriInfo or RecipeExFoodInfo,
				// while the table itself is chosen by the type derived from Id.
				int recipeIdx   = CurrentRecipeData.No % 10000;
				RecipeDataList.RecipeType type = RecipeDataList.GetRecipeType(CurrentRecipeData.Id);
				
				if(type == RecipeDataList.RecipeType.Ryouri)
				{
					// Only the first pick of a new recipe clears its new flag, in the user data
					// and in the plate list, and plays a story; later picks load the Tounyuu
					// directly.
					if(userData.RecipeRyouriInfo[recipeIdx].IsNew)
					{
						userData.CurrentRecipe = CurrentRecipeData.No;
						omiseScene.IsFromStory = true;
						
						userData.RecipeRyouriInfo[recipeIdx].IsNew = false;
						plateParentComponent.RyouriList[no].IsNew = false;
						
						// レシピ要素を持つイベントを探して、ストーリーをセットして再生
						string storyId = string.Empty;
						List<EventData> todoList = userData.GetDoingEventList();
						foreach(EventData ed in todoList)
						{
							// Addition is split at ':', with the type name in the first part and
							// the recipe id in the second. When several running events match, the
							// last one's Story is kept.
							string[] str = ed.Addition.Split(':');
							AppHelper.EventAdditionType addType = AppHelper.GetEventAdditionType(str[0]);
							switch(addType)
							{
								
							case AppHelper.EventAdditionType.Recipe:
								{
									string id = str[1];
									
									if(id.CompareTo(CurrentRecipeData.Id) == 0)
									{
										storyId = ed.Story;
									}
									break;
								}
							}
						}
						userData.SetStoryFromEventData(storyId, 0);
						playStory();
					}
					else
					{
						startLoadingTounyuu();
					}
				}
				else if(type == RecipeDataList.RecipeType.ExFood)
				{
					// Mirrors the Ryouri branch, using the ExFood tables.
					if(userData.RecipeExFoodInfo[recipeIdx].IsNew)
					{
						userData.CurrentRecipe = CurrentRecipeData.No;
						omiseScene.IsFromStory = true;
						
						userData.RecipeExFoodInfo[recipeIdx].IsNew = false;
						plateParentComponent.ExFoodList[no].IsNew = false;
						
						// レシピ要素を持つイベントを探して、ストーリーをセットして再生
						string storyId = string.Empty;
						List<EventData> todoList = userData.GetDoingEventList();
						foreach(EventData ed in todoList)
						{
							string[] str = ed.Addition.Split(':');
							AppHelper.EventAdditionType addType = AppHelper.GetEventAdditionType(str[0]);
							switch(addType)
							{
								
							case AppHelper.EventAdditionType.Recipe:
								{
									string id = str[1];
									
									if(id.CompareTo(CurrentRecipeData.Id) == 0)
									{
										storyId = ed.Story;
									}
									break;
								}
							}
						}
						userData.SetStoryFromEventData(storyId, 0);
						playStory();
					}
					else
					{
						startLoadingTounyuu();
					}
				}
				
				// Runs for every accepted pick, new or not; the marker changes on screen only at
				// the next DispNewIcon.
				plateParentComponent.PlateComponent[no].setNewIcon(false);
				
				return true;
			});
		}
	}
	
	/// <summary>
	/// onUpdate polls the loader in LoadingTounyuu and calls setup once it is done.
	/// </summary>
	private void startLoadingTounyuu()
	{
		tounyuuLoader.StartLoading(this, "common/Prefabs/Tounyuu");
		state = State.LoadingTounyuu;
	}

	/// <summary>
	/// Hands the selected CurrentRecipeData and this list to the new Tounyuu, so the plate callback
	/// must have set CurrentRecipeData first.
	/// </summary>
	private void setup()
	{
		GameObject so = (Instantiate(tounyuuLoader.Resource) as GameObject);
		tounyuu = so.GetComponent<Tounyuu>();
		tounyuu.CurrentRecipeData = CurrentRecipeData;
		tounyuu.RecipeListProp = this;
	}
	
	/// <summary>
	/// The list is placed at x -320 and moved right by 320; input resumes in Update only when the
	/// move completes.
	/// </summary>
	public void StartSlideInAnim()
	{
		state = State.None;
		
		int frameNum = 4;
		
		Vector3 t = GetComponent<RecipeList>().transform.localPosition;
		t.x = -320f;
		GetComponent<RecipeList>().transform.localPosition = t;
		
		gameObject.startMoveAnimationX(this, 320, AnimationNumber.CreateMovingCountX(gameObject, 320, frameNum), delegate() {
			state = State.Update;
		});
	}
	
	/// <summary>
	/// The reverse slide to x -320. state stays None, so the list remains idle off screen until
	/// Restart.
	/// </summary>
	private void startSlideOutAnim()
	{
		state = State.None;
		
		int frameNum = 4;
		
		Vector3 t = GetComponent<RecipeList>().transform.localPosition;
		t.x = 0.0f;
		GetComponent<RecipeList>().transform.localPosition = t;
		gameObject.startMoveAnimationX(this, 320, AnimationNumber.CreateMovingCountX(gameObject, -320f, frameNum), delegate() {
						
			Resources.UnloadUnusedAssets();
		});
	}
	
	/// <summary>
	/// The plates are reset and reloaded; onUpdate then waits in WaitPlateLoadingRestart before
	/// sliding the list in.
	/// </summary>
	public void Restart()
	{
		plateParentComponent.Restart();
		state = State.WaitPlateLoadingRestart;
		dispNewIcon();
	}
	
	// 各種コールバック
	private void setCallBack()
	{
		// 決定ボタン or 戻るボタン 
		endButton.AddOnMouseDownCallback("RecipeAll",  delegate(string arg1, UserInput.KeyState arg2) {
			// A press on the button sets both flags; the held and release callbacks act only when
			// isEndStart shows that the press began on this button.
			isEndStart = true;
			isEndTouch = true;
			
			onEndButtonDown();
			
			return true;
		});
		endButton.AddOnMouseButtonCallback("RecipeAll",  delegate(string arg1, UserInput.KeyState arg2) {
			if(!isEndStart)
				return true;

			// Setting this on each held frame stops onUpdate from clearing isEndStart while the
			// finger stays on the button.
			isEndTouch = true;
			onEndButtonButton();
			
			return true;
		});
		endButton.AddOnMouseUpCallback("RecipeAll",  delegate(string arg1, UserInput.KeyState arg2) {
			
			if(!isEndStart)
				return true;

			onEndButtonUp();
			
			return true;
		});
		
		// 料理／取っておき 切り替えボタン
		kirikaeButton.AddOnMouseDownCallback("RecipeAll",  
	    	delegate(string arg1, UserInput.KeyState arg2) {
			
				// The same start and touch scheme as the end button, but a press here plays no
				// sound.
				isKiriStart = true;
				isKiriTouch = true;
				
				return true;
	    	});
		kirikaeButton.AddOnMouseButtonCallback("RecipeAll",  
	    	delegate(string arg1, UserInput.KeyState arg2) {
				
				if(!isKiriStart)
					return true;
				
				isKiriTouch = true;
				
				// スプライトを押し状態にして
				kirikaeButton.TextureSourceTop = 472;
				kirikaeButton.DirtyFlag = true;
				
				return true;
	    	});
		kirikaeButton.AddOnMouseUpCallback("RecipeAll",  
	    	delegate(string arg1, UserInput.KeyState arg2) {

				if(!isKiriStart)
					return true;
				
				// Switching sets the list and the plate parent to the same category, then
				// refreshes the new markers for the plates now shown.
				SystemScene.aamc.PlayButtonClick();
				
				switch(category)
				{
				case Category.Ryouri:
					{
						SetCategory(Category.ExFood);
						plateParentComponent.SetCategory(Category.ExFood);
						break;
					}
				case Category.ExFood:
					{
						SetCategory(Category.Ryouri);
						plateParentComponent.SetCategory(Category.Ryouri);
						break;
					}
				}
				
				dispNewIcon();
				
				return true;
	    	});
		
		//レシピの数がMAXの時のみコリジョン取りに行く
		if(plateParentComponent.PlatesNum >= plateParentComponent.PlatesNumMax - 1)
		{
			// This check runs once, from onAwake. Example: with PlatesNumMax 10 the collision is
			// registered only if 9 or more plates exist, and the inner check repeats the test
			// because the count may change later.
			collision = this.GetComponentFromChildren<SimplePolygon>("ListCollision");
			collision.AddMouseCallback(
				delegate(UserInput.KeyState ket, string str) 
				{
					if(str.CompareTo("RecipeList") != 0)
						return;
					if(plateParentComponent.PlatesNum < plateParentComponent.PlatesNumMax - 1)
						return;
					
					plateParentComponent.ScrollMove(ket); 
				}
			);
		}
	}
	
	/// <summary>
	/// Picks the texture offsets for the category label and the switch button. With None only the
	/// dirty flags are set and the stored category becomes None.
	/// </summary>
	public void SetCategory(Category cate)
	{
		category = cate;
		switch(cate)
		{
		case Category.Ryouri:
			categorySp.TextureSourceTop = 440;
			kirikaeButton.TextureSourceLeft = 168;
			break;
		case Category.ExFood:
			categorySp.TextureSourceTop = 488;
			kirikaeButton.TextureSourceLeft = 208;
			break;
		}
		kirikaeButton.DirtyFlag = true;
		categorySp.DirtyFlag = true;
	}
	
	public void SetPlateActive()
	{
		plateParentComponent.SetPlateActive();
	}
	
	/// <summary>
	/// The path depends only on LanguageChecker.IsJapanese; the callback puts the loaded material
	/// on the five list sprites, which keep their earlier material until it arrives.
	/// </summary>
	private void localize()
	{
		gamen0303MatLoader = new ResourceLoader<Material>();

		string localizePath = string.Empty;
		if(LanguageChecker.IsJapanese)
		{
			localizePath = "ja/Images/gamen/Materials/gamen_03_05" + "ja";
		}
		else
		{
			localizePath = "en/Images/gamen/Materials/gamen_03_05" + "en";
		}
		
		gamen0303MatLoader.StartLoading(this, localizePath, delegate (Material arg) {
			
			Material mat = gamen0303MatLoader.Resource;
			endButton.SetMaterial(mat);
			kirikaeButton.SetMaterial(mat);
			categorySp.SetMaterial(mat);
			listBg.SetMaterial(mat);
			frameComponent.SetMaterial(mat);
		});
	}
	
	private void onEndButtonDown()
	{
		SystemScene.aamc.PlayButtonClick();
	}
	/// <summary>
	/// Shows the pressed image at row 456; onUpdate puts back row 400 on the next frame.
	/// </summary>
	private void onEndButtonButton()
	{
		endButton.TextureSourceTop = 456;
		endButton.DirtyFlag = true;
	}
	/// <summary>
	/// The OmiseScene is reactivated and restarted, and the list waits in OmiseWait for it to
	/// report active before leaving.
	/// </summary>
	private void onEndButtonUp()
	{
		omiseScene.gameObject.SetActiveRecursively(true);
		omiseScene.Restart();
		state = State.OmiseWait;
	}
	
	public void SetTextMessage(string name)
	{
		textMessage.text = name;
	}

	private void dispNewIcon()
	{
		plateParentComponent.DispNewIcon();
	}
}
