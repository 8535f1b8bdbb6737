/*
 * Runs the accessory editing scene. It loads the mogu sprite set asynchronously and lets the user
 * pick a tab and a plate to put an Atama, Karada or Senaka accessory on the mogu, drag a held
 * accessory to move it, and resize it with the scale bar. Working ids live in atamaId, karadaId
 * and senakaId, scales live in the scale bar component, and positions live on the sprites. Only
 * the Back button writes these into UserData before fading out, and Reset reloads them from it.
 * Callbacks are registered under the tags AccessoryScene, Button, SelectBox and Plate, the same
 * names onUpdate passes to MouseProcess each frame.
 */
using UnityEngine;
using System;

public class AccessoryScene :LocalMono
{
	/// <summary>
	/// Slot categories; None is used by sel and the scale bar to mean nothing is selected.
	/// </summary>
	public enum EnumAccessoryType{
		None,
		Atama,
		Karada,
		Senaka
	};
		/// <summary>
		/// Tab that onAwake opens on entry by copying it into state.
		/// </summary>
		public static readonly EnumAccessoryType DefaultType = EnumAccessoryType.Atama;
	/// <summary>
	/// Set by an accessory's Down callback during the AccessoryScene pass; onUpdate clears it every
	/// frame and, when it is set, picks among the pressed accessories by distance.
	/// </summary>
	bool isTouchedDownAccessory = false;
	/// <summary>
	/// Pointer-to-accessory distances recorded on Down; onUpdate resets all three to 10000 before
	/// input, so an accessory not pressed this frame loses to one that was.
	/// </summary>
	float distAtama = 0;
	float distKarada = 0;
	float distSenaka = 0;
	/// <summary>
	/// Loading makes onUpdate return early until the sprite set prefab is instantiated and wired;
	/// Update lets it run.
	/// </summary>
	private enum LocalState{
		None,
		Loading,
		Update
	}
	private LocalState localState = LocalState.None;
	private SimplePolygon back = null;
	private SimplePolygon reset = null;
	private SimplePolygon right = null;
	private SimplePolygon left = null;
	/// <summary>
	/// True while that accessory is held; each accessory callback returns early while another one's
	/// flag is set, so only one moves at a time, and the cancel rectangle ignores presses while any
	/// flag is set.
	/// </summary>
	private bool isTouchAtama;
	private bool isTouchKarada;
	private bool isTouchSenaka;
	/// <summary>
	/// Current and previous frame values compared in onUpdate; a change from true to false triggers
	/// the off-equip removal of the selected accessory.
	/// </summary>
	private bool isTouchAcs = false;
	private bool isTouchAcsPrev = false;
	/// <summary>
	/// Held-frame count shared by all three accessories; it is reset on release and on selection.
	/// </summary>
	private int  waitFrame;
	/// <summary>
	/// Working accessory ids, where -1 means the slot is empty; read from UserData in onAwake and
	/// on Reset.
	/// </summary>
	private int atamaId = -1;
	private int karadaId = -1;
	private int senakaId = -1;
	private UserData userData;
	private MoguSpriteSet moguSetComponent;
	private ScaleBarParentComponent scaleBarComponent;
	private AccessoryButtonComponent buttonComponent;
	private SelectBox selectBoxComponent;
	private SelectBoxPlateParent plateParent;
	private SimplePolygon equipRect;
	private SimplePolygon cancelRect;
	/// <summary>
	/// state is the open tab and decides which slot a plate fills; sel is the accessory picked on
	/// the mogu, which gets full alpha and the scale bar, and None hides the bar.
	/// </summary>
	EnumAccessoryType state = EnumAccessoryType.Atama;
	EnumAccessoryType sel = EnumAccessoryType.Atama;
	/// <summary>
	/// A held accessory follows the pointer only after 30 held frames and is placed 10 units above
	/// it.
	/// </summary>
	readonly int moveWait= 30;
	readonly float movePix = 10;
	/// <summary>
	/// Position and scale given to an accessory placed into an empty slot.
	/// </summary>
	readonly Vector2 accessoryDefaultPos = new Vector2(0, 120);
	readonly Vector2 accessoryDefaultScale = new Vector2(1, 1);
	/// <summary>
	/// Per-mogu copy of accessory ids, positions and scales, indexed by mogu slot and filled in
	/// onAwake.
	/// </summary>
	private struct tmpData{
		public int atamaId;
		public int karadaId;
		public int senakaId;
		public int hatenaId;
		public Vector2 atamaPos;
		public Vector2 karadaPos;
		public Vector2 senakaPos;
		public Vector2 hatenaPos;
		public Vector2 atamaScale;
		public Vector2 karadaScale;
		public Vector2 senakaScale;
		public Vector2 hatenaScale;
	}
	tmpData[] tmp;
	readonly float noSelAlpha = 0.3f;
	public EnumAccessoryType State{
		get{
			return state;
		}
	}
	public EnumAccessoryType Sel{
		get{
			return sel;
		}
	}
	protected override void onAwake(){
		base.onAwake();
		SystemScene.fpp.PrepareFadeInState(()=>{});


		userData = AppHelper.GetUserData();
		{
			// Each block finds a scene object by name and keeps its component; GameObject.Find
			// returns null for a missing name, so GetComponent would throw here.
			var obj = GameObject.Find("ScaleBarParent");
			scaleBarComponent = obj.GetComponent<ScaleBarParentComponent>();
		}
		{
			var obj = GameObject.Find("AccessoryButtonParent");
			buttonComponent = obj.GetComponent<AccessoryButtonComponent>();
		}
		{
			var obj = GameObject.Find("SelectBoxParent");
			selectBoxComponent = obj.GetComponent<SelectBox>();
		}
		{
			var obj = GameObject.Find("PlateParent");
			plateParent = obj.GetComponent<SelectBoxPlateParent>();
		}
		{
			var obj = GameObject.Find("EquipRect");
			equipRect = obj.GetComponent<SimplePolygon>();
		}
		{
			var obj = GameObject.Find("CancelRect");
			cancelRect = obj.GetComponent<SimplePolygon>();
		}
	
		//アクセサリの状態の保存

		tmp=new tmpData[userData.moguNumMax];
		state = DefaultType;


		// Slots without a mogu are skipped, leaving their entry at default values.
		for(int i=0;i<userData.moguNumMax;i++){
			Mogu  m = userData.GetMogu(i);
			if(m==null)continue;

			tmp[i].atamaId   = m.Accessory.AtamaId;
			tmp[i].karadaId  = m.Accessory.KaradaId;
			tmp[i].senakaId  = m.Accessory.SenakaId;
			tmp[i].atamaPos  = m.Accessory.AtamaPos;
			tmp[i].karadaPos = m.Accessory.KaradaPos;
			tmp[i].senakaPos = m.Accessory.SenakaPos;
			tmp[i].atamaScale   = m.Accessory.AtamaScale;
			tmp[i].karadaScale  = m.Accessory.KaradaScale;
			tmp[i].senakaScale  = m.Accessory.SenakaScale;
		}
		// Tapping the cancel rectangle clears sel and restores full alpha on all three slots,
		// unless an accessory is held or the sprite set has not loaded yet.
		cancelRect.AddOnMouseDownCallback("Button",(arg1, arg2) =>{
			if(isTouchAtama)return true;
			if(isTouchKarada)return true;
			if(isTouchSenaka)return true;
			if(moguSetComponent == null)return true;
			
			sel = EnumAccessoryType.None;
			moguSetComponent.Accessory.SetAlpha(EnumAccessoryType.Atama,1);
			moguSetComponent.Accessory.SetAlpha(EnumAccessoryType.Karada,1);
			moguSetComponent.Accessory.SetAlpha(EnumAccessoryType.Senaka,1);
			scaleBarComponent.SetState(EnumAccessoryType.None);
			
			SystemScene.aamc.PlayButtonClick();
			return true;
		});

		atamaId=userData.GetAtamaId();
		karadaId=userData.GetKaradaId();
		senakaId=userData.GetSenakaId();


	}
	
