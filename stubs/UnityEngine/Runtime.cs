// Stand-in for Unity's UnityEngine.Time, Screen, Input, Gyroscope and Debug (Unity 4.x API).
// Time is driven by Player.Frame; the mouse is set with Input.SimulateMouse; log lines go to Player.Log
// (default Console.Out) and to the handler of Application.RegisterLogCallback.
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
		// Stand-in only: the host makes a development build (the start's --debug).
		public static bool isDebugBuild { get; set; }
		internal static Application.LogCallback callback;

		public static void Log(object message) { Write("", message, LogType.Log); }
		public static void LogWarning(object message) { Write("Warning: ", message, LogType.Warning); }
		public static void LogError(object message) { Write("Error: ", message, LogType.Error); }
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
			if (callback != null) callback(key, exception.StackTrace ?? "", LogType.Exception);
			if (n == 1) {
				Write("Exception: ", exception, null);
			} else if ((n & (n - 1)) == 0) {
				Write("Exception (x" + n + "): ", key, null);
			}
		}

		static void Write(string prefix, object message, LogType? type)
		{
			string text = message == null ? "Null" : message.ToString();
			if (callback != null && type != null) callback(text, "", type.Value);
			System.IO.TextWriter log = Player.Log ?? Console.Out;
			lock (log) log.WriteLine(prefix + text);
		}
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
}
