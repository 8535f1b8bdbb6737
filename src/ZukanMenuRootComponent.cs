/*
 * Controls the top menu screen of a zukan. It publishes itself and its sub-screen roots through
 * static fields and slides in from x = 320 once its language-specific base material has loaded. A
 * state value gates onUpdate: Loaded leads to SlidingIn over five frames, then Playing, which
 * handles mouse and escape input. SlidingOut moves back to 320 and calls OnExit. Three buttons
 * load sub-screen prefabs, and each parks the state at None until that sub-screen's OnExit
 * restores the previous state. The back button resets the saved scroll positions and starts the
 * slide out.
 */
using UnityEngine;
using System;
using LocalExt;

public class ZukanMenuRootComponent : LocalMono
{
	private enum GameState
	{
		None = 0,
		Loaded,  /*データ読み込み済み*/
		SlidingIn,
		Playing,
		SlidingOut,
		Done
	}
	/// <summary>
	/// Each mark's visibility follows a user data flag and is set by the matching Check method.
	/// </summary>
	private SimplePolygon3 koushinMark;
	private SimplePolygon3 ryouriKoushinMark;
	private SimplePolygon3 omoideKoushinMark;
	
	/*	図鑑の最上位  */
	public static GameObject ZukanMenuRoot;
	/*	図鑑ルートのコンポーネント	*/
	public static ZukanMenuRootComponent ZukanMenuRootComp;
	
	/*	もぐもん一覧の画面	*/
	public static GameObject MogumonListRoot;
	/*	もぐもん詳細の画面	*/
	public static GameObject MogumonDetailRoot;
	
	/*	もぐもんぐらふ	*/
	public static GameObject MogumonGraphRoot;

	/// <summary>
	/// Only Playing takes input. None and Done have no case in onUpdate, so the menu stays idle in
	/// those states.
	/// </summary>
	private GameState state;

	/// <summary>
	/// Gives 320 / 5 = 64 units per frame, so a slide takes five frames.
	/// </summary>
	private const float fadeInFrames = 5;

	private ZukanSwitchButtonComponent modoruButton;

	public Action OnExit = () =>
	{
		/*	図鑑メニューの終了	*/
	};

	/// <summary>
	/// Destroys any sub-screen roots, clears their references and jumps straight to Playing without
	/// a slide.
	/// </summary>
	public void ResetMenuState()
	{
		destroySafety (MogumonListRoot);
		destroySafety (MogumonDetailRoot);
		destroySafety (MogumonGraphRoot);

		MogumonListRoot = null;
		MogumonDetailRoot = null;
		MogumonGraphRoot = null;
		
		state = GameState.Playing;
	}
	
