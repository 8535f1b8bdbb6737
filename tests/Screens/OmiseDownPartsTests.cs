using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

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

		UserData data { get { return Data; } }

		/// <summary>
		/// Opens the shop with these dishes on the counter (by No; -1 for an empty slot).
		/// </summary>
		void openShop(params int[] counter)
		{
			string res = copyResources();
			// The shopkeeper's lines about a dish, and one spring dish.
			foreach (string lang in new[] { "ja", "en" }) {
				// The shop's screen material; the counter shows once it is loaded.
				writeAsset(res, lang + "/Images/gamen/Materials/gamen_03_02" + lang + ".mat", "{\"class\":\"Material\"}");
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
			data.PrevOmiseTime = DateTime.Now;
			for (int i = 0; i < 5; i++) {
				data.OmiseRyouriNo[i] = counter[i];
			}

			root = new GameObject("OmiseSceneRoot(Clone)");
			for (int i = 0; i < 5; i++) {
				poly(root, "Ryouri" + (i + 1), dishAt[i].x, dishAt[i].y, 80, 80, true);
				poly(root, "Urikire" + (i + 1), dishAt[i].x, dishAt[i].y, 80, 80, false);
			}
			foreach (string name in new[] { "OmiseBg", "ObachanCol", "RegiCol", "NabeCol", "Hato", "Nabe", "NabeHuta", "KoushinMarkSonota", "KoushinMarkZukan" }) {
				poly(root, name, 0, 0, 0, 0, false);
			}
			child(root, "Serihu", 0, 0).AddComponent<TextMesh>();
			foreach (string name in new[] { "Obachan", "UruMark", "RecipeMark", "FirstRecipeMark", "FirstUruMark" }) {
				child(root, name, 0, 0).AddComponent<SsSprite>();
			}
			GameObject teku = child(root, "TekuParent", 0, 0);
			poly(teku, "StatusTeku", 0, 0, 0, 0, false);
			digits(child(teku, "TekuDigits", 0, 0)).AddComponent<TekuDigit8Code>();
			teku.AddComponent<TekuCode>();
			GameObject buttons = child(root, "CommonButtons", 0, -400);
			foreach (string name in new[] { "Asobikata", "Map", "Omise", "Shiiku", "Zukan", "Bg" }) {
				poly(buttons, name, 0, 0, 0, 0, false);
			}
			buttons.AddComponent<CommonButtonsCode>();

			GameObject down = child(root, "DownParts", 0, -300);
			poly(down, "DownPartsBg", 0, 0, 0, 0, false);
			poly(down, "RyouriIcon", -150, 0, 0, 0, false);
			child(down, "RyouriName", 0, 0).AddComponent<TextMesh>();
			digits(child(down, "Nedan", 0, 0)).AddComponent<NedanDigitCode>();
			poly(down, "KacchauButton", buttonAt.x, 0, 100, 40, true);
			panel = down.AddComponent<OmiseDownPartsCode>();

			shop = root.AddComponent<OmiseScene>();
			Player.Frame();
			// The entry chain (stories, greetings) is not what these tests are about.
			shop.StateProp = OmiseScene.State.Update;
			Player.Frame();
		}

		void tapDish(int n)
		{
			tap(dishAt[n].x, dishAt[n].y);
		}

		void tapBuy()
		{
			press(buttonAt.x, buttonAt.y);
			hold(buttonAt.x, buttonAt.y);
			release(buttonAt.x, buttonAt.y);
		}

		RyouriData dish(int no)
		{
			RyouriData rd = sys.RyouriDataListProp.getData(no);
			return rd ?? sys.SeasonRyouriDataListProp.getData(no);
		}

		bool soldOut(int n)
		{
			return data.OmiseRyouriNo[n] == -1
				&& GameObject.Find("Urikire" + (n + 1)).GetComponent<SimplePolygon>().visible
				&& !root.transform.Find("Ryouri" + (n + 1)).gameObject.activeSelf;
		}

		[Fact]
		public void BuyingADishPaysItsTekuPutsItInTheFridgeAndSellsOutItsSlot()
		{
			openShop(3, 4, 0, 1, 2);
			int teku = data.Teku;
			RyouriData salad = dish(3);

			tapDish(0);
			Assert.Same(salad, panel.CurrentRyouri);
			tapBuy();

			Assert.Equal(teku - salad.Teku, data.Teku);
			Assert.Equal(1, data.Ryouri[3]);
			Assert.Equal(1, data.KounyuuCount);
			Assert.True(soldOut(0));
			Assert.Null(panel.CurrentRyouri);
			// The other dishes stay on the counter.
			Assert.Equal(4, data.OmiseRyouriNo[1]);
		}

		[Fact]
		public void TheButtonDoesNothingWhenTheTekuIsShort()
		{
			openShop(3, 4, 0, 1, 2);
			RyouriData noodles = dish(4);
			data.UseTeku(data.Teku - (noodles.Teku - 1));

			tapDish(1);
			Assert.Same(noodles, panel.CurrentRyouri);
			tapBuy();

			Assert.Equal(noodles.Teku - 1, data.Teku);
			Assert.Equal(0, data.Ryouri[4]);
			Assert.Equal(0, data.KounyuuCount);
			Assert.Equal(4, data.OmiseRyouriNo[1]);
			Assert.False(soldOut(1));

			// A dish the Teku covers, picked next, can be bought.
			tapDish(2);
			tapBuy();
			Assert.Equal(noodles.Teku - 1 - dish(0).Teku, data.Teku);
			Assert.Equal(1, data.Ryouri[0]);
		}

		[Theory]
		[InlineData(0, true)]
		[InlineData(1, true)]
		[InlineData(-1, false)]
		public void ADishCanBeBoughtWithExactlyItsPrice(int spare, bool bought)
		{
			openShop(3, 4, 0, 1, 2);
			RyouriData salad = dish(3);
			data.UseTeku(data.Teku - (salad.Teku + spare));

			tapDish(0);
			tapBuy();

			Assert.Equal(bought, data.Ryouri[3] == 1);
			Assert.Equal(bought ? spare : salad.Teku + spare, data.Teku);
		}

		[Fact]
		public void TekuEarnedElsewhereMakesThePickedDishBuyableOnReturn()
		{
			openShop(3, 4, 0, 1, 2);
			RyouriData noodles = dish(4);
			data.UseTeku(data.Teku - 10);
			tapDish(1);
			tapBuy();
			Assert.Equal(0, data.Ryouri[4]);

			// Selling at the register brings Teku; back in the shop the panel checks again.
			data.AddTeku(noodles.Teku);
			shop.Restart();
			Frames(1);
			Assert.Same(noodles, panel.CurrentRyouri);
			tapBuy();

			Assert.Equal(10, data.Teku);
			Assert.Equal(1, data.Ryouri[4]);
			Assert.True(soldOut(1));
		}

		[Fact]
		public void ABoughtSlotCannotBeBoughtAgain()
		{
			openShop(3, 4, 0, 1, 2);
			int teku = data.Teku;

			tapDish(0);
			tapBuy();
			tapBuy();
			tapDish(0);
			tapBuy();

			Assert.Equal(teku - dish(3).Teku, data.Teku);
			Assert.Equal(1, data.Ryouri[3]);
			Assert.Equal(1, data.KounyuuCount);
		}

		[Fact]
		public void APressThatSlidesOffTheButtonBuysNothing()
		{
			openShop(3, 4, 0, 1, 2);
			int teku = data.Teku;
			tapDish(0);

			press(buttonAt.x, buttonAt.y);
			hold(buttonAt.x, buttonAt.y + 200);
			hold(buttonAt.x, buttonAt.y);
			release(buttonAt.x, buttonAt.y);
			// A press that starts elsewhere and ends on the button does not buy either.
			press(0, 0);
			hold(buttonAt.x, buttonAt.y);
			release(buttonAt.x, buttonAt.y);

			Assert.Equal(teku, data.Teku);
			Assert.Equal(0, data.Ryouri[3]);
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

			Assert.Equal(1, data.RyouriS1[7]);
			Assert.Equal(0, data.Ryouri[7]);
			Assert.Equal(RyouriZukanData.RyouriZukanState.New, data.RyouriZukanDataListSeason1[7].State);
			Assert.Equal(1, data.Ryouri[4]);
			Assert.Equal(RyouriZukanData.RyouriZukanState.New, data.RyouriZukanDataListNormal[4].State);
			Assert.Equal(2, data.KounyuuCount);
		}

		[Fact]
		public void ASeenDishStaysSeenInTheCollection()
		{
			openShop(3, 4, 0, 1, 2);
			data.RyouriZukanDataListNormal[3].State = RyouriZukanData.RyouriZukanState.Open;

			tapDish(0);
			tapBuy();

			Assert.Equal(RyouriZukanData.RyouriZukanState.Open, data.RyouriZukanDataListNormal[3].State);
			Assert.Equal(1, data.Ryouri[3]);
		}

		//----- input and scene helpers

		static void press(float x, float y)
		{
			Input.SimulateMouse(screenAt(x, y), true);
			Player.Frame();
		}

		static void hold(float x, float y)
		{
			Input.SimulateMouse(screenAt(x, y), true);
			Player.Frame();
		}

		static void release(float x, float y)
		{
			Input.SimulateMouse(screenAt(x, y), false);
			Player.Frame();
		}

		/// <summary>
		/// The screen point the game's camera shows at world point x, y (the touch positions of the
		/// game are in world units).
		/// </summary>
		static Vector3 screenAt(float x, float y)
		{
			Camera cam = Camera.mainCamera;
			if (cam == null) {
				return new Vector3(x, y, 0);
			}
			float half = Screen.height / 2f;
			Vector3 c = cam.transform.position;
			return new Vector3(Screen.width / 2f + (x - c.x) / cam.orthographicSize * half, half + (y - c.y) / cam.orthographicSize * half, 0);
		}

		static void tap(float x, float y)
		{
			press(x, y);
			release(x, y);
		}

		static GameObject child(GameObject parent, string name, float x, float y)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			go.transform.localPosition = new Vector3(x, y, 0);
			return go;
		}

		static SimplePolygon poly(GameObject parent, string name, float x, float y, int w, int h, bool touch)
		{
			SimplePolygon p = child(parent, name, x, y).AddComponent<SimplePolygon>();
			p.TextureSourceWidth = w;
			p.TextureSourceHeight = h;
			p.IsMeshCollider = touch;
			p.DirtyFlag = true;
			return p;
		}

		// The eight digit polygons of a number (Num1..Num8).
		static GameObject digits(GameObject go)
		{
			for (int i = 1; i <= 8; i++) {
				poly(go, "Num" + i, 0, 0, 0, 0, false);
			}
			return go;
		}

		/// <summary>
		/// The game's Resources folder copied beside the save, so the test can add table rows.
		/// </summary>
		string copyResources()
		{
			string from = Resources.RootPath;
			string to = Path.Combine(SaveDir, "Resources");
			foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) {
				string dest = Path.Combine(to, Path.GetRelativePath(from, f));
				Directory.CreateDirectory(Path.GetDirectoryName(dest));
				File.Copy(f, dest);
			}
			Resources.RootPath = to;
			return to;
		}

		static void writeAsset(string root, string path, string json)
		{
			string file = Path.Combine(root, path);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, json);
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
