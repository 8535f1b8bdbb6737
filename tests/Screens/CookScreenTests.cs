using UnityEngine;
using Xunit;

namespace Screens
{
	/// <summary>
	/// Cooking in the shop's pot: the recipe list (RecipeList), putting the ingredients in
	/// (Tounyuu), the finished dish's window, and the events' quests that give the recipes. The pot
	/// takes recipes after 15 dishes were bought; that play is put in the save.
	/// </summary>
	public class CookScreenTests : ShopTest
	{
		void enterHolding(int carrots)
		{
			EnterShop(() => {
				for (int i = 0; i < 15; i++) {
					Data.AddKounyuuCount();
				}
				Data.IsRecipeAvailable = true;
				Data.IsFirstRecipeDone = true;
				Data.NewRecipeFlag = false;
				// The carrot stew: 2 carrots and 1 bean; known and looked at.
				Data.RecipeRyouriInfo[0].IsOpen = true;
				Data.RecipeRyouriInfo[0].IsNew = false;
				Have("fd_stuff_003", carrots);
				Have("fd_stuff_005", 1);
			});
			WaitForShop();
		}

		/// <summary>
		/// Frames until the pot's screen takes input and has come in over the screen it hides (it takes
		/// input sooner).
		/// </summary>
		void waitForPot()
		{
			WaitFor<Tounyuu>(t => t.StateProp == Tounyuu.State.Update && Shop == null && Object.FindObjectOfType<RecipeList>() == null);
		}

		/// <summary>
		/// The pot with nothing cooking opens its recipe list; gives what the screen shows.
		/// </summary>
		string openRecipes()
		{
			Run("tap NabeCol");
			WaitFor<RecipeList>(l => l.StateProp == RecipeList.State.Update);
			return Run("show");
		}

		string plate(string recipeId)
		{
			return "PlateName \"" + Sys.RecipeDataListProp.getData(recipeId).Name + "\"";
		}

		/// <summary>
		/// The pot's recipe list, and the stew in it.
		/// </summary>
		void chooseTheStew()
		{
			Assert.Contains(plate("r_fo_stuff_001"), openRecipes());
			Run("tap PlateBG");
			waitForPot();
		}

		/// <summary>
		/// Turns the story's pages until it has gone; gives what it showed.
		/// </summary>
		string story()
		{
			string shown = "";
			FramesUntil(() => (shown = Run("show")).Contains("DownerText"));
			FramesUntil(() => Run("tap 320 900") == "" && Object.FindObjectOfType<EventScene>() == null);
			return shown;
		}

		int[] openQuests()
		{
			return System.Array.ConvertAll(Data.GetDoingEventList().ToArray(), e => e.No);
		}

		/// <summary>
		/// The first recipe's story, once 15 dishes were bought; the open quest's recipe in the pot's
		/// list, its story on the first pick; the dish cooked into the fridge, which clears the quest
		/// with its story and opens the next quest and its recipe.
		/// </summary>
		[Fact]
		public void ACookedRecipeGoesToTheFridgeAndClearsTheQuestThatGaveIt()
		{
			EnterShop(() => {
				for (int i = 0; i < 15; i++) {
					Data.AddKounyuuCount();
				}
				Have("fd_stuff_003", 3);
				Have("fd_stuff_005", 1);
			});
			Assert.Contains("I will teach you recipes!", story());
			Touch("DialogWindowButton");
			WaitForShop();
			Assert.Equal(new[] { 1 }, openQuests());

			Assert.Contains(plate("r_fo_stuff_001"), openRecipes());
			Run("tap PlateBG");
			Assert.Contains("Let us cook something new!", story());
			waitForPot();
			// Leaving the pot that the story opened brings the shop back; the second pick has no story.
			Run("tap TounyuuYametoku");
			WaitForShop();
			openRecipes();
			Run("tap PlateBG");
			waitForPot();
			Assert.Contains("ShojiBunshi = 3", Run("show"));

			// The bin does nothing while the pot is empty.
			Run("tap TounyuuGomibako");
			Assert.DoesNotContain("TounyuuSutechau", Run("show"));
			Run("tap TounyuuIrechau", "tap TounyuuHai");
			Touch("DekiagariRyoukai");
			Assert.Contains("It turned out well!", story());
			// The next quest has opened with its recipe, which the shop announces.
			Touch("DialogWindowButton");
			WaitForShop();

			Assert.Equal(1, Data.RyouriRecipe[0]);
			Assert.Equal(1, Held("fd_stuff_003"));
			Assert.Equal(0, Held("fd_stuff_005"));
			Assert.True(Data.IsNabeEmpty());
			Assert.Equal(CQuest.OpenState.End, Data.EventSaveDataProp[0].Quest[1].State);
			Assert.Equal(new[] { 2 }, openQuests());
			openRecipes();
			Run("tap KirikaeButton");
			FramesUntil(() => Run("show").Contains(plate("r_ex_stuff_001")));
		}

		[Fact]
		public void APotShortOfAnIngredientKeepsWhatWasPutInUntilItIsThrownAway()
		{
			enterHolding(1);
			chooseTheStew();
			Run("tap TounyuuIrechau", "tap TounyuuHai");
			WaitForShop();
			Assert.Equal(0, Data.RyouriRecipe[0]);
			Assert.Contains("NabeHuta", Run("show"));

			// The pot opens on the stew; nothing more to put in, so only the bin is left.
			Run("tap NabeCol");
			waitForPot();
			Assert.Contains("NabeBunshi = 1", Run("show"));
			Run("tap TounyuuIrechau");
			Assert.DoesNotContain("TounyuuHai", Run("show"));
			Run("tap TounyuuGomibako", "tap TounyuuSutechau");
			Touch("DialogWindowButton");
			WaitForShop();

			Assert.True(Data.IsNabeEmpty());
			Assert.Equal(-1, Data.CurrentRecipe);
			Assert.Equal(0, Held("fd_stuff_003"));
		}
	}
}
