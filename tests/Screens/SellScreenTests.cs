using Xunit;

namespace Screens
{
	/// <summary>
	/// Selling at the register: the sell list (UrumonoList) shows what is held by category, a tap on
	/// an item opens the quantity screen (Suuryou), whose bar picks how many and whose button sells
	/// them.
	/// </summary>
	public class SellScreenTests : ShopTest
	{
		void enterHolding()
		{
			EnterShop(() => {
				Have("fd_stuff_002", 1);
				Have("fd_stuff_003", 3);
				Have("at_stuff_002", 1);
			});
			WaitForShop();
			Run("tap RegiCol");
			WaitForSellList();
		}

		[Fact]
		public void WhatIsHeldIsSoldByCategoryAndAStoneGivesTheShopItsAttribute()
		{
			enterHolding();
			int teku = Data.Teku;
			string list = Run("show");
			Assert.Contains("PlateName \"" + Name("fd_stuff_002") + "\"", list);
			Assert.Contains("PlateName \"" + Name("fd_stuff_003") + "\"", list);
			Assert.DoesNotContain(Name("at_stuff_002"), list);

			// The carrots, the second row; the bar pulled past its end asks for no more than the three held.
			Run("tap 320 660");
			WaitForQuantity();
			Run("drag 320 480 550 480");
			Assert.Contains("Kosuu = 3", Run("show"));
			Run("tap SuuryouUcchau");

			Assert.Equal(teku + 300, Data.Teku);
			Assert.Equal(0, Held("fd_stuff_003"));

			// The attribute items: the blue stone.
			WaitForSellList();
			Run("tap KirikaeButton");
			Assert.Contains("PlateName \"" + Name("at_stuff_002") + "\"", Run("show"));
			Run("tap PlateBG");
			WaitForQuantity();
			Run("tap SuuryouUcchau");
			Assert.Equal(UserData.EnumParam.Hosonaga, Data.OmiseZokusei);
			Run("tap SuuryouRyoukai");
			WaitForSellList();
			Assert.Equal(teku + 900, Data.Teku);
		}

		[Fact]
		public void SellingAllIngredientsAsksFirstAndKeepsTheOtherItems()
		{
			enterHolding();
			int teku = Data.Teku;

			Run("tap AllUruButton");
			Assert.Contains("OKButton [tap]", Run("show"));
			Assert.Equal(teku, Data.Teku);
			Run("tap OKButton");

			Assert.Equal(teku + 20 + 300, Data.Teku);
			Assert.Equal(0, Held("fd_stuff_003"));
			Assert.Equal(1, Held("at_stuff_002"));
		}
	}
}
