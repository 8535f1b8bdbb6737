/*
 * Releasing the only creature does nothing: the count, its satisfaction and the current index
 * stay, and selecting index -1 is refused.
 */
using Xunit;

namespace Rules
{
	public class ReleaseTests : RulesTest
	{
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
