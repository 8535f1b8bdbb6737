using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static TestScene;

namespace Screens
{
	/// <summary>
	/// Buying a dish in the shop: a tap on a dish of the counter puts it in the bottom panel, and
	/// the panel's button buys it. The shop scene is built from the objects its code looks up (its
	/// prefab is not in the project) and left at its input state once it has started.
	/// </summary>
	public class OmiseDownPartsTests : GameTest
	{
		// Where the test puts the counter's five dishes and the buy button.
		static readonly Vector2[] dishAt = {
			new Vector2(-200, 200), new Vector2(-100, 200), new Vector2(0, 200), new Vector2(100, 200), new Vector2(200, 200)
		};
		static readonly Vector2 buttonAt = new Vector2(150, -300);

		// A spring dish added to the tables for the test (the shipped season table is empty).
		const int springDishNo = 10007;

		SystemScene sys;
		OmiseScene shop;
		OmiseDownPartsCode panel;
		GameObject root;

		/// <summary>
		/// Opens the shop with these dishes on the counter (by No; -1 for an empty slot).
		/// </summary>
		void openShop(params int[] counter)
		{
			string res = CopyResources();
			// The shopkeeper's lines about a dish, and one spring dish.
			foreach (string lang in new[] { "ja", "en" }) {
				// The shop's screen material; the counter shows once it is loaded.
				WriteAsset(res, lang + "/Images/gamen/Materials/gamen_03_02" + lang + ".mat", "{\"class\":\"Material\"}");
				addRows(res, lang + "/ObachanData.asset",
					"{\"Id\":\"oba_00_0011\",\"Msg\":\"{num}\"}",
					"{\"Id\":\"oba_00_0012\",\"Msg\":\"-\"}",
					"{\"Id\":\"oba_00_0030\",\"Msg\":\"{num}\"}");
				addRows(res, lang + "/SeasonRyouriData.asset",
					"{\"No\":" + springDishNo + ",\"Id\":\"fo_dish_s1_008\",\"NameJa\":\"haru\",\"Teku\":400,\"Rare\":1,\"Month\":4}");
			}

			sys = StartGame();
			LoadTables(sys);

			// Dishes chosen earlier today are kept on the counter.
			Data.PrevOmiseTime = DateTime.Now;
			for (int i = 0; i < 5; i++) {
				Data.OmiseRyouriNo[i] = counter[i];
			}

			root = new GameObject("OmiseSceneRoot(Clone)");
			for (int i = 0; i < 5; i++) {
				Polygon(root, "Ryouri" + (i + 1), dishAt[i].x, dishAt[i].y, 80, 80, true);
				Polygon(root, "Urikire" + (i + 1), dishAt[i].x, dishAt[i].y, 80, 80, false);
			}
			foreach (string name in new[] { "OmiseBg", "ObachanCol", "RegiCol", "NabeCol", "Hato", "Nabe", "NabeHuta", "KoushinMarkSonota", "KoushinMarkZukan" }) {
				Polygon(root, name, 0, 0, 0, 0, false);
			}
			Child(root, "Serihu").AddComponent<TextMesh>();
			foreach (string name in new[] { "Obachan", "UruMark", "RecipeMark", "FirstRecipeMark", "FirstUruMark" }) {
				Child(root, name).AddComponent<SsSprite>();
			}
			GameObject teku = Child(root, "TekuParent");
			Polygon(teku, "StatusTeku", 0, 0, 0, 0, false);
			digits(Child(teku, "TekuDigits")).AddComponent<TekuDigit8Code>();
			teku.AddComponent<TekuCode>();
			GameObject buttons = Child(root, "CommonButtons", 0, -400);
			foreach (string name in new[] { "Asobikata", "Map", "Omise", "Shiiku", "Zukan", "Bg" }) {
				Polygon(buttons, name, 0, 0, 0, 0, false);
			}
			buttons.AddComponent<CommonButtonsCode>();

			GameObject down = Child(root, "DownParts", 0, -300);
			Polygon(down, "DownPartsBg", 0, 0, 0, 0, false);
			Polygon(down, "RyouriIcon", -150, 0, 0, 0, false);
			Child(down, "RyouriName").AddComponent<TextMesh>();
			digits(Child(down, "Nedan")).AddComponent<NedanDigitCode>();
			Polygon(down, "KacchauButton", buttonAt.x, 0, 100, 40, true);
			panel = down.AddComponent<OmiseDownPartsCode>();

			shop = root.AddComponent<OmiseScene>();
			Player.Frame();
			// The entry chain (stories, greetings) is not what these tests are about.
			shop.StateProp = OmiseScene.State.Update;
			Player.Frame();
		}

