/*
 * Plays a paged story event by loading event XML, collecting each distinct image path its pages
 * use and loading those textures, then stepping through pages on key presses while fading the text
 * and the upper image in and out. At the end it unloads the textures and either changes scene or
 * hands control to OnContinue or OnExit. onUpdate is a state machine driven by state. While a fade
 * runs, state is None so no branch fires, and the fade's finish callback sets the next state.
 * texPathList, texLoader and texList share indices, so the index found for a path selects both its
 * loader and its texture.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EventScene : LocalMono 
{
	/*[Temporary Treatment]****************************************
	1回目
	2回目
	n回
	
	現在のエピソードのストリーミングPATHリスト
	1回目のエピソードのすべてのストリーミングのデータを取得
	なければundefinepath
	valueが存在すれば1回目に取得したPATHを現在の情報に追加
	ループn回
	***********************************************************/
	
	private List<CEventTexInfo> texPathList;
	
	/// <summary>
	/// Both arrays are parallel to texPathList and sized by texNum, which counts the distinct paths
	/// added during loading.
	/// </summary>
	private ResourceLoader<Texture>[] texLoader;
	private Texture[] texList;
	
	private int texNum;

	/// <summary>
	/// Consulted only when IsChangeScene is false: its returned string becomes the story id and the
	/// scene restarts from EventSceneBegin. If it is null, OnExit runs instead.
	/// </summary>
	public System.Func<string> OnContinue;
	public System.Action OnExit = () => {};
	public bool IsChangeScene = true;

	private static System.Action aby;

	/// <summary>
	/// Is checks the parent (Playing) as well as the base comparison, so a test against the parent
	/// state can also match these states.
	/// </summary>
	private class EventSceneEnum : SceneEnum 
	{
		public EventSceneEnum (int i, SceneEnum p) : base (i)
		{ parent = p; }
		
		public static readonly SceneEnum EventSceneWait = new EventSceneEnum (0, SceneEnum.Playing);

		public static readonly SceneEnum EventSceneBegin = new EventSceneEnum (10000, SceneEnum.Playing);
		public static readonly SceneEnum EventSceneLoading = new EventSceneEnum (10500, SceneEnum.Playing);
		public static readonly SceneEnum EventSceneFadingIn = new EventSceneEnum (11000, SceneEnum.Playing);
		public static readonly SceneEnum EventSceneWaitKey = new EventSceneEnum (12000, SceneEnum.Playing);
		public static readonly SceneEnum EventSceneFadingOut = new EventSceneEnum (13000, SceneEnum.Playing);
		public static readonly SceneEnum EventSceneEnd = new EventSceneEnum (14000, SceneEnum.Playing);
		public static readonly SceneEnum EventSceneLoadingXml = new EventSceneEnum (15000, SceneEnum.Playing);

		public override bool Is (SceneEnum target)
		{ return parent.Is (target) || base.Is (target); }

		SceneEnum parent;
	}

	private SceneEnum state = SceneEnum.None;
	public SceneEnum StateProp { get { return state; } }

	private TextMesh tm;
	private SimplePolygon upperImage;
	private SimplePolygon bg;

	private AnimationNumber an;

	private FadingPlainPolygon fpp;

	private SsSprite cursor;
	
	SystemScene systemScene = null;
	private XMLResourceManager r;

	private int currentEventPage;

	private EventEntry ee;

	/// <summary>
	/// When a flag is true, that part is not faded, so text or an image that does not change
	/// between pages stays on screen.
	/// </summary>
	private bool textKeepFlag;
	private bool imageKeepFlag;

	/// <summary>
	/// Text starts at alpha 0, the image is transparent and the cursor is disabled. Setting
	/// EventSceneBegin makes the first update start the XML load.
	/// </summary>
	protected override void onAwake ()
	{
		base.onAwake ();
		texPathList = new List<CEventTexInfo>();
		tm = LocalExt.MonoBehavirotExt.GetComponentFromChildren<TextMesh> (this, "DownerText");
		LocalExt.TextMeshHelper.SetRenderColorAlpha (tm, 0);
		upperImage = LocalExt.MonoBehavirotExt.GetComponentFromChildren<SimplePolygon> (this, "UpperImage");
		upperImage.SetAlpha (0);
		bg = LocalExt.MonoBehavirotExt.GetComponentFromChildren<SimplePolygon> (this, "BG");
		cursor = LocalExt.MonoBehavirotExt.GetComponentFromChildren<SsSprite> (this, "Cursor");
		LocalExt.SpriteStudioHelper.SetDisable (cursor);

		systemScene = GameObject.Find ("SystemScene").GetComponent<SystemScene> ();
		state = EventSceneEnum.EventSceneBegin;
	}

	/// <summary>
	/// DirtyFlag is set so both polygons pick up the visibility change.
	/// </summary>
	void setVisible (bool b)
	{
		upperImage.visible = b;
		bg.visible = b;
		upperImage.DirtyFlag = true;
		bg.DirtyFlag = true;
	}

	protected override void onStart ()
	{
		base.onStart ();
		setVisible (false);
	}

	protected override void onUpdate ()
	{
		base.onUpdate ();
		// Pages are numbered from 1, so currentEventPage starts at 1 and both keep flags are
		// cleared for the first fade-in.
		if (state.Is (EventSceneEnum.EventSceneBegin)) {
			r = new XMLResourceManager ();
			r.LoadEventXML (this, this);
			state = EventSceneEnum.EventSceneLoadingXml;
			currentEventPage = 1;
			textKeepFlag = false;
			imageKeepFlag = false;
		}
		else if (state.Is (EventSceneEnum.EventSceneLoadingXml)) {
			if (r.IsEndLoading ()) {
				state = EventSceneEnum.EventSceneLoading;
				r.Setup ();
				// 現在使うべきページセットを取得
				ee = r.eventEnts.GetEventPages("ph0");
				// ページ数を取得
				int getEventCount = ee.GetCount ();

				// path
				string resPath = string.Empty;

				// イベントのページ数だけループ
				for (int i = 0; i < getEventCount; i ++)
				{
					// Page numbers start at 1, hence i + 1. Pages without a coordinate entry
					// contribute no texture.
					ImageCoordEntry ic = r.Coords.Get (ee.GetPageImage (i + 1));
					// エントリーが無い
					if (ic == null)
						continue;

					// 暫定処理用
					resPath = ic.Path;

					// リスト用のパス
					int searchIndex = -1; 
					// This is a linear search by path. Only unseen paths are added, so an image
					// used on several pages loads once. For example, pages using A, B, A give
					// texPathList [A, B] and texNum 2.
					for (int j = 0; j < texPathList.Count; j++)
					{
						if (texPathList[j].path.CompareTo (resPath) == 0)
						{
							searchIndex = j;
						}
					}

					// 見つからない
					if (searchIndex < 0)
					{
						CEventTexInfo cEventTexInfo = new CEventTexInfo();
						cEventTexInfo.path = resPath;
						texPathList.Add (cEventTexInfo);
						texNum ++;
					}
					else
						continue;
				}

				// 格納用のローダーを作成
				texLoader = new ResourceLoader<Texture>[texNum];
				texList = new Texture[texNum];

				// リストで指定して取得する
				for (int j = 0; j < texNum; j++) {
					// The loader is created before the localize-data check, so every slot in the
					// array holds a loader.
					texLoader [j] = new ResourceLoader<Texture> ();
					
					// リソースパスを取得
					string resPath2 = texPathList [j].path;

					// xmlをロード
					StoryImgLocalizeData storyImgLocD = systemScene.StoryImgLocalizeDataListProp.getData (resPath2);

					// 取得できなかった（undefined）
					if (storyImgLocD == null)
						continue;
					
					/************************************
					// 取得できた処理
					*************************************/

					// パスを整形
					string beforeCommonIngVersion = "20130918"; // 共通画像の準備中バナー削除データを作った日
					// There are three path shapes. Non-extension data gets a folder prefix and a
					// suffix with no extension. Extension data whose version compares at or below
					// the fixed string uses the language Texture path. Newer extension data may
					// use the common folder. For example, path "x", extension, not common,
					// Japanese, newer: "ja/Texture/xja.png.unity3d".
					string currentVersion = AppHelper.GetUserData ().ExtDataVersion; // ユーザの現在のデータベースバージョン

					// 返ってきた版数がundefined:-1,same:0,over:1のどれか
					int versionRes = currentVersion.CompareTo(beforeCommonIngVersion);

					// デバッグ表示
					Debug.Log ("\t\tcurrentVersion = " + currentVersion);
					Debug.Log ("\t\tbeforeCommonIngVersion = " + beforeCommonIngVersion);
					Debug.Log ("\t\tversionRes = " + versionRes);

					// 準備中バナー削除前
					if (storyImgLocD.IsExt == false)
					{
						if (storyImgLocD.IsCommon == true) {
							resPath2 = "common/" + resPath2 + "co";
						} else {
							// 日本語か
							if (LanguageChecker.IsJapanese == true) {
								resPath2 = "ja/" + resPath2 + "ja";
							} else {
								resPath2 = "en/" + resPath2 + "en";
							}
						}
					}
					else if (versionRes <= 0) // 新データが存在しないので旧データを読ませる
					{
						// 日本語か
						if (LanguageChecker.IsJapanese == true) {
							resPath2 = "ja/Texture/" + resPath2 + "ja.png.unity3d";
						} else {
							resPath2 = "en/Texture/" + resPath2 + "en.png.unity3d";
						}
					}
					else
					{
						if (storyImgLocD.IsCommon == true) {
							resPath2 = "common/" + resPath2 + "co.png.unity3d";
						} else {
							// 日本語か
							if (LanguageChecker.IsJapanese == true) {
								resPath2 = "ja/Texture/" + resPath2 + "ja.png.unity3d";
							} else {
								resPath2 = "en/Texture/" + resPath2 + "en.png.unity3d";
							}
						}
					}

					// 拡張か
					if (storyImgLocD.IsExt == true)
						texLoader [j].StartLoading (this, resPath2, false);
					else
						texLoader [j].StartLoading (this, resPath2);

				}
			}

		} else if (state.Is (EventSceneEnum.EventSceneLoading)) {
			// state is set to Wait before the fade-in is prepared, so nothing runs until its
			// callback switches to FadingIn.
			if (IsEndLoadingImg ()) {
				setup ();
				fpp = SystemScene.fpp;
				state = EventSceneEnum.EventSceneWait;
				fpp.PrepareFadeInState (delegate {
					state = EventSceneEnum.EventSceneFadingIn;
				});
			}
		} else if (state.Is (EventSceneEnum.EventSceneFadingIn)) {
			setVisible (true);
			tm.text = ee.GetPageText (currentEventPage);
			// An empty page text keeps the previous text instead of fading in an empty one.
			textKeepFlag = string.IsNullOrEmpty(tm.text);
			// A missing coordinate entry sets imageKeepFlag, leaving the previous image in place.
			ImageCoordEntry ic = r.Coords.Get (ee.GetPageImage (currentEventPage));
			if (ic != null) {
				upperImage.TextureSourceTop = ic.Top;
				upperImage.TextureSourceLeft = ic.Left;
				upperImage.DirtyFlag = true;
				imageKeepFlag = false;

				// リスト用のパス
				int searchIndex = -1; 
				// The page's path is mapped back to its index to pick the texture loaded for it in
				// setup.
				for (int i = 0; i < texPathList.Count; i++)
				{
					if (texPathList[i].path.CompareTo (ic.Path) == 0)
					{
						searchIndex = i;
					}
				}

				if (searchIndex >= 0)
				{
					upperImage.ChangeTexture (texList[searchIndex]);
					upperImage.visible = true;
					upperImage.DirtyFlag = true;
					print(texLoader[searchIndex].Resource);
				}
			}
			else
			{
				imageKeepFlag = true;
			}

			if(!textKeepFlag)
				LocalExt.TextMeshHelper.StartAlphaFading (tm, this, AnimationNumber.CreateFadingInCount ());
			if(!imageKeepFlag)
				LocalExt.SimplePolygonHelper.StartAlphaFading (upperImage, this, AnimationNumber.CreateFadingInCount ());
			// This counter has the same length as the fades. When it finishes it enables the
			// cursor and moves to WaitKey, while state stays None in between.
			AnimationNumber fadingInFinish = AnimationNumber.CreateFadingInCount ();
			fadingInFinish.AddOnFinish (delegate {
				LocalExt.SpriteStudioHelper.SetEnable (cursor);
				state = EventSceneEnum.EventSceneWaitKey;
			});
			LocalExt.AnimationNumberExt.StartCoroutine (fadingInFinish, this);
			state = SceneEnum.None;
		} else if (state.Is (EventSceneEnum.EventSceneWaitKey)) {
			// Any key advances the page. The cursor is hidden until the next fade-in finishes.
			if (Input.anyKeyDown) {
				state = EventSceneEnum.EventSceneFadingOut;
				LocalExt.SpriteStudioHelper.SetDisable (cursor);
			}
		} else if (state.Is (EventSceneEnum.EventSceneFadingOut)) {
			bool endFlag = false;
			// On the last page both parts fade out and the scene ends. Otherwise a part is kept
			// when CheckNextText or CheckNextImage returns false.
			if(!ee.CheckNextPage(currentEventPage))
			{
				textKeepFlag = false;
				imageKeepFlag = false;
				endFlag = true;
			}
			else
			{
				textKeepFlag = !ee.CheckNextText (currentEventPage);
				imageKeepFlag = !ee.CheckNextImage (currentEventPage);
			}
			if(!textKeepFlag)
				LocalExt.TextMeshHelper.StartAlphaFading (tm, this, AnimationNumber.CreateFadingOutCount ());
			if(!imageKeepFlag)
				LocalExt.SimplePolygonHelper.StartAlphaFading (upperImage, this, AnimationNumber.CreateFadingOutCount ());
			AnimationNumber fadingOutFinish = AnimationNumber.CreateFadingOutCount ();
			fadingOutFinish.AddOnFinish (delegate {
				// The page number advances only after the fade-out finishes, so the fade-out logic
				// reads the page that is still shown.
				currentEventPage ++;
				if (endFlag) {
					state = EventSceneEnum.EventSceneEnd;
				} else {
					state = EventSceneEnum.EventSceneFadingIn;
				}
			});
			LocalExt.AnimationNumberExt.StartCoroutine (fadingOutFinish, this);
			state = SceneEnum.None;
		} else if (state.Is (EventSceneEnum.EventSceneEnd)) {
			// 画像を解除
			for(int i = 0; i < texNum; i++){
				// Each loader releases its asset before the screen fades out.
				texLoader[i].UnLoadAsset();
			}
			
			state = SceneEnum.None;
			fpp = SystemScene.fpp;
			// After the fade-out, the scene either changes to the story's next scene or restarts
			// or exits through the callbacks.
			fpp.PrepareFadeOutState (delegate {
				if (IsChangeScene) {
					SystemScene.sys.changeScene (SystemScene.StoryNextScenePath);
				} else {
					if (OnContinue == null)
						OnExit ();
					else
					{
						AppHelper.GetUserData().SetStoryId(OnContinue());
						state = EventSceneEnum.EventSceneBegin;
					}
				}
			});
		}
	}
	
	/*
	   全部のホールドし終わったかどうか
	   ture  = 全画像ロード終了
	   false = 未ロード
	 */
	public bool IsEndLoadingImg ()
	{
		// Returns true only when every loader reports IsDone, and also when texNum is 0.
		for (int i = 0; i < texNum; i++) {
			if (!texLoader [i].IsDone) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Copies each loaded resource into texList at the matching index. The first texture is shown
	/// as a placeholder until the first page sets its own.
	/// </summary>
	private void setup ()
	{
		// 画像を全部保存
		for (int i = 0; i < texNum; i++) {
			texList [i] = texLoader [i].Resource;
		}
		if (texNum > 0)
			upperImage.ChangeTexture (texList [0]); // とりあえず一つ
		upperImage.visible = true;
		upperImage.DirtyFlag = true;
	}
}

/// <summary>
/// Holds one distinct image path, with an empty default.
/// </summary>
public class CEventTexInfo
{
	public string path = string.Empty;
}
