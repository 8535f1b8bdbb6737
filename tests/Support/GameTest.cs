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

	/// <summary>
	/// A writable copy of the game's Resources folder in the save folder, which the game then loads
	/// from, so the test can add assets (the screens' prefabs are not in the project) or change them.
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

	/// <summary>
	/// Writes an asset in its plain form at path below the Resources folder root.
	/// </summary>
	protected static void WriteAsset(string root, string path, string text)
	{
		string file = Path.Combine(root, path);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, text);
	}

	public virtual void Dispose()
	{
		Player.Reset();
		try { Directory.Delete(SaveDir, true); } catch (IOException) { }
	}
}
