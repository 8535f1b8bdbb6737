using Xunit;

namespace Rules
{
	public class CookTests : RulesTest
	{
		[Fact]
		public void PutIngredientsInThePotAndCookTheRecipe()
		{
			StartWithTables();
			RecipeDataList recipes = Sys.RecipeDataListProp;
			RecipeData stew = recipes.getData("r_fo_stuff_001");	// 2 x fd_stuff_003, 1 x fd_stuff_005
			Data.AddItem("fd_stuff_003", 1, Items);
			Data.AddItem("fd_stuff_005", 3, Items);

			Data.ShokuzaiTounyuu(stew.Id, recipes, Items);

			Assert.Equal(1, Data.GetNakamiNum(stew, 0));
			Assert.Equal(1, Data.GetNakamiNum(stew, 1));
			Assert.Equal(0, Held("fd_stuff_003"));
			Assert.Equal(2, Held("fd_stuff_005"));
			Assert.False(Data.IsCanTounyuu(stew, Items));
			Assert.False(Data.TryCreateRecipeMenu(stew));
			Assert.False(Data.IsNabeEmpty());

			Data.AddItem("fd_stuff_003", 5, Items);
			Assert.True(Data.IsCanTounyuu(stew, Items));
			Data.ShokuzaiTounyuu(stew.Id, recipes, Items);

			// Only what was missing goes in.
			Assert.Equal(2, Data.GetNakamiNum(stew, 0));
			Assert.Equal(4, Held("fd_stuff_003"));
			Assert.Equal(2, Held("fd_stuff_005"));

			Assert.True(Data.TryCreateRecipeMenu(stew));

			Assert.True(Data.IsNabeEmpty());
			Assert.Equal(1, Data.RyouriRecipe[0]);

			RecipeData cookie = recipes.getData("r_ex_stuff_001");
			Data.ShokuzaiTounyuu(cookie.Id, recipes, Items);
			Assert.True(Data.TryCreateRecipeMenu(cookie));
			Assert.Equal(1, Data.ExFoodRecipe[0]);
			Assert.Equal(3, Held("fd_stuff_003"));
		}

		[Fact]
		public void CancellingEmptiesThePotWithoutGivingTheIngredientsBack()
		{
			StartWithTables();
			RecipeDataList recipes = Sys.RecipeDataListProp;
			RecipeData soup = recipes.getData("r_fo_stuff_002");	// 1 x fd_stuff_004, 2 x fd_stuff_002
			Data.AddItem("fd_stuff_004", 1, Items);
			Data.AddItem("fd_stuff_002", 2, Items);
			Data.CurrentRecipe = soup.No;
			Data.ShokuzaiTounyuu(soup.Id, recipes, Items);

			Data.CancelNabe(soup);

			Assert.True(Data.IsNabeEmpty());
			Assert.Equal(-1, Data.CurrentRecipe);
			Assert.Equal(0, Held("fd_stuff_004"));
			Assert.False(Data.TryCreateRecipeMenu(soup));
			Assert.Equal(0, Data.RyouriRecipe[1]);
		}
	}
}
