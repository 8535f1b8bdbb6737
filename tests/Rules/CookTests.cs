using Xunit;

namespace Rules
{
	public class CookTests : RulesTest
	{
		/// <summary>
		/// A snack's recipe (the cook screen's test makes a dish) goes to the snack recipes.
		/// </summary>
		[Fact]
		public void AnExtraFoodRecipeIsCookedIntoTheSnacks()
		{
			StartWithTables();
			RecipeDataList recipes = Sys.RecipeDataListProp;
			RecipeData cookie = recipes.getData("r_ex_stuff_001");	// 1 x fd_stuff_003
			Data.AddItem("fd_stuff_003", 4, Items);

			Data.ShokuzaiTounyuu(cookie.Id, recipes, Items);

			Assert.True(Data.TryCreateRecipeMenu(cookie));
			Assert.Equal(1, Data.ExFoodRecipe[0]);
			Assert.Equal(0, Data.RyouriRecipe[0]);
			Assert.Equal(3, Held("fd_stuff_003"));
			Assert.True(Data.IsNabeEmpty());
		}
	}
}
