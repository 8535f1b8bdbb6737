/*
 * Runs the shop screen. onAwake collects the scene polygons and sprites and starts loading the two
 * obachan animations. onStart picks or restores five dishes through setRyouri, which starts their
 * texture loads and sets State.Loading, and also wires touch callbacks and sets the marks.
 * onUpdate then steps a state machine: Loading waits for every loader, then runs setup and moves
 * through CheckEggStory, CheckMogu5Story, CheckFirstRecipe, CheckStory and ObachanSerihu to
 * Update, where touch input is processed. Setting State.None pauses the machine while a story,
 * dialog, overlay or sub-screen is open, and that screen's callback sets the next state. Restart
 * re-runs the same checks when the player comes back from another screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Local;
using LocalExt;

public class OmiseScene : LocalMono {
	/// <summary>
	/// KounyuuCount must reach this value before the nabe, the recipe marks and the new-recipe
	/// dialogs react. SetSerihuTouch also uses it as its random range, which matches the 15 entries
	/// in serihuTouch.
	/// </summary>
	private const int reqKounyuuCountForRecipe = 15;
	/// <summary>
	/// Story number searched for in each doing event's Addition list; formatted as "story_950_e"
	/// when it is queued.
	/// </summary>
	private const int eggStoryId = 950;
	/// <summary>
	/// Formatted as "story_940_e" and compared with EventData.Story directly, not with the Addition
	/// list.
	/// </summary>
	private const int mogu5StoryId = 940;

	/// <summary>
	/// None means paused: no case in onUpdate handles it, and the hourly chime check is skipped
	/// while it holds.
	/// </summary>
	public enum State { // 状態遷移
		None,
		Loading,
		Update,
		LoadingUrumonoList,
		LoadingRecipeList,
		LoadingTounyuu,
		CheckEggStory,
		CheckMogu5Story,
		CheckFirstRecipe,
		CheckStory,
		ObachanSerihu,
	}
	/// <summary>
	/// The arrays in onAwake and several loops use a literal 5, so they have to change together
	/// with this value.
	/// </summary>
	public const int omiseRyouriNum = 5; // (お店)メインとなる料理数
	/// <summary>
	/// While true, the Update state returns before back-key and touch processing.
	/// </summary>
	public bool IsTaishutuOut; // PhotoSceneに退出するフラグ
	/// <summary>
	/// Incremented by each setSerihu and wrapped within 0 to 29. Every delayed reset to animation 0
	/// captures the value it saw and runs only if no newer line was spoken. Example: lines at 0.0s
	/// and 0.5s leave the first reset stale, so the animation reverts once, at 1.5s.
	/// </summary>
	private int obachanAnimIndex; // おばちゃんSSAのため用
	private const int obachanAnimNum = 2; // おばちゃんSSA配列の数

	/// <summary>
	/// Set by every setSerihu. setSerihuEnter clears it right after the season line, so its delayed
	/// second line is dropped if any other line is spoken in between.
	/// </summary>
	private bool serifuSkipFlg; // セリフ重複防止
	/// <summary>
	/// Copied from userData.CheckCanSell by uruMarkCheck and Restart; the regi callbacks and
	/// setSerihuEnter read it.
	/// </summary>
	private bool sellFlg; // 生産可能(お客が来ている)
	/// <summary>
	/// prevDate holds the previous frame's time for the hourly chime. prevOmiseTime holds
	/// userData.PrevOmiseTime from before setRyouri overwrote it, so setSerihuEnter can compare
	/// months.
	/// </summary>
	private DateTime prevDate, prevOmiseTime; // 直前の(お店)に来た時間(秒)

	/// <summary>
	/// Cleared after the first ObachanSerihu and by Restart. While true, setRyouri also refills
	/// empty slots and reshuffles when a shop attribute is set.
	/// </summary>
	private bool isEnterNow; // (お店)に来て最初かどうかのフラグ. trueの場合に料理が決まる
	private State state; // 現在の状態
	private UserData userData; // ユーザーデータ

	private CommonButtonsCode commonButton; // 共通ボタン

	private ResourceLoader<Material> gamen0302MatLoader; // (お店)の背景Material

	private ResourceLoader<Texture>[] texLoader; // (お店)内のノーマル料理Texture
	private ResourceLoader<Texture>[] iconTexLoader; // (お店)内の料理アイコンTexture
	private ResourceLoader<SsAnimation>[] animLoader; // おばちゃんアニメーション
	private ResourceLoader<GameObject> urumonoListLoader; // 売りものリストなため
	private ResourceLoader<GameObject> recipeListLoader; // レシピリストなため
	private ResourceLoader<GameObject> tounyuuLoader; // 投入画面なため

	private ResourceLoader<SsAnimation> uruMarkAnimLoader; // KoushinMark アニメーションしないパートのため
	private ResourceLoader<SsAnimation> firstMarkAnimLoader; // FirstKoushinMark アニメーションしないパートのため
	private ResourceLoader<SsAnimation> recipeMarkAnimLoader; // RecipeMark アニメーションしないパートのため

	private SystemScene systemScene; // システムシーン
	private RyouriDataList rdl; // リストを纏めたやつ
	private RyouriDataList srdl; // リストを纏めたやつ
	private ObachanDataList odl; // リストを纏めたやつ
	/// <summary>
	/// A null slot is empty or sold; several loops skip null slots.
	/// </summary>
	private RyouriData[] ryouriData; // 今日の料理データ つまり、0~4
	private Texture[] ryouriTex; // 今日の料理すべて つまり、0~4
	private Texture[] iconTex; // アイコンのTexture
	private SsAnimation[] obachanAnim; // おばちゃんのアニメーション変えるやつ

	private SsSprite obachan; // おばちゃんぽりげーん
	private UrumonoList urumonoList; // 売りものリストが入るやつ
	private RecipeList recipeList; // レシピリストが入るやつ
	private OmiseDownPartsCode downParts; // 下の方のパーツ

	private SimplePolygon[] ryouri; // 今日の料理表示 つまり、五つの料理ポリゴン

	private SimplePolygon[] urikire; // 売り切れ ポリゴン
	private SimplePolygon bg; // (お店)の背景ポリゴン
	private SimplePolygon obachanCol; // おばちゃん
	private SimplePolygon regiCol; // レジ
	private SimplePolygon nabeCol; // 鍋
	private SimplePolygon hato; // 鳩
	private SimplePolygon nabe; // 鍋
	private SimplePolygon nabeHuta; // 鍋のふたポリゴン

	private SimplePolygon koushinMarkSonota; // 「新しい料理、素材、食材」マーク
	private SimplePolygon koushinMarkZukan; // 「新しい料理、コレクション」マーク

	private SsSprite uruMark; // 売りものマークポリゴン
	private SsSprite recipeMark; // レシピマークポリゴン
	private SsSprite firstRecipeMark; // レシピの初回マークポリゴン
	private SsSprite firstUruMark; // 売りものの初回マークポリゴン

	/// <summary>
	/// Handed on to the Tounyuu screen in setupTounyuu, and only when it is not null.
	/// </summary>
	public RecipeList RecipeListProp;

	public bool SutetaFlag { get; set; } // 料理をやめたときのフラグ (Update()を止めるため)
	public bool DekiagariFlag { get; set; } // 料理ができあがったときのフラグ

	public State StateProp { // シーンの状態
		get {return state;}
		set {state = value;}
	}

	public OmiseDownPartsCode DownParts { // 下の方のパーツ取得プロパティ
		get {return downParts;}
	}

	private TextMesh serihu; // おばちゃんのセリフ
	private TekuCode teku; // 手数

	public bool IsFromStory; // ストーリー再生してきたか

	private ZukanActiveCrawler crawler;

	/// <summary>
	/// SetSerihuTouch picks from the first 10 entries, or from all 15 once enough entries are
	/// collected.
	/// </summary>
	private string[] serihuTouch = { "oba_00_0015", "oba_00_0016", "oba_00_0017", "oba_00_0018", "oba_00_0019", "oba_00_0020",
				"oba_00_0021", "oba_00_0022", "oba_00_0023", "oba_00_0024", "oba_00_0025",
				"oba_00_0026","oba_00_0027", "oba_00_0028", "oba_00_0029" };

	/// <summary>
	/// Creates a loader for each of the five slots and the two animations. It binds the Ryouri1-5
	/// and Urikire1-5 objects and the named children, hides the pigeon and the recipe marks, and
	/// starts loading the obachan animations that the Loading state waits on.
	/// </summary>
	protected override void onAwake(){
		base.onAwake();

		// Starts the hourly-chime comparison from the current local time, so the first frame sees
		// a gap of about zero.
		prevDate = DateTime.Now; // ローカル時間に合わせるため
		SutetaFlag = false; // 料理をやめたときのフラグ
		DekiagariFlag = false; // 料理ができあがったときのフラグ
		isEnterNow = true; // (お店)に来て最初かどうかのフラグ. trueの場合に料理が決まる
		userData = AppHelper.GetUserData (); // ユーザーデータ

		texLoader = new ResourceLoader<Texture>[5]; // (大き目)料理Texture読み込み
		iconTexLoader = new ResourceLoader<Texture>[5]; // 料理アイコンTexture読み込み
		animLoader = new ResourceLoader<SsAnimation>[2]; // おばちゃんアニメーション読み込み
		urumonoListLoader = new ResourceLoader<GameObject> (); // 売りものリストなため
		recipeListLoader = new ResourceLoader<GameObject> (); // レシピリストなため
		tounyuuLoader = new ResourceLoader<GameObject>(); // 投入画面なため

		ryouriData = new RyouriData[5]; // 表示する料理データ 数だけ宣言 つまり、0~4
		ryouriTex = new Texture[5]; // 表示する料理のTexture 数だけ宣言 つまり、0~4
		iconTex = new Texture[5]; // 表示する料理のTexture 数だけ宣言 つまり、0~4
		obachanAnim = new SsAnimation[2]; // おばちゃんのAnimation(受け渡し用)の宣言

		ryouri = new SimplePolygon[5]; // 料理アイコンを表示するためのポリゴン宣言
		urikire = new SimplePolygon[5]; // 売り切れのポリゴン
		crawler = new ZukanActiveCrawler();

		// Loaders exist for all five slots, even for slots that later stay empty.
		for(int i = 0; i < 5; i++){
			ryouriData [i] = null;
			ryouri [i] = null;

			texLoader [i] = new ResourceLoader<Texture>();
			iconTexLoader [i] = new ResourceLoader<Texture>();
		}

		/* (お店)の料理を表示 */
		for (int i = 0; i < 5; i++) {
			int n = i + 1;
			// With n from 1 to 5 this gives "Ryouri1" to "Ryouri5" and "Urikire1" to "Urikire5".
			// GameObject.Find returns null for a missing name, and the GetComponent call then
			// throws.
			string name = String.Format("Ryouri{0:0}", n);
			Debug.Log (name);
			ryouri [i] = GameObject.Find (name).GetComponent<SimplePolygon> ();

			/* (お店)の売り切れを表示 */
			name = String.Format("Urikire{0:0}", n);
			urikire [i] = GameObject.Find (name).GetComponent<SimplePolygon> ();
			// Sold-out overlays stay hidden until Kacchau shows the one for a bought slot.
			urikire [i].visible = false;
			urikire [i].DirtyFlag = true;
		}

		bg = this.GetComponentFromChildren<SimplePolygon> ( "OmiseBg" );
		downParts = this.GetComponentFromChildren<OmiseDownPartsCode> ( "DownParts" );
		serihu = this.GetComponentFromChildren<TextMesh>( "Serihu" );
		obachan = this.GetComponentFromChildren<SsSprite>( "Obachan" );
		obachanCol = this.GetComponentFromChildren<SimplePolygon>( "ObachanCol" );
		regiCol = this.GetComponentFromChildren<SimplePolygon>( "RegiCol" );
		nabeCol = this.GetComponentFromChildren<SimplePolygon>( "NabeCol" );
		hato = this.GetComponentFromChildren<SimplePolygon>( "Hato" );
		nabe = this.GetComponentFromChildren<SimplePolygon>( "Nabe" );
		nabeHuta = this.GetComponentFromChildren<SimplePolygon>( "NabeHuta" );
		// The pigeon is shown only while the hourly chime plays.
		setHatoVisible(false);

		/* (お店)の各マークを取得 */
		uruMark = this.GetComponentFromChildren<SsSprite> ( "UruMark" );
		recipeMark = this.GetComponentFromChildren<SsSprite> ( "RecipeMark" );
		teku = this.GetComponentFromChildren<TekuCode> ( "TekuParent" );
		firstRecipeMark = this.GetComponentFromChildren<SsSprite> ( "FirstRecipeMark" );
		firstUruMark = this.GetComponentFromChildren<SsSprite> ( "FirstUruMark" );
		koushinMarkSonota = this.GetComponentFromChildren<SimplePolygon> ( "KoushinMarkSonota" );
		koushinMarkZukan = this.GetComponentFromChildren<SimplePolygon> ( "KoushinMarkZukan" );

		// OmiseSceneのおばちゃんのアニメーションの読み込み
		for (int i = 0; i < obachanAnimNum; i++) {
			animLoader[ i ] = new ResourceLoader<SsAnimation>();
			int j = i + 1;
			// Builds obachan_01_ssa and obachan_02_ssa. Index 1 is shown while a line is spoken,
			// and index 0 is restored afterwards.
			string animStr = String.Format("common/SpriteStudio/Obachan/assets/obachan_{0:00}_ssa", j);
			MonoBehaviour.print (animStr);

			// 読み込みをスタートさせる
			animLoader[ i ].StartLoading( this, animStr );
		}

		/* 各アイコンが見えないようにする*/
		setRecipeMark(false);
		setFirstRecipeMark(false);
	}

	/// <summary>
	/// The order matters. The System lists must be fetched before the first line and before
	/// setRyouri, because chooseOneRyouri reads rdl and srdl. uruMarkCheck sets sellFlg before the
	/// entrance lines read it. EventOpenCheck runs first so the event flags are current for the
	/// marks and stories.
	/// </summary>
	protected override void onStart(){
		base.onStart();
		// localize hides the dishes and the background until the localized material has loaded.
		localize();
		SystemScene.aamc.StopBgmAll(); // 音止める
		SystemScene.aamc.StopAmbAll();

		if(!SystemScene.aamc.IsPlayingBgmOmise()){ // お店のBGMがなっていないとき
			SystemScene.aamc.PlayBgmOmise(); // (お店)BGMならす
			SystemScene.aamc.PlayAmbOmise(); // (お店)Ambならす

			ConfigSaveData csd = userData.ConfigSaveDataProp; // configの各種設定
			// Volume is BgmVol divided by 5; for example, 3 gives 0.6.
			SystemScene.aamc.SetBGMVolume( csd.BgmVol / 5f ); // 音量調整
		}

		/* システムシーンにあるリスト */
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		rdl = systemScene.RyouriDataListProp; // 料理リストを格納
		srdl = systemScene.SeasonRyouriDataListProp; // 料理リストを格納
		odl = systemScene.ObachanDataListProp; // おばちゃんリストを格納

		/* おばちゃんセリフの設定 */
		serihu.text = odl.getData ( "oba_00_0000" ).Msg; // おばちゃんの発言
		// Counts once for each onStart; Restart does not count.
		userData.AddOmiseEnterCount(); // カウントを増やしておく
		userData.EventOpenCheck (systemScene.EventDataParentListProp, systemScene.RecipeDataListProp);

		uruMarkCheck(); // 売るかどうかのチェック
		setRyouri(); // 料理を設定
		setCallBack(); // コールバックの設定
		dispNabe();
		checkKoushinMark(); // 更新チェック
		CheckZukanKoushinMark ();
	}

	/// <summary>
	/// Runs one state per frame. Most states hand off by setting a new state value that the next
	/// frame picks up. Long waits such as stories and dialogs set None and resume from their
	/// callbacks.
	/// </summary>
	protected override void onUpdate() {
		base.onUpdate();
		// The hand-count display refreshes every frame, whatever the state.
		teku.SetTekuValue ( userData.Teku );

		switch (state) {
		case State.CheckFirstRecipe:
			{
				State next = State.CheckStory;
				// Only acts when a new recipe is flagged and KounyuuCount is at least 15. If the
				// first recipe is already done, newRecipeDialogCheck sets None and its dialog goes
				// straight to Update when closed, so this path does not pass through CheckStory.
				if (this.userData.NewRecipeFlag && this.userData.KounyuuCount >= OmiseScene.reqKounyuuCountForRecipe) {
					if (this.userData.IsFirstRecipeDone) {
						this.newRecipeDialogCheck ();
					} else {
						// First time: unlocks recipes, queues story_001_i and plays it. After the
						// fade-in, dialog gamen05_000 opens, and closing it moves on to CheckStory
						// and marks the first recipe as done. If that message is missing, the
						// state stays None.
						this.state = State.None;
						this.userData.IsFirstRecipeOshiraseDone = true;
						this.userData.IsRecipeAvailable = true;
						AppHelper.GetUserData ().SetStoryId ("story_001_i");
						this.playStoryOmiseEnter (() => {
							DialogMsgDataList dataList = this.systemScene.DialogMsgDataListProp;
							DialogMsgData data = dataList.getData ("gamen05_000");
							if (data == null) {
								return;
							}
							SystemScene.sys.OpenDialog (data.Msg, false, () => {
								this.state = next;
								this.userData.NewRecipeFlag = false;
								this.userData.IsFirstRecipeDone = true;
							});
						});
					}
				} else {
					state = next;
				}
				break;
			}
		case State.CheckEggStory:
			{
				// 卵再生
				List<EventData> doingList = this.userData.GetDoingEventList();
				bool isEggEvent = false;
				bool findStoryNoFromAdditionAboutEggStory = false;

				//追加項目がストーリーのイベントデータを取得する
				for( int i = 0; i < doingList.Count; i++){
					if(findStoryNoFromAdditionAboutEggStory){
						break;
					}
					string[] addition = doingList[ i ].Addition.Split( ','); // カンマで(項目):(id)が区切られてるから
					foreach(string add in addition){ // 配列は全部拾うよ
						if(findStoryNoFromAdditionAboutEggStory){
							break;
						}

						// コロンで分割。添字0が項目で1がid
						string[] record = add.Split( ':' );

						int storyNo = -1; // ストーリーID
						// 配列要素0の値を確認
						AppHelper.EventAdditionType type = AppHelper.GetEventAdditionType( record[ 0 ] );
						// ストーリーのイベント?
						if ( type == AppHelper.EventAdditionType.Story ){
							storyNo = int.Parse( record[ 1 ] );
							if(storyNo == eggStoryId){
								isEggEvent = true;
								string storyId = string.Format("story_{0}_e", eggStoryId);
								Debug.Log("storyId = " + storyId);
								AppHelper.GetUserData().SetStoryId( storyId ); //! ユーザデータにストーリーIDを仕込む
								findStoryNoFromAdditionAboutEggStory = true; // 見つかったってことで ループを抜けるよ
							}
						}
					}
				}

				State next = State.None;

				//EVENT OPEN初回ストーリー 卵再生
				if(!isEggEvent){
					this.state = State.CheckMogu5Story;
				}else{
					next = State.ObachanSerihu;
					state = State.None;
					playStoryOmiseEnter( ()=>{
					this.state = next;
					for(int i = 0; i < doingList.Count; i++){
						string[] addition = doingList[ i ].Addition.Split( ','); // カンマで(項目):(id)が区切られてるから
						foreach(string add in addition){
							// コロンで分割。添字0が項目で1がid
							string[] record = add.Split( ':' );
							int storyNo = -1; // ストーリーID
							// 配列要素0の値を確認
							AppHelper.EventAdditionType type = AppHelper.GetEventAdditionType( record[ 0 ] );
							// ストーリーのイベント?
							if ( type == AppHelper.EventAdditionType.Story ){
								storyNo = int.Parse( record[ 1 ] );
								if(storyNo == eggStoryId){
									this.userData.SetEventClear( doingList[ i ] );
									Debug.Log("Set Event Clear : [" + doingList[ i ].EventNo + "] - [" + doingList[ i ].No + "]");
								}
							}
						}
					}
				} );
			}
			break;
		}
		case State.CheckMogu5Story:
		{
			// もぐもぐ再生
			State next = State.None;
			List<EventData> doingList = this.userData.GetDoingEventList();
			bool isMogu5Event = false;
			int i;
			string storyId = string.Format("story_{0}_e", mogu5StoryId);

			//ストーリーIDが一致するイベントデータを取得する
			EventData mogu5EventData = null;
			for(i = 0; i < doingList.Count; i++){
				if(doingList[ i ].Story.CompareTo( storyId ) == 0){
					mogu5EventData = doingList[i];
					isMogu5Event = true;
					break;
				}
			}

			if(isMogu5Event){
				userData.SetStoryId( storyId );
				next = State.ObachanSerihu;
			}else{
				// No match: the break leaves the case at once, and CheckFirstRecipe runs next
				// frame.
				state = State.CheckFirstRecipe;
				break;
			}

			state = State.None;
			playStoryOmiseEnter( ()=>{
				this.state = next;
				this.userData.SetEventClear( mogu5EventData );
			} );
			break;
		}

		case State.CheckStory:
			{
				// Setting None before the scan keeps the following frames from starting a second
				// story while the fade-out and load are pending.
				State next = State.ObachanSerihu;
				state = State.None;

				// ストーリー再生
				bool isStoryEvent = false;
				bool isStoryPlaying = false;
				List<EventData> doingList = this.userData.GetDoingEventList();

				// Only the first Story entry with a number of 0 or more plays. The story id set is
				// that event's Story field; the parsed number is used only to find the events to
				// clear.
				for (int i = 0; i < doingList.Count && !isStoryPlaying; i++) {
					//追加項目がストーリーのイベントデータを取得する
					string[] addition = doingList[i].Addition.Split( ','); // カンマで(項目):(id)が区切られてるから
					foreach(string add in addition){
						if(isStoryPlaying){
							break;
						}

						// コロンで分割。添字0が項目で1がid
						string[] record = add.Split( ':' );

						int storyNo = -1; // ストーリーID
						// 配列要素0の値を確認
						AppHelper.EventAdditionType type = AppHelper.GetEventAdditionType( record[ 0 ] );
						// ストーリーのイベント?
						if ( type == AppHelper.EventAdditionType.Story ){
							storyNo = int.Parse( record[ 1 ] );
							AppHelper.GetUserData().SetStoryId( doingList[i].Story ); //! ユーザデータにストーリーIDを仕込む
							isStoryEvent = true;
						}

						if ( storyNo < 0 ){
							continue;
						}

						Debug.Log("Find storyNo = " + storyNo);
						isStoryPlaying = true;
						// Each lambda captures its own storyNo, declared inside the loop. After
						// the story, every doing event with a "Story:n" clear condition that
						// matches that number is cleared. EventOpenCheck then runs again, and if
						// that unlocks a recipe past the 15-purchase threshold, the dialog and
						// recipe mark are shown.
						playStoryOmiseEnter( ()=>{
							this.state = next;

							// ストーリーを再生したので、完了状態に変更する
							for(int n = 0; n < doingList.Count; n++){
								// ストーリーNo(実績付与に使用)をチェックする
								string[] clearCondition = doingList[n].ClearConditions.Split( ',');
								foreach( string condition in clearCondition ){
									// カンマで項目名:固有値が区切られてるから コロンでさらにこれも分割
									string[] row = condition.Split( ':' );
									AppHelper.EventClearConditionType conditionType = AppHelper.GetEventClearConditionType( row[ 0 ] );
									// ストーリーのイベント?
									if ( conditionType == AppHelper.EventClearConditionType.Story ){
										//クリアするストーリー番号を取得する
										int dataStorynNo = int.Parse( row[ 1 ] );
										//ストーリー番号と一致するイベントデータをクリアする
										if(dataStorynNo == storyNo){
											this.userData.SetEventClear( doingList[n] );
										}
									}
								}
							}

							// 達成したイベントがあるかどうか
							this.userData.EventOpenCheck (this.systemScene.EventDataParentListProp, this.systemScene.RecipeDataListProp);
							if ( this.userData.NewRecipeFlag && userData.KounyuuCount >= OmiseScene.reqKounyuuCountForRecipe ){ // 達成するとtrueになる
								this.newRecipeDialogCheck ();
								this.setRecipeMark (true);
							}
						} );
					}
				}

				//ストーリーイベントがなかったら, フェードインだけする
				if(!isStoryEvent){
					state = next;
					SystemScene.fpp.PrepareFadeInState( () => {
					} );
				}
				break;
			}
		// On the first entry this speaks the entrance lines and clears the shop attribute, after
		// setRyouri has already used it for the dish selection. On later passes obachan only plays
		// the talking animation for one second.
		case State.ObachanSerihu:
			if (isEnterNow) {
				setSerihuEnter ();
				userData.OmiseZokusei = UserData.EnumParam.None; // お店の属性解除
			} else {
				obachan.Animation = obachanAnim[1];
				MonoBehaviourHelper.Wait( SystemScene.ForCoroutineObj, 1.0f, () => {
					if ( obachan != null ){
						obachan.Animation = obachanAnim[0]; // おばちゃん最初に戻すよ
					}
				});
			}
			isEnterNow = false;
			recipeMarkCheck();
			state = State.Update;
			break;
		// return rather than break: while anything is still loading, onUpdate also skips the chime
		// check and the prevDate update below.
		case State.Loading:
			// (大きめ)料理を読み込み
			for (int i = 0; i < 5; i++){
				if (texLoader [i].IsDone == false){
					return;
				}
			}

			// 料理のアイコンを読み込み
			for (int i = 0; i < 5; i++){
				if (iconTexLoader [i].IsDone == false){
					return;
				}
			}

			// おばちゃんのアニメーション
			for (int i = 0; i < 2; i++) {
				if (animLoader [i].IsDone == false) {
					return;
				}
			}

			// All textures and animations are ready, so setup copies them into place and the story
			// checks begin.
			setup();
			state = State.CheckEggStory;
			break;
		case State.Update:
			if(IsTaishutuOut){
				break;
			}

			// escape
			onBackKeyDown(() => {
				SystemScene.sys.changeScene( "common/Prefabs/Scenes/TitleSceneRoot" );
				MonoBehaviour.print ("esc userInput");
				SystemScene.aamc.StopBgmAll(); // 音止める
				SystemScene.aamc.StopAmbAll();
			});

			// ボタンの事前処理
			commonButton.CallMouseProcess();
			downParts.setButtonDispOff(); // down parts

			// Fires the callbacks registered under the "OmiseAll" group by setCallBack and
			// setRyouriCallBack.
			MouseProcess( "OmiseAll" );
			break;
		// These three states poll their loader each frame. Once it is done they instantiate the
		// screen and pause in None until something such as Restart sets a state again.
		case State.LoadingUrumonoList:
			if (!urumonoListLoader.IsDone) {
				break;
			}

			setupUrumonoList ();
			state = State.None;
			break;

		case State.LoadingRecipeList:
			if ( !recipeListLoader.IsDone ) {
				break;
			}

			setupRecipeList ();
			state = State.None;
			break;

		case State.LoadingTounyuu:
			if( !tounyuuLoader.IsDone ){
				break;
			}

			setupTounyuu();
			state = State.None;
			break;
		default : 
			break;
		}

		// The chime plays only when the 12-hour hour differs from the previous frame's hour and
		// the two frames are at most one second apart. Example: 2:59:59 followed by 3:00:00 plays
		// hour 3, while a return after a long pause does not. prevDate updates even during None,
		// so a paused stretch never triggers it later.
		DateTime current = DateTime.Now;
		if(state != State.None){
			int cHour = AppHelper.GetCurrentHour12(current.Hour);
			TimeSpan timeSpan = current - prevDate;
			int secondsDiff = ( int )( timeSpan.Duration().TotalSeconds );
			bool isEnter = secondsDiff <= 1;

			if(cHour != AppHelper.GetCurrentHour12(prevDate.Hour) && isEnter ){
				setHatoVisible(true);
				SystemScene.aamc.StartPlayHatodokey(cHour, () => {
					setHatoVisible(false);
				});
			}
		}
		prevDate = current;
	}

	/// <summary>
	/// Plays the diary story after a newly cooked dish. It fades out, deactivates this scene's
	/// active objects, loads EventSceneRoot and instantiates it. On exit it removes the story,
	/// restores the objects and fades in. If a new recipe is pending past the 15-purchase
	/// threshold, the state stays None until the recipe dialog closes; otherwise it returns to
	/// Update.
	/// </summary>
	private void playStory(){
		ResourceLoader<UnityEngine.Object> story = new ResourceLoader<UnityEngine.Object>();
		SystemScene.fpp.PrepareFadeOutState(() => {
			crawler.Clear();
			crawler.Scan(gameObject);
			crawler.SetActive(false);
			story.StartLoading( this, "common/Prefabs/Scenes/EventSceneRoot", (UnityEngine.Object arg) => {
				GameObject obj = ( GameObject )Instantiate( story.Resource );
				obj.transform.parent = SystemScene.InstantiateObjects.transform;
				var root = obj.GetComponent<EventScene>();
				root.IsChangeScene = false;

				root.OnExit = () => {
					root.DestroyThisOnLastUpdate();
					if(userData.NewRecipeFlag && userData.KounyuuCount >= OmiseScene.reqKounyuuCountForRecipe){
						state = State.None;
					}else{
						state = State.Update;
					}
					crawler.SetActive(true);
					SystemScene.fpp.PrepareFadeInState(
						() => {
							if(userData.NewRecipeFlag && userData.KounyuuCount >= OmiseScene.reqKounyuuCountForRecipe){
								this.newRecipeDialogCheck();
								this.setRecipeMark (true);
							}
						}
					);
					this.CheckZukanKoushinMark();
				};
			} );
		} );
	}

	/// <summary>
	/// Same story flow as playStory, but the state is left at None on exit. onFinish runs after the
	/// fade-in and sets the next state, and the nabe and collection marks are refreshed.
	/// </summary>
	private void playStoryOmiseEnter(Action onFinish){
		ResourceLoader<UnityEngine.Object> story = new ResourceLoader<UnityEngine.Object>();
		SystemScene.fpp.PrepareFadeOutState(() => {
			crawler.Clear();
			crawler.Scan(gameObject);
			crawler.SetActive(false);

			story.StartLoading( this, "common/Prefabs/Scenes/EventSceneRoot", (UnityEngine.Object arg) => {
				GameObject obj = ( GameObject )Instantiate( story.Resource );
				obj.transform.parent = SystemScene.InstantiateObjects.transform;
				var root = obj.GetComponent<EventScene>();
				root.IsChangeScene = false;

				root.OnExit = () => {
					root.DestroyThisOnLastUpdate();
					state = State.None;

					crawler.SetActive(true);
					SystemScene.fpp.PrepareFadeInState(
						() => {
							onFinish();
						}
					);
					this.dispNabe();
					this.CheckZukanKoushinMark();
				};
			} );
		} );
	}

	/// <summary>
	/// Message gamen04_001 is used for Ryouri recipes and gamen04_002 for ExFood; any other type
	/// leaves the id empty. CurrentRecipe is reset to -1 as soon as the dialog opens, while the
	/// callback keeps using rd. In the callback, tabiNo is No % 10000, so 10012 gives 12. A dish
	/// cooked for the first time checks for a diary event and may play a story.
	/// </summary>
	private void dekiagariWindow(){
		DialogMsgDataList dataList = systemScene.DialogMsgDataListProp;
		DekiagariFlag = false;
		state = State.None;

		string msgStr = string.Empty;
		RecipeData rd = systemScene.RecipeDataListProp.getData(userData.CurrentRecipe);
		RecipeDataList.RecipeType type = RecipeDataList.GetRecipeType(rd.Id);
		if(type == RecipeDataList.RecipeType.Ryouri){
			msgStr = "gamen04_001";
		}else if(type == RecipeDataList.RecipeType.ExFood){
			msgStr = "gamen04_002";
		}
		SystemScene.sys.OpenDekiagariDialog( dataList.getData(msgStr).Msg, userData.CurrentRecipe, () => {
			//通常料理の出来上がり
			int tabiNo = rd.No % 10000;
			bool isCookedOriginalRecipe = false; // 料理済みかどうか
			if(type == RecipeDataList.RecipeType.Ryouri){
				isCookedOriginalRecipe = userData.RecipeRyouriInfo[tabiNo].IsCooked;
				userData.RecipeRyouriInfo[tabiNo].IsCooked = true;
				CheckZukanKoushinMark();
			}else if(type == RecipeDataList.RecipeType.ExFood){
				isCookedOriginalRecipe = userData.RecipeExFoodInfo[tabiNo].IsCooked;
				userData.RecipeExFoodInfo[tabiNo].IsCooked = true;
			}

			//未料理なら日記イベント発生チェック
			if(!isCookedOriginalRecipe){
				CStory diaryevent = userData.GetEventInfo();// 日記イベントポインタ
				if(!diaryevent.isEmpty){
					playStory();
				}else{
					state = State.Update;
				}
			}else{
				state = State.Update;
			}
		} );
		// With -1, the next nabe touch opens the recipe list instead of Tounyuu.
		userData.CurrentRecipe = -1;
	}

	// 選択中の料理のセリフをもう一度言わせる
	public void RestartObachanSerihu()
	{
		// Repeats the line for the slot whose dish Id matches the one selected in downParts; empty
		// slots are skipped.
		for ( int i = 0; i < omiseRyouriNum; i++ ){
			if ( downParts.CurrentRyouri != null && ryouriData[ i ] != null && downParts.CurrentRyouri.Id.CompareTo( ryouriData[ i ].Id) == 0 ){
				setSerihuRyouri ( i );
			}
		}
	}

	// 他の画面から戻った時の再開処理
	public void Restart() {
		isEnterNow = false;
		if ( downParts.CurrentRyouri == null ) {
			DownParts.SetDefault(true);
		}

		// 売りものマークのチェック
		setFirstUruMark ( false );
		userData.EventOpenCheck (systemScene.EventDataParentListProp, systemScene.RecipeDataListProp);
		sellFlg = userData.CheckCanSell();
		setUruMark ( sellFlg );

		setRyouri();
		for ( int i = 0; i < omiseRyouriNum; i++ ) {
			if ( ryouriData[ i ] == null ){
				ryouri [ i ].gameObject.SetActiveRecursively ( false );
			}
		}

		// レシピマーク表示チェック
		setFirstRecipeMark ( false );
		setRecipeMark ( false );
		recipeMarkCheck();

		setFirstUruMark ( false );
		setUruMark ( false );
		uruMarkCheck();

		if(DekiagariFlag){
			dekiagariWindow();
		}else if(SutetaFlag){
			DialogMsgDataList dataList = systemScene.DialogMsgDataListProp;
			SutetaFlag = false;
			state = State.None;
			SystemScene.sys.OpenDialog( dataList.getData("gamen04_003").Msg, false, () => {
				state = State.Update;
			} );
		}else{
			state = State.Update;
		}
		dispNabe();
		downParts.CheckKacchauActive();
	}

	private void setVisible( bool b ) { // (お店)の料理表示
		for (int i = 0; i < omiseRyouriNum; i++) {
			ryouri [i].visible = b;
			ryouri [i].DirtyFlag = true;
		}

		bg.visible = b;
		bg.DirtyFlag = true;
	}

	/// <summary>
	/// Rolls 0-99 for rarity: below 45 gives 1, below 78 gives 2, below 94 gives 3, below 98 gives
	/// 4, else 5; a roll of 80 gives 3. Candidates are normal dishes of that rarity and seasonal
	/// dishes allowed this month, both filtered by shop attribute. An empty list rolls again. A
	/// uniform pick is rejected if its Teku is 5000 or more while two slots already hold Teku above
	/// 5000, or if its Id is already shown. There is no retry limit.
	/// </summary>
	private RyouriData chooseOneRyouri() { // データセット
		List< RyouriData > kouhoList = new List< RyouriData >(); // 候補リスト
		int index = 0;
		RyouriData ret = null;
		int tekuCount = 0; // 出す料理のうち手数のかかる料理の数
		int TEKUBORDER = 5000;
		bool breakFlag = false;

		// 1つ作って、条件にかなっていれば, 処理おわり
		while ( !breakFlag ) {
			//レアリティ(料理パターン)の決定
			kouhoList.Clear();
			tekuCount = 0;
			int rareRandom = 0;
			int rareRandNum = RandomUtil.GetMTRandomInt ( 100 ); // 0 - 99
			if ( rareRandNum < 45 ) {
				rareRandom = 1; // 45%
			} else if ( rareRandNum < 78 ) {
				rareRandom = 2; // 33%
			} else if ( rareRandNum < 94 ) {
				rareRandom = 3; // 16%
			} else if ( rareRandNum < 98 ) {
				rareRandom = 4; // 4%
			} else {
				rareRandom = 5; // 2% 
			}

			//条件に合った料理をリストに入れる
			for (int i = 0; i < rdl.Data.Count; i++){
				if (rdl.Data [i].Rare != rareRandom){ // 料理を選ぶ条件のうち
					continue;
				}

				if(!checkRyouriZokusei( rdl.Data [i] )){ // 属性を加味してやるよ
					continue;
				}

				kouhoList.Add (rdl.Data [i]);
			}

			//今月に並べられる季節限定料理を格納
			int month = DateTime.Now.Month; // 現在の月 (1-12)
			for (int i = 0; i < srdl.Data.Count; i++){
				if(!chinretuCheck( month, srdl.Data[ i ].Month )){ // 月と季節限定の料理を比較して、売り場に出せる料理か
					continue;
				}

				if (srdl.Data [i].Rare != rareRandom){ // 料理を選ぶ条件のうち
					continue;
				}

				if(!checkRyouriZokusei( srdl.Data [i] )){ // 属性を加味してやるよ
					continue;
				}

				kouhoList.Add (srdl.Data [i]);
			}

			if ( kouhoList.Count == 0 ){
				//次のループへ、リストに何も入っていなかったら
				continue;
			}

			//候補リストの中から一つデータをランダムに抽出
			if (kouhoList.Count == 1) {
				ret = kouhoList [0];
			} else {
				index = RandomUtil.GetMTRandomInt (kouhoList.Count); // 料理データを取得する
				ret = kouhoList [index];
			}

			//手数のかかる料理が2点以上だったらやりなおす
			if ( ret.Teku >= TEKUBORDER ) {
				// Counts against whatever ryouriData holds now, including old slots that
				// shuffleRyouri has not yet replaced.
				for ( int i = 0; i < omiseRyouriNum; i++ ) {
					if ( ryouriData [ i ] != null ) {
						if ( ryouriData [ i ].Teku > TEKUBORDER ) {
							tekuCount++;
						}
					}
				}

				if ( tekuCount >= 2 ) {
					print ( "Takai mono ga oosugi." );
					// 次のループへ
					continue;
				}
			}

			//同じ料理がお店にあったらやり直す
			bool shinakasaBool = false;
			for ( int i = 0; i < omiseRyouriNum; i++ ) {
				if ( ryouriData [ i ] != null ) {
					if ( ret.Id.CompareTo( ryouriData [ i ].Id ) == 0 ) {
						shinakasaBool = true;
					}
				}
			}

			if ( !shinakasaBool ) {
				//条件を満たしていたらループをぬける
				breakFlag = true;
			}
		}
		return ret; // 料理データを返す
	}

	/// <summary>
	/// With no attribute every dish passes; otherwise the dish needs a positive value in the
	/// matching field. Values not handled by the switch return false.
	/// </summary>
	private bool checkRyouriZokusei(RyouriData r){
		bool ret = false;
		switch(userData.OmiseZokusei){
			case UserData.EnumParam.Ohukuro:
				if(r.Ohukuro > 0){
					ret = true;
				}
				break;
			case UserData.EnumParam.Hosonaga:
				if(r.Hosonaga > 0){
					ret = true;
				}
				break;
			case UserData.EnumParam.Stamina:
				if(r.Stamina > 0){
					ret = true;
				}
				break;
			case UserData.EnumParam.Sweet:
				if(r.Sweet > 0){
					ret = true;
				}
				break;
			case UserData.EnumParam.Spicy:
				if(r.Spicy > 0){
					ret = true;
				}
				break;
			case UserData.EnumParam.Rich:
				if(r.Rich > 0){
					ret = true;
				}
				break;
			case UserData.EnumParam.None:
				ret = true;
				break;
			}
		return ret;
	}

	//料理表示品の確認と補充
	private void supplyRyouri() {
		for (int i = 0; i < omiseRyouriNum; i++) {
			if (ryouriData [i] == null) {
				ryouriData [i] = chooseOneRyouri ();
			}
		}
	}

	//料理全更新
	private void shuffleRyouri() {
		for (int i = 0; i < omiseRyouriNum; i++) {
			ryouriData [i] = chooseOneRyouri ();
		}

		for (int i = 0; i < omiseRyouriNum; i++) {
			UnityEngine.Debug.Log ( "Choosen Ryouri = " + ryouriData [ i ].NameJa ); // デバッグ用ログ
		}
	}

	/// <summary>
	/// Copies the loaded resources into ryouriTex, iconTex and obachanAnim, and puts each large
	/// texture on its dish polygon.
	/// </summary>
	private void setup(){
		for (int i = 0; i < omiseRyouriNum; i++) {
			ryouriTex [i] = texLoader [i].Resource;
			iconTex [i] = iconTexLoader [i].Resource;

			ryouri [i].ChangeTexture (ryouriTex [i]);
		}

		//! おばちゃんのアニメーションを受け渡し
		for (int i = 0; i < obachanAnimNum; i++){
			obachanAnim [i] = animLoader[ i ].Resource;
		}
	}

	private void setRyouriCallBack(){
		for (int i = 0; i < omiseRyouriNum; i++) {
			// Each closure needs its own index copy; the loop variable i is shared across
			// iterations.
			int n = i; // 宣言をコール内に。

			// 料理タッチ
			ryouri [i].AddOnMouseDownCallback ( "OmiseAll", ( string arg1, UserInput.KeyState arg2 ) => {
				// Touching the dish that is already selected does nothing; otherwise press plays a
				// click, and release selects the dish in downParts and speaks its line.
				if ( downParts.CurrentRyouri != null && downParts.CurrentRyouri.Id.CompareTo( ryouriData [ n ].Id ) == 0 ){
					return true;
				}

				SystemScene.aamc.PlayButtonClick(); // ボタンクリック
				return true;
			} );
			ryouri [i].AddOnMouseUpCallback( "OmiseAll", ( string arg1, UserInput.KeyState arg2 ) => {
				if ( downParts.CurrentRyouri != null && downParts.CurrentRyouri.Id.CompareTo( ryouriData [ n ].Id ) == 0 ){
					return true;
				}

				downParts.SetRyouriInfo( ryouriData [ n ], iconTex[ n ], n );
				setSerihuRyouri ( n );
				return true;
			} );
		}
	}

	// 個別のコールバック設定するよ
	private void setCallBack () {
		commonButton = this.GetComponentFromChildren<CommonButtonsCode>( "CommonButtons" );
		commonButton.AddCommonButtonCallback( ( ECommonButton obj ) => {
			switch ( obj ){
			case ECommonButton.Map:
				state = State.None;
				setSerihu("oba_00_0010");
				MonoBehaviourHelper.Wait( this, 0.5f, () => {
					SystemScene.fpp.PrepareFadeOutState( () => {
						SystemScene.aamc.StopObachanSerihu(); // 長いセリフはここで音を止める
						destroy();
						SystemScene.sys.changeScene("common/Prefabs/Scenes/MapSceneRoot");
					}); // フェードアウト
				});
				break;
			case ECommonButton.Shiiku:
				state = State.None;
				setSerihu("oba_00_0010");
				MonoBehaviourHelper.Wait( this, 0.5f, () => {
					SystemScene.fpp.PrepareFadeOutState( () => {
						SystemScene.aamc.StopObachanSerihu(); // 長いセリフはここで音を止める
						destroy();
						SystemScene.sys.changeScene("common/Prefabs/Scenes/IkuseiSceneRoot");
					}); // フェードアウト
				});
				break;
			case ECommonButton.Asobikata:
				StoreActiveChildren();
				SetActiveStoredChildren(false);
				{
					State backupState = state;
					state = State.None;

					ResourceLoader<UnityEngine.Object> zukan = new ResourceLoader<UnityEngine.Object>();
					zukan.StartLoading( this, "common/Prefabs/Sonota/SonotaMenuRoot", (UnityEngine.Object arg) => {
						GameObject obj = ( GameObject )Instantiate( zukan.Resource );
						obj.transform.parent = SystemScene.InstantiateObjects.transform;
						var root = obj.GetComponent<SonotaMenuRootComponent>();
						root.OnExit = () => {
							root.DestroyThisOnLastUpdate();
							if(SystemScene.IsExtDataReset){ // リロード
								SystemScene.sys.changeScene("common/Prefabs/Scenes/OmiseSceneRoot");
								SystemScene.IsExtDataReset = false;
								SystemScene.fpp.SetFadingInParamsFromBlack();
							}else{
								this.checkKoushinMark();
								SetActiveStoredChildren(true);
								ReleaseStoredChildren();
								obachan.Animation = obachanAnim[ 0 ]; // おばちゃんを最初のアニメーションに戻す
								state = backupState;

								CheckZukanKoushinMark ();
							}
						};
					} );
				}
				break;
			case ECommonButton.Zukan:
				StoreActiveChildren();
				SetActiveStoredChildren(false);
				{
					State backupState = state;
					state = State.None;

					ResourceLoader<UnityEngine.Object> zukan = new ResourceLoader<UnityEngine.Object>();
					zukan.StartLoading( this, "common/Prefabs/Zukan/ZukanMenuRoot", (UnityEngine.Object arg) => {
						GameObject obj = ( GameObject )Instantiate( zukan.Resource );
						obj.transform.parent = SystemScene.InstantiateObjects.transform;
						var root = obj.GetComponent<ZukanMenuRootComponent>();

						root.OnExit = () => {
							SetActiveStoredChildren(true);
							obachan.Animation = obachanAnim[ 0 ]; // おばちゃんを最初のアニメーションに戻す
							ReleaseStoredChildren();

							root.DestroyThisOnLastUpdate();
							state = backupState;

							CheckZukanKoushinMark ();
						};
					} );
				}
				break;
			default:
				break;
			}
		} );

		//料理のコールバック
		setRyouriCallBack();

		//おばちゃんタッチ
		obachanCol.AddOnMouseDownCallback( "OmiseAll", ( string arg1, UserInput.KeyState arg2 ) => {
			SystemScene.aamc.PlayButtonClick(); // ボタンクリック
			return true;
		});
		// The tap count goes up first, so the condition passed to AchievementCheck with 123 holds
		// from the first tap.
		obachanCol.AddOnMouseUpCallback( "OmiseAll", ( string arg1, UserInput.KeyState arg2 ) => {
			SetSerihuTouch();
			userData.AddObachanTapCount();
			AchievementCode.AchievementCheck( userData, 123, ()=>{
				return userData.ObachanTapCount >= 1;
			});
			return true;
		} );

		//レジ
		regiCol.AddOnMouseDownCallback(	"OmiseAll", (string arg1, UserInput.KeyState arg2) => {
			if ( !sellFlg ) { // お店の料理 ないときのセリフ
				setSerihu("oba_00_0031");
				return true;
			}

			SystemScene.aamc.PlayButtonClick(); // ボタンクリック
			return true;
		});
		regiCol.AddOnMouseUpCallback(	"OmiseAll", (string arg1, UserInput.KeyState arg2) => {
			if ( !sellFlg ) { // お店の料理 ないときのセリフ
				setSerihu("oba_00_0031");
				return true;
			}

			startLoadingUrumonoList();

			obachan.Animation = obachanAnim[ 0 ]; // おばちゃんを最初のアニメーションに戻す
			userData.IsCheckedFirstUruMark = true;
			setFirstUruMark ( false );
			return true;
		});

		//鍋
		nabeCol.AddOnMouseDownCallback( "OmiseAll", ( string arg1, UserInput.KeyState arg2 ) => {
			if ( !userData.IsRecipeAvailable ) {
				return true;
			}

			SystemScene.aamc.PlayButtonClick(); // ボタンクリック
			return true;
		});
		// Requires recipes unlocked and at least 15 purchases. A negative CurrentRecipe opens the
		// recipe list; otherwise the cooking screen opens for the current recipe.
		nabeCol.AddOnMouseUpCallback( "OmiseAll", ( string arg1, UserInput.KeyState arg2 ) => {
			if ( !userData.IsRecipeAvailable ) {
				return true;
			}

			if(userData.KounyuuCount < reqKounyuuCountForRecipe){
				return true;
			}

			setRecipeMark (false);
			userData.NewRecipeLookFlag = false; // 鍋のボタンに触れたらレシピマークが消える
			userData.IsCheckedFirstRecipeMark = true; // レシピマークチェックしたよ
			setFirstRecipeMark (false);
			if(userData.CurrentRecipe < 0){
				startLoadingRecipeList();
			}else{
				StartLoadingTounyuu ();
			}
			obachan.Animation = obachanAnim[ 0 ]; // おばちゃんを最初のアニメーションに戻す
			return true;
		});
	}

	private void setRyouri(){ // 並べる料理を決める
		DateTime current = DateTime.Now;
		DateTime prev = userData.PrevOmiseTime;
		// && binds tighter than ||. The set is reshuffled when the day of month differs, when two
		// or more days have passed, or on entry with a shop attribute set. Example: the 10th at
		// 23:00 to the 11th at 01:00 differs by Day; March 5 to April 5 has the same Day but is
		// over two days apart.
		if(current.Day != prev.Day || ((current - prev).TotalDays >= 2 || isEnterNow && userData.OmiseZokusei != UserData.EnumParam.None) ){ // 日付が変わっているか
			shuffleRyouri (); // 料理をシャッフル ランダム
		} else {
			for (int i = 0; i < omiseRyouriNum; i++) {
				print ("OmiseScene RyouriFromUserData:" + userData.OmiseRyouriNo[i]);
				// Saved numbers are looked up in the normal list first, then in the seasonal list.
				RyouriData rd = rdl.getData( userData.OmiseRyouriNo[i] );
				if(rd == null){ // 通常の料理になかったら季節限定の料理から探す
					rd = srdl.getData( userData.OmiseRyouriNo[i] );
				}
				ryouriData[i] = rd;
			}

			// Only a fresh entry restocks empty slots; Restart keeps sold slots empty.
			if ( isEnterNow ) {
				supplyRyouri ();
			}
		}

		// 料理データの処理
		for (int i = 0; i < omiseRyouriNum; i++) {
			if (ryouriData [i] == null){ // 何もないときはパス
				continue;
			}

			string player_str_a = string.Format ("common/Food/large/large_" + ryouriData [i].Id);
			print (player_str_a);

			texLoader[i].StartLoading( this, player_str_a ); // 料理のイメージ の読み込みをスタートさせる

			player_str_a = string.Format ("common/Food/thm/thm_" + ryouriData [i].Id);
			print (player_str_a);

			iconTexLoader[i].StartLoading( this, player_str_a ); // 料理のアイコン の読み込みをスタートさせる

			state = State.Loading;
			userData.OmiseRyouriNo[i] = ryouriData[i].No;
		}
		setRyouriCallBack();
		// The old visit time is kept for setSerihuEnter before PrevOmiseTime becomes now.
		prevOmiseTime = userData.PrevOmiseTime;
		userData.PrevOmiseTime = current; // 最終来店日時
	}

	public void Kacchau (int n) { // プレイヤーが料理を買う
		ryouri[ n ].gameObject.SetActiveRecursively( false );
		urikire[ n ].visible = true;
		urikire[ n ].DirtyFlag = true;
		ryouriData[ n ] = null;
		userData.OmiseRyouriNo[n] = -1;

		bool sokuhanBool = true;
		for(int i = 0; i < 5; i++){
			if ( ryouriData[ i ] != null ) {
				sokuhanBool = false;
			}
		}

		if ( sokuhanBool ) {
			setSerihuShinagire();

			userData.AddUrikireCount();
			AchievementCode.AchievementCheck( userData, 60, ()=>{
				return userData.UrikireCount >= 1;
			});
		} else {
			setSerihu("oba_00_0013"); // しょうばい、しょうばい
		}
	}

	/// <summary>
	/// Shows the line, restarts the voice, switches obachan to the talking animation, and restores
	/// animation 0 after one second unless a newer line was spoken.
	/// </summary>
	private void setSerihu( string id ) {
		serifuSkipFlg = true;
		serihu.text = odl.getData( id ).Msg;
		SystemScene.aamc.StopObachanSerihu();
		SystemScene.aamc.PlayObachanSerihu();
		obachan.Animation = obachanAnim[ 1 ]; // おばちゃん

		if ( obachanAnimIndex + 1 < 30 ) {
			obachanAnimIndex++;
		} else {
			obachanAnimIndex = 0;
		}

		int index = obachanAnimIndex;
		MonoBehaviourHelper.Wait( SystemScene.ForCoroutineObj, 1.0f, () => {
			if ( obachan != null && index == obachanAnimIndex){
				obachan.Animation = obachanAnim[ 0 ]; // おばちゃん
			}
		});
	}

	private void setSerihu( string id, int n ) { // 数入りのセリフ
		serifuSkipFlg = true;
		// "{num}" in the message is replaced by n in "{0:0}" form, so 7 becomes "7".
		string str = String.Format ("{0:0}", n);
		string msg = odl.getData ( id ).Msg;
		msg = msg.Replace ("{num}", str);
		serihu.text = msg;
		SystemScene.aamc.StopObachanSerihu();
		SystemScene.aamc.PlayObachanSerihu();
		obachan.Animation = obachanAnim[ 1 ]; // おばちゃん

		// おばちゃんアニメーションインデックスの調整
		if (obachanAnimIndex + 1 < 30) {
			obachanAnimIndex++;
		} else {
			obachanAnimIndex = 0;
		}

		int index = obachanAnimIndex;
		MonoBehaviourHelper.Wait( SystemScene.ForCoroutineObj, 1.0f, () => {
			if ( obachan != null && index == obachanAnimIndex){
				obachan.Animation = obachanAnim[ 0 ]; // おばちゃん
			}
		});
	}

	private void setSerihuShinagire() { // 売り切れのセリフ
		setSerihu("oba_00_0013");
		MonoBehaviourHelper.Wait( this, 2.0f, () => {
			if ( state != State.None ){
				setSerihu("oba_00_0014");
			}
		});
	}

	/// <summary>
	/// Maps each shop attribute to its line id; None and unlisted values give an empty string.
	/// </summary>
	private string getZokuseiSerifuId(){
		string ret = string.Empty;
		if ( userData.OmiseZokusei == UserData.EnumParam.Ohukuro ) {
			ret = "oba_00_0004";
		} else if ( userData.OmiseZokusei == UserData.EnumParam.Hosonaga ) {
			ret = "oba_00_0005";
		} else if ( userData.OmiseZokusei == UserData.EnumParam.Stamina ) {
			ret = "oba_00_0006";
		} else if ( userData.OmiseZokusei == UserData.EnumParam.Sweet ) {
			ret = "oba_00_0007";
		} else if ( userData.OmiseZokusei == UserData.EnumParam.Spicy ) {
			ret = "oba_00_0008";
		} else if ( userData.OmiseZokusei == UserData.EnumParam.Rich ) {
			ret = "oba_00_0009";
		} else {
			ret = string.Empty;
		}
		return ret;
	}

	/// <summary>
	/// Runs only on the first entry, after setRyouri filled all five slots, so the Rare loop has no
	/// null check. The first line depends on the season: at the first ever entry or on a season
	/// change a start-of-season line waits 3s; later in the same season getIsExcelMonth picks
	/// another line with 4s; otherwise the default line waits 1s. The second line prefers the
	/// attribute line, then any dish with Rare 4 or more, then a random one of three if something
	/// sells, else 0001.
	/// </summary>
	private void setSerihuEnter() { // お店に入ったとき
		float interval = 1f;
		string idWheater = "oba_00_0000";
		string serihuId = string.Empty;

		int currentMonth = DateTime.Now.Month;
		AppHelper.EnumSeason season = AppHelper.GetSeason( currentMonth );
		int prevMonth = prevOmiseTime.Month;

		print ("prevMonth = " + prevMonth);
		print ("currentMonth = " + currentMonth);
		print ("AppHelper.GetSeason( prevMonth ) = " + AppHelper.GetSeason( prevMonth ));
		print ("season = " + season);

		if ( AppHelper.GetSeason( prevMonth ) != season || !userData.IsFirstOmiseEnterDone ) { // シーズン始め
			interval = 3f;
			userData.IsFirstOmiseEnterDone = true;
			switch ( season ) {
				case AppHelper.EnumSeason.Spring:
					idWheater = "oba_00_0032";
					break;
				case AppHelper.EnumSeason.Summer:
					idWheater = "oba_00_0034";
					break;
				case AppHelper.EnumSeason.Fall:
					idWheater = "oba_00_0036";
					break;
				case AppHelper.EnumSeason.Winter:
					idWheater = "oba_00_0038";
					break;
			}
		} else if ( getIsExcelMonth (currentMonth, prevMonth) ) {
			interval = 4f;
			switch ( season ) {
			case AppHelper.EnumSeason.Spring:
				idWheater = "oba_00_0033";
				break;
			case AppHelper.EnumSeason.Summer:
				idWheater = "oba_00_0035";
				break;
			case AppHelper.EnumSeason.Fall:
				idWheater = "oba_00_0037";
				break;
			case AppHelper.EnumSeason.Winter:
				idWheater = "oba_00_0039";
				break;
			}
		}
			
		bool isRareSalesOfRyouri = false;
		for ( int i = 0; i < omiseRyouriNum; i++ ) {
			if ( ryouriData [ i ].Rare >= 4 ){
				isRareSalesOfRyouri = true;
			}
		}

		serihuId = getZokuseiSerifuId ();
		// A non-empty attribute id wins; the empty branch keeps it.
		if(serihuId.CompareTo(string.Empty) != 0){
		}else if ( isRareSalesOfRyouri ){ // 高レアリティ料理が並んでいる
			serihuId = "oba_00_0003";
		} else if ( sellFlg ) { // 売れるものがある
			int a = RandomUtil.GetMTRandomInt ( 3 );
			if(a == 0){
				serihuId = "oba_00_0001";
			}else if(a == 1){
				serihuId = "oba_00_0002";
			}else{
				serihuId = "oba_00_0040";
			}
		}else{ // 売れない
			serihuId = "oba_00_0001";
		}

		setSerihu( idWheater ); // 季節のセリフを先に再生
		serifuSkipFlg = false;
		// The second line is dropped if another line was spoken during the interval.
		MonoBehaviourHelper.Wait( this, interval, () => {
			if(serifuSkipFlg){ // 他のセリフで上書きしたら
				return;
			}
			setSerihu( serihuId );
		} );
	}

	private void setSerihuRyouri(int n) {
		if ( ryouriData [ n ].Teku > userData.Teku ) { 
			setSerihu("oba_00_0012");
		} else {
			// どこに収容されているかによって参照する配列を変える
			int count = 0;
			int no = ryouriData[ n ].No;
			int divisionNo = no / 10000;
			if ( divisionNo == 0 ) {
				count = userData.Ryouri[ no ];
			} else if(divisionNo == 1) {
				count = userData.RyouriS1[ no % 10000 ];
			} else if(divisionNo == 2) {
				count = userData.RyouriS2[ no % 10000 ];
			} else if(divisionNo == 3) {
				count = userData.RyouriS3[ no % 10000 ];
			} else if(divisionNo == 4) {
				count = userData.RyouriS4[ no % 10000 ];
			}

			if ( count == 0 ) {
				setSerihu( "oba_00_0030", count ); // おすすめ料理
			} else {
				setSerihu( "oba_00_0011", count ); // おすすめ料理
			}
		}
	}

	public void SetSerihuTouch() { // おばちゃんタッチのセリフ
		int kouho = userData.GetMoguZukanNum();
		int no = 0;
		// Below 14 only the first 10 touch lines can be chosen.
		if(kouho >= 14){
			no = RandomUtil.GetMTRandomInt( OmiseScene.reqKounyuuCountForRecipe );
		}else{ 
			no = RandomUtil.GetMTRandomInt( 10 );
		}
		setSerihu( serihuTouch[ no ] );
	}

	//売りもの
	private void startLoadingUrumonoList() {
		// Switching state makes onUpdate poll the loader and instantiate the list when it is
		// ready.
		urumonoListLoader.StartLoading( this, "common/Prefabs/UrumonoList" );
		state = State.LoadingUrumonoList;
	}

	//レシピリスト
	private void startLoadingRecipeList() {
		recipeListLoader.StartLoading( this, "common/Prefabs/RecipeList" );
		state = State.LoadingRecipeList;
	}

	//レシピ投入画面
	public void StartLoadingTounyuu() {
		tounyuuLoader.StartLoading( this, "common/Prefabs/Tounyuu" );
		state = State.LoadingTounyuu;
	}

	private void setupUrumonoList() {
		GameObject obj = (GameObject)Instantiate( urumonoListLoader.Resource );
		obj.transform.parent = SystemScene.InstantiateObjects.transform;
		urumonoList = obj.GetComponent<UrumonoList>();
		urumonoList.ToString();
	}

	private void setupRecipeList() {
		GameObject obj = (GameObject)Instantiate( recipeListLoader.Resource );
		obj.transform.parent = SystemScene.InstantiateObjects.transform;
		recipeList = obj.GetComponent<RecipeList>();
		recipeList.ToString();
	}

	private void setupTounyuu() {
		GameObject obj = (GameObject)Instantiate( tounyuuLoader.Resource );
		obj.transform.parent = SystemScene.InstantiateObjects.transform;
		var tounyuu = obj.GetComponent<Tounyuu>();
		
		// The cooking screen only receives a recipe list when one has been assigned.
		if(RecipeListProp != null){
			tounyuu.RecipeListProp = RecipeListProp;
		}
	}
		
	public bool IsOmiseSceneActive() {
		// False only while the dish textures and animations are still loading.
		return state != State.Loading;
	}

	public void setUruMark(bool b) {
		uruMark.gameObject.active = b;
	}

	public void setRecipeMark(bool b) {
		recipeMark.gameObject.active = b;
	}

	public void setFirstRecipeMark(bool b) {
		firstRecipeMark.gameObject.active = b;
	}

	public void setFirstUruMark(bool b) {
		firstUruMark.gameObject.active = b;
	}

	/// <summary>
	/// Seasons run in blocks of three months starting in March, June, September and December. A
	/// seasonal dish appears from its own month to the end of its block: in May, dishes for March,
	/// April and May qualify, and a June dish does not. Months outside 1 to 12 return false.
	/// </summary>
	private bool chinretuCheck(int currentMonth, int ryouriMonth){
		switch(currentMonth){
		case 3:
			if ( ryouriMonth == 3 ) {
				return true;
			}
			break;
		case 4:
			if ( ryouriMonth == 3 || ryouriMonth == 4 ) {
				return true;
			}
			break;
		case 5:
			if ( ryouriMonth == 3 || ryouriMonth == 4 || ryouriMonth == 5) {
				return true;
			}
			break;
		case 6:
			if ( ryouriMonth == 6 ) {
				return true;
			}
			break;
		case 7:
			if ( ryouriMonth == 6 || ryouriMonth == 7 ) {
				return true;
			}
			break;
		case 8:
			if ( ryouriMonth == 6 || ryouriMonth == 7|| ryouriMonth == 8 ) {
				return true;
			}
			break;
		case 9:
			if ( ryouriMonth == 9 ) {
				return true;
			}
			break;
		case 10:
			if ( ryouriMonth == 9 || ryouriMonth == 10 ) {
				return true;
			}
			break;
		case 11:
			if ( ryouriMonth == 9 || ryouriMonth == 10 || ryouriMonth == 11 ) {
				return true;
			}
			break;
		case 12:
			if ( ryouriMonth == 12 ) {
				return true;
			}
			break;
		case 1:
			if ( ryouriMonth == 12 || ryouriMonth == 1 ) {
				return true;
			}
			break;
		case 2:
			if ( ryouriMonth == 12 || ryouriMonth == 1 || ryouriMonth == 2 ) {
				return true;
			}
			break;
		default:
			return false;
		}
		return false;
	}

	/// <summary>
	/// True when the current month is the second or third of its block and the previous visit month
	/// is earlier in the same block. Example: current 11 with previous 9 is true; current 9 is
	/// always false, and the same month twice is false. setSerihuEnter only calls it when the
	/// season has not changed.
	/// </summary>
	private bool getIsExcelMonth( int currentMonth, int prevMonth ) {
		bool ret = false;
		switch ( currentMonth ) {
		case 3:
			ret = false;
			break;
		case 4:
			if(prevMonth == 3){
				ret = true;
			}
			break;
		case 5:
			if(prevMonth == 3 || prevMonth == 4){
				ret = true;
			}
			break;
		case 6:
			ret = false;
			break;
		case 7:
			if(prevMonth == 6){
				ret = true;
			}
			break;
		case 8:
			if(prevMonth == 6 || prevMonth == 7){
				ret = true;
			}
			break;
		case 9:
			ret = false;
			break;
		case 10:
			if(prevMonth == 9){
				ret = true;
			}
			break;
		case 11:
			if(prevMonth == 9|| prevMonth == 10){
				ret = true;
			}
			break;
		case 12:
			ret = false;
			break;
		case 1:
			if ( prevMonth == 12 ) {
				return true;
			}
			break;
		case 2:
			if(prevMonth == 12 || prevMonth == 1){
				ret = true;
			}
			break;
		default:
			ret = false;
			break;
		}
		return ret;
	}

	/// <summary>
	/// Picks Japanese or English asset paths. One material is shared by the background, the
	/// sold-out overlays and downParts, and the dishes and background are shown again only after it
	/// arrives. The sell and recipe mark animations are set when their loads finish.
	/// </summary>
	private void localize(){ // 言語ごとのリソース読み込み
		setVisible( false );

		gamen0302MatLoader = new ResourceLoader<Material>();
		uruMarkAnimLoader = new ResourceLoader<SsAnimation>();
		firstMarkAnimLoader = new ResourceLoader<SsAnimation>();
		recipeMarkAnimLoader = new ResourceLoader<SsAnimation>();

		string gamen0302MatStr = string.Empty;
		string uruMarkAnimStr = string.Empty;
		string firstMarkAnimStr = string.Empty;
		string recipeMarkAnimStr = string.Empty;

		if ( LanguageChecker.IsJapanese ) { // 日本語ならそのまま読み込み
			gamen0302MatStr = "ja/Images/gamen/Materials/gamen_03_02ja";
			uruMarkAnimStr = "ja/Images/gamen/assets/regi_suji_ja_ssa";
			firstMarkAnimStr = "ja/Images/gamen/assets/bikkuri_ja_ssa";
			recipeMarkAnimStr = "ja/Images/gamen/assets/new_ja_ssa";
		} else { // それ以外なら英語読み込み
			gamen0302MatStr = "en/Images/gamen/Materials/gamen_03_02en";
			uruMarkAnimStr = "en/Images/gamen/assets/regi_suji_en_ssa";
			firstMarkAnimStr = "en/Images/gamen/assets/bikkuri_en_ssa";
			recipeMarkAnimStr = "en/Images/gamen/assets/new_en_ssa";
		}

		// 読み込みスタート
		gamen0302MatLoader.StartLoading( this, gamen0302MatStr,(Material arg) => {
			Material mat = gamen0302MatLoader.Resource;

			// 背景
			bg.SetMaterial( mat );
	
			// 売り切れ
			for ( int i = 0; i < omiseRyouriNum; i++ ) {
				urikire[ i ].SetMaterial( mat );
				setVisible( true );
			}
	
			// 下の方のパーツ
			downParts.SetMaterial( mat );
		});

		//売りものマークのアニメーション
		uruMarkAnimLoader.StartLoading( this, uruMarkAnimStr, ( SsAnimation arg ) => {
			uruMark.Animation = uruMarkAnimLoader.Resource;
		} );


		//ビックリマークのアニメーション
		firstMarkAnimLoader.StartLoading( this, firstMarkAnimStr, ( SsAnimation arg ) => {
		} );

		//レシピマークのアニメーション
		recipeMarkAnimLoader.StartLoading( this, recipeMarkAnimStr, ( SsAnimation arg ) => {
			recipeMark.Animation = recipeMarkAnimLoader.Resource;
		} );
	}

	/// <summary>
	/// Pauses the shop; when the first recipe is done, the gamen05_001 dialog resumes Update and
	/// clears NewRecipeFlag on close.
	/// </summary>
	private void newRecipeDialogCheck(){
		state = State.None;
		DialogMsgDataList dataList = systemScene.DialogMsgDataListProp;
		if ( userData.IsFirstRecipeDone ) {
			SystemScene.sys.OpenDialog( dataList.getData("gamen05_001").Msg, false, () => {
				state = State.Update;
				userData.NewRecipeFlag = false;
			});
		}
	}

	/// <summary>
	/// Needs recipes unlocked, an unseen new recipe and at least 15 purchases; the first-time mark
	/// is shown until it has been checked once, and the regular mark after that.
	/// </summary>
	private void recipeMarkCheck() {
		if ( !userData.IsRecipeAvailable ) { // レシピが使えない
			return;
		}
		if ( userData.NewRecipeLookFlag && userData.KounyuuCount >= reqKounyuuCountForRecipe ){
			if(!userData.IsCheckedFirstRecipeMark){
				setFirstRecipeMark (true);
			}else{
				setRecipeMark (true);
			}
		}
	}

	/// <summary>
	/// The sell mark follows sellFlg; the first-time sell mark is shown only when something sells
	/// and it has not been checked.
	/// </summary>
	private void uruMarkCheck() {
		sellFlg = userData.CheckCanSell();
		setUruMark ( sellFlg );
		if ( sellFlg && !userData.IsCheckedFirstUruMark ) {
			setFirstUruMark ( true );
		} else {
			setFirstUruMark ( false );
		}
	}

	private void setHatoVisible( bool b ) {
		hato.visible = b;
		hato.DirtyFlag = true;
	}

	//鍋とふたの表示
	private void dispNabe(){
		if (userData.IsRecipeAvailable){
			nabe.visible = true;
			nabe.DirtyFlag = true;
			if ( !userData.IsNabeEmpty() ) {
				nabeHuta.visible = true;
				nabeHuta.DirtyFlag = true;
			} else {
				nabeHuta.visible = false;
				nabeHuta.DirtyFlag = true;
			}
		}else{
			nabe.visible = false;
			nabe.DirtyFlag = true;
			nabeHuta.visible = false;
			nabeHuta.DirtyFlag = true;
		}
	}

	private void destroy(){
	}
		
	/// <summary>
	/// Shows the update mark while userData.IsKoushin holds.
	/// </summary>
	private void checkKoushinMark() {
		if ( userData.IsKoushin ) {
			koushinMarkSonota.visible = true;
		} else {
			koushinMarkSonota.visible = false;
		}
		koushinMarkSonota.DirtyFlag = true;
	}

	/// <summary>
	/// Shown when any of the three collection update checks reports something new.
	/// </summary>
	public void CheckZukanKoushinMark () {
		if ( userData.GetIsZukanKoushin () || userData.GetIsZukanRyouriKoushin () || userData.GetIsZukanOmoideKoushin() ) {
			koushinMarkZukan.visible = true;
		} else {
			koushinMarkZukan.visible = false;
		}
		koushinMarkZukan.DirtyFlag = true;
	}
}
