using System.Collections.Generic;
using Local;
using LocalExt;
using UnityEngine;
using Xunit;
using static TestScene;

namespace Screens
{
	/// <summary>
	/// The sprite polygons and the helpers that move and fade them. The map's destination marker
	/// (MokutekichiComponent) drives the polygons as the map does: its label is one 80 x 32 cell of
	/// an atlas, picked by the destination number.
	/// </summary>
	public class PolygonTests : GameTest
	{
		MokutekichiComponent marker;
		SimplePolygon ribbon;
		SimplePolygon text;

		void createMarker()
		{
			GameObject root = new GameObject("Mokutekichi");
			ribbon = Child(root, "Ribbon").AddComponent<SimplePolygon>();
			text = Child(root, "Text").AddComponent<SimplePolygon>();
			Child(root, "Collision").AddComponent<SimplePolygon>();
			marker = root.AddComponent<MokutekichiComponent>();
		}

		[Fact]
		public void APolygonShowsItsSourceRectangleAndHidesWhenNotVisible()
		{
			createMarker();
			marker.SetMaterial(atlas(320, 128));
			// Destination 6: column 1, row 2 of the 80 x 32 cells.
			marker.SetMokutekichiText(6);
			Player.Frame();

			Mesh mesh = meshOf(text);
			Assert.Equal(new Vector3[] { new Vector3(-40, 16, 0), new Vector3(40, 16, 0), new Vector3(-40, -16, 0), new Vector3(40, -16, 0) }, mesh.vertices);
			// u: 80..160 of 320; v counts up from the bottom: rows 64..96 of 128 are v 0.5..0.25.
			Assert.Equal(new Vector2[] { new Vector2(0.25f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.25f, 0.25f), new Vector2(0.5f, 0.25f) }, mesh.uv);
			Assert.Equal(new int[] { 0, 1, 2, 2, 1, 3 }, mesh.triangles);
			Assert.False(text.DirtyFlag);
			Assert.True(text.renderer.enabled);

			// A change of the source without the dirty mark waits for it.
			text.TextureSourceLeft = 0;
			Player.Frame();
			Assert.Equal(0.25f, meshOf(text).uv[0].x);
			text.DirtyFlag = true;
			Player.Frame();
			Assert.Equal(0f, meshOf(text).uv[0].x);

			marker.setVisible(false);
			Player.Frame();
			Assert.False(text.renderer.enabled);
			Assert.False(ribbon.renderer.enabled);
			marker.setVisible(true);
			Player.Frame();
			Assert.True(text.renderer.enabled);
		}

		/// <summary>
		/// The marker's label can be given its own texture; the ribbon, which shares the atlas
		/// material, keeps the atlas, and the label's coordinates follow the new texture's size.
		/// </summary>
		[Fact]
		public void ChangingTheTextureOfOnePolygonLeavesTheSharedMaterialAlone()
		{
			createMarker();
			Material mat = atlas(320, 128);
			Texture atlasTexture = mat.mainTexture;
			marker.SetMaterial(mat);
			marker.SetMokutekichiText(6);
			Texture own = new Texture2D(640, 256, TextureFormat.ARGB32, false);
			marker.ChangeTexture(own);
			Player.Frame();

			Assert.Same(atlasTexture, mat.mainTexture);
			Assert.Same(atlasTexture, ribbon.renderer.sharedMaterial.mainTexture);
			Assert.Same(own, text.renderer.sharedMaterial.mainTexture);
			Assert.Equal(new Vector2(0.125f, 0.75f), meshOf(text).uv[0]);

			// A second texture reuses the label's own material; setting a material shares again.
			Texture other = new Texture2D(80, 32, TextureFormat.ARGB32, false);
			Material labelMaterial = text.renderer.sharedMaterial;
			text.ChangeTexture(other);
			Assert.Same(labelMaterial, text.renderer.sharedMaterial);
			Assert.Same(atlasTexture, mat.mainTexture);
			text.SetMaterial(mat);
			Assert.Same(mat, text.renderer.sharedMaterial);
		}

