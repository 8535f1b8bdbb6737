using UnityEngine;
using Xunit;

namespace Screens
{
	/// <summary>
	/// The picture book, opened from the raising screen's menu bar after a new game. Its lists take a
	/// row by where the finger comes up: rows are 44 high, the creature and memory lists' first row
	/// centred at y 164 (screen 808), the dish list's at y 120 (screen 720).
	/// </summary>
	public class ZukanTests : GameTest
	{
		/// <summary>
		/// A new game with a second egg's creature and eleven dishes (more than the dish list shows at
		/// once; sorted by their first value, the highest first: Salad, Gratin, Bread, ... Pizza), then
		/// the book's menu.
		/// </summary>
		void openBook()
		{
			NewGame();
			Data.MoguZukanDataList.egg[1].mogu[0].Kenkou = true;
			for (int i = 0; i < 10; i++) {
				Data.RyouriZukanDataListNormal[i].State = RyouriZukanData.RyouriZukanState.Open;
			}
			openMenu();
		}

		/// <summary>
		/// The menu bar's button opens the book's menu (the raising screen takes it a few frames after
		/// a screen over it has closed).
		/// </summary>
		void openMenu()
		{
			FramesUntil(() => Run("tap Zukan", "wait 10", "show").Contains("ZukanMogumonButton [tap]"));
		}

		/// <summary>
		/// From a dish's page back to the book's menu.
		/// </summary>
		void leaveDish()
		{
			Touch("ZukanRyouriListDetailModoru");
			Touch("ZukanRyouriListModoru");
		}

		[Fact]
		public void ThePictureBookShowsTheCreaturesTheirChartTheDishesAndPlaysAMemory()
		{
			openBook();

			// Creatures: a tap below the last row opens nothing; the first row opens its page.
			Touch("ZukanMogumonButton");
			string list = Run("wait 10", "tap 320 300", "wait 10", "show");
			string page = Run("tap 320 808", "wait 10", "show");
			Touch("ZukanMogumonDetailModoru");
			Touch("ZukanMogumonShinka");
			string chart = Run("wait 20", "show");
			Touch("ZukanMogumonGraphPageRight");
			string nextChartPage = Run("wait 40", "show");
			Touch("ZukanMogumonGraphModoru");
			Touch("ZukanMogumonModoru");

			// Dishes: a drag up the list brings the last dish to the bottom row.
			Touch("ZukanTabemonoButton");
			Run("wait 10", "drag 320 160 320 480");
			string dish = Run("wait 30", "tap 320 160", "wait 10", "show");
			leaveDish();

			// Memories: the first plays its story, page by page, then the list is back.
			Touch("ZukanOmoideButton");
			string story = Run("wait 10", "tap 320 808", "wait 30", "show");
			FramesUntil(() => Run("tap 320 900", "show").Contains("ZukanOmoideModoru [tap]"));
			string memories = Run("show");
			Touch("ZukanOmoideModoru");
			Touch("ZukanModoruButton");
			FramesUntil(() => Run("show").Contains("Zukan [tap]"));

			Assert.Contains("ZukanMogumonListName \"Tiny one\"", list);
			Assert.Contains("ZukanMogumonListName \"Blue one\"", list);
			Assert.DoesNotContain("ZukanMogumonDetail", list);
			Assert.Contains("ZukanMogumonDetailMogumonName \"Tiny one\"", page);
			Assert.Contains("ZukanMogumonGraphPageRight [tap]", chart);
			Assert.Contains("ZukanMogumonGraphPageLeft [tap]", nextChartPage);
			Assert.Contains("ZukanRyouriListDetailName \"Pizza\"", dish);
			Assert.Contains("DownerText \"Long ago there lived a tiny mole.\"", story);
			Assert.Contains("ZukanOmoideListCellText \"The start\"", memories);
			Assert.DoesNotContain("ZukanOmoideListCellNewIcon", memories);
		}

		[Fact]
		public void TheDishListKeepsItsSortUntilTheBookIsClosed()
		{
			openBook();

			// By the second value, the lowest first: Salad, Gratin, Rice ball, ...; the third row.
			Touch("ZukanTabemonoButton");
			string sorted = Run("wait 10", "tap ZukanRyouriListSort", "tap ZukanRyouriListSortOrder", "tap 320 544", "wait 10", "show");
			leaveDish();
			Touch("ZukanTabemonoButton");
			string kept = Run("wait 10", "tap 320 544", "wait 10", "show");
			leaveDish();
			Touch("ZukanModoruButton");
			openMenu();
			Touch("ZukanTabemonoButton");
			string reset = Run("wait 10", "tap 320 544", "wait 10", "show");

			Assert.Contains("ZukanRyouriListDetailName \"Rice ball\"", sorted);
			Assert.Contains("ZukanRyouriListDetailName \"Rice ball\"", kept);
			Assert.Contains("ZukanRyouriListDetailName \"Bread\"", reset);
		}
	}
}