	protected override void onAwake()
	{
		base.onAwake();

		ZukanMogumonDetailRootComponent.IsZukanGamen = true;
		
		ZukanMenuRoot = gameObject;
		ZukanMenuRootComp = this;

		MogumonListRoot = null;
		MogumonDetailRoot = null;
		MogumonGraphRoot = null;
		
		

		
		state = GameState.None;

		// Starts off to the right at the same x where SlidingOut ends.
		Vector3 pos = transform.localPosition;
		pos.x = 320f;
		transform.localPosition = pos;

		koushinMark = this.GetComponentFromChildren<SimplePolygon3>("ZukanKoushinMark");
		
		this.CheckKoushinMark();

		ryouriKoushinMark = this.GetComponentFromChildren<SimplePolygon3>("ZukanRyouriKoushinMark");
		this.CheckRyouriKoushinMark();

		
		omoideKoushinMark = this.GetComponentFromChildren<SimplePolygon3>("ZukanOmoideKoushinMark");
		this.CheckOmoideKoushinMark();

		modoruButton = this.GetComponentFromChildren<ZukanSwitchButtonComponent>("ZukanModoruButton");
		modoruButton.ButtonSubmitCallback = () =>
		{
			AppHelper.GetUserData().ScrollParam.ResetMoguZukan();
			AppHelper.GetUserData().ScrollParam.ResetRyouriZukan();
			state = GameState.SlidingOut;
			/*	SlideOut開始	*/
		};

		/*	ここから料理ボタン	*/
		this.GetComponentFromChildren<ZukanSwitchButtonComponent>("ZukanTabemonoButton").ButtonSubmitCallback = () =>
		{
			// Setting the state to None blocks input and sliding while the prefab loads and while
			// the sub-screen is open. The saved state is restored on exit.
			var backupState = state;
			
			state = GameState.None;	

			/*	ここでお料理画面へ移行	*/
			ResourceLoader<UnityEngine.Object> list = new ResourceLoader<UnityEngine.Object>();
			list.StartLoading(this, "common/Prefabs/Zukan/ZukanRyouriListRoot", (arg) =>
			                  {
				GameObject cog = Instantiate(list.Resource) as GameObject;
				cog.transform.parent = SystemScene.InstantiateObjects.transform;
				ZukanRyouriListRootComponent root = cog.GetComponent<ZukanRyouriListRootComponent>();
				root.SetSyncObject(gameObject);
				root.OnExit = () =>
				{
					root.DestroyThisOnLastUpdate();
					state = backupState;
				};				
			});
		};
		
		/*	ここからもぐもんボタン	*/
		this.GetComponentFromChildren<ZukanSwitchButtonComponent>("ZukanMogumonButton").ButtonSubmitCallback = () =>
		{
			// Only this screen's root is kept statically, and any earlier instance is destroyed
			// before a new one loads.
			if (MogumonListRoot != null)
			{
				destroySafety(MogumonListRoot);
				MogumonListRoot = null;
			}
			var backupState = state;
			/*	背景をフェードアウトしてスライドアウトする動作中に部分的に動きたくないのでここでとめる	*/
			state = GameState.None;	
			
			
			/*	ここでもぐもん画面へ移行	*/
			ResourceLoader<UnityEngine.Object> list = new ResourceLoader<UnityEngine.Object>();
			list.StartLoading(this, "common/Prefabs/Zukan/ZukanMogumonRoot", (arg) =>
			                  {
				MogumonListRoot = Instantiate(list.Resource) as GameObject;
				MogumonListRoot.transform.parent = SystemScene.InstantiateObjects.transform;
				ZukanMogumonRootComponent root = MogumonListRoot.GetComponent<ZukanMogumonRootComponent>();
				
				root.SetSyncObject(gameObject);
				ZukanMogumonRootComponent.IsSlideFromRight = true;
				
				root.OnExit = () =>
				{
					// The static reference is cleared before the root is destroyed.
					MogumonListRoot = null;
					root.DestroyThisOnLastUpdate();
					/*	元に戻す	*/
					state = backupState;
				};				
			});
		};
		
		/*	ここからおもいでボタン	*/
		this.GetComponentFromChildren<ZukanSwitchButtonComponent>("ZukanOmoideButton").ButtonSubmitCallback = () =>
		{
			
			var backupState = state;
			state = GameState.None;	
			/*	ここでおもいで画面へ移行	*/
			ResourceLoader<UnityEngine.Object> list = new ResourceLoader<UnityEngine.Object>();
			list.StartLoading(this, "common/Prefabs/Zukan/ZukanOmoideRoot", (arg) =>
			                  {
				GameObject cog = Instantiate(list.Resource) as GameObject;
				cog.transform.parent = SystemScene.InstantiateObjects.transform;
				ZukanOmoideRootComponent root = cog.GetComponent<ZukanOmoideRootComponent>();
				root.SetSyncObject(gameObject);
				root.OnExit = () =>
				{
					root.DestroyThisOnLastUpdate();
					/*	元に戻す	*/
					state = backupState;
				};				
			});
		};
		/*	最初の超非同期的読み込みのところ	*/
		UnityObjectStore objects = new UnityObjectStore();
		// These objects stay inactive until the language material is applied to all of them.
		objects.GatherGameObjects(this, 
		                          "ZukanBase",
		                          "ZukanModoruButton",
		                          "ZukanMogumonButton",
		                          "ZukanOmoideButton",
		                          "ZukanTabemonoButton");
		
		objects.SetActive(false);
		/*	ここからロードスタートさせる	*/
		ResourceLoaders loaders = new ResourceLoaders();
		string mat;
		// Chooses the material by LanguageChecker.IsJapanese.
		if (LanguageChecker.IsJapanese)
		{
			mat = "ja/Images/zukan/Materials/ZukanBase";
		}
		else
		{
			mat = "en/Images/zukan/Materials/ZukanBase";
		}
		// This callback is the only place that sets Loaded, so the slide in waits on this load.
		loaders.AddLoader<Material>(this, mat, true, (mat_) =>
		                            {
			objects.Apply((go) => 
			              {
				go.ChangeAllMaterials(mat_);
			});
			objects.SetActive(true);
			state = GameState.Loaded;
		});
	}

	protected override void onUpdate()
	{
		base.onUpdate();

		switch(state)
		{
			// Loaded moves to SlidingIn on the next frame.
			case GameState.Loaded:
				state = GameState.SlidingIn;
				break;
			case GameState.SlidingIn:
				/*	fadeInFramesフレームかけてスライドする	*/
				transform.Translate(-320 / fadeInFrames, 0, 0);
				// 320 goes to 256, then 192, and reaches 0 on the fifth frame. The x is then
				// forced to exactly 0.
				if (transform.localPosition.x <= 0)
				{
					Vector3 pos = transform.localPosition;
					pos.x = 0;
					transform.localPosition = pos;
					state = GameState.Playing;
				}
				break;
			case GameState.Playing:
				this.MouseProcess("ZukanMenuRootMouse");
				modoruButton.OnEscapeKeyProc();
				break;
			case GameState.SlidingOut:
				transform.Translate(320 / fadeInFrames, 0, 0);
				// Once x reaches 320, OnExit runs a single time before the state becomes Done.
				if (transform.localPosition.x >= 320)
				{
					Vector3 pos = transform.localPosition;
					pos.x = 320;
					transform.localPosition = pos;
					OnExit();
					state = GameState.Done;
				}
				break;
		}
	}

	/// <summary>
	/// Public so it can be called again after the flag changes. DirtyFlag makes the new visibility
	/// take effect.
	/// </summary>
	public void CheckKoushinMark()
	{
		if(AppHelper.GetUserData().GetIsZukanKoushin() == true)
		{
			koushinMark.Visible = true;
		}
		else
		{
			koushinMark.Visible = false;
		}
		
		koushinMark.DirtyFlag = true;
	}

	public void CheckRyouriKoushinMark()
	{
		if(AppHelper.GetUserData().GetIsZukanRyouriKoushin() == true)
		{
			ryouriKoushinMark.Visible = true;
		}
		else
		{
			ryouriKoushinMark.Visible = false;
		}
		
		ryouriKoushinMark.DirtyFlag = true;
	}
	
	public void CheckOmoideKoushinMark()
	{
		if(AppHelper.GetUserData().GetIsZukanOmoideKoushin() == true)
		{
			omoideKoushinMark.Visible = true;
		}
		else
		{
			omoideKoushinMark.Visible = false;
		}
		
		omoideKoushinMark.DirtyFlag = true;
	}

}
