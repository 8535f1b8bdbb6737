/*
 * Runs a list screen where the player sells items. The player can pick one item, which loads and
 * opens a quantity screen, sell all items of the normal category after confirming, cycle the
 * category, or close the screen and go back to the shop scene. The button and plate callbacks are
 * registered once in onAwake. During the Update state, onUpdate dispatches them through
 * MouseProcess and manages the press flags around that call. The state field sequences everything:
 * onAwake sets WaitPlateLoading, and onStart, which must run before any speech is set, loads the
 * localized material and hides the screen. Animation completion callbacks move the state from None
 * back to Update.
 */
using UnityEngine;
using System;
using LocalExt;

/**
 * $brief 売るもの一覧画面.
 */
public class UrumonoList : LocalMono
{
	/// <summary>
	/// onUpdate switches on this value each frame. None means no per-frame input work, and it is
	/// held while animations run or while another screen is open.
	/// </summary>
	public enum State {
		None,
		Loading,
		WaitPlateLoading,
		WaitPlateLoadingRestart,
		WaitPlateLoadingAllUru,
		Update,
		LoadingSuuryou,
		OmiseWait,
		Kakunin
	}
	
	/// <summary>
	/// The switch button cycles Normal, Zokusei, Drink, ExFood, then back to Normal. None is the
	/// start value, and the cycle leaves it unchanged, so it only changes once SetCategory is
	/// called.
	/// </summary>
	public enum Category {
		None,
		Normal,
		Zokusei,
		Drink,
		ExFood,
	}
	
	/// <summary>
	/// Selects which buttons setButton activates and where it places the end button.
	/// </summary>
	public enum BtnType {
		None,
		Other,
		NormalItem,
		Kakunin
	}
	
	private State state = State.None;
	public State StateProp { get { return state; } }
	
	/// <summary>
	/// Only assigned in setCallBack, and only when the plate count reaches the scroll threshold
	/// there; otherwise it stays null.
	/// </summary>
	private SimplePolygon collision = null;		/// $brief 当たり判定
	private GameObject plateParent = null;			/// $brief プレートの親
	private UrumonoPlateParent plateParentComponent = null;
	
	private SimplePolygon endButton = null;			///$brief 売るもの一覧画面を閉じる
	// Categoryが通常のときに右上に表示されるボタン
	private SimplePolygon allUruButton = null;		///$brief 全て売るボタン
	private SimplePolygon yametokuButton = null;	///$brief やめとくボタン
	private SimplePolygon okButton = null;			///$brief OKボタン
	private SimplePolygon kirikaeButton = null;		///$brief カテゴリ切り替えボタン
	private SimplePolygon categorySp = null;		///$brief カテゴリスプライト
	
	private UserData userData = null;
	private ListFrameComponent frameComponent = null;
	private SimplePolygon listBg = null;
	private TextMesh serihu = null;
	
	private Category category = Category.None;
	public Category CategoryProp { get { return category; } }
	
	/// <summary>
	/// Scroll velocity handed to the plates during Update. It decays by 0.9 per frame and snaps to
	/// zero below 0.1, so a speed of 10 reaches zero after 44 frames.
	/// </summary>
	protected float speed = 0.0f;
	
	private bool isEnd = false;			/// $brief 画面を非表示にしたか、これ以上処理しないかのフラグ
	
	// 全て売るボタンが灰色か？
	private bool isAllUruGray = false;
	/// <summary>
	/// Each Start/Touch pair tracks one press. The down callback sets both flags, and Update clears
	/// Touch before MouseProcess. If no callback sets Touch again that frame, Start is cleared, so
	/// the later up callback ignores the press.
	/// </summary>
	private bool isEndStart = false;
	private bool isEndTouch = false;
	
	private bool isAllUruStart = false;
	private bool isAllUruTouch = false;
	
	private bool isYametokuStart = false;
	private bool isYametokuTouch = false;
	
	private bool isOkStart = false;
	private bool isOkTouch = false;
	
	private bool isKiriStart = false;
	private bool isKiriTouch = false;
	
	
	/// <summary>
	/// Set by the plate callbacks and handed to the quantity screen in setup.
	/// </summary>
	public ItemData CurrentItemData { get; set; }
	
	
	private OmiseScene omiseScene = null;
	private SystemScene systemScene = null;
	
