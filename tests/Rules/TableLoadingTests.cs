/*
 * Boots the game and checks every master table and the lists built from them. It also checks that
 * deleting one table file leaves only that table's property null while loading still completes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Rules
{
	public class TableLoadingTests : RulesTest
	{
		[Fact]
		public void LoadsEveryTableAndBuildsTheDerivedLists()
		{
			// The language is switched for the load only and restored in finally, because it is
			// static state shared with later tests.
			SystemLanguage before = Application.systemLanguage;
			Application.systemLanguage = SystemLanguage.Japanese;
			try {
				StartWithTables();
			}
			finally {
				Application.systemLanguage = before;
			}

			Assert.True(Sys.gameDataLoader.IsLoaded());
			Assert.Equal("にんじん", Items.getData("fd_stuff_003").ItemNameJa);
			Assert.NotNull(Sys.OshiraseDataListInnerProp);
			Assert.NotNull(Sys.MapDataListProp);
			Assert.NotNull(Sys.StuffDataListProp);
			Assert.True(Sys.RyouriDataListProp.Data.Count >= 14);
			Assert.NotNull(Sys.RecipeRyouriDataListProp);
			Assert.NotNull(Sys.SeasonRyouriDataListProp);
			Assert.Equal(0, Sys.ShinkaDataListProp.getData(0).No);
			Assert.NotNull(Sys.LevelDataListProp.getData(4));
			Assert.NotNull(Sys.MsgDataListProp);
			Assert.NotNull(Sys.ObachanDataListProp);
			Assert.NotNull(Sys.HakenBgDataListProp);
			Assert.NotNull(Sys.RecipeDataListProp);
			Assert.NotNull(Sys.MemoryDataListProp);
			Assert.NotNull(Sys.MoguUpdateDataListProp);
			Assert.NotNull(Sys.StoryImgLocalizeDataListProp);
			Assert.NotNull(Sys.EventDataParentListProp.GetData(0));

			// SetupData: drinks numbered in item order, extra foods appended as items, ingredients
			// split by price without the two base ones.
			Assert.Equal(Enumerable.Range(0, 8), Sys.DrinkDataListProp.Data.Select(d => d.No));
			Assert.Equal("dr_drink_003", Sys.DrinkDataListProp.Data[2].Id);
			Assert.Equal(1, Items.getData("r_ex_stuff_002").ItemNo);
			Assert.Equal(new[] { "fd_stuff_003", "fd_stuff_005" }, Sys.StuffItemIdListCheap);
			Assert.Equal(new[] { "fd_stuff_004" }, Sys.StuffItemIdListExpensive);
		}

		[Fact]
		public void AMissingTableLeavesOnlyItsOwnPropertyUnset()
		{
			// The table file is deleted from the copy that CopyResources returns, under the
			// locale's folder, so the load meets exactly one missing table.
			string root = CopyResources();
			System.IO.File.Delete(System.IO.Path.Combine(root, AppHelper.GetLocaleDirName(), "ObachanData.asset"));

			StartWithTables();

			// Loading still reports complete; only the missing table's property stays null.
			Assert.True(Sys.gameDataLoader.IsLoaded());
			Assert.Null(Sys.ObachanDataListProp);
			Assert.NotNull(Sys.HakenBgDataListProp);
			Assert.NotNull(Sys.RecipeDataListProp);
		}
	}
}