		/// <summary>
		/// Alpha and grey-out both go to the vertex colours and do not undo each other. The stock
		/// row restores a faded icon with SetAlpha(0xff) (ExFoodStockCode): anything above 1 is opaque.
		/// </summary>
		[Theory]
		[InlineData(0.5f, false, 1f, 0.5f)]
		[InlineData(0.5f, true, 0.5f, 0.5f)]
		[InlineData(255f, false, 1f, 1f)]
		[InlineData(-1f, true, 0.5f, 0f)]
		public void AlphaAndGreyOutColourTheQuad(float alpha, bool grey, float rgb, float a)
		{
			createMarker();
			Player.Frame();
			text.SetGrayOut(grey);
			text.SetAlpha(alpha);
			Assert.Equal(new Color[] { new Color(rgb, rgb, rgb, a), new Color(rgb, rgb, rgb, a), new Color(rgb, rgb, rgb, a), new Color(rgb, rgb, rgb, a) }, meshOf(text).colors);

			// A rebuild keeps them.
			text.DirtyFlag = true;
			Player.Frame();
			Assert.Equal(new Color(rgb, rgb, rgb, a), meshOf(text).colors[3]);
		}

		/// <summary>
		/// The full-screen fader (a PlainPolygon) colours every corner of the shared quad: its fade
		/// only shows if the quad has a colour per vertex.
		/// </summary>
		[Fact]
		public void APlainPolygonColoursTheWholeQuad()
		{
			PlainPolygon board = new GameObject("GlobalFader").AddComponent<PlainPolygon>();
			board.PlainBoardWidth = 20;
			board.PlainBoardHeight = 10;
			board.BaseColor = new Color(0, 0, 0, 0.5f);
			board.DirtyFlag = true;
			Player.Frame();

			Mesh mesh = meshOf(board);
			Assert.Equal(new Vector3[] { new Vector3(-10, 5, 0), new Vector3(10, 5, 0), new Vector3(-10, -5, 0), new Vector3(10, -5, 0) }, mesh.vertices);
			Assert.Equal(new Color[] { board.BaseColor, board.BaseColor, board.BaseColor, board.BaseColor }, mesh.colors);
			Assert.Equal(new int[] { 0, 1, 2, 2, 1, 3 }, mesh.triangles);
		}

		/// <summary>
		/// A background lane scrolls its picture by velocityX each frame, wrapping round the
		/// texture, and ResetScroll puts it back.
		/// </summary>
		[Fact]
		public void ALaneScrollsRoundItsTexture()
		{
			GameObject go = new GameObject("Rane1");
			SlideSimpleAnimationPolygon lane = go.AddComponent<SlideSimpleAnimationPolygon>();
			lane.SetMaterial(atlas(100, 50));
			lane.TextureSourceWidth = 50;
			lane.TextureSourceHeight = 50;
			lane.velocityX = -2f;
			Player.Frame();
			Assert.Equal(0.02f, meshOf(lane).uv[0].x, 4);

			// 60 frames move the window 120 pixels: once round the 100-pixel texture and 20 on.
			for (int i = 1; i < 60; i++) {
				Player.Frame();
			}
			Assert.Equal(0.2f, meshOf(lane).uv[0].x, 4);

			lane.velocityX = 0;
			lane.ResetScroll();
			Player.Frame();
			Assert.Equal(0f, meshOf(lane).uv[0].x, 4);
		}

		/// <summary>
		/// A tween shows its first value at once and its last one before onFinish, which runs once,
		/// the frame after (AnimationNumber's rule). The two moves of an XY tween finish together.
		/// </summary>
		[Fact]
		public void TweensEndAtTheirEndValuesAndThenFinishOnce()
		{
			GameObject go = new GameObject("HeyaRoot");
			MonoBehaviour runner = go.AddComponent<ForCoroutine>();
			go.transform.localPosition = new Vector3(110, 120, 5);
			List<string> finished = new List<string>();
			go.startScaleAnimation(runner, new AnimationNumber(0.5f, 1f, 4), () => finished.Add("scale"));
			go.startMoveAnimationXY(runner, 110, 120,
				AnimationNumber.CreateMovingCountX(go, -110, 4), AnimationNumber.CreateMovingCountY(go, -120, 8),
				() => finished.Add("move"));
			Assert.Equal(0.5f, go.transform.localScale.x);

			Frames(4);
			Assert.Equal(new Vector3(1, 1, 1), go.transform.localScale);
			Assert.Equal(0f, go.transform.localPosition.x, 4);
			Assert.Empty(finished);
			Player.Frame();
			Assert.Equal(new string[] { "scale" }, finished);

			Frames(10);
			Assert.Equal(new Vector3(0, 0, 5), go.transform.localPosition);
			Assert.Equal(new string[] { "scale", "move" }, finished);
		}

