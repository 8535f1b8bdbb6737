/*
 * Rebuilds a UserData from a ByteStorage stream in one of three save layouts. Each layout has its
 * own private method, named by its hex suffix. Each method reads values strictly in stream order:
 * timestamps and flags, item and recipe arrays, encyclopedia and memory states, config,
 * achievements, statistics counters, quest states, and miscellaneous fields. Last, it hands the
 * same stream to every mogu entry. The layouts differ only near the end: 0x42 reads
 * InterstitialWaitCount after omiseEnterCount, which 0x41 and 0x40 do not, and 0x40 also lacks
 * IsStuffItemInfo_2_Done. Every method finishes with RenjituCheck on the restored
 * PrevReijituCheckTime, so that call sees fully loaded state.
 */
using System;
using UnityEngine;

public partial class UserData : AppSerializable {

    /// <summary>
    /// Reads the 0x42 layout. The stream position is the shared state here: every LoadLong, LoadInt
    /// and LoadBool consumes the next value. Inserting, removing or reordering any single read
    /// shifts every later field, and the rest of the object then loads the wrong values. isParamSet
    /// is not used directly in this method; it is only forwarded to each mogu's LoadData.
    /// </summary>
    private void load_0x00000042(ByteStorage bs, bool isParamSet)
    {
        // DateTime.FromBinary reverses DateTime.ToBinary, so the stored 64-bit value carries both
        // the tick count and the DateTimeKind of the saved time.
        PrevReijituCheckTime = DateTime.FromBinary(bs.LoadLong());
        Debug.Log("***load::PrevReijituCheckTime = " + PrevReijituCheckTime);
        PrevSaveTime = DateTime.FromBinary(bs.LoadLong());
        Debug.Log("***load::PrevSaveTime = " + PrevSaveTime);
        // UtcNow is sampled once and compared against the freshly loaded PrevSaveTime.
        DateTime dateTime = DateTime.UtcNow;
        // IsMakimodori becomes true only when the stored save time lies strictly after now. For
        // example, a save stamped 12:00 read at 11:00 gives true, while a save stamped exactly now
        // gives false because the test is a strict greater-than.
        IsMakimodori = PrevSaveTime > dateTime ? true : false;
        PrevOmiseTime = DateTime.FromBinary(bs.LoadLong());
        // NowSeconds is read between PrevOmiseTime and its log line. The log can move freely, but
        // the read must stay right after the third long.
        NowSeconds = bs.LoadInt();
        Debug.Log("***load::PrevOmiseTime = " + PrevOmiseTime);
        IsMoguPlus01 = bs.LoadBool();
        IsOpeningDone = bs.LoadBool();
        IsRecipeAvailable = bs.LoadBool();
        IsFirstOmiseEnterDone = bs.LoadBool();
        IsCheckedFirstUruMark = bs.LoadBool();
        IsCheckedFirstRecipeMark = bs.LoadBool();
        // currentMogu is taken as a raw int and is not checked here against the size of the mogu
        // array.
        currentMogu = bs.LoadInt();
        // Each array loop consumes exactly its bound in ints; for example, shokuzaiItemKindMax
        // ints go into shokuzaiItem. Changing any KindMax constant therefore changes how many
        // values are read, and so which layout the stream must have.
        for (int i = 0; i < shokuzaiItemKindMax; i++)
        {
            shokuzaiItem[i] = bs.LoadInt();
        }
        for (int j = 0; j < zokuseiItemKindMax; j++)
        {
            zokuseiItem[j] = bs.LoadInt();
        }
        for (int k = 0; k < ryouriKindMax; k++)
        {
            ryouri[k] = bs.LoadInt();
        }
        // The four seasonal arrays S1 to S4 are read back to back, each seasonRyouriKindMax long.
        // If that constant were 10, these four loops would consume 40 ints in a row.
        for (int l = 0; l < seasonRyouriKindMax; l++)
        {
            ryouriS1[l] = bs.LoadInt();
        }
        for (int m = 0; m < seasonRyouriKindMax; m++)
        {
            ryouriS2[m] = bs.LoadInt();
        }
        for (int n = 0; n < seasonRyouriKindMax; n++)
        {
            ryouriS3[n] = bs.LoadInt();
        }
        for (int s4 = 0; s4 < seasonRyouriKindMax; s4++)
        {
            ryouriS4[s4] = bs.LoadInt();
        }
        // ryouriRecipe, exFoodRecipe, drink and drinkRecipe follow, each bounded by its own
        // KindMax constant. The drink and drinkRecipe loops both use drinkKindMax.
        for (int recipeNo = 0; recipeNo < recipeKindMax; recipeNo++)
        {
            ryouriRecipe[recipeNo] = bs.LoadInt();
        }
        for (int exFoodNo = 0; exFoodNo < exFoodKindMax; exFoodNo++)
        {
            exFoodRecipe[exFoodNo] = bs.LoadInt();
        }
        for (int drinkNo = 0; drinkNo < drinkKindMax; drinkNo++)
        {
            drink[drinkNo] = bs.LoadInt();
        }
        for (int drinkRecipeNo = 0; drinkRecipeNo < drinkKindMax; drinkRecipeNo++)
        {
            drinkRecipe[drinkRecipeNo] = bs.LoadInt();
        }
        // Open and new flags are stored interleaved, IsOpen then IsNew for each index, rather than
        // as two separate runs of flags.
        for (int ryouriInfoNo = 0; ryouriInfoNo < recipeKindMax; ryouriInfoNo++)
        {
            recipeRyouriInfo[ryouriInfoNo].IsOpen = bs.LoadBool();
            recipeRyouriInfo[ryouriInfoNo].IsNew = bs.LoadBool();
        }
        // The drink info loop is bounded by recipeKindMax, not drinkKindMax, so it consumes 2 ×
        // recipeKindMax bools. Any writer of this layout must emit that same count.
        for (int drinkInfoNo = 0; drinkInfoNo < recipeKindMax; drinkInfoNo++)
        {
            recipeDrinkInfo[drinkInfoNo].IsOpen = bs.LoadBool();
            recipeDrinkInfo[drinkInfoNo].IsNew = bs.LoadBool();
        }
        // Extra-food info uses the recipeKindMax bound as well, again as IsOpen/IsNew pairs.
        for (int exFoodInfoNo = 0; exFoodInfoNo < recipeKindMax; exFoodInfoNo++)
        {
            recipeExFoodInfo[exFoodInfoNo].IsOpen = bs.LoadBool();
            recipeExFoodInfo[exFoodInfoNo].IsNew = bs.LoadBool();
        }
        // The pot contents have a fixed count of six ints, independent of any KindMax constant.
        for (int nakamiNo = 0; nakamiNo < 6; nakamiNo++)
        {
            nabe.nakami[nakamiNo] = bs.LoadInt();
        }
        // Five shop slots are read, and each value is logged to the Unity console as it loads.
        for (int omiseNo = 0; omiseNo < 5; omiseNo++)
        {
            OmiseRyouriNo[omiseNo] = bs.LoadInt();
            Debug.Log("omiseRyouriLoad:" + OmiseRyouriNo[omiseNo]);
        }
        // Egg is the outer loop and mogu the inner loop, with four bools per entry. The block
        // therefore holds EggNumMax × EggMoguNumMax × 4 bools; for example, 3 eggs × 5 mogu gives
        // 60 bools in Kenkou, Hukenkou, IsNew, IsUpdate order.
        for (int eggNo = 0; eggNo < EggNumMax; eggNo++)
        {
            for (int moguNo = 0; moguNo < EggMoguNumMax; moguNo++)
            {
                moguZukanDataList.egg[eggNo].mogu[moguNo].Kenkou = bs.LoadBool();
                moguZukanDataList.egg[eggNo].mogu[moguNo].Hukenkou = bs.LoadBool();
                moguZukanDataList.egg[eggNo].mogu[moguNo].IsNew = bs.LoadBool();
                moguZukanDataList.egg[eggNo].mogu[moguNo].IsUpdate = bs.LoadBool();
            }
        }
        // moguUpdateVersion sits between the mogu encyclopedia flags and the dish encyclopedia
        // states, so it cannot be moved without moving the data around it.
        moguUpdateVersion = bs.LoadInt();
        // Encyclopedia states are stored as ints and cast to RyouriZukanState. A C# enum cast does
        // not check range, so an undefined number is stored as is.
        for (int normalNo = 0; normalNo < ryouriKindMax; normalNo++)
        {
            ryouriZukanDataListNormal[normalNo].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        // The four seasonal encyclopedia lists follow the normal list in season 1 to 4 order,
        // matching the order of the seasonal item arrays read earlier.
        for (int season1No = 0; season1No < seasonRyouriKindMax; season1No++)
        {
            ryouriZukanDataListSeason1[season1No].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int season2No = 0; season2No < seasonRyouriKindMax; season2No++)
        {
            ryouriZukanDataListSeason2[season2No].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int season3No = 0; season3No < seasonRyouriKindMax; season3No++)
        {
            ryouriZukanDataListSeason3[season3No].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int season4No = 0; season4No < seasonRyouriKindMax; season4No++)
        {
            ryouriZukanDataListSeason4[season4No].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        // The recipe encyclopedia list uses recipeKindMax, the same bound as the recipe arrays
        // above.
        for (int recipeZukanNo = 0; recipeZukanNo < recipeKindMax; recipeZukanNo++)
        {
            ryouriZukanDataListRecipe[recipeZukanNo].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        // memoryNumMax memory states are read as ints and cast to MemoryState without a range
        // check.
        for (int memoryNo = 0; memoryNo < memoryNumMax; memoryNo++)
        {
            memorySaveDataList[memoryNo].State = (MemorySaveData.MemoryState)bs.LoadInt();
        }
        // The config block is three ints: the BGM choice as an enum cast, then BGM volume, then SE
        // volume. No clamping is done here.
        configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
        configData.BgmVol = bs.LoadInt();
        configData.SeVol = bs.LoadInt();
        // Exactly 127 achievement flags are read, indices 0 to 126. Each goes through
        // SetAchievementSaveDataIsClear rather than a direct field write.
        for (int achievementNo = 0; achievementNo < 127; achievementNo++)
        {
            achievementData.SetAchievementSaveDataIsClear(achievementNo, bs.LoadBool());
        }
        // A run of 27 int counters follows, from tekuKasegi down to omoideCount, each read once in
        // this fixed order.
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
        // Eight drink counts are read, and the loop index is cast to DrinkKind. Stream slot 0
        // therefore goes to enum value 0, slot 1 to value 1, and so on.
        for (int drinkKind = 0; drinkKind < 8; drinkKind++)
        {
            drinkCountData.SetDrinkCount((DrinkCount.DrinkKind)drinkKind, bs.LoadInt());
        }
        // Six parameter counts use the same index-to-enum mapping through ParamKind.
        for (int paramKind = 0; paramKind < 6; paramKind++)
        {
            paramCountData.SetParamCount((ParamCount.ParamKind)paramKind, bs.LoadInt());
        }
        hakenSeconds = bs.LoadInt();
        // The outer loop runs only for mapNo 0 and the inner loop runs ten times, so this block
        // consumes ten ints.
        for (int mapNo = 0; mapNo < 1; mapNo++)
        {
            for (int hakenNo = 0; hakenNo < 10; hakenNo++)
            {
                MapHakenCountData.SetMapHakenCountSaveData(mapNo, hakenNo, bs.LoadInt());
            }
        }
        // Quests are stored event-major, with an int state followed by a bool checked flag for
        // each quest. That comes to EventNumMax × QuestNumMax pairs.
        for (int eventNo = 0; eventNo < EventNumMax; eventNo++)
        {
            for (int questNo = 0; questNo < QuestNumMax; questNo++)
            {
                eventSaveData[eventNo].Quest[questNo].State = (CQuest.OpenState)bs.LoadInt();
                eventSaveData[eventNo].Quest[questNo].IsChecked = bs.LoadBool();
            }
        }
        // The miscellaneous fields from Teku to CurrentRecipe follow in fixed order. OmiseZokusei
        // is an unchecked int-to-EnumParam cast.
        Teku = bs.LoadInt();
        MogumonNum = bs.LoadInt();
        OmiseZokusei = (EnumParam)bs.LoadInt();
        IsFirstRecipeDone = bs.LoadBool();
        IsFirstRecipeOshiraseDone = bs.LoadBool();
        NewRecipeFlag = bs.LoadBool();
        NewRecipeLookFlag = bs.LoadBool();
        CurrentRecipe = bs.LoadInt();
        omiseEnterCount = bs.LoadInt();
        // InterstitialWaitCount appears only in this layout, between omiseEnterCount and
        // LastServerBackUp.
        InterstitialWaitCount = bs.LoadInt();
        // LastServerBackUp is another ToBinary-encoded long, read the same way as the timestamps
        // at the start.
        LastServerBackUp = DateTime.FromBinary(bs.LoadLong());
        IsRestored = bs.LoadBool();
        IsUseDLC = bs.LoadBool();
        ServerId = bs.LoadInt();
        // Both stuff-item info flags are present in this layout. The second one is absent from
        // 0x40.
        IsStuffItemInfo_1_Done = bs.LoadBool();
        IsStuffItemInfo_2_Done = bs.LoadBool();
        // Each mogu's LoadData reads its own block from the same stream, in index order, for
        // moguNumMaxSave entries. Because the length of each block is decided inside LoadData,
        // these blocks must stay last.
        for (int moguIndex = 0; moguIndex < moguNumMaxSave; moguIndex++)
        {
            mogu[moguIndex].LoadData(bs, this, isParamSet);
        }
        // RenjituCheck runs only after every field, including all mogu entries, has been loaded,
        // and it receives the check time restored at the start.
        RenjituCheck(PrevReijituCheckTime);
    }

    /// <summary>
    /// Reads the 0x41 layout. It has the same sequence as 0x42 except that InterstitialWaitCount is
    /// never read, so that field keeps whatever value it held before this call.
    /// </summary>
    private void load_0x00000041(ByteStorage bs, bool isParamSet)
    {
        // The first three longs are the check, save and shop timestamps, in that order, each
        // decoded with FromBinary.
        PrevReijituCheckTime = DateTime.FromBinary(bs.LoadLong());
        Debug.Log("***load::PrevReijituCheckTime = " + PrevReijituCheckTime);
        PrevSaveTime = DateTime.FromBinary(bs.LoadLong());
        Debug.Log("***load::PrevSaveTime = " + PrevSaveTime);
        DateTime dateTime = DateTime.UtcNow;
        // The clock-backwards test matches 0x42: true only when the saved time is later than the
        // UtcNow sampled on the previous line.
        IsMakimodori = PrevSaveTime > dateTime ? true : false;
        PrevOmiseTime = DateTime.FromBinary(bs.LoadLong());
        NowSeconds = bs.LoadInt();
        Debug.Log("***load::PrevOmiseTime = " + PrevOmiseTime);
        IsMoguPlus01 = bs.LoadBool();
        IsOpeningDone = bs.LoadBool();
        IsRecipeAvailable = bs.LoadBool();
        IsFirstOmiseEnterDone = bs.LoadBool();
        IsCheckedFirstUruMark = bs.LoadBool();
        IsCheckedFirstRecipeMark = bs.LoadBool();
        currentMogu = bs.LoadInt();
        // The item, dish, recipe and drink arrays use the same bounds and order as in 0x42. A
        // change to any of them must be applied to all three layouts.
        for (int i = 0; i < shokuzaiItemKindMax; i++)
        {
            shokuzaiItem[i] = bs.LoadInt();
        }
        for (int j = 0; j < zokuseiItemKindMax; j++)
        {
            zokuseiItem[j] = bs.LoadInt();
        }
        for (int k = 0; k < ryouriKindMax; k++)
        {
            ryouri[k] = bs.LoadInt();
        }
        for (int l = 0; l < seasonRyouriKindMax; l++)
        {
            ryouriS1[l] = bs.LoadInt();
        }
        for (int m = 0; m < seasonRyouriKindMax; m++)
        {
            ryouriS2[m] = bs.LoadInt();
        }
        for (int n = 0; n < seasonRyouriKindMax; n++)
        {
            ryouriS3[n] = bs.LoadInt();
        }
        for (int s4 = 0; s4 < seasonRyouriKindMax; s4++)
        {
            ryouriS4[s4] = bs.LoadInt();
        }
        for (int recipeNo = 0; recipeNo < recipeKindMax; recipeNo++)
        {
            ryouriRecipe[recipeNo] = bs.LoadInt();
        }
        for (int exFoodNo = 0; exFoodNo < exFoodKindMax; exFoodNo++)
        {
            exFoodRecipe[exFoodNo] = bs.LoadInt();
        }
        for (int drinkNo = 0; drinkNo < drinkKindMax; drinkNo++)
        {
            drink[drinkNo] = bs.LoadInt();
        }
        for (int drinkRecipeNo = 0; drinkRecipeNo < drinkKindMax; drinkRecipeNo++)
        {
            drinkRecipe[drinkRecipeNo] = bs.LoadInt();
        }
        // These are three runs of IsOpen/IsNew pairs, all bounded by recipeKindMax.
        for (int ryouriInfoNo = 0; ryouriInfoNo < recipeKindMax; ryouriInfoNo++)
        {
            recipeRyouriInfo[ryouriInfoNo].IsOpen = bs.LoadBool();
            recipeRyouriInfo[ryouriInfoNo].IsNew = bs.LoadBool();
        }
        for (int drinkInfoNo = 0; drinkInfoNo < recipeKindMax; drinkInfoNo++)
        {
            recipeDrinkInfo[drinkInfoNo].IsOpen = bs.LoadBool();
            recipeDrinkInfo[drinkInfoNo].IsNew = bs.LoadBool();
        }
        for (int exFoodInfoNo = 0; exFoodInfoNo < recipeKindMax; exFoodInfoNo++)
        {
            recipeExFoodInfo[exFoodInfoNo].IsOpen = bs.LoadBool();
            recipeExFoodInfo[exFoodInfoNo].IsNew = bs.LoadBool();
        }
        for (int nakamiNo = 0; nakamiNo < 6; nakamiNo++)
        {
            nabe.nakami[nakamiNo] = bs.LoadInt();
        }
        for (int omiseNo = 0; omiseNo < 5; omiseNo++)
        {
            OmiseRyouriNo[omiseNo] = bs.LoadInt();
            Debug.Log("omiseRyouriLoad:" + OmiseRyouriNo[omiseNo]);
        }
        // The mogu encyclopedia is again egg-major with four bools per entry, followed by
        // moguUpdateVersion.
        for (int eggNo = 0; eggNo < EggNumMax; eggNo++)
        {
            for (int moguNo = 0; moguNo < EggMoguNumMax; moguNo++)
            {
                moguZukanDataList.egg[eggNo].mogu[moguNo].Kenkou = bs.LoadBool();
                moguZukanDataList.egg[eggNo].mogu[moguNo].Hukenkou = bs.LoadBool();
                moguZukanDataList.egg[eggNo].mogu[moguNo].IsNew = bs.LoadBool();
                moguZukanDataList.egg[eggNo].mogu[moguNo].IsUpdate = bs.LoadBool();
            }
        }
        moguUpdateVersion = bs.LoadInt();
        for (int normalNo = 0; normalNo < ryouriKindMax; normalNo++)
        {
            ryouriZukanDataListNormal[normalNo].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int season1No = 0; season1No < seasonRyouriKindMax; season1No++)
        {
            ryouriZukanDataListSeason1[season1No].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int season2No = 0; season2No < seasonRyouriKindMax; season2No++)
        {
            ryouriZukanDataListSeason2[season2No].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int season3No = 0; season3No < seasonRyouriKindMax; season3No++)
        {
            ryouriZukanDataListSeason3[season3No].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int season4No = 0; season4No < seasonRyouriKindMax; season4No++)
        {
            ryouriZukanDataListSeason4[season4No].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int recipeZukanNo = 0; recipeZukanNo < recipeKindMax; recipeZukanNo++)
        {
            ryouriZukanDataListRecipe[recipeZukanNo].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int memoryNo = 0; memoryNo < memoryNumMax; memoryNo++)
        {
            memorySaveDataList[memoryNo].State = (MemorySaveData.MemoryState)bs.LoadInt();
        }
        configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
        configData.BgmVol = bs.LoadInt();
        configData.SeVol = bs.LoadInt();
        // The 127 achievement flags and the following 27 counters match the 0x42 layout exactly.
        for (int achievementNo = 0; achievementNo < 127; achievementNo++)
        {
            achievementData.SetAchievementSaveDataIsClear(achievementNo, bs.LoadBool());
        }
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
        for (int drinkKind = 0; drinkKind < 8; drinkKind++)
        {
            drinkCountData.SetDrinkCount((DrinkCount.DrinkKind)drinkKind, bs.LoadInt());
        }
        for (int paramKind = 0; paramKind < 6; paramKind++)
        {
            paramCountData.SetParamCount((ParamCount.ParamKind)paramKind, bs.LoadInt());
        }
        hakenSeconds = bs.LoadInt();
        // There are ten map counts for the single map index 0.
        for (int mapNo = 0; mapNo < 1; mapNo++)
        {
            for (int hakenNo = 0; hakenNo < 10; hakenNo++)
            {
                MapHakenCountData.SetMapHakenCountSaveData(mapNo, hakenNo, bs.LoadInt());
            }
        }
        // The quest state/checked pairs are read before the miscellaneous fields, as in 0x42.
        for (int eventNo = 0; eventNo < EventNumMax; eventNo++)
        {
            for (int questNo = 0; questNo < QuestNumMax; questNo++)
            {
                eventSaveData[eventNo].Quest[questNo].State = (CQuest.OpenState)bs.LoadInt();
                eventSaveData[eventNo].Quest[questNo].IsChecked = bs.LoadBool();
            }
        }
        Teku = bs.LoadInt();
        MogumonNum = bs.LoadInt();
        OmiseZokusei = (EnumParam)bs.LoadInt();
        IsFirstRecipeDone = bs.LoadBool();
        IsFirstRecipeOshiraseDone = bs.LoadBool();
        NewRecipeFlag = bs.LoadBool();
        NewRecipeLookFlag = bs.LoadBool();
        CurrentRecipe = bs.LoadInt();
        // In this layout LastServerBackUp follows omiseEnterCount directly, with no
        // InterstitialWaitCount in between.
        omiseEnterCount = bs.LoadInt();
        LastServerBackUp = DateTime.FromBinary(bs.LoadLong());
        IsRestored = bs.LoadBool();
        IsUseDLC = bs.LoadBool();
        ServerId = bs.LoadInt();
        // Both stuff-item info flags are read here, just before the mogu blocks.
        IsStuffItemInfo_1_Done = bs.LoadBool();
        IsStuffItemInfo_2_Done = bs.LoadBool();
        // The per-mogu blocks come last, with isParamSet passed through unchanged.
        for (int moguIndex = 0; moguIndex < moguNumMaxSave; moguIndex++)
        {
            mogu[moguIndex].LoadData(bs, this, isParamSet);
        }
        // RenjituCheck is again the final step, after all state is restored.
        RenjituCheck(PrevReijituCheckTime);
    }

    /// <summary>
    /// Reads the 0x40 layout. It matches 0x41 but also omits IsStuffItemInfo_2_Done, so both that
    /// flag and InterstitialWaitCount are left untouched by this method.
    /// </summary>
    private void load_0x00000040(ByteStorage bs, bool isParamSet)
    {
        // The reads open with the same three timestamps as the other layouts, and NowSeconds comes
        // after the third one.
        PrevReijituCheckTime = DateTime.FromBinary(bs.LoadLong());
        Debug.Log("***load::PrevReijituCheckTime = " + PrevReijituCheckTime);
        PrevSaveTime = DateTime.FromBinary(bs.LoadLong());
        Debug.Log("***load::PrevSaveTime = " + PrevSaveTime);
        DateTime dateTime = DateTime.UtcNow;
        // IsMakimodori is set from the same strict comparison of PrevSaveTime against the current
        // UTC time.
        IsMakimodori = PrevSaveTime > dateTime ? true : false;
        PrevOmiseTime = DateTime.FromBinary(bs.LoadLong());
        NowSeconds = bs.LoadInt();
        Debug.Log("***load::PrevOmiseTime = " + PrevOmiseTime);
        IsMoguPlus01 = bs.LoadBool();
        IsOpeningDone = bs.LoadBool();
        IsRecipeAvailable = bs.LoadBool();
        IsFirstOmiseEnterDone = bs.LoadBool();
        IsCheckedFirstUruMark = bs.LoadBool();
        IsCheckedFirstRecipeMark = bs.LoadBool();
        currentMogu = bs.LoadInt();
        // The array section is identical in bounds and order to the two newer layouts.
        for (int i = 0; i < shokuzaiItemKindMax; i++)
        {
            shokuzaiItem[i] = bs.LoadInt();
        }
        for (int j = 0; j < zokuseiItemKindMax; j++)
        {
            zokuseiItem[j] = bs.LoadInt();
        }
        for (int k = 0; k < ryouriKindMax; k++)
        {
            ryouri[k] = bs.LoadInt();
        }
        for (int l = 0; l < seasonRyouriKindMax; l++)
        {
            ryouriS1[l] = bs.LoadInt();
        }
        for (int m = 0; m < seasonRyouriKindMax; m++)
        {
            ryouriS2[m] = bs.LoadInt();
        }
        for (int n = 0; n < seasonRyouriKindMax; n++)
        {
            ryouriS3[n] = bs.LoadInt();
        }
        for (int s4 = 0; s4 < seasonRyouriKindMax; s4++)
        {
            ryouriS4[s4] = bs.LoadInt();
        }
        for (int recipeNo = 0; recipeNo < recipeKindMax; recipeNo++)
        {
            ryouriRecipe[recipeNo] = bs.LoadInt();
        }
        for (int exFoodNo = 0; exFoodNo < exFoodKindMax; exFoodNo++)
        {
            exFoodRecipe[exFoodNo] = bs.LoadInt();
        }
        for (int drinkNo = 0; drinkNo < drinkKindMax; drinkNo++)
        {
            drink[drinkNo] = bs.LoadInt();
        }
        for (int drinkRecipeNo = 0; drinkRecipeNo < drinkKindMax; drinkRecipeNo++)
        {
            drinkRecipe[drinkRecipeNo] = bs.LoadInt();
        }
        // The recipe info flags are three recipeKindMax-long runs of IsOpen/IsNew pairs.
        for (int ryouriInfoNo = 0; ryouriInfoNo < recipeKindMax; ryouriInfoNo++)
        {
            recipeRyouriInfo[ryouriInfoNo].IsOpen = bs.LoadBool();
            recipeRyouriInfo[ryouriInfoNo].IsNew = bs.LoadBool();
        }
        for (int drinkInfoNo = 0; drinkInfoNo < recipeKindMax; drinkInfoNo++)
        {
            recipeDrinkInfo[drinkInfoNo].IsOpen = bs.LoadBool();
            recipeDrinkInfo[drinkInfoNo].IsNew = bs.LoadBool();
        }
        for (int exFoodInfoNo = 0; exFoodInfoNo < recipeKindMax; exFoodInfoNo++)
        {
            recipeExFoodInfo[exFoodInfoNo].IsOpen = bs.LoadBool();
            recipeExFoodInfo[exFoodInfoNo].IsNew = bs.LoadBool();
        }
        for (int nakamiNo = 0; nakamiNo < 6; nakamiNo++)
        {
            nabe.nakami[nakamiNo] = bs.LoadInt();
        }
        for (int omiseNo = 0; omiseNo < 5; omiseNo++)
        {
            OmiseRyouriNo[omiseNo] = bs.LoadInt();
            Debug.Log("omiseRyouriLoad:" + OmiseRyouriNo[omiseNo]);
        }
        // The mogu encyclopedia has four bools per egg/mogu entry, egg-major.
        for (int eggNo = 0; eggNo < EggNumMax; eggNo++)
        {
            for (int moguNo = 0; moguNo < EggMoguNumMax; moguNo++)
            {
                moguZukanDataList.egg[eggNo].mogu[moguNo].Kenkou = bs.LoadBool();
                moguZukanDataList.egg[eggNo].mogu[moguNo].Hukenkou = bs.LoadBool();
                moguZukanDataList.egg[eggNo].mogu[moguNo].IsNew = bs.LoadBool();
                moguZukanDataList.egg[eggNo].mogu[moguNo].IsUpdate = bs.LoadBool();
            }
        }
        moguUpdateVersion = bs.LoadInt();
        for (int normalNo = 0; normalNo < ryouriKindMax; normalNo++)
        {
            ryouriZukanDataListNormal[normalNo].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int season1No = 0; season1No < seasonRyouriKindMax; season1No++)
        {
            ryouriZukanDataListSeason1[season1No].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int season2No = 0; season2No < seasonRyouriKindMax; season2No++)
        {
            ryouriZukanDataListSeason2[season2No].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int season3No = 0; season3No < seasonRyouriKindMax; season3No++)
        {
            ryouriZukanDataListSeason3[season3No].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int season4No = 0; season4No < seasonRyouriKindMax; season4No++)
        {
            ryouriZukanDataListSeason4[season4No].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int recipeZukanNo = 0; recipeZukanNo < recipeKindMax; recipeZukanNo++)
        {
            ryouriZukanDataListRecipe[recipeZukanNo].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        for (int memoryNo = 0; memoryNo < memoryNumMax; memoryNo++)
        {
            memorySaveDataList[memoryNo].State = (MemorySaveData.MemoryState)bs.LoadInt();
        }
        // The config block is the BGM enum, BGM volume and SE volume, read as three ints.
        configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
        configData.BgmVol = bs.LoadInt();
        configData.SeVol = bs.LoadInt();
        // This layout also stores 127 achievement flags, followed by the same 27 counters.
        for (int achievementNo = 0; achievementNo < 127; achievementNo++)
        {
            achievementData.SetAchievementSaveDataIsClear(achievementNo, bs.LoadBool());
        }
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
        for (int drinkKind = 0; drinkKind < 8; drinkKind++)
        {
            drinkCountData.SetDrinkCount((DrinkCount.DrinkKind)drinkKind, bs.LoadInt());
        }
        for (int paramKind = 0; paramKind < 6; paramKind++)
        {
            paramCountData.SetParamCount((ParamCount.ParamKind)paramKind, bs.LoadInt());
        }
        hakenSeconds = bs.LoadInt();
        // There are ten map counts under mapNo 0, then the event/quest pairs.
        for (int mapNo = 0; mapNo < 1; mapNo++)
        {
            for (int hakenNo = 0; hakenNo < 10; hakenNo++)
            {
                MapHakenCountData.SetMapHakenCountSaveData(mapNo, hakenNo, bs.LoadInt());
            }
        }
        for (int eventNo = 0; eventNo < EventNumMax; eventNo++)
        {
            for (int questNo = 0; questNo < QuestNumMax; questNo++)
            {
                eventSaveData[eventNo].Quest[questNo].State = (CQuest.OpenState)bs.LoadInt();
                eventSaveData[eventNo].Quest[questNo].IsChecked = bs.LoadBool();
            }
        }
        Teku = bs.LoadInt();
        MogumonNum = bs.LoadInt();
        // OmiseZokusei is cast from a raw int here too.
        OmiseZokusei = (EnumParam)bs.LoadInt();
        IsFirstRecipeDone = bs.LoadBool();
        IsFirstRecipeOshiraseDone = bs.LoadBool();
        NewRecipeFlag = bs.LoadBool();
        NewRecipeLookFlag = bs.LoadBool();
        CurrentRecipe = bs.LoadInt();
        omiseEnterCount = bs.LoadInt();
        // The server backup timestamp follows omiseEnterCount, as in 0x41.
        LastServerBackUp = DateTime.FromBinary(bs.LoadLong());
        IsRestored = bs.LoadBool();
        IsUseDLC = bs.LoadBool();
        ServerId = bs.LoadInt();
        // Only the first stuff-item info flag exists in this layout. The stream moves straight
        // from it to the mogu blocks.
        IsStuffItemInfo_1_Done = bs.LoadBool();
        // Each of the moguNumMaxSave entries reads its own block in index order.
        for (int moguIndex = 0; moguIndex < moguNumMaxSave; moguIndex++)
        {
            mogu[moguIndex].LoadData(bs, this, isParamSet);
        }
        // RenjituCheck closes the load, using the PrevReijituCheckTime read at the start.
        RenjituCheck(PrevReijituCheckTime);
    }
}
