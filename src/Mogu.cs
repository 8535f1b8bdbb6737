/*
 * Holds the state of one owned mogu: its species id, health and fullness gauges, dispatch state
 * and timing, growth parameters, key items, special-food stock, and counters. Feeding methods
 * change these values. updateManpuku and ManpukuCheck move the gauges one tick at a time.
 * ShinkaCheck and Shinka decide and apply evolution using the shared ShinkaDataList from the
 * SystemScene object. SaveData and LoadData write and read one fixed field sequence, and ParamSet
 * then catches the gauges up for the time that passed since the last save. InitData must run
 * first, because it allocates the arrays, ShinkaParam and Accessory that loading and feeding write
 * into.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

// -----------------------------------------------
// 持っているモグの情報を保持するクラス
// -----------------------------------------------
public class Mogu {
	/// <summary>
	/// Dispatch lifecycle as the code moves it: InitData starts at Taiki, HakenEndCheck moves Haken
	/// to Kikan, and several rules treat Haken specially, such as pausing fullness loss.
	/// </summary>
	public enum EnumHakenState {
		None = 0,
		Taiki,
		Haken,
		Kikan,
		Num,
	};

	/// <summary>
	/// Set by drinks 4 and 5 and turned into a duration multiplier by TansakuJikanRate.
	/// </summary>
	public enum EnumTansakuJikanFlg {
		None = 0,
		Short1,
		Short2,
	}

	/// <summary>
	/// Set by drinks 6 and 7 and turned into a bonus count by DrinkAddShokuzai.
	/// </summary>
	public enum EnumAddFoodFlg {
		None = 0,
		Add1,
		Add2,
	}

	/// <summary>
	/// Upper bound of the health gauge; AddKenkou clamps to 0..KenkouMax, and the gauge reaching
	/// this value is what turns the healthy flag on.
	/// </summary>
	public const int KenkouMax = 100;
	/// <summary>
	/// Level of the final evolution stage; at this level feeding stops raising parameters, granting
	/// key items and stocking special food.
	/// </summary>
	public const int ShinkaLevelMax = 4;

	public const int KENKOU_KAIHUKU = 1;			// ゲージが自然回復するまでの時間（秒）
	public const int MANPUKU_GENSHOU = 1;			// ゲージが自然減少するまでの時間（秒）

/// <summary>
/// Length of getHakenItemNum; SaveData and LoadData loop over exactly this many entries, so
/// changing it changes the save layout.
/// </summary>
static public readonly int GetHakenItemKindMax = 4;					// 持ち運べる探索アイテムの種類
	static public readonly int GetStuffItemKindMax = 5;	// 持ち運べる中間素材の種類

	private SystemScene systemScene;
	private ShinkaDataList sdl;

	private int no = -1;

	private int getZokuseiItemNo = -1;

	/// <summary>
	/// Seconds per fullness step, shared by all instances; ManpukuSubSecond scales it in debug
	/// mode.
	/// </summary>
	static int manpukuSubSecond = 480;		// モグのほうそく用の数値

	public int No {
		get { return no; }
		set { no = value; }
	}
	private int intId;
	public int IntId {
		get { return intId; }
		set { intId = value; }
	}
	private int kenkou;
	public int Kenkou {
		get { return kenkou; }
		set { kenkou = value; }
	}
	private bool[] keyItem;
	public bool[] KeyItem {
		get { return keyItem; }
	}
	public int Manpuku {
		get;
		set;
	}
	public int Manzoku {
		get;
		set;
	}
	private bool kenkouFlag;
	public bool KenkouFlag {
		get { return kenkouFlag; }
	}
	public EnumHakenState HakenState {
		get;
		set;
	}
	public ShinkaParamClass ShinkaParam {
		get;
		set;
	}
	private int oryouriCount;
	public int OryouriCount {
		get { return oryouriCount; }
	}
	private int tamagoCount;
	public int TamagoCount {
		get { return tamagoCount; }
	}
	public void AddOryouriCount() {
		if (oryouriCount < int.MaxValue) {
			oryouriCount++;
		}
	}
	public void AddTamagoCount() {
		if (tamagoCount < int.MaxValue) {
			tamagoCount++;
		}
	}

	/// <summary>
	/// Maps the food bonus flag to an extra ingredient count: Add1 gives 1, Add2 gives 3, anything
	/// else 0.
	/// </summary>
	public int DrinkAddShokuzai() {
		if (AddFoodFlg == EnumAddFoodFlg.Add1) {
			return 1;
		} else if (AddFoodFlg == EnumAddFoodFlg.Add2) {
			return 3;
		}
		return 0;
	}

	private int exFoodStockNum;
	public int ExFoodStockNum {
		get { return exFoodStockNum; }
	}
	public DateTime HakenEnd {
		get;
		set;
	}
	public DateTime KenkouZeroTime {
		get;
		set;
	}
	public int HakensakiId {
		get;
		set;
	}
	private int[] exFoodStock;
	public int[] ExFoodStock {
		get { return exFoodStock; }
	}

	private int[] getHakenItemNum;
	public int[] GetHakenItemNum {
		get{ return getHakenItemNum; }
		set{ getHakenItemNum = value; }
	}
	public int GetZokuseiItem {
		get{ return getZokuseiItemNo; }
		set{ getZokuseiItemNo = value; }
	}
	private int[] getStuffItemNum;
	public int[] GetStuffItemNum {
		get{ return getStuffItemNum; }
		set{ getStuffItemNum = value; }
	}

	public Mogu.EnumTansakuJikanFlg TansakuJikanFlg {
		get{ return tansakuJikanFlg; }
		set{ tansakuJikanFlg = value; }
	}
	private Mogu.EnumTansakuJikanFlg  tansakuJikanFlg;
	public Mogu.EnumAddFoodFlg AddFoodFlg {
		get{ return addFoodFlg; }
		set{ addFoodFlg = value; }
	}
	private Mogu.EnumAddFoodFlg addFoodFlg;

	/// <summary>
	/// ParamSet, SaveData and the tick math all divide time by this value, so in debug mode the
	/// debug rate changes every offline calculation.
	/// </summary>
	public static float ManpukuSubSecond() {
		if (DebugFlgChecker.IsDebugMode) {
			return manpukuSubSecond * UserData.DbgKuuhukuRate;
		}
		return manpukuSubSecond;
	}

	/// <summary>
	/// Multiplier for dispatch duration; MakimodoriCheck applies it, so Short1 turns a 1800-second
	/// trip into 1200 seconds and Short2 into 600.
	/// </summary>
	public float TansakuJikanRate() {
		if (TansakuJikanFlg == EnumTansakuJikanFlg.Short1) {
			return 0.6666667f;
		} else if (TansakuJikanFlg == EnumTansakuJikanFlg.Short2) {
			return 0.33333334f;
		}
		return 1f;
	}

	/// <summary>
	/// Records the healthy or unhealthy form of the current species in the encyclopedia the first
	/// time it is seen, then stores the flag; with a negative IntId nothing is recorded and the
	/// flag is left unchanged.
	/// </summary>
	public void SetKenkouFlag(bool b, UserData userData) {
		if (IntId < 0) {
			return;
		}

		int eggNo = MoguZukanData.GetEggNo(IntId);
		int moguNo = MoguZukanData.GetMoguNo(IntId);

		if (b) {
			if (!userData.MoguZukanDataList.egg[eggNo].mogu[moguNo].Kenkou) {
				userData.MoguZukanDataList.egg[eggNo].mogu[moguNo].Kenkou = true;
				Debug.Log("IntNo " + IntId + " の「けんこう」を図鑑に載せた eggNo: " + eggNo + " moguNo: " + moguNo);
			}
		}
		else {
			if (!userData.MoguZukanDataList.egg[eggNo].mogu[moguNo].Hukenkou) {
				userData.MoguZukanDataList.egg[eggNo].mogu[moguNo].Hukenkou = true;
				Debug.Log("IntNo " + IntId + " の「ふけんこう」を図鑑に載せた eggNo: " + eggNo + " moguNo: " + moguNo);
			}
		}

		kenkouFlag = b;
	}


	private Accessory m_accessory;
	public Accessory Accessory{
		get{return m_accessory;}
	}

	/// <summary>
	/// Resets the mogu to a fresh state: full health, fullness 190, Taiki state, cleared counters,
	/// -1 in every special-food slot and no attribute item; Born calls this before choosing the
	/// species.
	/// </summary>
	public void InitData() {
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		IntId = -1;
		kenkou = KenkouMax;
		Manpuku = 190;
		Manzoku = 0;
		HakenState = EnumHakenState.Taiki;
		oryouriCount = 0;
		tamagoCount = 0;

		m_accessory = new Accessory();

		kenkouFlag = true;

		getHakenItemNum = new int[GetHakenItemKindMax];
		getZokuseiItemNo = -1;
		getStuffItemNum = new int[GetStuffItemKindMax];
		// Three special-food slots; -1 marks an empty slot, which checkExFoodJouken filters out.
		exFoodStock = new int[3];
		keyItem = new bool[12];

		for(int i=0; i<GetHakenItemKindMax; i++) {
			getHakenItemNum[i] = 0;
		}
		for(int i=0; i<GetStuffItemKindMax; i++) {
			getStuffItemNum[i] = 0;
		}
		for(int i=0; i<12; i++) {
			keyItem[i] = false;
		}
		for(int i=0; i<3; i++) {
			exFoodStock[i] = -1;
		}

		ShinkaParam = new ShinkaParamClass();
		ShinkaParam.Reset();

 		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		sdl = systemScene.ShinkaDataListProp;
	}

	/// <summary>
	/// KenkouZeroTime is computed here before storing: the remaining dispatch time (if dispatched)
	/// plus (Manpuku + Kenkou + min(Manpuku, KenkouMax - Kenkou)) steps. Example with step 480,
	/// Manpuku 10, Kenkou 95: min is 5, so 110 * 480 = 52800 seconds.
	/// </summary>
	public void SaveData(ByteStorage bs, UserData userData) {
		DateTime now = DateTime.UtcNow;

		int secondsToZeroTime = 0;
		if (HakenState == EnumHakenState.Haken) {
			secondsToZeroTime = (int)(HakenEnd - now).TotalSeconds;
		}
		secondsToZeroTime += (int)((Manpuku + Kenkou + Mathf.Min(Manpuku, KenkouMax - Kenkou)) * ManpukuSubSecond());

		// 経過秒数分差し引く
		if (secondsToZeroTime > 0) {
			int nextMinutes = (int)ManpukuSubSecond();
			secondsToZeroTime -= nextMinutes - userData.NowSeconds;
		}

		KenkouZeroTime = now.AddSeconds(secondsToZeroTime);

		// The store order below must match LoadData and LoadData_0x00000037 exactly, because
		// ByteStorage is read back positionally.
		bs.Store(IntId);
		bs.Store(Kenkou);
		bs.Store(Manpuku);
		bs.Store(Manzoku);
		bs.Store(KenkouFlag);
		bs.Store(ShinkaParam.Ohukuro);
		bs.Store(ShinkaParam.Hosonaga);
		bs.Store(ShinkaParam.Stamina);
		bs.Store(ShinkaParam.Sweet);
		bs.Store(ShinkaParam.Spicy);
		bs.Store(ShinkaParam.Rich);
		bs.Store((int)HakenState);
		bs.Store(HakenEnd.ToBinary());
		bs.Store(KenkouZeroTime.ToBinary());
		bs.Store(HakensakiId);
		bs.Store((int)TansakuJikanFlg);
		bs.Store((int)AddFoodFlg);
		for(int i=0; i<GetHakenItemKindMax; i++) {
			bs.Store(getHakenItemNum[i]);
		}
		for(int i=0; i<GetStuffItemKindMax; i++) {
			bs.Store(getStuffItemNum[i]);
		}
		int iKeyItem;
		// Key items are written as ints 1 or 0, and LoadData turns them back into bools by
		// comparing with 1.
		for (int i = 0; i < 12; i++) {
			if (keyItem[i]) {
				iKeyItem = 1;
			} else {
				iKeyItem = 0;
			}
			bs.Store(iKeyItem);
		}
		bs.Store(getZokuseiItemNo);
		for(int i=0; i<3; i++) {
			bs.Store(exFoodStock[i]);
		}
		bs.Store(exFoodStockNum);
		bs.Store(OryouriCount);
		bs.Store(TamagoCount);

		Accessory.SaveData(bs);
	}

	/// <summary>
	/// Reads fields in the same order SaveData writes them, into arrays and objects that InitData
	/// must already have created; with isParamSet it then applies offline time through ParamSet.
	/// </summary>
	public void LoadData(ByteStorage bs, UserData userData, bool isParamSet) {
		UnityEngine.Debug.Log("moguload...");
		IntId = bs.LoadInt();
		kenkou = bs.LoadInt();
		Manpuku = bs.LoadInt();
		Manzoku = bs.LoadInt();
		kenkouFlag = bs.LoadBool();
		ShinkaParam.Ohukuro = bs.LoadInt();
		ShinkaParam.Hosonaga = bs.LoadInt();
		ShinkaParam.Stamina = bs.LoadInt();
		ShinkaParam.Sweet = bs.LoadInt();
		ShinkaParam.Spicy = bs.LoadInt();
		ShinkaParam.Rich = bs.LoadInt();
		HakenState = (EnumHakenState)bs.LoadInt();
		HakenEnd = DateTime.FromBinary(bs.LoadLong());
		KenkouZeroTime = DateTime.FromBinary(bs.LoadLong());
		HakensakiId = bs.LoadInt();
		TansakuJikanFlg = (EnumTansakuJikanFlg)bs.LoadInt();
		AddFoodFlg = (EnumAddFoodFlg)bs.LoadInt();
		for(int i=0; i<GetHakenItemKindMax; i++) {
			getHakenItemNum[i] = bs.LoadInt();
		}
		for(int i=0; i<GetStuffItemKindMax; i++) {
			getStuffItemNum[i] = bs.LoadInt();
		}
		for (int i = 0; i < 12; i++) {
			keyItem[i] = (1 == bs.LoadInt());
		}
		getZokuseiItemNo = bs.LoadInt();
		for(int i=0; i<3; i++) {
			exFoodStock[i] = bs.LoadInt();
		}
		exFoodStockNum = bs.LoadInt();
		oryouriCount = bs.LoadInt();
		tamagoCount = bs.LoadInt();

		Accessory.LoadData(bs);

		if (isParamSet) {
			ParamSet(userData);
		}
	}


	/// <summary>
	/// Splits the time since PrevSaveTime into whole fullness steps and leftover seconds; for
	/// example 1000 seconds with step 480 gives manpukuHeri 2 and nokoriSec 40. StartTime is moved
	/// back by the leftover so the next tick lands on the step boundary. Nothing is applied when
	/// PrevSaveTime is not earlier than now.
	/// </summary>
	public void ParamSet(UserData userData) {
		DateTime now = DateTime.UtcNow;
		var t = (now - userData.PrevSaveTime);
		int sec = (int)t.TotalSeconds;

		// 前回終了時から再開した時間を保存
		systemScene.StartTime = now.AddSeconds(-(sec % ManpukuSubSecond()));

		//何分間プレイしなかったのか
		int manpukuHeri = sec / (int)ManpukuSubSecond();
		int nokoriSec = sec % (int)ManpukuSubSecond();

		if (userData.PrevSaveTime < now) {
			// Past the precomputed zero time, both gauges are simply zeroed and the mogu becomes
			// unhealthy, without stepping through the elapsed time.
			if (KenkouZeroTime <= now) {
				// けんこうがゼロになる時間を過ぎている場合
				kenkou = 0;
				Manpuku = 0;
				SetKenkouFlag(false, userData);
			} else if (HakenState == EnumHakenState.Haken && HakenEnd > now) {
				// Still dispatched: fullness does not drop, and health gains one point per elapsed
				// step up to the maximum, matching updateManpuku's rule during dispatch.
				if (Manpuku >= 1) {
					int add = KenkouMax - Kenkou;
					int addnum = Mathf.Min(add, manpukuHeri);
					AddKenkou(addnum * KENKOU_KAIHUKU);
					if(Kenkou == KenkouMax) {
						SetKenkouFlag(true, userData);
					}
				}
			} else {
				// 探索が終了している場合
				if(HakenState == EnumHakenState.Haken) {
					if (Manpuku >= 1) {
						int add = KenkouMax - Kenkou;
						// Health regained while dispatched counts only the steps up to HakenEnd
						// (elapsed steps minus the steps since HakenEnd, floored at 0); the step
						// count is then reset to the time since HakenEnd so normal decay covers
						// only that part.
						int addnum = Mathf.Min(add, Mathf.Max(0, manpukuHeri - (int)(now - HakenEnd).TotalSeconds / (int)ManpukuSubSecond()));
						AddKenkou(addnum * KENKOU_KAIHUKU);
						if(Kenkou == KenkouMax) {
							SetKenkouFlag(true, userData);
						}
						int diff = (int)(now - HakenEnd).TotalSeconds;
						manpukuHeri = diff / (int)ManpukuSubSecond();
						nokoriSec = diff % (int)ManpukuSubSecond();
					} else if(Manpuku == 0) {
						int diff = (int)(now - HakenEnd).TotalSeconds;
						manpukuHeri = diff / (int)ManpukuSubSecond();
						nokoriSec = diff % (int)ManpukuSubSecond();
					}
				}

				// みんぷくを減らす
				int kenkouadd = Mathf.Min(Manpuku, manpukuHeri);	// けんこうが増える分を計算
				// Normal decay: each step spends one fullness and restores one health. Example:
				// Manpuku 3 and 5 steps gives +3 health, Manpuku 0, and the 2 missing steps taken
				// from health.
				Manpuku -= manpukuHeri;
				int minusKenkou = 0;
				// みんぷくが足りなかった分は、けんこうから減らす
				if (Manpuku < 0) {
					minusKenkou = -Manpuku;
					Manpuku = 0;
				}
				// けんこうを増やす
				AddKenkou(kenkouadd);
				
				// けんこうフラグをONにする
				if(Kenkou == KenkouMax) {
					// The flag is checked between the gain and the loss, so health that touched
					// the maximum along the way still turns the flag on before the deficit is
					// applied.
					SetKenkouFlag(true, userData);
				}
				// けんこうを減らす
				AddKenkou(-minusKenkou);

				// けんこうフラグをOFFにする
				if(Kenkou < 50) {
					SetKenkouFlag(false, userData);
				}
			}

			// 余りの秒数を保存
			userData.NowSeconds = nokoriSec;
		}
	}
	/******************************
	 *　Set, Get
	 ******************************/
	// IDをセット
	public bool setIntId(int i_id) {
		// Accepts the id only if the ShinkaDataList knows it; on an unknown id IntId stays
		// unchanged and false is returned.
		ShinkaDataList sdl = systemScene.ShinkaDataListProp;
		ShinkaData sd = sdl.getData(i_id);
		if(sd == null) {
			return false;
		}
		IntId = i_id;
		return true;
	}

	/// <summary>
	/// Looks the entry up by string id and stores its numeric No as IntId.
	/// </summary>
	public bool setStrId(string i_id) {
		ShinkaDataList sdl = systemScene.ShinkaDataListProp;
		ShinkaData sd = sdl.getData(i_id);
		if(sd == null) {
			return false;
		}
		IntId = sd.No;
		return true;
	}

	// IntIDをゲット
	public int getIntId() {
		return IntId;
	}

	// /////////////////////////////////
	// 満腹度、空腹度、満足度関係
	// /////////////////////////////////
	public void UseManpuku(int i) {
		Manpuku -= i;
		if (Manpuku < 0) Manpuku = 0;
	}

	/// <summary>
	/// One tick of the gauges. At zero fullness health drops by 1 unless dispatched. Otherwise,
	/// outside dispatch, one fullness becomes one health, while during dispatch health rises
	/// without spending fullness.
	/// </summary>
	public void updateManpuku(UserData userData) {
		if( Manpuku <= 0) {
			Manpuku = 0;
			if(HakenState != EnumHakenState.Haken) {
				AddKenkou(-1);
			}
		}
		else {
			if(HakenState != EnumHakenState.Haken) {
				Manpuku--;
				AddKenkou(KENKOU_KAIHUKU);
			}
			// 探索状態では満腹値は減らないが、けんこうを増やします
			else if(Manpuku >= 1){
				AddKenkou(KENKOU_KAIHUKU);
			}
		}
	}

	/// <summary>
	/// Hysteresis: the flag turns on only at full health and off only below 50, so values from 50
	/// to 99 keep whatever the flag was; this also clamps health down to KenkouMax.
	/// </summary>
	public void ManpukuCheck(UserData userData) {
		if(Kenkou >=KenkouMax) {
			if(!KenkouFlag) {
				SetKenkouFlag(true, userData);
			}
			kenkou = KenkouMax;
		}
		else if(Kenkou < 50 && KenkouFlag) {
			SetKenkouFlag(false, userData);
		}
	}

	/// <summary>
	/// 現在のシンカ階級を返す
	/// </summary>
	private int getShinkaLevel() {
		// Throws if IntId is not in the ShinkaDataList, so the Get*Max methods below need a valid
		// species id.
		ShinkaDataList sdl = systemScene.ShinkaDataListProp;
		ShinkaData sd = sdl.getData(IntId);
		int shinkaLevel = sd.Lv;
		return shinkaLevel;
	}

	/// <summary>
	/// 現在のシンカ階級に対するみんぷくMAX値を返す
	/// </summary>
	public int GetManpukuMax() {
		int shinkaLevel = getShinkaLevel();
		LevelDataList ldl = systemScene.LevelDataListProp;
		int manpukuMax = ldl.getData(shinkaLevel).ManpukuMax;
		return manpukuMax;
	}

	/// <summary>
	/// 現在のシンカ階級に対する満足度MAX値を返す
	/// </summary>
	public int GetManzokuMax() {
		int shinkaLevel = getShinkaLevel();
		LevelDataList ldl = systemScene.LevelDataListProp;
		int manzokuMax = ldl.getData(shinkaLevel).ManzokuMax;
		return manzokuMax;
	}

	/// <summary>
	/// 現在のシンカ階級に対するパラメーターMAX値を返す
	/// </summary>
	public int GetParamMax() {
		int shinkaLevel = getShinkaLevel();
		LevelDataList ldl = systemScene.LevelDataListProp;
		int barMax = ldl.getData(shinkaLevel).ParamMax;
		return barMax;
	}

	/// <summary>
	/// 探索中に巻き戻しが行われた時の探索終了時間の再設定
	/// </summary>
	public void MakimodoriCheck(UserData userData) {
		if(HakenState != EnumHakenState.Haken) return;
		if(userData.IsMakimodori) {
			DateTime now = DateTime.UtcNow;
			DateTime makimodoriEndTime = now;
			int hakenTime = systemScene.MapDataListProp.Data[HakensakiId - 1].reqMin * 60;
			hakenTime = (int)(hakenTime * TansakuJikanRate());
			HakenEnd = makimodoriEndTime.AddSeconds(hakenTime);
		}
	}

	/// <summary>
	/// 探索が終了しているか、どうかを調べる
	/// </summary>
	public bool HakenEndCheck(UserData userData) {
		if(HakenState != EnumHakenState.Haken) return false;
		DateTime now = DateTime.UtcNow;
		if( HakenEnd <= now ) {
			HakenState = EnumHakenState.Kikan;
			return true;
		}
		return false;
	}

	// 持ち運べる取得アイテム数をクリアする
	public void ClearGetHakenItemNum() {
		for(int i=0; i<GetHakenItemKindMax; i++) {
			getHakenItemNum[i] = 0;
		}
	}

	// 持ち運べる中間素材アイテム数をクリアする
	public void ClearGetStuffItemNum() {
		for(int i=0; i<GetStuffItemKindMax; i++) {
			getStuffItemNum[i] = 0;
		}
	}
	// 持ち運べる属性素材アイテム数をクリアする
	public void ClearGetZokuseiItemNo() {
		getZokuseiItemNo = -1;
	}
	// シンカする時の処理
	// IntIdを引数で渡されたIdをセットしてその他情報を初期化する
	public void Shinka(int nextId, UserData userData) {
		if(nextId < 0) return;

		setIntId(nextId);
		int intId = nextId;
		if(KenkouFlag) {
			int eggNo = MoguZukanData.GetEggNo(intId);
			int moguNo = MoguZukanData.GetMoguNo(intId);
			userData.MoguZukanDataList.egg[eggNo].mogu[moguNo].Kenkou = true;
			Debug.Log("IntNo " + intId + " の「けんこう」を図鑑に載せた eggNo: " + eggNo + " moguNo: " + moguNo);
		}
		else {
			int eggNo = MoguZukanData.GetEggNo(intId);
			int moguNo = MoguZukanData.GetMoguNo(intId);
			userData.MoguZukanDataList.egg[eggNo].mogu[moguNo].Hukenkou = true;
			Debug.Log("IntNo " + intId + " の「ふけんこう」を図鑑に載せた eggNo: " + eggNo + " moguNo: " + moguNo);
		}
		Manzoku = 0;	// シンカ時に満足度も0に変更

		// 図鑑に載ったモグの数の実績
		AchievementCode.AchievementCheck(userData, 101, () => userData.GetMoguZukanNum() >= 2);
		AchievementCode.AchievementCheck(userData, 102, () => userData.GetMoguZukanNum() >= 5);
		AchievementCode.AchievementCheck(userData, 103, () => userData.GetMoguZukanNum() >= 10);
		AchievementCode.AchievementCheck(userData, 104, () => userData.GetMoguZukanNum() >= 20);
		AchievementCode.AchievementCheck(userData, 105, () => userData.GetMoguZukanNum() >= 50);
		AchievementCode.AchievementCheck(userData, 106, () => userData.GetMoguZukanNum() >= KenkouMax);

		// りょうりの回数と最終段階の実績
		ShinkaData sd = systemScene.ShinkaDataListProp.getData(intId);
		int shinkaLv = sd.Lv;
		AchievementCode.AchievementCheck(userData, 121, () => (OryouriCount == 13) && (shinkaLv == ShinkaLevelMax));
	}

	// 進化できるかどうかをチェックする
	public int ShinkaCheck() {
		List<ShinkaData> sds = GetNextShinkaDataKouho(IntId);
		sds.Sort(delegate(ShinkaData s1, ShinkaData s2) {return s2.Kaikyu - s1.Kaikyu;});

		ShinkaDataList sdl = systemScene.ShinkaDataListProp;
		ShinkaData sd = sdl.getData(IntId);
		if(!KenkouFlag) {
			for(int i=0; i<sds.Count; i++) {
				if(sds[i].Kaikyu == sd.Kaikyu) {
					return sds[i].No;
				}
			}
		}
		else {
			for(int j=0; j<sds.Count; j++) {
				// 特殊素材のフラグチェック処理追加
				if(!checkExFoodJouken(sds[j], systemScene.RecipeExFoodDataListProp)) {
					continue;
				}

				// キーアイテム
				bool isBreak = false;
				for(int i = 0; i < 12; i++) {
					if (sds[j].keyItem[i]) {
						if (keyItem[i] == false) {
							isBreak = true;
						}
					}
				}
				if (isBreak) {
					continue;
				}

				// おふくろ
				if(sds[j].Ohukuro > ShinkaParam.Ohukuro) {
					continue;
				}
				// ほそながさ
				if(sds[j].Hosonaga > ShinkaParam.Hosonaga) {
					continue;
				}
				// スタミナ
				if(sds[j].Stamina > ShinkaParam.Stamina) {
					continue;
				}
				// 甘み
				if(sds[j].Sweet > ShinkaParam.Sweet) {
					continue;
				}
				// 辛み
				if(sds[j].Spicy > ShinkaParam.Spicy) {
					continue;
				}
				// コク
				if(sds[j].Rich > ShinkaParam.Rich) {
					continue;
				}
				return sds[j].No;
			}
		}
		return -1;
	}

	// 特殊素材のチェックを行う
	private bool checkExFoodJouken(ShinkaData sd, RecipeExFoodDataList edl) {
		List<int> exFoodStockList = new List<int>();
		exFoodStockList.AddRange(ExFoodStock);
		exFoodStockList.RemoveAll(t => t < 0);

		foreach(string eid in sd.Ex) {
			UnityEngine.Debug.Log("foreach : " + eid);
			if(edl.getData(eid) == null) {
				continue;
			}
			int exFoodId = edl.getData(eid).No;
			if(exFoodId < 0) {
				continue;
			}
			int foundIndex = exFoodStockList.IndexOf(exFoodId);
			if(foundIndex < 0) {
				return false;
			}
			exFoodStockList.RemoveAt(foundIndex);
		}
		
		return true;
	}

	/// <summary>
	/// Collects every species of the same egg exactly one level higher; the list order follows
	/// ShinkaDataList.Data.
	/// </summary>
	private List<ShinkaData> GetNextShinkaDataKouho(int currentId) {
		ShinkaDataList sdl = systemScene.ShinkaDataListProp;
		ShinkaData currentData = sdl.getData(currentId);
		List<ShinkaData> nextDataList = new List<ShinkaData>();
		ShinkaReqEventDataList srleDatas = systemScene.ShinkaReqEventDataListProp;
		for(int i = 0; i < sdl.Data.Count; i++) {
			if(sdl.Data[i].EggId != currentData.EggId) {
				continue;
			}
			if(sdl.Data[i].Lv != currentData.Lv + 1) {
				continue;
			}
			nextDataList.Add(sdl.Data[i]);
		}
		return nextDataList;
	}

	// よりカイキュウが低いものをリストアップする
	private List<ShinkaData> GetLessKaikyu(int currentId) {
		ShinkaDataList sdl = systemScene.ShinkaDataListProp;
		ShinkaData currentData = sdl.getData(currentId);
		List<ShinkaData> beforeDataList = new List<ShinkaData>();
		for(int i = 0; i < sdl.Data.Count; i++) {
			if(sdl.Data[i].EggId != currentData.EggId) {
				continue;
			}
			if(sdl.Data[i].Lv >= currentData.Lv) {
				continue;
			}
			if(sdl.Data[i].Kaikyu > currentData.Kaikyu) {
				continue;
			}
			beforeDataList.Add(sdl.Data[i]);
		}
		return beforeDataList;
	}

	// たまごの出現テーブルを取得する
	public static Dictionary<int, int> getEggTable(UserData userData, string str, EventDataParentList edpl) {
		Dictionary<int, Dictionary<int, int>> table = new Dictionary<int, Dictionary<int, int>>();

		string[] commandTable = str.Split('/');
		for(int i = 0; i < commandTable.Length; i++) {
			string[] nextTable = commandTable[i].Split('@');
			int eventNo = -1;
			if(nextTable.Length > 1) {
				eventNo = int.Parse(nextTable[0]);
			}
			string[] denTable = nextTable[nextTable.Length - 1].Split(',');
			Dictionary<int, int> command = new Dictionary<int, int>();
			for(int j = 0; j < denTable.Length; j++) {
				string[] com = denTable[j].Split(':');
				int id = int.Parse(com[0].Substring(2, 2));
				int val = int.Parse(com[1]);
				command.Add(id, val);
			}
			table.Add(eventNo, command);
		}
		// クエストをクリアしているかをチェック
		int hit = -1;
		// The chosen table is the last entry in enumeration order whose event (0 to 63) exists and
		// is cleared; if none is cleared, the -1 entry is used, and indexing throws
		// KeyNotFoundException when there is no such entry.
		foreach(KeyValuePair<int, Dictionary<int, int>> pair in table) {
			if(pair.Key < 0 || pair.Key >= 64) continue;
			EventDataList edl = edpl.GetData(pair.Key);
			if(edl == null) continue;
			if(userData.EventSaveDataProp.Length <= pair.Key) continue; 
			if(userData.EventSaveDataProp[pair.Key].IsClear) {
				hit = pair.Key;
			}

		}
		return table[hit];
	}

	// 生まれそうなモグを確定する
	public int BornCheck(UserData userData, EventDataParentList edpl) {
		ShinkaDataList sdl = systemScene.ShinkaDataListProp;
		ShinkaData sd = sdl.getData(IntId);

		// 当選値の判定
		int rand = RandomUtil.GetMTRandomInt(KenkouMax);
		
		var dic = getEggTable(userData, sd.EggData, edpl);

		int ind = 0;
		int max = 0;
		foreach (var pair in dic) {
			max += pair.Value;
			if (rand <= max) {
				ind = pair.Key;
				break;
			}
			
		}

		Debug.Log("\t\trand = " + rand);
		Debug.Log("\t\teggId = " + ind);

		return ind;
	}

	// 引数で渡されたたまごのモグとして生まれる
	public void Born(int eggId, UserData userData) {
		// 初期化
		InitData();

		ShinkaDataList sdl = systemScene.ShinkaDataListProp;
		for(int i=0; i<sdl.Data.Count; i++) {
			if(sdl.Data[i].EggId != eggId) {
				continue;
			}
			if(sdl.Data[i].Lv != 1) {
				continue;
			}
			intId = sdl.Data[i].No;
			int eggNo = MoguZukanData.GetEggNo(intId);
			int moguNo = MoguZukanData.GetMoguNo(intId);
			userData.MoguZukanDataList.egg[eggNo].mogu[moguNo].Kenkou = true;
			Debug.Log("IntNo " + intId + " の「けんこう」を図鑑に載せた eggNo: " + eggNo + " moguNo: " + moguNo);
		}
	}

	// IDをもとに
	private void effNormalDrink(DrinkData d, UserData userData) {
		switch(d.No) {
			// けんこうゲージが50へる
			case 0:
				AddKenkou(-50);
				if( Kenkou <= 0 ) {
					SetKenkouFlag(false, userData);
				}
				break;
			// けんこうゲージが0になる
			case 1:
				kenkou = 0;
				SetKenkouFlag(false, userData);
				break;
			// けんこうゲージが50ふえる
			case 2:
				AddKenkou(50);
				if(Kenkou == KenkouMax) {
					SetKenkouFlag(true, userData);
				}
				break;
			// けんこうゲージが100になる
			case 3:
				kenkou = KenkouMax;
				SetKenkouFlag(true, userData);
				break;
			// 探索時間短縮
			case 4:
				TansakuJikanFlg = EnumTansakuJikanFlg.Short1;
				break;
			// 探索時間短縮（大）
			case 5:
				TansakuJikanFlg = EnumTansakuJikanFlg.Short2;
				break;
			// 材料数プラス１
			case 6:
				AddFoodFlg = EnumAddFoodFlg.Add1;
				break;
			// 材料数プラス３
			case 7:
				AddFoodFlg = EnumAddFoodFlg.Add2;
				break;
		}
	}

	private void effRecipeDrink(DrinkData d) {
	}

	// IDをもとに
	public void FeedRyouri(RyouriData r, UserData userData)
	{
		if(systemScene.ShinkaDataListProp.getData(intId).Lv != ShinkaLevelMax)
		{
			int barMax = GetParamMax();
			int before = 0;
			
			before = ShinkaParam.Ohukuro;
			ShinkaParam.Ohukuro += r.Ohukuro;
			if (ShinkaParam.Ohukuro > barMax) ShinkaParam.Ohukuro = barMax;
			userData.AddParamCount(ParamCount.ParamKind.Ohukuro, ShinkaParam.Ohukuro - before);
			AchievementCode.AchievementCheck(userData, 113, 
			              () => (userData.ParamCountData.GetParamCount(ParamCount.ParamKind.Ohukuro) >= 1));
			
			before = ShinkaParam.Hosonaga;
			ShinkaParam.Hosonaga += r.Hosonaga;
			if (ShinkaParam.Hosonaga > barMax) ShinkaParam.Hosonaga = barMax;
			userData.AddParamCount(ParamCount.ParamKind.Hosonaga, ShinkaParam.Hosonaga - before);
			AchievementCode.AchievementCheck(userData, 114, 
			              () => (userData.ParamCountData.GetParamCount(ParamCount.ParamKind.Hosonaga) >= 1));
			
			before = ShinkaParam.Stamina;
			ShinkaParam.Stamina += r.Stamina;
			if (ShinkaParam.Stamina > barMax) ShinkaParam.Stamina = barMax;
			userData.AddParamCount(ParamCount.ParamKind.Stamina, ShinkaParam.Stamina - before);
			AchievementCode.AchievementCheck(userData, 115, 
			              () => (userData.ParamCountData.GetParamCount(ParamCount.ParamKind.Stamina) >= 1));
			
			before = ShinkaParam.Sweet;
			ShinkaParam.Sweet += r.Sweet;
			if (ShinkaParam.Sweet > barMax) ShinkaParam.Sweet = barMax;
			userData.AddParamCount(ParamCount.ParamKind.Sweet, ShinkaParam.Sweet - before);
			AchievementCode.AchievementCheck(userData, 116, 
			              () => (userData.ParamCountData.GetParamCount(ParamCount.ParamKind.Sweet) >= 1));
			
			before = ShinkaParam.Spicy;
			ShinkaParam.Spicy += r.Spicy;
			if (ShinkaParam.Spicy > barMax) ShinkaParam.Spicy = barMax;
			userData.AddParamCount(ParamCount.ParamKind.Spicy, ShinkaParam.Spicy - before);
			AchievementCode.AchievementCheck(userData, 117, 
			              () => (userData.ParamCountData.GetParamCount(ParamCount.ParamKind.Spicy) >= 1));
			
			before = ShinkaParam.Rich;
			ShinkaParam.Rich += r.Rich;
			if (ShinkaParam.Rich > barMax) ShinkaParam.Rich = barMax;
			userData.AddParamCount(ParamCount.ParamKind.Rich, ShinkaParam.Rich - before);
			AchievementCode.AchievementCheck(userData, 118, 
			              () => (userData.ParamCountData.GetParamCount(ParamCount.ParamKind.Rich) >= 1));
		}

		// Satisfaction is capped by the level's maximum at every stage, including the final one.
		Manzoku += r.Manzoku;
		if(GetManzokuMax() < Manzoku) {
			Manzoku = GetManzokuMax();
		}

		// 最終段階ではキーアイテムを獲得しない
		if(systemScene.ShinkaDataListProp.getData(intId).Lv != ShinkaLevelMax)
		{
			// KeyItemの獲得してなければ獲得
			for (int i = 0; i < 12; i++) {
				if (r.keyItem[i]) {
					SetKeyItem(i);
				}
			}

			// すべてのキーアイテムを入手したか
			int keyItemCount = 0;
			for (int i = 0; i < 12; i++) {
				if (KeyItem[i]) {
					keyItemCount++;
				}
			}
			AchievementCode.AchievementCheck(userData, 119, () => keyItemCount == 12);
		}

		// みんぷくを回復する
		Manpuku += r.Manzoku * 50;
		if( GetManpukuMax() < Manpuku ) Manpuku = GetManpukuMax();

		AddOryouriCount();
	}

	// IDをもとに のみものを与える
	public void FeedDrink(DrinkData d, UserData userData) {
		if(AppHelper.GetDrinkType(d.Id) == AppHelper.DrinkType.Normal) {
			effNormalDrink(d, userData);
		}
		else {
			effRecipeDrink(d);
		}
	}

	/// <summary>
	/// Keeps the three most recent special foods: until full it appends, then it shifts left and
	/// writes the newest into the last slot, so [a,b,c] plus d becomes [b,c,d]. Nothing is stored
	/// at the final stage.
	/// </summary>
	public void FeedExFood(ExFoodData e) {
		if (systemScene.ShinkaDataListProp.getData(intId).Lv != ShinkaLevelMax) {
			if(exFoodStockNum < 3) {
				exFoodStock[exFoodStockNum] = e.No;
				exFoodStockNum++;
			}
			else {
				for(int i=0; i<3; i++) {
					if(i != 0) {
						exFoodStock[i - 1] = exFoodStock[i];
					}
				}
				exFoodStock[2] = e.No;
			}
		}
	}

	/// <summary>
	/// Adds a signed amount and clamps the result to 0..KenkouMax, so callers can pass large values
	/// without checking bounds.
	/// </summary>
	public void AddKenkou(int i) {
		kenkou += i;
		if (Kenkou > KenkouMax) {
			kenkou = KenkouMax;
		}
		else if(Kenkou < 0) {
			kenkou = 0;
		}
	}
	
	/// <summary>
	/// Indices outside 0..11 are ignored.
	/// </summary>
	public void SetKeyItem(int keyId) {
		if (keyId < 0 || keyId >= 12) {
			return;
		}
		keyItem[keyId] = true;
	}

	// ふきだしのランダムを判定する
	public HukidashiCode.HukidashiType SelectHukidashiType(UserData userData) {
		ShinkaDataList sdl = systemScene.ShinkaDataListProp;
		ShinkaData sd = sdl.getData(intId);

		// 最終段階なら、ランダムにしない
		if (sd.Lv == ShinkaLevelMax) {
			return HukidashiCode.HukidashiType.None;
		}

		// 進化前モグが未発見な場合は、ランダムふきだしを表示しない
		List<ShinkaData> lessKaikyu = GetLessKaikyu(intId);
		for (int i = 0; i < lessKaikyu.Count; i++) {
			int eggNo = MoguZukanData.GetEggNo(lessKaikyu[i].No);
			int moguNo = MoguZukanData.GetMoguNo(lessKaikyu[i].No);

			if (!userData.MoguZukanDataList.egg[eggNo].mogu[moguNo].IsMoguOpen()) {
				return HukidashiCode.HukidashiType.None;
			}
		}

		// 各値の進化に必要な値を取得
		List<ShinkaData> next = GetNextShinkaDataKouho(IntId);
		next.Sort(delegate(ShinkaData s1, ShinkaData s2) {return s1.Kaikyu - s2.Kaikyu;});

		// 未発見のモグから検索
		ShinkaData targetShinkaData = null;
		for (int i = 0; i < next.Count; i++) {
			int eggNo = MoguZukanData.GetEggNo(next[i].No);
			int moguNo = MoguZukanData.GetMoguNo(next[i].No);

			if(userData.MoguZukanDataList.egg[eggNo].mogu[moguNo].IsMoguOpen()) {
				continue;
			}
			targetShinkaData = next[i];
			break;
		}
		if (targetShinkaData == null) {
			return HukidashiCode.HukidashiType.None;
		}
		int[] reqParams = new int[6];
		reqParams[0] = targetShinkaData.Ohukuro - ShinkaParam.Ohukuro;
		reqParams[1] = targetShinkaData.Hosonaga - ShinkaParam.Hosonaga;
		reqParams[2] = targetShinkaData.Stamina - ShinkaParam.Stamina;
		reqParams[3] = targetShinkaData.Sweet - ShinkaParam.Sweet;
		reqParams[4] = targetShinkaData.Spicy - ShinkaParam.Spicy;
		reqParams[5] = targetShinkaData.Rich - ShinkaParam.Rich;

		// 最も必要値が大きい項目を選出
		int maxHitsu = 0;
		// Only the largest positive shortfall is kept; shortfalls [5,0,5,-2,1,0] give 5, adding
		// types 1 and 3.
		for (int i = 0; i < 6; i++) {
			if (reqParams[i] > maxHitsu) maxHitsu = reqParams[i];
		}
		List<HukidashiCode.HukidashiType> hitsus = new List<HukidashiCode.HukidashiType>();
		if (maxHitsu > 0) {
			for (int i = 0; i < 6; i++) {
				if (reqParams[i] == maxHitsu) {
					hitsus.Add((HukidashiCode.HukidashiType)(1 + i));
				}
			}
		}

		// 素材条件を満たしていないパラメータがある？
		for (int i = 0; i < 12; i++) {
			if (targetShinkaData.keyItem[i] && !keyItem[i]) {
				hitsus.Add((HukidashiCode.HukidashiType)(7 + i));
			}
		}

		// 必要なパラメータがないので全パラメータ条件を満たしている
		// →Noneタイプ扱いにしておきましょう
		if (hitsus.Count == 0) {
			return HukidashiCode.HukidashiType.None;
		}

		// 必要な値が1つならそれにする
		if (hitsus.Count == 1) {
			return hitsus[0];
		}
		// どれも同じ値の場合はランダムで選ぶ
		int rand = RandomUtil.GetMTRandomInt(hitsus.Count);
		return hitsus[rand];
	}

	/// <summary>
	/// Preview of parameters after a dish; any value that would reach the bar maximum becomes -1.
	/// At the final stage the live ShinkaParam object itself is returned, not a new one.
	/// </summary>
	public ShinkaParamClass GetAfterParam(RyouriData r) {
		// 最終段階の場合は考慮する必要はない
		if(systemScene.ShinkaDataListProp.getData(intId).Lv == ShinkaLevelMax) {
			return ShinkaParam;
		}

		ShinkaParamClass ret = new ShinkaParamClass();

		int barMax = GetParamMax();
		ret.Ohukuro = ShinkaParam.Ohukuro + r.Ohukuro;
		if (ret.Ohukuro >= barMax) ret.Ohukuro = -1;
		ret.Hosonaga = ShinkaParam.Hosonaga + r.Hosonaga;
		if (ret.Hosonaga >= barMax) ret.Hosonaga = -1;
		ret.Stamina = ShinkaParam.Stamina + r.Stamina;
		if (ret.Stamina >= barMax) ret.Stamina = -1;
		ret.Sweet = ShinkaParam.Sweet + r.Sweet;
		if (ret.Sweet >= barMax) ret.Sweet = -1;
		ret.Spicy = ShinkaParam.Spicy + r.Spicy;
		if (ret.Spicy >= barMax) ret.Spicy = -1;
		ret.Rich = ShinkaParam.Rich + r.Rich;
		if (ret.Rich >= barMax) ret.Rich = -1;

		return ret;
	}

	/// <summary>
	/// Preview of satisfaction after a dish, capped like FeedRyouri but without changing state.
	/// </summary>
	public int GetAfterManzoku(RyouriData r) {
		int ret = Manzoku + r.Manzoku;
		if(ret > GetManzokuMax()) {
			ret = GetManzokuMax();
		}
		return ret;
	}

	// デバッグ用
	public void DebugForceEndHaken() {
		// MinValue is earlier than any time, so the next HakenEndCheck ends the dispatch.
		HakenEnd = DateTime.MinValue;
	}


	/// <summary>
	/// 0x00000037以降版のセーブデータ読み込み
	/// </summary>
	public void LoadData_0x00000037(ByteStorage bs, UserData userData, bool isParamSet) {
		UnityEngine.Debug.Log("moguload...");
		IntId = bs.LoadInt();
		kenkou = bs.LoadInt();
		Manpuku = bs.LoadInt();
		Manzoku = bs.LoadInt();
		kenkouFlag = bs.LoadBool();
		ShinkaParam.Ohukuro = bs.LoadInt();
		ShinkaParam.Hosonaga = bs.LoadInt();
		ShinkaParam.Stamina = bs.LoadInt();
		ShinkaParam.Sweet = bs.LoadInt();
		ShinkaParam.Spicy = bs.LoadInt();
		ShinkaParam.Rich = bs.LoadInt();
		HakenState = (EnumHakenState)bs.LoadInt();
		HakenEnd = DateTime.FromBinary(bs.LoadLong());
		KenkouZeroTime = DateTime.FromBinary(bs.LoadLong());
		HakensakiId = bs.LoadInt();
		TansakuJikanFlg = (EnumTansakuJikanFlg)bs.LoadInt();
		AddFoodFlg = (EnumAddFoodFlg)bs.LoadInt();
		for(int i=0; i<GetHakenItemKindMax; i++) {
			getHakenItemNum[i] = bs.LoadInt();
		}
		for(int i=0; i<GetStuffItemKindMax; i++) {
			getStuffItemNum[i] = bs.LoadInt();
		}
		for (int i = 0; i < 12; i++) {
			keyItem[i] = (1 == bs.LoadInt());
		}
		getZokuseiItemNo = bs.LoadInt();
		for(int i=0; i<3; i++) {
			exFoodStock[i] = bs.LoadInt();
		}
		exFoodStockNum = bs.LoadInt();
		oryouriCount = bs.LoadInt();
		tamagoCount = bs.LoadInt();

		if (isParamSet) {
			ParamSet(userData);
		}
	}
}