		/// <summary>
		/// A fade goes from the number's start to its end; one stopped with StopFading stays where
		/// it is and never finishes, and a fade whose polygon is destroyed just ends.
		/// </summary>
		[Fact]
		public void FadesEndUnlessStoppedOrTheirTargetIsGone()
		{
			createMarker();
			Player.Frame();
			bool textFaded = false;
			text.StartAlphaFading(marker, AnimationNumber.CreateFadingOutCount(), () => textFaded = true);
			Assert.Equal(1f, meshOf(text).colors[0].a);
			Frames(5);
			Assert.Equal(0f, meshOf(text).colors[0].a);
			Assert.True(textFaded);

			GameObject nameGo = new GameObject("StuffItemName");
			nameGo.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
			TextMesh stuffName = nameGo.AddComponent<TextMesh>();
			bool nameFaded = false;
			int no = stuffName.StartAlphaFadingInt(marker, new AnimationNumber(1f, 0f, 4f), () => nameFaded = true);
			Frames(2);
			TextMeshHelper.StopFading(no);
			Frames(6);
			Assert.Equal(0.5f, stuffName.renderer.material.color.a, 4);
			Assert.False(nameFaded);

			bool ribbonFaded = false;
			ribbon.StartAlphaFading(marker, AnimationNumber.CreateFadingInCount(), () => ribbonFaded = true);
			Object.Destroy(ribbon.gameObject);
			Frames(8);
			Assert.False(ribbonFaded);
		}

		/// <summary>
		/// Wait calls back once the seconds have passed, on the runner's coroutines.
		/// </summary>
		[Fact]
		public void WaitCallsBackAfterItsSeconds()
		{
			MonoBehaviour runner = new GameObject("ForCoroutine").AddComponent<ForCoroutine>();
			MonoBehaviour gone = new GameObject("Gone").AddComponent<ForCoroutine>();
			int calls = 0;
			bool goneCalled = false;
			runner.Wait(0.5f, () => calls++);
			MonoBehaviourHelper.Wait(gone, 0.5f, new LocalWaiter.afterWait(() => goneCalled = true));
			Object.Destroy(gone.gameObject);

			// 60 frames a second: 0.5 s is the 30th frame.
			Frames(29);
			Assert.Equal(0, calls);
			Frames(2);
			Assert.Equal(1, calls);
			Frames(60);
			Assert.Equal(1, calls);
			Assert.False(goneCalled);
		}

		/// <summary>
		/// The Zukan and message screens swap the material of whole objects: every polygon below
		/// gets it, inactive ones included, and other renderers keep theirs.
		/// </summary>
		[Fact]
		public void ChangeAllMaterialsReachesEveryPolygonBelow()
		{
			GameObject root = new GameObject("MesWin05");
			SimplePolygon top = root.AddComponent<SimplePolygon>();
			GameObject page = Child(root, "Page");
			SimplePolygon3 deep = Child(page, "Image").AddComponent<SimplePolygon3>();
			page.SetActive(false);
			GameObject label = Child(root, "Text");
			Material font = new Material(Shader.Find("GUI/Text Shader"));
			label.AddComponent<MeshRenderer>().sharedMaterial = font;
			label.AddComponent<TextMesh>();
			Material mat = atlas(64, 64);

			root.ChangeAllMaterials(mat);

			Assert.Same(mat, top.renderer.sharedMaterial);
			Assert.Same(mat, deep.renderer.sharedMaterial);
			Assert.Same(font, label.renderer.sharedMaterial);
		}

		static Material atlas(int width, int height)
		{
			Material mat = new Material(Shader.Find("Unlit/Transparent"));
			mat.mainTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
			return mat;
		}

		static Mesh meshOf(Component c)
		{
			return c.GetComponent<MeshFilter>().sharedMesh;
		}
	}
}
