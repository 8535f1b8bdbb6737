// Stand-in for Unity's UnityEngine.Camera (Unity 4.x API): no rendering; the screen/viewport to world
// maths for a camera that looks along +z with no rotation (orthographic, or perspective with 60 degrees).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		[SerializeField] bool orthographicFlag;
		[SerializeField] float m_OrthographicSize = 5f;
		[SerializeField] float m_Near = 0.3f, m_Far = 1000f;
		[SerializeField] RenderingPath m_RenderingPath = RenderingPath.UsePlayerSettings;
		const float FieldOfView = 60f;

		public bool orthographic { get { return orthographicFlag; } set { orthographicFlag = value; } }
		public bool isOrthoGraphic { get { return orthographicFlag; } set { orthographicFlag = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float near { get { return m_Near; } set { m_Near = value; } }
		public float far { get { return m_Far; } set { m_Far = value; } }
		public RenderingPath renderingPath { get { return m_RenderingPath; } set { m_RenderingPath = value; } }

		// The first enabled camera on an active scene object (there are no tags here).
		public static Camera main {
			get {
				foreach (GameObject go in GameObject.scene)
					if (!go.destroyed && go.activeInHierarchy)
						foreach (Component c in go.components) {
							Camera cam = c as Camera;
							if (cam != null && cam.enabled && !cam.destroyed) return cam;
						}
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		// z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float halfH = Screen.height / 2f, halfW = Screen.width / 2f;
			float extent = orthographicFlag ? m_OrthographicSize : position.z * (float)Math.Tan(FieldOfView * Math.PI / 360);
			Vector3 cam = transform.position;
			return new Vector3(cam.x + (position.x - halfW) / halfH * extent, cam.y + (position.y - halfH) / halfH * extent, cam.z + position.z);
		}

		// The inverse of ScreenToWorldPoint for an orthographic camera; z is the distance from it.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float halfH = Screen.height / 2f, halfW = Screen.width / 2f;
			Vector3 cam = transform.position;
			return new Vector3(halfW + (position.x - cam.x) / m_OrthographicSize * halfH, halfH + (position.y - cam.y) / m_OrthographicSize * halfH, position.z - cam.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, m_Near));
			if (orthographicFlag) return new Ray(origin, new Vector3(0, 0, 1));
			return new Ray(transform.position, origin - transform.position);
		}
	}

	[RequireComponent(typeof(MeshRenderer))]
	public sealed class TextMesh : Component
	{
		[SerializeField] string m_Text = "";
		[SerializeField] float m_CharacterSize = 1f;
		[SerializeField] float m_LineSpacing = 1f;
		[SerializeField] Color m_Color = Color.white;

		public string text { get { return m_Text; } set { m_Text = value; } }
		public float characterSize { get { return m_CharacterSize; } set { m_CharacterSize = value; } }
		public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}
}
