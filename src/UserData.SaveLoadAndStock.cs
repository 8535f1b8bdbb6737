/*
 * Writes the player's state into a ByteStorage in a fixed field order and reads it back. LoadData
 * reads a leading version int first; load then either reads the current layout, hands older
 * versions to their own readers, or calls InitData for an unknown version. Because SaveData and
 * load(ByteStorage, bool) walk the same fields in the same order, every Store added, removed or
 * moved on one side must be mirrored on the other. The rest of the class keeps the current mogu
 * index and its accessory ids, positions and scales, the per-screen scroll state, and a
 * consecutive-day play counter. It also has clamped add and use operations for stock counts, and
 * most of its mutators lock on GameDataInstance.instanceForLock.
 */
using UnityEngine;

using System;

/// <summary>
/// プレイヤーのユーザ情報を記録するクラス
/// ゲーム全体で利用したいものは、immobuleフォルダにあるGameDataにいれること
/// プレイヤーごとの特性に影響を及ぼす値はここに入れてよい
/// </summary>
public partial class UserData : AppSerializable
{
    /*
	   データ保存
	 */
    public void SaveData(ByteStorage bs)
    {
        //保存時間の設定
        PrevReijituCheckTime = DateTime.Now;
        // The check time uses local time and the save time uses UTC. load compares PrevSaveTime
        // against DateTime.UtcNow to spot a clock that was set back, while RenjituCheck compares
        // local calendar days, so swapping the two clocks would break both checks.
        PrevSaveTime = DateTime.UtcNow;
        Debug.Log("***save::PrevSaveTime = " + PrevSaveTime);
        Debug.Log("***save::PrevReijituCheckTime = " + PrevReijituCheckTime);

        // The version is written first because LoadData reads exactly one int before anything else
        // and picks the reader from it.
        bs.Store(version);
        // ToBinary packs the DateTime's Kind together with its ticks, so DateTime.FromBinary on
        // load gives back a local or UTC value of the same Kind.
        bs.Store(PrevReijituCheckTime.ToBinary());
        bs.Store(PrevSaveTime.ToBinary());
        bs.Store(PrevOmiseTime.ToBinary());
        bs.Store(NowSeconds);
        Debug.Log("***save::PrevOmiseTime = " + PrevOmiseTime);

        bs.Store(IsMoguPlus01);

        bs.Store(IsOpeningDone);
        bs.Store(IsRecipeAvailable);
        bs.Store(IsFirstOmiseEnterDone);
        bs.Store(IsCheckedFirstUruMark);
        bs.Store(IsCheckedFirstRecipeMark);

        // Only the index of the selected mogu is stored here. The mogu objects themselves are
        // written at the very end of the stream.
        bs.Store(currentMogu);

        //所持食材
        for(int i = 0; i < shokuzaiItemKindMax; i++) {
            // Each loop writes exactly the kind-max count of entries, so the array must hold at
            // least that many. Changing any of these max values also changes the byte layout that
            // existing saves were written with.
            bs.Store(shokuzaiItem[i]);
        }

        //所持属性食材
        for(int i = 0; i < zokuseiItemKindMax; i++) {
            bs.Store(zokuseiItem[i]);
        }

        //料理
        for(int i = 0; i < ryouriKindMax; i++) {
            bs.Store(ryouri[i]);
        }

        //季節限定料理
        for(int i = 0; i < seasonRyouriKindMax; i++) {
            // The four season arrays are written in the order S1, S2, S3, S4, and load reads them
            // back in that same order.
            bs.Store(ryouriS1[i]);
        }
        //季節限定料理
        for(int i = 0; i < seasonRyouriKindMax; i++) {
            bs.Store(ryouriS2[i]);
        }
        //季節限定料理
        for(int i = 0; i < seasonRyouriKindMax; i++) {
            bs.Store(ryouriS3[i]);
        }
        //季節限定料理
        for(int i = 0; i < seasonRyouriKindMax; i++) {
            bs.Store(ryouriS4[i]);
        }

        //レシピ料理
        for(int i = 0; i < recipeKindMax; i++) {
            bs.Store(ryouriRecipe[i]);
        }
        //レシピ特殊料理
        for(int i = 0; i < exFoodKindMax; i++) {
            bs.Store(exFoodRecipe[i]);
        }

        //飲み物
        for(int i = 0; i < drinkKindMax; i++) {
            bs.Store(drink[i]);
        }

        //レシピ飲み物
        for(int i = 0; i < drinkKindMax; i++) {
            bs.Store(drinkRecipe[i]);
        }

        //料理解放フラグ
        for(int i = 0; i < recipeKindMax; i++) {
            // Each recipe entry writes two bools, IsOpen and then IsNew. The drink and
            // special-food flag loops below use the same pair order.
            bs.Store(recipeRyouriInfo[i].IsOpen);
            bs.Store(recipeRyouriInfo[i].IsNew);
        }
        //飲み物解放フラグ
        for(int i = 0; i < recipeKindMax; i++) {
            bs.Store(recipeDrinkInfo[i].IsOpen);
            bs.Store(recipeDrinkInfo[i].IsNew);
        }
        //特殊料理解放フラグ
        for(int i = 0; i < recipeKindMax; i++) {
            bs.Store(recipeExFoodInfo[i].IsOpen);
            bs.Store(recipeExFoodInfo[i].IsNew);
        }

        //鍋の中身
        for(int i = 0; i < 6; i++) {
            // The pot contents and the shop recipe numbers use fixed counts of 6 and 5 rather than
            // a max field, and load uses the same literals.
            bs.Store(nabe.nakami[i]);
        }

        //おみせのレシピ番号
        for(int i = 0; i < 5; i++) {
            bs.Store(OmiseRyouriNo[i]);
        }

        //モグ図鑑のフラグ
        for(int i = 0; i < EggNumMax; i++) {
            for(int j = 0; j < EggMoguNumMax; j++) {
                // Writes four bools per mogu (Kenkou, Hukenkou, IsNew, IsUpdate), EggNumMax ×
                // EggMoguNumMax times in total, with the egg index as the outer loop.
                bs.Store(moguZukanDataList.egg[i].mogu[j].Kenkou);
                bs.Store(moguZukanDataList.egg[i].mogu[j].Hukenkou);
                bs.Store(moguZukanDataList.egg[i].mogu[j].IsNew);
                bs.Store(moguZukanDataList.egg[i].mogu[j].IsUpdate);
            }
        }
        bs.Store(moguUpdateVersion);

        //料理図鑑フラグ
        for(int i = 0; i < ryouriKindMax; i++) {
            // Enum states are written as their int values and cast back on load, so the numeric
            // values behind RyouriZukanState must stay unchanged for old saves to read correctly.
            bs.Store((int)ryouriZukanDataListNormal[i].State);
        }

        //料理図鑑フラグ
        for(int i = 0; i < seasonRyouriKindMax; i++) {
            bs.Store((int)ryouriZukanDataListSeason1[i].State);
        }
        //料理図鑑フラグ
        for(int i = 0; i < seasonRyouriKindMax; i++) {
            bs.Store((int)ryouriZukanDataListSeason2[i].State);
        }
        //料理図鑑フラグ
        for(int i = 0; i < seasonRyouriKindMax; i++) {
            bs.Store((int)ryouriZukanDataListSeason3[i].State);
        }
        //料理図鑑フラグ
        for(int i = 0; i < seasonRyouriKindMax; i++) {
            bs.Store((int)ryouriZukanDataListSeason4[i].State);
        }

        //料理図鑑レシピフラグ
        for(int i = 0; i < recipeKindMax; i++) {
            bs.Store((int)ryouriZukanDataListRecipe[i].State);
        }
        //思い出図鑑フラグ
        for(int i = 0; i < memoryNumMax; i++) {
            bs.Store((int)memorySaveDataList[i].State);
        }

        // The Bgm enum is written as an int, and the two volumes follow it as plain ints.
        bs.Store((int)configData.Bgm);
        bs.Store(configData.BgmVol);
        bs.Store(configData.SeVol);

        //achievement
        for(int i = 0; i < 127; i++) {
            // Writes one clear flag for each achievement index from 0 to 126, which is 127 bools.
            // Load restores them through SetAchievementSaveDataIsClear in the same order.
            bs.Store(achievementData.GetAchievementSaveDataIsClear(i));
        }

        //各種カウント
        bs.Store(tekuKasegi);
        // The counters are written one after another with no count or marker, so their order is
        // the format.
        bs.Store(hirottaShokuzai);
        bs.Store(ryouriAgetaCount);
        bs.Store(drinkAgetaCount);
        bs.Store(recipeRyouriAgetaCount);
        bs.Store(recipeDrinkAgetaCount);
        bs.Store(recipeExFoodAgetaCount);
        bs.Store(kamauCount);
        bs.Store(stuffItemGetCount);
        bs.Store(hakenCount);
        bs.Store(tamagoCount);
        bs.Store(baikyakuTuujouShokuzaiCount);
        bs.Store(baikyakuZokuseiShokuzaiCount);
        bs.Store(baikyakuDrinkCount);
        bs.Store(baikyakuExFoodCount);
        bs.Store(kounyuuCount);
        bs.Store(urikireCount);

        bs.Store(recipeRyouriSakuseiCount);
        bs.Store(recipeDrinkSakuseiCount);
        bs.Store(recipeExFoodSakuseiCount);
        bs.Store(haruRyouriCount);
        bs.Store(natuRyouriCount);
        bs.Store(akiRyouriCount);
        bs.Store(huyuRyouriCount);
        bs.Store(obachanTapCount);

        // This stored consecutive-day count is later adjusted by RenjituCheck when the save is
        // loaded.
        bs.Store(renjituPlayCount);

        bs.Store(omoideCount);

        //drinkCount
        for(int i = 0; i < 8; i++) {
            // Index i is cast to DrinkCount.DrinkKind for the values 0 to 7, and ParamCount below
            // uses 0 to 5. These enums need at least those members in that order.
            bs.Store(drinkCountData.GetDrinkCount((DrinkCount.DrinkKind)i));
        }

        //paramCount
        for(int i = 0; i < 6; i++) {
            bs.Store(paramCountData.GetParamCount((ParamCount.ParamKind)i));
        }
        //hakenSeconds
        bs.Store(hakenSeconds);

        // The outer loop runs only once with i = 0, so this block writes 10 ints, one for each j
        // from 0 to 9.
        for(int i = 0; i < 1; i++) {
            for(int j = 0; j < 10; j++) {
                bs.Store(MapHakenCountData.GetMapHakenCountSaveData(i, j));
            }
        }

        //イベント達成データ
        for(int i = 0; i < EventNumMax; i++) {
            for(int j = 0; j < QuestNumMax; j++) {
                // Each quest writes its OpenState as an int and then its IsChecked bool. With
                // EventNumMax events and QuestNumMax quests each, that is EventNumMax ×
                // QuestNumMax pairs.
                bs.Store((int)eventSaveData[i].Quest[j].State);
                bs.Store(eventSaveData[i].Quest[j].IsChecked);

            }
        }
        bs.Store(Teku);
        bs.Store(MogumonNum);
        bs.Store((int)OmiseZokusei);
        bs.Store(IsFirstRecipeDone);
        bs.Store(IsFirstRecipeOshiraseDone);
        bs.Store(NewRecipeFlag);
        bs.Store(NewRecipeLookFlag);
        bs.Store(CurrentRecipe);
        bs.Store(omiseEnterCount);
        bs.Store(InterstitialWaitCount);
        bs.Store(InterstitialWaitCountNum);
        bs.Store(InterstitialMinMoguNum);
        // The backup timestamp goes through ToBinary like the other DateTime fields, so its Kind
        // survives the round trip.
        bs.Store(LastServerBackUp.ToBinary());
        bs.Store(IsRestored);
        bs.Store(IsUseDLC);
        bs.Store(ServerId);
        bs.Store(IsStuffItemInfo_1_Done);
        bs.Store(IsStuffItemInfo_2_Done);
        bs.Store(IsUseBC);
        bs.Store(IsBCEndOshiraseDone);

        // Each mogu writes itself into the same stream after all of UserData's fields and gets
        // this UserData passed in. Entries 0 to moguNumMaxSave-1 must exist when this runs.
        for(int i = 0; i < moguNumMaxSave; i++) {
            mogu[i].SaveData(bs, this);
        }
    }

