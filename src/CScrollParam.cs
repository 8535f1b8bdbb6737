/// <summary>
/// リスト画面のスクロール位置と並び順を覚えておく（セーブはしない）.
/// </summary>
public class CScrollParam
{
	/// <summary>
	/// 冷蔵庫のカテゴリごとのスクロール位置
	/// </summary>
	public class CReizoukoScrollParam
	{
		public int StartId;
		public float StartPos;
		public float Move;
	}

	// 冷蔵庫
	public int ReizoukoCategory;
	public int sortType;
	public bool isShoujun;
	/// <summary>
	/// One slot per category, indexed by the ReizoukoList.Category value. Each slot is null until
	/// something assigns it.
	/// </summary>
	public CReizoukoScrollParam[] reizoukoScrollParam = new CReizoukoScrollParam[(int)ReizoukoList.Category.CategoryNum];

	// 図鑑
	public float MoguZukanOffset;
	public float RyouriZukanOffset;
	public ZukanRyouriListEntry.ZukanOrderKey RyouriZukanOrderKey;
	public ZukanRyouriListEntry.ZukanOrderBy RyouriZukanOrderBy;
	public float OmoideZukanOffset;

	public CScrollParam()
	{
	}

	// 冷蔵庫を開き直したら先頭から
	public void ResetReizouko()
	{
		ReizoukoCategory = 0;
		sortType = 0;
		isShoujun = false;
		// The array is replaced rather than cleared entry by entry, so the saved positions of all
		// categories are dropped and every slot is null again.
		reizoukoScrollParam = new CReizoukoScrollParam[(int)ReizoukoList.Category.CategoryNum];
	}

	public void ResetMoguZukan()
	{
		MoguZukanOffset = 0f;
	}

	public void ResetRyouriZukan()
	{
		RyouriZukanOffset = 0f;
		// Both sort settings go back to None together, so the list reopens unsorted at the top.
		RyouriZukanOrderKey = ZukanRyouriListEntry.ZukanOrderKey.None;
		RyouriZukanOrderBy = ZukanRyouriListEntry.ZukanOrderBy.None;
	}
}
