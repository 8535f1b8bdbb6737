// Stand-in for Unity's UnityEngine.Mesh, MeshFilter, Renderer, MeshRenderer, Collider and MeshCollider
// (Unity 4.x API): the data is kept, nothing is drawn. Array getters return copies, as in Unity.
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Color[] cols = new Color[0];
		Vector2[] uvs = new Vector2[0];
		int[] tris = new int[0];

		public Mesh() { }

		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = PerVertex(value, "colors"); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = PerVertex(value, "uv"); } }
		public int[] triangles {
			get { return (int[])tris.Clone(); }
			set {
				foreach (int i in value ?? new int[0])
					if (i < 0 || i >= verts.Length) {
						Debug.LogError("Mesh.triangles: some indices are referencing out of bounds vertices.");
						return;
					}
				tris = value == null ? new int[0] : (int[])value.Clone();
			}
		}

		// Unity rejects per-vertex arrays of the wrong size (an empty one clears the channel).
		T[] PerVertex<T>(T[] value, string what)
		{
			if (value == null || value.Length == 0) return new T[0];
			if (value.Length != verts.Length) {
				Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
				return what == "uv" ? (T[])(object)uvs : (T[])(object)cols;
			}
			return (T[])value.Clone();
		}


		internal override Object CloneObject()
		{
			var m = (Mesh)base.CloneObject();
			m.verts = (Vector3[])verts.Clone(); m.cols = (Color[])cols.Clone();
			m.uvs = (Vector2[])uvs.Clone(); m.tris = (int[])tris.Clone();
			return m;
		}
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		bool instanced;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; instanced = false; } }

		// The first read gives this filter its own copy (or a new mesh when none is set), as in Unity.
		public Mesh mesh {
			get {
				if (instanced && m_Mesh) return m_Mesh;
				if (m_Mesh) {
					Mesh copy = (Mesh)m_Mesh.CloneObject();
					copy.name = m_Mesh.name + " Instance";
					m_Mesh = copy;
				} else m_Mesh = new Mesh();
				instanced = true;
				return m_Mesh;
			}
			set { m_Mesh = value; instanced = true; }
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material;
		bool instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; instanced = false; } }

		// The first read makes a copy for this renderer; later reads give that copy.
		public Material material {
			get {
				if (!instanced && m_Material) {
					m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
					instanced = true;
				}
				return m_Material;
			}
			set { m_Material = value; instanced = false; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class MeshCollider : Collider { }
}