	private ObachanDataList odl = null;
	
	private Suuryou suuryou = null;
	
	/// <summary>
	/// Created in localize during onStart, so Gamen0303Mat is only usable after that.
	/// </summary>
	private ResourceLoader<Material> gamen0303MatLoader = null;
	public Material Gamen0303Mat { get { return gamen0303MatLoader.Resource; } }
	
	private ResourceLoader<GameObject> suuryouLoader = null;
	
	private TekuCode teku = null;
	
	/// <summary>
	/// Looks up scene objects by name, so each named object must exist. plateParentComponent must
	/// be found before setCallBack, which reads its plate counts.
	/// </summary>
	protected override void onAwake()
	{
		base.onAwake();
		
		userData = AppHelper.GetUserData();
		
		frameComponent = GameObject.Find("ListFrameParent").GetComponent<ListFrameComponent>();
		
		endButton = this.GetComponentFromChildren<SimplePolygon>("EndButton");
		endButton.TextureSourceTop = 400;
		endButton.DirtyFlag = true;
		
		allUruButton = this.GetComponentFromChildren<SimplePolygon>("AllUruButton");
		yametokuButton = this.GetComponentFromChildren<SimplePolygon>("YametokuButton");
		okButton = this.GetComponentFromChildren<SimplePolygon>("OKButton");
		kirikaeButton = this.GetComponentFromChildren<SimplePolygon>("KirikaeButton");
		categorySp = this.GetComponentFromChildren<SimplePolygon>("StageName");
		listBg = this.GetComponentFromChildren<SimplePolygon>("ListBg");
		
		plateParent = GameObject.Find("PlateParent");
		plateParentComponent = plateParent.GetComponent<UrumonoPlateParent>();
		
		omiseScene = GameObject.Find("OmiseSceneRoot(Clone)").GetComponent<OmiseScene>();
		serihu = GameObject.Find("SerihuUrumono").GetComponent<TextMesh>();
		
		suuryouLoader = new ResourceLoader<GameObject>();
		
		teku = this.GetComponentFromChildren<TekuCode>("TekuParent");
		setButtonAllUruMode(true);
		
		setCallBack();
		
		state = State.WaitPlateLoading;
	}
	
	/// <summary>
	/// odl must be assigned before setSerihu, which reads from it. The screen is hidden until the
	/// plates finish loading.
	/// </summary>
	protected override void onStart()
	{
		base.onStart();
		
		localize();
		
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		odl = systemScene.ObachanDataListProp;
		
		setSerihu("oba_01_0000");
		
		setVisible(false);
	}
	
