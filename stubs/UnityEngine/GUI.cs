// Stand-in for Unity's immediate-mode UnityEngine.GUI and GUISkin (Unity 4.x API): nothing is drawn.
// Player calls OnGUI once a frame; the controls of that pass are kept (Controls) for the host to list
// and touch. GUI positions count from the top left of the screen.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUISkin : ScriptableObject { }

	public static class GUI
	{
		static GUISkin current;

		// Stand-in only: the buttons and labels of the last OnGUI pass.
		public struct Control
		{
			public bool IsButton;
			public Rect Position;
			public string Text;
		}

		public static readonly List<Control> Controls = new List<Control>();

		public static GUISkin skin {
			get { if (!current) current = ScriptableObject.CreateInstance<GUISkin>(); return current; }
			set { current = value; }
		}

		static Vector2 pointer { get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); } }

		// Pressed when the pointer is lifted inside it.
		public static bool Button(Rect position, string text)
		{
			Controls.Add(new Control { IsButton = true, Position = position, Text = text });
			return Input.GetMouseButtonUp(0) && position.Contains(pointer);
		}

		// Follows the pointer held inside it.
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			if (!Input.GetMouseButton(0) || !position.Contains(pointer) || position.width <= 0) return value;
			return leftValue + (rightValue - leftValue) * (pointer.x - position.x) / position.width;
		}

		public static void Label(Rect position, string text)
		{
			Controls.Add(new Control { Position = position, Text = text });
		}
	}
}
