using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// Starts the game on the engine stand-in and runs its frame loop until the game quits or a limit
/// given on the command line is reached, taking the player's commands (Commands) from standard input:
///   dotnet run --project start -- [--frames N] [--seconds S] [--save DIR] [--english] [--debug]
/// --english starts from the English launcher scene; --debug makes a development build. The game's
/// log goes to Player.log in the save folder.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		int frames = 0;
		double seconds = 0;
		string save = "save";
		bool english = false;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--english") {
				english = true;
				continue;
			}
			if (args[i] == "--debug") {
				Debug.isDebugBuild = true;
				continue;
			}
			string value = i + 1 < args.Length ? args[i + 1] : null;
			if (value == null || (args[i] != "--frames" && args[i] != "--seconds" && args[i] != "--save")) {
				Console.Error.WriteLine("usage: start [--frames N] [--seconds S] [--save DIR] [--english] [--debug]");
				return 2;
			}
			if (args[i] == "--frames") frames = int.Parse(value, CultureInfo.InvariantCulture);
			if (args[i] == "--seconds") seconds = double.Parse(value, CultureInfo.InvariantCulture);
			if (args[i] == "--save") save = value;
			i++;
		}
		Commands commands = new Commands(Console.Out);
		Thread reader = new Thread(() => {
			string line;
			while ((line = Console.In.ReadLine()) != null) {
				commands.Add(line);
			}
		});
		reader.IsBackground = true;
		reader.Start();
		Boot.Setup(save);
		Player.Log = new StreamWriter(Path.Combine(save, "Player.log")) { AutoFlush = true };
		if (english) {
			Boot.CreateEnglishScene();
		} else {
			Boot.CreateScene();
		}
		Player.Run(frames, seconds, true, commands.BeforeFrame);
		Player.Quit();
		Player.Log.Dispose();
		Player.Log = null;
		return 0;
	}
}
