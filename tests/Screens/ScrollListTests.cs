using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

namespace Screens
{
	/// <summary>
	/// The scrolling lists, driven by the pointer as a player drives them. The furniture strip of the
	/// room (HeyaSelectBox, opened by the room's HeyaMoyougae button) runs sideways; the shop's sell
	/// list (UrumonoList, opened by the register) runs down. The screens' prefabs are not in the
	/// project: the tests write the few the code loads into a copy of the Resources folder.
	/// </summary>
	public class ScrollListTests : ShopTest
	{
		// HeyaSelectBox: five plates 88 apart, the first at x -115, the last item stops at x 115.
		const float StripY = -55f;
		const float FirstX = -115f;
		const float LastX = 115f;
		const float Step = 88f;

		HeyaSelectBox strip;

		//----- the room and its furniture strip

		/// <summary>
		/// Boots, builds the room with kabeNum wall and tansuNum chest items and opens the strip with
		/// the room's button.
		/// </summary>
		void openStrip(int kabeNum, int tansuNum)
		{
			string root = CopyResources();
			WriteAsset(root, "common/Prefabs/HeyaSelectBoxParent.prefab",
				"{\"class\":\"GameObject\",\"components\":[{\"class\":\"HeyaSelectBox\"}],\"children\":[" +
				"{\"class\":\"GameObject\",\"name\":\"HeyaKirikae\",\"localPosition\":{\"x\":120,\"y\":40,\"z\":0}," +
				"\"components\":[{\"class\":\"SimplePolygon\",\"IsMeshCollider\":true,\"TextureSourceWidth\":60,\"TextureSourceHeight\":30}]}," +
				"{\"class\":\"GameObject\",\"name\":\"ListCollision\",\"localPosition\":{\"x\":0,\"y\":" + StripY + ",\"z\":0}," +
				"\"components\":[{\"class\":\"SimplePolygon\",\"IsMeshCollider\":true,\"TextureSourceWidth\":320,\"TextureSourceHeight\":88}]}]}");
			WriteAsset(root, "common/Prefabs/HeyaSelectBoxPlate.prefab",
				"{\"class\":\"GameObject\",\"components\":[{\"class\":\"HeyaSelectBoxPlateComponent\"}],\"children\":[" +
				"{\"class\":\"GameObject\",\"name\":\"BG\",\"components\":[{\"class\":\"SimplePolygon\"}]}," +
				"{\"class\":\"GameObject\",\"name\":\"Icon\",\"components\":[{\"class\":\"SimplePolygon\"}]}]}");
			for (int i = 0; i < 5; i++) {
				WriteAsset(root, "common/Accessory/Materials/SelBoxMat" + i + ".mat", "{\"class\":\"Material\"}");
			}

			Sys = StartGame();
			// Off the title (which leaves at the first tap) to an empty scene.
			Sys.changeScene("common/Prefabs/Scenes/DummySceneRoot");
			Player.Frame();
			KaguDataList kagu = ScriptableObject.CreateInstance<KaguDataList>();
			Sys.KaguDataListProp = kagu;
			kagu = Sys.KaguDataListProp;
			kagu.Data.Clear();
			for (int i = 0; i < kabeNum; i++) {
				kagu.Data.Add(new KaguData { No = i, Id = string.Format("kagu_01_{0:0000}", i) });
			}
			for (int i = 0; i < tansuNum; i++) {
				kagu.Data.Add(new KaguData { No = 100 + i, Id = string.Format("kagu_02_{0:0000}", i) });
			}

			scrollBar("BarMover").AddComponent<ScrollBarMoverComponent>();
			scrollBar("BarBG").AddComponent<ScrollBarBgComponent>();

			GameObject room = new GameObject("HeyaRoot(Clone)");
			GameObject sprite = Child(room, "KaguSprite");
			Polygon(sprite, "Tansu", 0, 0, 0, 0, false);
			Polygon(sprite, "Kabe", 0, 0, 0, 0, false);
			sprite.AddComponent<KaguSprite>();
			Polygon(room, "HeyaBack", -200, 400, 60, 40, true);
			Polygon(room, "HeyaMoyougae", 200, 400, 60, 40, true);
			Polygon(room, "HeyaBg", 0, 0, 0, 0, false);
			room.AddComponent<HeyaRoot>();

			// The room zooms in, then its button opens the strip, which loads its plates.
			Frames(8);
			Tap(200, 400);
			Frames(3);
			strip = room.GetComponentInChildren<HeyaSelectBox>();
			Assert.NotNull(strip);
		}

		/// <summary>
		/// How far the strip has scrolled from its start, read from where its plates are.
		/// </summary>
		float scrolled()
		{
			return strip.StartId * Step + (FirstX - strip.GetPlate(0).transform.localPosition.x);
		}

		/// <summary>
		/// The strip's own button: walls to chests and back.
		/// </summary>
		void switchKind()
		{
			Tap(120, 40);
		}

