using Xunit;

namespace Rules
{
	/// <summary>
	/// A purchase is driven through the shop's panel in Screens.OmiseDownPartsTests; the panel never
	/// spends more Teku than is held, so the guards of the spending itself are checked here.
	/// </summary>
	public class BuyTests : RulesTest
	{
		[Fact]
		public void TekuNeverGoesBelowZeroAndIgnoresNonPositiveAmounts()
		{
			StartWithTables();

			Data.UseTeku(-500);
			Data.UseTeku(0);
			Assert.Equal(3000, Data.Teku);

			Data.UseTeku(5000);
			Assert.Equal(0, Data.Teku);
		}
	}
}