	protected override void onUpdate()
	{
		base.onUpdate();
		
		// The teku display is refreshed every frame, whatever the state.
		teku.SetTekuValue(userData.Teku);
		
		switch (state) {
		case State.WaitPlateLoading:
			// Polled each frame until loaded. startInAnim sets the state to None, so this branch
			// runs only once.
			if (!plateParentComponent.IsLoaded) break;
			startInAnim();
			setVisible(true);
			plateParentComponent.SetVisible(true);
			break;
		// Reached through Restart after the quantity screen. The plates are repositioned, and then
		// the list slides in from the left.
		case State.WaitPlateLoadingRestart:
			if (!plateParentComponent.IsLoaded) break;
			plateParentComponent.SetPlatesPositionRestart();
			plateParentComponent.init();
			
			StartSlideInAnim();
			
			setVisible(true);
			break;
		// Reached through RestartAllUru, with no animation. Only the button's look is grayed here;
		// the flag that makes its callbacks ignore input is set in SetAllUruGray.
		case State.WaitPlateLoadingAllUru:
			if (!plateParentComponent.IsLoaded) break;
			plateParentComponent.SetPlatesPositionRestart();
			plateParentComponent.init();
			
			setVisible(true);
			if (plateParentComponent.IsNormalItemEmpty()) {
				allUruButton.SetGrayOut(true);
			}
			state = State.Update;
			break;
		case State.Update:
			// Released images are restored every frame before MouseProcess. A held button's
			// callback then overwrites its own offset in the same frame, for example the end
			// button goes from 400 to 456.
			endButton.TextureSourceTop = 400;
			allUruButton.TextureSourceTop = 288;
			kirikaeButton.TextureSourceLeft = 168;
			yametokuButton.TextureSourceTop = 176;
			okButton.TextureSourceTop = 64;
			
			endButton.DirtyFlag = true;
			allUruButton.DirtyFlag = true;
			kirikaeButton.DirtyFlag = true;
			yametokuButton.DirtyFlag = true;
			okButton.DirtyFlag = true;
			
			isEndTouch = false;
			isAllUruTouch = false;
			isYametokuTouch = false;
			isOkTouch = false;
			isKiriTouch = false;
			
			// The back key drives the same handlers as the end button and is re-registered every
			// frame.
			onBackKeyDown(delegate()
	 		{
				onEndButtonDown();
	 		});
			onBackKeyButton(delegate()
	 		{
				onEndButtonButton();
	 		});
			onBackKeyUp(delegate()
	 		{
				onEndButtonUp();
	 		});
			
			// These names match the channel strings the callbacks were registered with: plates,
			// buttons, and the scroll collision.
			MouseProcess("UrumonoPlateSel");
			MouseProcess("UrumonoAll");
			MouseProcess("UrumonoList");
			
			// A press whose button saw no touch this frame is cancelled.
			if (!isEndTouch) { isEndStart = false; }
			if (!isAllUruTouch) { isAllUruStart = false; }
			if (!isYametokuTouch) { isYametokuStart = false; }
			if (!isOkTouch) { isOkStart = false; }
			if (!isKiriTouch) { isKiriStart = false; }
			
			plateParentComponent.movePositionY(speed);
			break;
		// Once the quantity prefab is loaded, it is instantiated and the list slides out. The
		// state stays None until Restart or RestartAllUru sets a waiting state.
		case State.LoadingSuuryou:
			if (!suuryouLoader.IsDone) break;
			setup();
			startSlideOutAnim();
			state = State.None;
			break;
		// The end button reactivated the shop scene. Once it reports itself active, this screen
		// animates out and is destroyed.
		case State.OmiseWait:
			if (!omiseScene.IsOmiseSceneActive()) break;
			startOutAnim();
			state = State.None;
			break;
		// Only the confirm-stage buttons are reset, and only the button channel is processed, so
		// plates and scrolling ignore input. The back key acts as cancel.
		case State.Kakunin:
			yametokuButton.TextureSourceTop = 176;
			okButton.TextureSourceTop = 64;
			
			yametokuButton.DirtyFlag = true;
			okButton.DirtyFlag = true;
			
			
			onBackKeyDown(delegate()
	 		{
				onAllUruEndButtonDown();
	 		});
			onBackKeyButton(delegate()
	 		{
				onAllUruEndButtonButton();
	 		});
			onBackKeyUp(delegate()
	 		{
				onAllUruEndButtonUp();
	 		});
			
			MouseProcess("UrumonoAll");
			break;
		default:
			break;
		}
		speed *= 0.9f;
		if (Mathf.Abs(speed) < 0.1) {
			speed = 0.0f;
		}
	}
	
	/// $brief 表示フラグを指定する
	public bool setVisible(bool b)
	{
		// Every one of these references must be live. If any is missing or destroyed, nothing
		// changes and false is returned.
		if (!endButton) return false;
		if (!listBg) return false;
		if (!allUruButton) return false;
		if (!frameComponent) return false;
		if (!serihu) return false;
		if (!kirikaeButton) return false;
		if (!categorySp) return false;
		if (!okButton) return false;
		if (!yametokuButton) return false;
		endButton.visible = b;
		listBg.visible = b;
		allUruButton.visible = b;
		kirikaeButton.visible = b;
		categorySp.visible = b;
		okButton.visible = b;
		yametokuButton.visible = b;
		// The speech text is a TextMesh, so its whole GameObject is toggled instead of a visible
		// flag.
		serihu.gameObject.SetActiveRecursively(b);
		endButton.DirtyFlag = true;
		listBg.DirtyFlag = true;
		allUruButton.DirtyFlag = true;
		kirikaeButton.DirtyFlag = true;
		categorySp.DirtyFlag = true;
		okButton.DirtyFlag = true;
		yametokuButton.DirtyFlag = true;
		
		frameComponent.setVisible(b);
		
		return true;
	}
	
