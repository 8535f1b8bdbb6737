using LocalExt;
using UnityEngine;
using Xunit;
using static TestScene;

namespace Screens
{
	/// <summary>
	/// Touch input: the pointer reaches the polygons under it, and through them the callbacks the
	/// screens register. Driven through the menu bar (CommonButtonsCode), which registers press,
	/// hold and release on its five button polygons and dispatches each frame.
	/// </summary>
	public class InputTests : GameTest
	{
		// The bar's buttons are 40 x 40, 50 apart along y 100, from x 50 (Asobikata) to 250
		// (Zukan); Omise is the third, centred on (150, 100). Positions are world units; the
		// pointer is put at the screen point the game's camera shows them at.
		static readonly string[] ButtonNames = { "Asobikata", "Map", "Omise", "Shiiku", "Zukan" };
		const float OmiseX = 150f;
		const float BarY = 100f;

		CommonButtonsCode bar;
		SimplePolygon omise;
		int pressedCount;
		ECommonButton pressed;

		/// <summary>
		/// Boots the game and builds the bar as its prefab would, with its current screen (Initial)
		/// left at Map. The bar dispatches input itself (InvokeMouseEvent).
		/// </summary>
		void createBar()
		{
			StartGame();
			// Off the title (which leaves at the first tap) to an empty scene.
			Sys.changeScene("common/Prefabs/Scenes/DummySceneRoot");
			Player.Frame();
			GameObject root = new GameObject("CommonButtons");
			for (int i = 0; i < ButtonNames.Length; i++) {
				Polygon(root, ButtonNames[i], 50 + 50 * i, BarY, 40, 40, true);
			}
			Polygon(root, "Bg", 150, BarY, 300, 60, false);
			bar = root.AddComponent<CommonButtonsCode>();
			bar.InvokeMouseEvent = true;
			bar.AddCommonButtonCallback((ECommonButton b) => {
				pressed = b;
				pressedCount++;
			});
			omise = bar.GetComponentFromChildren<SimplePolygon>("Omise");
			// Lets the game's opening fade end: the bar ignores touches while it runs.
			for (int i = 0; i < 600 && SystemScene.fpp.Fading; i++) {
				Player.Frame();
			}
			Player.Frame();
		}

		[Fact]
		public void PressHoldAndReleaseOnAButtonReachItsCallbacks()
		{
			createBar();

			Press(OmiseX, BarY);
			// Hold shows the pressed row only when the press callback armed it.
			Hold(OmiseX + 10, BarY + 10);
			Assert.Equal(40, omise.TextureSourceTop);
			Assert.Equal(0, pressedCount);

			Release(OmiseX + 10, BarY + 10);
			Assert.Equal(1, pressedCount);
			Assert.Equal(ECommonButton.Omise, pressed);
			Assert.Equal(0, omise.TextureSourceTop);
		}

		/// <summary>
		/// A press that is not on a touchable, shown, active polygon reaches nothing; a finger that
		/// slides off before release is no longer on the button either.
		/// </summary>
		[Theory]
		[InlineData("between buttons")]
		[InlineData("hidden")]
		[InlineData("collider off")]
		[InlineData("inactive parent")]
		[InlineData("slid off")]
		public void ATouchThatIsNotOnATouchableButtonReachesNothing(string touch)
		{
			createBar();
			float x = OmiseX;
			switch (touch) {
			case "between buttons":
				// Omise spans 130..170 and Shiiku 180..220.
				x = 175;
				break;
			case "hidden":
				omise.visible = false;
				break;
			case "collider off":
				omise.IsMeshCollider = false;
				break;
			case "inactive parent":
				GameObject holder = new GameObject("Holder");
				holder.transform.parent = bar.transform;
				omise.transform.parent = holder.transform;
				holder.SetActive(false);
				break;
			}

			Press(x, BarY);
			Hold(x, BarY);
			if (touch == "slid off") {
				x = 400;
				Hold(x, BarY);
			}
			Release(x, BarY);

			Assert.Equal(0, pressedCount);
			Assert.Equal(0, omise.TextureSourceTop);
		}

		/// <summary>
		/// The touch area is the source rectangle scaled by the object's world scale, as the map's
		/// destination areas are sized by localScale.
		/// </summary>
		[Fact]
		public void TheTouchAreaGrowsWithTheScale()
		{
			createBar();
			// 25 from the centre: outside the 40 x 40 button, inside it at twice the size.
			Tap(OmiseX + 25, BarY);
			Assert.Equal(0, pressedCount);

			omise.transform.localScale = new Vector3(2, 2, 1);
			Tap(OmiseX + 25, BarY);
			Assert.Equal(1, pressedCount);
		}
	}
}