    /*
	    データロード
	 */
    public void LoadData(ByteStorage bs, bool isParamSet)
    {
        // This version int is the first value SaveData wrote. It is consumed here, so none of the
        // readers reads it again.
        int ver = bs.LoadInt();
        load(ver, bs, isParamSet);
    }

    private void load(int ver, ByteStorage bs, bool isParamSet)
    {

        // SaveDataVersion keeps the raw value even when the version is unknown and InitData is
        // used instead.
        SaveDataVersion = ver;

        // The current version goes to the newest reader. Each listed older value goes to its own
        // reader; for example, a stored 0x00000041 runs load_0x00000041. Any other value,
        // including 0, reads nothing more and falls through to InitData.
        if(ver == version) {
            load(bs, isParamSet);
        } else if(ver == 0x00000044) {
            Debug.Log("SaveData version is 0x00000044");
            load_0x00000044(bs, isParamSet);
        } else if(ver == 0x00000043) {
            Debug.Log("SaveData version is 0x00000043");
            load_0x00000043(bs, isParamSet);
        } else if(ver == 0x00000042) {
            Debug.Log("SaveData version is 0x00000042");
            load_0x00000042(bs, isParamSet);
        } else if(ver == 0x00000041) {
            Debug.Log("SaveData version is 0x00000041");
            load_0x00000041(bs, isParamSet);
        } else if(ver == 0x00000040) {
            Debug.Log("SaveData version is 0x00000040");
            load_0x00000040(bs, isParamSet);
        } else if(ver == 0x00000039) {
            Debug.Log("SaveData version is 0x00000039");
            load_0x00000039(bs, isParamSet);
        } else if(ver == 0x00000038) {
            Debug.Log("SaveData version is 0x00000038");
            load_0x00000038(bs, isParamSet);
        } else if(ver == 0x00000037) {
            Debug.Log("SaveData version is 0x00000037");
            load_0x00000037(bs, isParamSet);
        } else if(ver == 0x00000036) {
            Debug.Log("SaveData version is 0x00000036");
            load_0x00000036(bs, isParamSet);
        } else if(ver == 0x00000035) {
            Debug.Log("SaveData version is 0x00000035");
            load_0x00000035(bs, isParamSet);
        } else if(ver == 0x00000034) {
            Debug.Log("SaveData version is 0x00000034");
            load_0x00000034(bs, isParamSet);
        } else if(ver == 0x00000033) {
            Debug.Log("SaveData version is 0x00000033");
            load_0x00000033(bs, isParamSet);
        } else if(ver == 0x00000032) {
            Debug.Log("SaveData version is 0x00000032");
            load_0x00000032(bs, isParamSet);
        } else if(ver == 0x00000031) {
            Debug.Log("SaveData version is 0x00000031");
            load_0x00000031(bs, isParamSet);
        } else {
            //セーブがなければもともと初期化されている。
            InitData();
        }

    }

