/*
 * Drives a map-screen status panel built from named child polygons and text meshes. onAwake looks
 * up these children and shows them, and onStart registers with the parent MapScene and fills in
 * the message text. CheckKenkouChange compares mogu.KenkouFlag with the flag cached by
 * SetKenkoujoutai, and only on a change does it update the status sprite and reload the icon
 * through setMogu. setMogu resolves an id to ShinkaData, hides the icon, sets the name text and
 * starts an asynchronous texture load. The load callback shows the icon and moves state from
 * Loading to Update, which isLoaded reports.
 */
using System;
using UnityEngine;
using LocalExt;

public class DownPartsComponent : LocalMono{

	enum State{
		None,
		Loading,
		Update
	}

	//Object
	SimplePolygon m_mapDownerStatus;
	/// <summary>
	/// Both this field and kenkoujoutai are looked up from the child named StatusKenkouJoutai;
	/// setVisible uses this one, while SetKenkoujoutai and SetMaterial use kenkoujoutai.
	/// </summary>
	SimplePolygon m_statusKenkouJoutai;
	SimplePolygon mogu;
	TextMesh moguName;
	SimplePolygon right;
	SimplePolygon left;
	SimplePolygon kenkoujoutai;
	SimplePolygon whiteBg;
	SimplePolygon blackCover;
	SimplePolygon moguFrame;
	SimplePolygon messageWindow;
	TextMesh textMessage;
	SimplePolygon moguKakushi;
	SimplePolygon moguKakushiRight;
	public SimplePolygon Right{ get{ return right; } }
	public SimplePolygon Left{ get{ return left; } }

	public DownPartsComponent(){
		
	}
	/// <summary>
	/// Last flag applied by SetKenkoujoutai; it starts false, so CheckKenkouChange ignores a mogu
	/// whose flag is false until the flag has once been true.
	/// </summary>
	bool prevKenkou;

	/// <summary>
	/// Loading while a texture load is pending, Update once its callback has run; None before any
	/// load, which isLoaded also treats as loaded.
	/// </summary>
	State state = State.None;
	ResourceLoader<Texture> moguLoader;
	SystemScene systemScene;

	protected override void onAwake (){
		base.onAwake();
		// A GameObject named SystemScene must exist when this runs, or the chained call throws.
		systemScene = GameObject.Find("SystemScene").gameObject.GetComponent<SystemScene>();
		m_mapDownerStatus = this.GetComponentFromChildren<SimplePolygon>("MapDownerStatus");
		m_statusKenkouJoutai = this.GetComponentFromChildren<SimplePolygon>("StatusKenkouJoutai");
		mogu = this.GetComponentFromChildren<SimplePolygon>("MoguIcon");
		moguName = this.GetComponentFromChildren<TextMesh>("MoguName");
		right = this.GetComponentFromChildren<SimplePolygon>("Right");
		left = this.GetComponentFromChildren<SimplePolygon>("Left");
		kenkoujoutai = this.GetComponentFromChildren<SimplePolygon>("StatusKenkouJoutai");
		whiteBg = this.GetComponentFromChildren<SimplePolygon>("WhiteBg");
		blackCover = this.GetComponentFromChildren<SimplePolygon>("BlackCover");
		moguFrame = this.GetComponentFromChildren<SimplePolygon>("MoguFrame");
		messageWindow= this.GetComponentFromChildren<SimplePolygon>("MessageWindow");
		textMessage= this.GetComponentFromChildren<TextMesh>("TextMessage");
		moguKakushi = this.GetComponentFromChildren<SimplePolygon>("MoguKakushi");
		moguKakushiRight = this.GetComponentFromChildren<SimplePolygon>("MoguKakushiRight");

		// Returns false without changing anything if any child lookup above came back null.
		setVisible(true);
	}

	protected override void onStart (){
		base.onStart();
		// The parent transform must carry a MapScene component.
		transform.parent.GetComponent<MapScene>().setMoguChangeCallback();
		updateMessage();
	}

