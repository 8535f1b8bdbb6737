using System;
using System.IO;
using LocalExt;
using UnityEngine;
using Xunit;

namespace Server
{
	/// <summary>
	/// The game against the stand-in server (GameTest runs it on a free loopback port with an empty
	/// data folder). The settings screens are opened by taps from the raising screen's menu bar
	/// and their buttons are tapped, as the player does.
	/// </summary>
	public abstract class ServerTest : GameTest
	{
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

		/// <summary>
		/// What the title shows as the data version.
		/// </summary>
		protected string TitleVersionLabel
		{
			get { return GameObject.Find("ExtDataVersion").GetComponent<TextMesh>().text; }
		}

		#region settings screens
		/// <summary>
		/// From the raising screen: the menu bar's settings button, then the menu's button of the
		/// screen ("Tsuushin" or "Sound", if given), which slides in. (The raising screen may take a
		/// few frames more to take input.)
		/// </summary>
		protected void OpenSettings(string screen = null)
		{
			FramesUntil(() => Run("tap Asobikata") == "" && UnityEngine.Object.FindObjectOfType<SonotaMenuRootComponent>() != null);
			if (screen == null) {
				return;
			}
			Touch("SonotaMenu" + screen);
			FramesUntil(() => {
				GameObject root = GameObject.Find("Sonota" + screen + "Root(Clone)");
				return root != null && root.transform.localPosition.x <= 0;
			});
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
			Touch("SonotaTsuushinSaveUserData");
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
			Touch("SonotaTsuushinLoadUserData");
			Assert.Equal(Msg("gamen09_018"), Yes());
			Touch("TanmatuIkouIdField");
			Run("type " + userId);
			Touch("TanmatuIkouPassField");
			Run("type " + password);
			Touch("TanmatuIkouYesButton");
			FramesUntil(() => UnityEngine.Object.FindObjectOfType<TanmatuIkouWindowComponent>() == null);
			return Ok();
		}
		#endregion

		#region data
		/// <summary>
		/// The communication screen's update button, until the tables are loaded again.
		/// </summary>
		protected void UpdateData()
		{
			Touch("SonotaTsuushinKoushin");
			TablesReloaded();
		}

		protected void TablesReloaded()
		{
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