    /*
	   スクロールデータ保存
	 */
    public void ScanReizoukoScrollParam(int category, int startId, float startPos, float move, int sortType, bool isShoujun)
    {

        int c = category;
        // category selects an entry of reizoukoScrollParam and must be a valid index into it.
        // sortType and isShoujun are single shared values, so they are overwritten whichever
        // category is scanned.
        ScrollParam.ReizoukoCategory = category;
        ScrollParam.reizoukoScrollParam[c].StartId = startId;
        ScrollParam.reizoukoScrollParam[c].StartPos = startPos;
        ScrollParam.reizoukoScrollParam[c].Move = move;
        ScrollParam.sortType = sortType;
        ScrollParam.isShoujun = isShoujun;

    }

    public void ScanMoguScrollParam(float offset)
    {
        // Only the mogu zukan scroll offset is kept; there is no sort state for this screen.
        ScrollParam.MoguZukanOffset = offset;

    }

    public void ScanRyouriScrollParam(float offset, ZukanRyouriListEntry.ZukanOrderKey orderKey, ZukanRyouriListEntry.ZukanOrderBy orderBy)
    {
        // The ryouri zukan keeps its sort key and direction along with the offset, so the list can
        // be shown again in the same order.
        ScrollParam.RyouriZukanOffset = offset;
        ScrollParam.RyouriZukanOrderKey = orderKey;
        ScrollParam.RyouriZukanOrderBy = orderBy;
    }