	/// <summary>
	/// Destroys the plates first, then this object.
	/// </summary>
	public void DestroySafety() { plateParentComponent.DestroySafety(); destroySafety(gameObject); }
	
	public bool IsEnd() { return isEnd; }
	
	/// $brief アニメーション挿入.
	private void startInAnim()
	{
		// State None blocks input while animating. The scale grows from 0.1 to 1 over 4 steps, and
		// y starts at 129 and moves by -129 to end at 0. Only on completion does input begin and
		// the shop scene get deactivated.
		state = State.None;
		int cnt = 4;
		gameObject.startScaleAnimation(this, new AnimationNumber(0.1f, 1.0f, cnt));
		Vector3 temp = GetComponent<UrumonoList>().transform.localPosition;
		temp.y = 129.0f;
		GetComponent<UrumonoList>().transform.localPosition = temp;
		gameObject.startMoveAnimationY(this, 129.0f, AnimationNumber.CreateMovingCountY(gameObject, -129.0f, cnt),
		() =>
		{
			state = State.Update;
			omiseScene.gameObject.SetActiveRecursively(false);
		});
	}
	
	/// $brief アニメーション挿入.
	private void startOutAnim()
	{
		// The reverse of startInAnim: scale goes from 1 to 0.1 and y moves from 0 to 129. On
		// completion this screen is destroyed and the shop scene resumes Update and its speech.
		state = State.None;
		omiseScene.StateProp = OmiseScene.State.None;
		int cnt = 4;
		gameObject.startScaleAnimation(this, new AnimationNumber(1.0f, 0.1f, cnt));
		Vector3 temp = GetComponent<UrumonoList>().transform.localPosition;
		temp.y = 0.0f;
		GetComponent<UrumonoList>().transform.localPosition = temp;
		gameObject.startMoveAnimationY(this, 129.0f, AnimationNumber.CreateMovingCountY(gameObject, 129.0f, cnt),
		() =>
		{
			DestroySafety();
			Resources.UnloadUnusedAssets();
			
			omiseScene.StateProp = OmiseScene.State.Update;
			omiseScene.RestartObachanSerihu();
		});
	}
	
	/// $brief 吹き出しの文章をセットする.
	private void setSerihu(string id)
	{
		// Looks up the message for the id in odl, so it needs onStart to have run.
		serihu.text = odl.getData(id).Msg;
	}
	
	/// $brief プレートにコールバックを設定する.
	public void SetPlateCallBack()
	{
		// Public, so it runs only when called once the plates exist. The copy into index gives
		// each delegate its own slot number, because capturing i would share one variable across
		// all iterations.
		for (int i = 0; i < plateParentComponent.PlatesNum; ++i) {
			int index = i;
			plateParentComponent.PlateComponent[index].Col.AddOnMouseDownCallback("UrumonoPlateSel", 
			delegate(string arg1, UserInput.KeyState arg2) {
				// Events from other channels are passed over by returning true.
				if(arg1.CompareTo("UrumonoPlateSel")!=0)return true;
				
				// 境界付近をタッチできないようにする
				Vector3 mousePos = UserInput.MousePositionRay.origin;
				// Touches with y above 150 or below -70 are rejected; for example, y = 160 returns
				// false.
				if(mousePos.y > 150 || mousePos.y < -70)
					return false;
				
				SystemScene.aamc.PlayButtonClick();
				// While the scroll bar is shown, a press that the plate parent does not count as a
				// click is treated as scrolling and ignored.
				if(plateParentComponent.IsDispScrollBar && !plateParentComponent.IsClick) return true;
				// A down press only records the item and plays the click; selection happens on the
				// up press.
				CurrentItemData = plateParentComponent.getItemData(index);
				if (CurrentItemData == null) return true;
				
				return true;
			});
			
			plateParentComponent.PlateComponent[index].Col.AddOnMouseUpCallback("UrumonoPlateSel",
			delegate(string arg1, UserInput.KeyState arg2) {
				if(plateParentComponent.IsDispScrollBar && !plateParentComponent.IsClick) return true;
				
				if(arg1.CompareTo("UrumonoPlateSel")!=0)return true;
				
				// 境界付近をタッチできないようにする
				Vector3 mousePos = UserInput.MousePositionRay.origin;
				if(mousePos.y > 150 || mousePos.y < -70)
					return false;
				
				// The item is read again on release. An empty slot returns null and does nothing.
				CurrentItemData = plateParentComponent.getItemData(index);
				if (CurrentItemData == null) return true;
				
				print("sel!!! " + CurrentItemData.ItemId);
				startLoadingSuuryou();
				return true;
			});
		}
	}
	