	protected override void onStart(){

		base.onStart();
		

		{
			var loader = new ResourceLoader<GameObject>();
			// Set before loading starts so onUpdate skips its work until the callback below has
			// stored moguSetComponent.
			localState = LocalState.Loading;
			loader.StartLoading(SystemScene.ForCoroutineObj,"common/Prefabs/MogumonSpriteSet",(arg)=>{

				var m = (GameObject.Instantiate (arg) as GameObject);

				moguSetComponent = m.GetComponent<MoguSpriteSet>();
				
				m.transform.parent = this.transform;
				// Wiring needs moguSetComponent, so it runs after the lookup and before the state
				// switches to Update.
				setMogusetComponent();
				localState = LocalState.Update;

			});
		}
		
		setTabState();
		// Back and Reset act on mouse-up; their Button handlers only return true.
		buttonComponent.Back.AddOnMouseButtonCallback("Button",(arg1, arg2) =>{
			return true;
		});
		// Copies the scale bar scales, the working ids and the current sprite positions into
		// UserData, then fades out and changes to IkuseiSceneRoot.
		buttonComponent.Back.AddOnMouseUpCallback("Button",(arg1, arg2) =>{




			if(moguSetComponent == null)return true;

			userData.SetAtamaScale( scaleBarComponent.AtamaScale);
			userData.SetSenakaScale(scaleBarComponent.SenakaScale);
			userData.SetKaradaScale(scaleBarComponent.KaradaScale);

			userData.SetAtamaId(atamaId);
			userData.SetKaradaId(karadaId);
			userData.SetSenakaId(senakaId);
			
			Debug.Log ("atamaId = " + atamaId);
			Debug.Log ("karadaId = " + karadaId);
			Debug.Log ("senakaId = " + senakaId);
			
			Vector2 v = moguSetComponent.GetAtamaSpritePosition();
			userData.SetAtamaPos(v);
			
			v = moguSetComponent.GetSenakaSpritePosition();
			
			userData.SetSenakaPos(v);
			
			v = moguSetComponent.GetKaradaSpritePosition();
			userData.SetKaradaPos(v);
			SystemScene.aamc.PlayButtonClick();
			SystemScene.fpp.PrepareFadeOutState(()=>SystemScene.sys.changeScene("common/Prefabs/Scenes/IkuseiSceneRoot"));

			
			return true;
		});
		buttonComponent.Reset.AddOnMouseButtonCallback("Button",(arg1, arg2) =>{
			return true;
		});
		// Discards unsaved edits by reloading the scales, the sprite data and the ids from
		// UserData.
		buttonComponent.Reset.AddOnMouseUpCallback("Button",(arg1, arg2) =>{
			
			if(moguSetComponent == null)return true;

			scaleBarComponent.SetScaleFromUserData();
			moguSetComponent.ApplyCurrentMoguData();
			atamaId=userData.GetAtamaId();
			karadaId=userData.GetKaradaId();
			senakaId=userData.GetSenakaId();
			
		
			
			SystemScene.aamc.PlayButtonClick();
			return true;
		});
		
		// A tab press sets state, switches the plate icons to that category and redraws the tabs;
		// sel is left unchanged.
		selectBoxComponent.Atama.AddOnMouseDownCallback("SelectBox",(arg1, arg2) =>{ 
			


			state = EnumAccessoryType.Atama;
			plateParent.SetIcon(state);
			setTabState();
		
			print ("Touch Tab Atama");
			SystemScene.aamc.PlayButtonClick();
			return true;
		});
		selectBoxComponent.Karada.AddOnMouseDownCallback("SelectBox",(arg1, arg2) =>{ 

			
			state = EnumAccessoryType.Karada;
			plateParent.SetIcon(state);
			setTabState();
			print ("Touch Tab Karada");
			SystemScene.aamc.PlayButtonClick();
			
			return true;
		});
		selectBoxComponent.Senaka.AddOnMouseDownCallback("SelectBox",(arg1, arg2) =>{ 
			
			state = EnumAccessoryType.Senaka;
			plateParent.SetIcon(state);
			setTabState();
			print ("Touch Tab Senaka");
			SystemScene.aamc.PlayButtonClick();
			
			return true;
		});
		// The scale bar starts from the stored scales.
		scaleBarComponent.SetScaleFromUserData();
	}

