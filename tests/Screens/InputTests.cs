using UnityEngine;
using Xunit;

namespace Screens
{
	/// <summary>
	/// Touch input on the raising screen's menu bar (CommonButtonsCode).
	/// </summary>
	public class InputTests : GameTest
	{
		/// <summary>
		/// A button acts on release only for a press that began on it and stayed: a finger put on
		/// the shop button (screen 320, 50) and slid onto the map button (192, 50) before lifting
		/// does nothing.
		/// </summary>
		[Fact]
		public void APressSlidOntoAnotherButtonDoesNothing()
		{
			NewGame();
			Run("drag 320 50 192 50", "wait 2");

			Assert.False(SystemScene.fpp.Fading);
			Assert.Contains("MoguCollision [tap]", Run("show"));
		}
	}
}
