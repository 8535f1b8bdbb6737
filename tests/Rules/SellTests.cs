using Xunit;

namespace Rules
{
	public class SellTests : RulesTest
	{
		[Fact]
		public void SellSomeThenSellAllIngredientsAndAnAttributeItem()
		{
			StartWithTables();
			Data.AddItem("fd_stuff_003", 3, Items);	// 100 Teku each
			Data.AddItem("fd_stuff_005", 2, Items);	// 150 Teku each
			Data.AddItem("at_stuff_002", 1, Items);	// 600 Teku
			Assert.True(Data.CheckCanSellCategory(UrumonoList.Category.Normal));

			Data.SellItem(Items.getData("fd_stuff_003"), 2, Items);

			Assert.Equal(3200, Data.Teku);
			Assert.Equal(1, Held("fd_stuff_003"));

			int sold = Data.SellAllShokuzaiItem(Items);

			Assert.Equal(3, sold);
			Assert.Equal(3600, Data.Teku);
			Assert.Equal(0, Held("fd_stuff_005"));
			Assert.False(Data.CheckCanSellCategory(UrumonoList.Category.Normal));
			Assert.True(Data.CheckCanSellCategory(UrumonoList.Category.Zokusei));

			Data.SellItem(Items.getData("at_stuff_002"), 1, Items);

			Assert.Equal(4200, Data.Teku);
			Assert.Equal(1200, Data.TekuKasegi);
			Assert.False(Data.CheckCanSell());
		}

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
