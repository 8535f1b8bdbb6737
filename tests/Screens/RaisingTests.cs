using System;
using System.Globalization;
using UnityEngine;
using Xunit;

namespace Screens
{
	/// <summary>
	/// The raising screen's jobs, from the start's commands: feeding from the fridge, petting,
	/// evolving and laying an egg, switching and releasing, and coming back from a trip.
	/// </summary>
	public class RaisingTests : GameTest
	{
		/// <summary>
		/// The fridge lists the two starting dishes and says when a kind is empty; a dish, then a
		/// bought drink and snack, are taken out and given.
		/// </summary>
		[Fact]
		public void TheFridgeFeedsADishADrinkAndASnack()
		{
			NewGame();
			openFridge();
			string dishes = Run("show");
			Assert.Contains(plate("Omelet", 1), dishes);
			Assert.Contains(plate("Patty", 1), dishes);
			Touch("RyouriDrinkButton");
			FramesUntil(() => Run("show").Contains("TextMessage \"No drinks yet.\""));
			Touch("RyouriDrinkButton");
			FramesUntil(() => Run("show").Contains("TextMessage \"No snacks yet.\""));
			Touch("RyouriDrinkButton");
			FramesUntil(() => Run("show").Contains("PlateName \"Omelet\""));
			// Taking out with nothing chosen does nothing.
			Touch("ToridasuButton");
			Frames(10);
			Assert.Contains("ToridasuButton [tap]", Run("show"));

			feed("Omelet");
			FramesUntil(() => Run("show").Contains("ManpukuBunshi = 250"));
			Assert.Equal(0, Data.Ryouri[5]);

			// Bought in the shop.
			Data.AddItem("dr_drink_005", 1, Sys.ItemDataListProp);
			Data.AddItem("r_ex_stuff_001", 1, Sys.ItemDataListProp);
			reload();
			openFridge();
			Assert.DoesNotContain("Omelet", Run("show"));
			Touch("RyouriDrinkButton");
			feed("Quick soda");
			FramesUntil(() => Run("show").Contains("DialogText \"Trips get a little faster\""));
			Touch("DialogWindowButton");
			Assert.Equal(0, Data.Drink[4]);

			openFridge();
			Touch("RyouriDrinkButton");
			feed("Carrot cookie");
			FramesUntil(() => Run("show").Contains("Stock1"));
			Assert.Equal(0, Data.ExFoodRecipe[0]);
		}

		/// <summary>
		/// Petting a healthy, half-full creature gives one of the messages for that (both with the
		/// first effect); a creature out on a trip cannot be petted.
		/// </summary>
		[Fact]
		public void PettingTheCreatureShowsItsMessageWithItsEffect()
		{
			NewGame();
			openKamauWindow();
			string shown = Run("show");
			Assert.Contains("TextMoguName \"Tiny one\"", shown);
			Assert.Contains("TextIkerutokoroNaiyou \"Meadow\"", shown);
			Touch("BtnLeft");
			FramesUntil(() => GameObject.Find("Gamen02Eff01(Clone)") != null);
			string said = null;
			FramesUntil(() => (said = dialogText()) != null);
			Assert.Contains(said, new[] { "Pat pat", "Let's play!" });
			Touch("DialogWindowButton");
			Assert.Equal(1, Data.KamauCount);

			Mogu m = Data.GetCurrentMogu();
			m.HakenState = Mogu.EnumHakenState.Haken;
			m.HakenEnd = DateTime.UtcNow.AddHours(1);
			reload();
			openKamauWindow();
			Touch("BtnLeft");
			FramesUntil(() => dialogText() == "It's out exploring now.");
			Assert.Equal(1, Data.KamauCount);
		}

		/// <summary>
		/// Feeding the dish that fills satisfaction evolves the creature once its parameters reach
		/// the next form's row: the smoke, the new form's page, then the message.
		/// </summary>
		[Fact]
		public void FillingSatisfactionEvolvesTheCreature()
		{
			NewGame();
			Mogu m = Data.GetCurrentMogu();
			ShinkaParamClass p = m.ShinkaParam;
			p.Ohukuro = 5; p.Hosonaga = 5; p.Stamina = 5; p.Sweet = 5; p.Spicy = 5; p.Rich = 5;
			m.Manzoku = 96;
			reload();
			openFridge();
			feed("Omelet");

			FramesUntil(() => GameObject.Find("Gamen02Eff02(Clone)") != null);
			FramesUntil(() => Run("show").Contains("ZukanMogumonDetailMogumonName \"Small one\""));
			CloseCreaturePage();
			FramesUntil(() => dialogText() == "It can evolve again!\\nKeep raising it.");
			Touch("DialogWindowButton");
			Assert.Contains("MoguName \"Small one\"", Run("show"));
			Assert.Equal(1, Data.GetCurrentMogu().IntId);
		}

