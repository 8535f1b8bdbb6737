/*
 * Restores a player save from a ByteStorage stream in three older layouts, and declares the small
 * holder classes that the stream fills. Each load method reads in one fixed sequence: timestamps,
 * flags, item and dish counts, recipe info, pot contents, encyclopedia states, config,
 * achievements, statistics, events, scalar fields, then per-mogu data. Every read must match the
 * write order exactly, because the stream stores no field counts or tags. The three readers differ
 * only in their tail: 0x33 reads a bool per quest that 0x32 skips, and 0x31 also has no IsUseDLC.
 * Each reader finishes by calling RenjituCheck on the restored check time.
 */
using System;
using UnityEngine;

public partial class UserData : AppSerializable{
    /// <summary>
    /// Values are positional: None is 0, the six named kinds are 1 to 6, and Max is 7. OmiseZokusei
    /// is restored by casting a raw int to this enum, so reordering or inserting members changes
    /// the meaning of existing saves.
    /// </summary>
    public enum EnumParam
    {
        None = 0,
        Ohukuro,
        Hosonaga,
        Stamina,
        Sweet,
        Spicy,
        Rich,
        Max,
    }
    public enum EnumDbgTansakuTime{
        _1Sec,
        _30Sec,
        _6Min,
        Default,
    }
    /// <summary>
    /// Reads layout 0x33 from the current position of bs and overwrites the fields in place, with
    /// no length or range checks. isParamSet is not used here except to pass it on to each mogu's
    /// loader. Any change to the order or count of reads shifts every later field.
    /// </summary>
    private void load_0x00000033(ByteStorage bs, bool isParamSet)
    {
        // DateTime.FromBinary restores both the ticks and the DateTimeKind that ToBinary packed
        // into the long.
        PrevReijituCheckTime = DateTime.FromBinary(bs.LoadLong());
        UnityEngine.Debug.Log("***load::PrevReijituCheckTime = " + PrevReijituCheckTime);
        PrevSaveTime = DateTime.FromBinary(bs.LoadLong());
        UnityEngine.Debug.Log("***load::PrevSaveTime = " + PrevSaveTime);
        // The clock is sampled once, so IsMakimodori reflects the moment of loading. DateTime
        // comparison uses Ticks only and ignores Kind. For example, PrevSaveTime 12:00 and a
        // device clock now at 11:00 set the flag to true.
        DateTime now = DateTime.UtcNow;
        // 前回のセーブ日時より現在日時が前だったら巻き戻しと判定
        if( now < PrevSaveTime)
        {
            IsMakimodori = true;
        }
        else
        {
            IsMakimodori = false;
        }

        PrevOmiseTime = DateTime.FromBinary(bs.LoadLong());
        // NowSeconds sits in the stream between PrevOmiseTime and the flags, so the log line after
        // it has no effect on read order.
        NowSeconds = bs.LoadInt();
        UnityEngine.Debug.Log("***load::PrevOmiseTime = " + PrevOmiseTime);
        IsOpeningDone               = bs.LoadBool();
		IsRecipeAvailable           = bs.LoadBool();
		IsFirstOmiseEnterDone       = bs.LoadBool();
		IsCheckedFirstUruMark       = bs.LoadBool();
		IsCheckedFirstRecipeMark    = bs.LoadBool();
		currentMogu                 = bs.LoadInt();
        // Array lengths are not stored; each loop reads exactly *KindMax ints. If one of these
        // constants changes, every value after it is read from the wrong offset, so an old save
        // then needs its own reader.
        for (int i = 0; i < shokuzaiItemKindMax; ++i)
        {
            shokuzaiItem[i] = bs.LoadInt();
        }
        for (int i = 0; i < zokuseiItemKindMax; ++i)
        {
            zokuseiItem[i] = bs.LoadInt();
        }
        for (int i = 0; i < ryouriKindMax; ++i)
        {
            ryouri[i] = bs.LoadInt();
        }
        // The four season arrays are read back to back, seasonRyouriKindMax ints each, in S1 to S4
        // order.
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriS1[i] = bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriS2[i] = bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriS3[i] = bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriS4[i] = bs.LoadInt();
        }
        for (int i = 0; i < recipeKindMax; ++i)
        {
            ryouriRecipe[i] = bs.LoadInt();
        }
        for (int i = 0; i < exFoodKindMax; ++i)
        {
            exFoodRecipe[i] = bs.LoadInt();
        }
        for (int i = 0; i < drinkKindMax; ++i)
        {
            drink[i] = bs.LoadInt();
        }
        for (int i = 0; i < drinkKindMax; ++i)
        {
            drinkRecipe[i] = bs.LoadInt();
        }
        // The three recipe info arrays are each read with recipeKindMax entries. Each entry holds
        // two bools, IsOpen then IsNew. IsCooked is not in the stream, so it keeps the value the
        // object had before loading.
        for (int i = 0; i < recipeKindMax; ++i)
        {
            recipeRyouriInfo[i].IsOpen = bs.LoadBool();
            recipeRyouriInfo[i].IsNew = bs.LoadBool();
        }
        for (int i = 0; i < recipeKindMax; ++i)
        {
            recipeDrinkInfo[i].IsOpen = bs.LoadBool();
            recipeDrinkInfo[i].IsNew = bs.LoadBool();
        }
        for (int i = 0; i < recipeKindMax; ++i)
        {
            recipeExFoodInfo[i].IsOpen = bs.LoadBool();
            recipeExFoodInfo[i].IsNew = bs.LoadBool();
        }
        // The fixed count of 6 matches the length of Nabe.nakami. A larger count would throw
        // IndexOutOfRangeException.
        for (int i = 0; i < 6; ++i)
        {
            nabe.nakami[i] = bs.LoadInt();
        }
        // Exactly five shop dish numbers are read. Each is logged as it is read.
        for (int i = 0; i < 5; ++i)
        {
			OmiseRyouriNo[i] = bs.LoadInt();
			UnityEngine.Debug.Log("omiseRyouriLoad:" + OmiseRyouriNo[i]);
        }

