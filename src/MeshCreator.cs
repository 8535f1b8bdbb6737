using UnityEngine;

/// <summary>
/// Builds the quad shared by PlainPolygon and the SimplePolygon family: 4 vertices in the order
/// top-left, top-right, bottom-left, bottom-right, white colours, uv covering the whole texture
/// and 2 triangles facing the camera.
/// </summary>
public class MeshCreator
{
	public static Mesh CreateMesh()
	{
		Mesh mesh = new Mesh();
		// A unit quad centred on the origin; the polygons overwrite the vertices with their size.
		mesh.vertices = new Vector3[] {
			new Vector3( -0.5f,  0.5f, 0 ),
			new Vector3(  0.5f,  0.5f, 0 ),
			new Vector3( -0.5f, -0.5f, 0 ),
			new Vector3(  0.5f, -0.5f, 0 )
		};
		mesh.colors = new Color[] { Color.white, Color.white, Color.white, Color.white };
		mesh.uv = new Vector2[] {
			new Vector2( 0, 1 ),
			new Vector2( 1, 1 ),
			new Vector2( 0, 0 ),
			new Vector2( 1, 0 )
		};
		// Clockwise as seen from the camera (looking along +z), so both triangles are front faces.
		mesh.triangles = new int[] { 0, 1, 2, 2, 1, 3 };
		return mesh;
	}
}