	/// $brief 数量のロード開始
	private void startLoadingSuuryou()
	{
		// The LoadingSuuryou branch polls this loader until IsDone.
		suuryouLoader.StartLoading(this, "common/Prefabs/Suuryou");
		state = State.LoadingSuuryou;
	}
	
	/// $brief 数量画面を初期化する
	private void setup()
	{
		// The instantiated quantity screen gets the chosen item and a reference back to this list.
		suuryou = (Instantiate(suuryouLoader.Resource) as GameObject).GetComponent<Suuryou>();
		
		suuryou.CurrentItemData = CurrentItemData;
		
		suuryou.UrumonoListProp = this;
	}
	
	/// <summary>
	/// x starts at -320 and moves by +320 to end at 0. Input resumes only when the move finishes.
	/// </summary>
	public void StartSlideInAnim()
	{
		state = State.None;
		int cnt = 4;
		Vector3 temp = GetComponent<UrumonoList>().transform.localPosition;
		temp.x = -320.0f;
		GetComponent<UrumonoList>().transform.localPosition = temp;
		gameObject.startMoveAnimationX(this, 320.0f, AnimationNumber.CreateMovingCountX(gameObject, 320.0f, cnt),
		() =>
		{
			state = State.Update;
		});
	}
	
	/// $brief アニメーション挿入.
	private void startSlideOutAnim()
	{
		// x moves from 0 to -320. The state stays None afterwards, so the list is inert while the
		// quantity screen is open.
		state = State.None;
		int cnt = 4;
		Vector3 temp = GetComponent<UrumonoList>().transform.localPosition;
		temp.x = 0.0f;
		GetComponent<UrumonoList>().transform.localPosition = temp;
		gameObject.startMoveAnimationX(this, 320.0f, AnimationNumber.CreateMovingCountX(gameObject, -320.0f, cnt),
		() =>
		{
			Resources.UnloadUnusedAssets();
		});
	}
	
	/// <summary>
	/// The speech depends on the category. If it can be sold and sellFlg is true, the speech is
	/// 0001. If it can be sold and sellFlg is false, the speech is left unchanged. If it cannot be
	/// sold, the speech is 0002.
	/// </summary>
	public void Restart(bool sellFlg)
	{
		plateParentComponent.Restart();
		state = State.WaitPlateLoadingRestart;
		if(userData.CheckCanSellCategory(category))
		{
			if(sellFlg)
				setSerihu("oba_01_0001");
		}
		else
		{
			setSerihu("oba_01_0002");
		}
		
		SetButtonFromCategory();
	}
	
	/// <summary>
	/// Only reloads and waits. The OK callback sets the speech and buttons.
	/// </summary>
	public void RestartAllUru()
	{
		plateParentComponent.Restart();
		state = State.WaitPlateLoadingAllUru;
	}
	
