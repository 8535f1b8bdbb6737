/*
 * Builds a scrolling background from up to eight child strips, Rane1 to Rane8. setHakenBgData
 * reads the map's RaneType and BgId from the parent MapScene and activates the first
 * m_raneNum[type] strips. It then loads a material whose callback assigns it to those strips and
 * lays them out through updateHakenBG. Strip heights come from m_raneRange and scroll speeds from
 * m_frameNum, both indexed by RaneType. While stuffState is Update, onUpdate routes mouse input to
 * callbacks in the StuffItem group.
 */
using System;
using UnityEngine;
using LocalExt;

public class HakenBG : LocalMono{
	
	protected enum StuffState{
		None,
		Loading,
		Update
	}
	
	protected enum MaterialState{
		None,
		Loading,
		Update
	}

	const int raneNumMax = 8;

	public MapScene MapSceneObj;
	GameObject[] goStuffItem;
	StuffItem[] m_stuffItem;

	string id = string.Empty;

	SsSprite m_currentBg;
	SsSprite[] m_currentBgArray;
	int[] m_raneNum;
	float[,] m_frameNum;
	int[,] m_raneRange;
	GameObject m_currentPrefav;
	const string MATERIAL_PATH = "common/SpriteStudio/HakenBG/Materials/";
	const int RANE_MAX = 8;
	Vector3 m_RANE_TOP_POS = new Vector3(0f,Define.SCREEN_HEIGHT/2f,100f);
	int currentMapFileNum = -1;

	UnityEngine.Object m_sp;
	
	StuffState stuffState = StuffState.None;
	MaterialState matState = MaterialState.None;
	ResourceLoader<Material>[] materialLoader;
	ResourceLoader<GameObject>[] stuffLoader;
	SlideSimpleAnimationPolygon[] m_bgRanes;
	int raneTypeId = 0;
	
	int idOfHakensaki = -1;

	protected override void onAwake (){
		base.onAwake();
		
		stuffState = StuffState.Update;
		matState = MaterialState.None;
		
		
		m_bgRanes = new SlideSimpleAnimationPolygon[RANE_MAX];
		// One loader slot per HakenBgDataProp entry, indexed by the background file number minus
		// one in startLoadingBg.
		materialLoader = new ResourceLoader<Material>[getParent().HakenBgDataProp.Data.Count];
		
		// Number of visible strips for RaneType 0 to 3.
		m_raneNum = new int[4]{//各背景の列数
			7,
			8,
			4,
			7
		};

		// Frames each strip takes to scroll one HAKEN_BG_WIDTH; speed is width divided by this
		// value. The zero entries lie past each type's strip count and are never read.
		m_frameNum = new float[4,8]{//移動に利用するデータ（前回より進むのにかかるフレーム）			
			{
				1200f,
				1800f,
				1200.0f,
				600.0f,
				400,
				300,
				225,
				0
			},
			{
				1200f,
				1800f,
				1200f,
				900f,
				720,
				450,
				300,
				225
			},
			{
				800f,
				400f,
				300f,
				225f,
				0,
				0,
				0,
				0
			},
			{
				900f,
				1200f,
				1000f,
				800f,
				400,
				300,
				255,
				0
			}
		};
		
		// Height of each strip, used both as its texture slice and for vertical spacing; the zeros
		// lie past the strip count.
		m_raneRange = new int[4, 8]{//背景ごとの列数及び間隔
			{
				52,33,18,26,35,36,36,0
			},
			{
				30,52,12,20,38,17,30,42
			},	
			{
				136,24,36,60,0,0,0,0
			},
			{
				37,30,49,36,17,30,57,0
			}
		};
		
		for(int i = 0; i < RANE_MAX; i++) {
			int p = i+1;
			m_bgRanes[i] = this.GetComponentFromChildren<SlideSimpleAnimationPolygon>("Rane" + p);
		}
	}

	/// <summary>
	/// Sizes the stuff arrays and loaders to moguNumMax.
	/// </summary>
	protected void onStart (){
		base.onStart();
		int max = AppHelper.GetUserData().moguNumMax;
		goStuffItem = new GameObject[max];
		m_stuffItem = new StuffItem[max];

		stuffLoader = new ResourceLoader<GameObject>[max];
		for(int i = 0; i < AppHelper.GetUserData().moguNumMax; i++) {
			stuffLoader[i] = new ResourceLoader<GameObject>();
		}
	}

	public void setHakenBgData(int mapId){
		raneTypeId = getParent().HakenBgDataProp.getData(mapId).RaneType;
		setRaneNum(m_raneNum[raneTypeId]);
		startLoadingBg(getParent().HakenBgDataProp.getData(mapId).BgId);
	}

