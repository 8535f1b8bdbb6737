using Xunit;

namespace Rules
{
	public class BuyTests : RulesTest
	{
		/// <summary>
		/// What the shop does when a dish is bought.
		/// </summary>
		void buy(RyouriData dish)
		{
			Data.UseTeku(dish.Teku);
			Data.addRyouri(dish.No, 1);
			Data.AddKounyuuCount();
		}

		[Fact]
		public void BuyingDishesTakesTekuAndFillsTheFridge()
		{
			StartWithTables();
			RyouriData a = Sys.RyouriDataListProp.getData(3);
			RyouriData b = Sys.RyouriDataListProp.getData(5);

			buy(a);
			buy(b);

			Assert.Equal(3000 - a.Teku - b.Teku, Data.Teku);
			Assert.Equal(1, Data.Ryouri[3]);
			Assert.Equal(2, Data.Ryouri[5]);
			Assert.Equal(2, Data.KounyuuCount);
		}

		[Fact]
		public void TekuNeverGoesBelowZeroAndIgnoresNonPositiveAmounts()
		{
			StartWithTables();

			Data.UseTeku(-500);
			Data.UseTeku(0);
			Assert.Equal(3000, Data.Teku);

			Data.UseTeku(5000);
			Assert.Equal(0, Data.Teku);
		}
	}
}