		void drag(float fromX, float toX, int steps)
		{
			Press(fromX, StripY);
			for (int i = 1; i <= steps; i++) {
				Hold(fromX + (toX - fromX) * i / steps, StripY);
			}
		}

		[Fact]
		public void TheStripScrollsWithTheFingerAndStopsAtBothEnds()
		{
			openStrip(12, 3);

			// Nothing lies before the first item: dragging that way leaves the strip where it is.
			drag(-100, 100, 5);
			Release(100, StripY);
			Frames(30);
			Assert.Equal(0, strip.StartId);
			Assert.Equal(FirstX, strip.GetPlate(0).transform.localPosition.x, 3);

			// Half a plate and two more: item 2 is first, 24 left of the first place.
			drag(100, -100, 10);
			Assert.Equal(2, strip.StartId);
			Assert.Equal(FirstX - 24, strip.GetPlate(0).transform.localPosition.x, 3);
			for (int i = 1; i < 5; i++) {
				Assert.Equal(strip.GetPlate(0).transform.localPosition.x + i * Step, strip.GetPlate(i).transform.localPosition.x, 3);
			}

			// Far past the end: the last of the 12 items stops at its place, shown by the last plate.
			for (int n = 0; n < 6; n++) {
				drag(150, -150, 10);
				Release(-150, StripY);
				Frames(40);
			}
			Assert.Equal(12 - 5, strip.StartId);
			Assert.Equal(LastX, strip.GetPlate(4).transform.localPosition.x, 3);
			Assert.Equal(11 * Step - (LastX - FirstX), scrolled(), 3);
		}

		[Fact]
		public void AFlingGoesOnAfterTheReleaseSlowsDownAndStops()
		{
			openStrip(40, 0);

			drag(100, -20, 4);
			float atRelease = scrolled();
			Release(-20, StripY);
			Frames(2);
			float soon = scrolled();
			Frames(200);
			float settled = scrolled();
			Frames(10);

			Assert.True(soon > atRelease);
			Assert.True(settled > soon);
			Assert.Equal(settled, scrolled(), 3);
			// 30 a frame, 0.9 of it the next: about ten times the last move, never more.
			Assert.InRange(settled - atRelease, 250f, 301f);
		}

		[Fact]
		public void AFingerHeldStillBeforeLiftingDoesNotFling()
		{
			openStrip(40, 0);

			drag(100, -20, 4);
			Hold(-20, StripY);
			Hold(-20, StripY);
			Hold(-20, StripY);
			float atRelease = scrolled();
			Release(-20, StripY);
			Frames(30);

			Assert.Equal(atRelease, scrolled(), 3);
		}

		[Theory]
		[InlineData(4f, true)]
		[InlineData(-20f, false)]
		public void ATouchIsAClickOnlyIfTheFingerStaysPut(float move, bool isClick)
		{
			openStrip(12, 0);

			Press(0, StripY);
			Hold(move / 2, StripY);
			Hold(move, StripY);
			Release(move, StripY);

			// It is read after the release, when the plates take their pick.
			Assert.Equal(isClick, strip.IsClick);
			Frames(2);
			Assert.Equal(isClick, strip.IsClick);
		}

		[Fact]
		public void ADragThatLeavesTheStripGoesOnWhenTheFingerLiftsElsewhere()
		{
			openStrip(40, 0);

			drag(100, -20, 4);
			// Off the strip (the touch no longer reaches it) and lifted there.
			Hold(-20, 300);
			float atLift = scrolled();
			Release(-20, 300);
			Frames(200);

			Assert.True(scrolled() > atLift + 100);
		}

		[Fact]
		public void APressThatBeganOffTheStripDoesNotMoveIt()
		{
			openStrip(40, 0);

			Press(100, 300);
			Hold(100, StripY);
			for (int i = 1; i <= 5; i++) {
				Hold(100 - 30 * i, StripY);
			}
			Release(-50, StripY);
			Frames(30);

			Assert.Equal(0f, scrolled(), 3);
		}

		[Fact]
		public void TheScrollBarShowsOnlyForALongListAndItsMoverRunsEndToEnd()
		{
			openStrip(12, 3);
			SimplePolygon mover = GameObject.Find("BarMover").transform.Find("BarMiddle").GetComponent<SimplePolygon>();
			SimplePolygon bg = GameObject.Find("BarBG").transform.Find("BarMiddle").GetComponent<SimplePolygon>();
			Transform bar = GameObject.Find("BarMover").transform;

			Assert.True(strip.IsDispScrollBar);
			Assert.True(mover.visible);
			Assert.True(bg.visible);
			// 320 of 12 x 88 is shown: the mover is that share of the 303 long bar (less its
			// caps), and its centre travels the rest, from the left end to the right end.
			float length = 303f * (320f / (12 * Step)) - 6f;
			float travel = 303f - length;
			Assert.Equal(-travel / 2, bar.localPosition.x, 2);

			drag(100, -100, 10);
			float rate = scrolled() / (11 * Step - (LastX - FirstX));
			Assert.Equal(-travel / 2 + travel * rate, bar.localPosition.x, 2);

			for (int n = 0; n < 6; n++) {
				drag(150, -150, 10);
				Release(-150, StripY);
				Frames(40);
			}
			Assert.Equal(travel / 2, bar.localPosition.x, 2);

			// The 3 chests fit in the window: no bar, and the strip does not move.
			switchKind();
			Assert.False(strip.IsDispScrollBar);
			Assert.False(mover.visible);
			Assert.False(bg.visible);
			drag(100, -100, 10);
			Release(-100, StripY);
			Frames(30);
			Assert.Equal(0, strip.StartId);
			Assert.Equal(FirstX, strip.GetPlate(0).transform.localPosition.x, 3);
		}

