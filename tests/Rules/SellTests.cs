/*
 * Selling everything with nothing held sells nothing and keeps the Teku. Before the master tables
 * are loaded, nothing counts as sellable, even with an ingredient held.
 */
using Xunit;

namespace Rules
{
	public class SellTests : RulesTest
	{
		[Fact]
		public void SellingAllWithNothingHeldChangesNothing()
		{
			StartWithTables();

			Assert.Equal(0, Data.SellAllShokuzaiItem(Items));
			Assert.Equal(3000, Data.Teku);
			Assert.False(Data.CheckCanSell());
		}

		[Fact]
		public void NothingCanBeSoldBeforeTheTablesAreLoaded()
		{
			StartGame(false);
			Data.AddShokuzaiItem(2, 4);

			Assert.False(Data.CheckCanSell());
			Assert.False(Data.CheckCanSellCategory(UrumonoList.Category.Normal));
		}
	}
}
