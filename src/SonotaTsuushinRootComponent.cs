/*
 * Runs a panel that slides in over a menu panel and offers four buttons: back, refresh external
 * data, restore user data from a server backup, and back up user data to the server. Button and
 * dialog callbacks only set `state`. `onUpdatePlaying` then acts on it each frame, polling the
 * external data loader, the current `DataStorageService` and the game data loader. `SetSyncObject`
 * must be called before the slide-in runs, because sliding moves `syncRoot` together with this
 * panel. A successful restore ends in `PrepareToRestart`, which fades out, destroys both panels
 * and changes to the title scene.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using LocalExt;

public class SonotaTsuushinRootComponent : LocalMono2
{
	
	/// <summary>
	/// Defaults to an empty lambda so the slide-out can invoke it without a null check. It is
	/// called once, when the slide-out reaches x 320.
	/// </summary>
	public Action OnExit = () => { };
	
	
	// 初期化
	//----------------------------------------------------------------
	private TanmatuIkouWindowComponent textFieldComponent;
	private NativeMessageReceiver nativeMsgReceiver;
	private SimplePolygon3 koushinMark;

	/// <summary>
	/// `None` and `Done` have no case in `onUpdatePlaying`, so nothing reacts while they are set.
	/// `None` is used while a message dialog is open, and each dialog's OK callback puts the state
	/// back to `Playing`.
	/// </summary>
	private enum LocalState
	{
		None,
		SlidingIn,
		Playing,
		SlidingOut,
		Done,
		PrepareToRestart,
		StoringProcess,
		DownloadingExtData,
		ReloadingGameData,
		CheckKoushin,
	}
	private LocalState state = LocalState.None;
	
	/// <summary>
	/// Stays null until the first save or restore. Each save or restore replaces it with a new
	/// instance, and the `StoringProcess` case does nothing while it is null.
	/// </summary>
	private DataStorageService dss = null;
	private GameObject syncRoot;
	private SonotaMenuRootComponent syncRootComp;
	
	private SystemScene systemScene;
	
	/// <summary>
	/// `syncRoot` is translated and deactivated in `SlidingIn`, so it must be set before the
	/// materials finish loading.
	/// </summary>
	public void SetSyncObject(SonotaMenuRootComponent go)
	{
		syncRoot = go.gameObject;
		syncRootComp = go;
	}
	
	private static Action rm = null;
	
	private ZukanMogumonSwitchButtonComponent modoruButton = null;
	private ZukanMogumonSwitchButtonComponent koushinButton = null;
	
	private bool isMaterialLoaded = false;
	
	/// <summary>
	/// Slide steps are 320 / 5 = 64 units per frame, so moving from x 320 to 0 takes five updates.
	/// </summary>
	private float animeFrames = 5f;

	protected override void onInit()
	{
		base.onInit();
		
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		nativeMsgReceiver = GameObject.Find("NativeMsgReceiver").GetComponent<NativeMessageReceiver>();
		nativeMsgReceiver.InitForSonotaTsuushinRoot();
		
		// Starts off-screen to the right, so the `SlidingIn` case can move it left to 0.
		transform.SetLocalPosX(320f);
		
		// Captured by the button callbacks below for their dialog texts.
		DialogMsgDataList dmdl = SystemScene.sys.DialogMsgDataListProp;
		
		
		koushinMark = this.GetComponentFromChildren<SimplePolygon3>("SonotaTsuushinKoushinMark");
		this.checkKoushinMark();
		
		modoruButton = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaTsuushinModoru");
		// Only starts the slide-out; the `SlidingOut` case reactivates the menu and calls
		// `OnExit`.
		modoruButton.ButtonSubmitCallback = () =>
		{
			state = LocalState.SlidingOut;
		};
		
		koushinButton = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaTsuushinKoushin");
		koushinButton.ButtonSubmitCallback = () =>
		{
			// The `DownloadingExtData` case polls this load and reloads game data when it
			// finishes.
			SystemScene.ExtDataLoader.LoadExternaiData(this,true);
			state = LocalState.DownloadingExtData;
		};
		
		var l_button = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaTsuushinLoadUserData");
		// Outside debug mode, data already restored is refused with a message, and
		// `StoringProcess` keeps mouse input off until OK. Otherwise the external data is loaded
		// first, and `CheckKoushin` decides whether restoring may proceed.
		l_button.ButtonSubmitCallback = () =>
		{
			var ud = AppHelper.GetUserData();
			
			// debug
			if(DebugFlgChecker.IsDebugMode)
			{
			}
			else if ( ud.IsRestored == true )
			{
				// enshu.xsにより復元済み
				state = LocalState.StoringProcess;
				
				MesWin05Component.OpenOKDialog(this, 
				() => {
					state = LocalState.Playing;
				}, dmdl.getData("gamen09_009").Msg);	// 「復元済みのデータです。\n一度、再起動してください」
				
				return;
			}
			
			state = LocalState.CheckKoushin;
			SystemScene.ExtDataLoader.LoadExternaiData(this,false);
		};
		
		var s_button = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("SonotaTsuushinSaveUserData");
		// A backup is refused within one hour of `LastServerBackUp` (UTC). For example, with a
		// backup at 10:00, a press at 10:59 gives 0.98 h and is refused, while a press at 11:00 is
		// accepted. An accepted press passes through a notice and two yes/no confirmations before
		// `saveToTelvotro`, and any No returns to `Playing`.
		s_button.ButtonSubmitCallback = () =>
		{
			state = LocalState.StoringProcess;
			
			var ud = AppHelper.GetUserData();
			
			if(DebugFlgChecker.IsDebugMode)
			{
			}
			else if ( (DateTime.UtcNow - ud.LastServerBackUp).TotalHours < 1)
			{
				
				MesWin05Component.OpenOKDialog(this, 
					() => { 
					state = LocalState.Playing; 
				}, dmdl.getData("gamen09_015").Msg);	// 前回のバックアップと１時間以内　バックアップしない。
				
				return;
			}
			
			MesWin05Component.OpenOKDialog (this, 
				() => {
				
				MesWin05Component.OpenYesNoDialog (this, 
					(MesWin05Component.MesWin05Result obj) => {
					
					if (obj == MesWin05Component.MesWin05Result.No) {
						
						state = LocalState.Playing;
						
					} else {
						
						MesWin05Component.OpenYesNoDialog(this, 
						                                  (MesWin05Component.MesWin05Result obj3) => {
							
							if (obj3 == MesWin05Component.MesWin05Result.No) {

								state = LocalState.Playing;

							} else {

								saveToTelvotro ();

							}

						}, dmdl.getData("gamen09_302").Msg);	// bgsのサーバーにバックアップしてOKですか？
						
					}
					
				}, dmdl.getData("gamen09_007").Msg);	// ここまでにセーブが必要です。
				
			}, new string[]{ dmdl.getData("gamen09_003").Msg, 			// 「セーブデータをbgsのサーバーに保存します。"
											   
											   }	// ※毎回通信料が発生します
			);

		};
		
		// The slide does not move until `isMaterialLoaded` is set by the loader callback below.
		state = LocalState.SlidingIn;	// アニメーション開始
		
		var objects = new UnityObjectStore();
		
		objects.GatherGameObjects(this,
			"SonotaTsuushinBG",
			"SonotaTsuushinLoadUserData",
			"SonotaTsuushinModoru",
			"SonotaTsuushinSaveUserData",
			"SonotaTsuushinKoushin");
		
		
		
		// The five objects stay hidden until the loaded material has been applied to them.
		objects.SetActive(false);
		
		
		
		// テクスチャ読み込み、読み込みが終わったらマウス操作を受け付ける
		isMaterialLoaded = false;
		var loader = new ZukanLanguageResourceLoader(this, 
			"ja/Images/sonota/Materials/SonotaTsuushinRoot",
			"en/Images/sonota/Materials/SonotaTsuushinRoot");
		
		// Applies the material to every gathered object, shows them, and then unblocks the
		// `SlidingIn` case.
		loader.StartLoading((mat)=>{
			
			objects.Apply(go => { go.ChangeAllMaterials(mat); });
			
			objects.SetActive(true);
			
			isMaterialLoaded = true;
		});
		
	}

	protected override void onUpdatePlaying()
	{
		base.onUpdatePlaying();
		
		// The external data loader is advanced here every frame in every state, so loads started
		// by the buttons make progress. The `CheckKoushin` and `DownloadingExtData` cases only
		// read its flags.
		if(!SystemScene.ExtDataLoader.IsLoaded)
			SystemScene.ExtDataLoader.UpdateLoading(this);
		
		switch(state)
		{
		// Both panels move left together; `syncRoot` is deactivated once this panel reaches 0.
		case LocalState.SlidingIn:
			// テクスチャが読み込み終わるまでスライドしない
			if(isMaterialLoaded == false)
				{ return; }
			
			
			// スライドイン
			transform.Translate(-(320f / animeFrames), 0f, 0f);
			syncRoot.transform.Translate(-(320f / animeFrames), 0f, 0f);
			
			
			if(transform.localPosition.x <= 0f)
			{
				syncRoot.SetActiveRecursively(false);
				// Snaps to exactly 0 in case the last step overshot.
				transform.SetLocalPosX(0f);
				
				state = LocalState.Playing;
			}
			
			break;
			
		case LocalState.SlidingOut:
			
			// These run on every frame of the slide-out, not only once.
			syncRootComp.SMR_SetActiveRecursively(true);
			syncRootComp.CheckKoushinMark();
			
			// スライドアウト
			transform.Translate(320f / animeFrames, 0f, 0f);
			syncRoot.transform.Translate(320f / animeFrames, 0f, 0f);
			
			// Snaps to 320, calls `OnExit` once, and switches to `Done`, which has no case, so the
			// slide stops.
			if(transform.localPosition.x >= 320f)
			{
				transform.SetLocalPosX(320f);
				
				this.OnExit();
				state = LocalState.Done;
			}
			
			break;
		
		// The only state that takes mouse input, and the only one where `modoruButton`'s
		// escape-key handling runs.
		case LocalState.Playing:
			MouseProcess("SonotaTsuushinRootComponentProc");
			modoruButton.OnEscapeKeyProc();
			break;
			
		// An error is checked before `IsLoaded`. The error message appends the loader's error code
		// in parentheses after text `gamen09_000`, and `state` is `None` while that dialog is
		// open. Once the data has loaded, a set `IsKoushin` blocks the restore with a message;
		// otherwise `loadFromTelvotro` asks for confirmation.
		case LocalState.CheckKoushin:
			// こーしんチェック
			if(SystemScene.ExtDataLoader.IsError)
			{
				
				var dmdl = systemScene.DialogMsgDataListProp;
				
				state = LocalState.None;
				var mes = dmdl.getData("gamen09_000").Msg + "(" + SystemScene.ExtDataLoader.ErrorCode + ")";
				
				MesWin05Component.OpenOKDialog(this, 
					() => { 
					state = LocalState.Playing; 
				}, new string[]{ mes } );
				
				
			}
			else if(SystemScene.ExtDataLoader.IsLoaded)
			{
				var dmdl = systemScene.DialogMsgDataListProp;
				if(AppHelper.GetUserData().IsKoushin)
				{
					MesWin05Component.OpenOKDialog(this, 
					() => { 
						state = LocalState.Playing; 
					}, dmdl.getData("gamen09_209").Msg);	// こうしんが必要です
				}
				else
				{
					loadFromTelvotro();
				}
			}
			
			break;
			
		// Does nothing until a save or restore has created `dss`. On an upload error it closes the
		// progress window and shows a message; otherwise it feeds the progress ratio to the
		// progress window every frame.
		case LocalState.StoringProcess:
			
			if(dss == null)
				return;
			
			// エラーがあったら終了
			if(dss.CheckUploadResultError == true)
			{
				var dmdl = systemScene.DialogMsgDataListProp;
				state = LocalState.None;
				var mes = dmdl.getData("gamen09_000").Msg + "(" + SystemScene.ExtDataLoader.ErrorCode + ")";
				
				MesWin05Component.OpenOKDialog(this, 
					() => { 
						state = LocalState.Playing; 
						Debug.Log("error check!!!");
					}, new string[]{ mes } );
				
				// 進捗ウインドウを閉じる
				MesWin06Component.CloseProgressWindow();
			}
			else
			{
				MesWin06Component.SetRatio(dss.ProcessingProgress);
				break;	// NOTE: 1が返ってくるまでループ
			}
			
			break;
		
		case LocalState.PrepareToRestart:
			// Set to `Done` before the fade is prepared, so `PrepareFadeOutState` is called only
			// once.
			state = LocalState.Done;
			SystemScene.fpp.PrepareFadeOutState(() => {
				
				// After the fade, both panels are destroyed, the title scene is loaded and all BGM
				// and ambient sound is stopped.
				LocalMono.destroySafety(syncRoot);
				DestroyThisOnLastUpdate();
				
				// 別のシーンへ移動
				SystemScene.sys.changeScene("common/Prefabs/Scenes/TitleSceneRoot");
				
				// サウンド停止				                            
				SystemScene.aamc.StopBgmAll();
				SystemScene.aamc.StopAmbAll();
			});

			break;
			
		// Checks lost data first, which forces the title scene; then an error, which shows a
		// message; then `IsLoaded`. When the data has loaded, a `NoUpdate` result shows text
		// `gamen09_207` with `ExtDataVersion` before reloading, and any other result reloads at
		// once.
		case LocalState.DownloadingExtData:
		{
			var dmdl =  SystemScene.sys.DialogMsgDataListProp;
			
			if(SystemScene.ExtDataLoader.IsLostDataExist == true)
			{
				systemScene.ForceChangeSceneToTitle();
			}
			else if(SystemScene.ExtDataLoader.IsError)
			{
				MesWin06Component.CloseProgressWindow();
				var mes = dmdl.getData("gamen09_000").Msg + "(" + SystemScene.ExtDataLoader.ErrorCode + ")";
				MesWin05Component.OpenOKDialog(this, 
					() => { 
					state = LocalState.Playing; 
				}, new string[]{ mes } );
			}
			else if(SystemScene.ExtDataLoader.IsLoaded)
			{
				MesWin06Component.CloseProgressWindow();
				
				string mes = string.Empty;
				
				if(SystemScene.ExtDataLoader.NoUpdate)
				{
					mes = dmdl.getData("gamen09_207").Msg;
					mes += Environment.NewLine + "(" + AppHelper.GetUserData().ExtDataVersion + ")";
					MesWin05Component.OpenOKDialog(this, () => {
						state = LocalState.ReloadingGameData;
						// The game data is unloaded before loading restarts, and the
						// `ReloadingGameData` case waits for it.
						systemScene.gameDataLoader.Unload();
						systemScene.gameDataLoader.StartLoading(this);
					}, new string[]{ mes } );
				}
				else
				{
					state = LocalState.ReloadingGameData;
					systemScene.gameDataLoader.Unload();
					systemScene.gameDataLoader.StartLoading(this);
				}
				
				// Refreshes the mark here because loading the external data can change
				// `IsKoushin`.
				checkKoushinMark();	// こーしんマークを更新
				
			}
			
			break;
		}
		
		// Waits for the game data loader, releases the external asset bundle cache, sets up the
		// new data and then returns to `Playing`. Finally it runs `MoguUpdateCheck` with the
		// reloaded update list.
		case LocalState.ReloadingGameData:
			if(!systemScene.gameDataLoader.IsLoaded())
				break;
			
			// キャッシュクリア
			SystemScene.ExtAssetBundleMaster.ReleaseAll();
			
			systemScene.gameDataLoader.SetupData();
			state = LocalState.Playing;
			
			AppHelper.GetUserData().MoguUpdateCheck(systemScene.MoguUpdateDataListProp);
			
			break;
			
			
		}
		
	}
	
	/// <summary>
	/// Shows the mark exactly when the user data's `IsKoushin` is set. `DirtyFlag` makes the
	/// polygon apply the change.
	/// </summary>
	private void checkKoushinMark()
	{
		if(AppHelper.GetUserData().IsKoushin)
			koushinMark.Visible = true;
		else
			koushinMark.Visible = false;
		
		koushinMark.DirtyFlag = true;
	}
	
	/// <summary>
	/// Keeps `StoringProcess` while the question is open, so no mouse input is taken. On Yes the
	/// current state is saved and `state` becomes `None` while the password window is open.
	/// `openTanmatuIkouDialog` restores the saved state only if that window is confirmed.
	/// </summary>
	private void loadFromTelvotro()
	{
		DialogMsgDataList dmdl = systemScene.DialogMsgDataListProp;
		
		state = LocalState.StoringProcess;

		MesWin05Component.OpenYesNoDialog(this, (MesWin05Component.MesWin05Result obj) => {

			if(obj == MesWin05Component.MesWin05Result.No)
			{
				state = LocalState.Playing;
				return;
			}
			
			LocalState backupState = state;	// 後で状態を戻す
			state = LocalState.None;
			
			
			Debug.Log("140225_backupState = " + backupState);
			
			this.openTanmatuIkouDialog(backupState);

		}, dmdl.getData("gamen09_018").Msg );	// 引継ぎ端末で引き継いだバックアップを復元しますか？
	
	}
	
	/// <summary>
	/// Opens a progress window and a fresh `dss`, then uploads the raw save data with the stored
	/// token. A successful upload is followed by a completion call, whose result holds the password
	/// that is written to storage. Each failure closes the chain with an OK dialog that returns to
	/// `Playing`. Error texts append `ErrorCode` and `ServerErrorCode` joined by an underscore; for
	/// example, codes 2 and 404 give "(2_404)".
	/// </summary>
	private void saveToTelvotro()
	{
		DialogMsgDataList dmdl = systemScene.DialogMsgDataListProp;
		UserData ud = AppHelper.GetUserData();
		
		MesWin06Component.OpenProgressWindow(this, dmdl.getData("gamen09_101").Msg);	// "セーブ処理中　少々お待ち下さい_101"
		
		dss = new DataStorageService();

		var createUserService = new CreateUserService();
		// An empty stored user id means no account yet, so one is created first. The upload below
		// starts at once but, having no token yet, waits (up to 30 s) for that creation to end.
		if(	CreateUserService.ReadUserId().CompareTo(string.Empty) == 0)	// 登録済みかどうか
		{
			
			// The first callback shows progress text looked up by key. The second shows an error
			// dialog with `ErrorCode` only when user creation failed.
			createUserService.StartCreateUserTelvotro(this, (string prgMes) => {
			
				MesWin06Component.SetMessage(dmdl.getData(prgMes).Msg);
				
			}, (string resMes) => {
				
				if(createUserService.CheckCreateResultError)
				{
					MesWin05Component.OpenOKDialog(this, () => {
						state = LocalState.Playing;
					}, new string[]{   dmdl.getData(resMes).Msg + "\n(" +  createUserService.ErrorCode + ")"} );
				}

			});
		}



		StartCoroutine( dss.UploadDataTelvotro(CreateUserService.ReadTelvotroToken(), GameDataInstance.TryLoad().GetRawUserData(),	(prgMes) => {
			MesWin06Component.SetMessage(dmdl.getData(prgMes).Msg);
		}, (resMes) => {
			// The progress window is closed before the upload result is checked, so the completion
			// step runs without it.
			MesWin06Component.CloseProgressWindow();
			
			if(!dss.CheckUploadResultErrorTelvotro)
			{
				StartCoroutine( dss.UploadComleteTelvotro(dmdl, CreateUserService.ReadTelvotroToken(), (prgMes) => {
					
				}, (resMesCmp) => {
					
					
					// On a completion error, the error codes are appended to the server's text; on
					// success, that text is shown unchanged in the following dialog.
					var mes = dss.CheckUploadCompleteResultErrorTelvotro == true ? string.Format("{0}\n({1})", resMesCmp, dss.ErrorCode + "_" + dss.ServerErrorCode ) : resMesCmp;		// "コンプリートを通知"
					
					if(!dss.CheckUploadCompleteResultErrorTelvotro)
					{
						// パスワード書き込み
						var pass = dss.CheckUploadCompleteResultTelvotro.entities.password;
						// The password from the completion result is stored, so that a later
						// restore can prefill it.
						CreateUserService.WritePassword(pass);
						
						// ==========
						bool isCL = AppHelper.IsUseBC();
						// The key is set to 1 and written out immediately with `PlayerPrefs.Save`.
						PlayerPrefs.SetInt("DisablePankia", 1);
						PlayerPrefs.Save();
						// ==========
						
						MesWin09Component.OpenYesNoDialog(this, (obj) => {
							if(obj == MesWin09Component.MesWin09Result.Mail)
							{
								// メール送信
								var userId = CreateUserService.ReadUserId();
								// IDを書き込み
								var pack0 = dmdl.getData("gamen09_308").Msg;
								// The mail body is built from template `gamen09_308` by
								// substituting first the stored user id and then the new password.
								var pack1 = DataStorageService.ReplaceIdStr(pack0, userId);
								// パスワードを書き込み
								var pack2 = DataStorageService.ReplacePasswordStr(pack1, pass);
								// 送信
								AppHelper.StartUpMail(dmdl.getData("gamen09_307").Msg,	// "引継ぎ用パスワード"
								                      pack2);
							}
							else
							{
								state = LocalState.Playing;
							}
							
							// Recorded after either choice. It is the time the save button's
							// one-hour check compares against.
							ud.LastServerBackUp = DateTime.UtcNow;
							
						}, mes);
						
					}
					else
					{
						MesWin05Component.OpenOKDialog(this, () => {
							state = LocalState.Playing;
						}, new string[]{   mes} );
						
						Debug.Log("140310_7 err = " + dss.CheckUploadCompleteResultErrorTelvotro);
					}
					
				} ) );
			}
			else
			{
				MesWin05Component.OpenOKDialog(this, () => {
					state = LocalState.Playing;
				}, new string[]{   string.Format("{0}\n({1})", dmdl.getData(resMes).Msg,dss.ErrorCode + "_" + dss.ServerErrorCode ) } );
			}

			
			
		}));

	}

	
	/// <summary>
	/// Prefills the window with the stored user id and password. On Yes it puts back the state
	/// saved by `loadFromTelvotro`, requests a download URL for the entered id and password, and
	/// then completes the download. The downloaded data is accepted only when both steps report no
	/// error and the download result exists. An accepted restore waits for OK and then moves to
	/// `PrepareToRestart`; a No or any failure returns to `Playing`.
	/// </summary>
	private void openTanmatuIkouDialog(LocalState backupState)
	{
		DialogMsgDataList dmdl = systemScene.DialogMsgDataListProp;
		
		TanmatuIkouWindowComponent.SetDefaultUserId (CreateUserService.ReadUserId ());
		TanmatuIkouWindowComponent.SetDefaultPass (CreateUserService.ReadPassWord ());

		TanmatuIkouWindowComponent.OpenYesNoDialog (this, (TanmatuIkouWindowComponent.TanmatuIkouWinResult arg) => {

			if (arg == TanmatuIkouWindowComponent.TanmatuIkouWinResult.Yes) {
				// ok
				MesWin06Component.OpenProgressWindow (this, dmdl.getData ("gamen09_101").Msg);	// "セーブ処理中　少々お待ち下さい_101"
				state = backupState;
				
				dss = new DataStorageService ();
				
				// The password and user id are read from the window's current entries, not from
				// the stored defaults.
				StartCoroutine (dss.GetDownloadUrlTelvotro (this, CreateUserService.ReadTelvotroToken (),TanmatuIkouWindowComponent.GetPassString(), TanmatuIkouWindowComponent.GetUserIdString(),	(prgMes) => {
					MesWin06Component.SetMessage(dmdl.getData(prgMes).Msg);
				}, (resMes) => {
					MesWin06Component.CloseProgressWindow ();
					
					
					if(!dss.CheckDownloadUrlResultErrorTelvotro)
					{
						StartCoroutine( dss.DownloadComleteTelvotro(CreateUserService.ReadTelvotroToken(), TanmatuIkouWindowComponent.GetUserIdString(), (prgMesCmp) => {
							MesWin06Component.SetMessage(dmdl.getData(prgMesCmp).Msg);
							
						}, (resMesCmp) => {
							
							Debug.Log("140313_DL_1");
							
							if(!dss.CheckDownloadCompleteResultErrorTelvotro)
							{
								Debug.Log("140313_DL_2");
								MesWin06Component.CloseProgressWindow ();
								
								Debug.Log("140313_DL dss.CheckDownloadUrlResultTelvotro = " + dss.CheckDownloadUrlResultTelvotro);
								if(dss.CheckDownloadUrlResultTelvotro != null)
									Debug.Log("140313_dss.CheckDownloadUrlResultTelvotro.CheckDownloadDataResultError = " + dss.CheckDownloadUrlResultTelvotro.CheckDownloadDataResultError);
								
								if(dss.CheckDownloadUrlResultTelvotro != null && !dss.CheckDownloadUrlResultTelvotro.CheckDownloadDataResultError)
								{
									Debug.Log("140313_DL_3");
									
									// バックアップの読み取りに成功
									// リストアリクエストを吐く
									UserData ud = AppHelper.GetUserData();
									// The restore flag is set before the size check, which clears
									// it again when it rejects the data.
									ud.HukugenFlag = true;
									
									// The download is rejected when its length is below 10000. For
									// example, a length of 9999 clears the flag again and shows
									// text `gamen09_022` with 10008, while 10000 is stored as
									// `RawSaveData`.
									int byt = 1 * dss.CheckDownloadUrlResultTelvotro.CheckDownloadData.Length;
									Debug.Log("size = " + byt);

									if(byt >= 10000)
									{
										ud.RawSaveData = dss.CheckDownloadUrlResultTelvotro.CheckDownloadData;
									}
									else
									{
										ud.HukugenFlag = false;	// 足りないデータでは復元しない
										MesWin05Component.OpenOKDialog(this, () => {
											state = LocalState.Playing;
										}, new string[]{   string.Format("{0}\n({1})", dmdl.getData("gamen09_022").Msg, 10008) } );	// gamen09_022":"ダウンロードデータが必要な容量を満たしていません(iOS版）,"10008"
										return;
									}
									
									MesWin05Component.OpenOKDialog(this, () => {
										Debug.Log("140313_DL_4");
										// Going through `PrepareToRestart` means the title scene
										// is loaded with the restored `RawSaveData` and
										// `HukugenFlag` already set.
										state = LocalState.PrepareToRestart;
									}, new string[]{   dmdl.getData(resMesCmp).Msg} );
									
								}
								else
								{
									Debug.Log("140313_DL_5");
									MesWin05Component.OpenOKDialog(this, () => {
										state = LocalState.Playing;
									}, new string[]{   string.Format("{0}\n({1})", dmdl.getData(resMesCmp).Msg, dss.ErrorCode + "_" + dss.ServerErrorCode)} );
								}
							}
							else
							{
								Debug.Log("140313_DL_6");
								MesWin05Component.OpenOKDialog(this, () => {
									state = LocalState.Playing;
								}, new string[]{   string.Format("{0}\n({1})", dmdl.getData(resMesCmp).Msg, dss.ErrorCode + "_" + dss.ServerErrorCode)} );
							}
							
						} ) );
					}
					else
					{
						// ｎｇ
						Debug.Log("140313_DL_7");
						MesWin05Component.OpenOKDialog(this, () => {
							state = LocalState.Playing;
						}, new string[]{   string.Format("{0}\n({1})", dmdl.getData(resMes).Msg, dss.ErrorCode + "_" + dss.ServerErrorCode) } );
					}
					
				}));
			}
			else
			{
				state = LocalState.Playing;
			}

		}, dmdl.getData("gamen09_305").Msg );	// 「パスワードを入力してください"
		
	}

}
