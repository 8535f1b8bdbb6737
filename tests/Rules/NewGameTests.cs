/*
 * A save file holding only an unknown version number and one more value makes the game start
 * fresh, with the new-game Teku and dish stock, while the version it read is kept.
 */
using System.IO;
using Xunit;

namespace Rules
{
	public class NewGameTests : RulesTest
	{
		[Fact]
		public void ASaveOfAnUnknownVersionStartsANewGame()
		{
			ByteStorage storage = new ByteStorage();
			storage.Store(12345);
			storage.Store(777);
			using (FileStream file = File.Create(SaveFile("savedata"))) {
				storage.Write(file);
			}

			StartWithTables();

			Assert.Equal(12345, Data.SaveDataVersion);
			Assert.Equal(3000, Data.Teku);
			Assert.Equal(1, Data.Ryouri[13]);
		}
	}
}
