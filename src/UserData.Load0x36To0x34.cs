/*
 * Restores the player's UserData from a ByteStorage stream for three save layouts, 0x36, 0x35 and
 * 0x34. Each one reads the same fields in one fixed order: timestamps, tutorial flags, item and
 * dish amounts, recipe and zukan data, config, achievements, statistics, quests, misc flags, then
 * every saved mogu. Every Load call consumes the next value, so a read that is added, dropped or
 * moved shifts all later fields. The layouts differ only in the memo count read and, for 0x34, a
 * fixed quest count. All three then call RenjituCheck.
 */
using System;
using UnityEngine;

public partial class UserData : AppSerializable {

	// ロード
	private void load_0x00000036(ByteStorage bs, bool isParamSet) {
		// The long is in DateTime.ToBinary form, so FromBinary restores both ticks and Kind. This
		// value is held until the very end, where it is handed to RenjituCheck after everything
		// else has been restored.
		PrevReijituCheckTime = DateTime.FromBinary(bs.LoadLong());
		Debug.Log("***load::PrevReijituCheckTime = " + PrevReijituCheckTime);

		// The saved time is compared with the present just below, so it must be read before
		// IsMakimodori is set.
		PrevSaveTime = DateTime.FromBinary(bs.LoadLong());
		Debug.Log("***load::PrevSaveTime = " + PrevSaveTime);
		
		// IsMakimodori marks a save time lying in the future. For example, a PrevSaveTime of 10:00
		// read back when UtcNow is 09:30 gives true. DateTime comparison looks only at ticks and
		// ignores Kind, so PrevSaveTime is compared as though it were UTC.
		DateTime dt = DateTime.UtcNow;
		if(dt < PrevSaveTime)
			IsMakimodori = true;
		else
			IsMakimodori = false;
		
		PrevOmiseTime = DateTime.FromBinary(bs.LoadLong());
		
		// NowSeconds sits in the stream between PrevOmiseTime and the flags. The Debug.Log after
		// it can move freely, but this LoadInt cannot.
		NowSeconds = bs.LoadInt();
		Debug.Log("***load::PrevOmiseTime = " + PrevOmiseTime);

		// These five flags are consecutive bools, and their order here is their order in the
		// stream.
		IsOpeningDone = bs.LoadBool();						
		IsRecipeAvailable = bs.LoadBool();
		IsFirstOmiseEnterDone = bs.LoadBool();
		IsCheckedFirstUruMark = bs.LoadBool();
		IsCheckedFirstRecipeMark = bs.LoadBool();
		
		// 今選択中のモグモン

		currentMogu = bs.LoadInt();
		
		// 具材
		for (int i = 0; i < shokuzaiItemKindMax; ++i)
			shokuzaiItem[i] = bs.LoadInt();
			
		//.属性
		for (int i = 0; i < zokuseiItemKindMax; ++i)
			zokuseiItem[i] = bs.LoadInt();
		//.料理
		for (int i = 0; i < ryouriKindMax; ++i)
			ryouri[i] = bs.LoadInt();
		//.季節料理
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriS1[i] = bs.LoadInt();
		// The four seasonal arrays each take seasonRyouriKindMax ints in turn, S1 through S4. With
		// 10 kinds, for instance, this block consumes 40 ints.
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriS2[i] = bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriS3[i] = bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriS4[i] = bs.LoadInt();
		//.レシピ料理
		for (int i = 0; i < recipeKindMax; ++i)
			ryouriRecipe[i] = bs.LoadInt();
		//.エクストラ料理
		for (int i = 0; i < exFoodKindMax; ++i)
			exFoodRecipe[i] = bs.LoadInt();
		//.飲み物
		for (int i = 0; i < drinkKindMax; ++i)
			drink[i] = bs.LoadInt();
		// Drink amounts and drink recipe values are bounded by drinkKindMax. The recipe info
		// blocks below use recipeKindMax even for drinks and extra foods.
		for (int i = 0; i < drinkKindMax; ++i)
			drinkRecipe[i] = bs.LoadInt();
		//.料理レシピ
		for (int i = 0; i < recipeKindMax; ++i) {
			// Each recipe entry stores two bools, IsOpen then IsNew, so the three info blocks
			// together read 6 × recipeKindMax bools. Only members are assigned, so every info
			// element must already exist.
			recipeRyouriInfo[i].IsOpen = bs.LoadBool();
			recipeRyouriInfo[i].IsNew = bs.LoadBool();
		}
		//.飲み物レシピ
		for (int i = 0; i < recipeKindMax; ++i) {
			recipeDrinkInfo[i].IsOpen = bs.LoadBool();
			recipeDrinkInfo[i].IsNew = bs.LoadBool();
		}
		//.エクストラ料理レシピ
		for (int i = 0; i < recipeKindMax; ++i) {
			recipeExFoodInfo[i].IsOpen = bs.LoadBool();
			recipeExFoodInfo[i].IsNew = bs.LoadBool();
		}
		// 鍋の中身
		for (int i = 0; i < 6; i++)
			nabe.nakami[i] = bs.LoadInt();
		
		// おみせ限定料理No用意
		for (int i = 0; i < 5; i++) {
			// The pot contents (6 ints) and these shop dish numbers (5 ints) are fixed counts in
			// the layout and depend on no constant. nabe.nakami and OmiseRyouriNo need at least
			// that many slots.
			OmiseRyouriNo[i] = bs.LoadInt();
			Debug.Log("omiseRyouriLoad:" + OmiseRyouriNo[i]);
		}
		// もぐ図鑑
		for (int i = 0; i < EggNumMax; i++) {
			// The mogu zukan is read egg by egg, three bools per mogu in the order Kenkou,
			// Hukenkou, IsNew. For example, 4 eggs × 6 mogu consume 72 bools.
			for (int j = 0; j < EggMoguNumMax; j++) {
				moguZukanDataList.egg[i].mogu[j].Kenkou    = bs.LoadBool();
				moguZukanDataList.egg[i].mogu[j].Hukenkou  = bs.LoadBool();
				moguZukanDataList.egg[i].mogu[j].IsNew = bs.LoadBool();
			}
		}
		// りょう図鑑
		for (int i = 0; i < ryouriKindMax; ++i)
			ryouriZukanDataListNormal[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		// Zukan states are stored as ints and cast to RyouriZukanState. A C# enum cast does no
		// range check, so an unknown number is kept as is.
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriZukanDataListSeason1[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriZukanDataListSeason2[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriZukanDataListSeason3[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriZukanDataListSeason4[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		// The memo states that follow are read with memoryNumMax, and that count is what sets this
		// layout apart from the 0x35 and 0x34 readers.
		for (int i = 0; i < recipeKindMax; ++i)
			ryouriZukanDataListRecipe[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		
		// メモ
		for (int i = 0; i < memoryNumMax; ++i)
			memorySaveDataList[i].State = (MemorySaveData.MemoryState)bs.LoadInt();
		
		// コンフィグ
		configData.Bgm     = (ConfigSaveData.EnumBgm)bs.LoadInt();
		// Volumes are taken as raw ints with no clamping here. The next block is 127 achievement
		// bools for indices 0 to 126, each passed to SetAchievementSaveDataIsClear.
		configData.BgmVol  = bs.LoadInt();
		configData.SeVol   = bs.LoadInt();
		
		// アチーブメント
		for (int i = 0; i < 127; ++i)
			achievementData.SetAchievementSaveDataIsClear(i, bs.LoadBool());
		
		// 各パラメータカウント
		tekuKasegi = bs.LoadInt();
		// The statistics block starting at tekuKasegi is 27 consecutive ints ending with
		// omoideCount, and all three layouts keep that same order.
		hirottaShokuzai = bs.LoadInt();
		ryouriAgetaCount = bs.LoadInt();
		drinkAgetaCount = bs.LoadInt();
		recipeRyouriAgetaCount = bs.LoadInt();
		recipeDrinkAgetaCount = bs.LoadInt();
		recipeExFoodAgetaCount = bs.LoadInt(); 
		kamauCount = bs.LoadInt();
		stuffItemGetCount = bs.LoadInt();
		hakenCount = bs.LoadInt();
		tamagoCount = bs.LoadInt();
		baikyakuTuujouShokuzaiCount = bs.LoadInt();
		baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		baikyakuDrinkCount = bs.LoadInt();
		baikyakuExFoodCount = bs.LoadInt();
		kounyuuCount = bs.LoadInt();
		urikireCount = bs.LoadInt();
		recipeRyouriSakuseiCount = bs.LoadInt();
		recipeDrinkSakuseiCount = bs.LoadInt();
		recipeExFoodSakuseiCount = bs.LoadInt();
		haruRyouriCount = bs.LoadInt();
		natuRyouriCount = bs.LoadInt();
		akiRyouriCount = bs.LoadInt();
		huyuRyouriCount = bs.LoadInt();
		obachanTapCount = bs.LoadInt();
		renjituPlayCount = bs.LoadInt();
		// After omoideCount come fixed tables: 8 drink counts keyed by casting the index to
		// DrinkKind, 6 parameter counts keyed by ParamKind, one int of haken seconds, and a 1 × 10
		// grid of map haken counts. That is 25 ints before the events.
		omoideCount = bs.LoadInt();
		
		// 飲み物カウント
		for (int i = 0; i < 8; ++i)
			drinkCountData.SetDrinkCount((DrinkCount.DrinkKind)i, bs.LoadInt());
		
		// パラメータ系
		for (int i = 0; i < 6; ++i)
			paramCountData.SetParamCount((ParamCount.ParamKind)i, bs.LoadInt());
		
		// 派遣時間
		hakenSeconds = bs.LoadInt();
		
		// 派遣回数
		for (int i=0; i < 1; ++i)
			for (int j = 0; j < 10; ++j)
				MapHakenCountData.SetMapHakenCountSaveData(i,j,bs.LoadInt());
		
		// できごと関連
		for (int i = 0; i < UserData.EventNumMax; ++i) {
			// Each event stores QuestNumMax pairs of a state int and a checked bool. EventNumMax ×
			// QuestNumMax therefore fixes how many values this section consumes.
			for (int j = 0; j < UserData.QuestNumMax; ++j) {
				eventSaveData[i].Quest[j].State     = (CQuest.OpenState)bs.LoadInt();
				eventSaveData[i].Quest[j].IsChecked = bs.LoadBool();
			}
		}

		Teku = bs.LoadInt();
		MogumonNum = bs.LoadInt();
		// OmiseZokusei is cast straight from the stored int to EnumParam, with no range check.
		OmiseZokusei = (UserData.EnumParam)bs.LoadInt();
		IsFirstRecipeDone = bs.LoadBool();
		IsFirstRecipeOshiraseDone = bs.LoadBool();
		NewRecipeFlag = bs.LoadBool();
		NewRecipeLookFlag = bs.LoadBool();
		
		// CurrentRecipe and omiseEnterCount are plain ints read in this order.
		CurrentRecipe = bs.LoadInt();
		
		omiseEnterCount = bs.LoadInt();
		
		// LastServerBackUp uses the same ToBinary encoding as the timestamps at the start of the
		// stream.
		LastServerBackUp = DateTime.FromBinary(bs.LoadLong());
		
		IsRestored		= bs.LoadBool();
		
		// IsUseDLC and ServerId come last among the UserData fields, right before the mogu blocks.
		IsUseDLC		= bs.LoadBool();
		ServerId		= bs.LoadInt();
		
		// Each of the moguNumMaxSave mogu reads its own block through LoadData_0x00000037, which
		// receives this UserData and isParamSet. In this method isParamSet is used only here.
		// These blocks follow all UserData fields.
		for(int i = 0;i<moguNumMaxSave;i++)
			mogu[i].LoadData_0x00000037(bs,this,isParamSet);
		
		// RenjituCheck runs after every field and mogu has been restored, and it gets the
		// PrevReijituCheckTime read first.
		RenjituCheck(PrevReijituCheckTime);
	}

	// ロード
	// もぐもぐずかん追加、モグリンのりょうりNo登録、おみせもぐメモ追加及びそれに伴う移行処理でセーブ＆ロード上書き用
	private void load_0x00000035(ByteStorage bs, bool isParamSet) {
		// This method reads the same sequence as load_0x00000036 except for the memo count. See
		// that reader for how each block is laid out.
		PrevReijituCheckTime = DateTime.FromBinary(bs.LoadLong());
		Debug.Log("***load::PrevReijituCheckTime = " + PrevReijituCheckTime);

		PrevSaveTime = DateTime.FromBinary(bs.LoadLong());
		Debug.Log("***load::PrevSaveTime = " + PrevSaveTime);
		
		// This is the same rollback test as in the 0x36 reader: a save time later than UtcNow sets
		// IsMakimodori.
		DateTime dt = DateTime.UtcNow;
		if(dt < PrevSaveTime)
			IsMakimodori = true;
		else
			IsMakimodori = false;
		
		PrevOmiseTime = DateTime.FromBinary(bs.LoadLong());
		
		NowSeconds = bs.LoadInt();
		Debug.Log("***load::PrevOmiseTime = " + PrevOmiseTime);

		IsOpeningDone = bs.LoadBool();						
		IsRecipeAvailable = bs.LoadBool();
		IsFirstOmiseEnterDone = bs.LoadBool();
		IsCheckedFirstUruMark = bs.LoadBool();
		IsCheckedFirstRecipeMark = bs.LoadBool();
		
		// 今選択中のモグモン

		currentMogu = bs.LoadInt();
		
		// 具材
		for (int i = 0; i < shokuzaiItemKindMax; ++i)
			shokuzaiItem[i] = bs.LoadInt();
			
		//.属性
		for (int i = 0; i < zokuseiItemKindMax; ++i)
			zokuseiItem[i] = bs.LoadInt();
		//.料理
		for (int i = 0; i < ryouriKindMax; ++i)
			ryouri[i] = bs.LoadInt();
		//.季節料理
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriS1[i] = bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriS2[i] = bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriS3[i] = bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriS4[i] = bs.LoadInt();
		//.レシピ料理
		for (int i = 0; i < recipeKindMax; ++i)
			ryouriRecipe[i] = bs.LoadInt();
		//.エクストラ料理
		for (int i = 0; i < exFoodKindMax; ++i)
			exFoodRecipe[i] = bs.LoadInt();
		//.飲み物
		for (int i = 0; i < drinkKindMax; ++i)
			drink[i] = bs.LoadInt();
		for (int i = 0; i < drinkKindMax; ++i)
			drinkRecipe[i] = bs.LoadInt();
		//.料理レシピ
		for (int i = 0; i < recipeKindMax; ++i) {
			recipeRyouriInfo[i].IsOpen = bs.LoadBool();
			recipeRyouriInfo[i].IsNew = bs.LoadBool();
		}
		//.飲み物レシピ
		for (int i = 0; i < recipeKindMax; ++i) {
			recipeDrinkInfo[i].IsOpen = bs.LoadBool();
			recipeDrinkInfo[i].IsNew = bs.LoadBool();
		}
		//.エクストラ料理レシピ
		for (int i = 0; i < recipeKindMax; ++i) {
			recipeExFoodInfo[i].IsOpen = bs.LoadBool();
			recipeExFoodInfo[i].IsNew = bs.LoadBool();
		}
		// 鍋の中身
		for (int i = 0; i < 6; i++)
			nabe.nakami[i] = bs.LoadInt();
		
		// おみせ限定料理No用意
		for (int i = 0; i < 5; i++) {
			OmiseRyouriNo[i] = bs.LoadInt();
			Debug.Log("omiseRyouriLoad:" + OmiseRyouriNo[i]);
		}
		// もぐ図鑑
		for (int i = 0; i < EggNumMax; i++) {
			for (int j = 0; j < EggMoguNumMax; j++) {
				moguZukanDataList.egg[i].mogu[j].Kenkou    = bs.LoadBool();
				moguZukanDataList.egg[i].mogu[j].Hukenkou  = bs.LoadBool();
				moguZukanDataList.egg[i].mogu[j].IsNew = bs.LoadBool();
			}
		}
		// りょう図鑑
		for (int i = 0; i < ryouriKindMax; ++i)
			ryouriZukanDataListNormal[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriZukanDataListSeason1[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriZukanDataListSeason2[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriZukanDataListSeason3[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriZukanDataListSeason4[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		// The memo states that follow use memoryNumMaxBeforeVer0x00000035. Memo entries at or past
		// that index are not assigned and keep whatever state they held before this call.
		for (int i = 0; i < recipeKindMax; ++i)
			ryouriZukanDataListRecipe[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		
		// メモ
		for (int i = 0; i < memoryNumMaxBeforeVer0x00000035; ++i)
			memorySaveDataList[i].State = (MemorySaveData.MemoryState)bs.LoadInt();
		
		// コンフィグ
		configData.Bgm     = (ConfigSaveData.EnumBgm)bs.LoadInt();
		configData.BgmVol  = bs.LoadInt();
		configData.SeVol   = bs.LoadInt();
		
		// アチーブメント
		for (int i = 0; i < 127; ++i)
			achievementData.SetAchievementSaveDataIsClear(i, bs.LoadBool());
		
		// 各パラメータカウント
		tekuKasegi = bs.LoadInt();
		hirottaShokuzai = bs.LoadInt();
		ryouriAgetaCount = bs.LoadInt();
		drinkAgetaCount = bs.LoadInt();
		recipeRyouriAgetaCount = bs.LoadInt();
		recipeDrinkAgetaCount = bs.LoadInt();
		recipeExFoodAgetaCount = bs.LoadInt(); 
		kamauCount = bs.LoadInt();
		stuffItemGetCount = bs.LoadInt();
		hakenCount = bs.LoadInt();
		tamagoCount = bs.LoadInt();
		baikyakuTuujouShokuzaiCount = bs.LoadInt();
		baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		baikyakuDrinkCount = bs.LoadInt();
		baikyakuExFoodCount = bs.LoadInt();
		kounyuuCount = bs.LoadInt();
		urikireCount = bs.LoadInt();
		recipeRyouriSakuseiCount = bs.LoadInt();
		recipeDrinkSakuseiCount = bs.LoadInt();
		recipeExFoodSakuseiCount = bs.LoadInt();
		haruRyouriCount = bs.LoadInt();
		natuRyouriCount = bs.LoadInt();
		akiRyouriCount = bs.LoadInt();
		huyuRyouriCount = bs.LoadInt();
		obachanTapCount = bs.LoadInt();
		renjituPlayCount = bs.LoadInt();
		omoideCount = bs.LoadInt();
		
		// 飲み物カウント
		for (int i = 0; i < 8; ++i)
			drinkCountData.SetDrinkCount((DrinkCount.DrinkKind)i, bs.LoadInt());
		
		// パラメータ系
		for (int i = 0; i < 6; ++i)
			paramCountData.SetParamCount((ParamCount.ParamKind)i, bs.LoadInt());
		
		// 派遣時間
		hakenSeconds = bs.LoadInt();
		
		// 派遣回数
		for (int i=0; i < 1; ++i)
			for (int j = 0; j < 10; ++j)
				MapHakenCountData.SetMapHakenCountSaveData(i,j,bs.LoadInt());
		
		// できごと関連
		for (int i = 0; i < UserData.EventNumMax; ++i) {
			// Here the quest count per event follows UserData.QuestNumMax, as in the 0x36 reader.
			for (int j = 0; j < UserData.QuestNumMax; ++j) {
				eventSaveData[i].Quest[j].State     = (CQuest.OpenState)bs.LoadInt();
				eventSaveData[i].Quest[j].IsChecked = bs.LoadBool();
			}
		}

		Teku = bs.LoadInt();
		MogumonNum = bs.LoadInt();
		OmiseZokusei = (UserData.EnumParam)bs.LoadInt();
		IsFirstRecipeDone = bs.LoadBool();
		IsFirstRecipeOshiraseDone = bs.LoadBool();
		NewRecipeFlag = bs.LoadBool();
		NewRecipeLookFlag = bs.LoadBool();
		
		CurrentRecipe = bs.LoadInt();
		
		omiseEnterCount = bs.LoadInt();
		
		
		// As in the newer layout, the backup time, IsRestored, IsUseDLC and ServerId close the
		// UserData part of the stream.
		LastServerBackUp = DateTime.FromBinary(bs.LoadLong());
		
		IsRestored		= bs.LoadBool();
		
		IsUseDLC		= bs.LoadBool();
		ServerId		= bs.LoadInt();
		
		// Mogu blocks in this layout are still read with LoadData_0x00000037, so their format
		// matches the 0x36 reader.
		for(int i = 0;i<moguNumMaxSave;i++)
			mogu[i].LoadData_0x00000037(bs,this,isParamSet);
		
		// As in the other readers, this is called only once loading is complete.
		RenjituCheck(PrevReijituCheckTime);
	}
	
	// ロード（古い奴用に残しておく）
	private void load_0x00000034(ByteStorage bs, bool isParamSet) {
		// The field sequence matches load_0x00000035 except for the per-event quest loop further
		// down.
		PrevReijituCheckTime = DateTime.FromBinary(bs.LoadLong());
		Debug.Log("***load::PrevReijituCheckTime = " + PrevReijituCheckTime);

		PrevSaveTime = DateTime.FromBinary(bs.LoadLong());
		Debug.Log("***load::PrevSaveTime = " + PrevSaveTime);
		
		// IsMakimodori is recomputed from the loaded save time exactly as in the newer readers.
		DateTime dt = DateTime.UtcNow;
		if(dt < PrevSaveTime)
			IsMakimodori = true;
		else
			IsMakimodori = false;
		
		PrevOmiseTime = DateTime.FromBinary(bs.LoadLong());
		
		NowSeconds = bs.LoadInt();
		Debug.Log("***load::PrevOmiseTime = " + PrevOmiseTime);

		IsOpeningDone = bs.LoadBool();						
		IsRecipeAvailable = bs.LoadBool();
		IsFirstOmiseEnterDone = bs.LoadBool();
		IsCheckedFirstUruMark = bs.LoadBool();
		IsCheckedFirstRecipeMark = bs.LoadBool();
		
		// 今選択中のモグモン

		currentMogu = bs.LoadInt();
		
		// 具材
		for (int i = 0; i < shokuzaiItemKindMax; ++i)
			shokuzaiItem[i] = bs.LoadInt();
			
		//.属性
		for (int i = 0; i < zokuseiItemKindMax; ++i)
			zokuseiItem[i] = bs.LoadInt();
		//.料理
		for (int i = 0; i < ryouriKindMax; ++i)
			ryouri[i] = bs.LoadInt();
		//.季節料理
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriS1[i] = bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriS2[i] = bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriS3[i] = bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriS4[i] = bs.LoadInt();
		//.レシピ料理
		for (int i = 0; i < recipeKindMax; ++i)
			ryouriRecipe[i] = bs.LoadInt();
		//.エクストラ料理
		for (int i = 0; i < exFoodKindMax; ++i)
			exFoodRecipe[i] = bs.LoadInt();
		//.飲み物
		for (int i = 0; i < drinkKindMax; ++i)
			drink[i] = bs.LoadInt();
		for (int i = 0; i < drinkKindMax; ++i)
			drinkRecipe[i] = bs.LoadInt();
		//.料理レシピ
		for (int i = 0; i < recipeKindMax; ++i) {
			recipeRyouriInfo[i].IsOpen = bs.LoadBool();
			recipeRyouriInfo[i].IsNew = bs.LoadBool();
		}
		//.飲み物レシピ
		for (int i = 0; i < recipeKindMax; ++i) {
			recipeDrinkInfo[i].IsOpen = bs.LoadBool();
			recipeDrinkInfo[i].IsNew = bs.LoadBool();
		}
		//.エクストラ料理レシピ
		for (int i = 0; i < recipeKindMax; ++i) {
			recipeExFoodInfo[i].IsOpen = bs.LoadBool();
			recipeExFoodInfo[i].IsNew = bs.LoadBool();
		}
		// 鍋の中身
		for (int i = 0; i < 6; i++)
			nabe.nakami[i] = bs.LoadInt();
		
		// おみせ限定料理No用意
		for (int i = 0; i < 5; i++) {
			OmiseRyouriNo[i] = bs.LoadInt();
			Debug.Log("omiseRyouriLoad:" + OmiseRyouriNo[i]);
		}
		// もぐ図鑑
		for (int i = 0; i < EggNumMax; i++) {
			for (int j = 0; j < EggMoguNumMax; j++) {
				moguZukanDataList.egg[i].mogu[j].Kenkou    = bs.LoadBool();
				moguZukanDataList.egg[i].mogu[j].Hukenkou  = bs.LoadBool();
				moguZukanDataList.egg[i].mogu[j].IsNew = bs.LoadBool();
			}
		}
		// りょう図鑑
		for (int i = 0; i < ryouriKindMax; ++i)
			ryouriZukanDataListNormal[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriZukanDataListSeason1[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriZukanDataListSeason2[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriZukanDataListSeason3[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		for (int i = 0; i < seasonRyouriKindMax; ++i)
			ryouriZukanDataListSeason4[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		// The memo states that follow use the pre-0x35 count as well, leaving later memo entries
		// unassigned.
		for (int i = 0; i < recipeKindMax; ++i)
			ryouriZukanDataListRecipe[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
		
		// メモ
		for (int i = 0; i < memoryNumMaxBeforeVer0x00000035; ++i)
			memorySaveDataList[i].State = (MemorySaveData.MemoryState)bs.LoadInt();
		
		// コンフィグ
		configData.Bgm     = (ConfigSaveData.EnumBgm)bs.LoadInt();
		configData.BgmVol  = bs.LoadInt();
		configData.SeVol   = bs.LoadInt();
		
		// アチーブメント
		for (int i = 0; i < 127; ++i)
			achievementData.SetAchievementSaveDataIsClear(i, bs.LoadBool());
		
		// 各パラメータカウント
		tekuKasegi = bs.LoadInt();
		hirottaShokuzai = bs.LoadInt();
		ryouriAgetaCount = bs.LoadInt();
		drinkAgetaCount = bs.LoadInt();
		recipeRyouriAgetaCount = bs.LoadInt();
		recipeDrinkAgetaCount = bs.LoadInt();
		recipeExFoodAgetaCount = bs.LoadInt(); 
		kamauCount = bs.LoadInt();
		stuffItemGetCount = bs.LoadInt();
		hakenCount = bs.LoadInt();
		tamagoCount = bs.LoadInt();
		baikyakuTuujouShokuzaiCount = bs.LoadInt();
		baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		baikyakuDrinkCount = bs.LoadInt();
		baikyakuExFoodCount = bs.LoadInt();
		kounyuuCount = bs.LoadInt();
		urikireCount = bs.LoadInt();
		recipeRyouriSakuseiCount = bs.LoadInt();
		recipeDrinkSakuseiCount = bs.LoadInt();
		recipeExFoodSakuseiCount = bs.LoadInt();
		haruRyouriCount = bs.LoadInt();
		natuRyouriCount = bs.LoadInt();
		akiRyouriCount = bs.LoadInt();
		huyuRyouriCount = bs.LoadInt();
		obachanTapCount = bs.LoadInt();
		renjituPlayCount = bs.LoadInt();
		omoideCount = bs.LoadInt();
		
		// 飲み物カウント
		for (int i = 0; i < 8; ++i)
			drinkCountData.SetDrinkCount((DrinkCount.DrinkKind)i, bs.LoadInt());
		
		// パラメータ系
		for (int i = 0; i < 6; ++i)
			paramCountData.SetParamCount((ParamCount.ParamKind)i, bs.LoadInt());
		
		// 派遣時間
		hakenSeconds = bs.LoadInt();
		
		// 派遣回数
		for (int i=0; i < 1; ++i)
			for (int j = 0; j < 10; ++j)
				MapHakenCountData.SetMapHakenCountSaveData(i,j,bs.LoadInt());
		
		// できごと関連
		for (int i = 0; i < UserData.EventNumMax; ++i) {
			// This layout stores exactly 10 quests per event, whatever QuestNumMax is. With a
			// QuestNumMax of 12, for example, quests 10 and 11 of each event would keep their
			// prior values.
			for (int j = 0; j < 10; ++j) {
				eventSaveData[i].Quest[j].State     = (CQuest.OpenState)bs.LoadInt();
				eventSaveData[i].Quest[j].IsChecked = bs.LoadBool();
			}
		}

		Teku = bs.LoadInt();
		MogumonNum = bs.LoadInt();
		OmiseZokusei = (UserData.EnumParam)bs.LoadInt();
		IsFirstRecipeDone = bs.LoadBool();
		IsFirstRecipeOshiraseDone = bs.LoadBool();
		NewRecipeFlag = bs.LoadBool();
		NewRecipeLookFlag = bs.LoadBool();
		
		CurrentRecipe = bs.LoadInt();
		
		omiseEnterCount = bs.LoadInt();
		
		
		// Everything from here to the end matches the 0x35 layout.
		LastServerBackUp = DateTime.FromBinary(bs.LoadLong());
		
		IsRestored		= bs.LoadBool();
		
		IsUseDLC		= bs.LoadBool();
		ServerId		= bs.LoadInt();
		
		// The mogu are read through the same LoadData_0x00000037 as the other layouts, passing
		// isParamSet along.
		for(int i = 0;i<moguNumMaxSave;i++)
			mogu[i].LoadData_0x00000037(bs,this,isParamSet);
		
		// The daily check again runs last, using the PrevReijituCheckTime read at the start.
		RenjituCheck(PrevReijituCheckTime);
	}
}