		void tapDish(int n)
		{
			Tap(dishAt[n].x, dishAt[n].y);
		}

		void tapBuy()
		{
			Press(buttonAt.x, buttonAt.y);
			Hold(buttonAt.x, buttonAt.y);
			Release(buttonAt.x, buttonAt.y);
		}

		RyouriData dish(int no)
		{
			RyouriData rd = sys.RyouriDataListProp.getData(no);
			return rd ?? sys.SeasonRyouriDataListProp.getData(no);
		}

		bool soldOut(int n)
		{
			return Data.OmiseRyouriNo[n] == -1
				&& GameObject.Find("Urikire" + (n + 1)).GetComponent<SimplePolygon>().visible
				&& !root.transform.Find("Ryouri" + (n + 1)).gameObject.activeSelf;
		}

		[Fact]
		public void BuyingADishPaysItsTekuPutsItInTheFridgeAndSellsOutItsSlot()
		{
			openShop(3, 4, 0, 1, 2);
			int teku = Data.Teku;
			RyouriData salad = dish(3);

			tapDish(0);
			Assert.Same(salad, panel.CurrentRyouri);
			tapBuy();

			Assert.Equal(teku - salad.Teku, Data.Teku);
			Assert.Equal(1, Data.Ryouri[3]);
			Assert.Equal(1, Data.KounyuuCount);
			Assert.True(soldOut(0));
			Assert.Null(panel.CurrentRyouri);
			// The other dishes stay on the counter.
			Assert.Equal(4, Data.OmiseRyouriNo[1]);
		}

		[Fact]
		public void TheButtonDoesNothingWhenTheTekuIsShort()
		{
			openShop(3, 4, 0, 1, 2);
			RyouriData noodles = dish(4);
			Data.UseTeku(Data.Teku - (noodles.Teku - 1));

			tapDish(1);
			Assert.Same(noodles, panel.CurrentRyouri);
			tapBuy();

			Assert.Equal(noodles.Teku - 1, Data.Teku);
			Assert.Equal(0, Data.Ryouri[4]);
			Assert.Equal(0, Data.KounyuuCount);
			Assert.Equal(4, Data.OmiseRyouriNo[1]);
			Assert.False(soldOut(1));

			// A dish the Teku covers, picked next, can be bought.
			tapDish(2);
			tapBuy();
			Assert.Equal(noodles.Teku - 1 - dish(0).Teku, Data.Teku);
			Assert.Equal(1, Data.Ryouri[0]);
		}

		/// <summary>
		/// The other side of the boundary, one Teku short, is TheButtonDoesNothingWhenTheTekuIsShort.
		/// </summary>
		[Fact]
		public void ADishCanBeBoughtWithExactlyItsPrice()
		{
			openShop(3, 4, 0, 1, 2);
			RyouriData salad = dish(3);
			Data.UseTeku(Data.Teku - salad.Teku);

			tapDish(0);
			tapBuy();

			Assert.Equal(1, Data.Ryouri[3]);
			Assert.Equal(0, Data.Teku);
		}