	protected override void onUpdate (){
		base.onUpdate();

		switch(state){
		case State.Loading:
			break;

		case State.Update :
			break;
		}
	}

	/// <summary>
	/// Returns false when no Right child was found; otherwise applies b and marks the polygon
	/// dirty.
	/// </summary>
	public bool SetVisibleRight(bool b){
		if(right == null){
			return false;
		}
		right.visible = b;
		right.DirtyFlag = true;
		return true;
	}
	
	public bool SetVisibleLeft(bool b){
		if(left == null){
			return false;
		}
		left.visible = b;
		left.DirtyFlag = true;
		return true;
	}
	
	/// <summary>
	/// true fades both arrows in and false fades them out, with this component hosting the fade.
	/// </summary>
	public void SetCursorFade(bool b){
		if(b){
		left.StartAlphaFading(this,AnimationNumber.CreateFadingInCount());
		right.StartAlphaFading(this,AnimationNumber.CreateFadingInCount());
		}
		else{
		left.StartAlphaFading(this,AnimationNumber.CreateFadingOutCount());
		right.StartAlphaFading(this,AnimationNumber.CreateFadingOutCount());
		}
	}

	/// <summary>
	/// All eleven polygons are checked before any is touched, so either every one changes or none
	/// does; the two text meshes are not affected.
	/// </summary>
	public bool setVisible(bool i_b){
		if(m_mapDownerStatus == null){
			return false;
		}
		if(m_statusKenkouJoutai == null){
			return false;
		}
		if(mogu == null){
			return false;
		}
		if(right == null){
			return false;
		}
		if(left == null){
			return false;
		}
		if(whiteBg == null){
			return false;
		}
		if(blackCover == null){
			return false;
		}
		if(moguFrame == null){
			return false;
		}
		if(messageWindow == null){
			return false;
		}
		if(moguKakushi == null){
			return false;
		}
		if(moguKakushiRight == null){
			return false;
		}
		
		m_mapDownerStatus.visible = i_b;
		m_statusKenkouJoutai.visible = i_b;
		mogu.visible = i_b;
		right.visible = i_b;
		left.visible = i_b;
		whiteBg.visible = i_b;
		blackCover.visible = i_b;
		moguFrame.visible = i_b;
		messageWindow.visible = i_b;
		moguKakushi.visible = i_b;
		moguKakushiRight.visible = i_b;

		m_mapDownerStatus.DirtyFlag = true;
		m_statusKenkouJoutai.DirtyFlag = true;
		mogu.DirtyFlag = true;
		right.DirtyFlag = true;
		left.DirtyFlag = true;
		whiteBg.DirtyFlag = true;
		blackCover.DirtyFlag = true;
		moguFrame.DirtyFlag = true;
		messageWindow.DirtyFlag = true;
		moguKakushi.DirtyFlag = true;
		moguKakushiRight.DirtyFlag = true;
		
		return true;
	}

	/// <summary>
	/// SetKenkoujoutai stores the new flag in prevKenkou, so a repeated call with an unchanged mogu
	/// returns here.
	/// </summary>
	public void CheckKenkouChange(Mogu mogu){
		if(prevKenkou == mogu.KenkouFlag) {
			return ;
		}
		
		SetKenkoujoutai(mogu);
		setMogu(mogu.IntId,mogu.KenkouFlag);
	}

	public void SetKenkoujoutai(Mogu mogu){
		prevKenkou = mogu.KenkouFlag;
		if(mogu.KenkouFlag){
			// KenkouFlag true selects source offset 320 and false selects 392 in the status
			// sprite's texture.
			kenkoujoutai.TextureSourceLeft = 320;
		}
		else{
			kenkoujoutai.TextureSourceLeft = 392;
		}
		
		kenkoujoutai.DirtyFlag = true;
		
	}

