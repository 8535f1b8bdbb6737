using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Base of the tests: a fresh save folder and an empty scene; StartGame runs the start's boot.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Setup();
	}

	/// <summary>
	/// The start's setup; the assets are found from this file, as the build may be placed outside
	/// the repository.
	/// </summary>
	protected void Setup()
	{
		Boot.Setup(SaveDir);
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
	/// The start's boot. The screens' scene prefabs are not shipped, so an empty prefab stands in
	/// for the title screen and the scene switch completes.
	/// </summary>
	protected SystemScene StartGame()
	{
		SystemScene sys = Boot.CreateScene();
		sys.changeScene("common/Prefabs/InstantiateObjects");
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
