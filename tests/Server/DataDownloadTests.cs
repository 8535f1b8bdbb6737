/*
 * Checks how the title handles game data that an earlier settings update already fetched and
 * holds. Newer server files are fetched again and unchanged ones are kept. A lost held file is
 * fetched again, and a lost file with the server down ends the game at each start. A minimum app
 * version set on the server is compared with the app's. Each data test first runs newGameUpdated
 * so that held files exist, then restarts; the item table's one renamed item shows which file
 * version the tables loaded from.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Server
{
	/// <summary>
	/// Downloaded game data (ExternalDataLoader): the title's data check at every start, on data
	/// that the settings' update fetched before.
	/// </summary>
	public class DataDownloadTests : ServerTest
	{
		/// <summary>
		/// The server file's write time is its version, so February is newer than January.
		/// </summary>
		static readonly DateTime January = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		static readonly DateTime February = new DateTime(2024, 2, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Used both below the server folder and, through HeldFile, below the held-data folder.
		/// </summary>
		readonly string itemPath = AppHelper.GetLocaleDirName() + "ItemData.unity3d";
		readonly string mapPath = AppHelper.GetLocaleDirName() + "MapData.unity3d";

		/// <summary>
		/// The game's item table as a bundle, with the name of one item changed.
		/// </summary>
		static string itemTable(string carrotName)
		{
			string path = Path.Combine(RepositoryRoot(), "Resources", AppHelper.GetLocaleDirName() + "ItemData.asset");
			JsonNode table = JsonNode.Parse(File.ReadAllText(path));
			// Every row with that id is renamed; the rest of the table stays as the repository has
			// it.
			foreach (JsonNode row in table["Data"].AsArray()) {
				if ((string)row["ItemId"] == "fd_stuff_003") {
					row["ItemNameJa"] = carrotName;
				}
			}
			return table.ToJsonString();
		}

		static string mapTable()
		{
			return File.ReadAllText(Path.Combine(RepositoryRoot(), "Resources", AppHelper.GetLocaleDirName() + "MapData.asset"));
		}

		string carrot
		{
			get { return Sys.ItemDataListProp.getData("fd_stuff_003").ItemNameJa; }
		}

		/// <summary>
		/// A new game, whose settings update fetches what the server holds (the title of a first
		/// start fetches nothing).
		/// </summary>
		void newGameUpdated()
		{
			NewGame();
			OpenSettings("Tsuushin");
			UpdateData();
		}

		[Fact]
		public void TheTitleFetchesOnlyTheNewerFileAndTheTablesLoadFromIt()
		{
			PutServerFile(itemPath, itemTable("carrot 1"), January);
			PutServerFile(mapPath, mapTable(), January);
			newGameUpdated();
			PutServerFile(itemPath, itemTable("carrot 2"), February);
			// Had the title fetched the map again, its held file would lose this write time; the
			// map's server version is unchanged, so the time must stay.
			DateTime mark = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			File.SetLastWriteTimeUtc(HeldFile(mapPath), mark);

			Restart();

			Assert.False(Loader.NoUpdate);
			Assert.Contains("carrot 2", File.ReadAllText(HeldFile(itemPath)));
			Assert.Equal(mark, File.GetLastWriteTimeUtc(HeldFile(mapPath)));
			Assert.True(ExternalDataLoader.GetIsUseExtData(itemPath));
			Assert.True(ExternalDataLoader.GetIsUseExtData(mapPath));
			// The label carries February's time, the newest version held.
			Assert.Equal("b20240201000000", TitleVersionLabel);
			Assert.Equal("carrot 2", carrot);
		}

		[Theory]
		[InlineData("1.3.2", false)]
		[InlineData("1.3.10", true)]
		public void AnAppOlderThanTheServerAsksIsTooOld(string minimum, bool old)
		{
			Server.MinAppVersion = minimum;
			DateTime start = DateTime.Now;

			StartGame(false);
			// Only a load begun after start counts, so an earlier load's finished state cannot end
			// the wait.
			FramesUntil(() => Loader.loadStartDate >= start && (Loader.IsLoaded || Loader.IsError));

			Assert.Equal(old, Loader.IsAppOldError);
		}

		[Fact]
		public void HeldDataThatWasLostIsFetchedAgainAtTheTitle()
		{
			PutServerFile(itemPath, itemTable("carrot 1"), January);
			newGameUpdated();
			File.Delete(HeldFile(itemPath));

			Restart();

			Assert.True(Loader.IsLostDataExist);
			Assert.True(File.Exists(HeldFile(itemPath)));
			Assert.False(Data.IsExtDataLostError);
			Assert.Equal("carrot 1", carrot);
		}

		[Fact]
		public void LostDataWithTheServerDownEndsTheGameAtTheTitleEachStart()
		{
			PutServerFile(itemPath, itemTable("carrot 1"), January);
			newGameUpdated();
			File.Delete(HeldFile(itemPath));
			Server.Dispose();

			// With toTitle false, Restart does not wait for the tappable title, and Ok then waits
			// for the error dialogs.
			Restart(toTitle: false);

			Assert.Equal(Msg("gamen09_000") + "(10002)", Ok());
			Assert.Equal(Msg("gamen09_203"), Ok());
			Assert.True(Player.IsQuitRequested);

			// The loss is found again on the next start too.
			Restart(toTitle: false);
			Assert.Equal(Msg("gamen09_000") + "(10002)", Ok());
		}
	}
}
