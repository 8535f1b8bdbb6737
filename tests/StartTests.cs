using System;
using System.IO;
using Xunit;

public class StartTests : GameTest
{
	string run()
	{
		TextWriter console = Console.Out;
		string cwd = Directory.GetCurrentDirectory();
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// Started from the repository, as the README does.
		Directory.SetCurrentDirectory(RepositoryRoot());
		try {
			Assert.Equal(0, Program.Main(new string[] { "--frames", "5", "--save", SaveDir }));
		} finally {
			Console.SetOut(console);
			Directory.SetCurrentDirectory(cwd);
		}
		return output.ToString();
	}

	[Fact]
	public void TheFirstStartMakesNewDataAndTheNextLoadsIt()
	{
		string first = run();
		Assert.Contains("Init savedata.", first);
		Assert.True(new FileInfo(Path.Combine(SaveDir, "savedata")).Length > 0);

		Data.UseTeku(1000);
		GameDataInstance.TryLoad().SaveInstanceData();
		string second = run();
		Assert.Contains("Load savedata.", second);
		Assert.DoesNotContain("Init savedata.", second);
		Assert.Equal(2000, Data.Teku);
	}
}