	/// $brief コールバックを設定する
	private void setCallBack()
	{
		// Down marks the press. Button and Up act only if that press started on this button, so a
		// press that began elsewhere is ignored.
		endButton.AddOnMouseDownCallback("UrumonoAll",
		delegate(string  arg1, UserInput.KeyState arg2) {
			isEndStart = true;
			isEndTouch = true;
			onEndButtonDown();
			return true;
		});
		
		endButton.AddOnMouseButtonCallback("UrumonoAll",
		delegate(string arg1, UserInput.KeyState arg2) {
			
			if(!isEndStart) return true;
			isEndTouch = true;
			onEndButtonButton();
			return true;
		});
		
		endButton.AddOnMouseUpCallback("UrumonoAll",
		delegate(string arg1, UserInput.KeyState arg2) {
			
			if(!isEndStart) return true;
			onEndButtonUp();
			return true;
		});
		
		// Every phase returns early once isAllUruGray is set, so a grayed button never reaches
		// confirmation.
		allUruButton.AddOnMouseDownCallback("UrumonoAll",
		delegate(string arg1, UserInput.KeyState arg2) {
			if(isAllUruGray) return true;
			
			isAllUruStart = true;
			isAllUruTouch = true;
			SystemScene.aamc.PlayButtonClick();
			return true;
		});
		
		allUruButton.AddOnMouseButtonCallback("UrumonoAll",
		delegate(string arg1, UserInput.KeyState arg2) {
			if(isAllUruGray) return true;
			
			if(!isAllUruStart) return true;
			isAllUruTouch = true;
			// Pressed image at 344, against the released 288 restored in Update.
			allUruButton.TextureSourceTop = 344;
			allUruButton.DirtyFlag = true;
			
			return true;
		});
		
		allUruButton.AddOnMouseUpCallback("UrumonoAll",
		delegate(string arg1, UserInput.KeyState arg2) {
			if(isAllUruGray) return true;
			
			// Releasing switches to the confirmation state with the cancel and OK buttons.
			if(!isAllUruStart) return true;
			state = State.Kakunin;
			setButton(BtnType.Kakunin);
			setSerihu("oba_01_0003");
			return true;
		});

		// The press flags are set inside onAllUruEndButtonDown, which the back key shares during
		// confirmation.
		yametokuButton.AddOnMouseDownCallback("UrumonoAll",
		delegate(string arg1, UserInput.KeyState arg2) {
			onAllUruEndButtonDown();
			return true;
		});
		
		yametokuButton.AddOnMouseButtonCallback("UrumonoAll",
		delegate(string arg1, UserInput.KeyState arg2) {
			if(!isYametokuStart) return true;
			
			onAllUruEndButtonButton();
			return true;
		});
		
		yametokuButton.AddOnMouseUpCallback("UrumonoAll",
		delegate(string arg1, UserInput.KeyState arg2) {
			if(!isYametokuStart) return true;
			
			onAllUruEndButtonUp();
			return true;
		});

		okButton.AddOnMouseDownCallback("UrumonoAll",
		delegate(string arg1, UserInput.KeyState arg2) {
			isOkStart = true;
			isOkTouch = true;
			
			okButton.TextureSourceTop = 120;
			okButton.DirtyFlag = true;
			
			SystemScene.aamc.PlayButtonClick();
			
			return true;
		});
		
		okButton.AddOnMouseButtonCallback("UrumonoAll",
		delegate(string arg1, UserInput.KeyState arg2) {
			if(!isOkStart) return true;
			
			isOkTouch = true;
			
			okButton.TextureSourceTop = 120;
			okButton.DirtyFlag = true;
			
			return true;
		});
		
		okButton.AddOnMouseUpCallback("UrumonoAll",
		delegate(string arg1, UserInput.KeyState arg2) {
			// Sells all items, reloads the plates, and checks achievement ids 30 to 35 against
			// counter thresholds 1, 10, 40, 100, 200 and 500. With a counter of 12, only the
			// conditions for 30 and 31 hold.
			if(!isOkStart) return true;
			
			SystemScene.aamc.PlaySeisan();
			
			int count = userData.SellAllShokuzaiItem(systemScene.ItemDataListProp);
			
			// Leaves the confirmation state; the all-sell loading branch returns to Update once
			// the plates are loaded.
			RestartAllUru();
			
			setSerihu("oba_01_0001");
			setButton(BtnType.NormalItem);
			
			userData.AddBaikyakuTuujouShokuzaiCount(count);
			
			AchievementCode.AchievementCheck(userData, 30, () => userData.BaikyakuTuujouShokuzaiCount >= 1);
			AchievementCode.AchievementCheck(userData, 31, () => userData.BaikyakuTuujouShokuzaiCount >= 10);
			AchievementCode.AchievementCheck(userData, 32, () => userData.BaikyakuTuujouShokuzaiCount >= 40);
			AchievementCode.AchievementCheck(userData, 33, () => userData.BaikyakuTuujouShokuzaiCount >= 100);
			AchievementCode.AchievementCheck(userData, 34, () => userData.BaikyakuTuujouShokuzaiCount >= 200);
			AchievementCode.AchievementCheck(userData, 35, () => userData.BaikyakuTuujouShokuzaiCount >= 500);
			
			return true;
		});
		
		kirikaeButton.AddOnMouseDownCallback("UrumonoAll",
		delegate(string arg1, UserInput.KeyState arg2) {
			// This button shares the channel that confirmation still processes, so the state check
			// keeps it inactive then.
			if(state == State.Kakunin) return true;
			
			isKiriStart = true;
			isKiriTouch = true;
			
			SystemScene.aamc.PlayButtonClick();
			
			return true;
		});
		
		kirikaeButton.AddOnMouseButtonCallback("UrumonoAll",
		delegate(string arg1, UserInput.KeyState arg2) {
			if(state == State.Kakunin) return true;
			
			if(!isKiriStart) return true;
			
			isKiriTouch = true;
			kirikaeButton.TextureSourceLeft = 264;
			kirikaeButton.DirtyFlag = true;
			
			return true;
		});
		
		kirikaeButton.AddOnMouseUpCallback("UrumonoAll",
		delegate(string arg1, UserInput.KeyState arg2) {
			if(state == State.Kakunin) return true;
			
			if(!isKiriStart) return true;
			
			// With category None, nothing matches and the category stays unchanged.
			switch(category) {
			case Category.Normal:
				SetCategory(Category.Zokusei);
				break;
			case Category.Zokusei:
				SetCategory(Category.Drink);
				break;
			case Category.Drink:
				SetCategory(Category.ExFood);
				break;
			case Category.ExFood:
				SetCategory(Category.Normal);
				break;
			default:
				break;
			}
			
			// The plates are refiltered for the new category, the speech shows whether it can be
			// sold, and the scroll bar is hidden.
			plateParentComponent.setCategory(category);
			if(userData.CheckCanSellCategory(category))
			{
				setSerihu("oba_01_0000");
			}
			else
			{
				setSerihu("oba_01_0002");
			}
			
			plateParentComponent.ScrollBarMoverComponent.setVisible(false);
			return true;
		});
		
		// The scroll collision is registered only when PlatesNum is at least PlatesNumMax - 1.
		// With a maximum of 10, 8 plates skip it and 9 register it.
		if (plateParentComponent.PlatesNum < plateParentComponent.PlatesNumMax - 1) return;
		
		collision = this.GetComponentFromChildren<SimplePolygon>("ListCollision");
		
		collision.AddMouseCallback(
 		(arg1, arg2) => {
			// The count is checked again on each event because it can change after registration.
			if (arg2.CompareTo("UrumonoList") != 0) return;
			if (plateParentComponent.PlatesNum < plateParentComponent.PlatesNumMax - 1) return;
			
			plateParentComponent.ScrollMove(arg1);
		});
	}