		[Fact]
		public void TekuEarnedElsewhereMakesThePickedDishBuyableOnReturn()
		{
			openShop(3, 4, 0, 1, 2);
			RyouriData noodles = dish(4);
			Data.UseTeku(Data.Teku - 10);
			tapDish(1);
			tapBuy();
			Assert.Equal(0, Data.Ryouri[4]);

			// Selling at the register brings Teku; back in the shop the panel checks again.
			Data.AddTeku(noodles.Teku);
			shop.Restart();
			Frames(1);
			Assert.Same(noodles, panel.CurrentRyouri);
			tapBuy();

			Assert.Equal(10, Data.Teku);
			Assert.Equal(1, Data.Ryouri[4]);
			Assert.True(soldOut(1));
		}

		[Fact]
		public void ABoughtSlotCannotBeBoughtAgain()
		{
			openShop(3, 4, 0, 1, 2);
			int teku = Data.Teku;

			tapDish(0);
			tapBuy();
			tapBuy();
			tapDish(0);
			tapBuy();

			Assert.Equal(teku - dish(3).Teku, Data.Teku);
			Assert.Equal(1, Data.Ryouri[3]);
			Assert.Equal(1, Data.KounyuuCount);
		}

		[Fact]
		public void APressThatSlidesOffTheButtonBuysNothing()
		{
			openShop(3, 4, 0, 1, 2);
			int teku = Data.Teku;
			tapDish(0);

			Press(buttonAt.x, buttonAt.y);
			Hold(buttonAt.x, buttonAt.y + 200);
			Hold(buttonAt.x, buttonAt.y);
			Release(buttonAt.x, buttonAt.y);
			// A press that starts elsewhere and ends on the button does not buy either.
			Press(0, 0);
			Hold(buttonAt.x, buttonAt.y);
			Release(buttonAt.x, buttonAt.y);

			Assert.Equal(teku, Data.Teku);
			Assert.Equal(0, Data.Ryouri[3]);
			Assert.Same(dish(3), panel.CurrentRyouri);
		}

		[Fact]
		public void ASeasonDishGoesToItsSeasonAndBothKindsShowAsNewInTheCollection()
		{
			openShop(springDishNo, 4, 0, 1, 2);

			tapDish(0);
			tapBuy();
			tapDish(1);
			tapBuy();

			Assert.Equal(1, Data.RyouriS1[7]);
			Assert.Equal(0, Data.Ryouri[7]);
			Assert.Equal(RyouriZukanData.RyouriZukanState.New, Data.RyouriZukanDataListSeason1[7].State);
			Assert.Equal(1, Data.Ryouri[4]);
			Assert.Equal(RyouriZukanData.RyouriZukanState.New, Data.RyouriZukanDataListNormal[4].State);
			Assert.Equal(2, Data.KounyuuCount);
		}

		[Fact]
		public void ASeenDishStaysSeenInTheCollection()
		{
			openShop(3, 4, 0, 1, 2);
			Data.RyouriZukanDataListNormal[3].State = RyouriZukanData.RyouriZukanState.Open;

			tapDish(0);
			tapBuy();

			Assert.Equal(RyouriZukanData.RyouriZukanState.Open, Data.RyouriZukanDataListNormal[3].State);
			Assert.Equal(1, Data.Ryouri[3]);
		}

		//----- scene helpers

		// The eight digit polygons of a number (Num1..Num8).
		static GameObject digits(GameObject go)
		{
			for (int i = 1; i <= 8; i++) {
				Polygon(go, "Num" + i, 0, 0, 0, 0, false);
			}
			return go;
		}

		static void addRows(string root, string path, params string[] rows)
		{
			string file = Path.Combine(root, path);
			JsonNode table = JsonNode.Parse(File.ReadAllText(file));
			foreach (string row in rows) {
				table["Data"].AsArray().Add(JsonNode.Parse(row));
			}
			File.WriteAllText(file, table.ToJsonString());
		}
	}
}
