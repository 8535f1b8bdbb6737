using UnityEngine;
using Xunit;
using static TestScene;

namespace Screens
{
	/// <summary>
	/// Touch input on the raising screen's menu bar (CommonButtonsCode).
	/// </summary>
	public class InputTests : GameTest
	{
		/// <summary>
		/// A button acts on release only for a press that began on it and stayed: a finger put on
		/// the shop button and slid onto the map button before lifting does nothing.
		/// </summary>
		[Fact]
		public void APressSlidOntoAnotherButtonDoesNothing()
		{
			NewGame();
			SimplePolygon omise = GameObject.Find("Omise").GetComponent<SimplePolygon>();
			Vector3 from = omise.transform.position;
			Vector3 to = GameObject.Find("Map").transform.position;

			Press(from.x, from.y);
			Hold(from.x, from.y);
			// Held, the button shows its pressed row.
			Assert.Equal(40, omise.TextureSourceTop);
			Hold(to.x, to.y);
			Release(to.x, to.y);
			Frames(2);

			Assert.False(SystemScene.fpp.Fading);
			Assert.Contains("MoguCollision [tap]", Run("show"));
		}
	}
}