	/// <summary>
	/// Each category picks a texture rectangle for the label sprite. Any other value leaves the
	/// sprite as it was, but the buttons are always re-evaluated.
	/// </summary>
	public void SetCategory(Category cate)
	{
		category = cate;
		
		switch(cate) {
		case Category.Normal:
			categorySp.TextureSourceLeft = 0;
			categorySp.TextureSourceTop = 440;
			break;
		case Category.Zokusei:
			categorySp.TextureSourceLeft = 0;
			categorySp.TextureSourceTop = 464;
			break;
		case Category.Drink:
			categorySp.TextureSourceLeft = 0;
			categorySp.TextureSourceTop = 488;
			break;
		case Category.ExFood:
			categorySp.TextureSourceLeft = 128;
			categorySp.TextureSourceTop = 440;
			break;
		default:
			break;
		}
		
		categorySp.DirtyFlag = true;
		SetButtonFromCategory();
	}

	
	/// <summary>
	/// onAwake calls this with true. It offsets the end button by -76 and toggles the all-sell
	/// button's visible flag, not its GameObject.
	/// </summary>
	private void setButtonAllUruMode(bool b)
	{
		Vector3 temp = endButton.transform.localPosition;
		if(b) {
			temp.x = -76.0f;
			allUruButton.visible = true;
		}
		else {
			temp.x = 0.0f;
			allUruButton.visible = false;
		}
		endButton.transform.localPosition = temp;
		
		allUruButton.DirtyFlag = true;
	}
	public void SetPlateActive()
	{
		plateParentComponent.SetPlateActive();
	}
	
