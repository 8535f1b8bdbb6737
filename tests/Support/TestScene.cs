using UnityEngine;

/// <summary>
/// What the screen tests build their scenes with and touch them through. Positions are world
/// units, as the game's touch areas are; the pointer is put at the screen point the game's camera
/// shows them at. (Not named Scene: the game has a class of that name.)
/// </summary>
public static class TestScene
{
	/// <summary>
	/// Puts the finger down at world point x, y for a frame.
	/// </summary>
	public static void Press(float x, float y)
	{
		Input.SimulateMouse(ScreenAt(x, y), true);
		Player.Frame();
	}

	/// <summary>
	/// Keeps the finger down, moved to x, y, for a frame (the same input as a press).
	/// </summary>
	public static void Hold(float x, float y)
	{
		Press(x, y);
	}

	/// <summary>
	/// Lifts the finger at x, y for a frame.
	/// </summary>
	public static void Release(float x, float y)
	{
		Input.SimulateMouse(ScreenAt(x, y), false);
		Player.Frame();
	}

	public static void Tap(float x, float y)
	{
		Press(x, y);
		Release(x, y);
	}

	/// <summary>
	/// The screen point at which the game's camera shows world point x, y (the camera is
	/// orthographic and looks straight along z); with no camera, the point itself.
	/// </summary>
	public static Vector3 ScreenAt(float x, float y)
	{
		Camera cam = Camera.mainCamera;
		if (cam == null) {
			return new Vector3(x, y, 0);
		}
		float half = Screen.height / 2f;
		Vector3 c = cam.transform.position;
		return new Vector3(Screen.width / 2f + (x - c.x) / cam.orthographicSize * half, half + (y - c.y) / cam.orthographicSize * half, 0);
	}

	/// <summary>
	/// A new object under parent, at x, y from it.
	/// </summary>
	public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// A child with a polygon showing a width x height source rectangle, touchable or not, as the
	/// screens' prefabs lay them out.
	/// </summary>
	public static SimplePolygon Polygon(GameObject parent, string name, float x, float y, int width, int height, bool touchable)
	{
		SimplePolygon p = Child(parent, name, x, y).AddComponent<SimplePolygon>();
		p.TextureSourceWidth = width;
		p.TextureSourceHeight = height;
		p.IsMeshCollider = touchable;
		p.DirtyFlag = true;
		return p;
	}
}