    public void ScanOmoideScrollParam(float offset)
    {
        ScrollParam.OmoideZukanOffset = offset;
    }

    //日にち経過判定　毎日遊んだかのカウントを増やすための判定
    public void RenjituCheck(DateTime date)
    {
        // Local time is used here to match PrevReijituCheckTime, which SaveData sets from
        // DateTime.Now.
        DateTime now = DateTime.Now;

        // Taking .Date drops the time of day, so only calendar days are compared. For example, if
        // date is 23:50 on day D, a now of 00:10 on D+1 increases the count, and any time on D+2
        // resets it.
        DateTime plus_one_date = date.Date.AddDays(1);

        // A now that falls on an earlier day than date matches neither of the first two branches,
        // so a clock set back also resets the count.
        if(now.Date == date.Date) {
            //同じ日ならなにもしない
        } else if(now.Date == plus_one_date.Date) {
            //翌日ならカウントを増やす
            AddRenjituPlayCount();
            Debug.Log("addRenjituCount");
            Debug.Log("RenjituPlayCount = " + RenjituPlayCount);

        } else {
            //翌々日以降はカウントをリセットする
            ResetRenjituCount();
            Debug.Log("reset");
        }

        // These achievement checks run after every branch. Ids 124 to 127 are tied to counts of at
        // least 2, 3, 4 and 5 days.
        AchievementCode.AchievementCheck(this, 124, () => RenjituPlayCount >= 2);
        AchievementCode.AchievementCheck(this, 125, () => RenjituPlayCount >= 3);
        AchievementCode.AchievementCheck(this, 126, () => RenjituPlayCount >= 4);
        AchievementCode.AchievementCheck(this, 127, () => RenjituPlayCount >= 5);
    }


