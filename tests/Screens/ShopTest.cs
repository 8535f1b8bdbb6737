using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static TestScene;

namespace Screens
{
	/// <summary>
	/// A test in the shop (OmiseScene) and the screens it opens. Their prefabs are not in the project:
	/// the shop scene is built from the objects its code looks up and left at its input state once it
	/// has started; the screens it loads are written as prefabs, with the parts their code finds by
	/// name, into a copy of the Resources folder.
	/// </summary>
	public abstract class ShopTest : GameTest
	{
		// Where the test puts the counter's five dishes, the panel's buy button and the register.
		protected static readonly Vector2[] DishAt = {
			new Vector2(-200, 200), new Vector2(-100, 200), new Vector2(0, 200), new Vector2(100, 200), new Vector2(200, 200)
		};
		protected static readonly Vector2 BuyButtonAt = new Vector2(150, -300);
		protected static readonly Vector2 RegisterAt = new Vector2(0, -150);

		// The sell list's plates are 40 apart, the first at y 130 at the top of the list and the
		// last item at y -48 at its end.
		protected const float ListTopY = 130f;
		protected const float ListBottomY = -48f;
		protected const float PlateStep = 40f;

		protected string Res;
		protected OmiseScene Shop;

		/// <summary>
		/// The copy of the Resources folder the game loads from, with the shop's screen material (the
		/// counter shows once it is loaded). Assets and table rows are added before Boot.
		/// </summary>
		protected void PrepareShop()
		{
			Res = CopyResources();
			foreach (string lang in new[] { "ja", "en" }) {
				WriteAsset(Res, lang + "/Images/gamen/Materials/gamen_03_02" + lang + ".mat", "{\"class\":\"Material\"}");
			}
		}

		/// <summary>
		/// Boots and loads the master tables and the message table, as the title does.
		/// </summary>
		protected void Boot()
		{
			StartGame();
			// Off the title (which leaves at the first tap) to an empty scene.
			Sys.changeScene("common/Prefabs/Scenes/DummySceneRoot");
			Player.Frame();
		}

