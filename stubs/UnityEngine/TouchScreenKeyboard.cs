// Stand-in for Unity's UnityEngine.TouchScreenKeyboard (Unity 4.x API): the on-screen keyboard. There
// is no device here: an opened keyboard stays open with its initial text until the stand-in-only
// SimulateInput (the start's "type" command) types into it and closes it.
namespace UnityEngine
{
	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1 }

	public sealed class TouchScreenKeyboard
	{
		static TouchScreenKeyboard current;

		TouchScreenKeyboard(string text) { this.text = text ?? ""; active = true; }

		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; private set; }
		public bool wasCanceled { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
		{
			if (current != null) current.active = false;
			return current = new TouchScreenKeyboard(text);
		}

		// Stand-in only: the user types text into the open keyboard and presses Done (or Cancel).
		public static void SimulateInput(string text, bool cancel = false)
		{
			if (current == null || !current.active) return;
			current.text = text ?? "";
			current.done = !cancel;
			current.wasCanceled = cancel;
			current.active = false;
			current = null;
		}

		internal static void Reset() { current = null; }
	}
}
