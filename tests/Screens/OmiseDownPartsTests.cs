using UnityEngine;
using Xunit;
using static TestScene;

namespace Screens
{
	/// <summary>
	/// Buying a dish in the shop: a tap on a dish of the counter puts it in the bottom panel, and
	/// the panel's button buys it.
	/// </summary>
	public class OmiseDownPartsTests : ShopTest
	{
		// A spring dish added to the tables for the test (the shipped season table is empty).
		const int springDishNo = 10007;

		OmiseDownPartsCode panel;

		/// <summary>
		/// Opens the shop with these dishes on the counter (by No; -1 for an empty slot).
		/// </summary>
		void openShop(params int[] counter)
		{
			PrepareShop();
			// The shopkeeper's lines about a dish, and one spring dish.
			AddRows("ObachanData.asset",
				"{\"Id\":\"oba_00_0011\",\"Msg\":\"{num}\"}",
				"{\"Id\":\"oba_00_0012\",\"Msg\":\"-\"}",
				"{\"Id\":\"oba_00_0030\",\"Msg\":\"{num}\"}");
			AddRows("SeasonRyouriData.asset",
				"{\"No\":" + springDishNo + ",\"Id\":\"fo_dish_s1_008\",\"NameJa\":\"haru\",\"Teku\":400,\"Rare\":1,\"Month\":4}");
			Boot();
			OpenShop(counter);
			panel = Shop.GetComponentInChildren<OmiseDownPartsCode>();
		}

		void tapDish(int n)
		{
			Tap(DishAt[n].x, DishAt[n].y);
		}

		void tapBuy()
		{
			Press(BuyButtonAt.x, BuyButtonAt.y);
			Hold(BuyButtonAt.x, BuyButtonAt.y);
			Release(BuyButtonAt.x, BuyButtonAt.y);
		}

		RyouriData dish(int no)
		{
			RyouriData rd = Sys.RyouriDataListProp.getData(no);
			return rd ?? Sys.SeasonRyouriDataListProp.getData(no);
		}

		bool soldOut(int n)
		{
			return Data.OmiseRyouriNo[n] == -1
				&& GameObject.Find("Urikire" + (n + 1)).GetComponent<SimplePolygon>().visible
				&& !Shop.transform.Find("Ryouri" + (n + 1)).gameObject.activeSelf;
		}

		[Fact]
		public void BuyingADishPaysItsTekuPutsItInTheFridgeAndSellsOutItsSlot()
		{
			openShop(3, 4, 0, 1, 2);
			int teku = Data.Teku;
			RyouriData salad = dish(3);
			// One salad is in the fridge already: the bought one is added to it.
			Data.Ryouri[3] = 1;

			tapDish(0);
			Assert.Same(salad, panel.CurrentRyouri);
			tapBuy();

			Assert.Equal(teku - salad.Teku, Data.Teku);
			Assert.Equal(2, Data.Ryouri[3]);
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
			Shop.Restart();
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

			Press(BuyButtonAt.x, BuyButtonAt.y);
			Hold(BuyButtonAt.x, BuyButtonAt.y + 200);
			Hold(BuyButtonAt.x, BuyButtonAt.y);
			Release(BuyButtonAt.x, BuyButtonAt.y);
			// A press that starts elsewhere and ends on the button does not buy either.
			Press(0, 0);
			Hold(BuyButtonAt.x, BuyButtonAt.y);
			Release(BuyButtonAt.x, BuyButtonAt.y);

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
	}
}
