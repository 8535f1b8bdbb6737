using System;
using System.IO;
using Xunit;

/// <summary>
/// The start program as the README runs it: commands on standard input, the screen on standard
/// output, the game's log in the save folder.
/// </summary>
public class StartTests : GameTest
{
	string run(string input, params string[] args)
	{
		TextWriter console = Console.Out;
		TextReader keyboard = Console.In;
		string cwd = Directory.GetCurrentDirectory();
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Console.SetIn(new StringReader(input));
		// Started from the repository, as the README does.
		Directory.SetCurrentDirectory(RepositoryRoot());
		try {
			string[] all = new string[args.Length + 2];
			args.CopyTo(all, 0);
			all[args.Length] = "--save";
			all[args.Length + 1] = SaveDir;
			Assert.Equal(0, Program.Main(all));
		} finally {
			Console.SetOut(console);
			Console.SetIn(keyboard);
			Directory.SetCurrentDirectory(cwd);
		}
		return output.ToString();
	}

	string log
	{
		get { return File.ReadAllText(Path.Combine(SaveDir, "Player.log")); }
	}

	[Fact]
	public void TheFirstStartMakesNewDataAndTheNextLoadsIt()
	{
		run("", "--frames", "5");
		Assert.Contains("Init savedata.", log);
		Assert.True(new FileInfo(Path.Combine(SaveDir, "savedata")).Length > 0);

		Data.UseTeku(1000);
		GameDataInstance.TryLoad().SaveInstanceData();
		run("", "--frames", "5");
		Assert.Contains("Load savedata.", log);
		Assert.DoesNotContain("Init savedata.", log);
		Assert.Equal(2000, Data.Teku);
	}

	[Fact]
	public void TheEnglishLauncherGoesToTheSameTitle()
	{
		string screen = run("wait 120\nshow\nquit\n", "--english");

		Assert.Contains("TouchToStart [tap]", screen);
		Assert.Contains("SaveInstanceData :: OnApplicationQuit", log);
	}
}
