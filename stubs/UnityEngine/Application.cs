// Stand-in for Unity's UnityEngine.Application (Unity 4.x API): paths, platform, language, frame
// rate, quitting, the log callback and scene loading (handed to the host, Player.LevelLoader). URLs are
// not opened (they are logged).
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string persistent;
		static SystemLanguage? language;

		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.OSXEditor; } }
		public static int targetFrameRate { get; set; } = -1;

		// Default <current directory>/save; created on first use.
		public static string persistentDataPath {
			get {
				if (persistent == null) persistent = Path.Combine(Directory.GetCurrentDirectory(), "save");
				Directory.CreateDirectory(persistent);
				return persistent;
			}
			set { persistent = value == null ? null : Path.GetFullPath(value); }
		}

		public static SystemLanguage systemLanguage {
			get {
				if (language == null)
					language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja" ? SystemLanguage.Japanese : SystemLanguage.English;
				return language.Value;
			}
			set { language = value; }
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Player.quitRequested = true;
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static void RegisterLogCallback(LogCallback handler) { Debug.callback = handler; }

		// As in Unity, the scene changes at the end of the frame.
		public static void LoadLevel(string name) { Player.levelToLoad = name; }
	}
}
