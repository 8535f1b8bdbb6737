using UnityEngine;
using Xunit;

namespace Server
{
	/// <summary>
	/// The account the title makes on the server when none is stored (CreateUserService).
	/// </summary>
	public class AccountTests : ServerTest
	{
		[Fact]
		public void TheTitleMakesTheAccountAndTheNextStartFindsIt()
		{
			StartToTitle();
			string userId = CreateUserService.ReadUserId();
			string token = CreateUserService.ReadTelvotroToken();
			Assert.NotEqual(string.Empty, userId);
			Assert.NotEqual(string.Empty, token);

			Restart();

			Assert.Equal(userId, CreateUserService.ReadUserId());
			Assert.Equal(token, CreateUserService.ReadTelvotroToken());
		}

		[Fact]
		public void WithTheServerDownTheTitleGoesOnAndTheNextStartMakesTheAccount()
		{
			ExternalDataLoader.ServerPath = new string[] { DeadServerUrl() };
			StartToTitle();
			Assert.Equal(string.Empty, CreateUserService.ReadUserId());

			ExternalDataLoader.ServerPath = new string[] { Server.Url };
			Restart();

			Assert.NotEqual(string.Empty, CreateUserService.ReadUserId());
		}
	}
}
