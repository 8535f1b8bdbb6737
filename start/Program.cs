using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Starts the game on the engine stand-in and runs its frame loop until the game quits or a limit
/// given on the command line is reached:
///   dotnet run --project start -- [--frames N] [--seconds S] [--save DIR]
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		int frames = 0;
		double seconds = 0;
		string save = "save";
		for (int i = 0; i < args.Length; i += 2) {
			string value = i + 1 < args.Length ? args[i + 1] : null;
			if (value == null || (args[i] != "--frames" && args[i] != "--seconds" && args[i] != "--save")) {
				Console.Error.WriteLine("usage: start [--frames N] [--seconds S] [--save DIR]");
				return 2;
			}
			if (args[i] == "--frames") frames = int.Parse(value, CultureInfo.InvariantCulture);
			if (args[i] == "--seconds") seconds = double.Parse(value, CultureInfo.InvariantCulture);
			if (args[i] == "--save") save = value;
		}
		Boot.Setup(save);
		Boot.CreateScene();
		Player.Run(frames, seconds);
		Player.Quit();
		return 0;
	}
}
