using UnityEngine;
using Xunit;
using static TestScene;

namespace Screens
{
	/// <summary>
	/// The sprite polygons. The map's destination marker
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
