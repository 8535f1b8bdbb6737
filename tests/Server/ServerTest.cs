using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using LocalExt;
using UnityEngine;
using Xunit;

namespace Server
{
	/// <summary>
	/// The game against the stand-in server, started in-process on a free loopback port with an
	/// empty data folder; the game's server setting (ExternalDataLoader.ServerPath) points at it.
	/// The jobs run through the title scene and the settings screens, whose prefabs (screen art,
	/// not in the project) come from tests/Server/Data/Resources laid over the game's Resources.
	/// Buttons are pressed by calling what a tap on them calls (ButtonSubmitCallback).
	/// </summary>
	public abstract class ServerTest : GameTest
	{
		string screensRoot;

		/// <summary>
		/// The address of a stand-in server that has stopped: nothing answers there.
		/// </summary>
		protected string DeadServerUrl()
		{
			GameServer gone = new GameServer(ServerDir, 0);
			gone.Start();
			gone.Dispose();
			return gone.Url;
		}

		protected ExternalDataLoader Loader
		{
			get { return SystemScene.ExtDataLoader; }
		}

		#region start
		/// <summary>
		/// Boots the game (the settings screens from tests/Server/Data/Resources laid over the
		/// game's) and runs the title until it waits for a tap.
		/// </summary>
		protected void StartToTitle()
		{
			StartOnScreens();
			WaitForTitle();
		}

		protected void StartOnScreens()
		{
			if (screensRoot == null) {
				screensRoot = CopyResources();
				CopyTree(Path.Combine(RepositoryRoot(), "tests", "Server", "Data", "Resources"), screensRoot);
			}
			Resources.RootPath = screensRoot;
			StartGame(false);
		}

		/// <summary>
		/// Ends the run and starts the game again, on the same save folder or on another device's.
		/// </summary>
		protected new void Restart(string saveDir = null, bool toTitle = true)
		{
			EndRun();
			Setup(saveDir);
			StartOnScreens();
			if (toTitle) {
				WaitForTitle();
			}
		}

		/// <summary>
		/// What the title shows as the data version.
		/// </summary>
		protected string TitleVersionLabel
		{
			get { return GameObject.Find("ExtDataVersion").GetComponent<TextMesh>().text; }
		}
		#endregion

		#region settings screens
		/// <summary>
		/// Opens the settings menu and from it the communication screen, and waits for its slide.
		/// </summary>
		protected void OpenCommunicationScreen()
		{
			GameObject menu = UnityEngine.Object.Instantiate(Resources.Load("common/Prefabs/Sonota/SonotaMenuRoot")) as GameObject;
			menu.transform.parent = SystemScene.InstantiateObjects.transform;
			Press("SonotaMenuTsuushin");
			FramesUntil(() => {
				SonotaTsuushinRootComponent screen = UnityEngine.Object.FindObjectOfType<SonotaTsuushinRootComponent>();
				return screen != null && screen.transform.localPosition.x <= 0f;
			});
		}

		protected static void Press(string button)
		{
			ZukanMogumonSwitchButtonComponent found = null;
			FramesUntil(() => {
				foreach (ZukanMogumonSwitchButtonComponent b in UnityEngine.Object.FindObjectsOfType<ZukanMogumonSwitchButtonComponent>()) {
					if (b.gameObject.name == button) {
						found = b;
					}
				}
				return found != null;
			});
			found.ButtonSubmitCallback();
		}

		protected string Msg(string id)
		{
			return Sys.DialogMsgDataListProp.getData(id).Msg;
		}

		/// <summary>
		/// Waits for the dialog, taps one of its buttons and waits until it has closed; gives the
		/// message it showed.
		/// </summary>
		protected string Answer<T>(string messageChild, string button) where T : Component
		{
			T dialog = null;
			FramesUntil(() => (dialog = UnityEngine.Object.FindObjectOfType<T>()) != null);
			string message = dialog.GetComponentFromChildren<TextMesh>(messageChild).text;
			Touch(button);
			FramesUntil(() => dialog == null);
			return message;
		}

		protected string Ok()
		{
			return Answer<MesWin05Component>("MesWin05Message", "MesWin05OKButton");
		}

		protected string Yes()
		{
			return Answer<MesWin05Component>("MesWin05Message", "MesWin05YesButton");
		}

		/// <summary>
		/// The backup button with its three confirmations; gives the message of the dialog that
		/// offers to mail the id and password, after closing it.
		/// </summary>
		protected string BackUp()
		{
			Press("SonotaTsuushinSaveUserData");
			Assert.Equal(Msg("gamen09_003"), Ok());
			Assert.Equal(Msg("gamen09_007"), Yes());
			Assert.Equal(Msg("gamen09_302"), Yes());
			return Answer<MesWin09Component>("MesWin09Message", "MesWin09TojiruButton");
		}

		/// <summary>
		/// The restore button: the data check, the confirmation, the id and password typed into
		/// the dialog; gives the message of the dialog that follows, after closing it.
		/// </summary>
		protected string Restore(string userId, string password)
		{
			Press("SonotaTsuushinLoadUserData");
			Assert.Equal(Msg("gamen09_018"), Yes());

			TanmatuIkouWindowComponent window = null;
			FramesUntil(() => (window = UnityEngine.Object.FindObjectOfType<TanmatuIkouWindowComponent>()) != null);
			Touch("TanmatuIkouIdField");
			Run("type " + userId);
			Touch("TanmatuIkouPassField");
			Run("type " + password);
			Touch("TanmatuIkouYesButton");
			FramesUntil(() => window == null);
			return Ok();
		}
		#endregion

		#region data
		/// <summary>
		/// The communication screen's update button, until the tables are loaded again.
		/// </summary>
		protected void PressUpdate()
		{
			Press("SonotaTsuushinKoushin");
			FramesUntil(() => Loader.IsLoaded || Loader.IsError);
			FramesUntil(() => Sys.gameDataLoader.IsLoaded());
			Frames(2);
		}

		/// <summary>
		/// Puts a data file on the server with the given time as its version.
		/// </summary>
		protected void PutServerFile(string path, string content, DateTime version)
		{
			string file = Path.Combine(ServerDir, path);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, content);
			File.SetLastWriteTimeUtc(file, version);
		}

		protected static string HeldFile(string path)
		{
			return Path.Combine(ExternalDataLoader.GetExtDataRootPath(), path);
		}
		#endregion
	}
}
