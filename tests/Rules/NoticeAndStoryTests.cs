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

		[Fact]
		public void TheOpeningStoryParsesAndNamesImagesThatExist()
		{
			SystemLanguage before = Application.systemLanguage;
			Application.systemLanguage = SystemLanguage.Japanese;
			try {
				StartWithTables();

				Assert.True(Data.SetStoryId("story_000_i"));
				Assert.Equal("ja/XML/story_000_i", Data.GetEventInfo().eventPath);
				Assert.Equal(MemorySaveData.MemoryState.New, Data.MemorySaveDataList[0].State);

				XMLResourceManager story = new XMLResourceManager();
				story.LoadEventXML(Sys, null);
				Assert.True(story.IsEndLoading());
				story.Setup();

				Assert.True(Data.GetEventInfo().isEmpty);
				EventEntry pages = story.eventEnts.GetEventPages("ph0");
				Assert.Equal(3, pages.GetCount());
				Assert.Equal("むかしむかし、ちいさなもぐらがいました。", pages.GetPageText(1));
				Assert.False(pages.CheckNextPage(3));
				for (int page = 1; page <= pages.GetCount(); page++) {
					ImageCoordEntry coord = story.Coords.Get(pages.GetPageImage(page));
					StoryImgLocalizeData where = Sys.StoryImgLocalizeDataListProp.getData(coord.Path);
					Assert.False(where.IsExt);
					string path = where.IsCommon ? "common/" + coord.Path + "co" : "ja/" + coord.Path + "ja";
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
