using Xunit;

namespace Rules
{
	public class FeedTests : RulesTest
	{
		[Fact]
		public void FeedingADishADrinkAndAnExtraFoodFromTheFridge()
		{
			StartWithTables();
			RyouriData dish = Sys.RyouriDataListProp.getData(5);
			Current.Manpuku = 10;
			Current.Kenkou = 30;

			Data.Feed(dish);

			Assert.Equal(0, Data.Ryouri[5]);
			Assert.Equal(dish.Ohukuro, Current.ShinkaParam.Ohukuro);
			Assert.Equal(dish.Rich, Current.ShinkaParam.Rich);
			Assert.Equal(dish.Manzoku, Current.Manzoku);
			Assert.Equal(10 + dish.Manzoku * 50, Current.Manpuku);
			Assert.True(Current.KeyItem[5]);
			Assert.Equal(1, Current.OryouriCount);
			Assert.Equal(1, Data.RyouriAgetaCount);
			Assert.Equal(dish.Sweet, Data.ParamCountData.GetParamCount(ParamCount.ParamKind.Sweet));

			// Drink No 2 gives 50 health.
			Data.AddItem("dr_drink_003", 1, Items);
			Data.Feed(Sys.DrinkDataListProp.getData("dr_drink_003"));

			Assert.Equal(0, Held("dr_drink_003"));
			Assert.Equal(80, Current.Kenkou);
			Assert.Equal(1, Data.DrinkAgetaCount);

			// Drink No 5 shortens the next trip to a third.
			Data.AddItem("dr_drink_006", 1, Items);
			Data.Feed(Sys.DrinkDataListProp.getData("dr_drink_006"));
			Assert.Equal(Mogu.EnumTansakuJikanFlg.Short2, Current.TansakuJikanFlg);

			Data.AddItem("r_ex_stuff_002", 2, Items);
			Data.Feed(Sys.RecipeExFoodDataListProp.getData("r_ex_stuff_002"));

			Assert.Equal(1, Data.ExFoodRecipe[1]);
			Assert.Equal(1, Current.ExFoodStockNum);
			Assert.Equal(1, Current.ExFoodStock[0]);
			Assert.Equal(1, Data.RecipeExFoodAgetaCount);
		}

		[Fact]
		public void GaugesStopAtTheLevelsLimits()
		{
			StartWithTables();
			LevelData level = Sys.LevelDataListProp.getData(1);
			Current.ShinkaParam.Stamina = level.ParamMax - 1;
			Current.Manzoku = level.ManzokuMax;
			Current.Manpuku = level.ManpukuMax - 1;

			Data.Feed(Sys.RyouriDataListProp.getData(13));

			Assert.Equal(level.ParamMax, Current.ShinkaParam.Stamina);
			Assert.Equal(1, Data.ParamCountData.GetParamCount(ParamCount.ParamKind.Stamina));
			Assert.Equal(level.ManzokuMax, Current.Manzoku);
			Assert.Equal(level.ManpukuMax, Current.Manpuku);
		}

		[Fact]
		public void FeedingADishThatIsNotThereLeavesTheStockAtZero()
		{
			StartWithTables();

			Data.Feed(Sys.RyouriDataListProp.getData(2));

			Assert.Equal(0, Data.Ryouri[2]);
		}
	}
}
