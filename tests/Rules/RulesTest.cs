using System.IO;
using UnityEngine;

namespace Rules
{
	/// <summary>
	/// The game booted as the start program boots it, with the master tables loaded as the title
	/// loads them.
	/// </summary>
	public abstract class RulesTest : GameTest
	{
		protected SystemScene Sys;

		protected void StartWithTables()
		{
			Sys = StartGame();
			LoadTables(Sys);
		}

		/// <summary>
		/// Ends the run and starts the game again on the same save folder.
		/// </summary>
		protected void Restart()
		{
			Setup();
			StartWithTables();
		}

		protected Mogu Current
		{
			get { return Data.GetCurrentMogu(); }
		}

		protected ItemDataList Items
		{
			get { return Sys.ItemDataListProp; }
		}

		protected int Held(string itemId)
		{
			return Data.GetItemNum(itemId, Items);
		}

		protected void Save()
		{
			GameDataInstance.TryLoad().SaveInstanceData();
		}

		protected string SaveFile(string name)
		{
			return Path.Combine(SaveDir, name);
		}
	}
}
