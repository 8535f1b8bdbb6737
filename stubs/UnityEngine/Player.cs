// Stand-in for Unity's player loop (the host that runs the scripts; no Unity type of this name):
// the control surface Reset/Frame/Run/Quit/Pause used by the start program and the tests, and the
// scene load that Application.LoadLevel asks for, handed to the host (LevelLoader).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
	public static class Player
	{
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool quitRequested;
		internal static string levelToLoad;

		// Where the player's log goes (Unity's Player.log); null is the console.
		public static System.IO.TextWriter Log;

		// The host builds a scene by name; none set, a load is only logged.
		public static System.Action<string> LevelLoader;

		public static bool IsQuitRequested { get { return quitRequested; } }

		// Destroys every scene object and clears the run state; settings (paths, language, screen) stay.
		public static void Reset()
		{
			foreach (GameObject go in GameObject.scene.ToArray())
				if (go.transform.parent == null) go.DestroyNow();
			foreach (GameObject go in GameObject.scene.ToArray()) go.DestroyNow();
			GameObject.scene.Clear();
			foreach (Object o in pendingDestroy.ToArray()) if (!(o is GameObject) && !(o is Component)) o.DestroyNow();
			pendingDestroy.Clear();
			foreach (Coroutine co in coroutines) co.done = true;
			coroutines.Clear();
			Object.dontDestroy.Clear();
			AudioSource.playing.Clear();
			Time.Reset();
			Input.Reset();
			TouchScreenKeyboard.Reset();
			quitRequested = false;
			levelToLoad = null;
			GUI.Controls.Clear();
			Application.targetFrameRate = -1;
			GUI.skin = null;
			Resources.ClearCache();
			PlayerPrefs.DropCache();
		}

		public static void Frame() { Frame(1f / FrameRate()); }

		static int FrameRate() { return Application.targetFrameRate > 0 ? Application.targetFrameRate : 60; }

		// One frame in Unity's order: input, Start, Update, coroutines, LateUpdate, OnGUI, pending
		// Destroy, a scene load.
		internal static void Frame(float dt)
		{
			Time.Advance(dt);
			Input.NextFrame();
			AudioSource.Tick(dt);

			for (int pass = 0; pass < 16; pass++) {
				bool any = false;
				foreach (MonoBehaviour mb in Scripts()) {
					if (mb.started || !Ready(mb)) continue;
					mb.started = true;
					any = true;
					var routine = Lifecycle.Call(mb, "Start") as System.Collections.IEnumerator;
					if (routine != null && Ready(mb)) mb.StartCoroutine(routine);
				}
				if (!any) break;
			}

			List<MonoBehaviour> scripts = Scripts();
			foreach (MonoBehaviour mb in scripts)
				if (mb.started && Ready(mb)) Lifecycle.Call(mb, "Update");

			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.lastStepFrame < Time.frameCount && co.Ready()) co.Step();
			coroutines.RemoveAll(co => co.done);

			foreach (MonoBehaviour mb in scripts)
				if (mb.started && Ready(mb)) Lifecycle.Call(mb, "LateUpdate");

			GUI.Controls.Clear();
			foreach (MonoBehaviour mb in scripts)
				if (mb.started && Ready(mb)) Lifecycle.Call(mb, "OnGUI");

			ProcessDestroys();
			if (levelToLoad != null) LoadLevel();
		}

		// Every object not kept by DontDestroyOnLoad goes, then the host builds the scene.
		static void LoadLevel()
		{
			string name = levelToLoad;
			levelToLoad = null;
			foreach (GameObject go in GameObject.scene.ToArray())
				if (go.transform.parent == null && !Object.dontDestroy.Contains(go) && !go.components.Exists(c => Object.dontDestroy.Contains(c))) go.DestroyNow();
			if (LevelLoader != null) LevelLoader(name);
			else Debug.Log("Application.LoadLevel(\"" + name + "\"): no scene of that name");
		}

		static bool Ready(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awakened && mb.enabled && mb.go != null && mb.go.inScene && mb.go.activeInHierarchy;
		}

		static List<MonoBehaviour> Scripts()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.scene)
				foreach (Component c in go.components) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) list.Add(mb);
				}
			return list;
		}

		internal static void ProcessDestroys()
		{
			while (pendingDestroy.Count > 0) {
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in batch) {
					try { o.DestroyNow(); } catch (Exception e) { Debug.LogException(e); }
				}
			}
		}

		// Frames until Application.Quit() or a limit. realTime paces frames at targetFrameRate and
		// measures deltaTime; otherwise deltaTime = 1/targetFrameRate and maxSeconds is game time.
		// beforeFrame (the host's input) runs before each frame.
		public static int Run(int maxFrames = 0, double maxSeconds = 0, bool realTime = true, System.Action beforeFrame = null)
		{
			var clock = Stopwatch.StartNew();
			double simulated = 0, lastAt = 0, nextAt = 0;
			int frames = 0;
			while (!quitRequested) {
				if (maxFrames > 0 && frames >= maxFrames) break;
				if (maxSeconds > 0 && (realTime ? clock.Elapsed.TotalSeconds : simulated) >= maxSeconds) break;
				double frameLen = 1.0 / FrameRate();
				float dt = (float)frameLen;
				if (realTime) {
					double wait = nextAt - clock.Elapsed.TotalSeconds;
					if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
					double now = clock.Elapsed.TotalSeconds;
					if (frames > 0) dt = (float)Math.Min(now - lastAt, 1.0 / 3);	// Unity's maximumDeltaTime
					lastAt = now;
					nextAt = now + frameLen;
				}
				if (beforeFrame != null) beforeFrame();
				Frame(dt);
				simulated += dt;
				frames++;
			}
			return frames;
		}

		// What the player does when the app ends: OnApplicationQuit to every script, prefs written.
		public static void Quit()
		{
			foreach (MonoBehaviour mb in Scripts())
				if (mb.awakened && !mb.destroyed) Lifecycle.Call(mb, "OnApplicationQuit");
			PlayerPrefs.Flush();
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in Scripts())
				if (mb.awakened && !mb.destroyed) Lifecycle.Call(mb, "OnApplicationPause", paused);
		}
	}
}
