/*
 * Holds one player's progress in a partial UserData that derives from AppSerializable: item and
 * dish counts, recipe and encyclopedia records, memories, events, settings, achievements, a fixed
 * roster of Mogu objects and many play-statistic counters. Awake has to run first, because it
 * allocates every array at the sizes given by the static limits and fills each object array with
 * new instances. InitData and InitMoguData then write starting values into some of those slots. In
 * this part, the statistic counters change only through the Add* methods and ResetRenjituCount,
 * which take GameDataInstance.instanceForLock and stop at int.MaxValue, while their getters read
 * the fields without the lock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UserData : AppSerializable
{
    //---
    public int InterstitialWaitCount;
    public static bool DbgAdmobHideFlag;
    public int InterstitialWaitCountNum = 5;
    public int InterstitialMinMoguNum = 10;
    //---

    public const int MoguEggOffset = 100;

    public bool HukugenFlag;


    //外部から読み込まれたデータ内容
    public byte[] RawSaveData;

    //巻き戻しフラグ
    public bool IsMakimodori;

    public bool PankiaFlag;

    //更新データがあるかないか
    public bool IsKoushin;
    //もぐらコンプリートのお知らせフラグ
    public bool IsKouhsinMoguZukan;
    //バージョン差異エラー
    public bool IsExtDataLostError;
    public int ExtDataErrorCode;

    public string ExtDataVersion = string.Empty;

    //セーブデータのバージョン
    public int SaveDataVersion;

    //もぐらプラスフラグ
    public bool IsMoguPlus01;

    //もぐらプラス追加ＤＬＣフラグ
    public bool IsUseDLC;

    private bool IsUseBC;
    //おしらせ表示済みフラグ
    private bool IsBCEndOshiraseDone = true;

    public bool IsStuffItemInfo_1_Done;
    public bool IsStuffItemInfo_2_Done;

    //現在選択中のサーバID
    public int ServerId = ExternalDataLoader.ServerPath.Length - 1;

    private int version = 69;
    //----

    private SystemScene systemScene;

    //ポケットにいるモグ
    private List<Mogu> mogu;

    //おっちゃんの音声を聞いたか
    private bool isOpeningDone;

    //調合レシピが解放されたか
    public bool IsRecipeAvailable { get; set; }
	
	//お店に入店した回数
    private int omiseEnterCount;

    public bool IsFirstOmiseEnterDone { get; set; }		//初入店済みか

    //ウルが新しくでた時のフラグ起動
    public bool IsCheckedFirstUruMark { get; set; }


    //初レシピ作成かどうか
    public bool IsCheckedFirstRecipeMark { get; set; }

    //初レシピ完成かどうか
    public bool IsFirstRecipeDone { get; set; }


    //初レシピお知らせかフラグ
    public bool IsFirstRecipeOshiraseDone { get; set; }


    //新しいレシピ出来たかのフラグ
    public bool NewRecipeFlag { get; set; }


    //新しいレシピ見たかフラグ
    public bool NewRecipeLookFlag { get; set; }


    //現在調合しているレシピ
    public int CurrentRecipe { get; set; }

    /// <summary>
    /// Index of the selected Mogu in the mogu list. Awake sets it to 0, and it is read-only from
    /// outside through CurrentMogu.
    /// </summary>
    private int currentMogu; //現在選択中のモグ
	

    //材料アイテム
    private int[] shokuzaiItem;

    //健康アイテム
    private int[] kenkouItem;

    //能力アイテム
    private int[] nouryokuItem;

    //属性アイテム
    private int[] zokuseiItem;

    //料理
    private int[] ryouri;
    //飲み物
    private int[] drink;
    //飲み物レシピ
    private int[] drinkRecipe;
    //春料理
    private int[] ryouriS1;

    //夏料理
    private int[] ryouriS2;

    //秋料理
    private int[] ryouriS3;

    //冬料理
    private int[] ryouriS4;

    //レシピ開放状態
    private int[] ryouriRecipe;
    //ExFoodレシピ
    private int[] exFoodRecipe;

    /// <summary>
    /// Awake sizes all three info arrays at recipeKindMax (512), including the drink and ExFood
    /// ones, and puts a new CRecipeInfo in every slot, so no element is null once Awake has run.
    /// </summary>
    private CRecipeInfo[] recipeRyouriInfo;	//レシピ情報
    private CRecipeInfo[] recipeDrinkInfo;	//レシピ情報
    private CRecipeInfo[] recipeExFoodInfo;	//レシピ情報
    //調合系変数---ここまで

    //鍋
    private Nabe nabe;
    /// <summary>
    /// Has five slots, the same count written as a literal in Awake. Awake sets every slot to -1,
    /// the value it also gives CurrentRecipe.
    /// </summary>
    public int[] OmiseRyouriNo;     //お店の料理提供リスト

    //図鑑系変数---ここから
    //もぐら図鑑用
    private MoguZukanDataList moguZukanDataList;

    //料理図鑑用
    private RyouriZukanData[] ryouriZukanDataListNormal;
    //料理図鑑用春
    private RyouriZukanData[] ryouriZukanDataListSeason1;
	
	//料理図鑑用夏
	private RyouriZukanData[] ryouriZukanDataListSeason2;
	
	//料理図鑑用秋
	private RyouriZukanData[] ryouriZukanDataListSeason3;
	
	//料理図鑑用冬
	private RyouriZukanData[] ryouriZukanDataListSeason4;
	
	//料理図鑑用レシピ
	private RyouriZukanData[] ryouriZukanDataListRecipe;
	//図鑑系変数---ここまで

	//思い出系変数---ここから
	//思い出データ用；
	public const int EventNumMax = 64;		//思い出イベント最大数
    public const int QuestNumMaxBeforeVer0x00000034	= 10;		//クエスト数
    /// <summary>
    /// Awake creates this many CQuest objects (20) for each of the EventNumMax events, so every
    /// CEvent.Quest array must hold at least 20 entries.
    /// </summary>
    public const int QuestNumMax			= 20;		//クエスト数

    /// <summary>
    /// Awake fills all memoryNumMax (1000) entries with new MemorySaveData objects, so indexes 0 to
    /// 999 are valid and not null.
    /// </summary>
    private MemorySaveData[] memorySaveDataList;	//思い出データ用

    public const int omiseEnterCountMax = int.MaxValue;		//omiseEnterCountの最大値

    public const int MapNum = 1;                // マップ最大数
    public const int MokutekichiNumMax = 10;
    public const int IntMax = 2147483647; //int最大値
    /// <summary>
    /// Equals the base value of 5 that the moguNumMax getter starts from before adding one for
    /// IsMoguPlus01.
    /// </summary>
    public const int moguNumMaxDef = 5; //モグラ最大値（デフォルト）

    static System.Func<bool> amg;

    //思い出系変数---ここまで
    //ユーザーデータ用

    public static float DbgKuuhukuRate = 1;

    //探索のタイム　デバッグ用
    public static EnumDbgTansakuTime DbgTansakuFlg = EnumDbgTansakuTime.Default;
    /// <summary>
    /// Awake sets every element of these four arrays to 1 using loops with literal bounds 3, 10, 6
    /// and 25. If a length here changes, the matching loop bound must change too: a shorter array
    /// makes the loop throw IndexOutOfRangeException, and a longer one leaves its extra elements at
    /// 0.
    /// </summary>
    public float[] DbgAmb = new float[3];
    public float[] DbgBgm = new float[10];
    public float[] DbgJng = new float[6];
    public float[] DbgSe = new float[25];

    /// <summary>
    /// Replaced with a new ConfigSaveData in Awake. ConfigSaveDataProp can swap it for another
    /// instance.
    /// </summary>
    private ConfigSaveData configData;		//設定データ管理用

    private AchievementSaveData achievementData;		//成果管理系変数

    /// <summary>
    /// Awake always creates this many Mogu objects (9). That is more than moguNumMax allows, which
    /// is 5, or 6 with IsMoguPlus01.
    /// </summary>
    public static readonly int moguNumMaxSave = 9;	//モグラ最大値（通常データ上の）

    public static readonly int maxTeku = 99999999;
    public static readonly int shokuzaiItemMax = 999;
    public static readonly int zokuseiItemMax = 999;
    public static readonly int itemMax = 999;
    /// <summary>
    /// These limits set the array lengths in Awake: ryouriKindMax for ryouri and the normal
    /// encyclopedia, seasonRyouriKindMax for the four season arrays of each kind, and recipeKindMax
    /// for ryouriRecipe, the recipe encyclopedia and the three recipe info arrays.
    /// </summary>
    public static readonly int ryouriKindMax = 512;
    public static readonly int seasonRyouriKindMax = 256;
    public static readonly int recipeKindMax = 512;
    public static readonly int memoryNumMaxBeforeVer0x00000035 = 100;
    public static readonly int memoryNumMax = 1000; 	//メモリーアルバム一覧最大数
    public static readonly int drinkKindMax = 64;
    public static readonly int exFoodKindMax = 512; //ExFoodレシピ最大数
    /// <summary>
    /// Length of shokuzaiItem. zokuseiItem uses zokuseiItemKindMax, 16.
    /// </summary>
    public static readonly int shokuzaiItemKindMax = 256;
    public static readonly int zokuseiItemKindMax = 16;
    public static readonly int nabeNakamiMax = 99;
    /// <summary>
    /// Awake builds an egg grid of EggNumMax × EggMoguNumMax, which is 64 × 100 = 6400
    /// MoguZukanData objects.
    /// </summary>
    public static readonly int EggMoguNumMax = 100;
    public static readonly int EggNumMax = 64;

    //おっちゃんの音声を聞いたか
    public bool IsOpeningDone	//アクセス関数
    {

        get { return isOpeningDone; }
        set { isOpeningDone = value; }
    }
    public CScrollParam ScrollParam = new CScrollParam();

    //---------
    //増加分
    public int MoguUpdateVersion
    {
        // Starts at -1 through its field initializer. There is no setter in this part.
        get { return moguUpdateVersion; }
    }

    /// <summary>
    /// This getter and the ones that follow read their counters without the lock that the Add*
    /// methods take.
    /// </summary>
    public int TekuKasegi
    {
        get { return tekuKasegi; }
    }

    public int HirottaShokuzai
    {
        get { return hirottaShokuzai; }
    }

    public int RyouriAgetaCount
    {
        get { return ryouriAgetaCount; }
    }

    public int DrinkAgetaCount
    {
        get { return drinkAgetaCount; }
    }

    public int RecipeRyouriAgetaCount
    {
        get { return recipeRyouriAgetaCount; }
    }

    public int RecipeDrinkAgetaCount
    {
        get { return recipeDrinkAgetaCount; }
    }

    public int RecipeExFoodAgetaCount
    {
        get { return recipeExFoodAgetaCount; }
    }

    public int KamauCount
    {
        get { return kamauCount; }
    }

    public int StuffItemGetCount
    {
        get { return stuffItemGetCount; }
    }

    public int HakenCount
    {
        get { return hakenCount; }
    }

    public int TamagoCount
    {
        get { return tamagoCount; }
    }

    public int BaikyakuTuujouShokuzaiCount
    {
        get { return baikyakuTuujouShokuzaiCount; }
    }

    public int BaikyakuZokuseiShokuzaiCount
    {
        get { return baikyakuZokuseiShokuzaiCount; }
    }

    public int BaikyakuDrinkCount
    {
        get { return baikyakuDrinkCount; }
    }

    public int BaikyakuExFoodCount
    {
        get { return baikyakuExFoodCount; }
    }

    public int KounyuuCount
    {
        get { return kounyuuCount; }
    }

    public int UrikireCount
    {
        get { return urikireCount; }
    }

    public int RecipeDrinkSakuseiCount
    {
        get { return recipeDrinkSakuseiCount; }
    }

    public int RecipeExFoodSakuseiCount
    {
        get { return recipeExFoodSakuseiCount; }
    }

    public int RecipeRyouriSakuseiCount
    {
        get { return recipeRyouriSakuseiCount; }
    }

    public int HaruRyouriCount
    {
        get { return haruRyouriCount; }
    }

    public int NatuRyouriCount
    {
        get { return natuRyouriCount; }
    }

    public int AkiRyouriCount
    {
        get { return akiRyouriCount; }
    }

    public int HuyuRyouriCount
    {
        get { return huyuRyouriCount; }
    }

    public int ObachanTapCount
    {
        get { return obachanTapCount; }
    }

    public int RenjituPlayCount
    {
        get { return renjituPlayCount; }
    }

    public int OmoideCount
    {
        get { return omoideCount; }
    }


	/**
	 * 料理獲得数をインクリメントする.
	 */
	public void AddRyouriAgetaCount()
    {
        // Takes GameDataInstance.instanceForLock, the lock shared by every counter method here, so
        // two threads incrementing at once do not lose an update.
        lock (GameDataInstance.instanceForLock)
        {
            // Once the counter equals int.MaxValue the test fails and the value stays there
            // instead of wrapping to int.MinValue. Every Add*Count method below follows this same
            // pattern.
            if (int.MaxValue > ryouriAgetaCount)
            {
                ryouriAgetaCount++;
            }
        }
    }

	/**
	 * 飲み物獲得数をインクリメントする.
	 */
	public void AddDrinkAgetaCount()
    {
        // Same locked increment, capped at int.MaxValue, as AddRyouriAgetaCount.
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > drinkAgetaCount)
            {
                drinkAgetaCount++;
            }
        }
    }

	/**
	 * 料理レシピ獲得数をインクリメントする.
	 */
	public void AddRecipeRyouriAgetaCount()
    {
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > recipeRyouriAgetaCount)
            {
                recipeRyouriAgetaCount++;
            }
        }
    }

	/**
	 * 飲み物レシピ獲得数をインクリメントする.
	 */
	public void AddRecipeDrinkAgetaCount()
    {
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > recipeDrinkAgetaCount)
            {
                recipeDrinkAgetaCount++;
            }
        }
    }

	/**
	 * Exフードレシピ獲得数をインクリメントする.
	 */
	public void AddRecipeExFoodAgetaCount()
    {
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > recipeExFoodAgetaCount)
            {
                recipeExFoodAgetaCount++;
            }
        }
    }

	/**
	 * くうカウントをインクリメントする.
	 */
	public void AddKamauCount()
    {
        // Same locked increment, capped at int.MaxValue, as AddRyouriAgetaCount.
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > kamauCount)
            {
                kamauCount++;
            }
        }
    }

	/**
	 * 材料獲得カウントをインクリメントする.
	 */
	public void AddStuffItemGetCount()
    {
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > stuffItemGetCount)
            {
                stuffItemGetCount++;
            }
        }
    }

	/**
	 * 派遣回数をインクリメントする.
	 */
	public void AddHakenCount()
    {
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > hakenCount)
            {
                hakenCount++;
            }
        }
    }

	/**
	 * 卵入手回数をインクリメントする.
	 */
	public void AddTamagoCount()
    {
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > tamagoCount)
            {
                tamagoCount++;
            }
        }
    }

    /**
	 * テクを加算する.
	 * @param	i テク
	 */
    public void AddTekuKasegi(int i)
    {
        // The amount-based adders use the same lock as the counters but add a caller-supplied
        // amount.
        lock (GameDataInstance.instanceForLock)
        {
            // Adds only when the sum compares below int.MaxValue; otherwise the counter is set to
            // int.MaxValue. Example: with tekuKasegi at 2147483600, adding 40 gives 2147483640 and
            // takes the first branch, while adding 47 gives exactly int.MaxValue and takes the
            // else branch.
            if (int.MaxValue > tekuKasegi + i)
            {
                tekuKasegi += i;
            }
            else
            {
                tekuKasegi = int.MaxValue;
            }
        }
    }

	/**
	 * 拾った食材数を加算する.
	 * @param	sellNum 数
	 */
	public void AddHirottaShokuzai(int sellNum)
    {
        lock (GameDataInstance.instanceForLock)
        {
            // Same add-or-set-to-int.MaxValue rule as AddTekuKasegi, applied to hirottaShokuzai.
            if (int.MaxValue > hirottaShokuzai + sellNum)
            {
                hirottaShokuzai += sellNum;
            }
            else
            {
                hirottaShokuzai = int.MaxValue;
            }
        }
    }

	/**
	 * 通常食材売却数を加算する.
	 * @param	sellNum 売却数
	 */
	public void AddBaikyakuTuujouShokuzaiCount(int sellNum)
    {
        lock (GameDataInstance.instanceForLock)
        {
            // Same add-or-set-to-int.MaxValue rule as AddTekuKasegi. The three sale counters below
            // follow it too.
            if (int.MaxValue > baikyakuTuujouShokuzaiCount + sellNum)
            {
                baikyakuTuujouShokuzaiCount += sellNum;
            }
            else
            {
                baikyakuTuujouShokuzaiCount = int.MaxValue;
            }
        }
    }

	/**
	 * 属性食材売却数を加算する.
	 * @param	sellNum 売却数
	 */
	public void AddBaikyakuZokuseiShokuzaiCount(int sellNum)
    {
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > baikyakuZokuseiShokuzaiCount + sellNum)
            {
                baikyakuZokuseiShokuzaiCount += sellNum;
            }
            else
            {
                baikyakuZokuseiShokuzaiCount = int.MaxValue;
            }
        }
    }

	/**
	 * 飲み物売却数を加算する.
	 * @param	sellNum 売却数
	 */
	public void AddBaikyakuDrinkCount(int sellNum)
    {
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > baikyakuDrinkCount + sellNum)
            {
                baikyakuDrinkCount += sellNum;
            }
            else
            {
                baikyakuDrinkCount = int.MaxValue;
            }
        }
    }

	/**
	 * Exフード売却数を加算する.
	 * @param	sellNum 売却数
	 */
	public void AddBaikyakuExFoodCount(int sellNum)
    {
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > baikyakuExFoodCount + sellNum)
            {
                baikyakuExFoodCount += sellNum;
            }
            else
            {
                baikyakuExFoodCount = int.MaxValue;
            }
        }
    }

	/**
	 * 購入回数をインクリメントする.
	 */
	public void AddKounyuuCount()
    {
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > kounyuuCount)
            {
                kounyuuCount++;
            }
        }
    }

	/**
	 * 売り切れ回数をインクリメントする.
	 */
	public void AddUrikireCount()
    {
        // Same locked increment, capped at int.MaxValue, as AddRyouriAgetaCount.
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > urikireCount)
            {
                urikireCount++;
            }
        }
    }

	/**
	 * 料理レシピ作成回数をインクリメントする.
	 */
	public void AddRecipeRyouriSakuseiCount()
    {
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > recipeRyouriSakuseiCount)
            {
                recipeRyouriSakuseiCount++;
            }
        }
    }

	/**
	 * 飲み物レシピ作成回数をインクリメントする.
	 */
	public void AddRecipeDrinkSakuseiCount()
    {
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > recipeDrinkSakuseiCount)
            {
                recipeDrinkSakuseiCount++;
            }
        }
    }

	/**
	 * Exフードレシピ作成回数をインクリメントする.
	 */
	public void AddRecipeExFoodSakuseiCount()
    {
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > recipeExFoodSakuseiCount)
            {
                recipeExFoodSakuseiCount++;
            }
        }
    }

	/**
	 * 春料理調合回数をインクリメントする.
	 */
	public void AddHaruRyouriCount()
    {
        // The four seasonal counters share the locked increment capped at int.MaxValue.
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > haruRyouriCount)
            {
                haruRyouriCount++;
            }
        }
    }

	/**
	 * 夏料理調合回数をインクリメントする.
	 */
	public void AddNatuRyouriCount()
    {
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > natuRyouriCount)
            {
                natuRyouriCount++;
            }
        }
    }

	/**
	 * 秋料理調合回数をインクリメントする.
	 */
	public void AddAkiRyouriCount()
    {
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > akiRyouriCount)
            {
                akiRyouriCount++;
            }
        }
    }

	/**
	 * 冬料理調合回数をインクリメントする.
	 */
	public void AddHuyuRyouriCount()
    {
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > huyuRyouriCount)
            {
                huyuRyouriCount++;
            }
        }
    }

	/**
	 * おばちゃんタップ回数をインクリメントする.
	 */
	public void AddObachanTapCount()
    {
        lock (GameDataInstance.instanceForLock)
        {
            // Same locked increment, capped at int.MaxValue, as AddRyouriAgetaCount.
            if (int.MaxValue > obachanTapCount)
            {
                obachanTapCount++;
            }
        }
    }

	/**
	 * 連日遊び回数をインクリメントする.
	 */
	public void AddRenjituPlayCount()
    {
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > renjituPlayCount)
            {
                renjituPlayCount++;
            }
        }
    }

	/**
	 * 連日遊び回数をリセットする.
	 */
	public void ResetRenjituCount()
    {
        // Uses the same lock as the increments, so a reset and an AddRenjituPlayCount cannot
        // interleave.
        lock (GameDataInstance.instanceForLock)
        {
            // Resets to 1, not 0, matching the field's starting value of 1.
            renjituPlayCount = 1;
        }
    }

	/**
	 * 思い出回数をインクリメントする.
	 */
	public void AddOmoideCount()
    {
        lock (GameDataInstance.instanceForLock)
        {
            if (int.MaxValue > omoideCount)
            {
                omoideCount++;
            }
        }
    }

	/**
	 * ドリンク飲んだ回数データをインクリメントする.
	 */
	public void AddDrinkCount(DrinkCount.DrinkKind kind)
    {
        lock (GameDataInstance.instanceForLock)
        {
            // The counting itself is done by drinkCountData. This method only adds the shared lock
            // around that call.
            drinkCountData.AddDrinkCount(kind);
        }
    }
	
	/// <summary>
	/// Returns the field without taking the lock that AddDrinkCount holds while it writes.
	/// </summary>
	public DrinkCount DrinkCountData
    {
        get { return drinkCountData; }
    }

	/**
	 * パラメータ回復回数データをインクリメントする.
	 */
	public void AddParamCount(ParamCount.ParamKind kind, int n)
    {
        lock (GameDataInstance.instanceForLock)
        {
            // Passes kind and n on to paramCountData while holding the shared lock, like
            // AddDrinkCount.
            paramCountData.AddParamCount(kind, n);
        }
    }

	public ParamCount ParamCountData
    {
        get { return paramCountData; }
    }

	/**
	 * 派遣時間を加算する.
	 */
	public void AddHakenSeconds(int sec)
    {
        lock (GameDataInstance.instanceForLock)
        {
            // Uses the same add-or-set-to-int.MaxValue rule as AddTekuKasegi. Example: with
            // hakenSeconds at 100, adding 3600 gives 3700.
            if (int.MaxValue > hakenSeconds + sec)
            {
                hakenSeconds += sec;
            }
            else
            {
                hakenSeconds = int.MaxValue;
            }
        }
    }

	public int HakenSeconds
    {
        get { return hakenSeconds; }
    }

	/// <summary>
	/// Returns the MapHakenCount created by the field initializer. No method in this part changes
	/// it.
	/// </summary>
	public MapHakenCount MapHakenCountData
    {
        get { return mapHakenCountData; }
    }

    //----
    public int Teku { get; set; } //TEKU保管高

    /// <summary>
    /// Every statistic counter starts at 0 except renjituPlayCount, which starts at 1.
    /// </summary>
    private int tekuKasegi = 0;         //ワーク TEKU稼ぎ
    private int hirottaShokuzai = 0;    //ワーク 拾った食材
    private int ryouriAgetaCount = 0;        //ワーク 料理をあげた回数 
    private int drinkAgetaCount = 0;        //ワーク 飲み物をあげた回数 
    private int recipeRyouriAgetaCount = 0;        //ワーク 料理レシピを獲得した回数 
    private int recipeDrinkAgetaCount = 0;        //ワーク 飲み物レシピを獲得した回数 
    private int recipeExFoodAgetaCount = 0;        //ワーク Exフードレシピを獲得した回数 
    private int kamauCount = 0;        //ワーク くう回数 
    private int stuffItemGetCount = 0;        //ワーク 材料を獲得した回数 
    private int hakenCount = 0;        //ワーク 派遣した回数 
    private int tamagoCount = 0;        //ワーク たまごを入手した回数 
    private int baikyakuTuujouShokuzaiCount = 0;        //ワーク 通常食材を売却した回数 
    private int baikyakuZokuseiShokuzaiCount = 0;        //ワーク 属性食材を売却した回数 
    private int baikyakuDrinkCount = 0;        //ワーク 飲み物を売却した回数 
    private int baikyakuExFoodCount = 0;        //ワーク Exフードを売却した回数 
    private int kounyuuCount = 0;        //ワーク 購入した回数
    private int urikireCount = 0;        //ワーク 売り切れ回数
    private int recipeRyouriSakuseiCount = 0;        //ワーク 料理レシピ作成回数
    private int recipeDrinkSakuseiCount = 0;        //ワーク 飲み物レシピ作成回数
    private int recipeExFoodSakuseiCount = 0;        //ワーク Exフードレシピ作成回数
    private int haruRyouriCount = 0;        //ワーク 春料理調合回数 
    private int natuRyouriCount = 0;        //ワーク 夏料理調合回数 
    private int akiRyouriCount = 0;        //ワーク 秋料理調合回数 
    private int huyuRyouriCount = 0;        //ワーク 冬料理調合回数 
    private int obachanTapCount = 0;       // おばちゃんタップ回数
    /// <summary>
    /// Starts at 1, the same value ResetRenjituCount writes back.
    /// </summary>
    private int renjituPlayCount = 1; 		// 連日遊び回数
    private int omoideCount = 0;    // 思い出回数

    /// <summary>
    /// These count objects are created when the UserData is constructed, not in Awake, so they
    /// exist even before Awake runs.
    /// </summary>
    private DrinkCount drinkCountData = new DrinkCount();	//ドリンク飲んだ回数データ
    private ParamCount paramCountData = new ParamCount();	//パラメータ回復回数データ
    private int hakenSeconds = 0;	//派遣時間
    private MapHakenCount mapHakenCountData = new MapHakenCount();	//各マップで派遣完了した回数データ


    //---
    public DateTime PrevSaveTime { get; set; } //セーブ時間
    public DateTime PrevReijituCheckTime { get; set; } //連日遊びチェック時間
    public DateTime PrevOmiseTime { get; set; }  //お店に入った最後の時間
    public EnumParam OmiseZokusei { get; set; }  // お店の属性
    public bool IsRestored;
    public int NowSeconds;
    public int MogumonNum { get; set; } //持ってるモグらの数

    /// <summary>
    /// Starting value read by the MoguUpdateVersion getter.
    /// </summary>
    private int moguUpdateVersion = -1;

    /// <summary>
    /// DateTime.MinValue is the starting value until something assigns a real time.
    /// </summary>
    public DateTime LastServerBackUp = DateTime.MinValue;

    /// <summary>
    /// Created at construction. Nothing in this part reads it.
    /// </summary>
    private CStory storyInfo = new CStory();
    //------
    //料理
    public int[] Ryouri { get { return ryouri; } }

    //飲み物
    public int[] Drink { get { return drink; } }

    //飲み物レシピ
    public int[] DrinkRecipe { get { return drinkRecipe; } }

    //春料理
    public int[] RyouriS1 { get { return ryouriS1; } }

    //夏料理
    public int[] RyouriS2 { get { return ryouriS2; } }

    //秋料理
    public int[] RyouriS3 { get { return ryouriS3; } }

    //冬料理
    public int[] RyouriS4 { get { return ryouriS4; } }

    //レシピ開放状態
    public int[] RyouriRecipe { get { return ryouriRecipe; } }


    //ExFoodレシピ
    public int[] ExFoodRecipe { get { return exFoodRecipe; } }


    /// <summary>
    /// Like the int[] properties above, this returns the field's array reference, so callers change
    /// UserData's contents in place. Having no setter, it lets only this class replace the array
    /// itself.
    /// </summary>
    public CRecipeInfo[] RecipeRyouriInfo { get { return recipeRyouriInfo; } }//レシピ情報

    public CRecipeInfo[] RecipeDrinkInfo { get { return recipeDrinkInfo; } }//レシピ情報

    public CRecipeInfo[] RecipeExFoodInfo { get { return recipeExFoodInfo; } }//レシピ情報

    //調合系変数---ここまで

    //鍋
    public Nabe NabeProp
    {
        // Returns the Nabe that Awake creates, so it is null until Awake has run.
        get { return nabe; }
    }

    //属性
    public int[] ZokuseiItem { get { return zokuseiItem; } }

    //材料
    public int[] ShokuzaiItem { get { return shokuzaiItem; } }

    //能力
    public int[] NouryokuItem { get { return nouryokuItem; } }

    //健康
    public int[] KenkouItem { get { return kenkouItem; } }

    //---
    //イベント情報
    private CEvent[] eventSaveData;
    /// <summary>
    /// Returns the EventNumMax-long array that Awake fills with CEvent objects, each with its
    /// quests already created.
    /// </summary>
    public CEvent[] EventSaveDataProp { get { return eventSaveData; } }

    //図鑑系
    public MoguZukanDataList MoguZukanDataList
    {
        // The setter replaces the whole list, including the egg grid that Awake built.
        get { return moguZukanDataList; }
        set { moguZukanDataList = value; }
    }
    public RyouriZukanData[] RyouriZukanDataListNormal
    {
        // These setters accept any array as it is, so a replacement of a different length changes
        // what indexes callers can use.
        get { return ryouriZukanDataListNormal; }
        set { ryouriZukanDataListNormal = value; }
    }
    public RyouriZukanData[] RyouriZukanDataListSeason1
    {
        get { return ryouriZukanDataListSeason1; }
        set { ryouriZukanDataListSeason1 = value; }
    }
    public RyouriZukanData[] RyouriZukanDataListSeason2
    {
        get { return ryouriZukanDataListSeason2; }
        set { ryouriZukanDataListSeason2 = value; }
    }
    public RyouriZukanData[] RyouriZukanDataListSeason3
    {
        get { return ryouriZukanDataListSeason3; }
        set { ryouriZukanDataListSeason3 = value; }
    }
    public RyouriZukanData[] RyouriZukanDataListSeason4
    {
        get { return ryouriZukanDataListSeason4; }
        set { ryouriZukanDataListSeason4 = value; }
    }
    public RyouriZukanData[] RyouriZukanDataListRecipe
    {
        get { return ryouriZukanDataListRecipe; }
        set { ryouriZukanDataListRecipe = value; }
    }

    public MemorySaveData[] MemorySaveDataList	//思い出データアクセス
    {
        // A replacement array through this setter need not have memoryNumMax entries.
        get { return memorySaveDataList; }
        set { memorySaveDataList = value; }
    }

    public ConfigSaveData ConfigSaveDataProp
    {	//設定アクセス
        get { return configData; }
        set { configData = value; }
    }

    public AchievementSaveData AchievementSaveDataProp
    {	//成果アクセス
        // Awake assigns a new AchievementSaveData. This setter can replace it afterwards.
        get { return achievementData; }
        set { achievementData = value; }
    }

    public int moguNumMax
    {
        get
        {
            // The result is 5, or 6 when IsMoguPlus01 is true. It does not depend on how many Mogu
            // objects Awake created.
            int mogunummax = 5;
            if (IsMoguPlus01)
                mogunummax += 1;

            return mogunummax;
        }

    }
    public int CurrentMogu
    {//現在選択中のモグ
        get { return currentMogu; }
    }

    //お店に入店した回数を加算
    public void AddOmiseEnterCount()
    {
        // Increments without taking GameDataInstance.instanceForLock, unlike the Add*Count methods
        // above.
        omiseEnterCount++;
        if (omiseEnterCount > omiseEnterCountMax)
        {
            omiseEnterCount = omiseEnterCountMax;
        }
    }

    public int GetOmiseEnterCount()
    {
        return omiseEnterCount;
    }

    /// <summary>
    /// Must run before InitData, InitMoguData or any getter that indexes these arrays, since until
    /// then the arrays and nabe are null. Every call rebuilds all of the state below from scratch.
    /// </summary>
    public void Awake()
    {
        // Clears the shop attribute and the first-recipe and new-recipe flags before the data is
        // rebuilt.
        OmiseZokusei = UserData.EnumParam.None;
        IsFirstRecipeDone = false;
        IsFirstRecipeOshiraseDone = false;
        NewRecipeFlag = false;
        NewRecipeLookFlag = false;

        // Starts empty. The loop at the end of this method adds the moguNumMaxSave entries.
        mogu = new List<Mogu>();//生成
        // GameObject.Find returns null when no active object named SystemScene exists, and
        // GetComponent on that null then throws NullReferenceException, so the scene must already
        // contain that object.
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
        Debug.Log("UserData:setup() start.");
        Debug.Log("*systemScene = " + systemScene);

        // Sized from the kind limits: 256 slots for shokuzaiItem and 16 for zokuseiItem.
        shokuzaiItem = new int[UserData.shokuzaiItemKindMax];
        zokuseiItem = new int[UserData.zokuseiItemKindMax];

        ryouri = new int[ryouriKindMax];
        drink = new int[drinkKindMax];
        drinkRecipe = new int[drinkKindMax];
        ryouriS1 = new int[seasonRyouriKindMax];
        ryouriS2 = new int[seasonRyouriKindMax];
        ryouriS3 = new int[seasonRyouriKindMax];
        ryouriS4 = new int[seasonRyouriKindMax];
        ryouriRecipe = new int[recipeKindMax];
        exFoodRecipe = new int[exFoodKindMax];

        // All three use recipeKindMax (512), even the drink and ExFood info arrays.
        recipeRyouriInfo = new CRecipeInfo[recipeKindMax];
        recipeDrinkInfo = new CRecipeInfo[recipeKindMax];
        recipeExFoodInfo = new CRecipeInfo[recipeKindMax];

        // Fills every slot of the three info arrays in a single pass, since they share one length.
        for (int i = 0; i < UserData.recipeKindMax; i++)
        {
            recipeRyouriInfo[i] = new CRecipeInfo();
            recipeDrinkInfo[i] = new CRecipeInfo();
            recipeExFoodInfo[i] = new CRecipeInfo();
        }
        //---
        //セーブ
        eventSaveData = new CEvent[EventNumMax];

        //図鑑系
        moguZukanDataList = new MoguZukanDataList();

        // Writes egg[0..63] and each egg's mogu[0..99], so the MoguZukanDataList constructor must
        // supply arrays at least that long.
        for (int i = 0; i < UserData.EggNumMax; i++)
        {
            moguZukanDataList.egg[i] = new EggZukanData();
            for (int j = 0; j < UserData.EggMoguNumMax; j++)
            {
                moguZukanDataList.egg[i].mogu[j] = new MoguZukanData();
            }
        }

        // These arrays hold only nulls until the loops below fill them.
        ryouriZukanDataListNormal = new RyouriZukanData[ryouriKindMax];
        ryouriZukanDataListSeason1 = new RyouriZukanData[seasonRyouriKindMax];
        ryouriZukanDataListSeason2 = new RyouriZukanData[seasonRyouriKindMax];
        ryouriZukanDataListSeason3 = new RyouriZukanData[seasonRyouriKindMax];
        ryouriZukanDataListSeason4 = new RyouriZukanData[seasonRyouriKindMax];
        ryouriZukanDataListRecipe = new RyouriZukanData[recipeKindMax];
        memorySaveDataList = new MemorySaveData[memoryNumMax];

        configData = new ConfigSaveData();
        achievementData = new AchievementSaveData();

        //ここで一気生成
        for (int i = 0; i < ryouriKindMax; i++)
        {
            // Creates a RyouriZukanData for every slot, so InitData can set State on indexes 5 and
            // 13 directly.
            ryouriZukanDataListNormal[i] = new RyouriZukanData();
        }
        for (int i = 0; i < seasonRyouriKindMax; i++)
        {
            ryouriZukanDataListSeason1[i] = new RyouriZukanData();
        }
        for (int i = 0; i < seasonRyouriKindMax; i++)
        {
            ryouriZukanDataListSeason2[i] = new RyouriZukanData();
        }
        for (int i = 0; i < seasonRyouriKindMax; i++)
        {
            ryouriZukanDataListSeason3[i] = new RyouriZukanData();
        }
        for (int i = 0; i < seasonRyouriKindMax; i++)
        {
            ryouriZukanDataListSeason4[i] = new RyouriZukanData();
        }
        for (int i = 0; i < recipeKindMax; i++)
        {
            ryouriZukanDataListRecipe[i] = new RyouriZukanData();
        }

        // Fills all 1000 memory entries.
        for (int i = 0; i < memoryNumMax; i++)
        {
            memorySaveDataList[i] = new MemorySaveData();
        }

        for (int i = 0; i < EventNumMax; i++)
        {
            // Creates 64 events with 20 quests each, 1280 CQuest objects in all.
            eventSaveData[i] = new CEvent();
            for (int j = 0; j < QuestNumMax; j++)//クエストもここで作成
                eventSaveData[i].Quest[j] = new CQuest();
        }

        nabe = new Nabe();
        
        // The literal 5 here and in the -1 loop below has to match.
        OmiseRyouriNo = new int[5];

        // C# already zero-fills a new int array, so this loop and the one after it leave the
        // values as they are.
        for (int i = 0; i < shokuzaiItemKindMax; i++)
        {
            shokuzaiItem[i] = 0;
        }

        for (int i = 0; i < UserData.zokuseiItemKindMax; i++)
            zokuseiItem[i] = 0;

        // Marks every shop slot with -1 instead of leaving it at 0.
        for (int i = 0; i < 5; i++) OmiseRyouriNo[i] = -1;

        //実際に持てる最大値でモグラ作成
        for (int i = 0; i < moguNumMaxSave; i++)
        {
            //モグラ作成
            Mogu mogu = new Mogu();
            // Each Mogu is initialised and then given No equal to its list index, 0 to 8, IntId 0
            // and the Taiki dispatch state.
            mogu.InitData();
            mogu.No = i;
            mogu.IntId = 0;
            mogu.HakenState = Mogu.EnumHakenState.Taiki;
            this.mogu.Add(mogu);
        }
        // CurrentRecipe starts at -1 and the selected Mogu is the first in the list.
        CurrentRecipe = -1;
        currentMogu = 0;    //マイルームにいるモグラ
        // Loop bounds repeat the lengths given to the Dbg volume arrays at their declarations.
        for (int i = 0; i < 3; i++)
            DbgAmb[i] = 1;
        for (int i = 0; i < 10; i++)
            DbgBgm[i] = 1;
        for (int i = 0; i < 6; i++)
            DbgJng[i] = 1;
        for (int i = 0; i < 25; i++)
            DbgSe[i] = 1;

        // Logged only after every allocation above has completed without throwing.
        Debug.Log("UserData:setup() endsave.");
    }

    /// <summary>
    /// Depends on Awake having filled the mogu list. It sets the current Mogu's Kenkou to
    /// MoguEggOffset (100) and then calls SetKenkouFlag(true, this) on it.
    /// </summary>
    public void InitMoguData()
    {
        GetCurrentMogu().Kenkou = MoguEggOffset;
        GetCurrentMogu().SetKenkouFlag(true, this);
    }
    //初期で持ってるアイテムを作製
    public void InitData()
    {
        // Writes into arrays that Awake allocates, so calling this before Awake throws
        // NullReferenceException. The dish counts for indexes 5 and 13 are set to 1, and the same
        // indexes in the normal encyclopedia are marked New to match.
        ryouri[5] = 1;
        ryouri[13] = 1;
		Debug.Log("Ryouri wo iretayo!!!");
        RyouriZukanDataListNormal[5].State = RyouriZukanData.RyouriZukanState.New;
        RyouriZukanDataListNormal[13].State = RyouriZukanData.RyouriZukanState.New;
		MogumonNum = 1;
        // Starting balances: one Mogu counted and 3000 Teku. The first-time and opening flags are
        // cleared so the early game steps can run again.
        Teku = 3000;
        IsOpeningDone = false;
        IsRecipeAvailable = false;
        IsFirstOmiseEnterDone = false;
        IsCheckedFirstUruMark = false;
        IsCheckedFirstRecipeMark = false;

        // Marks the first Mogu of the first egg in the encyclopedia grid that Awake built.
        moguZukanDataList.egg[0].mogu[0].Kenkou = true;
    }
}