	/// <summary>
	/// Maps the numeric id to its ShinkaData and forwards data.Id to the string overload, which
	/// looks the data up again; returns false when no entry exists.
	/// </summary>
	public bool setMogu(int id,bool kenkou) {
		ShinkaDataList shinkaDataList = systemScene.ShinkaDataListProp;
		ShinkaData data = shinkaDataList.getData(id);
		
		if(data == null) {
			return false;
		}
		
		string dataId = data.Id;
		return setMogu(dataId,kenkou);
	}

	bool setMogu(string id,bool kenkou) {
		ShinkaDataList shinkaDataList = systemScene.ShinkaDataListProp;
		ShinkaData data = shinkaDataList.getData(id);
		
		if(data == null) {
			return false;
		}
		
		// リソースインスタンス化
		if(moguLoader == null) {
			moguLoader = new ResourceLoader<Texture>();
		}

		// Hidden so the previous icon is not shown while the new texture loads; setupMogu shows it
		// again.
		mogu.visible = false;
		startLoading(id,kenkou);
		// The name is set at once, while the texture arrives later in the callback.
		moguName.text = data.NameJa;
		mogu.DirtyFlag = true;
		return true;
	}

	/// <summary>
	/// Builds the resource path from the first four characters of id and a g/b suffix from kenkou;
	/// for example, id "1234ab" with kenkou true gives "common/Chara/Zukan/1234/zkn_1234ab_g". id
	/// must have at least four characters, or Substring throws.
	/// </summary>
	public void startLoading(string id,bool kenkou)
	{
		state = State.Loading;

		string k = string.Empty;
		if(kenkou) {
			k = "g";
		}
		else {
			k = "b";
		}
		string nextId = id.Substring(0, 4);
		string path = string.Format("common/Chara/Zukan/" + nextId + "/zkn_" + id + "_" + k, new object[0]);
		string extPath = path + ".png.unity3d";

		// When external data exists for the bundle path, the texture comes from the asset bundle
		// via SystemScene's shared coroutine host; otherwise it comes from moguLoader.
		if(ExternalDataLoader.GetIsUseExtData(extPath)) {
			SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(
				SystemScene.ForCoroutineObj,
				extPath,
				arg => {
					this.setupMogu(arg);
					this.state = State.Update;
				},
				string.Empty
			);
		}
		else {
			// moguLoader is created in setMogu, so this branch needs an earlier setMogu call.
			moguLoader.StartLoading(
				this,
				path,
				arg => {
					this.setupMogu(arg);
					this.state = State.Update;
				}
			);
		}
	}

	void setupMogu(Texture tex) { 
		mogu.ChangeTexture(tex);
		mogu.visible = true;
		mogu.DirtyFlag = true;
	}

	public bool isLoaded(){
		// True in both the None and Update states.
		return State.Loading != state;
	}

	void setMessage(string id){
		textMessage.text = systemScene.DialogMsgDataListProp.getData(id).Msg;
	}
	
	public void updateMessage()
	{
		// The loop does not stop at the first match; the result is true when at least one mogu is
		// in HakenState Taiki.
		bool isHaken = false;
		for(int i = 0; i < AppHelper.GetUserData().MogumonNum; i++) {
			if(AppHelper.GetUserData().GetMogu(i).HakenState == Mogu.EnumHakenState.Taiki) {
				isHaken = true;
			}
		}
		
		if(isHaken) {
			setMessage("gamen01_001");
		}
		else {
			setMessage("gamen01_002");
		}

	}
	
	/// <summary>
	/// Six parts receive mat, while kenkoujoutai receives systemScene.GamenAllMat; the other
	/// polygons keep their current material.
	/// </summary>
	public void SetMaterial(Material mat){
		moguFrame.SetMaterial(mat);
		right.SetMaterial(mat);
		left.SetMaterial(mat);
		messageWindow.SetMaterial(mat);
		whiteBg.SetMaterial(mat);
		m_mapDownerStatus.SetMaterial(mat);
		Material allMat = systemScene.GamenAllMat;
		kenkoujoutai.SetMaterial(allMat);

	}
	


}
