/*
 * Runs the title screen as a state machine that onUpdate advances once per frame. onAwake finds
 * shared scene objects and queues the title image and dialog message loads. onStart applies the
 * locale material, any pending restore and the volume, then starts the loading dots. The states
 * run Init (wait for the title image, then fade in), LoadingPreData (wait for local loaders, start
 * external data), BgsCreateUserCheck, LoadingExtData, Loading, Wait, and finally Title, where a
 * tap fades out and changes scene. While a fade or user creation is pending, state is None, so no
 * state branch runs until the callback sets the next state.
 */
using System;
using UnityEngine;
using System.Collections;

using LocalExt;

/// <summary>
/// タイトルシーン用のクラス
/// </summary>
public class TitleScene : LocalMono
{
    /// <summary>
    /// ローカル用のステート
    /// </summary>
    private enum LocalState
    {
        None,
        Init,
        LoadingPreData,
        Loading,

        BgsCreateUserCheck,
        LoadingExtData,

        Wait,
        FadingIn,
        Title ,
        FadingOut,
    };


    /// <summary>
    /// Keeps the dot coroutine looping; it is set true by playNowLoadingAnim and cleared only by
    /// stopNowLoadingAnim.
    /// </summary>
    private bool nowLoadingFlag = false;

    // ステート
    private LocalState state = LocalState.None;

    // ロード開始時刻
    DateTime loadStartDate = DateTime.MinValue;

    /// <summary>
    /// Used only when no user id is stored; the result callback reads its CheckCreateResultBgs.
    /// </summary>
    CreateUserService createUserService = new CreateUserService();

    // シーンデータ
    SimplePolygon nowLoading;
    SimplePolygon nLDot1;
    SimplePolygon nLDot2;
    SimplePolygon nLDot3;
    private int nLAnimCounter = 0;

    private AdvBGComponent advBg;
    private UpperMarginComponent upperMargin;
    /// <summary>
    /// Set in the fade-in callback, the same one that moves state to LoadingPreData.
    /// </summary>
    private bool isTitleAppear = false;
    private SystemScene systemScene;
    /// <summary>
    /// Set by the title image callback; Init waits for this before it starts the fade-in.
    /// </summary>
    private bool titleLoaded = false;

    //タイトルにある画像のロード
    ResourceLoaders allLoaders = new ResourceLoaders();
    /// <summary>
    /// Kept so the title texture can be unloaded in the fade-out callback.
    /// </summary>
    ResourceLoader<Texture> titleImage;

    const int extEventFileNum = 1; // external json file count, event_list_ext.json/5150605

    // external json file count, resource/json/resource.json/160607
    // 例) resource.json から resource_2.json になったとき、160607 を 160607_2 に変更してください
    const int resourceEventFileNum = 1;

    TextMesh extDataVersion;

    SimplePolygon moreGames;
    SimplePolygon review;
    SimplePolygon touchToStart;

    /// <summary>
    /// Starting values for the touchToStart blink computed at the end of onUpdate.
    /// </summary>
    private float alpha = -1;
    private float x = 0;

    /// <summary>
    /// Cleared each Title frame before MouseProcess, and a tap starts the game only while it is
    /// still false.
    /// </summary>
    private bool btnTouch;

    private void playNowLoadingAnim()
    {
        nowLoadingFlag = true;
        // The coroutine runs on SystemScene.ForCoroutineObj, so in Unity its lifetime follows that
        // object rather than this one.
        SystemScene.ForCoroutineObj.StartCoroutine(nowLoadingAnim());
    }

