/*
 * Static helpers shared across the game: a version string, a 4xx/5xx status test, opening a mail
 * draft, and mapping item IDs, table strings and month numbers to the enums declared here. Each ID
 * classifier checks a minimum length first and returns None when the ID is too short, so of all
 * the ID inputs only a null one can throw. An unknown prefix gives None, or a fallback member in
 * GetRyouriType and GetItemType. The table converters need the whole string to match exactly and
 * otherwise fall back to None. The remaining methods are standalone conversions: month to season,
 * hour to 12-hour form, locale folder name, and the Right string extension.
 */
using UnityEngine;

public static class AppHelper
{
	public static readonly string AppVersion = "1.3.2";

	public static bool IsUseBC()
	{
		// Unconditionally returns false, whatever the build or platform.
		return false;
	}
	
	public static bool IsServerCodeError(int code)
	{
		// Integer division keeps the hundreds digit: 404 / 100 = 4 and 503 / 100 = 5 give true,
		// while 302 / 100 = 3 gives false, so the accepted range is 400 to 599.
		if((code / 100 == 4) || (code / 100 == 5))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public static void StartUpMail(string EmailSubject, string EMailBody)
	{
		// Both parts are percent-encoded so spaces, ampersands and line breaks cannot cut the
		// mailto query short; a space becomes %20.
		var mailBody = System.Uri.EscapeDataString(EMailBody);
		var subject = System.Uri.EscapeDataString(EmailSubject);
		Debug.Log("mailto:?subject=" + subject + "&body=" + mailBody);
		// No address follows "mailto:", so the mail client opens a draft with only the subject and
		// body filled in.
		Application.OpenURL("mailto:?subject=" + subject + "&body=" + mailBody);
	}
	
    #region types
    /// <summary>
    /// 家具の種類（壁掛け・家具）
    /// </summary>
    public enum KaguType
    {
        None = 0,
        Kabe,
        Tansu
    }
    /// <summary>
    /// 料理の種類
    /// </summary>
    public enum RyouriType	//長いので略した
    {
        None = 0,
        Normal,
        Season,
        Recipe
    }

    /// <summary>
    /// 季節の列挙体
    /// </summary>
    public enum EnumSeason
    {
        None = 0,
        Spring,
        Summer,
        Fall,
        Winter
    }

    /// <summary>
    ///ドリンクメニューの種類
    /// </summary>
    public enum DrinkType
    {
        None = 0,
	    Normal,
	    Recipe,
    }
	#endregion


	#region アイテム種別
	/// <summary>
    /// アイテムの種類（カテゴリVer）
    /// </summary>
	public enum ItemType
	{
		/// <summary>
		/// Unlike the other enums here, None is the last member, so default(ItemType) is Shokuzai
		/// rather than None.
		/// </summary>
		Shokuzai = 0,
		Zokusei,
		Drink,
        None
	}  

	public enum UrumonoType
	{
		None = 0,
		NormalShokuzai,
		ZokuseiShokuzai,
		Drink,
		ExFood		
	}
    #endregion

	#region テーブル用文字列enum

    /// <summary>
    /// イベントの追加パタンの定義
    /// </summary>
    public enum EventAdditionType
    {
        None = 0,
        Recipe,
        Story
    }

    /// <summary>
    /// イベントクリア条件の定義
    /// </summary>
    public enum EventClearConditionType
    {
        None = 0,
        Init,
        Recipe,
        MoguNum,
        MoguDiscover,
        Story,
    }

    /// <summary>
    /// イベントオープン条件の定義
    /// </summary>
    public enum EventOpenConditionType
    {
        None = 0,
        Init,
        Clear,
        Open,
        NotClear,
        MoguDiscover,
        MoguNotDiscover,
        MoguNum
    }
	#endregion

	#region 一時的な関数
	//引数：アイテムID
	/// <summary>
	/// 家具の種類を仮に取得する
	/// </summary>
	public static KaguType GetKaguType(string id)
	{
        // IDs under 12 characters are rejected before the two-character field at index 5 is read;
        // characters 5 and 6 equal to "01" give Kabe, "02" gives Tansu, and anything else gives
        // None.
        if (id.Length < 12)
        {
            Debug.Log("id.Length is less!!!!!");
            return KaguType.None;
        }

		if (id.Substring(5, 2).CompareTo("01") == 0)
		{
			return KaguType.Kabe;
		}
		else if (id.Substring(5, 2).CompareTo("02") == 0)
		{
			return KaguType.Tansu;
		}
		return KaguType.None;
	}

	/// <summary>
	/// 料理の種類を仮に取得する
	/// </summary>
	public static RyouriType GetRyouriType(string id)
	{
        // Three characters are needed because the season prefixes below are three long.
        if (id.Length < 3)
        {
            Debug.Log("id.Length is less!!!!!");
            return RyouriType.None;
        }


        // The "r_" test runs first, so any ID beginning "r_" is Recipe whatever follows; an ID of
        // three or more characters that matches no prefix counts as Normal, never None.
        if (id.Substring(0, 2).CompareTo("r_") == 0)
        {
            return RyouriType.Recipe;
        }
        //ここは追加分
        else if (id.Substring(0, 3).CompareTo("s1_") == 0 ||
            id.Substring(0, 3).CompareTo("s2_") == 0 ||
            id.Substring(0, 3).CompareTo("s3_") == 0 ||
            id.Substring(0, 3).CompareTo("s4_") == 0)
        {
            return RyouriType.Season;
        }
        else
        {
            return RyouriType.Normal;
        }
	}

    /// <summary>
    /// 季節の種類を仮に取得する
    /// </summary>
    public static EnumSeason GetSeasonType(string id)
    {
        if (id.Length < 3)
        {
            Debug.Log("id.Length is less!!!!!");
            return EnumSeason.None;
        }


        // The digit in the prefix picks the season, "s1_" Spring through "s4_" Winter; these are
        // the same prefixes GetRyouriType treats as Season.
        if (id.Substring(0, 3).CompareTo("s1_") == 0)
        {
            return EnumSeason.Spring;
        }
        else if (id.Substring(0, 3).CompareTo("s2_") == 0)
        {
            return EnumSeason.Summer;
        }
        else if (id.Substring(0, 3).CompareTo("s3_") == 0)
        {
            return EnumSeason.Fall;
        }
        else if (id.Substring(0, 3).CompareTo("s4_") == 0)
        {
            return EnumSeason.Winter;
        }

        return EnumSeason.None;
    }

	/// <summary>
    /// ドリンクの種類を仮に取得する
	/// </summary>
	public static DrinkType GetDrinkType(string id)
	{
        // The length check covers the four-character "r_dr" test, so even a three-character ID
        // starting with "dr" returns None.
        if (id.Length < 4)
        {
            Debug.Log("id.Length is less!!!!!");
            return DrinkType.None;
        }

        // The order of these two tests does not change the result, since one ID cannot start with
        // both "dr" and "r_dr".
        if (id.Substring(0, 2).CompareTo("dr") == 0)
        {
            return DrinkType.Normal;
        }
        else if (id.Substring(0, 4).CompareTo("r_dr") == 0)
        {
            return DrinkType.Recipe;
        }

        return DrinkType.None;
	}
	/// <summary>
	/// アイテムの種類を仮に取得する
	/// </summary>
	public static ItemType GetItemType(string id)
	{
        if (id.Length < 2)
        {
            Debug.Log("id.Length is less!!!!!");
            return ItemType.None;
        }

		if (id.Substring(0, 2).CompareTo("at") == 0)
		{
			return ItemType.Zokusei;
		}
		else if (id.Substring(0, 2).CompareTo("dr") == 0)
		{
			return ItemType.Drink;
		}
		// Any ID of two or more characters not starting with "at" or "dr" falls through to
		// Shokuzai, so an unknown prefix is never reported as None.
		return ItemType.Shokuzai;
	}

	public static UrumonoType GetUrumonoType(string id)
	{
        if (id.Length < 2)
        {
            Debug.Log("id.Length is less!!!!!");
            return UrumonoType.None;
        }

		if (id.Substring(0, 2).CompareTo("fd") == 0)
		{
			return UrumonoType.NormalShokuzai;
		}
		else if (id.Substring(0, 2).CompareTo("at") == 0)
		{
			return UrumonoType.ZokuseiShokuzai;
		}
		else if (id.Substring(0, 2).CompareTo("dr") == 0)
		{
			return UrumonoType.Drink;
		}
		else if (id.Length >= 4 && id.Substring(2, 2).CompareTo("ex") == 0)
		{
			return UrumonoType.ExFood;
		}
		return UrumonoType.None;
	}
	#endregion

	#region テーブル用文字列enum文字列定義変換
    public static EventAdditionType GetEventAdditionType(string str)
    {
        // CompareTo returns 0 only for an equal string, so the whole value must match; "rcp" and
        // "sto" are also read by GetEventClearConditionType into its own enum.
        if (str.CompareTo("rcp") == 0)
        {
            return EventAdditionType.Recipe;
        }
        if (str.CompareTo("sto") == 0)
        {
            return EventAdditionType.Story;
        }
        return EventAdditionType.None;
    }

    public static EventOpenConditionType GetEventOpenConditionType(string str)
    {
        // "init", "mgd" and "mgn" also appear in GetEventClearConditionType, each converter
        // mapping them to its own enum; a null str throws on this first CompareTo.
        if (str.CompareTo("init") == 0)
        {
            return EventOpenConditionType.Init;
        }
        if (str.CompareTo("clr") == 0)
        {
            return EventOpenConditionType.Clear;
        }
        if (str.CompareTo("opn") == 0)
        {
            return EventOpenConditionType.Open;
        }
        if (str.CompareTo("n_clr") == 0)
        {
            return EventOpenConditionType.NotClear;
        }
        if (str.CompareTo("mgd") == 0)
        {
            return EventOpenConditionType.MoguDiscover;
        }
        if (str.CompareTo("n_mgd") == 0)
        {
            return EventOpenConditionType.MoguNotDiscover;
        }
        if (str.CompareTo("mgn") == 0)
        {
            return EventOpenConditionType.MoguNum;
        }
        return EventOpenConditionType.None;
    }

    public static EventClearConditionType GetEventClearConditionType(string str)
    {
        if (str.CompareTo("init") == 0)
        {
            return EventClearConditionType.Init;
        }
        if (str.CompareTo("rcp") == 0)
        {
            return EventClearConditionType.Recipe;
        }
        if (str.CompareTo("mgn") == 0)
        {
            return EventClearConditionType.MoguNum;
        }
        if (str.CompareTo("mgd") == 0)
        {
            return EventClearConditionType.MoguDiscover;
        }
        if (str.CompareTo("sto") == 0)
        {
            return EventClearConditionType.Story;
        }
        return EventClearConditionType.None;
    }
    #endregion

	#region 生セーブを使用しないように修正
	public static UserData GetUserData()
	{
		// Returns the CurrentData of the object GameDataInstance.TryLoad gives back.
		var data = GameDataInstance.TryLoad();
		return data.CurrentData;
	}
	#endregion


    /// <summary>
    /// 月から季節を取得する
    /// </summary>
    /// <returns> 3 がspring 、　6　がsummer 9 がfall 12がwinter</returns>
    public static EnumSeason GetSeason(int m)
    {
        EnumSeason rankenum = EnumSeason.None;

        // Months are grouped in threes: 3 to 5 Spring, 6 to 8 Summer, 9 to 11 Fall, and 12, 1, 2
        // Winter; any value outside 1 to 12, such as 0 or 13, leaves None.
        switch (m)
        {
            case 3:
            case 4:
            case 5:
                rankenum = EnumSeason.Spring;
                break;
            case 6:
            case 7:
            case 8:
                rankenum = EnumSeason.Summer;
                break;
            case 9:
            case 10:
            case 11:
                rankenum = EnumSeason.Fall;
                break;
            case 1:
            case 2:
            case 12:
                rankenum = EnumSeason.Winter;
                break;
        }
        return rankenum;
    }

	#region 迷っているもの
    /// <summary>
    /// Localeフォルダ内のフォルダ名を取得する
    /// </summary>
	public static string GetLocaleDirName()
	{
		string dirName = string.Empty;
		// Any language other than Japanese falls back to "en/", and the trailing slash is part of
		// the returned name.
		if (LanguageChecker.IsJapanese)
		{
			dirName = "ja/";
		}
		else
		{
			dirName = "en/";
		}
		return dirName;
	}
	#endregion

    /// <summary>
    /// 12時の表記に変換するメソッド
    /// </summary>
    public static int GetCurrentHour12(int hour24)
    {
        int hourAns = hour24;
        // Only hours above 12 are shifted: 13 becomes 1 and 23 becomes 11, while 12 stays 12 and 0
        // stays 0.
        if (hourAns > 12)
        {
            hourAns -= 12;
        }
        return hourAns;
    }

    /// <summary>
    /// 文字列の右端から指定文字数を取得する
    /// </summary>
    public static string Right(this string str, int len)
    {
        // Declared with this, so it is called as an extension on string; a negative length and a
        // null string both give an empty string instead of throwing.
        if (len < 0)
        {
            return string.Empty;
        }
        if (str == null)
        {
            return string.Empty;
        }
        // When len reaches or exceeds the length the whole string comes back, so Substring never
        // gets a negative start.
        if (str.Length <= len)
        {
            return str;
        }
        // For example "abcdef".Right(2) starts at 6 - 2 = 4 and returns "ef".
        return str.Substring(str.Length - len, len);
    }

}