	/// <summary>
	/// Registers one callback per accessory sprite, then sets the WAIT animation and applies the
	/// stored mogu data.
	/// </summary>
	void setMogusetComponent(){
		// All three callbacks share this shape: Down records the pointer distance for onUpdate's
		// pick, Button moves the sprite once waitFrame reaches moveWait, and Up clears the slot if
		// released outside the equip rectangle, then resets the counter and the hold flag.
		moguSetComponent.Accessory.Atama.AddMouseCallback((ket,str)=>{
			if(str.CompareTo("AccessoryScene") != 0)return;
			if(isTouchKarada)return;
			if(isTouchSenaka)return;
			switch(ket){
			case UserInput.KeyState.Button:
			{
				var v = UserInput.MousePositionRay.origin;
				Vector2 v2 = new Vector2(v.x,v.y);
				// The first 30 Button frames only count up; from the 31st the sprite follows, so a
				// pointer at (5, 40) puts it at (5, 50).
				if(waitFrame>= moveWait){
					v2.y+=movePix;
					moguSetComponent.SetAtamaSpritePositionGlobal(v2);
				}
				else {
					waitFrame++;
				}
				isTouchAtama = true;
			} 
				break;
			case UserInput.KeyState.Up:
			{
				// The empty branch keeps an accessory released inside the rectangle where it was
				// dropped.
				if(getIsInEquip(UserInput.MousePositionRay.origin)){
				}else{
					atamaId = -1;
					moguSetComponent.Accessory.SetAtama(atamaId);
				}
				waitFrame=0;
				isTouchAtama = false;

				SystemScene.aamc.PlayButtonClick();
			}
				break;
				case UserInput.KeyState.Down:
			{
				var v = moguSetComponent.Accessory.Atama.GetGrobalPosition();
				Vector2 accPos2 = new Vector2(v.x,v.y);
				
				
				Vector2 orig = new Vector2(UserInput.MousePositionRay.origin.x,UserInput.MousePositionRay.origin.y);
				
				
				distAtama=Vector2.Distance(orig, accPos2);
				isTouchedDownAccessory = true;
				Debug.Log("Atama accPos2 = " + accPos2);
				Debug.Log("orig = " + orig);
				Debug.Log("dist = " + distAtama);
				
				
			}
				break;
				default:
				break;
			}
			
		
			
		});
		// Same handling for Karada, blocked while Atama or Senaka is held.
		moguSetComponent.Accessory.Karada.AddMouseCallback((ket,str)=>{
			if(str.CompareTo("AccessoryScene") != 0)return;
			if(isTouchAtama)return ;
			if(isTouchSenaka)return ;
			switch(ket){
			case UserInput.KeyState.Button:
			{
				var v = UserInput.MousePositionRay.origin;
				Vector2 v2 = new Vector2(v.x,v.y);
				if(waitFrame>= moveWait){
					v2.y+=movePix;
					moguSetComponent.SetKaradaSpritePositionGlobal(v2);
				}
				else {
					waitFrame++;
				}
				isTouchKarada = true;
			} 
				break;
			case UserInput.KeyState.Up:
			{
				if(getIsInEquip(UserInput.MousePositionRay.origin)){
				}else{
					karadaId = -1;
					moguSetComponent.Accessory.SetKarada(karadaId);
				}
				isTouchKarada = false;
				waitFrame=0;
				SystemScene.aamc.PlayButtonClick();
			}
				break;
				case UserInput.KeyState.Down:
			{
				var v = moguSetComponent.Accessory.Karada.GetGrobalPosition();
				Vector2 accPos2 = new Vector2(v.x,v.y);
				
				
				Vector2 orig = new Vector2(UserInput.MousePositionRay.origin.x,UserInput.MousePositionRay.origin.y);
				
				
				distKarada=Vector2.Distance(orig, accPos2);
				isTouchedDownAccessory = true;
				Debug.Log("Karada accPos2 = " + accPos2);
				Debug.Log("orig = " + orig);
				Debug.Log("dist = " + distKarada);
				
				
			}
				break;
				default:
				break;
			}
			
			
		});
		// Same handling for Senaka, blocked while Atama or Karada is held.
		moguSetComponent.Accessory.Senaka.AddMouseCallback((ket,str)=>{
			if(str.CompareTo("AccessoryScene") != 0)return;
			if(isTouchAtama)return ;
			if(isTouchKarada)return ;
			switch(ket){
			case UserInput.KeyState.Button:
			{
				var v = UserInput.MousePositionRay.origin;
				Vector2 v2 = new Vector2(v.x,v.y);
				if(waitFrame>= moveWait){
					v2.y+=movePix;
					moguSetComponent.SetSenakaSpritePositionGlobal(v2);
				}
				else {
					waitFrame++;
				}
				isTouchSenaka = true;
			} 
				break;
			case UserInput.KeyState.Up:
			{
				if(getIsInEquip(UserInput.MousePositionRay.origin)){
				}else{
					senakaId = -1;
					moguSetComponent.Accessory.SetSenaka(senakaId);
				}
				isTouchSenaka = false;
				waitFrame=0;
				SystemScene.aamc.PlayButtonClick();
			}
				break;
				case UserInput.KeyState.Down:
			{
				var v = moguSetComponent.Accessory.Senaka.GetGrobalPosition();
				Vector2 accPos2 = new Vector2(v.x,v.y);
				
				
				Vector2 orig = new Vector2(UserInput.MousePositionRay.origin.x,UserInput.MousePositionRay.origin.y);
				
				
				distSenaka=Vector2.Distance(orig, accPos2);
				isTouchedDownAccessory = true;
				Debug.Log("Senaka accPos2 = " + accPos2);
				Debug.Log("orig = " + orig);
				Debug.Log("dist = " + distSenaka);
				
				
			}
				break;
				default:
				break;
			}
			
			
			
		});



		moguSetComponent.SetMoguAnime(MoguSprite.EnumAnimType.WAIT);
		moguSetComponent.ApplyCurrentMoguData();

	}

