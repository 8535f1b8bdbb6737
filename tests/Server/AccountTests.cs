using Xunit;

namespace Server
{
	/// <summary>
	/// The title against the server: the account it makes on the server when none is stored
	/// (CreateUserService), and the game's own data when the server does not answer.
	/// </summary>
	public class AccountTests : ServerTest
	{
		[Fact]
		public void WithTheServerDownTheTitleGoesOnAndTheNextStartMakesTheAccountThatLaterStartsKeep()
		{
			ExternalDataLoader.ServerPath = new string[] { DeadServerUrl() };
			StartGame();
			Assert.True(Loader.IsError);
			Assert.Equal(10002, Data.ExtDataErrorCode);
			Assert.NotNull(Sys.ItemDataListProp);
			Assert.Equal(string.Empty, CreateUserService.ReadUserId());

			ExternalDataLoader.ServerPath = new string[] { Server.Url };
			Restart();
			string userId = CreateUserService.ReadUserId();
			string token = CreateUserService.ReadTelvotroToken();
			Assert.NotEqual(string.Empty, userId);
			Assert.NotEqual(string.Empty, token);

			Restart();
			Assert.Equal(userId, CreateUserService.ReadUserId());
			Assert.Equal(token, CreateUserService.ReadTelvotroToken());
		}
	}
}
