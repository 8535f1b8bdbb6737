// Stand-in for Unity's immediate-mode UnityEngine.GUI and GUISkin (Unity 4.x API): nothing is drawn
// and OnGUI is never called, so a button is never pressed and a slider keeps its value.
namespace UnityEngine
{
	public sealed class GUISkin : ScriptableObject { }

	public static class GUI
	{
		static GUISkin current;

		public static GUISkin skin {
			get { if (!current) current = ScriptableObject.CreateInstance<GUISkin>(); return current; }
			set { current = value; }
		}

		public static bool Button(Rect position, string text) { return false; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
		public static void Label(Rect position, string text) { }
	}
}
