using System;
using Xunit;

namespace Rules
{
	public class DispatchReturnTests : RulesTest
	{
		/// <summary>
		/// What the map does when a creature sets out.
		/// </summary>
		void setOut(int mapId, DateTime end, int[] loot, int attribute)
		{
			Current.HakenState = Mogu.EnumHakenState.Haken;
			Current.HakensakiId = mapId;
			Current.HakenEnd = end;
			Current.GetHakenItemNum = loot;
			Current.GetZokuseiItem = attribute;
			Data.MapHakenCountData.AddMapHakenCount(MapScene.MapId.MapIdBokuranoMachi, mapId);
		}

		[Fact]
		public void ACreatureBackFromATripBringsItsLoot()
		{
			StartWithTables();
			setOut(1, DateTime.UtcNow.AddMinutes(-1), new[] { 2, 1, 0, 3 }, 1);

			Assert.True(Data.HakenEndCheck());
			Assert.Equal(Mogu.EnumHakenState.Kikan, Current.HakenState);

			Data.Kikan(Items);

			// Map 1 brings fd_stuff_003, 005, 002 and 001 in that order.
			Assert.Equal(2, Held("fd_stuff_003"));
			Assert.Equal(1, Held("fd_stuff_005"));
			Assert.Equal(0, Held("fd_stuff_002"));
			Assert.Equal(3, Held("fd_stuff_001"));
			Assert.Equal(1, Held("at_stuff_002"));

			Save();
			Restart();

			Assert.Equal(1, Data.MapHakenCountData.GetMapHakenCountSaveData(0, 0));
			Assert.Equal(0, Data.MapHakenCountData.GetMapHakenCountSaveData(0, 1));
			Assert.Equal(Mogu.EnumHakenState.Kikan, Current.HakenState);
			Assert.Equal(3, Held("fd_stuff_001"));
		}

		[Fact]
		public void ATripNotYetOverKeepsTheCreatureAway()
		{
			StartWithTables();
			setOut(2, DateTime.UtcNow.AddMinutes(5), new[] { 1, 1, 1, 1 }, -1);

			Assert.False(Data.HakenEndCheck());
			Assert.Equal(Mogu.EnumHakenState.Haken, Current.HakenState);
		}

		[Fact]
		public void NoAttributeItemWhenNoneWasFound()
		{
			StartWithTables();
			setOut(2, DateTime.UtcNow.AddMinutes(-1), new[] { 1, 0, 0, 0 }, -1);
			Data.HakenEndCheck();

			Data.Kikan(Items);

			Assert.Equal(1, Held("fd_stuff_004"));
			Assert.False(Data.CheckCanSellCategory(UrumonoList.Category.Zokusei));
		}
	}
}
