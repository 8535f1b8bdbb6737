using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Server
{
	/// <summary>
	/// Backing the save up to the server and restoring it on another device, from the settings
	/// screen's communication page (SonotaTsuushinRootComponent).
	/// </summary>
	public class BackupTests : ServerTest
	{
		string otherDevice
		{
			get { return Path.Combine(SaveDir, "other-device"); }
		}

		[Fact]
		public void ABackupSendsTheSaveAndBringsBackAPassword()
		{
			StartToTitle();
			Data.Teku = 12345;
			OpenCommunicationScreen();

			string shown = BackUp();

			string userId = CreateUserService.ReadUserId();
			string password = CreateUserService.ReadPassWord();
			Assert.NotEqual(string.Empty, password);
			Assert.Contains(userId, shown);
			Assert.Contains(password, shown);
			// What the server holds is this save.
			byte[] held = Server.BackupOf(userId);
			Data.Teku = 0;
			GameDataInstance.TryLoad().SetRawUserData(held);
			Assert.Equal(12345, Data.Teku);
		}

		[Fact]
		public void AnotherBackupWaitsAnHour()
		{
			StartToTitle();
			OpenCommunicationScreen();
			BackUp();
			string password = CreateUserService.ReadPassWord();

			Press("SonotaTsuushinSaveUserData");
			Assert.Equal(Msg("gamen09_015"), Ok());
			Assert.Equal(password, CreateUserService.ReadPassWord());

			Data.LastServerBackUp = DateTime.UtcNow.AddMinutes(-61);
			Press("SonotaTsuushinSaveUserData");
			Assert.Equal(Msg("gamen09_003"), Ok());
		}

		[Fact]
		public void ABackupWithNoAccountYetMakesOneFirst()
		{
			// The title could not reach the server, so no account was made there.
			ExternalDataLoader.ServerPath = new string[] { DeadServerUrl() };
			StartToTitle();
			Assert.Equal(string.Empty, CreateUserService.ReadUserId());
			ExternalDataLoader.ServerPath = new string[] { Server.Url };
			OpenCommunicationScreen();

			BackUp();

			string userId = CreateUserService.ReadUserId();
			Assert.NotEqual(string.Empty, userId);
			Assert.NotNull(Server.BackupOf(userId));
			Assert.NotEqual(string.Empty, CreateUserService.ReadPassWord());
		}

		[Fact]
		public void AnotherDeviceGetsTheSameSaveBackWithTheIdAndPassword()
		{
			StartToTitle();
			Data.Teku = 12345;
			OpenCommunicationScreen();
			BackUp();
			string userId = CreateUserService.ReadUserId();
			string password = CreateUserService.ReadPassWord();

			Restart(otherDevice);
			Assert.NotEqual(userId, CreateUserService.ReadUserId());
			Assert.Equal(3000, Data.Teku);
			OpenCommunicationScreen();
			GameObject title = GameObject.Find("TitleSceneRoot(Clone)");

			Assert.Equal(Msg("gamen09_306"), Restore(userId, password));

			Assert.Equal(Server.BackupOf(userId), Data.RawSaveData);
			// The game starts again from the title, which loads the restored save.
			FramesUntil(() => title == null);
			WaitForTitle();
			Assert.Equal(12345, Data.Teku);
			Assert.True(Data.IsRestored);
			Assert.False(Data.HukugenFlag);
		}

		[Fact]
		public void AWrongPasswordIsRefused()
		{
			StartToTitle();
			Data.Teku = 12345;
			OpenCommunicationScreen();
			BackUp();
			string userId = CreateUserService.ReadUserId();

			Restart(otherDevice);
			OpenCommunicationScreen();

			string shown = Restore(userId, "wrong");

			Assert.Equal(Msg("gamen09_304") + "\n(10205_403)", shown);
			Assert.Null(Data.RawSaveData);
			Assert.False(Data.HukugenFlag);
			Assert.Equal(3000, Data.Teku);
		}

		[Fact]
		public void DataUnderTheSizeTheGameChecksIsRefused()
		{
			StartToTitle();
			// A backup of a few bytes, sent as the backup page sends one.
			DataStorageService dss = new DataStorageService();
			string token = CreateUserService.ReadTelvotroToken();
			string done = null;
			Sys.StartCoroutine(dss.UploadDataTelvotro(token, new byte[9999], (p) => { }, (r) => {
				Sys.StartCoroutine(dss.UploadComleteTelvotro(Sys.DialogMsgDataListProp, token, (p) => { }, (c) => done = c));
			}));
			FramesUntil(() => done != null);
			string userId = CreateUserService.ReadUserId();
			string password = dss.CheckUploadCompleteResultTelvotro.entities.password;

			Restart(otherDevice);
			OpenCommunicationScreen();

			Assert.Equal(Msg("gamen09_022") + "\n(10008)", Restore(userId, password));
			Assert.Null(Data.RawSaveData);
			// Nothing is left for the next title start to apply.
			Assert.False(Data.HukugenFlag);
		}
	}
}
