/*
 * Checks how fullness and health change over time: one tick per frame, catch-up for time away on
 * resume, healing during a trip, and the empty-gauge and zero-time cases. Health under 50 clears
 * the wellness flag.
 */
using System;
using UnityEngine;
using Xunit;

namespace Rules
{
	public class HungerTests : RulesTest
	{
		[Fact]
		public void EachHungerTickMovesFullnessIntoHealth()
		{
			StartWithTables();
			Current.Manpuku = 20;
			Current.Kenkou = 40;
			// The clock is set one tick and one second back so that a single frame sees exactly
			// one tick pass.
			Sys.StartTime = DateTime.UtcNow.AddSeconds(-Mogu.ManpukuSubSecond() - 1);

			Player.Frame();

			Assert.Equal(19, Current.Manpuku);
			Assert.Equal(41, Current.Kenkou);
			// Below 50 the creature counts as unwell.
			Assert.False(Current.KenkouFlag);
		}

		[Fact]
		public void TimeAwayIsCaughtUpOnResume()
		{
			StartWithTables();
			int tick = (int)Mogu.ManpukuSubSecond();
			Current.Manpuku = 3;
			Current.Kenkou = 60;
			// Ten ticks and five seconds away; the five seconds left over carry into NowSeconds,
			// and the range allows for time passing while the test runs.
			Data.PrevSaveTime = DateTime.UtcNow.AddSeconds(-(10 * tick + 5));

			Player.Pause(false);

			// Ten ticks: three eaten from fullness (+3 health), seven more taken from health.
			Assert.Equal(0, Current.Manpuku);
			Assert.Equal(56, Current.Kenkou);
			Assert.True(Current.KenkouFlag);
			Assert.InRange(Data.NowSeconds, 5, 7);
		}

		[Fact]
		public void TimeAwayThroughATripsEndHealsForTheTripAndFeedsHealthOnlyAfterIt()
		{
			StartWithTables();
			int tick = (int)Mogu.ManpukuSubSecond();
			Current.Manpuku = 20;
			Current.Kenkou = 40;
			Current.HakenState = Mogu.EnumHakenState.Haken;
			// The trip ended five ticks and two seconds ago, inside the ten ticks and five seconds
			// away.
			Current.HakenEnd = DateTime.UtcNow.AddSeconds(-(5 * tick + 2));
			Data.PrevSaveTime = DateTime.UtcNow.AddSeconds(-(10 * tick + 5));

			Player.Pause(false);

			// Five ticks on the trip heal by one each; the five after it move fullness into health.
			Assert.Equal(15, Current.Manpuku);
			// Traced: 40 + 5 on the trip + 5 after it = 50 health, and 20 - 5 = 15 fullness.
			Assert.Equal(50, Current.Kenkou);
		}

		[Fact]
		public void AnEmptyCreatureLosesHealthNotFullness()
		{
			StartWithTables();
			Current.Manpuku = 0;
			Current.Kenkou = 50;

			// Once fullness is empty, a tick takes health instead: 50 becomes 49, which is under
			// 50 and so unwell.
			Data.updateManpuku();
			Data.ManpukuCheck();

			Assert.Equal(0, Current.Manpuku);
			Assert.Equal(49, Current.Kenkou);
			Assert.False(Current.KenkouFlag);
		}

		[Fact]
		public void AwayPastTheZeroTimeEmptiesBothGauges()
		{
			StartWithTables();
			// The zero-health time passed a minute ago within the hour away, so the check empties
			// both gauges and marks the creature's entry in the book.
			Current.KenkouZeroTime = DateTime.UtcNow.AddMinutes(-1);
			Data.PrevSaveTime = DateTime.UtcNow.AddHours(-1);

			Data.MoguParamCheck();

			Assert.Equal(0, Current.Manpuku);
			Assert.Equal(0, Current.Kenkou);
			Assert.False(Current.KenkouFlag);
			Assert.True(Data.MoguZukanDataList.egg[0].mogu[0].Hukenkou);
		}
	}
}