    /// <summary>
    /// アニメーションの表示処理
    /// </summary>
    /// <returns>The now loading anim.</returns>
    private IEnumerator nowLoadingAnim()
    {
        // Each pass shows 0, 1, 2 and then 3 dots with 0.5 s between steps, so a full cycle takes
        // 2 s. nowLoadingFlag is checked only at the top of each pass.
        while (nowLoadingFlag)
        {
            nLDot1.visible = false;
            nLDot2.visible = false;
            nLDot3.visible = false;

            nLDot1.DirtyFlag = true;
            nLDot2.DirtyFlag = true;
            nLDot3.DirtyFlag = true;

            yield return wait(0.5f);

            // Reaching Title in the middle of a pass stops the loop before any dots are made
            // visible again.
            if (state == LocalState.Title)
                break;

            nLDot1.visible = true;
            nLDot2.visible = false;
            nLDot3.visible = false;

            nLDot1.DirtyFlag = true;
            nLDot2.DirtyFlag = true;
            nLDot3.DirtyFlag = true;

            yield return wait(0.5f);

            if (state == LocalState.Title)
                break;

            nLDot1.visible = true;
            nLDot2.visible = true;
            nLDot3.visible = false;

            nLDot1.DirtyFlag = true;
            nLDot2.DirtyFlag = true;
            nLDot3.DirtyFlag = true;

            yield return wait(0.5f);

            if (state == LocalState.Title)
                break;

            nLDot1.visible = true;
            nLDot2.visible = true;
            nLDot3.visible = true;

            nLDot1.DirtyFlag = true;
            nLDot2.DirtyFlag = true;
            nLDot3.DirtyFlag = true;

            yield return wait(0.5f);

        }
    }


    /// <summary>
    /// Returns a new WaitForSeconds on each call; despite the parameter name, the value is in
    /// seconds.
    /// </summary>
    static WaitForSeconds wait(float frame)
    {
        return new WaitForSeconds(frame);
    }


    protected override void onAwake()
    {
        base.onAwake();

        // SystemScene参照
        systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

        // ステートを初期状態に
        state = LocalState.Init;

        // SystemScene 側に EventDataParentList を作らせる
        systemScene.EventDataParentListProp = new EventDataParentList();

        // ADVの背景用
        advBg = GameObject.Find("AdvBGParent").GetComponent<AdvBGComponent>();
        advBg.setVisible(false);

        //Diamond等の上部のメニュー（ロード中、タイトルは表示させる）
        upperMargin = GameObject.Find("UpperMarginParent").GetComponent<UpperMarginComponent>();
        upperMargin.setVisible(true);

        // ボタンなど
        moreGames = this.GetComponentFromChildren<SimplePolygon>("BtnMoreGames");
        review = this.GetComponentFromChildren<SimplePolygon>("BtnReview");
        touchToStart = this.GetComponentFromChildren<SimplePolygon>("TouchToStart");
        // Kept hidden until the Wait state reveals it.
        touchToStart.visible = false;
        touchToStart.DirtyFlag = true;

        // Now LoadingとドットのUi
        nowLoading = this.GetComponentFromChildren<SimplePolygon>("NowLoading");
        nowLoading.visible = true;
        nowLoading.DirtyFlag = true;

        nLDot1 = this.GetComponentFromChildren<SimplePolygon>("NLDot1");
        nLDot1.visible = false;
        nLDot1.DirtyFlag = true;

        nLDot2 = this.GetComponentFromChildren<SimplePolygon>("NLDot2");
        nLDot2.visible = false;
        nLDot2.DirtyFlag = true;

        nLDot3 = this.GetComponentFromChildren<SimplePolygon>("NLDot3");
        nLDot3.visible = false;
        nLDot3.DirtyFlag = true;


        // フォルダ名の取得 日本語 or 英語
        string localeDirName = AppHelper.GetLocaleDirName();

        // 引数で渡したフォルダ名に応じて、指定したパスのタイトル画像をロード
        titleImage = allLoaders.AddLoader<Texture>(this, localeDirName + "Images/title", true, (res) =>            
        {
            SimplePolygon titleImg 
                = this.GetComponentFromChildren<SimplePolygon>("TitleTexture");

            titleImg.ChangeTexture(res);
            titleImg.visible = true;
            titleImg.DirtyFlag = true;

            titleLoaded = true;

            touchToStart.ChangeTexture(res);
            touchToStart.visible = false;
            touchToStart.DirtyFlag = true;
        });

        // DialogMsgDataのロード
        allLoaders.AddLoader<DialogMsgDataList>(this, localeDirName + "DialogMsgData", true, (DialogMsgDataList res) =>
        {
            // The error dialogs in LoadingExtData read their texts from here. LoadingPreData waits
            // for allLoaders before starting external data, so this is set before any dialog needs
            // it.
            systemScene.DialogMsgDataListProp = res;
        });


        review.visible = false;
        moreGames.visible = false;
        moreGames.DirtyFlag = true;
        review.DirtyFlag = true;

        addCallback();

        // 220608_update found from Crash log... "extDataVersion" is missing.
        extDataVersion = this.GetComponentFromChildren<TextMesh>("ExtDataVersion");
    }

