using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Base of the tests: a fresh save folder and an empty scene; StartGame runs the start's boot.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Boot.Setup(SaveDir);
	}

	protected SystemScene StartGame()
	{
		SystemScene sys = Boot.CreateScene();
		Player.Frame();
		return sys;
	}

	protected UserData Data
	{
		get { return AppHelper.GetUserData(); }
	}

	/// <summary>
	/// Loads the master tables as TitleScene does.
	/// </summary>
	protected void LoadTables(SystemScene sys)
	{
		sys.EventDataParentListProp = new EventDataParentList();
		sys.gameDataLoader.StartLoading(sys);
		for (int i = 0; i < 300 && !sys.gameDataLoader.IsLoaded(); i++) {
			Player.Frame();
		}
		sys.gameDataLoader.SetupData();
	}

	protected static void Frames(int n)
	{
		for (int i = 0; i < n; i++) {
			Player.Frame();
		}
	}

	public virtual void Dispose()
	{
		Player.Reset();
		try { Directory.Delete(SaveDir, true); } catch (IOException) { }
	}
}
