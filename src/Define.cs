using UnityEngine;

/// <summary>
/// Fixed layout and item-count constants, read through the static getters below rather than by
/// instance.
/// </summary>
public class Define : MonoBehaviour
{
		/// <summary>
		/// Dispatch background width in units; it is wider than the 320 x 480 screen set below.
		/// </summary>
		const float		m_HAKEN_BG_WIDTH =	512f;	//!< 派遣BG横幅
		const float		m_SCREEN_WIDTH = 320f;		//!< 画面サイズ横
		const float		m_SCREEN_HEIGHT =	480f;	//!< 画面サイズ縦

		/// <summary>
		/// Material item counts are split in two: 36 non-food kinds here and 23 food kinds below.
		/// </summary>
		const int			m_STUFF_ITEM_NUM =	36;	//!< 素材アイテム数(食べ物以外)
		const int			m_ITEM_NUM_FOOD =	23;	//!< 素材アイテム数(食べ物）

		const int			m_ITEM_ICON_HEIGHT =32;	//!< アイテムアイコン縦
		const int			m_ITEM_ICON_WIDTH =	32;	//!< アイテム
		
	const int			m_MOGUMON_KIND =	100;	//!< モグモンの種類

	/// <summary>
	/// Each accessory slot allows up to 100 entries.
	/// </summary>
	const int	atamaAccessoryMax = 100;	//!< 装着品(頭)の数。
	const int	senakaAccessoryMax = 100;	//!< 装着品(背中)の数。
	const int	karadaAccessoryMax = 100;	//!< 装着品(体)の数。
	const int	hatenaAccessoryMax = 100;	//!< 装着品(疑問(上限なし))の数。


		/*! @brief 派遣BG横幅（ゲッター） */
		static public float	HAKEN_BG_WIDTH		{get{return m_HAKEN_BG_WIDTH;}}
		/*! @brief 画面サイズ横（ゲッター） */
		static public float	SCREEN_WIDTH		{get{return m_SCREEN_WIDTH;}}
		/*! @brief 画面サイズ縦(ゲッター) */
		static public float	SCREEN_HEIGHT		{get{return m_SCREEN_HEIGHT;}}
		/*! @brief 素材アイテム数(食べ物以外) */
		static public float	STUFF_ITEM_NUM		{get{return m_STUFF_ITEM_NUM;}}
		/*! @brief 素材アイテム数(食べ物) */
		static public int	ITEM_NUM_FOOD		{get{return m_ITEM_NUM_FOOD;}}
		/*! @brief アイテムアイコン縦(ゲッター) */
		static public int	ITEM_ICON_HEIGHT	{get{return m_ITEM_ICON_HEIGHT;}}
		/*! @brief アイテムアイコン横(ゲッター) */
		static public int	ITEM_ICON_WIDTH	{get{return m_ITEM_ICON_WIDTH;}}
		/*! @brief モグモンの種類(ゲッター) */
		static public int	MOGUMON_KIND		{get{return m_MOGUMON_KIND;}}

		/*! @brief 装着品(頭)の番号(ゲッター)。 */
		static public int	AtamaAccessoryMax		{get{return atamaAccessoryMax;}}
		/*! @brief 装着品(背中)の番号(ゲッター)。 */
		static public int	SenakaAccessoryMax		{get{return senakaAccessoryMax;}}
		/*! @brief 装着品(体)の番号(ゲッター)。 */
		static public int	KaradaAccessoryMax		{get{return karadaAccessoryMax;}}
		/*! @brief 装着品(疑問(上限なし))の番号(ゲッター)。 */
		static public int	HatenaAccessoryMax		{get{return hatenaAccessoryMax;}}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
