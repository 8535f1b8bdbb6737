/*
 * Plays a new game the way a player does, from the title through the opening story and the new
 * creature's pages, then checks the raising screen's counters and that the opening is marked done.
 */
using UnityEngine;
using Xunit;

namespace Screens
{
	/// <summary>
	/// A new game, from the title to the raising screen, as the player goes through it.
	/// </summary>
	public class NewGameTests : GameTest
	{
		[Fact]
		public void TheOpeningStoryAndTheNewCreaturesPagesLeadToTheRaisingScreen()
		{
			StartGame();
			Touch("TouchToStart");
			FramesUntil(() => Run("show").Contains("DownerText \"Long ago there lived a tiny mole.\""));
			// The tap is repeated each frame until the next page's text shows, so a tap sent
			// before the page takes input only costs a retry.
			FramesUntil(() => Run("tap 320 900", "show").Contains("DownerText \"The mole loved good food.\""));
			FramesUntil(() => Run("tap 320 900", "show").Contains("DownerText \"Come, let us raise it together!\""));
			FramesUntil(() => Run("tap 320 900") == "" && Object.FindObjectOfType<IkuseiScene>() != null);

			Touch("ZukanMogumonDetailShinka");
			FramesUntil(() => Run("show").Contains("ZukanMogumonGraphThumIcon"));
			Touch("ZukanMogumonGraphList");
			// The creature's pages count as closed once their root component no longer exists.
			FramesUntil(() => Object.FindObjectOfType<ZukanMogumonDetailRootComponent>() == null);
			string screen = Run("show");

			Assert.Contains("TekuDigits = 3000", screen);
			Assert.Contains("KenkouBunshi = " + Mogu.KenkouMax, screen);
			Assert.Contains("ManpukuBunshi = " + Data.GetCurrentMogu().Manpuku, screen);
			Assert.Contains("MoguCollision [tap]", screen);
			Assert.True(Data.IsOpeningDone);
		}
	}
}
