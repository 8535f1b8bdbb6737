using System.IO;
using UnityEngine;

namespace Rules
{
	/// <summary>
	/// The game booted as the start program boots it, at the title, which has loaded the master
	/// tables.
	/// </summary>
	public abstract class RulesTest : GameTest
	{
		protected void StartWithTables()
		{
			StartGame();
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
