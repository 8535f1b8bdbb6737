using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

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

		//----- the results list of a trip (PlateParent under the List screen)

		[Fact]
		public void TheResultsListShowsWhatTheMoguBroughtBackAndClosingItEndsTheTrip()
		{
			string root = CopyResources();
			WriteAsset(root, "common/Prefabs/UrumonoPlate.prefab",
				"{\"class\":\"GameObject\",\"components\":[{\"class\":\"UrumonoPlateComponent\"}],\"children\":[" +
				"{\"class\":\"GameObject\",\"name\":\"PlateBG\",\"components\":[{\"class\":\"SimplePolygon\"}]}," +
				"{\"class\":\"GameObject\",\"name\":\"PlateIcon\",\"components\":[{\"class\":\"SimplePolygon\"}]}," +
				"{\"class\":\"GameObject\",\"name\":\"PlateName\",\"components\":[{\"class\":\"TextMesh\"},{\"class\":\"MeshRenderer\",\"m_Material\":\"common/Fonts/FontMaterial\"}]}," +
				"{\"class\":\"GameObject\",\"name\":\"PlateItemNum\",\"components\":[{\"class\":\"TextMesh\"},{\"class\":\"MeshRenderer\",\"m_Material\":\"common/Fonts/FontMaterial\"}]}]}");
			WriteAsset(root, "common/Images/food/Materials/stufficon.mat", "{\"class\":\"Material\"}");
			Boot();
			// Back from map 1 with 2, 1, 0 and 3 of its four items and the second attribute stone.
			Mogu m = Data.GetCurrentMogu();
			m.HakensakiId = 1;
			m.GetHakenItemNum = new[] { 2, 1, 0, 3 };
			m.GetZokuseiItem = 1;

			GameObject frame = new GameObject("ListFrameParent");
			Polygon(frame, "ListFrame", 0, 0, 0, 0, false);
			Polygon(frame, "StageName", 0, 0, 0, 0, false);
			frame.AddComponent<ListFrameComponent>();
			GameObject list = new GameObject("List");
			foreach (string name in new[] { "ListBg", "StageName" }) {
				Polygon(list, name, 0, 0, 0, 0, false);
			}
			Polygon(list, "EndButton", 0, -200, 100, 40, true);
			Polygon(list, "ListCollision", 0, 40, 320, 218, true);
			GameObject parent = Child(list, "PlateParent");
			parent.AddComponent<PlateParent>();
			List screen = list.AddComponent<List>();
			Frames(2);

			Assert.True(parent.GetComponent<PlateParent>().IsLoaded());
			string[] rows = new string[7];
			int shown = 0;
			for (int i = 0; i < parent.transform.childCount; i++) {
				Transform plate = parent.transform.GetChild(i);
				if (!plate.gameObject.activeSelf) continue;
				shown++;
				// Rows are 40 apart from y 130 down.
				int row = Mathf.RoundToInt((130f - plate.localPosition.y) / 40f);
				rows[row] = plate.Find("PlateName").GetComponent<TextMesh>().text + " " + plate.Find("PlateItemNum").GetComponent<TextMesh>().text;
			}
			ItemDataList items = Sys.ItemDataListProp;
			string count = Sys.DialogMsgDataListProp.getData("gamen03_002").Msg;
			Assert.Equal(4, shown);
			Assert.Equal(items.getData("fd_stuff_003").ItemNameJa + " " + count.Replace("{num}", "2"), rows[0]);
			Assert.Equal(items.getData("fd_stuff_005").ItemNameJa + " " + count.Replace("{num}", "1"), rows[1]);
			Assert.Equal(items.getData("fd_stuff_001").ItemNameJa + " " + count.Replace("{num}", "3"), rows[2]);
			Assert.Equal(items.getData("at_stuff_002").ItemNameJa + " " + count.Replace("{num}", "1"), rows[3]);
			// Five rows at most fit in the window: the list has nothing to scroll.
			Assert.False(parent.GetComponent<PlateParent>().IsDispScrollBar);

			// Closing the results ends the trip.
			Tap(0, -200);
			Assert.Equal(Mogu.EnumHakenState.Taiki, m.HakenState);
			Assert.Equal(new[] { 0, 0, 0, 0 }, m.GetHakenItemNum);
			Assert.True(m.GetZokuseiItem < 0);
		}

		/// <summary>
		/// Boots to the title and leaves it for an empty scene (the results list's test).
		/// </summary>
		void Boot()
		{
			StartGame();
			Sys.changeScene("common/Prefabs/Scenes/DummySceneRoot");
			Player.Frame();
		}
	}
}
