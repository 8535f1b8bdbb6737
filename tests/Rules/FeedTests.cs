/*
 * Feeds dishes to the current creature and checks that the gauges are capped at its level's limits
 * and that a dish with no stock stays at zero.
 */
using Xunit;

namespace Rules
{
	public class FeedTests : RulesTest
	{
		[Fact]
		public void GaugesStopAtTheLevelsLimits()
		{
			StartWithTables();
			LevelData level = Sys.LevelDataListProp.getData(1);
			// Stamina is one under the cap and satisfaction is already at it, so dish 13 may raise
			// each only as far as the level's limits; the stamina count still goes up once.
			Current.ShinkaParam.Stamina = level.ParamMax - 1;
			Current.Manzoku = level.ManzokuMax;
			Current.Manpuku = level.ManpukuMax - 1;

			Data.Feed(Sys.RyouriDataListProp.getData(13));

			Assert.Equal(level.ParamMax, Current.ShinkaParam.Stamina);
			Assert.Equal(1, Data.ParamCountData.GetParamCount(ParamCount.ParamKind.Stamina));
			Assert.Equal(level.ManzokuMax, Current.Manzoku);
			Assert.Equal(level.ManpukuMax, Current.Manpuku);
		}

		[Fact]
		public void FeedingADishThatIsNotThereLeavesTheStockAtZero()
		{
			StartWithTables();

			Data.Feed(Sys.RyouriDataListProp.getData(2));

			Assert.Equal(0, Data.Ryouri[2]);
		}
	}
}
