using System.Linq;
using UnityEngine;
using Xunit;

namespace Screens
{
	/// <summary>
	/// The scrolling lists (ScrollList), driven by the finger as a player drives them: the shop's sell
	/// list (UrumonoList, opened by the register), 7 plates 40 apart, 6 shown, here of 8 drinks.
	/// </summary>
	public class ScrollListTests : ShopTest
	{
		// The first plate's place at the top of the list, the last one's at its end.
		const float ListTopY = 130f;
		const float ListBottomY = -48f;

		UrumonoPlateParent rows;

		void openSellListOfDrinks()
		{
			EnterShop(() => {
				for (int i = 1; i <= 8; i++) {
					Have("dr_drink_00" + i, 1);
				}
			});
			WaitForShop();
			Run("tap RegiCol");
			WaitForSellList();
			rows = Object.FindObjectOfType<UrumonoPlateParent>();
		}

		/// <summary>
		/// The names on the plates, first to last.
		/// </summary>
		string[] shown()
		{
			return rows.PlateComponent.Select(p => p.transform.Find("PlateName").GetComponent<TextMesh>().text).ToArray();
		}

		string[] drinks(int first, int last)
		{
			return Enumerable.Range(first, last - first + 1).Select(i => Name("dr_drink_00" + i)).ToArray();
		}

		float rowY(int plate)
		{
			return rows.PlateComponent[plate].transform.localPosition.y;
		}

		/// <summary>
		/// How far the list has scrolled from its top, read from where its plates are.
		/// </summary>
		float scrolled()
		{
			return rows.StartId * 40f + (rowY(0) - ListTopY);
		}

		bool quantityOpened()
		{
			return Object.FindObjectOfType<Suuryou>() != null;
		}

		[Fact]
		public void AListFollowsTheFingerAndAFlingToItsLastItemAndBackWithoutPickingOne()
		{
			openSellListOfDrinks();
			Assert.Equal(drinks(1, 7), shown());

			// 4 a frame up and off the list's top: 28 with the finger, then on by about ten times the
			// last move, slowing to a stop.
			Run("drag 320 720 320 800", "wait 60");
			float flung = scrolled();
			Run("wait 10");
			Assert.Equal(flung, scrolled(), 3);
			Assert.InRange(flung, 28 + 35, 28 + 40);

			// Up from the fifth row to the first, and on: the last item stops at the last place; then back.
			Run("drag 320 420 320 740", "wait 30");
			Assert.Equal(1, rows.StartId);
			Assert.Equal(drinks(2, 8), shown());
			Assert.Equal(ListBottomY, rowY(6), 3);

			Run("drag 320 740 320 420", "wait 30");
			Assert.Equal(0, rows.StartId);
			Assert.Equal(drinks(1, 7), shown());
			Assert.Equal(ListTopY, rowY(0), 3);
			Assert.False(quantityOpened());
		}

		[Fact]
		public void AFingerBegunOffTheListMovesNothingAndOneThatMovesALittleStillPicks()
		{
			openSellListOfDrinks();

			// From below the list up over its rows.
			Run("drag 320 200 320 600", "wait 30");
			Assert.Equal(ListTopY, rowY(0), 3);
			Assert.False(quantityOpened());

			Run("drag 320 740 320 748");
			FramesUntil(quantityOpened);
		}
	}
}
