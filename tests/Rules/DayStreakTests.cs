/*
 * Checks the consecutive-day play count: a last play one day back adds one, the same day leaves
 * the count alone, and two days back starts it again at 1. A count saved and reloaded on the same
 * day is kept.
 */
using System;
using Xunit;

namespace Rules
{
	public class DayStreakTests : RulesTest
	{
		[Fact]
		public void PlayingOnFollowingDaysCountsUpAndAGapStartsAgain()
		{
			StartWithTables();
			DateTime now = DateTime.Now;
			Assert.Equal(1, Data.RenjituPlayCount);

			Data.RenjituCheck(now.AddDays(-1));
			Data.RenjituCheck(now.AddDays(-1));
			Assert.Equal(3, Data.RenjituPlayCount);

			Data.RenjituCheck(now);
			Assert.Equal(3, Data.RenjituPlayCount);

			Data.RenjituCheck(now.AddDays(-2));
			Assert.Equal(1, Data.RenjituPlayCount);
		}

		[Fact]
		public void TheStreakCarriesOverASaveOnTheSameDay()
		{
			StartWithTables();
			Data.RenjituCheck(DateTime.Now.AddDays(-1));
			Save();

			Restart();

			Assert.Equal(2, Data.RenjituPlayCount);
		}
	}
}