	/// <summary>
	/// Static and shared by all instances; updateHakenBG sets it to the positive speed of the last
	/// visible strip, for example HAKEN_BG_WIDTH/225 for type 0.
	/// </summary>
	public static float stuffItemSpeed = 0;
	protected override void onUpdate (){
		base.onUpdate();
		switch (stuffState)
		{
		case StuffState.Loading:
			break;
			
		case StuffState.Update:

			MouseProcess("StuffItem");

			break;
			
		default:
			break;
		}

		switch (matState)
		{
		case MaterialState.Loading:
			break;
			
		case MaterialState.Update:
			break;
			
		default:
			break;
		}
	}

	/// <summary>
	/// Stacks strips downward from the top centre. For type 2 (heights 136,24,36,60), strip 0 is
	/// centred 68 below the top, strip 1 a further (136+24)/2 = 80 below, and texture tops run
	/// 0,136,160,196. Strip 0 scrolls at -(HAKEN_BG_WIDTH/800).
	/// </summary>
	void updateHakenBG() {

		int top = 0;
		Vector3 pos = m_RANE_TOP_POS;
		pos.y -= m_raneRange[raneTypeId, 0]/2f;//プレートの中心に基準点を合わせる
		
		int num = m_raneNum[raneTypeId];

		for(int i = 0; i < RANE_MAX; i++) {

			// Hides only the first unused strip and stops; the rest stay inactive from setRaneNum.
			if(i >= num) {
				m_bgRanes[i].visible = false;
				m_bgRanes[i].DirtyFlag = true;
				break;
			}

			m_bgRanes[i].visible = true;
			int height = m_raneRange[raneTypeId, i];
			
			m_bgRanes[i].TextureSourceTop = top;
			m_bgRanes[i].TextureSourceHeight = height;
			top += height;
			
			float speedX = 0.0f;
			m_bgRanes[i].transform.localPosition = pos;
			
			//次のプレートが存在する場合進む速度の設定
			if(i+1 <= num) {
				
				speedX = -(Define.HAKEN_BG_WIDTH / m_frameNum[raneTypeId, i]);

				m_bgRanes[i].velocityX = speedX;
			}
			
			//次のプレートが存在する場合位置の移動
			if(i+1 < num) {
				pos.y  -= (m_raneRange[raneTypeId, i] + m_raneRange[raneTypeId, i+1]) / 2f;
			}
			
			stuffItemSpeed = -speedX;
		}
	}

	void startLoadingBg(string bgId){
		matState = MaterialState.Loading;
		
		// Characters 6–7 of bgId give the file number, so bgId needs at least eight characters;
		// for example "03" gives path sh_bg01_03 and currentMapFileNum 2.
		string num = bgId.Substring(6, 2);
		int numI = num.ToInt();
		currentMapFileNum = numI - 1;
		
		string path = "common/SpriteStudio/HakenBG/Materials/" + "sh_bg01_" + num;
		string extPath = path + ".png_mat.unity3d";

		if(ExternalDataLoader.GetIsUseExtData(extPath)) {
			SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Material>(
				SystemScene.ForCoroutineObj,
				extPath,
				arg => {
					this.setupBg(arg);
					this.updateHakenBG();
					this.matState = MaterialState.Update;
				},
				string.Empty
			);
		}
		else {
			// Each file number's loader is created once and reused on later loads.
			if(materialLoader[currentMapFileNum] == null) {
				materialLoader[currentMapFileNum] = new ResourceLoader<Material>();
			}
			
			materialLoader[currentMapFileNum].StartLoading(
				this,
				path,
				arg => {
					this.setupBg(arg);
					this.updateHakenBG();
					this.matState = MaterialState.Update;
				}
			);
		}
	}

	public void ResetScroll() {
		// Only the strips used by the current type are reset.
		for(int i = 0; i < m_raneNum[raneTypeId]; i++) {
			if(m_bgRanes[i] != null) {
				m_bgRanes[i].ResetScroll();
			}
		}
	}

	void setRaneNum(int num){
		
		// A negative count leaves the strips as they are; otherwise strips below num are activated
		// and the rest deactivated.
		if(num < 0){
			return;
		}
		
		for(int i = 0; i < RANE_MAX; i++){
			if(i < num){
				m_bgRanes[i].gameObject.SetActiveRecursively(true);
			}
			else{
				m_bgRanes[i].gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	void setupBg(Material mat){
		for(int i = 0; i < m_raneNum[raneTypeId]; i++) {
			m_bgRanes[i].SetMaterial(mat);
		}
	}

	public void destroySafetyBg(){

		// Unloads only materials loaded through materialLoader; materials from the asset-bundle
		// branch are not tracked here.
		for(int i = 0; i < materialLoader.Length; i++) {
			if(materialLoader[i] == null) {
				continue;
			}
			materialLoader[i].UnLoadAsset();
		}
	}

	public void SetStuffItemVisible(bool b,int no) {
		// Returns quietly before onStart has created the array; no is not range-checked.
		if(m_stuffItem == null){
			return;
		}
		m_stuffItem[no].SetVisible(b);
	}

	MapScene getParent() {
		// Looks the scene root up by name on each call.
		return GameObject.Find("MapSceneRoot(Clone)").GetComponent<MapScene>();
	}
}
