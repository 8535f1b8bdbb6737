using System;
using UnityEngine;

namespace Screens
{
	/// <summary>
	/// The shop (OmiseScene) and the screens it opens, reached as the player reaches them: a new game,
	/// then the raising screen's menu bar. What a longer play would have brought is put in the save.
	/// </summary>
	public abstract class ShopTest : GameTest
	{
		/// <summary>
		/// A new game; then, if given, the state a longer play would have left, saved by a typed quit
		/// and loaded again; then the shop, from the menu bar.
		/// </summary>
		protected void EnterShop(Action played = null)
		{
			NewGame();
			if (played != null) {
				played();
				Run("quit");
				Restart();
				Touch("TouchToStart");
			}
			FramesUntil(() => Run("tap Omise") == "" && Shop != null);
		}

		protected OmiseScene Shop
		{
			get { return UnityEngine.Object.FindObjectOfType<OmiseScene>(); }
		}

		/// <summary>
		/// Frames until the shop takes input, with none of its screens over it.
		/// </summary>
		protected void WaitForShop()
		{
			FramesUntil(() => Shop.StateProp == OmiseScene.State.Update && UnityEngine.Object.FindObjectOfType<UrumonoList>() == null
				&& UnityEngine.Object.FindObjectOfType<RecipeList>() == null && UnityEngine.Object.FindObjectOfType<Tounyuu>() == null);
		}

		/// <summary>
		/// Frames until a screen of type T is shown and takes input.
		/// </summary>
		protected T WaitFor<T>(Func<T, bool> takesInput) where T : Component
		{
			T screen = null;
			FramesUntil(() => (screen = UnityEngine.Object.FindObjectOfType<T>()) != null && takesInput(screen));
			return screen;
		}

		protected UrumonoList WaitForSellList()
		{
			return WaitFor<UrumonoList>(l => l.StateProp == UrumonoList.State.Update);
		}

		protected void WaitForQuantity()
		{
			WaitFor<Suuryou>(q => q.StateProp == Suuryou.State.Update);
		}

		protected void Have(string itemId, int n)
		{
			Data.AddItem(itemId, n, Sys.ItemDataListProp);
		}

		protected int Held(string itemId)
		{
			return Data.GetItemNum(itemId, Sys.ItemDataListProp);
		}

		protected string Name(string itemId)
		{
			return Sys.ItemDataListProp.getData(itemId).ItemNameJa;
		}
	}
}