		[Fact]
		public void SwitchingToAShorterListKeepsThePlatesWithinIt()
		{
			openStrip(30, 7);

			for (int n = 0; n < 10; n++) {
				drag(150, -150, 10);
				Release(-150, StripY);
				Frames(40);
			}
			Assert.Equal(30 - 5, strip.StartId);

			// The strip keeps its first item across the switch, as far as the new list allows:
			// the last chest ends at its place and no plate reads past the list.
			switchKind();
			Assert.Equal(7 - 5, strip.StartId);
			Assert.Equal(LastX, strip.GetPlate(4).transform.localPosition.x, 3);
		}

		//----- a vertical list: the shop's sell list (UrumonoList), 7 plates 40 apart, 6 shown

		UrumonoPlateParent rows;

		/// <summary>
		/// Opens the sell list from the shop's register, holding one each of the first `items`
		/// ingredients (the table gets those past its five).
		/// </summary>
		void openSellList(int items)
		{
			PrepareShop();
			PrepareSellList();
			string[] more = new string[items - 5];
			for (int i = 5; i < items; i++) {
				more[i - 5] = "{\"ItemNo\":" + i + ",\"ItemId\":\"fd_stuff_" + (i + 1).ToString("000") + "\",\"ItemNameJa\":\"stuff " + (i + 1) + "\",\"Category\":\"food\",\"Teku\":10}";
			}
			AddRows("ItemData.asset", more);
			Boot();
			for (int i = 0; i < items; i++) {
				Data.AddShokuzaiItem(i, 1);
			}
			OpenShop(3, 4, 0, 1, 2);
			OpenSellList();
			rows = SellListPlates();
		}

		/// <summary>
		/// The names on the plates, first to last.
		/// </summary>
		string[] shown()
		{
			return rows.PlateComponent.Select(p => p.transform.Find("PlateName").GetComponent<TextMesh>().text).ToArray();
		}

		/// <summary>
		/// The names of ingredients first to last.
		/// </summary>
		string[] food(int first, int last)
		{
			return Enumerable.Range(first, last - first + 1).Select(k => Sys.ItemDataListProp.getDataFood(k).ItemNameJa).ToArray();
		}

		float rowY(int plate)
		{
			return rows.PlateComponent[plate].transform.localPosition.y;
		}

		[Fact]
		public void AVerticalListFollowsTheFingerUpAndRefillsItsRowsAsTheyPass()
		{
			openSellList(20);
			Assert.Equal(food(0, 6), shown());

			// Finger up 100: the rows go up 100, two and a half rows.
			Press(0, 0);
			for (int i = 1; i <= 5; i++) {
				Hold(0, 20 * i);
			}
			Assert.Equal(2, rows.StartId);
			Assert.Equal(food(2, 8), shown());
			Assert.Equal(ListTopY + 20, rowY(0), 3);
			Assert.Equal(ListTopY + 20 - 6 * PlateStep, rowY(6), 3);

			// Back down past the top: no row goes below its first place.
			for (int i = 4; i >= -5; i--) {
				Hold(0, 20 * i);
			}
			Release(0, -100);
			Frames(30);
			Assert.Equal(0, rows.StartId);
			Assert.Equal(ListTopY, rowY(0), 3);
			Assert.Equal(food(0, 6), shown());
		}

		[Fact]
		public void AVerticalListStopsWithItsLastItemAtTheBottomPlace()
		{
			openSellList(20);

			for (int n = 0; n < 5; n++) {
				Press(0, -60);
				for (int i = 1; i <= 10; i++) {
					Hold(0, -60 + 20 * i);
				}
				Release(0, 140);
				Frames(60);
			}

			Assert.Equal(20 - 7, rows.StartId);
			Assert.Equal(food(13, 19), shown());
			Assert.Equal(ListBottomY, rowY(6), 3);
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

		//----- scene helpers

		static GameObject scrollBar(string name)
		{
			GameObject go = new GameObject(name);
			Polygon(go, "BarTop", 0, 0, 6, 3, false);
			Polygon(go, "BarMiddle", 0, 0, 6, 1, false);
			Polygon(go, "BarBottom", 0, 0, 6, 3, false);
			return go;
		}
	}
}