		/// <summary>
		/// A full-grown creature fed to full satisfaction lays an egg: the black wipe, the egg and
		/// the new creature's page. The arrows switch between the two; one is released through
		/// the petting window, and the last one cannot be.
		/// </summary>
		[Fact]
		public void AnEggHatchesANewCreatureThatCanBeSwitchedToAndReleased()
		{
			NewGame();
			Data.GetCurrentMogu().IntId = 4;
			Data.GetCurrentMogu().Manzoku = 246;
			reload();
			openFridge();
			feed("Omelet");

			FramesUntil(() => GameObject.Find("BlackMsgParent(Clone)") != null);
			FramesUntil(() => GameObject.Find("EggSprite(Clone)") != null);
			FramesUntil(() => Run("show").Contains("ZukanMogumonDetailMogumonName \"Tiny one\""));
			CloseCreaturePage();
			Assert.Equal(2, Data.MogumonNum);

			Touch("IkuseiLeftSwitchButton");
			FramesUntil(() => Run("show").Contains("MoguName \"Grand one\""));
			Touch("IkuseiRightSwitchButton");
			FramesUntil(() => Run("show").Contains("MoguName \"Tiny one\""));

			openKamauWindow();
			Touch("BtnRight");
			FramesUntil(() => Run("show").Contains("TextMes \"Let it go?\\nIt won't come back.\""));
			Touch("BtnLeft");
			FramesUntil(() => dialogText() == "It went off on its own.\\nGoodbye!");
			Touch("DialogWindowButton");
			FramesUntil(() => Run("show").Contains("MoguName \"Grand one\""));
			Assert.Equal(1, Data.MogumonNum);

			// The last one is not let go.
			openKamauWindow();
			Touch("BtnRight");
			Frames(30);
			Assert.Contains("TextMes \"What will you do?\"", Run("show"));
			Assert.Equal(1, Data.MogumonNum);
		}

		/// <summary>
		/// Entering the raising screen with a trip over shows the return message, then the loot;
		/// closing the list ends the trip.
		/// </summary>
		[Fact]
		public void BackFromATripTheLootIsListedAndClosingItEndsTheTrip()
		{
			NewGame();
			// Back from map 1 with 2, 1, 0 and 3 of its four items and the second attribute stone.
			Mogu m = Data.GetCurrentMogu();
			m.HakenState = Mogu.EnumHakenState.Kikan;
			m.HakensakiId = 1;
			m.GetHakenItemNum = new[] { 2, 1, 0, 3 };
			m.GetZokuseiItem = 1;
			reload();

			FramesUntil(() => dialogText() == "It's back from its trip!");
			Touch("DialogWindowButton");
			string list = null;
			FramesUntil(() => (list = Run("show")).Contains(plate("Carrot", 2)));
			Assert.Contains(plate("Beans", 1), list);
			Assert.Contains(plate("Quick soda", 3), list);
			Assert.Contains(plate("Blue stone", 1), list);
			Touch("EndButton");
			FramesUntil(() => GameObject.Find("List(Clone)") == null);

			m = Data.GetCurrentMogu();
			Assert.Equal(Mogu.EnumHakenState.Taiki, m.HakenState);
			Assert.Equal(new[] { 0, 0, 0, 0 }, m.GetHakenItemNum);
			Assert.True(m.GetZokuseiItem < 0);
		}

		/// <summary>
		/// Quits (the game saves), starts again and leaves the title for the raising screen.
		/// </summary>
		void reload()
		{
			Run("quit");
			Restart();
			Touch("TouchToStart");
		}

		/// <summary>
		/// Taps the creature until the petting window is in.
		/// </summary>
		void openKamauWindow()
		{
			FramesUntil(() => Run("tap MoguCollision") == "" && GameObject.Find("KamauWindow(Clone)") != null);
			FramesUntil(() => Run("show").Contains("TextMes \"What will you do?\""));
		}

		/// <summary>
		/// The message dialog's text, when one is shown.
		/// </summary>
		string dialogText()
		{
			foreach (string line in Run("show").Split('\n')) {
				string prefix = "DialogText \"";
				if (line.StartsWith(prefix)) {
					return line.Substring(prefix.Length, line.Length - prefix.Length - 1);
				}
			}
			return null;
		}

		/// <summary>
		/// Taps the fridge button until the fridge is in (the raising screen takes input once its
		/// fade-in and notices are through).
		/// </summary>
		void openFridge()
		{
			FramesUntil(() => Run("tap IkuseiReizoukoSwitchButton") == "" && GameObject.Find("ReizoukoList(Clone)") != null);
			FramesUntil(() => Run("show").Contains("EndButton [tap]"));
		}

		/// <summary>
		/// Chooses the fridge's row of that name, takes it out and gives it.
		/// </summary>
		void feed(string name)
		{
			tapRow(name);
			FramesUntil(() => Run("show").Contains("RyouriName \"" + name + "\""));
			Touch("ToridasuButton");
			Touch("Agechau");
		}

		/// <summary>
		/// A list row as show prints it.
		/// </summary>
		static string plate(string name, int count)
		{
			return "PlateName \"" + name + "\"\nPlateItemNum \"x" + count + "\"";
		}

		/// <summary>
		/// Taps the list row that shows name.
		/// </summary>
		void tapRow(string name)
		{
			FramesUntil(() => {
				foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>()) {
					if (t.name == "PlateName" && t.text == name) {
						Vector3 at = Camera.main.WorldToScreenPoint(t.transform.parent.position);
						return Run(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", at.x, at.y)) == "";
					}
				}
				return false;
			});
		}
	}
}
