using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Server;
using UnityEngine;
using Xunit;

/// <summary>
/// Base of the tests: a fresh save folder, an empty scene and the stand-in server running on a free
/// loopback port with an empty data folder, as the README starts it; the game's server setting
/// (ExternalDataLoader.ServerPath) points at it. StartGame runs the start's boot into the title,
/// and Run types the start's commands. A test fails when the game's code logs an exception.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
	protected readonly string ServerDir = Path.Combine(Path.GetTempPath(), "gameserver-" + Guid.NewGuid().ToString("N"));
	protected readonly GameServer Server;
	protected SystemScene Sys;
	readonly string[] settingBefore = ExternalDataLoader.ServerPath;
	readonly List<string> exceptions = new List<string>();
	readonly StringWriter output = new StringWriter();
	readonly Commands commands;

	protected GameTest()
	{
		Directory.CreateDirectory(ServerDir);
		Server = new GameServer(ServerDir, 0);
		Server.Start();
		ExternalDataLoader.ServerPath = new string[] { Server.Url };
		commands = new Commands(output);
		Setup();
		Application.RegisterLogCallback((condition, stackTrace, type) => {
			if (type == LogType.Exception) {
				exceptions.Add(condition + "\n" + stackTrace);
			}
		});
	}

	/// <summary>
	/// The start's setup; the assets are found from this file, as the build may be placed outside
	/// the repository.
	/// </summary>
	protected void Setup(string saveDir = null)
	{
		Boot.Setup(saveDir ?? SaveDir);
		Resources.RootPath = Path.Combine(RepositoryRoot(), "Resources");
	}

	public static string RepositoryRoot()
	{
		return twoUp();
	}

	static string twoUp([CallerFilePath] string here = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", ".."));
	}

	/// <summary>
	/// The start's boot; the title loads the tables, checks the data on the server and creates the
	/// account, then waits for a tap (unless toTitle is false: then only the boot frame runs).
	/// </summary>
	protected SystemScene StartGame(bool toTitle = true)
	{
		Sys = Boot.CreateScene();
		Player.Frame();
		if (toTitle) {
			WaitForTitle();
		}
		return Sys;
	}

	/// <summary>
	/// Ends the run and starts the game again, on the same save folder or on another device's.
	/// </summary>
	protected void Restart(string saveDir = null, bool toTitle = true)
	{
		EndRun();
		Setup(saveDir);
		StartGame(toTitle);
	}

	/// <summary>
	/// The end of a run: as the start ends it when "quit" was typed (the app quits and saves),
	/// else as if the app were killed.
	/// </summary>
	protected static void EndRun()
	{
		if (Player.IsQuitRequested) {
			Player.Quit();
		}
	}

	protected void WaitForTitle()
	{
		FramesUntil(() => {
			GameObject touch = GameObject.Find("TouchToStart");
			return touch != null && touch.GetComponent<SimplePolygon>().visible;
		});
	}

	protected UserData Data
	{
		get { return AppHelper.GetUserData(); }
	}

	/// <summary>
	/// Types the lines as the start's commands and runs frames until they have run; gives what they
	/// printed.
	/// </summary>
	protected string Run(params string[] lines)
	{
		output.GetStringBuilder().Clear();
		foreach (string line in lines) {
			commands.Add(line);
		}
		while (!commands.Done) {
			commands.BeforeFrame();
			Player.Frame();
		}
		return output.ToString();
	}

	/// <summary>
	/// Taps the polygon of that name once it is shown and has stopped moving (screens slide in).
	/// </summary>
	protected void Touch(string name)
	{
		Vector3? last = null;
		FramesUntil(() => {
			GameObject go = GameObject.Find(name);
			Vector3? now = go == null ? null : go.transform.position;
			bool still = now != null && now == last;
			last = now;
			return still && Run("tap " + name) == "";
		});
	}

	/// <summary>
	/// A new game from the title: the opening story a tap a page, the creature's page and its
	/// evolution chart, whose list button closes both; then the raising screen takes input.
	/// </summary>
	protected void NewGame()
	{
		StartGame();
		Touch("TouchToStart");
		FramesUntil(() => Run("tap 320 900") == "" && UnityEngine.Object.FindObjectOfType<IkuseiScene>() != null);
		CloseCreaturePage();
	}

	/// <summary>
	/// Closes the creature's page the raising screen shows after a hatch or an evolution: its
	/// evolution chart's list button closes both.
	/// </summary>
	protected void CloseCreaturePage()
	{
		Touch("ZukanMogumonDetailShinka");
		Touch("ZukanMogumonGraphList");
		FramesUntil(() => UnityEngine.Object.FindObjectOfType<ZukanMogumonGraphRootComponent>() == null);
	}

	protected static void Frames(int n)
	{
		for (int i = 0; i < n; i++) {
			Player.Frame();
		}
	}

	/// <summary>
	/// Frames until the condition holds (the server answers on other threads).
	/// </summary>
	protected static void FramesUntil(Func<bool> done, double seconds = 15)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done()) {
			Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out");
			Player.Frame();
			Thread.Sleep(1);
		}
	}

	/// <summary>
	/// A writable copy of the game's Resources folder in the save folder, which the game then loads
	/// from, so the test can take an asset away.
	/// </summary>
	protected string CopyResources()
	{
		string copy = Path.Combine(SaveDir, "Resources");
		CopyTree(Path.Combine(RepositoryRoot(), "Resources"), copy);
		Resources.RootPath = copy;
		return copy;
	}

	/// <summary>
	/// Copies every file below from to the same place below to, over any file already there.
	/// </summary>
	protected static void CopyTree(string from, string to)
	{
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) {
			string dest = Path.Combine(to, Path.GetRelativePath(from, file));
			Directory.CreateDirectory(Path.GetDirectoryName(dest));
			File.Copy(file, dest, true);
		}
	}

	public virtual void Dispose()
	{
		Application.RegisterLogCallback(null);
		Player.Reset();
		ExternalDataLoader.ServerPath = settingBefore;
		Server.Dispose();
		try { Directory.Delete(SaveDir, true); } catch (IOException) { }
		try { Directory.Delete(ServerDir, true); } catch (IOException) { }
		Assert.True(exceptions.Count == 0, "the game logged: " + string.Join("\n", exceptions));
	}
}
