/*
 * Reads three save-data layouts from a ByteStorage stream into this UserData instance, one layout
 * per method. Each method consumes values strictly in sequence: timestamps, flags, item and dish
 * counts, recipe and encyclopedia states, config, achievements, statistics, events, then each
 * mogu's own record. Because nothing marks where a field starts, every read must match the
 * writer's order and count exactly, or every later field shifts. The load_0x00000039 layout adds
 * one bool before the mogu records, and load_0x00000037 hands mogu records to a separate per-mogu
 * loader. Each method ends by calling RenjituCheck with the loaded check time, and forwards
 * isParamSet only to the mogu loaders.
 */
using UnityEngine;
using System;

public partial class UserData : AppSerializable
{
	#region ロード、セーブ
	//記録データシリアライズ
	private void load_0x00000039(ByteStorage bs, bool isParamSet) {
		
		// DateTime.FromBinary restores both the ticks and the Kind from the stored 64-bit value.
		// This value is kept in a field and passed to RenjituCheck only after the whole stream has
		// been read.
		this.PrevReijituCheckTime = DateTime.FromBinary(bs.LoadLong());
		Debug.Log("***load::PrevReijituCheckTime = " + this.PrevReijituCheckTime);
		this.PrevSaveTime = DateTime.FromBinary(bs.LoadLong());
		Debug.Log("***load::PrevSaveTime = " + this.PrevSaveTime);
		
		// The current time is taken once, as UTC, and compared with the saved save time to set
		// IsMakimodori.
		System.DateTime now = System.DateTime.UtcNow;
		
		// DateTime's < operator compares ticks only and ignores Kind. For example, a save time of
		// 12:00 with a current time of 11:00 sets IsMakimodori to true, while equal times set it
		// to false.
		if (now < this.PrevSaveTime)
		{
			//*** 巻戻り状態
			this.IsMakimodori = true;
		}
		else
		{
			this.IsMakimodori = false;
		}
		
		// The PrevOmiseTime log comes after NowSeconds is read. Moving the log does not change the
		// stream, but moving the read would.
		this.PrevOmiseTime = DateTime.FromBinary(bs.LoadLong());

		this.NowSeconds = bs.LoadInt();

		Debug.Log("***load::PrevOmiseTime = " + this.PrevOmiseTime);
		
		// Five flags are stored as consecutive bools. Their order here is their position in the
		// stream.
		this.IsOpeningDone = bs.LoadBool();
		this.IsRecipeAvailable = bs.LoadBool();
		this.IsFirstOmiseEnterDone = bs.LoadBool();
		this.IsCheckedFirstUruMark = bs.LoadBool();
		this.IsCheckedFirstRecipeMark = bs.LoadBool();
		
		// A single int is read before the inventory arrays begin.
		this.currentMogu = bs.LoadInt();
		
		// Array loops are sized by UserData's static maximums, not by the stream. The target
		// arrays must already be allocated to at least these lengths, and each loop consumes
		// exactly that many ints.
		for (int i = 0; i < UserData.shokuzaiItemKindMax; i++)
		{
			this.shokuzaiItem[i] = bs.LoadInt();
			
		}
		for (int i = 0; i < UserData.zokuseiItemKindMax; i++)
		{
			this.zokuseiItem[i] = bs.LoadInt();
		}
		
		for (int i = 0; i < UserData.ryouriKindMax; i++)
		{
			this.ryouri[i] = bs.LoadInt();
		}
		// The four season arrays are each bounded by seasonRyouriKindMax, so they take 4 ×
		// seasonRyouriKindMax ints in S1 to S4 order.
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriS1[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriS2[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriS3[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriS4[i] = bs.LoadInt();
		}
		// ryouriRecipe is bounded by recipeKindMax, while exFoodRecipe, drink and drinkRecipe use
		// their own maximums.
		for (int i = 0; i < UserData.recipeKindMax; i++)
		{
			this.ryouriRecipe[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.exFoodKindMax; i++)
		{
			this.exFoodRecipe[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.drinkKindMax; i++)
		{
			this.drink[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.drinkKindMax; i++)
		{
			this.drinkRecipe[i] = bs.LoadInt();
		}
		
		// Each recipe-info entry stores IsOpen then IsNew, interleaved per entry rather than as
		// two separate runs. That makes 2 × recipeKindMax bools per block.
		for (int i = 0; i < UserData.recipeKindMax; i++)
		{
			this.recipeRyouriInfo[i].IsOpen = bs.LoadBool();
			this.recipeRyouriInfo[i].IsNew = bs.LoadBool();
		}
		
		// The drink and ex-food info blocks are also bounded by recipeKindMax, so all three info
		// blocks have the same length in the stream.
		for (int i = 0; i < UserData.recipeKindMax; i++)
		{
			this.recipeDrinkInfo[i].IsOpen = bs.LoadBool();
			this.recipeDrinkInfo[i].IsNew = bs.LoadBool();
		}
		
		for (int i = 0; i < UserData.recipeKindMax; i++)
		{
			this.recipeExFoodInfo[i].IsOpen = bs.LoadBool();
			this.recipeExFoodInfo[i].IsNew = bs.LoadBool();
		}
		
		// These counts are fixed literals rather than constants: 6 ints for the pot contents and 5
		// for the shop dishes, each of which is logged.
		for (int i = 0; i < 6; i++)
		{
			this.nabe.nakami[i] = bs.LoadInt();	
		}
		
		for (int i = 0; i < 5; i++) {
			this.OmiseRyouriNo [i] = bs.LoadInt ();
			Debug.Log("omiseRyouriLoad:" + this.OmiseRyouriNo [i]);
		}
		
		// Every egg/mogu pair stores four bools in the order Kenkou, Hukenkou, IsNew, IsUpdate.
		// For example, 2 eggs with 3 mogu each would consume 24 bools.
		for (int i = 0; i < UserData.EggNumMax; i++)
		{
			for (int j = 0; j < UserData.EggMoguNumMax; j++)
			{
				this.moguZukanDataList.egg[i].mogu[j].Kenkou = bs.LoadBool ();
				this.moguZukanDataList.egg[i].mogu[j].Hukenkou = bs.LoadBool ();
				this.moguZukanDataList.egg[i].mogu[j].IsNew = bs.LoadBool ();
				this.moguZukanDataList.egg[i].mogu[j].IsUpdate = bs.LoadBool ();
			}
		}

		// This single int sits between the mogu encyclopedia block and the dish encyclopedia
		// block.
		this.moguUpdateVersion = bs.LoadInt ();

		// Each state is read as an int and cast to the enum. A C# enum cast does not check the
		// value, so any int in the stream becomes a State, even one with no named member.
		for (int i = 0; i < UserData.ryouriKindMax; i++)
		{
			this.ryouriZukanDataListNormal[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriZukanDataListSeason1[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriZukanDataListSeason2[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriZukanDataListSeason3[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriZukanDataListSeason4[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for (int i = 0; i < UserData.recipeKindMax; i++)
		{
			this.ryouriZukanDataListRecipe[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		
		// memoryNumMax states follow the six dish encyclopedia runs, using the same int-to-enum
		// cast.
		for (int i = 0; i < UserData.memoryNumMax; i++)
		{
			this.memorySaveDataList[i].State = (MemorySaveData.MemoryState)bs.LoadInt();
		}
		
		// The BGM choice is cast to an enum, and both volumes are stored as raw ints with no range
		// check applied here.
		this.configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
		this.configData.BgmVol = bs.LoadInt();
		this.configData.SeVol = bs.LoadInt();
		
		// Exactly 127 achievement flags are read and set by index 0 to 126.
		for (int i = 0; i < 127; i++)
		{
			this.achievementData.SetAchievementSaveDataIsClear(i, bs.LoadBool());
		}

		// Twenty-seven statistics counters follow as consecutive ints. Inserting or reordering one
		// changes where every later value lands.
		this.tekuKasegi = bs.LoadInt();
		this.hirottaShokuzai = bs.LoadInt();
		this.ryouriAgetaCount = bs.LoadInt();
		this.drinkAgetaCount = bs.LoadInt();
		this.recipeRyouriAgetaCount = bs.LoadInt();
		this.recipeDrinkAgetaCount = bs.LoadInt();
		this.recipeExFoodAgetaCount = bs.LoadInt();
		this.kamauCount = bs.LoadInt();
		this.stuffItemGetCount = bs.LoadInt();
		this.hakenCount = bs.LoadInt();
		this.tamagoCount = bs.LoadInt();
		this.baikyakuTuujouShokuzaiCount = bs.LoadInt();
		this.baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		this.baikyakuDrinkCount = bs.LoadInt();
		this.baikyakuExFoodCount = bs.LoadInt();
		this.kounyuuCount = bs.LoadInt();
		this.urikireCount = bs.LoadInt();
		this.recipeRyouriSakuseiCount = bs.LoadInt();
		this.recipeDrinkSakuseiCount = bs.LoadInt();
		this.recipeExFoodSakuseiCount = bs.LoadInt();
		this.haruRyouriCount = bs.LoadInt();
		this.natuRyouriCount = bs.LoadInt();
		this.akiRyouriCount = bs.LoadInt();
		this.huyuRyouriCount = bs.LoadInt();
		this.obachanTapCount = bs.LoadInt();
		this.renjituPlayCount = bs.LoadInt();
		this.omoideCount = bs.LoadInt();

		// The loop index is cast to DrinkKind, so enum values 0 to 7 correspond to stream
		// positions. The same holds for ParamKind values 0 to 5 in the next loop.
		for (int i = 0; i < 8; i++)
		{
			this.drinkCountData.SetDrinkCount((DrinkCount.DrinkKind)i, bs.LoadInt());
		}
		for (int i = 0; i < 6; i++)
		{
			this.paramCountData.SetParamCount((ParamCount.ParamKind)i, bs.LoadInt());
		}
		
		// hakenSeconds is followed by 10 map counts. The outer loop runs once, so each count is
		// stored under (0, j) for j from 0 to 9.
		this.hakenSeconds = bs.LoadInt();
		for (int i = 0; i < 1 ; i++)
		{
			for (int j = 0; j < 10 ; j++)
			{
				this.MapHakenCountData.SetMapHakenCountSaveData(i,j, bs.LoadInt());
			}
		}

		// Every quest in every event stores an int state and then a bool. That gives EventNumMax ×
		// QuestNumMax pairs.
		for (int i = 0; i < UserData.EventNumMax; i++)
		{
			for (int j = 0; j < UserData.QuestNumMax; j++)
			{
				this.eventSaveData[i].Quest[j].State = (CQuest.OpenState)bs.LoadInt();
				this.eventSaveData[i].Quest[j].IsChecked = bs.LoadBool();
			}
		}
		
		// A run of single values follows: Teku, MogumonNum, the shop attribute cast to EnumParam,
		// four recipe flags and CurrentRecipe.
		this.Teku = bs.LoadInt();
		
		this.MogumonNum = bs.LoadInt();
		
		this.OmiseZokusei = (EnumParam)bs.LoadInt();
		
		this.IsFirstRecipeDone = bs.LoadBool();
		this.IsFirstRecipeOshiraseDone = bs.LoadBool();

		this.NewRecipeFlag = bs.LoadBool();
		this.NewRecipeLookFlag = bs.LoadBool();
		
		this.CurrentRecipe = bs.LoadInt();
		
		this.omiseEnterCount = bs.LoadInt();

		// The backup timestamp is decoded the same way as the times at the start, through
		// DateTime.FromBinary.
		this.LastServerBackUp = DateTime.FromBinary(bs.LoadLong());
		
		this.IsRestored = bs.LoadBool();
		this.IsUseDLC = bs.LoadBool();

		// ServerId is the last int before the layout-specific tail.
		this.ServerId = bs.LoadInt();

		// This bool is the only UserData field that load_0x00000039 reads and load_0x00000038 does
		// not. It sits between ServerId and the mogu records.
		this.IsStuffItemInfo_1_Done = bs.LoadBool();
		

		// Each mogu reads its own record from the same stream, continuing where the previous read
		// stopped. It receives this object and isParamSet, so this loop has to come after every
		// UserData field.
		for (int m = 0; m < UserData.moguNumMaxSave; m++)
		{
			this.mogu[m].LoadData(bs,this, isParamSet);
		}

		// RenjituCheck runs only after every field above has been assigned, and it receives the
		// time read first from the stream.
		this.RenjituCheck(this.PrevReijituCheckTime);	

	}

	//記録データシリアライズ
	private void load_0x00000038(ByteStorage bs, bool isParamSet) {
		
		// The layout is identical to load_0x00000039 up to ServerId. IsStuffItemInfo_1_Done is
		// never assigned in this method, so it keeps whatever value it held before the call.
		this.PrevReijituCheckTime = DateTime.FromBinary(bs.LoadLong());
		Debug.Log("***load::PrevReijituCheckTime = " + this.PrevReijituCheckTime);
		this.PrevSaveTime = DateTime.FromBinary(bs.LoadLong());
		Debug.Log("***load::PrevSaveTime = " + this.PrevSaveTime);
		
		System.DateTime now = System.DateTime.UtcNow;
		
		// The rewind check is the same here: a saved save time later than the current UTC time
		// sets IsMakimodori.
		if (now < this.PrevSaveTime)
		{
			//*** 巻戻り状態
			this.IsMakimodori = true;
		}
		else
		{
			this.IsMakimodori = false;
		}
		
		this.PrevOmiseTime = DateTime.FromBinary(bs.LoadLong());

		this.NowSeconds = bs.LoadInt();

		Debug.Log("***load::PrevOmiseTime = " + this.PrevOmiseTime);
		
		this.IsOpeningDone = bs.LoadBool();
		this.IsRecipeAvailable = bs.LoadBool();
		this.IsFirstOmiseEnterDone = bs.LoadBool();
		this.IsCheckedFirstUruMark = bs.LoadBool();
		this.IsCheckedFirstRecipeMark = bs.LoadBool();
		
		this.currentMogu = bs.LoadInt();
		
		// Sizes again come from the static maximums. A save written with different maximums would
		// misalign everything after this point.
		for (int i = 0; i < UserData.shokuzaiItemKindMax; i++)
		{
			this.shokuzaiItem[i] = bs.LoadInt();

		}
		for (int i = 0; i < UserData.zokuseiItemKindMax; i++)
		{
			this.zokuseiItem[i] = bs.LoadInt();
		}
		
		for (int i = 0; i < UserData.ryouriKindMax; i++)
		{
			this.ryouri[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriS1[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriS2[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriS3[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriS4[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.recipeKindMax; i++)
		{
			this.ryouriRecipe[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.exFoodKindMax; i++)
		{
			this.exFoodRecipe[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.drinkKindMax; i++)
		{
			this.drink[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.drinkKindMax; i++)
		{
			this.drinkRecipe[i] = bs.LoadInt();
		}
		
		// The three info blocks use the same interleaved IsOpen/IsNew pairs bounded by
		// recipeKindMax.
		for (int i = 0; i < UserData.recipeKindMax; i++)
		{
			this.recipeRyouriInfo[i].IsOpen = bs.LoadBool();
			this.recipeRyouriInfo[i].IsNew = bs.LoadBool();
		}
		
		for (int i = 0; i < UserData.recipeKindMax; i++)
		{
			this.recipeDrinkInfo[i].IsOpen = bs.LoadBool();
			this.recipeDrinkInfo[i].IsNew = bs.LoadBool();
		}
		
		for (int i = 0; i < UserData.recipeKindMax; i++)
		{
			this.recipeExFoodInfo[i].IsOpen = bs.LoadBool();
			this.recipeExFoodInfo[i].IsNew = bs.LoadBool();
		}
		
		for (int i = 0; i < 6; i++)
		{
			this.nabe.nakami[i] = bs.LoadInt();	
		}
		
		for (int i = 0; i < 5; i++) {
			this.OmiseRyouriNo [i] = bs.LoadInt ();
			Debug.Log("omiseRyouriLoad:" + this.OmiseRyouriNo [i]);
		}
		
		// The four bools per egg/mogu pair keep the same order as in the newer layout.
		for (int i = 0; i < UserData.EggNumMax; i++)
		{
			for (int j = 0; j < UserData.EggMoguNumMax; j++)
			{
				this.moguZukanDataList.egg[i].mogu[j].Kenkou = bs.LoadBool ();
				this.moguZukanDataList.egg[i].mogu[j].Hukenkou = bs.LoadBool ();
				this.moguZukanDataList.egg[i].mogu[j].IsNew = bs.LoadBool ();
				this.moguZukanDataList.egg[i].mogu[j].IsUpdate = bs.LoadBool ();
			}
		}

		this.moguUpdateVersion = bs.LoadInt ();

		for (int i = 0; i < UserData.ryouriKindMax; i++)
		{
			this.ryouriZukanDataListNormal[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriZukanDataListSeason1[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriZukanDataListSeason2[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriZukanDataListSeason3[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriZukanDataListSeason4[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for (int i = 0; i < UserData.recipeKindMax; i++)
		{
			this.ryouriZukanDataListRecipe[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		
		for (int i = 0; i < UserData.memoryNumMax; i++)
		{
			this.memorySaveDataList[i].State = (MemorySaveData.MemoryState)bs.LoadInt();
		}
		
		this.configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
		this.configData.BgmVol = bs.LoadInt();
		this.configData.SeVol = bs.LoadInt();
		
		// Achievements are again a fixed run of 127 bools.
		for (int i = 0; i < 127; i++)
		{
			this.achievementData.SetAchievementSaveDataIsClear(i, bs.LoadBool());
		}

		this.tekuKasegi = bs.LoadInt();
		this.hirottaShokuzai = bs.LoadInt();
		this.ryouriAgetaCount = bs.LoadInt();
		this.drinkAgetaCount = bs.LoadInt();
		this.recipeRyouriAgetaCount = bs.LoadInt();
		this.recipeDrinkAgetaCount = bs.LoadInt();
		this.recipeExFoodAgetaCount = bs.LoadInt();
		this.kamauCount = bs.LoadInt();
		this.stuffItemGetCount = bs.LoadInt();
		this.hakenCount = bs.LoadInt();
		this.tamagoCount = bs.LoadInt();
		this.baikyakuTuujouShokuzaiCount = bs.LoadInt();
		this.baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		this.baikyakuDrinkCount = bs.LoadInt();
		this.baikyakuExFoodCount = bs.LoadInt();
		this.kounyuuCount = bs.LoadInt();
		this.urikireCount = bs.LoadInt();
		this.recipeRyouriSakuseiCount = bs.LoadInt();
		this.recipeDrinkSakuseiCount = bs.LoadInt();
		this.recipeExFoodSakuseiCount = bs.LoadInt();
		this.haruRyouriCount = bs.LoadInt();
		this.natuRyouriCount = bs.LoadInt();
		this.akiRyouriCount = bs.LoadInt();
		this.huyuRyouriCount = bs.LoadInt();
		this.obachanTapCount = bs.LoadInt();
		this.renjituPlayCount = bs.LoadInt();
		this.omoideCount = bs.LoadInt();

		// There are 8 drink counts and 6 param counts, each indexed by its enum value cast from
		// the loop counter.
		for (int i = 0; i < 8; i++)
		{
			this.drinkCountData.SetDrinkCount((DrinkCount.DrinkKind)i, bs.LoadInt());
		}
		for (int i = 0; i < 6; i++)
		{
			this.paramCountData.SetParamCount((ParamCount.ParamKind)i, bs.LoadInt());
		}
		
		this.hakenSeconds = bs.LoadInt();
		for (int i = 0; i < 1 ; i++)
		{
			for (int j = 0; j < 10 ; j++)
			{
				this.MapHakenCountData.SetMapHakenCountSaveData(i,j, bs.LoadInt());
			}
		}

		// The event/quest pairs have the same shape as in load_0x00000039.
		for (int i = 0; i < UserData.EventNumMax; i++)
		{
			for (int j = 0; j < UserData.QuestNumMax; j++)
			{
				this.eventSaveData[i].Quest[j].State = (CQuest.OpenState)bs.LoadInt();
				this.eventSaveData[i].Quest[j].IsChecked = bs.LoadBool();
			}
		}
		
		this.Teku = bs.LoadInt();
		
		this.MogumonNum = bs.LoadInt();
		
		this.OmiseZokusei = (EnumParam)bs.LoadInt();
		
		this.IsFirstRecipeDone = bs.LoadBool();
		this.IsFirstRecipeOshiraseDone = bs.LoadBool();

		this.NewRecipeFlag = bs.LoadBool();
		this.NewRecipeLookFlag = bs.LoadBool();
		
		this.CurrentRecipe = bs.LoadInt();
		
		this.omiseEnterCount = bs.LoadInt();

		// The backup time, two flags and ServerId close the UserData part of this layout.
		this.LastServerBackUp = DateTime.FromBinary(bs.LoadLong());
		
		this.IsRestored = bs.LoadBool();
		this.IsUseDLC = bs.LoadBool();

		this.ServerId = bs.LoadInt();

		// In this layout the mogu records begin directly after ServerId, using the same per-mogu
		// LoadData as load_0x00000039.
		for (int m = 0; m < UserData.moguNumMaxSave; m++)
		{
			this.mogu[m].LoadData(bs,this, isParamSet);
		}

		// The final check is called in the same way, with the loaded check time after all fields
		// are set.
		this.RenjituCheck(this.PrevReijituCheckTime);	

	}

	//記録データシリアライズ
	private void load_0x00000037(ByteStorage bs, bool isParamSet) {
		
		// The UserData fields are read in the same order and counts as in load_0x00000038. Only
		// the per-mogu reader at the end differs.
		this.PrevReijituCheckTime = DateTime.FromBinary(bs.LoadLong());
		Debug.Log("***load::PrevReijituCheckTime = " + this.PrevReijituCheckTime);
		this.PrevSaveTime = DateTime.FromBinary(bs.LoadLong());
		Debug.Log("***load::PrevSaveTime = " + this.PrevSaveTime);
		
		System.DateTime now = System.DateTime.UtcNow;
		
		// IsMakimodori is decided from the saved save time and the current UTC time, as in the
		// other two layouts.
		if (now < this.PrevSaveTime)
		{
			//*** 巻戻り状態
			this.IsMakimodori = true;
		}
		else
		{
			this.IsMakimodori = false;
		}
		
		this.PrevOmiseTime = DateTime.FromBinary(bs.LoadLong());

		this.NowSeconds = bs.LoadInt();

		Debug.Log("***load::PrevOmiseTime = " + this.PrevOmiseTime);
		
		this.IsOpeningDone = bs.LoadBool();
		this.IsRecipeAvailable = bs.LoadBool();
		this.IsFirstOmiseEnterDone = bs.LoadBool();
		this.IsCheckedFirstUruMark = bs.LoadBool();
		this.IsCheckedFirstRecipeMark = bs.LoadBool();
		
		this.currentMogu = bs.LoadInt();
		
		// Inventory, dish, recipe and drink arrays follow the same order and static bounds as the
		// newer layouts.
		for (int i = 0; i < UserData.shokuzaiItemKindMax; i++)
		{
			this.shokuzaiItem[i] = bs.LoadInt();

		}
		for (int i = 0; i < UserData.zokuseiItemKindMax; i++)
		{
			this.zokuseiItem[i] = bs.LoadInt();
		}
		
		for (int i = 0; i < UserData.ryouriKindMax; i++)
		{
			this.ryouri[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriS1[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriS2[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriS3[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriS4[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.recipeKindMax; i++)
		{
			this.ryouriRecipe[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.exFoodKindMax; i++)
		{
			this.exFoodRecipe[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.drinkKindMax; i++)
		{
			this.drink[i] = bs.LoadInt();
		}
		for (int i = 0; i < UserData.drinkKindMax; i++)
		{
			this.drinkRecipe[i] = bs.LoadInt();
		}
		
		// Recipe info is again stored as interleaved pairs for the three blocks.
		for (int i = 0; i < UserData.recipeKindMax; i++)
		{
			this.recipeRyouriInfo[i].IsOpen = bs.LoadBool();
			this.recipeRyouriInfo[i].IsNew = bs.LoadBool();
		}
		
		for (int i = 0; i < UserData.recipeKindMax; i++)
		{
			this.recipeDrinkInfo[i].IsOpen = bs.LoadBool();
			this.recipeDrinkInfo[i].IsNew = bs.LoadBool();
		}
		
		for (int i = 0; i < UserData.recipeKindMax; i++)
		{
			this.recipeExFoodInfo[i].IsOpen = bs.LoadBool();
			this.recipeExFoodInfo[i].IsNew = bs.LoadBool();
		}
		
		for (int i = 0; i < 6; i++)
		{
			this.nabe.nakami[i] = bs.LoadInt();	
		}
		
		for (int i = 0; i < 5; i++) {
			this.OmiseRyouriNo [i] = bs.LoadInt ();
			Debug.Log("omiseRyouriLoad:" + this.OmiseRyouriNo [i]);
		}
		
		// The mogu encyclopedia uses four bools per egg/mogu pair, followed by moguUpdateVersion.
		for (int i = 0; i < UserData.EggNumMax; i++)
		{
			for (int j = 0; j < UserData.EggMoguNumMax; j++)
			{
				this.moguZukanDataList.egg[i].mogu[j].Kenkou = bs.LoadBool ();
				this.moguZukanDataList.egg[i].mogu[j].Hukenkou = bs.LoadBool ();
				this.moguZukanDataList.egg[i].mogu[j].IsNew = bs.LoadBool ();
				this.moguZukanDataList.egg[i].mogu[j].IsUpdate = bs.LoadBool ();
			}
		}
		
		this.moguUpdateVersion = bs.LoadInt ();
		
		// Dish encyclopedia states cover the normal, four season and recipe lists in that order,
		// then the memory states.
		for (int i = 0; i < UserData.ryouriKindMax; i++)
		{
			this.ryouriZukanDataListNormal[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriZukanDataListSeason1[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriZukanDataListSeason2[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriZukanDataListSeason3[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for (int i = 0; i < UserData.seasonRyouriKindMax; i++)
		{
			this.ryouriZukanDataListSeason4[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		for (int i = 0; i < UserData.recipeKindMax; i++)
		{
			this.ryouriZukanDataListRecipe[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		}
		
		for (int i = 0; i < UserData.memoryNumMax; i++)
		{
			this.memorySaveDataList[i].State = (MemorySaveData.MemoryState)bs.LoadInt();
		}
		
		this.configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
		this.configData.BgmVol = bs.LoadInt();
		this.configData.SeVol = bs.LoadInt();
		
		// Config values, 127 achievement bools and 27 counters follow unchanged.
		for (int i = 0; i < 127; i++)
		{
			this.achievementData.SetAchievementSaveDataIsClear(i, bs.LoadBool());
		}

		this.tekuKasegi = bs.LoadInt();
		this.hirottaShokuzai = bs.LoadInt();
		this.ryouriAgetaCount = bs.LoadInt();
		this.drinkAgetaCount = bs.LoadInt();
		this.recipeRyouriAgetaCount = bs.LoadInt();
		this.recipeDrinkAgetaCount = bs.LoadInt();
		this.recipeExFoodAgetaCount = bs.LoadInt();
		this.kamauCount = bs.LoadInt();
		this.stuffItemGetCount = bs.LoadInt();
		this.hakenCount = bs.LoadInt();
		this.tamagoCount = bs.LoadInt();
		this.baikyakuTuujouShokuzaiCount = bs.LoadInt();
		this.baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		this.baikyakuDrinkCount = bs.LoadInt();
		this.baikyakuExFoodCount = bs.LoadInt();
		this.kounyuuCount = bs.LoadInt();
		this.urikireCount = bs.LoadInt();
		this.recipeRyouriSakuseiCount = bs.LoadInt();
		this.recipeDrinkSakuseiCount = bs.LoadInt();
		this.recipeExFoodSakuseiCount = bs.LoadInt();
		this.haruRyouriCount = bs.LoadInt();
		this.natuRyouriCount = bs.LoadInt();
		this.akiRyouriCount = bs.LoadInt();
		this.huyuRyouriCount = bs.LoadInt();
		this.obachanTapCount = bs.LoadInt();
		this.renjituPlayCount = bs.LoadInt();
		this.omoideCount = bs.LoadInt();

		// Drink, param and map dispatch counts keep their fixed lengths of 8, 6 and 10.
		for (int i = 0; i < 8; i++)
		{
			this.drinkCountData.SetDrinkCount((DrinkCount.DrinkKind)i, bs.LoadInt());
		}
		for (int i = 0; i < 6; i++)
		{
			this.paramCountData.SetParamCount((ParamCount.ParamKind)i, bs.LoadInt());
		}
		
		this.hakenSeconds = bs.LoadInt();
		for (int i = 0; i < 1 ; i++)
		{
			for (int j = 0; j < 10 ; j++)
			{
				this.MapHakenCountData.SetMapHakenCountSaveData(i,j, bs.LoadInt());
			}
		}

		// Event and quest data, the scalar tail, the backup time, two flags and ServerId follow as
		// before.
		for (int i = 0; i < UserData.EventNumMax; i++)
		{
			for (int j = 0; j < UserData.QuestNumMax; j++)
			{
				this.eventSaveData[i].Quest[j].State = (CQuest.OpenState)bs.LoadInt();
				this.eventSaveData[i].Quest[j].IsChecked = bs.LoadBool();
			}
		}
		
		this.Teku = bs.LoadInt();
		
		this.MogumonNum = bs.LoadInt();
		
		this.OmiseZokusei = (EnumParam)bs.LoadInt();
		
		this.IsFirstRecipeDone = bs.LoadBool();
		this.IsFirstRecipeOshiraseDone = bs.LoadBool();
		
		this.NewRecipeFlag = bs.LoadBool();
		this.NewRecipeLookFlag = bs.LoadBool();
		
		this.CurrentRecipe = bs.LoadInt();
		
		this.omiseEnterCount = bs.LoadInt();

		this.LastServerBackUp = DateTime.FromBinary(bs.LoadLong());
		
		this.IsRestored = bs.LoadBool();
		this.IsUseDLC = bs.LoadBool();

		this.ServerId = bs.LoadInt();	
		// Each mogu is read by LoadData_0x00000037 instead of LoadData. The UserData part matches
		// load_0x00000038, but the per-mogu records follow their own reader.
		for (int m = 0; m < UserData.moguNumMaxSave; m++)
		{
			//mogu0x00000037専用ロード
			this.mogu[m].LoadData_0x00000037(bs,this, isParamSet);
		}

		// RenjituCheck again runs last, once all fields and mogu records have been read.
		this.RenjituCheck(this.PrevReijituCheckTime);	

	}
	#endregion
}