		/// <summary>
		/// Opens the shop with these dishes on the counter (by No; -1 for an empty slot), as chosen
		/// earlier today.
		/// </summary>
		protected void OpenShop(params int[] counter)
		{
			Data.PrevOmiseTime = DateTime.Now;
			for (int i = 0; i < 5; i++) {
				Data.OmiseRyouriNo[i] = counter[i];
			}

			GameObject root = new GameObject("OmiseSceneRoot(Clone)");
			for (int i = 0; i < 5; i++) {
				Polygon(root, "Ryouri" + (i + 1), DishAt[i].x, DishAt[i].y, 80, 80, true);
				Polygon(root, "Urikire" + (i + 1), DishAt[i].x, DishAt[i].y, 80, 80, false);
			}
			Polygon(root, "RegiCol", RegisterAt.x, RegisterAt.y, 100, 60, true);
			foreach (string name in new[] { "OmiseBg", "ObachanCol", "NabeCol", "Hato", "Nabe", "NabeHuta", "KoushinMarkSonota", "KoushinMarkZukan" }) {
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

			GameObject down = Child(root, "DownParts", 0, BuyButtonAt.y);
			Polygon(down, "DownPartsBg", 0, 0, 0, 0, false);
			Polygon(down, "RyouriIcon", -150, 0, 0, 0, false);
			Child(down, "RyouriName").AddComponent<TextMesh>();
			digits(Child(down, "Nedan")).AddComponent<NedanDigitCode>();
			Polygon(down, "KacchauButton", BuyButtonAt.x, 0, 100, 40, true);
			down.AddComponent<OmiseDownPartsCode>();

			Shop = root.AddComponent<OmiseScene>();
			Player.Frame();
			// The entry chain (stories, greetings) is not what these tests are about.
			Shop.StateProp = OmiseScene.State.Update;
			Player.Frame();
		}

		/// <summary>
		/// Adds rows to a table of both languages (path below the language folder).
		/// </summary>
		protected void AddRows(string path, params string[] rows)
		{
			foreach (string lang in new[] { "ja", "en" }) {
				string file = Path.Combine(Res, lang, path);
				JsonNode table = JsonNode.Parse(File.ReadAllText(file));
				foreach (string row in rows) {
					table["Data"].AsArray().Add(JsonNode.Parse(row));
				}
				File.WriteAllText(file, table.ToJsonString());
			}
		}

		//----- the sell list (UrumonoList), opened by the register

		/// <summary>
		/// The sell list and its plates as prefabs, their materials and the shopkeeper's line the
		/// list opens with (not in the shipped table).
		/// </summary>
		protected void PrepareSellList()
		{
			foreach (string lang in new[] { "ja", "en" }) {
				WriteAsset(Res, lang + "/Images/gamen/Materials/gamen_03_03" + lang + ".mat", "{\"class\":\"Material\"}");
			}
			WriteAsset(Res, "common/Images/food/Materials/stufficon.mat", "{\"class\":\"Material\"}");
			WriteAsset(Res, "common/Images/food/Materials/oyatuicon.mat", "{\"class\":\"Material\"}");

			// The finger moves the plates over the list's touch area (x -160..160, y -69..149).
			WriteAsset(Res, "common/Prefabs/UrumonoList.prefab", Part("UrumonoList", 0, 0, "{\"class\":\"UrumonoList\"}",
				PolygonPart("ListBg"), PolygonPart("StageName"),
				PolygonPart("EndButton"), PolygonPart("AllUruButton"), PolygonPart("YametokuButton"), PolygonPart("OKButton"), PolygonPart("KirikaeButton"),
				Part("PlateParent", 0, 0, "{\"class\":\"UrumonoPlateParent\"}"),
				Part("TekuParent", 0, 0, "{\"class\":\"TekuCode\"}", PolygonPart("StatusTeku"), DigitsPart("TekuDigits", "TekuDigit8Code")),
				PolygonPart("ListCollision", 0, 40, 320, 218, true),
				Part("ListFrameParent", 0, 0, "{\"class\":\"ListFrameComponent\"}", PolygonPart("ListFrame"), PolygonPart("StageName")),
				Part("SerihuUrumono", 0, 0, "{\"class\":\"TextMesh\"}"),
				Part("BarMover", 150, 40, "{\"class\":\"ScrollBarMoverComponent\"}", barParts()),
				Part("BarBG", 150, 40, "{\"class\":\"ScrollBarBgComponent\"}", barParts())));
			WriteAsset(Res, "common/Prefabs/UrumonoPlate.prefab", Part("UrumonoPlate", 0, 0, "{\"class\":\"UrumonoPlateComponent\"}",
				PolygonPart("PlateBG", 0, 0, 300, 40, true), PolygonPart("PlateIcon"),
				Part("PlateName", 0, 0, "{\"class\":\"TextMesh\"}"), Part("PlateItemNum", 0, 0, "{\"class\":\"TextMesh\"}")));
		}

		/// <summary>
		/// Taps the register and waits until the sell list has come in and takes input.
		/// </summary>
		protected UrumonoList OpenSellList()
		{
			Tap(RegisterAt.x, RegisterAt.y);
			UrumonoList list = null;
			for (int i = 0; i < 100 && (list == null || list.StateProp != UrumonoList.State.Update); i++) {
				Player.Frame();
				GameObject go = GameObject.Find("UrumonoList(Clone)");
				list = go == null ? null : go.GetComponent<UrumonoList>();
			}
			Assert.NotNull(list);
			Assert.Equal(UrumonoList.State.Update, list.StateProp);
			return list;
		}

		protected static UrumonoPlateParent SellListPlates()
		{
			return GameObject.Find("PlateParent").GetComponent<UrumonoPlateParent>();
		}

		//----- prefab parts in the plain asset form

		/// <summary>
		/// An object of a prefab at x, y from its parent, with these components (JSON objects, comma
		/// separated) and children.
		/// </summary>
		protected static string Part(string name, int x, int y, string components, params string[] children)
		{
			return "{\"class\":\"GameObject\",\"name\":\"" + name + "\",\"localPosition\":{\"x\":" + x + ",\"y\":" + y + ",\"z\":0}," +
				"\"components\":[" + components + "],\"children\":[" + string.Join(",", children) + "]}";
		}

		/// <summary>
		/// A part with a polygon showing a width x height source rectangle, touchable or not.
		/// </summary>
		protected static string PolygonPart(string name, int x = 0, int y = 0, int width = 0, int height = 0, bool touchable = false)
		{
			return Part(name, x, y, "{\"class\":\"SimplePolygon\",\"IsMeshCollider\":" + (touchable ? "true" : "false") +
				",\"TextureSourceWidth\":" + width + ",\"TextureSourceHeight\":" + height + "}");
		}

		/// <summary>
		/// A number of eight digit polygons (Num1..Num8) shown by a component of class cls.
		/// </summary>
		protected static string DigitsPart(string name, string cls)
		{
			return Part(name, 0, 0, "{\"class\":\"" + cls + "\"}", Enumerable.Range(1, 8).Select(i => PolygonPart("Num" + i)).ToArray());
		}

		static string[] barParts()
		{
			return new[] { PolygonPart("BarTop", 0, 0, 6, 3), PolygonPart("BarMiddle", 0, 0, 6, 1), PolygonPart("BarBottom", 0, 0, 6, 3) };
		}

		// The eight digit polygons of a number (Num1..Num8).
		static GameObject digits(GameObject go)
		{
			for (int i = 1; i <= 8; i++) {
				Polygon(go, "Num" + i, 0, 0, 0, 0, false);
			}
			return go;
		}
	}
}
