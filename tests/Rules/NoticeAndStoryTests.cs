using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Rules
{
	public class NoticeAndStoryTests : RulesTest
	{
		[Fact]
		public void NoticeReadFlagsAreKeptInTheirFile()
		{
			StartGame();
			OshiraseCheckData flags = new OshiraseCheckData();
			Assert.False(flags.LoadOshiraseCheckData());
			flags.OshiraseCheckFlg.Add("n001", true);
			flags.OshiraseCheckFlg.Add("n002", false);
			flags.OshiraseCheckFlg.Add("お知らせ3", true);

			flags.WriteOshiraseCheck();
			OshiraseCheckData again = new OshiraseCheckData();

			Assert.True(again.LoadOshiraseCheckData());
			Assert.Equal(flags.OshiraseCheckFlg, again.OshiraseCheckFlg);
		}

		[Theory]
		[InlineData(SystemLanguage.Japanese, "ja", "むかしむかし、ちいさなもぐらがいました。")]
		[InlineData(SystemLanguage.English, "en", "Long ago there lived a tiny mole.")]
		public void TheOpeningStoryParsesAndNamesImagesThatExist(SystemLanguage language, string l, string firstLine)
		{
			SystemLanguage before = Application.systemLanguage;
			Application.systemLanguage = language;
			try {
				StartWithTables();

				Assert.True(Data.SetStoryId("story_000_i"));
				Assert.Equal(l + "/XML/story_000_i", Data.GetEventInfo().eventPath);
				Assert.Equal(MemorySaveData.MemoryState.New, Data.MemorySaveDataList[0].State);

				XMLResourceManager story = new XMLResourceManager();
				story.LoadEventXML(Sys, null);
				Assert.True(story.IsEndLoading());
				story.Setup();

				Assert.True(Data.GetEventInfo().isEmpty);
				EventEntry pages = story.eventEnts.GetEventPages("ph0");
				Assert.Equal(3, pages.GetCount());
				Assert.Equal(firstLine, pages.GetPageText(1));
				Assert.False(pages.CheckNextPage(3));
				for (int page = 1; page <= pages.GetCount(); page++) {
					ImageCoordEntry coord = story.Coords.Get(pages.GetPageImage(page));
					StoryImgLocalizeData where = Sys.StoryImgLocalizeDataListProp.getData(coord.Path);
					Assert.False(where.IsExt);
					string path = where.IsCommon ? "common/" + coord.Path + "co" : l + "/" + coord.Path + l;
					Assert.NotNull(Resources.Load(path) as Texture);
				}
			}
			finally {
				Application.systemLanguage = before;
			}
		}

		[Fact]
		public void ATooShortStoryIdIsRefused()
		{
			StartWithTables();

			Assert.False(Data.SetStoryId("st_1_i"));
			Assert.True(Data.GetEventInfo().isEmpty);
		}
	}
}
