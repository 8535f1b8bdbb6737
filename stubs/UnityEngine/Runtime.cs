// Stand-in for Unity's UnityEngine.Time, Screen, Input, Gyroscope and Debug (Unity 4.x API).
// Time is driven by Player.Frame; the mouse is set with Input.SimulateMouse; log lines go to Console.Out.
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;

		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale {
			get { return scale; }
			set { if (value < 0) Debug.LogError("Time.timeScale can't be negative"); else scale = value; }
		}

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt * scale;
			time += deltaTime;
		}

		internal static void Reset() { deltaTime = 0; time = 0; frameCount = 0; scale = 1f; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 640;
		public static int height { get; private set; } = 960;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public sealed class Gyroscope
	{
		internal Gyroscope() { }
		public bool enabled { get; set; }
	}

	public static class Input
	{
		static Vector3 pendingPos, pos;
		static bool pendingHeld, held, down, up;
		static readonly Gyroscope gyroscope = new Gyroscope();

		// Sets the pointer for the next frames; Player.Frame turns changes of "held" into Down/Up edges.
		public static void SimulateMouse(Vector3 screenPosition, bool held)
		{
			pendingPos = screenPosition;
			pendingHeld = held;
		}

		internal static void NextFrame()
		{
			down = pendingHeld && !held;
			up = !pendingHeld && held;
			held = pendingHeld;
			pos = pendingPos;
		}

		internal static void Reset()
		{
			pendingPos = pos = Vector3.zero;
			pendingHeld = held = down = up = false;
			gyroscope.enabled = false;
		}

		public static Vector3 mousePosition { get { return pos; } }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		// Unity counts mouse buttons as keys here.
		public static bool anyKeyDown { get { return down; } }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static Gyroscope gyro { get { return gyroscope; } }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		// Like the console's Collapse: the stack trace is shown the first time an exception is seen,
		// then the count at each power of two.
		static readonly System.Collections.Generic.Dictionary<string, int> seen = new System.Collections.Generic.Dictionary<string, int>();

		public static void LogException(Exception exception)
		{
			string key = exception.GetType().Name + ": " + exception.Message;
			string site = key + (exception.StackTrace ?? "").Split('\n')[0];
			int n;
			seen.TryGetValue(site, out n);
			seen[site] = ++n;
			if (n == 1) {
				Write("Exception: ", exception);
			} else if ((n & (n - 1)) == 0) {
				Write("Exception (x" + n + "): ", key);
			}
		}

		static void Write(string prefix, object message)
		{
			lock (Console.Out) Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
		}
	}
}
