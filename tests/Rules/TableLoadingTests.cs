using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Rules
{
	public class TableLoadingTests : RulesTest
	{
		[Theory]
		[InlineData(SystemLanguage.Japanese, "にんじん")]
		[InlineData(SystemLanguage.English, "Carrot")]
		public void LoadsEveryTableAndBuildsTheDerivedLists(SystemLanguage language, string carrot)
		{
			SystemLanguage before = Application.systemLanguage;
			Application.systemLanguage = language;
			try {
				StartWithTables();
			}
			finally {
				Application.systemLanguage = before;
			}

			Assert.True(Sys.gameDataLoader.IsLoaded());
			Assert.Equal(carrot, Items.getData("fd_stuff_003").ItemNameJa);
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

		static readonly string[] dialogIds = {
			"gamen01_000", "gamen01_001", "gamen01_002", "gamen01_003", "gamen01_004", "gamen01_005", "gamen01_006",
			"gamen02_000", "gamen02_001", "gamen02_002", "gamen02_003", "gamen02_004", "gamen02_005", "gamen02_006",
			"gamen02_008", "gamen02_009", "gamen02_010", "gamen02_011", "gamen02_012", "gamen02_013", "gamen02_014",
			"gamen02_015", "gamen02_016", "gamen02_017", "gamen02_020", "gamen02_021", "gamen02_022",
			"gamen03_000", "gamen03_001", "gamen03_002", "gamen03_003", "gamen04_000", "gamen04_001", "gamen04_002",
			"gamen04_003", "gamen05_000", "gamen05_001", "gamen07_000", "gamen07_001", "gamen07_002", "gamen08_000",
			"gamen08_001", "gamen09_000", "gamen09_003", "gamen09_007", "gamen09_009", "gamen09_015", "gamen09_018",
			"gamen09_022", "gamen09_101", "gamen09_203", "gamen09_204", "gamen09_207", "gamen09_209", "gamen09_302",
			"gamen09_305", "gamen09_307", "gamen09_308",
		};

		/// <summary>
		/// The numbering and cross references the rules index by (data.md sections 2 and 3).
		/// </summary>
		[Theory]
		[InlineData("ja/")]
		[InlineData("en/")]
		public void TheShippedTablesKeepTheRulesNumbering(string l)
		{
			StartGame();
			ItemDataList items = (ItemDataList)Resources.Load(l + "ItemData");
			string[] ids = items.Data.Select(d => d.ItemId).ToArray();
			ItemData[] fd = items.Data.Where(d => d.ItemId.StartsWith("fd")).ToArray();
			ItemData[] at = items.Data.Where(d => d.ItemId.StartsWith("at")).ToArray();
			ItemData[] dr = items.Data.Where(d => d.ItemId.StartsWith("dr")).ToArray();
			Assert.Equal(fd.Length, items.ShokuzaiItemNum);
			Assert.Equal(at.Length, items.ZokuseiItemNum);
			Assert.Equal(Enumerable.Range(0, fd.Length), fd.Select(d => d.ItemNo));
			Assert.Equal(Enumerable.Range(0, dr.Length), dr.Select(d => d.ItemNo));
			Assert.All(at, d => Assert.Equal(int.Parse(d.ItemId.Substring(9, 3)) - 1, d.ItemNo));

			RyouriDataList dishes = (RyouriDataList)Resources.Load(l + "RyouriData");
			Assert.Equal(Enumerable.Range(0, dishes.Data.Count), dishes.Data.Select(d => d.No));
			Assert.True(dishes.Data.Count(d => d.Rare >= 1 && d.Rare <= 5 && d.Teku < 5000 &&
				d.Ohukuro > 0 && d.Hosonaga > 0 && d.Stamina > 0 && d.Sweet > 0 && d.Spicy > 0 && d.Rich > 0) >= 5);

			LevelDataList levels = (LevelDataList)Resources.Load("common/LevelData");
			ShinkaDataList forms = (ShinkaDataList)Resources.Load(l + "ShinkaData");
			Assert.NotNull(forms.getData(0));
			EventDataList events = (EventDataList)Resources.Load(l + "EventData_0000");
			EventDataParentList parent = new EventDataParentList();
			parent.Set(events);
			foreach (ShinkaData f in forms.Data) {
				Assert.Equal(MoguZukanData.GetNo(f.Id), f.No);
				Assert.NotNull(levels.getData(f.Lv));
				Assert.Equal(100, Mogu.getEggTable(Data, f.EggData, parent).Values.Sum());
				Assert.True(f.getZokuseiItem.Length >= items.ZokuseiItemNum);
			}

			KamauMsgDataList talk = (KamauMsgDataList)Resources.Load(l + "KamauMsgData");
			foreach (bool well in new[] { true, false }) {
				foreach (KamauMsgDataList.ManpukuFlg full in new[] { KamauMsgDataList.ManpukuFlg.Manpuku, KamauMsgDataList.ManpukuFlg.Chuukurai, KamauMsgDataList.ManpukuFlg.Kuuhuku }) {
					Assert.NotEmpty(talk.getMsgList(well, full));
				}
			}
			DialogMsgDataList dialogs = (DialogMsgDataList)Resources.Load(l + "DialogMsgData");
			Assert.All(dialogIds, id => Assert.NotNull(dialogs.getData(id)));

			MapDataList maps = (MapDataList)Resources.Load(l + "MapData");
			StuffDataList stuff = (StuffDataList)Resources.Load("common/StuffData");
			HakenBgDataList backs = (HakenBgDataList)Resources.Load("common/HakenBgData");
			for (int i = 0; i < maps.Data.Count; i++) {
				MapData m = maps.Data[i];
				Assert.Equal(i + 1, m.mapId);
				Assert.Subset(new HashSet<string>(ids), new HashSet<string> { m.get1, m.get2, m.get3, m.get4 });
				Assert.Subset(new HashSet<string>(ids), new HashSet<string>(stuff.getData(m.mapId).Get.Take(5)));
				Assert.NotNull(backs.getData(m.mapId));
			}

			RecipeDataList recipes = (RecipeDataList)Resources.Load(l + "RecipeData");
			RyouriDataList made = (RyouriDataList)Resources.Load(l + "RecipeRyouriData");
			RecipeExFoodDataList extras = (RecipeExFoodDataList)Resources.Load(l + "RecipeExFoodData");
			Assert.Equal(Enumerable.Range(0, extras.Data.Count), extras.Data.Select(d => d.No));
			foreach (RecipeData r in recipes.Data) {
				Assert.Equal(6, r.shokuzaiData.Length);
				Assert.All(r.shokuzaiData.Where(s => s.num > 0), s => Assert.Contains(s.id, ids));
				if (RecipeDataList.GetRecipeType(r.Id) == RecipeDataList.RecipeType.Ryouri) {
					Assert.NotNull(made.getData(r.DekiagariNo));
				}
				else {
					Assert.NotNull(extras.getData(r.Id));
				}
			}
			foreach (EventData e in events.Data) {
				string[] add = e.Addition.Split(':');
				if (add[0] == "rcp") {
					Assert.Equal(add[1], recipes.getData(add[1]).Id);
				}
			}
		}

		[Fact]
		public void AMissingTableLeavesOnlyItsOwnPropertyUnset()
		{
			string root = CopyResources();
			System.IO.File.Delete(System.IO.Path.Combine(root, AppHelper.GetLocaleDirName(), "ObachanData.asset"));

			StartWithTables();

			Assert.True(Sys.gameDataLoader.IsLoaded());
			Assert.Null(Sys.ObachanDataListProp);
			Assert.NotNull(Sys.HakenBgDataListProp);
			Assert.NotNull(Sys.RecipeDataListProp);
		}
	}
}
