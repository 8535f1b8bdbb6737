/*
 * Checks how the game handles a device clock moved back behind the last save. A save time set a
 * day ahead stands in for that, and resuming the player runs the check. The first test checks that
 * a dispatched creature's timer restarts at the map's full length. The second checks that each
 * dispatched creature keeps its own drink. The third checks that a creature at home is left alone.
 */
using System;
using UnityEngine;
using Xunit;

namespace Rules
{
	public class ClockBackTests : RulesTest
	{
		/// <summary>
		/// The trip is set to end three days ahead, so a restart shows only if the end moves back
		/// to the map's own length.
		/// </summary>
		static void dispatch(Mogu m, int mapId, Mogu.EnumTansakuJikanFlg drink)
		{
			m.HakenState = Mogu.EnumHakenState.Haken;
			m.HakensakiId = mapId;
			m.TansakuJikanFlg = drink;
			m.HakenEnd = DateTime.UtcNow.AddDays(3);
		}

		[Fact]
		public void AClockMovedBackRestartsTheDispatchTimer()
		{
			StartWithTables();
			dispatch(Current, 1, Mogu.EnumTansakuJikanFlg.None);
			int manpuku = Current.Manpuku;
			// The last save lies ahead of the clock: the clock was moved back since.
			Data.PrevSaveTime = DateTime.UtcNow.AddDays(1);

			Player.Pause(false);

			// Map 1 takes 30 minutes.
			double left = (Current.HakenEnd - DateTime.UtcNow).TotalSeconds;
			// The five-second slack covers the time between the restart and this read.
			Assert.InRange(left, 30 * 60 - 5, 30 * 60);
			Assert.False(Data.IsMakimodori);
			Assert.Equal(Mogu.EnumHakenState.Haken, Current.HakenState);
			// No time is counted as passed.
			Assert.Equal(manpuku, Current.Manpuku);
		}

		[Fact]
		public void EachDispatchedCreatureKeepsItsOwnDrinkOnRestart()
		{
			StartWithTables();
			Data.BornMogu(Data, Sys.EventDataParentListProp);
			Assert.Equal(2, Data.MogumonNum);
			dispatch(Data.GetMogu(0), 2, Mogu.EnumTansakuJikanFlg.Short2);
			dispatch(Data.GetMogu(1), 1, Mogu.EnumTansakuJikanFlg.None);
			// The second creature is made current, so this checks that the first one's timer is
			// restarted even though it is not shown.
			Data.SetCurrentMogu(1);
			Data.PrevSaveTime = DateTime.UtcNow.AddDays(1);

			Player.Pause(false);

			// Map 2 takes 60 minutes, a third of it with the big quick drink.
			double left = (Data.GetMogu(0).HakenEnd - DateTime.UtcNow).TotalSeconds;
			Assert.InRange(left, 20 * 60 - 5, 20 * 60);
		}

		[Fact]
		public void ACreatureAtHomeIsNotTouched()
		{
			StartWithTables();
			// A fixed end in the past makes any rewrite of it visible.
			DateTime end = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			Current.HakenEnd = end;
			Data.IsMakimodori = true;

			Data.MakimodoriCheck();

			Assert.Equal(end, Current.HakenEnd);
			Assert.Equal(Mogu.EnumHakenState.Taiki, Current.HakenState);
		}
	}
}
