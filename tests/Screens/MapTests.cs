using System;
using System.Linq;
using Xunit;

namespace Screens
{
	/// <summary>
	/// The map, from the raising screen's menu bar: a destination chosen, the creature sent out, the
	/// trip's view with the time left and what drifts by, the return with its results.
	/// </summary>
	public class MapTests : GameTest
	{
		Mogu current
		{
			get { return Data.GetCurrentMogu(); }
		}

		string toMap()
		{
			Run("tap Map");
			FramesUntil(() => Run("show").Contains("MapField [tap]"));
			return Run("show");
		}

		string openDestination()
		{
			Touch("Collision");
			FramesUntil(() => Run("show").Contains("GoButton [tap]"));
			return Run("show");
		}

		[Fact]
		public void ACreatureSentOutComesBackWithWhatItFound()
		{
			NewGame();
			string screen = toMap();
			// One destination: the second asks for level 2.
			Assert.Single(screen.Split('\n'), line => line == "Collision [tap]");

			screen = openDestination();
			Assert.Contains("Time \"0:30:00\"", screen);
			Assert.Contains("Manpuku \"10\"", screen);
			Assert.Contains("Name \"Carrot\"", screen);
			int fullness = current.Manpuku;
			Touch("GoButton");
			FramesUntil(() => Run("show").Contains("Minute \"29\""));
			Assert.Equal(Mogu.EnumHakenState.Haken, current.HakenState);
			Assert.InRange(current.Manpuku, fullness - 11, fullness - 10);

			// Back to the raising screen while the trip's view runs, then to the map again.
			Touch("Shiiku");
			FramesUntil(() => UnityEngine.Object.FindObjectOfType<IkuseiScene>() != null);
			FramesUntil(() => Run("tap Map") == "" && UnityEngine.Object.FindObjectOfType<MapScene>() != null);
			FramesUntil(() => Run("show").Contains("Minute \"29\""));

			// Things drift by up to a minute apart: one comes now, as the trip's timer brings it.
			UnityEngine.Object.FindObjectOfType<MapScene>().CreateStuffItem("fd_stuff_004", Data.CurrentMogu, 0);
			FramesUntil(() => Run("tap Collision", "show").Contains("StuffItemName(Clone) \"Found Mushroom!\""));
			Assert.Equal(1, Data.GetItemNum("fd_stuff_004", Sys.ItemDataListProp));

			// The trip's end comes, as the game reads it against the clock; the draw brings its drink.
			MapData trip = Sys.MapDataListProp.getData(1);
			string[] brought = { trip.get1, trip.get2, trip.get3, trip.get4 };
			current.GetHakenItemNum[Array.FindIndex(brought, id => id.StartsWith("dr_"))]++;
			int[] found = (int[])current.GetHakenItemNum.Clone();
			current.HakenEnd = DateTime.UtcNow;
			Touch("DialogWindowButton");
			FramesUntil(() => Run("show").Contains("PlateName"));
			screen = Run("show");
			for (int i = 0; i < brought.Length; i++) {
				Assert.Equal(found[i], Data.GetItemNum(brought[i], Sys.ItemDataListProp));
				Assert.True(found[i] == 0 || screen.Contains("PlateName \"" + Sys.ItemDataListProp.getData(brought[i]).ItemNameJa + "\""));
			}

			Touch("EndButton");
			FramesUntil(() => Run("show").Contains("MapField [tap]"));
			Assert.Equal(Mogu.EnumHakenState.Taiki, current.HakenState);
			// Too hungry now: the destination takes no tap.
			current.Manpuku = 5;
			screen = Run("wait 2", "tap Collision", "wait 30", "show");
			Assert.DoesNotContain("GoButton", screen);
		}

		[Fact]
		public void HungerThatComesWhileTheDestinationIsOpenSendsTheCreatureNowhere()
		{
			NewGame();
			toMap();
			openDestination();

			current.Manpuku = 5;
			FramesUntil(() => Run("show").Contains("DialogText \"Too hungry to go there.\\nPlease feed it first.\""));
			Touch("DialogWindowButton");
			FramesUntil(() => !Run("show").Contains("GoButton"));

			Assert.Equal(Mogu.EnumHakenState.Taiki, current.HakenState);
			Assert.Equal(0, Data.HakenCount);
		}

		[Fact]
		public void ADrinkShortensTheTripAndAddsToItsFindsOnce()
		{
			NewGame();
			current.TansakuJikanFlg = Mogu.EnumTansakuJikanFlg.Short1;
			current.AddFoodFlg = Mogu.EnumAddFoodFlg.Add2;

			toMap();
			Assert.Contains("Time \"0:20:00\"", openDestination());
			Touch("GoButton");
			FramesUntil(() => current.HakenState == Mogu.EnumHakenState.Haken);

			Assert.InRange((current.HakenEnd - DateTime.UtcNow).TotalSeconds, 20 * 60 - 5, 20 * 60);
			Assert.Equal(4, current.GetHakenItemNum.Sum());
			Assert.Equal(Mogu.EnumTansakuJikanFlg.None, current.TansakuJikanFlg);
			Assert.Equal(Mogu.EnumAddFoodFlg.None, current.AddFoodFlg);
		}
	}
}
