using UnityEngine;
using Xunit;
using static TestScene;

namespace Screens
{
	/// <summary>
	/// Selling at the register: a tap on an item of the sell list (UrumonoList) opens the quantity
	/// screen (Suuryou), whose bar picks how many and whose button sells them.
	/// </summary>
	public class SellScreenTests : ShopTest
	{
		// The quantity bar runs from x -106 to 106 at y -50; the sell button is below it.
		const int BarY = -50;
		const int SellX = 80;
		const int SellY = -200;

		/// <summary>
		/// Opens the shop holding three of the item, its sell list, and the quantity screen with a
		/// tap on the item's plate (the first).
		/// </summary>
		void openQuantityOf(string itemId)
		{
			PrepareShop();
			PrepareSellList();
			foreach (string lang in new[] { "ja", "en" }) {
				WriteAsset(Res, lang + "/Images/gamen/Materials/gamen_03_04" + lang + ".mat", "{\"class\":\"Material\"}");
			}
			WriteAsset(Res, "common/Prefabs/Suuryou.prefab", Part("Suuryou", 0, 0, "{\"class\":\"Suuryou\"}",
				PolygonPart("SuuryouBg"), PolygonPart("SuuryouIcon"),
				PolygonPart("SuuryouUranai", -SellX, SellY, 100, 40, true),
				PolygonPart("SuuryouUcchau", SellX, SellY, 100, 40, true),
				PolygonPart("SuuryouRyoukai", 0, SellY - 60, 100, 40, true),
				Part("ScaleBarParent", 0, BarY, "{\"class\":\"SuuryouScaleBarParentComponent\"}",
					PolygonPart("ScaleBarCollision", 0, 0, 212, 40, true), PolygonPart("ScaleBarMiddle"), PolygonPart("ScaleBarLeft"),
					PolygonPart("ScaleBarRight"), PolygonPart("Mover"), PolygonPart("BGBlack"), PolygonPart("BGWhite")),
				DigitsPart("Kosuu", "NedanDigitCode"), DigitsPart("Goukei", "NedanDigitCode"),
				Part("SuuryouName", 0, 0, "{\"class\":\"TextMesh\"}"), Part("SuuryouType", 0, 0, "{\"class\":\"TextMesh\"}"),
				Part("SuuryouSetumei", 0, 0, "{\"class\":\"TextMesh\"}"), Part("SerihuSuuryou", 0, 0, "{\"class\":\"TextMesh\"}"),
				Part("TekuParentSuuryou", 0, 0, "{\"class\":\"TekuCode\"}", PolygonPart("StatusTeku"), DigitsPart("TekuDigits", "TekuDigit8Code"))));
			Boot();
			Data.AddItem(itemId, 3, Sys.ItemDataListProp);
			OpenShop(3, 4, 0, 1, 2);
			OpenSellList();

			Tap(0, ListTopY);
			Suuryou screen = null;
			for (int i = 0; i < 100 && (screen == null || screen.StateProp != Suuryou.State.Update); i++) {
				Player.Frame();
				GameObject go = GameObject.Find("Suuryou(Clone)");
				screen = go == null ? null : go.GetComponent<Suuryou>();
			}
			Assert.Equal(Suuryou.State.Update, screen.StateProp);
		}

		[Theory]
		[InlineData("at_stuff_002", 600, UserData.EnumParam.Hosonaga)]	// the blue stone
		[InlineData("fd_stuff_003", 100, UserData.EnumParam.Ohukuro)]	// an ingredient: as it was
		public void SellingPaysForTheCountOnTheBarAndAStoneGivesTheShopItsAttribute(string itemId, int price, UserData.EnumParam attribute)
		{
			openQuantityOf(itemId);
			Data.OmiseZokusei = UserData.EnumParam.Ohukuro;
			int teku = Data.Teku;

			// The middle of the bar: half way from one to all three.
			Press(0, BarY);
			Hold(0, BarY);
			Release(0, BarY);
			Tap(SellX, SellY);

			Assert.Equal(teku + 2 * price, Data.Teku);
			Assert.Equal(1, Data.GetItemNum(itemId, Sys.ItemDataListProp));
			Assert.Equal(attribute, Data.OmiseZokusei);
		}
	}
}