	protected override void onUpdate(){

		base.onUpdate();
		// Returns early while loading, because the code below dereferences moguSetComponent.
		if(localState == LocalState.Loading)return;
	
		if(sel == EnumAccessoryType.None){
			scaleBarComponent.setVisible(false);
		}else{
			scaleBarComponent.setVisible(true);
		}
		// Holds the mogu on animation frame 20 every frame.
		moguSetComponent.SetAnimeFrame(20);
		moguSetComponent.StopAnime();
		// Scale bar values are pushed to the sprites every frame, so moving the bar resizes the
		// accessory at once.
		moguSetComponent.SetAtamaSpriteScale(scaleBarComponent.AtamaScale);
		moguSetComponent.SetSenakaSpriteScale(scaleBarComponent.SenakaScale);
		moguSetComponent.SetKaradaSpriteScale(scaleBarComponent.KaradaScale);


		// Per-frame reset before input, so only accessories pressed this frame compete for
		// selection.
		isTouchAcs=false;
		isTouchedDownAccessory=false;
		distAtama=10000;
		distKarada=10000;
		distSenaka=10000;
		MouseProcess("AccessoryScene");
		// Runs before the Button pass, so the hold flag set here is already true when the cancel
		// rectangle callback checks it.
		if(isTouchedDownAccessory){
			selectAccessoryFromDist();
		}
		MouseProcess("Button");
		MouseProcess("SelectBox");
		MouseProcess("Plate");
		// On the frame the flag drops, a pointer outside the equip rectangle empties the slot
		// named by sel; inside, nothing is removed.
		if(isTouchAcsPrev && !isTouchAcs){
			//アクション関係が触られてなかったら解除
			print("GamengaiHantei");
			if(getIsInEquip(UserInput.MousePositionRay.origin)){

			}else{
				switch(sel)
				{
				case EnumAccessoryType.Atama:
					atamaId = -1;
					moguSetComponent.Accessory.SetAtama(atamaId);
					break;
				case EnumAccessoryType.Karada:
					karadaId = -1;
					moguSetComponent.Accessory.SetKarada(karadaId);
					break;
				case EnumAccessoryType.Senaka:
					senakaId = -1;
					moguSetComponent.Accessory.SetSenaka(senakaId);
					break;
				default:
					break;
				}
			}
			waitFrame=0;
			isTouchAtama = false;
			SystemScene.aamc.PlayReizoukoOpen();
		}
		isTouchAcsPrev = isTouchAcs;
	}
	/// <summary>
	/// All four tabs get source top 64, then the tab matching state gets 112. Hatena has no case,
	/// so it always stays at 64, as do all tabs when state is None. All four are marked dirty
	/// afterwards.
	/// </summary>
	void setTabState(){
			int defaultY = 64;

		int openY = 112;
			selectBoxComponent.Atama.TextureSourceTop = defaultY;
			selectBoxComponent.Karada.TextureSourceTop = defaultY;
			selectBoxComponent.Senaka.TextureSourceTop = defaultY;
			selectBoxComponent.Hatena.TextureSourceTop = defaultY;
		switch(state){
		case EnumAccessoryType.Atama:
			selectBoxComponent.Atama.TextureSourceTop = openY;

				break;
		case EnumAccessoryType.Karada:
			selectBoxComponent.Karada.TextureSourceTop = openY;
			break;
		case EnumAccessoryType.Senaka:
			selectBoxComponent.Senaka.TextureSourceTop = openY;
			break;
			default:
			break;
		}
			selectBoxComponent.Atama.DirtyFlag = true;
			selectBoxComponent.Karada.DirtyFlag = true;
			selectBoxComponent.Senaka.DirtyFlag = true;
			selectBoxComponent.Hatena.DirtyFlag = true;
	}
	/// <summary>
	/// Inclusive rectangle test on x and y against equipRect's local position and texture source
	/// size; a centre at (0, 0) with size 200 by 100 accepts (100, 0) but not (101, 0).
	/// </summary>
	bool getIsInEquip(Vector3 touch){
		Vector3 pos =equipRect.transform.localPosition;
			float width = equipRect.TextureSourceWidth;
	float height = equipRect.TextureSourceHeight;
			float left = pos.x-width/2; 
			float right = pos.x+width/2;
			float bottom = pos.y-height/2;
			float top = pos.y+height/2;
			if(left<=touch.x && touch.x<= right &&
			   bottom <= touch.y && touch.y <= top){
				return true;
			}
		return false;
	}
	private void destroySafety(){
		
	}

