/*
 * Saves a game, restarts and checks that money, items, flags, creature fields and counters come
 * back. It then damages the save files to check the fallback to the previous save, or to a new
 * game when both are bad.
 */
using System.IO;
using Xunit;

namespace Rules
{
	public class SaveLoadTests : RulesTest
	{
		[Fact]
		public void ASavedGameLoadsBackInANewRun()
		{
			StartWithTables();
			Data.UseTeku(1000);
			Data.AddItem("fd_stuff_003", 3, Items);
			Data.AddItem("at_stuff_002", 1, Items);
			Data.AddItem("dr_drink_004", 2, Items);
			Data.IsOpeningDone = true;
			Current.ShinkaParam.Sweet = 7;
			Current.HakensakiId = 2;
			Data.AddDrinkCount(DrinkCount.DrinkKind.KenkouDrinkDai);
			Data.AddParamCount(ParamCount.ParamKind.Spicy, 4);

			// One save leaves the main file, a temporary file and the previous copy on disk.
			Save();

			Assert.True(File.Exists(SaveFile("savedata")));
			Assert.True(File.Exists(SaveFile("tmp_savedata")));
			Assert.True(File.Exists(SaveFile("savedata_prev")));

			Restart();

			Assert.Equal(69, Data.SaveDataVersion);
			Assert.Equal(2000, Data.Teku);
			Assert.Equal(3, Held("fd_stuff_003"));
			Assert.Equal(1, Held("at_stuff_002"));
			Assert.Equal(2, Held("dr_drink_004"));
			Assert.True(Data.IsOpeningDone);
			Assert.Equal(7, Current.ShinkaParam.Sweet);
			Assert.Equal(2, Current.HakensakiId);
			Assert.Equal(1, Data.DrinkCountData.GetDrinkCount(DrinkCount.DrinkKind.KenkouDrinkDai));
			Assert.Equal(0, Data.DrinkCountData.GetDrinkCount(DrinkCount.DrinkKind.KenkouDrinkShou));
			Assert.Equal(4, Data.ParamCountData.GetParamCount(ParamCount.ParamKind.Spicy));
		}

		[Theory]
		[InlineData(100)]	// a payload byte changed: the checksum no longer matches
		[InlineData(-1)]	// cut off inside the header
		public void ADamagedSaveFallsBackToTheBackup(int damageAt)
		{
			StartWithTables();
			Data.UseTeku(1000);
			Save();
			Data.UseTeku(1000);
			// The second save turns the first, with 2000 Teku, into savedata_prev, and that copy
			// is what a damaged main file falls back to.
			Save();
			damage(SaveFile("savedata"), damageAt);

			Restart();

			Assert.Equal(2000, Data.Teku);
		}

		[Fact]
		public void BothSavesDamagedStartsANewGame()
		{
			StartWithTables();
			Data.UseTeku(1000);
			Save();
			// Two saves of the same state are made so that both files exist; once both are
			// damaged, the new-game Teku and dish stock return.
			Save();
			damage(SaveFile("savedata"), 100);
			damage(SaveFile("savedata_prev"), 100);

			Restart();

			Assert.Equal(3000, Data.Teku);
			Assert.Equal(1, Data.Ryouri[5]);
		}

		static void damage(string path, int at)
		{
			byte[] bytes = File.ReadAllBytes(path);
			if (at < 0) {
				// Only the first six bytes are kept, so reading the file ends inside its header.
				File.WriteAllBytes(path, new byte[] { bytes[0], bytes[1], bytes[2], bytes[3], bytes[4], bytes[5] });
			}
			else {
				// XOR with a nonzero mask always changes the byte at that offset.
				bytes[at] ^= 0x5a;
				File.WriteAllBytes(path, bytes);
			}
		}
	}
}
