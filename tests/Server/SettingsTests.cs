using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Server
{
	/// <summary>
	/// The settings screens after a new game, opened from the raising screen's menu bar.
	/// </summary>
	public class SettingsTests : ServerTest
	{
		static readonly DateTime January = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Two notices of one kind, on two pages.
		/// </summary>
		const string notices = @"{""class"": ""OshiraseDataList"", ""Data"": [
			{""Use"": true, ""Id"": ""n1"", ""Page"": 0, ""Category"": ""event"", ""Type"": 0, ""Val1"": ""Spring fair"", ""X"": -130, ""Y"": 170},
			{""Use"": true, ""Id"": ""n2"", ""Page"": 1, ""Category"": ""event"", ""Type"": 0, ""Val1"": ""New dishes"", ""X"": -130, ""Y"": 170}]}";

		static float volume(string source)
		{
			return GameObject.Find(source).GetComponent<AudioSource>().volume;
		}

		[Fact]
		public void TheVolumesSetAreKeptAfterARestart()
		{
			NewGame();
			OpenSettings("Sound");

			// Music two steps down; effects already at the top, so plus does nothing; then a tap on
			// the effects strip at its second step.
			Run("tap SonotaSoundBGMVolMinus", "tap SonotaSoundBGMVolMinus", "tap SonotaSoundSEVolPlus");
			Assert.Equal(5, Data.ConfigSaveDataProp.SeVol);
			Run("tap 242 244", "quit");
			Restart();

			Assert.Equal(3, Data.ConfigSaveDataProp.BgmVol);
			Assert.Equal(1, Data.ConfigSaveDataProp.SeVol);
			Assert.Equal(0.6f, volume("AudioBGM00"), 3);
			Assert.Equal(0.2f, volume("AudioSE00"), 3);
		}

		[Fact]
		public void AnUpdateFetchesTheServersDataWhoseNoticesShowPageByPage()
		{
			PutServerFile(AppHelper.GetLocaleDirName() + "OshiraseDataExt.unity3d", notices, January);
			NewGame();
			OpenSettings("Tsuushin");
			Assert.True(Data.IsKoushin);

			UpdateData();
			Assert.False(Data.IsKoushin);
			// Nothing newer on the server now.
			Touch("SonotaTsuushinKoushin");
			Assert.Equal(Msg("gamen09_207") + Environment.NewLine + "(20240101000000)", Ok());
			TablesReloaded();
			Touch("SonotaTsuushinModoru");
			Touch("SonotaMenuModoru");

			// The raising screen starts again with the new data and shows its notices.
			FramesUntil(() => Run("show").Contains("MesWin07Message1 \"Spring fair\""));
			Touch("MesWin07OKButton");
			FramesUntil(() => Run("show").Contains("MesWin07Message1 \"New dishes\""));
			Touch("MesWin07OKButton");
			FramesUntil(() => UnityEngine.Object.FindObjectOfType<MesWin07Component>() == null);
		}

		[Fact]
		public void ABackupShowsThePasswordWithWhichAnotherDeviceRestoresIt()
		{
			NewGame();
			Data.Teku = 12345;
			OpenSettings("Tsuushin");
			string shown = BackUp();
			string userId = CreateUserService.ReadUserId();
			string password = CreateUserService.ReadPassWord();
			Assert.Contains(userId, shown);
			Assert.Contains(password, shown);
			// One backup an hour.
			Touch("SonotaTsuushinSaveUserData");
			Assert.Equal(Msg("gamen09_015"), Ok());

			EndRun();
			Setup(Path.Combine(SaveDir, "other-device"));
			NewGame();
			OpenSettings("Tsuushin");
			Assert.Equal(Msg("gamen09_304") + "\n(10205_403)", Restore(userId, "wrong"));
			Assert.Equal(Msg("gamen09_306"), Restore(userId, password));

			// The game starts again from the title, on the restored save, which cannot be restored
			// over again.
			FramesUntil(() => UnityEngine.Object.FindObjectOfType<TitleScene>() != null);
			WaitForTitle();
			Assert.Equal(12345, Data.Teku);
			Touch("TouchToStart");
			OpenSettings("Tsuushin");
			Touch("SonotaTsuushinLoadUserData");
			Assert.Equal(Msg("gamen09_009"), Ok());
		}

		[Fact]
		public void TheDebugMenuOfADevelopmentBuildGivesTheMostTeku()
		{
			bool before = Debug.isDebugBuild;
			Debug.isDebugBuild = true;
			try {
				NewGame();
				OpenSettings();
				Touch("SonotaMenuDebug");
				Assert.Contains("[button] PageChange", Run("show"));
				// The debug menu draws its next page from the frame after the tap.
				Assert.Contains("[button] TekuMAX", Run("tap PageChange", "wait 1", "show"));
				Run("tap TekuMAX", "quit");
			} finally {
				Debug.isDebugBuild = before;
			}
			Restart();

			Assert.Equal(UserData.maxTeku, Data.Teku);
		}
	}
}