	/// <summary>
	/// With category None, the buttons are left unchanged.
	/// </summary>
	public void SetButtonFromCategory()
	{
		switch(category) {
		case Category.Normal:
			setButton(BtnType.NormalItem);
			break;
		case Category.Zokusei:
		case Category.Drink:
		case Category.ExFood:
			setButton(BtnType.Other);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Buttons are switched by activating GameObjects. The end button is still repositioned when it
	/// is deactivated, for example -80 in Kakunin.
	/// </summary>
	private void setButton(BtnType type)
	{
		Vector3 temp = endButton.GetLocalPosition();
		switch(type) {
		case BtnType.Other:
			temp.x = 0.0f;
			endButton.gameObject.SetActiveRecursively(true);
			allUruButton.gameObject.SetActiveRecursively(false);
			yametokuButton.gameObject.SetActiveRecursively(false);
			okButton.gameObject.SetActiveRecursively(false);
			break;
		case BtnType.NormalItem:
			temp.x = -80.0f;
			endButton.gameObject.SetActiveRecursively(true);
			allUruButton.gameObject.SetActiveRecursively(true);
			yametokuButton.gameObject.SetActiveRecursively(false);
			okButton.gameObject.SetActiveRecursively(false);
			break;
		case BtnType.Kakunin:
			temp.x = -80.0f;
			endButton.gameObject.SetActiveRecursively(false);
			allUruButton.gameObject.SetActiveRecursively(false);
			yametokuButton.gameObject.SetActiveRecursively(true);
			okButton.gameObject.SetActiveRecursively(true);
			break;
		default:
			break;
		}
		endButton.SetLocalPosition(temp);
	}
	
	/// <summary>
	/// Only grays the button when no normal items remain. Once set, nothing here clears the flag.
	/// </summary>
	public void SetAllUruGray()
	{
		if(plateParentComponent.IsNormalItemEmpty()) {
			isAllUruGray = true;
			allUruButton.SetGrayOut(true);
		}
	}
	
	
	/// <summary>
	/// The material path depends on the language. When loading finishes, the one material is
	/// applied to every sprite and to the frame.
	/// </summary>
	private void localize()
	{
		gamen0303MatLoader = new ResourceLoader<Material>();
		
		string str = string.Empty;
		if(LanguageChecker.IsJapanese) {
			str = "ja/Images/gamen/Materials/gamen_03_03ja";
		}
		else {
			str = "en/Images/gamen/Materials/gamen_03_03en";
		}
		
		gamen0303MatLoader.StartLoading(this, str, delegate(Material arg) {
			var mat = gamen0303MatLoader.Resource;
			endButton.SetMaterial(mat);
			allUruButton.SetMaterial(mat);
			yametokuButton.SetMaterial(mat);
			okButton.SetMaterial(mat);
			kirikaeButton.SetMaterial(mat);
			categorySp.SetMaterial(mat);
			listBg.SetMaterial(mat);
			frameComponent.SetMaterial(mat);
		});
	}
	
	/// <summary>
	/// Shared by the end button's down callback and the back key.
	/// </summary>
	private void onEndButtonDown()
	{
		SystemScene.aamc.PlayButtonClick();
	}
	
	private void onEndButtonButton() {
		endButton.TextureSourceTop = 456;
		endButton.DirtyFlag = true;
	}
	
	/// <summary>
	/// Reactivates and restarts the shop scene, then waits in OmiseWait for it to become active.
	/// </summary>
	private void onEndButtonUp() {
		omiseScene.gameObject.SetActiveRecursively(true);
		omiseScene.Restart();
		state = State.OmiseWait;
	}
	
	/// <summary>
	/// Shared by the cancel button and the back key during confirmation. It starts a press the same
	/// way the other buttons' down callbacks do.
	/// </summary>
	private void onAllUruEndButtonDown() {
		isYametokuStart = true;
		isYametokuTouch = true;
		SystemScene.aamc.PlayButtonClick();
	}
	
	private void onAllUruEndButtonButton() {
		isYametokuTouch = true;
		
		yametokuButton.TextureSourceTop = 232;
		yametokuButton.DirtyFlag = true;
	}
	
	/// <summary>
	/// Cancels confirmation: input returns to Update, the normal buttons come back, and the default
	/// speech is restored.
	/// </summary>
	private void onAllUruEndButtonUp() {
		state = State.Update;
		setButton(BtnType.NormalItem);
		setSerihu("oba_01_0000");
	}
}