	/// <summary>
	/// Plate i gets Id i; i is copied into v because a C# lambda captures the single for-loop
	/// variable and would otherwise see its final value.
	/// </summary>
	public void SetPlateCallback(){

		for(int i = 0; i< plateParent.PlatesNum;++i){
			plateParent.GetPlate(i).Id = i;
			var v = i;
			plateParent.GetPlate(i).Bg.AddOnMouseUpCallback("Plate",(arg1, arg2) =>{ 
				// Ignored unless plateParent reports a click and the sprite set is loaded.
				if(plateParent.IsClick == false)return true;
				if(moguSetComponent == null)return true;
				switch(state)
				{
				case EnumAccessoryType.Atama:
				{	
					// Only an empty slot gets the default position and scale, so swapping
					// accessories keeps the previous placement.
					if(atamaId < 0){
						moguSetComponent.Accessory.setAtamaTrans(accessoryDefaultPos);//座標初期化
						moguSetComponent.Accessory.setAtamaScale(accessoryDefaultScale);
					}
						
					// The id is StartId plus the plate's Id; StartId 8 and plate 2 give 10.
					atamaId = plateParent.StartId + plateParent.GetPlate(v).Id;
					moguSetComponent.Accessory.SetAtama(atamaId);
					SystemScene.aamc.PlayButtonClick();
					break;
				}
				case EnumAccessoryType.Karada:
				{	
					
					
					if(karadaId <0){
						moguSetComponent.Accessory.setKaradaTrans(accessoryDefaultPos);//座標初期化
						moguSetComponent.Accessory.setKaradaScale(accessoryDefaultScale);
					}
					karadaId = plateParent.StartId + plateParent.GetPlate(v).Id;
					moguSetComponent.Accessory.SetKarada(karadaId);
					SystemScene.aamc.PlayButtonClick();
					break;
				}
				case EnumAccessoryType.Senaka:
				{	
					
					
					if(senakaId <0){
						moguSetComponent.Accessory.setSenakaTrans(accessoryDefaultPos);//座標初期化
						moguSetComponent.Accessory.setSenakaScale(accessoryDefaultScale);
					}
					senakaId = plateParent.StartId + plateParent.GetPlate(v).Id;
					moguSetComponent.Accessory.SetSenaka(senakaId);
					SystemScene.aamc.PlayButtonClick();
					break;
				}
				default:
					break;
				}
				
				
				
				
				
				return true;
			});
		}

	}
	/// <summary>
	/// Picks the smallest distance, with ties going to Atama, then Karada: 12, 12, 30 selects
	/// Atama, and 10000, 20, 20 selects Karada. The winner becomes sel with full alpha and the
	/// others get noSelAlpha. Its hold flag is set, waitFrame restarts, and the scale bar switches
	/// to that slot and is set from the slot's x scale.
	/// </summary>
	void selectAccessoryFromDist(){
		int dtarget =-1;

		if(distAtama <= distKarada && distAtama <= distSenaka){
			dtarget = 0;
		}else if(distKarada <= distAtama && distKarada <= distSenaka){
			dtarget = 1;
		}else{
			dtarget = 2;
		}
		if(dtarget==0){
			sel = EnumAccessoryType.Atama;
			moguSetComponent.Accessory.SetAlpha(EnumAccessoryType.Atama,1);
			  moguSetComponent.Accessory.SetAlpha(EnumAccessoryType.Karada,noSelAlpha);
			  moguSetComponent.Accessory.SetAlpha(EnumAccessoryType.Senaka,noSelAlpha);

			
			
			waitFrame = 0;
			isTouchAtama = true;
			scaleBarComponent.SetState(EnumAccessoryType.Atama);
			scaleBarComponent.SetScaleBarFromScale(scaleBarComponent.AtamaScale.x);
			SystemScene.aamc.PlayButtonClick();
		}else if(dtarget == 1){
			sel = EnumAccessoryType.Karada;
			moguSetComponent.Accessory.SetAlpha(EnumAccessoryType.Karada,1);
			  moguSetComponent.Accessory.SetAlpha(EnumAccessoryType.Atama,noSelAlpha);
			  moguSetComponent.Accessory.SetAlpha(EnumAccessoryType.Senaka,noSelAlpha);


			
			isTouchKarada = true;
			waitFrame = 0;
			scaleBarComponent.SetState(EnumAccessoryType.Karada);
			scaleBarComponent.SetScaleBarFromScale(scaleBarComponent.KaradaScale.x);
			SystemScene.aamc.PlayButtonClick();
		}else {
			sel = EnumAccessoryType.Senaka;
			moguSetComponent.Accessory.SetAlpha(EnumAccessoryType.Senaka,1);
			  moguSetComponent.Accessory.SetAlpha(EnumAccessoryType.Karada,noSelAlpha);
			  moguSetComponent.Accessory.SetAlpha(EnumAccessoryType.Atama,noSelAlpha);

			
			isTouchSenaka = true;
			waitFrame = 0;
			scaleBarComponent.SetState(EnumAccessoryType.Senaka);
			scaleBarComponent.SetScaleBarFromScale(scaleBarComponent.SenakaScale.x);

			SystemScene.aamc.PlayButtonClick();
		}
	}
}