    /// <summary>
    /// Reads the current layout in exactly the order SaveData writes it, with the version int
    /// already consumed by LoadData.
    /// </summary>
    private void load(ByteStorage bs, bool isParamSet)
    {
        //保存時間の設定
        PrevReijituCheckTime = DateTime.FromBinary(bs.LoadLong());
        Debug.Log("***load::PrevReijituCheckTime = " + PrevReijituCheckTime);
        PrevSaveTime = DateTime.FromBinary(bs.LoadLong());
        Debug.Log("***load::PrevSaveTime = " + PrevSaveTime);
        // IsMakimodori becomes true when the current UTC time is earlier than the saved UTC time.
        // For example, if the last save was at 12:00 UTC and the device now reads 11:00 UTC, the
        // flag is set.
        DateTime now = DateTime.UtcNow;
        if(now < PrevSaveTime) {
            IsMakimodori = true;
        } else {
            IsMakimodori = false;
        }
        PrevOmiseTime = DateTime.FromBinary(bs.LoadLong());
        // NowSeconds is read right after PrevOmiseTime, matching the order in which SaveData
        // stored them.
        NowSeconds = bs.LoadInt();
        Debug.Log("***load::PrevOmiseTime = " + PrevOmiseTime);

        IsMoguPlus01 = bs.LoadBool();

        IsOpeningDone = bs.LoadBool();
        IsRecipeAvailable = bs.LoadBool();
        IsFirstOmiseEnterDone = bs.LoadBool();
        IsCheckedFirstUruMark = bs.LoadBool();
        IsCheckedFirstRecipeMark = bs.LoadBool();

        // currentMogu is restored as a bare index with no range check here.
        currentMogu = bs.LoadInt();

        //所持食材
        for(int i = 0; i < shokuzaiItemKindMax; i++) {
            // The arrays must already be allocated with at least their kind-max lengths, because
            // load only fills them and never creates them.
            shokuzaiItem[i] = bs.LoadInt();
        }
        //所持属性食材
        for(int i = 0; i < zokuseiItemKindMax; i++) {
            zokuseiItem[i] = bs.LoadInt();
        }
        //料理
        for(int i = 0; i < ryouriKindMax; i++) {
            ryouri[i] = bs.LoadInt();
        }
        //季節限定料理
        for(int i = 0; i < seasonRyouriKindMax; i++) {
            ryouriS1[i] = bs.LoadInt();
        }
        //季節限定料理
        for(int i = 0; i < seasonRyouriKindMax; i++) {
            ryouriS2[i] = bs.LoadInt();
        }
        //季節限定料理
        for(int i = 0; i < seasonRyouriKindMax; i++) {
            ryouriS3[i] = bs.LoadInt();
        }
        //季節限定料理
        for(int i = 0; i < seasonRyouriKindMax; i++) {
            ryouriS4[i] = bs.LoadInt();
        }
        //レシピ料理
        for(int i = 0; i < recipeKindMax; i++) {
            ryouriRecipe[i] = bs.LoadInt();
        }
        //レシピ特殊料理
        for(int i = 0; i < exFoodKindMax; i++) {
            exFoodRecipe[i] = bs.LoadInt();
        }
        //飲み物
        for(int i = 0; i < drinkKindMax; i++) {
            drink[i] = bs.LoadInt();
        }
        //レシピ飲み物
        for(int i = 0; i < drinkKindMax; i++) {
            drinkRecipe[i] = bs.LoadInt();
        }
        //料理解放フラグ
        for(int i = 0; i < recipeKindMax; i++) {
            // Two bools are read per entry, IsOpen and then IsNew, to match the pairs SaveData
            // wrote.
            recipeRyouriInfo[i].IsOpen = bs.LoadBool();
            recipeRyouriInfo[i].IsNew = bs.LoadBool();
        }
        //飲み物解放フラグ
        for(int i = 0; i < recipeKindMax; i++) {
            recipeDrinkInfo[i].IsOpen = bs.LoadBool();
            recipeDrinkInfo[i].IsNew = bs.LoadBool();
        }
        //特殊料理解放フラグ
        for(int i = 0; i < recipeKindMax; i++) {
            recipeExFoodInfo[i].IsOpen = bs.LoadBool();
            recipeExFoodInfo[i].IsNew = bs.LoadBool();
        }

        //鍋の中身
        for(int i = 0; i < 6; i++) {
            // Uses the same fixed count of 6 as SaveData; the shop loop below uses 5.
            nabe.nakami[i] = bs.LoadInt();
        }
        //おみせのレシピ番号
        for(int i = 0; i < 5; i++) {
            OmiseRyouriNo[i] = bs.LoadInt();
            Debug.Log("omiseRyouriLoad:" + OmiseRyouriNo[i]);
        }
        //モグ図鑑のフラグ
        for(int i = 0; i < EggNumMax; i++) {
            for(int j = 0; j < EggMoguNumMax; j++) {
                // Reads four bools per mogu in the order Kenkou, Hukenkou, IsNew, IsUpdate, with
                // the egg index as the outer loop, matching the save order.
                moguZukanDataList.egg[i].mogu[j].Kenkou = bs.LoadBool();
                moguZukanDataList.egg[i].mogu[j].Hukenkou = bs.LoadBool();
                moguZukanDataList.egg[i].mogu[j].IsNew = bs.LoadBool();
                moguZukanDataList.egg[i].mogu[j].IsUpdate = bs.LoadBool();
            }
        }

        moguUpdateVersion = bs.LoadInt();
        //料理図鑑フラグ
        for(int i = 0; i < ryouriKindMax; i++) {
            // The int is cast straight to the enum without a check, so a value outside the defined
            // members is kept as an undefined enum value.
            ryouriZukanDataListNormal[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        //料理図鑑フラグ
        for(int i = 0; i < seasonRyouriKindMax; i++) {
            ryouriZukanDataListSeason1[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        //料理図鑑フラグ
        for(int i = 0; i < seasonRyouriKindMax; i++) {
            ryouriZukanDataListSeason2[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        //料理図鑑フラグ
        for(int i = 0; i < seasonRyouriKindMax; i++) {
            ryouriZukanDataListSeason3[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        //料理図鑑フラグ
        for(int i = 0; i < seasonRyouriKindMax; i++) {
            ryouriZukanDataListSeason4[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        //料理図鑑レシピフラグ
        for(int i = 0; i < recipeKindMax; i++) {
            ryouriZukanDataListRecipe[i].State = (RyouriZukanData.RyouriZukanState)bs.LoadInt();
        }
        //思い出図鑑フラグ
        for(int i = 0; i < memoryNumMax; i++) {
            memorySaveDataList[i].State = (MemorySaveData.MemoryState)bs.LoadInt();
        }
        // The Bgm value is cast back from its stored int, and the two volume ints follow it.
        configData.Bgm = (ConfigSaveData.EnumBgm)bs.LoadInt();
        configData.BgmVol = bs.LoadInt();
        configData.SeVol = bs.LoadInt();

        //achievement
        for(int i = 0; i < 127; i++) {
            // Restores clear flags for indexes 0 to 126, one bool each, in the order they were
            // saved.
            achievementData.SetAchievementSaveDataIsClear(i, bs.LoadBool());
        }

        //各種カウント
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

        // This value may change again in RenjituCheck at the end of the load.
        renjituPlayCount = bs.LoadInt();
        omoideCount = bs.LoadInt();

        //drinkCount
        for(int i = 0; i < 8; i++) {
            // Casts i to DrinkKind for 0 to 7 and ParamKind for 0 to 5 below, mirroring the save
            // loops.
            drinkCountData.SetDrinkCount((DrinkCount.DrinkKind)i, bs.LoadInt());
        }

        //paramCount
        for(int i = 0; i < 6; i++) {
            paramCountData.SetParamCount((ParamCount.ParamKind)i, bs.LoadInt());
        }

        hakenSeconds = bs.LoadInt();

        // Runs only for i = 0 and reads ten ints, one per j.
        for(int i = 0; i < 1; i++) {
            for(int j = 0; j < 10; j++) {
                MapHakenCountData.SetMapHakenCountSaveData(i, j, bs.LoadInt());
            }
        }

        //イベント達成データ
        for(int i = 0; i < EventNumMax; i++) {
            for(int j = 0; j < QuestNumMax; j++) {
                // Each quest reads an int state and then a bool, the same pair order SaveData
                // used.
                eventSaveData[i].Quest[j].State = (CQuest.OpenState)bs.LoadInt();
                eventSaveData[i].Quest[j].IsChecked = bs.LoadBool();
            }
        }
        Teku = bs.LoadInt();
        MogumonNum = bs.LoadInt();
        // OmiseZokusei is cast from its stored int to EnumParam with no check.
        OmiseZokusei = (EnumParam)bs.LoadInt();
        IsFirstRecipeDone = bs.LoadBool();
        IsFirstRecipeOshiraseDone = bs.LoadBool();
        NewRecipeFlag = bs.LoadBool();
        NewRecipeLookFlag = bs.LoadBool();
        CurrentRecipe = bs.LoadInt();
        omiseEnterCount = bs.LoadInt();
        InterstitialWaitCount = bs.LoadInt();
        InterstitialWaitCountNum = bs.LoadInt();
        InterstitialMinMoguNum = bs.LoadInt();

        // FromBinary restores the Kind that ToBinary encoded when the value was saved.
        LastServerBackUp = DateTime.FromBinary(bs.LoadLong());
        IsRestored = bs.LoadBool();
        IsUseDLC = bs.LoadBool();
        ServerId = bs.LoadInt();
        IsStuffItemInfo_1_Done = bs.LoadBool();
        IsStuffItemInfo_2_Done = bs.LoadBool();
        IsUseBC = bs.LoadBool();
        IsBCEndOshiraseDone = bs.LoadBool();


        for(int i = 0; i < moguNumMaxSave; i++) {
            // Each mogu reads its own data last, with isParamSet passed through to it. Entries 0
            // to moguNumMaxSave-1 must already exist.
            mogu[i].LoadData(bs, this, isParamSet);
        }

        // This runs only after every field is loaded, so the day comparison uses the restored
        // PrevReijituCheckTime and the achievement checks see the loaded counts.
        RenjituCheck(PrevReijituCheckTime);
    }

    //アクセスはMoguから
    public Mogu GetMogu(int i_id)
    {
        // A negative id or an id above moguNumMax returns null instead of indexing the array.
        if(i_id < 0 || i_id > moguNumMax) {
            return null;
        }

        if(mogu[i_id] == null) {
            return null;
        }

        return mogu[i_id];
    }

    public Mogu GetCurrentMogu()
    {
        // If either the array or the selected slot is null, the method returns null. The accessor
        // methods below do not test for that null.
        if(mogu == null) {
            return null;
        }

        if(mogu[currentMogu] == null) {
            return null;
        }

        return mogu[currentMogu];
    }


    public bool increaseCurrentMoguNum()
    {
        // Moves the selection forward only when the next index is below moguNumMax. For example,
        // with moguNumMax 5 and currentMogu 4, 5 <= 5 is true, so the method returns false and
        // leaves the selection at 4.
        if(moguNumMax <= (currentMogu + 1)) {
            return false;
        } else {
            SetCurrentMogu(currentMogu + 1);
            return true;
        }
    }

    public bool decreaseCurrentMoguNum()
    {
        // Returns false when the selection is already at 0, so the index never goes below zero
        // through this path.
        if(0 >= currentMogu) {
            return false;
        } else {
            SetCurrentMogu(currentMogu - 1);
            return true;
        }
    }


    public Vector2 GetAtamaPos()
    {
        // These getters dereference GetCurrentMogu() directly, so they need a current mogu to
        // exist or they throw a NullReferenceException.
        return GetCurrentMogu().Accessory.AtamaPos;
    }

    public Vector2 GetSenakaPos()
    {
        return GetCurrentMogu().Accessory.SenakaPos;
    }

    public Vector2 GetKaradaPos()
    {
        return GetCurrentMogu().Accessory.KaradaPos;
    }

    public Vector2 GetAtamaScale()
    {
        return GetCurrentMogu().Accessory.AtamaScale;
    }

    public Vector2 GetSenakaScale()
    {
        return GetCurrentMogu().Accessory.SenakaScale;
    }

    public Vector2 GetKaradaScale()
    {
        return GetCurrentMogu().Accessory.KaradaScale;
    }

    public void SetAtamaPos(Vector2 vec)
    {
        // The Vector2 overload makes its change while holding instanceForLock.
        lock(GameDataInstance.instanceForLock) {
            GetCurrentMogu().Accessory.SetAtamaPos(vec);
        }
    }

    public void SetAtamaPos(float x, float y)
    {
        // This overload builds the Vector2 and calls the accessory setter without taking
        // instanceForLock.
        Vector2 vec = new Vector2(x, y);
        GetCurrentMogu().Accessory.SetAtamaPos(vec);
    }

    public void SetSenakaPos(Vector2 vec)
    {
        lock(GameDataInstance.instanceForLock) {
            GetCurrentMogu().Accessory.SetSenakaPos(vec);
        }
    }

    public void SetSenakaPos(float x, float y)
    {
        Vector2 vec = new Vector2(x, y);
        GetCurrentMogu().Accessory.SetSenakaPos(vec);
    }

    public void SetKaradaPos(Vector2 vec)
    {
        lock(GameDataInstance.instanceForLock) {
            GetCurrentMogu().Accessory.SetKaradaPos(vec);
        }
    }

    public void SetKaradaPos(float x, float y)
    {
        Vector2 vec = new Vector2(x, y);
        GetCurrentMogu().Accessory.SetKaradaPos(vec);
    }

    public void SetAtamaScale(Vector2 vec)
    {
        lock(GameDataInstance.instanceForLock) {
            GetCurrentMogu().Accessory.SetAtamaScale(vec);
        }
    }

    public void SetAtamaScale(float x, float y)
    {
        Vector2 vec = new Vector2(x, y);
        GetCurrentMogu().Accessory.SetAtamaScale(vec);
    }

    public void SetSenakaScale(Vector2 vec)
    {
        lock(GameDataInstance.instanceForLock) {
            GetCurrentMogu().Accessory.SetSenakaScale(vec);
        }
    }

    public void SetSenakaScale(float x, float y)
    {
        Vector2 vec = new Vector2(x, y);
        GetCurrentMogu().Accessory.SetSenakaScale(vec);
    }

    public void SetKaradaScale(Vector2 vec)
    {
        lock(GameDataInstance.instanceForLock) {
            GetCurrentMogu().Accessory.SetKaradaScale(vec);
        }
    }

    public void SetKaradaScale(float x, float y)
    {
        Vector2 vec = new Vector2(x, y);
        GetCurrentMogu().Accessory.SetKaradaScale(vec);
    }

    public bool SetCurrentMogu(int num)
    {
        lock(GameDataInstance.instanceForLock) {
            // Rejects a negative num or one above moguNumMax and returns false without changing
            // currentMogu.
            if(num < 0 || num > moguNumMax) {
                return false;
            }
            currentMogu = num;
            return true;
        }
    }

    public bool SetMoguId(int no, int id)
    {
        lock(GameDataInstance.instanceForLock) {
            // Accepts no from 0 to moguNumMax-1 only, and returns false for an empty slot.
            // Otherwise it returns whatever setIntId reports.
            if(0 > no || moguNumMax <= no) {
                return false;
            }
            if(null == mogu[no]) {
                return false;
            }
            return mogu[no].setIntId(id);
        }
    }

    public bool SetAtamaId(int id)
    {
        lock(GameDataInstance.instanceForLock) {
            // Returns the accessory's own result while the lock is held.
            return GetCurrentMogu().Accessory.SetAtamaId(id);
        }
    }

    public bool SetKaradaId(int id)
    {
        lock(GameDataInstance.instanceForLock) {
            return GetCurrentMogu().Accessory.SetKaradaId(id);
        }
    }

    public bool SetSenakaId(int id)
    {
        lock(GameDataInstance.instanceForLock) {
            return GetCurrentMogu().Accessory.SetSenakaId(id);
        }
    }

    public int GetAtamaId()
    {
        return GetCurrentMogu().Accessory.AtamaId;
    }
    public int GetKaradaId()
    {
        return GetCurrentMogu().Accessory.KaradaId;
    }
    public int GetSenakaId()
    {
        return GetCurrentMogu().Accessory.SenakaId;
    }



    public void AddShokuzaiItem(int id, int num)
    {
        // An out-of-range id or a num of zero or less is ignored. Otherwise the count grows and is
        // capped at shokuzaiItemMax; for example, 95 + 10 with a max of 99 gives 99.
        if(id < 0 || id >= shokuzaiItemKindMax) {
            return;   //エラー
        }
        if(num <= 0) {
            return;   //エラー
        }
        lock(GameDataInstance.instanceForLock) {
            shokuzaiItem[id] += num;
            if(shokuzaiItem[id] >= shokuzaiItemMax) {
                shokuzaiItem[id] = shokuzaiItemMax;
            }
        }
    }
    public void AddZokuseiItem(int id, int num)
    {
        // Follows the same rules as AddShokuzaiItem, but uses zokuseiItemKindMax and the cap
        // zokuseiItemMax.
        if(id < 0 || id >= zokuseiItemKindMax) {
            return;   //エラー
        }
        if(num <= 0) {
            return;   //エラー
        }
        lock(GameDataInstance.instanceForLock) {
            zokuseiItem[id] += num;
            if(zokuseiItem[id] >= zokuseiItemMax) {
                zokuseiItem[id] = zokuseiItemMax;
            }
        }
    }

    private void addDrink(int no, int num)
    {
        // Only the upper bound of no is checked. A count above itemMax is pulled back to itemMax,
        // and a count exactly equal to it is left as it is.
        if(no >= drinkKindMax) {
            return;
        }
        if(num <= 0) {
            return;              //エラー
        }
        lock(GameDataInstance.instanceForLock) {
            drink[no] += num;
            if(drink[no] > itemMax) {
                drink[no] = itemMax;
            }
        }
    }

    public void AddRecipeDrink(int no, int num)
    {
        // Updates the count through the DrinkRecipe member rather than drinkRecipe, with the same
        // itemMax cap.
        if(no >= drinkKindMax) {
            return;
        }
        if(num <= 0) {
            return;              //エラー
        }
        lock(GameDataInstance.instanceForLock) {
            DrinkRecipe[no] += num;
            if(DrinkRecipe[no] > itemMax) {
                DrinkRecipe[no] = itemMax;
            }
        }
    }

    public void AddExFood(int no, int num)
    {
        // A negative num is allowed here, so this method can also remove items. The result is
        // clamped to the range 0 to itemMax; for example, 3 + (-5) ends at 0.
        if(no >= exFoodKindMax) {
            return;
        }
        lock(GameDataInstance.instanceForLock) {
            ExFoodRecipe[no] += num;
            if(ExFoodRecipe[no] > itemMax) {
                ExFoodRecipe[no] = itemMax;
            }
            if(ExFoodRecipe[no] < 0) {
                ExFoodRecipe[no] = 0;
            }
        }
    }

    public void UseShokuzaiItem(int id, int num)
    {
        if(id < 0 || id >= shokuzaiItemKindMax) {
            return;   //エラー
        }
        if(num <= 0) {
            return;   //エラー
        }
        lock(GameDataInstance.instanceForLock) {
            // The count is lowered and floored at 0. For example, holding 2 and using 5 leaves 0
            // rather than -3.
            shokuzaiItem[id] -= num;
            if(shokuzaiItem[id] < 0) {
                shokuzaiItem[id] = 0;
            }
        }
    }
    public void UseZokuseiItem(int id, int num)
    {
        if(id < 0 || id >= zokuseiItemKindMax) {
            return;   //エラー
        }
        if(num <= 0) {
            return;   //エラー
        }
        lock(GameDataInstance.instanceForLock) {
            // Uses the same bounds checks and zero floor as UseShokuzaiItem, applied to the
            // zokuseiItem counts.
            zokuseiItem[id] -= num;
            if(zokuseiItem[id] < 0) {
                zokuseiItem[id] = 0;
            }
        }
    }

    private void UseDrink(int no, int num)
    {
        if(no >= drinkKindMax) {
            return;
        }
        if(num <= 0) {
            return;              //エラー
        }
        lock(GameDataInstance.instanceForLock) {
            // Updates the count through the Drink member, and a result below zero is set back to
            // 0.
            Drink[no] -= num;
            if(Drink[no] < 0) {
                Drink[no] = 0;
            }
        }
    }

    private void UseRecipeDrink(int no, int num)
    {
        if(no >= drinkKindMax) {
            return;
        }
        if(num <= 0) {
            return;              //エラー
        }
        lock(GameDataInstance.instanceForLock) {
            // Same floor-at-zero rule as the other use methods, applied to the recipe drink
            // counts.
            DrinkRecipe[no] -= num;
            if(DrinkRecipe[no] < 0) {
                DrinkRecipe[no] = 0;
            }
        }
    }

    private void UseRecipeExFood(int no, int num)
    {
        if(no >= exFoodKindMax) {
            return;
        }
        if(num <= 0) {
            return;              //エラー
        }
        lock(GameDataInstance.instanceForLock) {
            // A result below zero is set to 0. Unlike AddExFood, this method ignores a num of zero
            // or less.
            ExFoodRecipe[no] -= num;
            if(ExFoodRecipe[no] < 0) {
                ExFoodRecipe[no] = 0;
            }
        }
    }


}
