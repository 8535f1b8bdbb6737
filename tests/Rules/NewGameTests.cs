using System.IO;
using Xunit;

namespace Rules
{
	public class NewGameTests : RulesTest
	{
		[Fact]
		public void NoSaveFileStartsANewGame()
		{
			StartWithTables();

			Assert.Equal(3000, Data.Teku);
			Assert.Equal(1, Data.MogumonNum);
			Assert.Equal(1, Data.Ryouri[5]);
			Assert.Equal(1, Data.Ryouri[13]);
			Assert.Equal(RyouriZukanData.RyouriZukanState.New, Data.RyouriZukanDataListNormal[5].State);
			Assert.True(Data.MoguZukanDataList.egg[0].mogu[0].Kenkou);
			Assert.False(Data.IsOpeningDone);
			Assert.Equal(0, Data.CurrentMogu);
			Assert.Equal(0, Current.IntId);
			Assert.Equal(1, Sys.ShinkaDataListProp.getData(Current.IntId).Lv);
			// The boot saves the new game straight away: length, checksum and the 61,800-byte
			// payload of version 69.
			Assert.Equal(8 + 61800, new FileInfo(SaveFile("savedata")).Length);
		}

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
