using System;
using Xunit;

namespace Screens
{
	/// <summary>
	/// Buying a dish in the shop: a tap on a dish of the counter puts it in the bottom panel, and
	/// the panel's button buys it.
	/// </summary>
	public class OmiseDownPartsTests : ShopTest
	{
		/// <summary>
		/// The shop with the counter as chosen earlier today: salad (250), fried noodles (300), rice
		/// ball, soup, bread; and this much Teku.
		/// </summary>
		void enter(int teku, Action more = null)
		{
			EnterShop(() => {
				Data.PrevOmiseTime = DateTime.Now;
				new[] { 3, 4, 0, 1, 2 }.CopyTo(Data.OmiseRyouriNo, 0);
				Data.Teku = teku;
				if (more != null) {
					more();
				}
			});
			WaitForShop();
		}

		[Fact]
		public void ADishIsBoughtFromTheCounterButNotWithoutItsTeku()
		{
			enter(400);
			Assert.Contains("Ryouri5 [tap]", Run("show"));

			Run("tap Ryouri1");
			Assert.Contains("Nedan = 250", Run("show"));
			Run("tap KacchauButton");

			Assert.Equal(150, Data.Teku);
			Assert.Equal(1, Data.Ryouri[3]);
			Assert.Equal(1, Data.KounyuuCount);
			Assert.Equal(RyouriZukanData.RyouriZukanState.New, Data.RyouriZukanDataListNormal[3].State);
			string screen = Run("show");
			Assert.Contains("Urikire1", screen);
			Assert.DoesNotContain("Ryouri1", screen);

			// 300 for the noodles is more than is left: the shopkeeper says so and the button does nothing.
			Assert.Contains("Serihu \"Oh dear, you can't afford that one.\"", Run("tap Ryouri2", "show"));
			Run("tap KacchauButton");
			Assert.Equal(150, Data.Teku);
			Assert.Equal(0, Data.Ryouri[4]);
			Assert.Contains("Ryouri2 [tap]", Run("show"));
		}

		[Fact]
		public void TekuEarnedAtTheRegisterMakesThePickedDishBuyableOnReturn()
		{
			enter(200, () => Have("fd_stuff_003", 1));
			Run("tap Ryouri1", "tap KacchauButton");
			Assert.Equal(0, Data.Ryouri[3]);

			// A carrot sold for 100.
			Run("tap RegiCol");
			WaitForSellList();
			Run("tap PlateBG");
			WaitForQuantity();
			Run("tap SuuryouUcchau");
			WaitForSellList();
			Run("tap EndButton");
			WaitForShop();
			Run("tap KacchauButton");

			Assert.Equal(50, Data.Teku);
			Assert.Equal(1, Data.Ryouri[3]);
		}

		[Fact]
		public void TheButtonBuysOnceOnAPressBegunOnItAndASeenDishStaysSeen()
		{
			enter(3000, () => Data.RyouriZukanDataListNormal[3].State = RyouriZukanData.RyouriZukanState.Open);
			Run("tap Ryouri1");

			// From the counter's middle dish onto the button, lifted there.
			Run("drag 320 340 540 180");
			Assert.Equal(3000, Data.Teku);
			Run("tap KacchauButton", "tap KacchauButton");

			Assert.Equal(2750, Data.Teku);
			Assert.Equal(1, Data.KounyuuCount);
			Assert.Equal(RyouriZukanData.RyouriZukanState.Open, Data.RyouriZukanDataListNormal[3].State);
		}
	}
}
