/*
 * Drives the event checks directly, without any screen. Quests are opened, cleared by events or by
 * a cooked recipe, and then read back through the save data's quest states.
 */
using System.Linq;
using Xunit;

namespace Rules
{
	public class EventTests : RulesTest
	{
		CQuest quest(int e, int q)
		{
			return Data.EventSaveDataProp[e].Quest[q];
		}

		string[] doing()
		{
			return Data.GetDoingEventList().Select(e => e.No.ToString()).ToArray();
		}

		[Fact]
		public void AQuestStaysClosedUnlessEveryConditionHolds()
		{
			StartWithTables();
			EventDataParentList events = Sys.EventDataParentListProp;
			Data.EventOpenCheck(events, Sys.RecipeDataListProp);
			Data.EventClearCheck(events);
			Data.EventOpenCheck(events, Sys.RecipeDataListProp);
			// Quest 0-2 needs 0-1 cleared and the blue creature not yet found.
			Data.MoguZukanDataList.egg[1].mogu[0].Kenkou = true;

			// A recipe that quest 0-1 does not ask for leaves that quest Doing.
			Data.EventClearCheckRecipe(events, "r_fo_stuff_002");
			Data.EventOpenCheck(events, Sys.RecipeDataListProp);
			Assert.Equal(CQuest.OpenState.Doing, quest(0, 1).State);

			// The right recipe clears 0-1, yet 0-2 stays Close because its other condition was
			// made false above.
			Data.EventClearCheckRecipe(events, "r_fo_stuff_001");
			Data.EventOpenCheck(events, Sys.RecipeDataListProp);
			Assert.Equal(CQuest.OpenState.Close, quest(0, 2).State);
		}
	}
}
