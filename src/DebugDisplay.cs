using UnityEngine;
using System.Text;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class DebugDisplay : MonoBehaviour {

	private const int logMax = 2048;

	private const int h = 50;
	private const int w = 150;

	private const int sukimaTate = 20;
	private const int sukimaYoko = 50;
		
	private UserData userData;
	private MoguSpriteSet moguSet;

	private OmiseScene omiseScene;
	private Tounyuu tounyuuScene;
	private RecipeList recipeScene;
	private UrumonoList urumonoScene;
	private Suuryou suuryouScene;
	private EventScene eventScene;

	private Rect buttonPage = new Rect(0, 410, 140, 50);
    private Rect buttonOshiraseCheckReset = new Rect(200, 400, 140, 50);

	private Rect client;

	private int page = 0;

	public bool isDebugDisplay = false;

	private static bool isFreezing = false;

	public GUISkin skin;

	// ---------------

	// ページ1の内容
	private Rect _1sec = new Rect(0, 20, 50, 50);
	private Rect _30sec = new Rect(50, 20, 50, 50);
	private Rect _6min = new Rect(100, 20, 50, 50);
	private Rect def = new Rect(150, 20, 50, 50);

	// 空腹度係数スライダー
	private float kuuhuku = 1f;
	private Rect kuuhukuSlider = new Rect(200, 20, 150, 50);
	private Rect kuuhukuSliderVal = new Rect(200, 20, 150, 50);

	// 健康度のスライダー
	private float kenkou = 0;
	private Rect kenkouSlider 	 = new Rect(0, 90, 150, 50);
	private Rect kenkouSliderVal = new Rect(0, 90, 150, 50);

	// 満腹度のスライダー
	private float manpuku = 0;
	private Rect manpukuSlider   = new Rect(200, 90, 150, 50);
	private Rect manpukuSliderVal= new Rect(200, 90, 150, 50);

	// ---------------

	// 大福度のスライダー
	private float ohukuro = 0;
	private Rect ohukuroSlider    = new Rect(0, 160, 150, 50);
	private Rect ohukuroSliderVal = new Rect(0, 160, 150, 50);

	// 細長度のスライダー
	private float hosonaga = 0;
	private Rect hosonagaSlider    = new Rect(200, 160, 150, 50);
	private Rect hosonagaSliderVal = new Rect(200, 160, 150, 50);

	// スタミナ度のスライダー
	private float stamina = 0;
	private Rect staminaSlider    = new Rect(0, 230, 150, 50);
	private Rect staminaSliderVal = new Rect(0, 230, 150, 50);

	// 甘さ度のスライダー
	private float sweet = 0;
	private Rect sweetSlider    = new Rect(200, 230, 150, 50);
	private Rect sweetSliderVal = new Rect(200, 230, 150, 50);

	// 辛さ度のスライダー
	private float spicy = 0;
	private Rect spicySlider    = new Rect(0, 300, 150, 50);
	private Rect spicySliderVal = new Rect(0, 300, 150, 50);

	// こくうま度のスライダー
	private float rich = 0;
	private Rect richSlider    = new Rect(200, 300, 150, 50);
	private Rect richSliderVal = new Rect(200, 300, 150, 50);

	// 満足度のスライダー
	private float manzoku = 0;
	private Rect manzokuSlider    = new Rect(0, 370, 150, 50);
	private Rect manzokuSliderVal = new Rect(0, 370, 150, 50);

	// ---------------

	// ページ2の内容
	// もぐー図鑑全部
	private Rect buttonZukanMaxMogu = new Rect(0,20,150,50);
	// 料理図鑑全部
	private Rect buttonZukanMaxTabemono = new Rect(200,20,150,50);
	// 現在のもぐーが帰ってくる
	private Rect buttonReturnMogu = new Rect(0,90,150,50);
	// 食材全種類
	private Rect buttonZukanMaxShokuzai = new Rect(200, 90, 150, 50);
	// テク全種類
	private Rect buttonMaxTeku = new Rect( 0,160,150, 50);
	// 冷蔵庫溢れるほど料理入れる
	private Rect buttonMaxReizouko = new Rect(200,160,150,50);
	private Rect buttonMaxRecipe = new Rect(200,230,150,50);

	private Rect buttonMoguPlus = new Rect(210,230,50,50);
	private Rect buttonMoguPlus10 = new Rect(270,230,50,50);
	private Rect buttonMoguMinus = new Rect(60,230,50,50);
	private Rect buttonMoguMinus10 = new Rect(0,230,50,50);
	private Rect moguNumLavel = new Rect(110,230,100,50);
	private int moguNum;
	private int prevMoguNum = 0;

	// キーアイテム見れるようにしとく
	private Rect tougarashi = new Rect(0,300,50,50);
	private Rect tamago = new Rect(50,300,50,50);
	private Rect ninniku = new Rect(100,300,50,50);
	private Rect cheese = new Rect(150,300,50,50);
	private Rect shinamon = new Rect(200,300,50,50);
	private Rect kuri = new Rect(250,300,50,50);
	private Rect ichigo = new Rect(0,370,50,50);
	private Rect okura = new Rect(50,370,50,50);
	private Rect unagi = new Rect(100,370,50,50);
	private Rect nameko = new Rect(150,370,50,50);
	private Rect toryuhu = new Rect(200,370,50,50);
	private Rect kyabia = new Rect(250,370,50,50);
	// ---------------

	// ページ3の内容。サウンド確認のため

	private SystemScene systemScene;
	
	private int ambIndex = 0;
	private int bgmIndex = 0;
	private int jngIndex = 0;
	private int seIndex = 0;

	private float ambVol = 0;
	private float bgmVol = 0;
	private float jngVol = 0;
	private float seVol = 0;

	private Rect ambSlider    = new Rect(0,90,150,50);
	private Rect ambSliderVal = new Rect(0,90,150,50);
	private Rect bgmSlider    = new Rect(0,160,150,50);
	private Rect bgmSliderVal = new Rect(0,160,150,50);
	private Rect jngSlider    = new Rect(0,230,150,50);
	private Rect jngSliderVal = new Rect(0,230,150,50);
	private Rect seSlider    = new Rect(0,300,150,50);
	private Rect seSliderVal = new Rect(0,300,150,50);

	private Rect ambPlusBtn  = new Rect(270,90,50,50);
	private Rect bgmPlusBtn  = new Rect(270,160,50,50);
	private Rect jngPlusBtn  = new Rect(270,230,50,50);
	private Rect sePlusBtn   = new Rect(270,300,50,50);
	private Rect ambMinusBtn = new Rect(220,90,50,50);
	private Rect bgmMinusBtn = new Rect(220,160,50,50);
	private Rect jngMinusBtn = new Rect(220,230,50,50);
	private Rect seMinusBtn  = new Rect(220,300,50,50);

	private Rect ambPlayBtn = new Rect(  0,0,50,50);
	private Rect bgmPlayBtn = new Rect(70,0,50,50);
	private Rect jngPlayBtn = new Rect(140,0,50,50);
	private Rect sePlayBtn  = new Rect(210,0,50,50);
	private Rect soundStopBtn = new Rect(280,0,50,50);

	private Rect ambIndexVal = new Rect(170,90,150,50);
	private Rect bgmIndexVal = new Rect(170,160,150,50);
	private Rect jngIndexVal = new Rect(170,230,150,50);
	private Rect seIndexVal  = new Rect(170,300,150,50);

	// マップBGM用
	private int mapBgmNum = 0;

	private Rect mapBgmVal = new Rect(10,370,150,50);
	private Rect mapBgmChangeBtn = new Rect(170,370,150,50);

	// ------------------

	// ページ4

	// 全部リセット
	private Rect resetAll  = new Rect(0,20,150,50);

	// 強制イベントクリア
	private Rect setEventClear  = new Rect(160,20,150,50);

	// パンキア使用切り替え
	private Rect switchUsingPankia = new Rect(0,120,150,50);

	private Rect pankiaFlagLabel = new Rect(150,120,150,50);

	// 外部データ削除
	private Rect extListDel  = new Rect(160,180,150,50);
	// 外部データ破壊
	private Rect extListBreak  = new Rect(160,240,150,50);

	// DL済みデータ削除
	private Rect cacheDel = new Rect(0,180,150,50);

	// 起動中のDL済みデータ削除
	private Rect cacheDelEnd = new Rect(0,240,150,50);

	private Rect ServerSwitch = new Rect(0, 300, 150, 50);

	private Rect AdmobSwitch = new Rect(160, 300, 150, 50);

	private Rect ServerPathLabel = new Rect(0,360,500,50);

	// --------------------

	// ページ5
	// interstitial設定
	// qa=interstitialの表示回数チェック
	private Rect interstitialMinMoguPlusBtn = new Rect(0,90,50,50);
	private Rect interstitialMinMoguMinsBtn = new Rect(50,90,50,50);

	private Rect InterstitialWaitCountPlusBtn = new Rect(0,160,50,50);
	private Rect InterstitialWaitCountMinusBtn = new Rect(50,160,50,50);

	private Rect interstitialMinMoguVal  = new Rect(110,90,200,50);

	private Rect InterstitialWaitCountVal = new Rect(110,160,200,50);


	private Rect test = new Rect(0, 50, 300, 200);
    private Rect test2 = new Rect(0, 100, 300, 200);

	private static StringBuilder log = null;

	private static Action abb;
	private static Action abc;

	// Use this for initialization
	private void Awake () {

		userData = AppHelper.GetUserData ();
		tryGetMoguSet();

		this.client = new Rect (0, 0, Screen.width, Screen.height);

		// The overlay caps the whole app at 30 fps while this object exists.
		Application.targetFrameRate = 30;

		isDebugDisplay = false;
		isFreezing = false;

		Mogu currentMogu = userData.GetCurrentMogu();

		kenkou   = currentMogu.Kenkou;
		manpuku  = currentMogu.Manpuku;
		manzoku  = currentMogu.Manzoku;
	}
	
	// Use this for initialization
	void Start () {
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaClass eg1 = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
		AndroidJavaObject ao = eg1.GetStatic<AndroidJavaObject>( "currentActivity" );

		// The Android activity's text is logged once on start. This runs only on Android, since
		// AndroidJavaClass needs the Java player.
		PrintMessage(ao.Call<string>("toString"));
#endif
		systemScene = GameObject.Find ("SystemScene").GetComponent<SystemScene> ();
	}


	void OnApplicationQuit () {
	}

	void OnApplicationFocus(bool focus){
	}

	private void tryGetMoguSet() {
		GameObject moguSetObj = GameObject.Find("MogumonSpriteSet(Clone)");
		if(moguSetObj != null) {
			moguSet = moguSetObj.GetComponent<MoguSpriteSet>();
		}
	}

	private void tryGetMapScene() {
	}

	private void tryGetOmiseScene() {
		GameObject omiseSceneObj = GameObject.Find("OmiseSceneRoot(Clone)");
		if(omiseSceneObj != null) {
			omiseScene = omiseSceneObj.GetComponent<OmiseScene>();
		}
	}

	private void tryGetTounyuuScene() {
		GameObject tounyuuSceneObj = GameObject.Find("Tounyuu(Clone)");
		if(tounyuuSceneObj != null) {
			tounyuuScene = tounyuuSceneObj.GetComponent<Tounyuu>();
		}
	}

	private void tryGetRecipeScene() {
		GameObject recipeSceneObj = GameObject.Find("RecipeList(Clone)");
		if(recipeSceneObj != null) {
			recipeScene = recipeSceneObj.GetComponent<RecipeList>();
		}
	}

	private void tryGetUrumonoScene() {
		GameObject urumonoSceneObj = GameObject.Find("UrumonoList(Clone)");
		if(urumonoSceneObj != null) {
			urumonoScene = urumonoSceneObj.GetComponent<UrumonoList>();
		}
	}

	private void tryGetSuuryouScene() {
		GameObject suuryouSceneObj = GameObject.Find("Suuryou(Clone)");
		if(suuryouSceneObj != null) {
			suuryouScene = suuryouSceneObj.GetComponent<Suuryou>();
		}
	}

	private void tryGetEventScene() {
		GameObject tabi1SceneObj = GameObject.Find ("EventSceneRoot(Clone)");
		if (tabi1SceneObj != null) {
			eventScene = tabi1SceneObj.GetComponent<EventScene>();
		}
	}

	// Update is called once per frame
	void Update () {
		
	}

	void OnGUI () {

		// The skin is applied and drawing happens only in debug builds and while the overlay is
		// switched on.
		if(!DebugFlgChecker.IsDebugMode) {
			return;
		}

		GUI.skin = this.skin; 

		if (!isDebugDisplay) {
			return;
		}

		// ページ1
		if (page == 0) {

			// ページ切り替えボタン
			if (GUI.Button (buttonPage, "PageChange")) {
				page = 1;
			}

			// ログ
			if (log != null) {
				GUI.Label (client, log.ToString ());
			}

			Mogu currentMogu = userData.GetCurrentMogu();
			
			// -------------

			// 1秒ボタン
			if(GUI.Button (_1sec, "1s")) {
				UserData.DbgTansakuFlg = UserData.EnumDbgTansakuTime._1Sec;				
			}

			// 30秒ボタン
			if(GUI.Button (_30sec, "30s")) {
				UserData.DbgTansakuFlg = UserData.EnumDbgTansakuTime._30Sec;				
			}
			
			// 6分ボタン
			if(GUI.Button (_6min, "6m")) {
				UserData.DbgTansakuFlg = UserData.EnumDbgTansakuTime._6Min;				
			}

			// def(2時間)ボタン
			if(GUI.Button (def, "def")) {
				UserData.DbgTansakuFlg = UserData.EnumDbgTansakuTime.Default;			
			}

			// The lower bound 0.005 keeps the rate from reaching zero.
			kuuhuku = GUI.HorizontalSlider(kuuhukuSlider, kuuhuku, 0.005f, 1f);
			GUI.Label(kuuhukuSliderVal, "kuuhuku=" + kuuhuku);
			// This is written every frame while page 0 is shown, not only when the slider moves.
			UserData.DbgKuuhukuRate = kuuhuku;

			// ---------------

			// 健康スライダー
			kenkou = GUI.HorizontalSlider(kenkouSlider, kenkou, 0, 100);
            GUI.Label(kenkouSliderVal,"kenkou=" + kenkou);
			// Sliders give floats, and the cast truncates toward zero, so 99.9 is stored as 99.
			userData.GetCurrentMogu().Kenkou = (int)kenkou;
			
			// 満腹スライダー
			manpuku = GUI.HorizontalSlider(manpukuSlider, manpuku, 0, userData.GetCurrentMogu().GetManpukuMax());
            GUI.Label(manpukuSliderVal,"manpuku=" + manpuku);
			userData.GetCurrentMogu().Manpuku = (int)manpuku;
        
			// 満足スライダー
			manzoku = GUI.HorizontalSlider(manzokuSlider, manzoku, 0, userData.GetCurrentMogu().GetManzokuMax());
            GUI.Label(manzokuSliderVal,"manzoku=" + manzoku);
			userData.GetCurrentMogu().Manzoku = (int)manzoku;

			// ---------------

			// 大福スライダー
			ohukuro = GUI.HorizontalSlider(ohukuroSlider, ohukuro, 0, currentMogu.GetParamMax());
			GUI.Label(ohukuroSliderVal,"ohukuro=" + ohukuro);
			userData.GetCurrentMogu().ShinkaParam.Ohukuro = (int)ohukuro;

			// 細長スライダー
			hosonaga = GUI.HorizontalSlider(hosonagaSlider, hosonaga, 0, currentMogu.GetParamMax());
			GUI.Label(hosonagaSliderVal,"hosonaga=" + hosonaga);
			userData.GetCurrentMogu().ShinkaParam.Hosonaga = (int)hosonaga;

			// スタミナスライダー
			stamina = GUI.HorizontalSlider(staminaSlider, stamina, 0, currentMogu.GetParamMax());
			GUI.Label(staminaSliderVal,"stamina=" + stamina);
			userData.GetCurrentMogu().ShinkaParam.Stamina = (int)stamina;

			// 甘さスライダー
			sweet = GUI.HorizontalSlider(sweetSlider, sweet, 0, currentMogu.GetParamMax());
			GUI.Label(sweetSliderVal,"sweet=" + sweet);
			userData.GetCurrentMogu().ShinkaParam.Sweet = (int)sweet;

			// 辛さスライダー
			spicy = GUI.HorizontalSlider(spicySlider, spicy, 0, currentMogu.GetParamMax());
			GUI.Label(spicySliderVal,"spicy=" + spicy);
			userData.GetCurrentMogu().ShinkaParam.Spicy = (int)spicy;

			// こくスライダー
			rich = GUI.HorizontalSlider(richSlider, rich, 0, currentMogu.GetParamMax());
			GUI.Label(richSliderVal,"rich=" + rich);
			userData.GetCurrentMogu().ShinkaParam.Rich = (int)rich;
			
			// ---------------

			// 強制図鑑登録OK
			if(moguSet != null) {
				moguSet.ApplyCurrentMoguData();
			}
			
		}
		// ページ2
		else if (page == 1) {
			
			// ページ切り替えボタン
			if (GUI.Button (buttonPage, "PageChange")) {
				page = 2;
			}

			if (GUI.Button(buttonZukanMaxMogu, "MoguZknMAX")) {
				
				for (int i = 0; i < systemScene.ShinkaDataListProp.Data.Count; i++) {

					ShinkaData shinkaData = systemScene.ShinkaDataListProp.Data[i];
					string moguId = shinkaData.Id;
					print("id = " + moguId);

					// The egg and mogu indexes are derived from the id string. Each pair must
					// exist in MoguZukanDataList, or the indexing throws.
					int eggNo = MoguZukanData.GetEggNo(moguId);
					int moguNo = MoguZukanData.GetMoguNo(moguId);

					userData.MoguZukanDataList.egg[eggNo].mogu[moguNo].Kenkou 		= true;
					userData.MoguZukanDataList.egg[eggNo].mogu[moguNo].Hukenkou 	= true;
					userData.MoguZukanDataList.egg[eggNo].mogu[moguNo].IsNew 		= true;
				}
				
			}
			
			if (GUI.Button(buttonZukanMaxTabemono, "RyouriZknMAX")) {
				
				RyouriDataList normalDataList = systemScene.RyouriDataListProp;
				RyouriDataList seasonDataList = systemScene.SeasonRyouriDataListProp;
				RyouriDataList recipeDataList = systemScene.RecipeRyouriDataListProp;
				
				for (int i = 0; i < normalDataList.Data.Count; i++) {
					
					RyouriData ryouriData = normalDataList.Data[i];
					// Only the last four digits of No are used as the index. For example, No 20015
					// maps to key 15, so two entries sharing those digits hit the same slot.
					int keyId = ryouriData.No % 10000;
					userData.RyouriZukanDataListNormal[keyId].State = RyouriZukanData.RyouriZukanState.New;
				}
				
				for (int i = 0; i < seasonDataList.Data.Count; i++) {
					
					RyouriData ryouriData = seasonDataList.Data[i];
					int keyId = ryouriData.No % 10000;
					
					// A season outside the four handled values falls through and marks nothing.
					AppHelper.EnumSeason season = AppHelper.GetSeasonType(ryouriData.Id);
					
					
					if(season == AppHelper.EnumSeason.Spring) {
						userData.RyouriZukanDataListSeason1[keyId].State = RyouriZukanData.RyouriZukanState.New;
					}
					else if(season == AppHelper.EnumSeason.Summer) {
						userData.RyouriZukanDataListSeason2[keyId].State = RyouriZukanData.RyouriZukanState.New;
					}
					else if(season == AppHelper.EnumSeason.Fall) {
						userData.RyouriZukanDataListSeason3[keyId].State = RyouriZukanData.RyouriZukanState.New;
					}
					else if(season == AppHelper.EnumSeason.Winter) {
						userData.RyouriZukanDataListSeason4[keyId].State = RyouriZukanData.RyouriZukanState.New;
					}
				}
				
				for (int i = 0; i < recipeDataList.Data.Count; i++) {
					
					RyouriData ryouriData = recipeDataList.Data[i];
					int keyId = ryouriData.No % 10000;
					userData.RyouriZukanDataListRecipe[keyId].State = RyouriZukanData.RyouriZukanState.New;
				}
			}

			// もぐー帰ってくる
			if (GUI.Button(buttonReturnMogu, "ReturnMogu")) {
				userData.GetCurrentMogu().DebugForceEndHaken();
			}
			
			if (GUI.Button(buttonZukanMaxShokuzai, "ShokuzaiMAX")) {
				userData.DbgShokuzaiMax(systemScene.ItemDataListProp.ShokuzaiItemNum, systemScene.ItemDataListProp.ZokuseiItemNum);
			}

			if(GUI.Button(buttonMaxTeku, "TekuMAX")) {
				userData.DbgTekuMax();
			}

			if(GUI.Button(buttonMaxReizouko, "ReizoukoMAX")) {
				userData.DbgRyouriDrinkMax();
			}

			if(GUI.Button(buttonMoguMinus, "-")) {

				// Below zero is never reached. At an exact hundred, the value steps down to the
				// previous hundred's base instead of decrementing, so 300 becomes 200 and 0 stays
				// 0.
				if(0 < moguNum) {

					if(0 < moguNum % 100) {
						moguNum--;	
					}
					else {
						moguNum = (moguNum/100-1) * 100;
					}
				}
			}

			if(GUI.Button(buttonMoguPlus, "+")) {

				// The selector treats ids as hundreds blocks. If id+1 has no data, it jumps to the
				// next hundred's base only when that base exists, so 104 with no 105 goes to 200.
				if(systemScene.ShinkaDataListProp.getData(moguNum+1) == null) {
					if(systemScene.ShinkaDataListProp.getData((moguNum/100+1)*100) != null) {
						moguNum = (moguNum/100+1)*100;
					}
				}
				else {
					moguNum++;
				}
			}

			if(GUI.Button(buttonMoguPlus10, "++")) {
				// This jumps to the next hundred's base, so 137 becomes 200. It moves only if that
				// id exists.
				int tmpPlus10 = (moguNum/100+1)*100;
				if(systemScene.ShinkaDataListProp.getData(tmpPlus10) != null) {
					moguNum = tmpPlus10;
				}
			}

			if(GUI.Button(buttonMoguMinus10, "--")) {
				// This jumps to the previous hundred's base, so 137 becomes 0, not 100.
				int tmpMinus10 = (moguNum/100-1)*100;
				if(systemScene.ShinkaDataListProp.getData(tmpMinus10) != null) {
					moguNum = tmpMinus10;
				}
			}

			// The label assumes moguNum always names existing data. The guarded steps keep it that
			// way only if the starting id itself exists.
			ShinkaData moguData = systemScene.ShinkaDataListProp.getData(moguNum);
			GUI.Label(moguNumLavel, moguData.NameJa+moguData.Id);

			if(GUI.Button(tougarashi, "tgs")) {
				// The twelve buttons toggle KeyItem slots 0 to 11 in order. The array must hold at
				// least 12 entries.
				userData.GetCurrentMogu().KeyItem[0] = !userData.GetCurrentMogu().KeyItem[0];
			}

			if(GUI.Button(tamago, "egg")) {
				userData.GetCurrentMogu().KeyItem[1] = !userData.GetCurrentMogu().KeyItem[1];
			}

			if(GUI.Button(ninniku, "nnk")) {
				userData.GetCurrentMogu().KeyItem[2] = !userData.GetCurrentMogu().KeyItem[2];
			}

			if(GUI.Button(cheese, "che")) {
				userData.GetCurrentMogu().KeyItem[3] = !userData.GetCurrentMogu().KeyItem[3];
			}

			if(GUI.Button(shinamon, "snm")) {
				userData.GetCurrentMogu().KeyItem[4] = !userData.GetCurrentMogu().KeyItem[4];
			}

			if(GUI.Button(kuri, "kri")) {
				userData.GetCurrentMogu().KeyItem[5] = !userData.GetCurrentMogu().KeyItem[5];
			}

			if(GUI.Button(ichigo, "icg")) {
				userData.GetCurrentMogu().KeyItem[6] = !userData.GetCurrentMogu().KeyItem[6];
			}

			if(GUI.Button(okura, "okr")) {
				userData.GetCurrentMogu().KeyItem[7] = !userData.GetCurrentMogu().KeyItem[7];
			}

			if(GUI.Button(unagi, "ung")) {
				userData.GetCurrentMogu().KeyItem[8] = !userData.GetCurrentMogu().KeyItem[8];
			}

			if(GUI.Button(nameko, "nmk")) {
				userData.GetCurrentMogu().KeyItem[9] = !userData.GetCurrentMogu().KeyItem[9];
			}

			if(GUI.Button(toryuhu, "trf")) {
				userData.GetCurrentMogu().KeyItem[10] = !userData.GetCurrentMogu().KeyItem[10];
			}

			if(GUI.Button(kyabia, "kyb")) {
				userData.GetCurrentMogu().KeyItem[11] = !userData.GetCurrentMogu().KeyItem[11];
			}
		}
		// ページ3
		else if (page == 2) {
			
			// ページ切り替えボタン
			if (GUI.Button (buttonPage, "PageChange")) {
				page = 3;
			}

			ambVol = GUI.HorizontalSlider(ambSlider, ambVol, 0, 1);
			GUI.Label(ambSliderVal,"ambVol=" + ambVol);
			GUI.Label(ambIndexVal,"No:" + ambIndex);
			if(GUI.Button(ambPlusBtn, "+")) {
				ambIndex++;
                // The wrap bounds 3, 10, 6 and 25 must match the sizes of DbgAmb, DbgBgm, DbgJng
                // and DbgSe, or the index read below goes out of range.
                if (ambIndex >= 3)
                {
                    ambIndex = 0;
                }
                // Stepping reloads the slider from the stored per-index value. The slider itself
                // is never written back.
                ambVol = userData.DbgAmb[ambIndex];
            }
			if(GUI.Button(ambMinusBtn, "-")) {
				ambIndex--;
                if (ambIndex < 0)
                {
                    ambIndex = 2;
                }
                ambVol = userData.DbgAmb[ambIndex];
            }
			
			bgmVol = GUI.HorizontalSlider(bgmSlider, bgmVol, 0, 1);
			GUI.Label(bgmSliderVal,"bgmVol=" + bgmVol);
			GUI.Label(bgmIndexVal,"No:" + bgmIndex);
			if(GUI.Button(bgmPlusBtn, "+")) {
				bgmIndex++;
			  if (bgmIndex >= 10)
                {
                    bgmIndex = 0;
                }
                bgmVol = userData.DbgBgm[bgmIndex];
            }
			if(GUI.Button(bgmMinusBtn, "-")) {
				bgmIndex--;
                if (bgmIndex < 0)
                {
                    bgmIndex = 9;
                }
                bgmVol = userData.DbgBgm[bgmIndex];
            }
			
			jngVol = GUI.HorizontalSlider(jngSlider, jngVol, 0, 1);
			GUI.Label(jngSliderVal,"jngVol=" + jngVol);
			GUI.Label(jngIndexVal,"No:" + jngIndex);
			if(GUI.Button(jngPlusBtn, "+")) {
				jngIndex++;
			   if (jngIndex >= 6)
                {
                    jngIndex = 0;
                }
                jngVol = userData.DbgJng[jngIndex];
            }
			if(GUI.Button(jngMinusBtn, "-")) {
				jngIndex--;
                if (jngIndex < 0)
                {
                    jngIndex = 5;
                }
                jngVol = userData.DbgJng[jngIndex];
            }
			
			seVol = GUI.HorizontalSlider(seSlider, seVol, 0, 1);
			GUI.Label(seSliderVal,"seVol=" + seVol);
			GUI.Label(seIndexVal,"No:" + seIndex);
			if(GUI.Button(sePlusBtn, "+")) {
				seIndex++;
			  if (seIndex >= 25)
                {
                    seIndex = 0;
                }
                seVol = userData.DbgSe[seIndex];
            }
			if(GUI.Button(seMinusBtn, "-")) {
				seIndex--;
                if (seIndex < 0)
                {
                    seIndex = 24;
                }
                seVol = userData.DbgSe[seIndex];
            }
			
			// マップBGMの切り替え
			GUI.Label(mapBgmVal,"mapBGM=" + mapBgmNum);
			if(GUI.Button(mapBgmChangeBtn, "ChangeMapBgm")) {
				mapBgmNum++;
				// This cycles 0 to 5 and then wraps. The cast assumes EnumBgm has values for each
				// of 0 to 5.
				if(5 < mapBgmNum) {
					mapBgmNum = 0;
				}
				userData.ConfigSaveDataProp.Bgm = (ConfigSaveData.EnumBgm)mapBgmNum;
			}
			
			if(GUI.Button(ambPlayBtn, "Amb")) {
				// Ambient and BGM stop everything first so only one track plays. Jingles and SE
				// are layered without stopping.
				SystemScene.aamc.StopAmbAll();
				SystemScene.aamc.PlayAMB(ambIndex);
			}
			if(GUI.Button(bgmPlayBtn, "Bgm")) {
				SystemScene.aamc.StopBgmAll ();
				SystemScene.aamc.PlayBGM(bgmIndex);
			}
			if(GUI.Button(jngPlayBtn, "Jng")) {
				SystemScene.aamc.PlayJNG(jngIndex);
			}
			if(GUI.Button(sePlayBtn,  "Se")) {
				SystemScene.aamc.PlaySE(seIndex);
			}
			if (GUI.Button(soundStopBtn, "Stp")) {
			    SystemScene.aamc.StopAmbAll();
			    SystemScene.aamc.StopBgmAll();
			}

		}
		// ページ4
		else if(page == 3) {
			// ページ切り替えボタン
			if (GUI.Button (buttonPage, "PageChange")) {
				page = 4;
			}

			// 全部消す
			if(GUI.Button(resetAll, "ResetAll")) {
				// Credentials are blanked and saved before userData is reinitialized, so the next
				// launch does not reuse the old account.
				PlayerPrefs.SetString ("Debug_BgsToken", string.Empty);
				PlayerPrefs.SetString ("Debug_UserId", string.Empty);
				PlayerPrefs.SetString ("Debug_Password", string.Empty);
				PlayerPrefs.Save ();
				userData.Awake ();
				userData.InitData();

				// リセットフラグのリセット。そもそもたいしたフラグじゃないけどこの子自体がレアなので扱い的に同等に。
				PlayerPrefs.SetInt("DisablePankia", 0);

				// Data is saved before quitting, so the reset state is what loads next launch.
				GameDataInstance.TryLoad().SaveInstanceData();
				Application.Quit();
			}

			// イベントをクリアして次にいけるようにする
			if(GUI.Button(setEventClear,"EventClear")) {
				userData.DebugForceEventClearFeb(systemScene);
			}

			if (GUI.Button(switchUsingPankia, "PankiaSwitch")) {
				userData.PankiaFlag = !userData.PankiaFlag;
			}
			GUI.Label(pankiaFlagLabel, "isUse : " + userData.PankiaFlag);

			if(GUI.Button(extListDel, "extListDel")) {
				string tmpPath = ExternalDataLoader.GetSaveDataRootPath()+"LocalExternalDataList";
				
				Debug.Log(tmpPath);
				if(File.Exists(ExternalDataLoader.GetSaveDataRootPath()+"LocalExternalDataList")) {
					Debug.Log("extListDel");
					File.Delete(ExternalDataLoader.GetSaveDataRootPath()+"LocalExternalDataList");
				}
			}

			if(GUI.Button(extListBreak, "extListBreak")) {
				string tmpPath = ExternalDataLoader.GetSaveDataRootPath()+"LocalExternalDataList";
				
				Debug.Log(tmpPath);
				if(File.Exists(ExternalDataLoader.GetSaveDataRootPath()+"LocalExternalDataList")) {
					Debug.Log("extListBreak");
					// The local list is overwritten with a fixed string so load code meets an
					// unreadable file. It acts only when the file already exists.
					SystemScene.ExtDataLoader.DebugWriteLocalAssetsData("testtesttest");
				}
			}
			
			// ダウンロードキャッシュを消す
			if (GUI.Button(cacheDel, "CacheDel")) {
				if(Directory.Exists(ExternalDataLoader.GetExtDataRootPath())) {
					Debug.Log("CacheDel");
					Directory.Delete(ExternalDataLoader.GetExtDataRootPath(), true);
				}
			}

			// Same as CacheDel, but quits afterward so the running session cannot keep using
			// deleted files. It quits only when the folder existed.
			if (GUI.Button(cacheDelEnd, "CacheDelEnd")) {
				if(Directory.Exists(ExternalDataLoader.GetExtDataRootPath())) {
					Debug.Log("CacheDelEnd");
					Directory.Delete(ExternalDataLoader.GetExtDataRootPath(), true);
					Application.Quit();
				}
			}

			if (GUI.Button(ServerSwitch, "ServerSwitch")) {
				// ServerId cycles through every entry of ServerPath and wraps to 0 after the last
				// one.
				if(userData.ServerId+1 >= ExternalDataLoader.ServerPath.Length) {
					userData.ServerId = 0;
				}
				else {
					userData.ServerId++;
				}
			}

			// Ids without a name below show as the bare number.
			string serverName = userData.ServerId.ToString();
			if (userData.ServerId == 0)
			{
			    serverName = "debug1 (empty)";
			}
			if (userData.ServerId == 1)
			{
			    serverName = "debug2 (standard)";
			}
			if (userData.ServerId == 2)
			{
			    serverName = "debug3 (add data)";
			}

			if (userData.ServerId == 3)
			{
			    serverName = "debug4 (new app ver)";
			}

			if (userData.ServerId == 4)
			{
			    serverName = "debug5 (add egg)";
			}

			if (userData.ServerId == 5)
			{
			    serverName = "debug6 (Octover Update MoguZukanUpdateData)";
			}

			if (userData.ServerId == 6)
			{
			    serverName = "debug7 (Octover Update KamishibaiLocalize)";
			}
            if (userData.ServerId == 7)
            {
                serverName = "debug8 (November Update IkisakiTsuika)";
            }
            if (userData.ServerId == 8)
            {
                serverName = "debug9 (December Update)";
            }
            if (userData.ServerId == 9)
            {
                serverName = "debug10 (January Update)";
            }
            if (userData.ServerId == 10)
            {
                serverName = "debug11 (February Update)";
            }
            if (userData.ServerId == 11)
            {
                serverName = "debug12 (March Update)";
            }
            if (userData.ServerId == 12)
            {
                serverName = "debug13 (April Update)";
            }
            GUI.Label(ServerPathLabel, "Server : " + serverName);

		    if (GUI.Button(AdmobSwitch, "AdmobSwitch"))
		    {
		        // The flag stores "hidden", so visibility is passed as its negation.
		        UserData.DbgAdmobHideFlag = !UserData.DbgAdmobHideFlag;
                AdMobUtility.SetAdMobVisible(!UserData.DbgAdmobHideFlag);
            }

            if (GUI.Button(buttonOshiraseCheckReset, "OshiraseReset"))
            {
                // This button is drawn on page 4 only, despite its field being declared with the
                // shared controls. The file is deleted without an existence check.
                File.Delete(ExternalDataLoader.GetSaveDataRootPath() + "OshiraseCheckData");
            }
		}
		
		// ページ5
		else {

			// ページ切り替えボタン
			if (GUI.Button (buttonPage, "PageChange")) {
				page = 0;
			}

			GUI.Label(InterstitialWaitCountVal,userData.InterstitialWaitCountNum + "匹以上派遣,かつ出払ったら広告");
			
			if(GUI.Button(InterstitialWaitCountPlusBtn, "+")) {
				userData.InterstitialWaitCountNum ++;
				// The wait count cycles from 1 to sukimaTate, which is 20, reusing that layout
				// constant as the upper bound.
				if(userData.InterstitialWaitCountNum > sukimaTate) {
					userData.InterstitialWaitCountNum = 1;
				}
				// Any change restarts the counter so the new threshold applies from zero.
				userData.InterstitialWaitCount = 0;
			}
			if(GUI.Button(InterstitialWaitCountMinusBtn, "-")) {
				userData.InterstitialWaitCountNum--;
				if(userData.InterstitialWaitCountNum < 1)
				{
					userData.InterstitialWaitCountNum = sukimaTate;
				}
				userData.InterstitialWaitCount = 0;
			}
			
		}
	}
	
	/// <summary>
	/// Static so any code can log without a reference to the overlay. The buffer is created lazily
	/// on first call, and calls are dropped while isFreezing is set.
	/// </summary>
	public static void PrintMessage(System.Object str) {

		if(isFreezing) {
			return;
		}
		
		if(log == null) {
			log = new StringBuilder();
		}
		
		// Newest message goes first, so the oldest text sits at the end of the buffer and is what
		// gets cut.
		log.Insert(0, string.Format("{0}\n", str));
		
		// Trims by characters, not by lines. A message of 3000 characters is itself cut to 2048,
		// and the last kept line may end mid-text.
		if(log.Length > logMax) {
			int cut = log.Length - logMax;
			// Everything from index 2048 onward is removed. For example, a length of 2100 gives
			// cut = 52.
			log.Remove(logMax, cut);
		}
	}

	/// <summary>
	/// Opening copies the current mogu's values into the slider fields. OnGUI writes the sliders
	/// back every frame, so skipping this would overwrite live stats with stale slider values.
	/// </summary>
	public void SwitchDebugDisplay() {

		isDebugDisplay = !isDebugDisplay;

		if (isDebugDisplay) {
			Mogu currentMogu = userData.GetCurrentMogu();
			kenkou   = currentMogu.Kenkou;
			manpuku  = currentMogu.Manpuku;
			manzoku  = currentMogu.Manzoku;
			
			ohukuro  = currentMogu.ShinkaParam.Ohukuro;
			hosonaga = currentMogu.ShinkaParam.Hosonaga;
			stamina  = currentMogu.ShinkaParam.Stamina;
			sweet    = currentMogu.ShinkaParam.Sweet;
			spicy    = currentMogu.ShinkaParam.Spicy;
			rich     = currentMogu.ShinkaParam.Rich;
			ambVol   = userData.DbgAmb[ambIndex];
			bgmVol   = userData.DbgBgm[bgmIndex];
			jngVol   = userData.DbgJng[jngIndex];
			seVol    = userData.DbgSe[seIndex];
			mapBgmNum = (int)userData.ConfigSaveDataProp.Bgm;
			// moguNum starts at the current mogu's id, so closing without touching the selector
			// passes the same id to ShinkaMogu.
			moguNum = currentMogu.IntId;


			systemScene.Fpp.PrepareHalfFadeOutState(delegate(){
				return;
			});
		}
		else {
			// Closing always calls ShinkaMogu with the selected id, even when it was never
			// changed.
			userData.ShinkaMogu(moguNum);

			// 満足値が実際にあう正式なデータになっていないのでリセットする
			userData.GetCurrentMogu().Manzoku = (int)manzoku;

			systemScene.Fpp.PrepareFadeInState(delegate(){
				return;
			});
		}
	}
}
