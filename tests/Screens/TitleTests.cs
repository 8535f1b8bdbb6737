using System.IO;
using UnityEngine;
using Xunit;

namespace Screens
{
	/// <summary>
	/// The title, reached from the start: the data check against the server, the account, then the
	/// screen that waits for a tap.
	/// </summary>
	public class TitleTests : GameTest
	{
		[Fact]
		public void TheTitleAppearsOnceTheDataIsCheckedAndTheAccountMade()
		{
			// A file on the server that this device does not hold yet: the title marks the update.
			string file = Path.Combine(ServerDir, AppHelper.GetLocaleDirName() + "MapData.unity3d");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, "{}");

			StartGame();
			string screen = Run("show");

			Assert.Contains("TouchToStart [tap]", screen);
			Assert.Contains("ExtDataVersion \"b\"", screen);
			Assert.NotEqual(string.Empty, CreateUserService.ReadUserId());
			Assert.True(Data.IsKoushin);
		}

		[Fact]
		public void AGameWithTheOpeningDoneLeavesTheTitleForTheRaisingScreen()
		{
			NewGame();
			Run("quit");
			Restart();
			Touch("TouchToStart");
			FramesUntil(() => Object.FindObjectOfType<IkuseiScene>() != null);

			Assert.Null(Object.FindObjectOfType<EventScene>());
			FramesUntil(() => Run("show").Contains("MoguCollision [tap]"));
		}
	}
}
