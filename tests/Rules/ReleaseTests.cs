using Xunit;

namespace Rules
{
	public class ReleaseTests : RulesTest
	{
		[Fact]
		public void ReleaseTheCurrentCreatureAndSwitchBetweenTheRest()
		{
			StartWithTables();
			EventDataParentList events = Sys.EventDataParentListProp;
			Data.BornMogu(Data, events);
			Data.SetCurrentMogu(0);
			Data.BornMogu(Data, events);
			Assert.Equal(3, Data.MogumonNum);
			Data.GetMogu(2).Manzoku = 33;

			Data.SetCurrentMogu(1);
			Data.Nigasu();

			Assert.Equal(2, Data.MogumonNum);
			Assert.Equal(0, Data.CurrentMogu);
			Assert.Equal(33, Data.GetMogu(1).Manzoku);
			for (int i = 0; i < 3; i++) {
				Assert.Equal(i, Data.GetMogu(i).No);
			}

			Assert.True(Data.increaseCurrentMoguNum());
			Assert.Equal(1, Data.CurrentMogu);
			Assert.True(Data.decreaseCurrentMoguNum());
			Assert.False(Data.decreaseCurrentMoguNum());
			Assert.Equal(0, Data.CurrentMogu);
		}

		[Fact]
		public void TheLastCreatureCannotBeReleased()
		{
			StartWithTables();
			Current.Manzoku = 12;

			Data.Nigasu();

			Assert.Equal(1, Data.MogumonNum);
			Assert.Equal(12, Current.Manzoku);
			Assert.False(Data.SetCurrentMogu(-1));
			Assert.Equal(0, Data.CurrentMogu);
		}
	}
}
