// Stand-in for Unity's UnityEngine.Transform (Unity 4.x API): the hierarchy with local/world position
// and scale. Rotation is not used by the game, so world = parent.position + parent.lossyScale * local.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTr;
		Vector3 localPos;
		Vector3 localScl = Vector3.one;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 position {
			get { return parentTr == null ? localPos : parentTr.position + Vector3.Scale(parentTr.lossyScale, localPos); }
			set { localPos = parentTr == null ? value : Divide(value - parentTr.position, parentTr.lossyScale); }
		}

		public Vector3 lossyScale {
			get { return parentTr == null ? localScl : Vector3.Scale(parentTr.lossyScale, localScl); }
		}

		// Like Unity's parent setter: the world position and scale are kept.
		public Transform parent {
			get { return parentTr; }
			set {
				if (value == parentTr) return;
				Vector3 worldPos = position, worldScale = lossyScale;
				bool wasActive = go.activeInHierarchy;
				SetParentRaw(value);
				localPos = parentTr == null ? worldPos : Divide(worldPos - parentTr.position, parentTr.lossyScale);
				localScl = parentTr == null ? worldScale : Divide(worldScale, parentTr.lossyScale);
				Lifecycle.ActiveChanged(go, wasActive);
			}
		}

		internal void SetParentRaw(Transform p)
		{
			if (parentTr != null) parentTr.children.Remove(this);
			parentTr = p;
			if (p != null) p.children.Add(this);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		// A direct child by name, or a path "a/b" below this transform; inactive children count.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		// Space.Self with no rotation: the local axes are the world axes, so the offset is added as is.
		public void Translate(float x, float y, float z)
		{
			position = position + new Vector3(x, y, z);
		}

		static Vector3 Divide(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}
	}
}