        // This grid needs every egg[i] and mogu[j] element to be constructed beforehand, because
        // the holder arrays start with null entries. Each cell takes three bools in the order
        // Kenkou, Hukenkou, IsNew. IsUpdate is not stored.
        for (int i = 0; i < EggNumMax; ++i)
        {
            for (int j = 0; j < EggMoguNumMax; ++j)
            {
                moguZukanDataList.egg[i].mogu[j].Kenkou    = bs.LoadBool();
                moguZukanDataList.egg[i].mogu[j].Hukenkou  = bs.LoadBool();
                moguZukanDataList.egg[i].mogu[j].IsNew     = bs.LoadBool();
            }
        }
        for (int i = 0; i < ryouriKindMax; ++i)
        {
            // The raw int is cast to the enum without validation, so any stored value is accepted
            // as a state.
            ryouriZukanDataListNormal[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriZukanDataListSeason1[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriZukanDataListSeason2[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriZukanDataListSeason3[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriZukanDataListSeason4[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int i = 0; i < recipeKindMax; ++i)
        {
            ryouriZukanDataListRecipe[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        // The memory list is read with the same fixed count in all three layouts.
        for( int i = 0; i < memoryNumMaxBeforeVer0x00000035; ++i )
        {
            memorySaveDataList[i].State = (MemorySaveData.MemoryState)bs.LoadInt();
        }

        // Config takes three ints. The volumes are not clamped to the class's default maximum of
        // 5.
        configData.Bgm      = (ConfigSaveData.EnumBgm)bs.LoadInt();
        configData.BgmVol   = bs.LoadInt();
        configData.SeVol    = bs.LoadInt();

        // Uses the 0-based accessor, so i runs over slots 0 to 126. Each call is in range and
        // returns true, and the result is ignored.
        for (int i = 0; i < 127; ++i)
        {
            achievementData.SetAchievementSaveDataIsClear(i, bs.LoadBool());
        }

		// Twenty-seven statistic counters follow as plain ints in this exact order.
		tekuKasegi               = bs.LoadInt();
		hirottaShokuzai          = bs.LoadInt();
		ryouriAgetaCount         = bs.LoadInt();
		drinkAgetaCount          = bs.LoadInt();
		recipeRyouriAgetaCount   = bs.LoadInt();
		recipeDrinkAgetaCount    = bs.LoadInt();
		recipeExFoodAgetaCount   = bs.LoadInt();
		kamauCount               = bs.LoadInt();
		stuffItemGetCount        = bs.LoadInt();
		hakenCount               = bs.LoadInt();
		tamagoCount              = bs.LoadInt();
		baikyakuTuujouShokuzaiCount = bs.LoadInt();
		baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		baikyakuDrinkCount       = bs.LoadInt();
		baikyakuExFoodCount      = bs.LoadInt();
		kounyuuCount             = bs.LoadInt();
		urikireCount             = bs.LoadInt();
		recipeRyouriSakuseiCount = bs.LoadInt();
		recipeDrinkSakuseiCount  = bs.LoadInt();
		recipeExFoodSakuseiCount = bs.LoadInt();
		haruRyouriCount          = bs.LoadInt();
		natuRyouriCount          = bs.LoadInt();
		akiRyouriCount           = bs.LoadInt();
		huyuRyouriCount          = bs.LoadInt();
		obachanTapCount          = bs.LoadInt();
		renjituPlayCount         = bs.LoadInt();
		omoideCount              = bs.LoadInt();
        // The loop index is cast straight to the enum, so DrinkCount.DrinkKind must have values 0
        // to 7 in the saved order. The param loop below relies on the same rule for its six kinds.
        for( int i = 0; i < 8; ++i )
        {
            drinkCountData.SetDrinkCount( (DrinkCount.DrinkKind)i, bs.LoadInt() );
        }
        for (int i = 0; i < 6; ++i )
        {
            paramCountData.SetParamCount( (ParamCount.ParamKind)i, bs.LoadInt() );
        }
		hakenSeconds             = bs.LoadInt();
		// The outer loop runs once, so the stream holds a single row of 10 map counts addressed as
		// (0, j).
		for( int i = 0; i < 1; ++i ) {
			for( int j = 0; j < 10; ++j ) {
				MapHakenCountData.SetMapHakenCountSaveData( i, j, bs.LoadInt() );
			}
		}

		// Only the first 10 of each event's 20 quest slots are stored. Each quest element must
		// already exist.
		for (int i = 0; i < EventNumMax; ++i)
        {
            for (int j = 0; j < 10; ++j)
            {
                // In this layout each quest takes two reads, an int state then a bool IsChecked.
                // Both readers below read only the state.
                eventSaveData[i].Quest[j].State = (CQuest.OpenState)bs.LoadInt();
				eventSaveData[i].Quest[j].IsChecked = bs.LoadBool();
            }
        }

		Teku                  = bs.LoadInt();
		MogumonNum            = bs.LoadInt();
		// The cast accepts any int, including values outside None..Max.
		OmiseZokusei          = (EnumParam)bs.LoadInt();
		IsFirstRecipeDone     = bs.LoadBool();
		IsFirstRecipeOshiraseDone = bs.LoadBool();
		NewRecipeFlag         = bs.LoadBool();
		NewRecipeLookFlag     = bs.LoadBool();
		CurrentRecipe         = bs.LoadInt();
		omiseEnterCount       = bs.LoadInt();
		// This timestamp is restored with FromBinary, the same way as the three times at the
		// start.
		LastServerBackUp      = DateTime.FromBinary(bs.LoadLong());
		IsRestored            = bs.LoadBool();
		IsUseDLC              = bs.LoadBool();

        // All three layouts hand off to the same per-mogu reader, passing this object as context.
        // That reader consumes the rest of the mogu section.
        for (int i = 0; i < moguNumMaxSave; ++i)
        {
            mogu[i].LoadData_0x00000037(bs,this, isParamSet);
        }

        // Runs only after every field is in place, using the PrevReijituCheckTime read first in
        // this method.
        this.RenjituCheck(this.PrevReijituCheckTime);
    }
    /// <summary>
    /// Same sequence as 0x33, except that each quest stores only its state. Loading this layout
    /// leaves IsChecked on the quest objects unchanged.
    /// </summary>
    private void load_0x00000032(ByteStorage bs, bool isParamSet)
    {
        PrevReijituCheckTime = DateTime.FromBinary(bs.LoadLong());
        UnityEngine.Debug.Log("***load::PrevReijituCheckTime = " + PrevReijituCheckTime);
        PrevSaveTime = DateTime.FromBinary(bs.LoadLong());
        UnityEngine.Debug.Log("***load::PrevSaveTime = " + PrevSaveTime);
        DateTime now = DateTime.UtcNow;
        // 前回のセーブ日時より現在日時が前だったら巻き戻しと判定
        if( now < PrevSaveTime)
        {
            IsMakimodori = true;
        }
        else
        {
            IsMakimodori = false;
        }

        PrevOmiseTime = DateTime.FromBinary(bs.LoadLong());
        NowSeconds = bs.LoadInt();
        UnityEngine.Debug.Log("***load::PrevOmiseTime = " + PrevOmiseTime);
        IsOpeningDone               = bs.LoadBool();
		IsRecipeAvailable           = bs.LoadBool();
		IsFirstOmiseEnterDone       = bs.LoadBool();
		IsCheckedFirstUruMark       = bs.LoadBool();
		IsCheckedFirstRecipeMark    = bs.LoadBool();
		currentMogu                 = bs.LoadInt();
        for (int i = 0; i < shokuzaiItemKindMax; ++i)
        {
            shokuzaiItem[i] = bs.LoadInt();
        }
        for (int i = 0; i < zokuseiItemKindMax; ++i)
        {
            zokuseiItem[i] = bs.LoadInt();
        }
        for (int i = 0; i < ryouriKindMax; ++i)
        {
            ryouri[i] = bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriS1[i] = bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriS2[i] = bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriS3[i] = bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriS4[i] = bs.LoadInt();
        }
        for (int i = 0; i < recipeKindMax; ++i)
        {
            ryouriRecipe[i] = bs.LoadInt();
        }
        for (int i = 0; i < exFoodKindMax; ++i)
        {
            exFoodRecipe[i] = bs.LoadInt();
        }
        for (int i = 0; i < drinkKindMax; ++i)
        {
            drink[i] = bs.LoadInt();
        }
        for (int i = 0; i < drinkKindMax; ++i)
        {
            drinkRecipe[i] = bs.LoadInt();
        }
        for (int i = 0; i < recipeKindMax; ++i)
        {
            recipeRyouriInfo[i].IsOpen = bs.LoadBool();
            recipeRyouriInfo[i].IsNew = bs.LoadBool();
        }
        for (int i = 0; i < recipeKindMax; ++i)
        {
            recipeDrinkInfo[i].IsOpen = bs.LoadBool();
            recipeDrinkInfo[i].IsNew = bs.LoadBool();
        }
        for (int i = 0; i < recipeKindMax; ++i)
        {
            recipeExFoodInfo[i].IsOpen = bs.LoadBool();
            recipeExFoodInfo[i].IsNew = bs.LoadBool();
        }
        for (int i = 0; i < 6; ++i)
        {
            nabe.nakami[i] = bs.LoadInt();
        }
        for (int i = 0; i < 5; ++i)
        {
			OmiseRyouriNo[i] = bs.LoadInt();
			UnityEngine.Debug.Log("omiseRyouriLoad:" + OmiseRyouriNo[i]);
        }

        for (int i = 0; i < EggNumMax; ++i)
        {
            for (int j = 0; j < EggMoguNumMax; ++j)
            {
                moguZukanDataList.egg[i].mogu[j].Kenkou    = bs.LoadBool();
                moguZukanDataList.egg[i].mogu[j].Hukenkou  = bs.LoadBool();
                moguZukanDataList.egg[i].mogu[j].IsNew     = bs.LoadBool();
            }
        }
        for (int i = 0; i < ryouriKindMax; ++i)
        {
            ryouriZukanDataListNormal[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriZukanDataListSeason1[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriZukanDataListSeason2[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriZukanDataListSeason3[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriZukanDataListSeason4[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int i = 0; i < recipeKindMax; ++i)
        {
            ryouriZukanDataListRecipe[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for( int i = 0; i < memoryNumMaxBeforeVer0x00000035; ++i )
        {
            memorySaveDataList[i].State = (MemorySaveData.MemoryState)bs.LoadInt();
        }

        configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
        configData.BgmVol = bs.LoadInt();
        configData.SeVol = bs.LoadInt();

        for (int i = 0; i < 127; ++i)
        {
            achievementData.SetAchievementSaveDataIsClear(i, bs.LoadBool());
        }

		tekuKasegi               = bs.LoadInt();
		hirottaShokuzai          = bs.LoadInt();
		ryouriAgetaCount         = bs.LoadInt();
		drinkAgetaCount          = bs.LoadInt();
		recipeRyouriAgetaCount   = bs.LoadInt();
		recipeDrinkAgetaCount    = bs.LoadInt();
		recipeExFoodAgetaCount   = bs.LoadInt();
		kamauCount               = bs.LoadInt();
		stuffItemGetCount        = bs.LoadInt();
		hakenCount               = bs.LoadInt();
		tamagoCount              = bs.LoadInt();
		baikyakuTuujouShokuzaiCount = bs.LoadInt();
		baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		baikyakuDrinkCount       = bs.LoadInt();
		baikyakuExFoodCount      = bs.LoadInt();
		kounyuuCount             = bs.LoadInt();
		urikireCount             = bs.LoadInt();
		recipeRyouriSakuseiCount = bs.LoadInt();
		recipeDrinkSakuseiCount  = bs.LoadInt();
		recipeExFoodSakuseiCount = bs.LoadInt();
		haruRyouriCount          = bs.LoadInt();
		natuRyouriCount          = bs.LoadInt();
		akiRyouriCount           = bs.LoadInt();
		huyuRyouriCount          = bs.LoadInt();
		obachanTapCount          = bs.LoadInt();
		renjituPlayCount         = bs.LoadInt();
		omoideCount              = bs.LoadInt();
        for( int i = 0; i < 8; ++i )
        {
            drinkCountData.SetDrinkCount( (DrinkCount.DrinkKind)i, bs.LoadInt() );
        }
        for (int i = 0; i < 6; ++i )
        {
            paramCountData.SetParamCount( (ParamCount.ParamKind)i, bs.LoadInt() );
        }
		hakenSeconds             = bs.LoadInt();
		for( int i = 0; i < 1; ++i ) {
			for( int j = 0; j < 10; ++j ) {
				MapHakenCountData.SetMapHakenCountSaveData( i, j, bs.LoadInt() );
			}
		}

		for (int i = 0; i < EventNumMax; ++i)
        {
            for (int j = 0; j < 10; ++j)
            {
                // One read per quest here. Reading IsChecked as 0x33 does would shift every later
                // field by one bool per quest.
                eventSaveData[i].Quest[j].State = (CQuest.OpenState)bs.LoadInt();
            }
        }

		Teku                  = bs.LoadInt();
		MogumonNum            = bs.LoadInt();
		OmiseZokusei          = (EnumParam)bs.LoadInt();
		IsFirstRecipeDone     = bs.LoadBool();
		IsFirstRecipeOshiraseDone = bs.LoadBool();
		NewRecipeFlag         = bs.LoadBool();
		NewRecipeLookFlag     = bs.LoadBool();
		CurrentRecipe         = bs.LoadInt();
		omiseEnterCount       = bs.LoadInt();
		LastServerBackUp      = DateTime.FromBinary(bs.LoadLong());
		IsRestored            = bs.LoadBool();
		// IsUseDLC is still present in this layout, just before the mogu data.
		IsUseDLC              = bs.LoadBool();

        for (int i = 0; i < moguNumMaxSave; ++i)
        {
            mogu[i].LoadData_0x00000037(bs,this, isParamSet);
        }

        this.RenjituCheck(this.PrevReijituCheckTime);
    }
    /// <summary>
    /// Same sequence as 0x32, but the stream goes straight from IsRestored to the mogu data.
    /// IsUseDLC is never assigned, so it keeps its prior value.
    /// </summary>
    private void load_0x00000031(ByteStorage bs, bool isParamSet)
    {
        PrevReijituCheckTime = DateTime.FromBinary(bs.LoadLong());
        UnityEngine.Debug.Log("***load::PrevReijituCheckTime = " + PrevReijituCheckTime);
        PrevSaveTime = DateTime.FromBinary(bs.LoadLong());
        UnityEngine.Debug.Log("***load::PrevSaveTime = " + PrevSaveTime);
        DateTime now = DateTime.UtcNow;
        // 前回のセーブ日時より現在日時が前だったら巻き戻しと判定
        if( now < PrevSaveTime)
        {
            IsMakimodori = true;
        }
        else
        {
            IsMakimodori = false;
        }

        PrevOmiseTime = DateTime.FromBinary(bs.LoadLong());
        NowSeconds = bs.LoadInt();
        UnityEngine.Debug.Log("***load::PrevOmiseTime = " + PrevOmiseTime);
        IsOpeningDone               = bs.LoadBool();
        IsRecipeAvailable           = bs.LoadBool();
        IsFirstOmiseEnterDone       = bs.LoadBool();
        IsCheckedFirstUruMark       = bs.LoadBool();
        IsCheckedFirstRecipeMark    = bs.LoadBool();
        currentMogu                 = bs.LoadInt();
        for (int i = 0; i < shokuzaiItemKindMax; ++i)
        {
            shokuzaiItem[i] = bs.LoadInt();
        }
        for (int i = 0; i < zokuseiItemKindMax; ++i)
        {
            zokuseiItem[i] = bs.LoadInt();
        }
        for (int i = 0; i < ryouriKindMax; ++i)
        {
            ryouri[i] = bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriS1[i] = bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriS2[i] = bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriS3[i] = bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriS4[i] = bs.LoadInt();
        }
        for (int i = 0; i < recipeKindMax; ++i)
        {
            ryouriRecipe[i] = bs.LoadInt();
        }
        for (int i = 0; i < exFoodKindMax; ++i)
        {
            exFoodRecipe[i] = bs.LoadInt();
        }
        for (int i = 0; i < drinkKindMax; ++i)
        {
            drink[i] = bs.LoadInt();
        }
        for (int i = 0; i < drinkKindMax; ++i)
        {
            drinkRecipe[i] = bs.LoadInt();
        }
        for (int i = 0; i < recipeKindMax; ++i)
        {
            recipeRyouriInfo[i].IsOpen = bs.LoadBool();
            recipeRyouriInfo[i].IsNew = bs.LoadBool();
        }
        for (int i = 0; i < recipeKindMax; ++i)
        {
            recipeDrinkInfo[i].IsOpen = bs.LoadBool();
            recipeDrinkInfo[i].IsNew = bs.LoadBool();
        }
        for (int i = 0; i < recipeKindMax; ++i)
        {
            recipeExFoodInfo[i].IsOpen = bs.LoadBool();
            recipeExFoodInfo[i].IsNew = bs.LoadBool();
        }
        for (int i = 0; i < 6; ++i)
        {
            nabe.nakami[i] = bs.LoadInt();
        }
        for (int i = 0; i < 5; ++i)
        {
			OmiseRyouriNo[i] = bs.LoadInt();
			UnityEngine.Debug.Log("omiseRyouriLoad:" + OmiseRyouriNo[i]);
        }

        for (int i = 0; i < EggNumMax; ++i)
        {
            for (int j = 0; j < EggMoguNumMax; ++j)
            {
                moguZukanDataList.egg[i].mogu[j].Kenkou    = bs.LoadBool();
                moguZukanDataList.egg[i].mogu[j].Hukenkou  = bs.LoadBool();
                moguZukanDataList.egg[i].mogu[j].IsNew     = bs.LoadBool();
            }
        }
        for (int i = 0; i < ryouriKindMax; ++i)
        {
            ryouriZukanDataListNormal[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriZukanDataListSeason1[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriZukanDataListSeason2[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriZukanDataListSeason3[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int i = 0; i < seasonRyouriKindMax; ++i)
        {
            ryouriZukanDataListSeason4[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int i = 0; i < recipeKindMax; ++i)
        {
            ryouriZukanDataListRecipe[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for( int i = 0; i < memoryNumMaxBeforeVer0x00000035; ++i )
        {
            memorySaveDataList[i].State = (MemorySaveData.MemoryState)bs.LoadInt();
        }

        configData.Bgm              = (ConfigSaveData.EnumBgm)bs.LoadInt();
        configData.BgmVol           = bs.LoadInt();
        configData.SeVol            = bs.LoadInt();

        for( int i = 0; i < 127; ++i )
        {
            achievementData.SetAchievementSaveDataIsClear( i, bs.LoadBool() );
        }

		tekuKasegi               = bs.LoadInt();
		hirottaShokuzai          = bs.LoadInt();
		ryouriAgetaCount         = bs.LoadInt();
		drinkAgetaCount          = bs.LoadInt();
		recipeRyouriAgetaCount   = bs.LoadInt();
		recipeDrinkAgetaCount    = bs.LoadInt();
		recipeExFoodAgetaCount   = bs.LoadInt();
		kamauCount               = bs.LoadInt();
		stuffItemGetCount        = bs.LoadInt();
		hakenCount               = bs.LoadInt();
		tamagoCount              = bs.LoadInt();
		baikyakuTuujouShokuzaiCount = bs.LoadInt();
		baikyakuZokuseiShokuzaiCount = bs.LoadInt();
		baikyakuDrinkCount       = bs.LoadInt();
		baikyakuExFoodCount      = bs.LoadInt();
		kounyuuCount             = bs.LoadInt();
		urikireCount             = bs.LoadInt();
		recipeRyouriSakuseiCount = bs.LoadInt();
		recipeDrinkSakuseiCount  = bs.LoadInt();
		recipeExFoodSakuseiCount = bs.LoadInt();
		haruRyouriCount          = bs.LoadInt();
		natuRyouriCount          = bs.LoadInt();
		akiRyouriCount           = bs.LoadInt();
		huyuRyouriCount          = bs.LoadInt();
		obachanTapCount          = bs.LoadInt();
		renjituPlayCount         = bs.LoadInt();
		omoideCount              = bs.LoadInt();
        for( int i = 0; i < 8; ++i )
        {
            drinkCountData.SetDrinkCount( (DrinkCount.DrinkKind)i, bs.LoadInt() );
        }
        for( int i = 0; i < 6; ++i )
        {
            paramCountData.SetParamCount( (ParamCount.ParamKind)i, bs.LoadInt() );
        }
		hakenSeconds             = bs.LoadInt();
        for( int i = 0; i < 1; ++i ) {
            for( int j = 0; j < 10; ++j ) {
                MapHakenCountData.SetMapHakenCountSaveData( i, j, bs.LoadInt() );
            }
        }

		for (int i = 0; i < EventNumMax; ++i)
        {
            for (int j = 0; j < 10; ++j)
            {
                eventSaveData[i].Quest[j].State = (CQuest.OpenState)bs.LoadInt();
            }
        }

        Teku                  = bs.LoadInt();
        MogumonNum            = bs.LoadInt();
        OmiseZokusei          = (EnumParam)bs.LoadInt();
        IsFirstRecipeDone     = bs.LoadBool();
        IsFirstRecipeOshiraseDone = bs.LoadBool();
        NewRecipeFlag         = bs.LoadBool();
        NewRecipeLookFlag     = bs.LoadBool();
        CurrentRecipe         = bs.LoadInt();
        omiseEnterCount       = bs.LoadInt();
        LastServerBackUp      = DateTime.FromBinary(bs.LoadLong());
        // Last scalar in this layout. The next bytes belong to the first mogu.
        IsRestored            = bs.LoadBool();

        for (int i = 0; i < moguNumMaxSave; ++i)
        {
            mogu[i].LoadData_0x00000037(bs,this, isParamSet);
        }

        this.RenjituCheck(this.PrevReijituCheckTime);
    }
}

/// <summary>
/// Holds one story event reference. isEmpty starts true and strings start empty rather than null.
/// </summary>
public class CStory
{
    public bool isEmpty = true;
    public bool isExt;
    public string eventId = string.Empty;
    public string eventPath = string.Empty;
    public string eventCgsPath = string.Empty;

    public CStory()
    {
    }
    /// <summary>
    /// Resets every field to the same value as its initializer, so a cleared instance matches a
    /// newly constructed one.
    /// </summary>
    public void Clear()
    {
        isEmpty = true;
        eventId = string.Empty;
        eventPath = string.Empty;
        eventCgsPath = string.Empty;
        isExt = false;
    }
}
public class Nabe{

    /// <summary>
    /// Six pot slots, matching the fixed count of 6 in each load loop.
    /// </summary>
    public int[] nakami = new int[6];

}
public class RyouriZukanData
{
    /// <summary>
    /// A new entry starts as Unkwown (1), not None (0). The loaders overwrite it with the stored
    /// int.
    /// </summary>
    public RyouriZukanState State = RyouriZukanState.Unkwown;

    public enum RyouriZukanState
    {
        None = 0,
        Unkwown,
        New,
        Open,
    }
}
/// <summary>
/// Tracks which variants of one mogu have been seen. IsNew starts true, and IsUpdate is not saved.
/// </summary>
public class MoguZukanData
{
    public bool Kenkou = false;
    public bool Hukenkou = false;
    public bool IsUpdate = false;

    public bool IsNew = true;
    /// <summary>
    /// A mogu counts as open once either variant flag is set. For example, Kenkou false with
    /// Hukenkou true returns true.
    /// </summary>
    public bool IsMoguOpen()
    {
        if (Kenkou || Hukenkou)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Numbers pack an egg and a mogu offset as egg*100+mogu. For example, GetNo(2, 15) gives 215,
    /// GetEggNo(215) gives 2 and GetMoguNo(215) gives 15. This round trip holds only for mogu
    /// offsets 0 to 99.
    /// </summary>
    static public int GetEggNo(int no) { return no / 100; }
    static public int GetMoguNo(int no) { return no % 100; }
    static public int GetNo(int eggOffset, int moguOffset) { return eggOffset * 100 + moguOffset; }
    /// <summary>
    /// Parses both parts from the id string, then packs them with the int overload.
    /// </summary>
    static public int GetNo(string moguId)
    {
        int eggOffset = GetEggNo(moguId);
        int moguOffset = GetMoguNo(moguId);
        return GetNo(eggOffset, moguOffset);
    }
    /// <summary>
    /// Takes the two characters at index 2 and 3 as a number and subtracts one to make it 0-based.
    /// For example, "03" there gives egg 2. int.Parse throws if they are not digits, and Substring
    /// throws if the id is shorter than 4 characters.
    /// </summary>
    static public int GetEggNo(string moguId)
    {
        int _no = int.Parse(moguId.Substring(2, 2));
        return _no - 1;
    }
    /// <summary>
    /// Takes the three characters at index 5 to 7 and subtracts one. For example, "012" gives mogu
    /// 11. The id must therefore be at least 8 characters long.
    /// </summary>
    static public int GetMoguNo(string moguId)
    {
        Debug.Log("moguId = " + moguId);
        int _no = int.Parse(moguId.Substring(5, 3));
        return _no - 1;
    }
}
public class EggZukanData
{
    /// <summary>
    /// Each element is null until assigned, and the load loop writes into these elements, so they
    /// must be filled before loading. The array length comes from UserData.EggMoguNumMax.
    /// </summary>
    public MoguZukanData[] mogu = new MoguZukanData[UserData.EggMoguNumMax];
}
public class MoguZukanDataList
{
    /// <summary>
    /// Sized by UserData.EggNumMax. Like the array above, its elements start null.
    /// </summary>
    public EggZukanData[] egg = new EggZukanData[UserData.EggNumMax];
}

/// <summary>
/// Has 20 quest slots, but the loaders read and write only the first 10 of each event.
/// </summary>
public class CEvent
{
    public bool IsClear = false;
    public CQuest[] Quest = new CQuest[20];
}
/// <summary>
/// State moves Close, then Doing, then End. The two setters change it while holding the shared lock
/// object.
/// </summary>
public class CQuest
{
    public bool IsChecked = false;
    public OpenState State = OpenState.Close;

    /// <summary>
    /// Only End counts as cleared. Doing is opened but not cleared.
    /// </summary>
    public bool IsClear()
    {
        return State == OpenState.End;
    }
    /// <summary>
    /// True for Doing or End. False for Close and None.
    /// </summary>
    public bool IsOpened()
    {
        if (State == OpenState.Doing || State == OpenState.End)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Sets Doing unconditionally, even when the quest is already End. Locking serialises this
    /// write against other code that locks GameDataInstance.instanceForLock.
    /// </summary>
    public void SetOpen()
    {
        lock (GameDataInstance.instanceForLock)
        {
            State = OpenState.Doing;
        }
    }
    /// <summary>
    /// Sets End under the same lock as SetOpen.
    /// </summary>
    public void SetClear()
    {
        lock (GameDataInstance.instanceForLock)
        {
            State = OpenState.End;
        }
    }

    /// <summary>
    /// Stored as raw ints: None 0, Close 1, Doing 2, End 3. A new quest starts at Close, not None.
    /// </summary>
    public enum OpenState
    {
        None = 0,
        Close,
        Doing,
        End,
    }
}
/// <summary>
/// Only IsOpen and IsNew are in the save stream. IsCooked keeps its in-memory value across a load.
/// </summary>
public class CRecipeInfo
{
    public bool IsOpen = false;
    public bool IsCooked = false;
    public bool IsNew = true;
}
/// <summary>
/// Same layout and defaults as RyouriZukanData: a new entry starts at Unkwown (1), and states are
/// stored as ints.
/// </summary>
public class MemorySaveData
{
    public MemoryState State = MemoryState.Unkwown;

    public enum MemoryState
    {
        None = 0,
        Unkwown,
        New,
        Open,
    }
}
public class ConfigSaveData
{
    /// <summary>
    /// No member has value 0, and None is -1. A stored 0 still casts to an unnamed EnumBgm value.
    /// </summary>
    public enum EnumBgm
    {
        None    = -1,
        Bgm1    = 1,
        Bgm2    = 2,
        Bgm3    = 3,
        Bgm4    = 4,
        Bgm5    = 5,
    }
    /// <summary>
    /// Starts at None. Both volumes start at maxVol, which is 5.
    /// </summary>
    public EnumBgm Bgm = EnumBgm.None;
    private const int maxVol = 5;
    public int BgmVol = maxVol;
    public int SeVol  = maxVol;
}
/// <summary>
/// Keeps 127 clear flags and exposes two addressing schemes for the same slots.
/// </summary>
public class AchievementSaveData
{
    public AchievementSaveData()
    {
    }
    /// <summary>
    /// Takes a 1-based id, so ids 1 to 127 map to slots 0 to 126. Out-of-range ids return false and
    /// change nothing.
    /// </summary>
    public bool SetAchievementIsClear( int id, bool isClear )
    {
        int index = id - 1;
        if( index < 0 || index >= 127 )
        {
            return false;
        }
        clearFlag[index] = isClear;
        return true;
    }
    /// <summary>
    /// Out-of-range ids also return false, so a false result cannot tell an invalid id from an
    /// unset flag.
    /// </summary>
    public bool GetAchievementIsClear( int id )
    {
        int index = id - 1;
        if( index < 0 || index >= 127 )
        {
            return false;
        }
        return clearFlag[index];
    }
    /// <summary>
    /// Takes a 0-based index, used by the load loops. SetAchievementIsClear(1, x) and this method
    /// with 0 touch the same slot, while 127 is valid there and rejected here.
    /// </summary>
    public bool SetAchievementSaveDataIsClear( int id, bool isClear )
    {
        int index = id;
        if( index < 0 || index >= 127 )
        {
            return false;
        }
        clearFlag[index] = isClear;
        return true;
    }
    /// <summary>
    /// This getter uses the same 0-based indexing and also returns false for an out-of-range index.
    /// </summary>
    public bool GetAchievementSaveDataIsClear( int id )
    {
        int index = id;
        if( index < 0 || index >= 127 )
        {
            return false;
        }
        return clearFlag[index];
    }

    /// <summary>
    /// The length of 127 matches the bounds checks in every accessor and the load loop counts.
    /// </summary>
    bool[] clearFlag = new bool[127];
}