    protected override void onStart()
    {
        base.onStart();


        // 日本語 or 英語 で切り替わるオブジェクトを、切り替える
        localize();
        // ステートを初期状態に
        state = LocalState.Init;
        // ロード開始時刻のリセット
        loadStartDate = DateTime.MinValue;

        // [復元確認ダイアログ]にて[復元する]が選択されていた場合の復元処理
        var userData = AppHelper.GetUserData();
        // The flag is cleared first so the restore runs only once. After SetRawUserData, the user
        // data is fetched again, and IsRestored is set on that newly returned object.
        if (userData.HukugenFlag)
        {
            userData.HukugenFlag = false;
             GameDataInstance.TryLoad().SetRawUserData(userData.RawSaveData);
            userData = AppHelper.GetUserData();
            userData.IsRestored = true;
            
        }

        SystemScene.aamc.SetVolumeFromConfig(AppHelper.GetUserData());

        // AdMob表示OFF
        AdMobUtility.SetAdMobVisible(false);

        // アニメ開始
        playNowLoadingAnim();

    }

    protected void setupTitle()
    {
    }

    protected override void onUpdate()
    {
        base.onUpdate();

        // In every state, the back key quits the application.
        onBackKeyDown(
    () =>
    {
        Application.Quit();
    }
        );

        // ステートごとの更新
        if (state == LocalState.Init)
        {
            //PankiaView ボタンを非表示にするフラグを立てます
            PlayerPrefs.SetInt("DisablePankia", 1);

            if(titleLoaded)
            {
            //フェードイン開始
            state = LocalState.None;
            
                SystemScene.fpp.PrepareFadeInState( () => {
                    isTitleAppear = true;

                    setupTitle();

                    // 次はデータロードステートに
                    state = LocalState.LoadingPreData;
                }
                );
             }
        }
        else if (state == LocalState.LoadingPreData)
        {
            // ローカルのシーン内リソースロードが終わっている場合
            if (allLoaders.IsAllDone())
            {
                // External loading starts only after the local loaders finish. loadStartDate
                // begins the 3-second window that LoadingExtData checks.
                SystemScene.ExtDataLoader.LoadExternaiData(this, false);
                
                // 次はBgsCreateUserCheckステートに
                state = LocalState.BgsCreateUserCheck;

                // ロード開始が開始された時間を記録
                loadStartDate = DateTime.Now;
            }
        }
        else if (state == LocalState.BgsCreateUserCheck)
        {
            Debug.Log("CreateUserService.ReadUserId() = " + CreateUserService.ReadUserId());
            // UserID が読み込めていたら
            if (CreateUserService.ReadUserId() != string.Empty)
            {
                state = LocalState.LoadingExtData;
                return;
            }
            else
            {   
                Debug.Log("140307_a");

                // None pauses the machine until the creation result arrives. The result callback
                // resets loadStartDate so that creation time does not count against the 3-second
                // limit.
                state = LocalState.None;

                Debug.Log("140307_c" + createUserService);

                // ユーザー作成処理
                createUserService.StartCreateUserBgs
                    (this, 
                                    // 進行状況の取得
                                    prgMes =>
                                    {
                                        Debug.Log("140307_prgMes = " + prgMes);
                                    },
                                    // 結果が返ってきた時に行う
                                    resMes =>
                                    {
                                        // The creation result may be null, so it is logged only
                                        // when present.
                                        if (createUserService.CheckCreateResultBgs != null)
                                        {
                                            Debug.Log("140307_CreateUser token = " + createUserService.CheckCreateResultBgs.entities.bgs_token + ", id = " + createUserService.CheckCreateResultBgs.entities.bgs_user_id);
                                        }
                                        loadStartDate = DateTime.Now;
                                        state = LocalState.LoadingExtData;
                                    });
            }
        }
        else if (state == LocalState.LoadingExtData)
        {
            // 140228_tutorial 外部データのロードに失敗した場合
            if (SystemScene.ExtDataLoader.IsLostDataExist)
            {
                stopNowLoadingAnim();
            }

            // 外部データのロード
            SystemScene.ExtDataLoader.UpdateLoading(this);



            // ずっと外部データの読み込み中だったらダウンロードエラーとして処理する
            // (暫定対策)
            if (SystemScene.ExtDataLoader.IsLostDataExist == false && SystemScene.ExtDataLoader.IsLoaded == false)
            {
                // Whenever lost data is not flagged, loading has not finished and more than 3 seconds
                // have passed since loadStartDate, the download is reported as error 10007. The error branch below
                // runs in that same frame.
                TimeSpan loadTime = DateTime.Now - loadStartDate;
                if (loadTime.TotalSeconds > 3f)
                {
                    SystemScene.ExtDataLoader.ErrorCode
                        = 10007;
                    SystemScene.ExtDataLoader.IsError = true;
                    Debug.Log("ExternalDataLoader DownloadError ErrorCode : [" + SystemScene.ExtDataLoader.ErrorCode + "]");
                }
            }

            // OLDバージョンでアプリを起動してた場合のエラー
            if (SystemScene.ExtDataLoader.IsAppOldError)
            {
                DialogMsgDataList dmdl = systemScene.DialogMsgDataListProp;

                // 「JC-20120203-0001」黒いOKダイアログ
                // 「アプリが旧バージョンです」
                MesWin05Component.OpenOKDialog
                    (SystemScene.ForCoroutineObj, () =>
                    {
                        Application.Quit();
                    }
                    // ﾒｯｾｼﾞ
                    , new string[] { dmdl.getData("gamen09_203").Msg}
                    );
                return;
            }

            // AssetBundleのロードに失敗した場合
            if (SystemScene.ExtDataLoader.IsError)
            {
                // ダイアログが開いている場合は閉じる
                MesWin06Component.CloseProgressWindow();

                DialogMsgDataList dmdl = systemScene.DialogMsgDataListProp;

                // 既存UserではOKダイアログで終了してもらう
                // Userの初回起動時のアセットバンドルロードでエラーだったらやめてもらう
                if (SystemScene.ExtDataLoader.IsLostDataExist == true
                    || (AppHelper.GetUserData().IsUseDLC == true && SystemScene.ExtDataLoader.IsLocalExtDataExist == false))
                {
                    // 「JC-20130605-0001」黒いOKダイアログ
                    MesWin05Component.OpenOKDialog(SystemScene.ForCoroutineObj, () =>
                    {
                        // 「JC-20120203-0001」黒いOKダイアログ
                        // 「アプリが旧バージョンです」
                        MesWin05Component.OpenOKDialog
                        (SystemScene.ForCoroutineObj, () =>
                        {

                            Application.Quit();
                        }
                        // ﾒｯｾｼﾞ
                        , new string[] { dmdl.getData("gamen09_203").Msg }
                        );
                    },

                    // ﾒｯｾｼﾞ
                    new string[] { dmdl.getData("gamen09_000").Msg +"("+ SystemScene.ExtDataLoader.ErrorCode + ")" });
                }

                // それ以外はエラーコードを記録してゲームデータのロードへ進む
                else
                {
                    // Non-fatal errors are recorded on the user data, and game data loading
                    // continues anyway.
                    var currentUser = AppHelper.GetUserData();
                    currentUser.ExtDataErrorCode = SystemScene.ExtDataLoader.ErrorCode;

                systemScene.gameDataLoader.StartLoading(this);
                
                state = LocalState.Loading;
            }
                return;
            }

            // 外部データ＆ExternalStringの読み込みが完了していたら

            if (SystemScene.ExtDataLoader.IsLoaded)
            {
                // 読み込んだ外部アセットバンドルからアセットをアンロード
                systemScene.gameDataLoader.Unload();
                // GameDataLoaderをもう一度起動
                    systemScene.gameDataLoader.StartLoading(this);
                // 外部アセットロード用ダイアログを閉じる
                MesWin06Component.CloseProgressWindow();
                state = LocalState.Loading;
            }
        }
        else if (state == LocalState.Loading)
        {
            // Json　ロード完了後
            if(systemScene.gameDataLoader.IsLoaded())
            {

                // 外部データバージョンを表示
                extDataVersion.text = AppHelper.GetUserData().ExtDataVersion;

                // BC版以外は先頭に b を付けて表示する
                if (AppHelper.IsUseBC() == false) extDataVersion.text = "b" + extDataVersion.text;
                Debug.Log("140224_extDataVersion = " + extDataVersion.text);

                systemScene.gameDataLoader.SetupData();

                // ムギュの更新チェック
                AppHelper.GetUserData().MoguUpdateCheck(systemScene.MoguUpdateDataListProp);



                state = LocalState.Wait;
            }
        }
        else if (state == LocalState.Wait)
        {
            // フェードインが終わっていればタイトルを表示する
            if (isTitleAppear)
            {
                // ロード中アニメを止める
                stopNowLoadingAnim();

                //押すとゲーム始まるツボ
                touchToStart.visible = true;
                touchToStart.DirtyFlag = true;

                var userData = AppHelper.GetUserData();
                // MakimodoriCheck runs first; IsMakimodori is cleared afterwards.
                userData.MakimodoriCheck();
                AppHelper.GetUserData().IsMakimodori = false;

            state = LocalState.Title;
            }

            
        }
        else if (state == LocalState.Title)
        {
            // These texture offsets are rewritten on every frame spent in Title.
            moreGames.TextureSourceTop = 64;
            review.TextureSourceTop = 128;

            moreGames.DirtyFlag = true;
            review.DirtyFlag = true;

            btnTouch = false;

            // タップシーケンス処理
            MouseProcess("TitleBtnAll");

            // A tap anywhere starts the game unless btnTouch was set during MouseProcess this
            // frame. State becomes FadingOut at once, and no branch handles that state, so further
            // taps do nothing during the fade.
            if (Input.GetMouseButtonDown(0) && !btnTouch)
            {
                // フェードアウト開始
                state = LocalState.FadingOut;
                SystemScene.aamc.PlayButtonClick();
                SystemScene.fpp.PrepareFadeOutState(() =>
                    {
                        // State is set to None so that no branch runs while the scene is changed.
                        state = LocalState.None;

                        // タイトルで利用した背景テクスチャを破棄
                    titleImage.UnLoadAsset();

                    // Until the opening is done, the opening BGM and story_000_i are set up, with
                    // IkuseiSceneRoot stored as the scene that follows the story. Otherwise the
                    // scene goes straight to IkuseiSceneRoot.
                    if (AppHelper.GetUserData().IsOpeningDone == false)
                    {
                        SystemScene.aamc.PlayBgmOpening();
                        AppHelper.GetUserData().SetStoryId("story_000_i");
                        SystemScene.StoryNextScenePath = "common/Prefabs/Scenes/IkuseiSceneRoot";
                        // シーン変更(ストーリー(導入)へ移動)
                        SystemScene.sys.changeScene("common/Prefabs/Scenes/EventSceneRoot");
                    }
                    else
                    {
                        // シーン変更(育成ゲームへ移動)
                        SystemScene.sys.changeScene("common/Prefabs/Scenes/IkuseiSceneRoot");
                    }

                    advBg.setVisible(true);

                    // AdMob表示ON
                    AdMobUtility.SetAdMobVisible(true);

                });
            }
        }
        // Blinks the start prompt with alpha = 1 - x², where x rises 0.03 per frame and wraps from
        // above 1 to -1. For example, x = 0 gives 1 and x = ±1 gives 0, so one fade cycle takes
        // about 67 frames. The alpha applied is the previous frame's value, and on the first frame
        // it is -1.
        touchToStart.SetAlpha(alpha);
        alpha = -(x*x)+1;
        //シンプルポリゴンのタイトル点滅処理
        x += 0.03f;
        if(x > 1) x = -1;
        touchToStart.DirtyFlag = true;

    }

