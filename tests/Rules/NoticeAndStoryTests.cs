/*
 * Writes notice read flags, including a false value and a non-ASCII key, to their file and reads
 * them into a new object. It also checks that a story id that is too short is refused and leaves
 * no event info.
 */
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
		public void ATooShortStoryIdIsRefused()
		{
			StartWithTables();

			Assert.False(Data.SetStoryId("st_1_i"));
			Assert.True(Data.GetEventInfo().isEmpty);
		}
	}
}
