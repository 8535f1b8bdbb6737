using System.IO;
using Xunit;

namespace Server
{
	/// <summary>
	/// Backup and restore from the settings' communication screen (SonotaTsuushinRootComponent):
	/// the cases apart from the job's own path.
	/// </summary>
	public class BackupTests : ServerTest
	{
		[Fact]
		public void ABackupWithNoAccountYetMakesOneFirst()
		{
			// The title could not reach the server, so no account was made there.
			ExternalDataLoader.ServerPath = new string[] { DeadServerUrl() };
			NewGame();
			ExternalDataLoader.ServerPath = new string[] { Server.Url };
			OpenSettings("Tsuushin");

			BackUp();

			string userId = CreateUserService.ReadUserId();
			Assert.NotEqual(string.Empty, userId);
			Assert.NotNull(Server.BackupOf(userId));
			Assert.NotEqual(string.Empty, CreateUserService.ReadPassWord());
		}

		[Fact]
		public void DataUnderTheSizeTheGameChecksIsRefused()
		{
			StartGame();
			// A backup of a few bytes, sent as the backup button sends one.
			DataStorageService dss = new DataStorageService();
			string token = CreateUserService.ReadTelvotroToken();
			string done = null;
			Sys.StartCoroutine(dss.UploadDataTelvotro(token, new byte[9999], (p) => { }, (r) => {
				Sys.StartCoroutine(dss.UploadComleteTelvotro(Sys.DialogMsgDataListProp, token, (p) => { }, (c) => done = c));
			}));
			FramesUntil(() => done != null);
			string userId = CreateUserService.ReadUserId();
			string password = dss.CheckUploadCompleteResultTelvotro.entities.password;

			EndRun();
			Setup(Path.Combine(SaveDir, "other-device"));
			NewGame();
			OpenSettings("Tsuushin");

			Assert.Equal(Msg("gamen09_022") + "\n(10008)", Restore(userId, password));
			Assert.Null(Data.RawSaveData);
			// Nothing is left for the next title start to apply.
			Assert.False(Data.HukugenFlag);
		}
	}
}