    /// <summary>
    /// Chooses the ja or en gamen_all material from LanguageChecker.IsJapanese. When it loads, the
    /// material is stored on SystemScene and given to advBg.
    /// </summary>
    private void localize()
    {
        {
            {


                ResourceLoader<Material> gamenAllMatLoader =
                    new ResourceLoader<Material>();

                string gamenAllMatPath = string.Empty;

                if (LanguageChecker.IsJapanese)
                {
                    gamenAllMatPath = "ja/Images/gamen/Materials/gamen_all_ja";
                }
                else
                {
                    gamenAllMatPath = "en/Images/gamen/Materials/gamen_all_en";
                }


                // 画像のロード開始
                gamenAllMatLoader.StartLoading(
                    this,
                    gamenAllMatPath,
                    arg =>
                    {

                        // The material is read from gamenAllMatLoader.Resource rather than from
                        // the callback argument.
                        Material gamenAllMat = gamenAllMatLoader.Resource;

                        systemScene.
                            GamenAllMat = gamenAllMat;

                        advBg.SetMaterial(gamenAllMat);
                    }
                );
            }
        }
    }

    /// <summary>
    /// シンプルポリゴンにコールバックをくっつけるメソッド
    /// </summary>
    private void addCallback()
    {
        //MoreGames
        moreGames.AddOnMouseDownCallback("TitleBtnAll", (arg1, arg2) =>
                {
                    // Every handler here just returns true. Both buttons are registered under
                    // TitleBtnAll, the group that MouseProcess runs in the Title state.
                    return true;
            }

        );

        moreGames.AddOnMouseButtonCallback("TitleBtnAll", (arg1, arg2) =>
        {
            return true;
        }
            );


        moreGames.AddOnMouseUpCallback("TitleBtnAll", (arg1, arg2) =>
        {
            return true;
        }

        );



        //Review
        review.AddOnMouseDownCallback("TitleBtnAll", (arg1, arg2) =>
                {
                return true;
            }

        );

        review.AddOnMouseButtonCallback("TitleBtnAll", (arg1, arg2) =>
        {
            return true;
        }
            );


        review.AddOnMouseUpCallback("TitleBtnAll", (arg1, arg2) =>
        {
            return true;
        }

        );
    }


    /// <summary>
    /// アニメーション再生ストップメソッド
    /// </summary>
    private void stopNowLoadingAnim()
    {
        // Hides the label and all dots right away. The coroutine sees the cleared flag only at the
        // top of its next pass; in the middle of a pass it stops early only once state is Title.
        nowLoading.visible = false;
        nLDot1.visible = false;
        nLDot2.visible = false;
        nLDot3.visible = false;

        nowLoading.DirtyFlag = true;
        nLDot1.DirtyFlag = true;
        nLDot2.DirtyFlag = true;
        nLDot3.DirtyFlag = true;

        nowLoadingFlag = false;
    }
}
