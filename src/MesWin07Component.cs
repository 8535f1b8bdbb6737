/*
 * Shows a paged notice dialog whose pages of text, images and link banners are queued beforehand
 * through static calls, then opened once with OpenOKDialog. The Add methods fill the static page
 * table. OpenOKDialog counts the pages, builds the dialog from its prefab, shows the first page
 * that has content and wires the buttons. ApplyPageData copies one page into the fixed child slots
 * and starts the texture loads, and the update loop waits in Loading until every load has
 * reported. Each OK press runs nextPage, which skips empty pages and, after the last page, fades
 * the dialog out, destroys it and calls the caller's action.
 */
using UnityEngine;
using LocalExt;

public class MesWin07Component : LocalMono2 {
	public enum MesWin07Mode {
		None,
		OK
	}
	
	/// <summary>
	/// None until the first page is applied. Loading waits for the texture loads started by
	/// ApplyPageData. Update handles input.
	/// </summary>
	private enum LocalState {
		None,
		Loading,
		Update
	}
	
	/// <summary>
	/// One flag per possible texture load on a page: imgMax plus bannerMax is 4, so a single
	/// ApplyPageData can use at most every slot.
	/// </summary>
	private const int loaderMax = 4;
	public const int textMeshMax = 3;
	public const int imgMax = 2;
	public const int bannerMax = 2;
	private const int pageMax = 16;
	
	private LocalState		state			= LocalState.None;
	/// <summary>
	/// Next free slot in isLoadedFlg; it is reset to 0 only when all loads have finished, which
	/// happens before any input can change the page.
	/// </summary>
	private int				isLoadedPointer	= 0;
	private bool[]			isLoadedFlg		= new bool[loaderMax];
	
	public TextMesh[]			textMeshList	= new TextMesh[textMeshMax];
	public SimplePolygon3[]		imgList			= new SimplePolygon3[imgMax];
	public SimplePolygon3[]		bannerList		= new SimplePolygon3[bannerMax];
	
	/// <summary>
	/// Count of pages from index 0 up to the first null entry, set by OpenOKDialog; later pages are
	/// never shown.
	/// </summary>
	private static int				pageNum			= 0;
	/// <summary>
	/// Static, so pages can be queued before any dialog exists; every instance reads the same
	/// table.
	/// </summary>
	private static MesWin07Page[]	pageList		= new MesWin07Page[pageMax];
	private static int				currentAddPage	= 0;
	
	/// <summary>
	/// The open dialog; while it is set, further OpenOKDialog calls return without doing anything.
	/// </summary>
	private static GameObject	dialog		= null;
	
	public string[]				Messages	= null;
	public MesWin07Mode			DialogMode	= MesWin07Mode.None;

	private SimplePolygon3				window			= null;
	private SimplePolygon3				ok				= null;
	private SimplePolygon3				yes				= null;
	private SimplePolygon3				no				= null;
	
	/// <summary>
	/// Static because the banner handlers, each bound to one page index, compare against it to
	/// decide whether to act.
	/// </summary>
	private static int					currentPage		= 0;
	private ZukanMogumonSwitchButtonComponent	okSwitch		= null;
	private ZukanMogumonSwitchButtonComponent	noSwitch		= null;
	
	private bool				isMaterialLoaded= false;
	
	public System.Action		OnOKClicked	= () => {};
	
	/// <summary>
	/// Resets the page count, empties every queued page through Init and destroys this instance's
	/// text, image and banner child objects, nulling their slots so later loops skip them.
	/// </summary>
	public void Clear() {
		pageNum = 0;
		
		for (int i = 0; i < pageMax; i++) {
			if (pageList[i] == null) {
				continue;
			}
			
			pageList[i].Init();
		}
		
		for (int i = 0; i < textMeshMax; i++) {
			if (textMeshList[i] == null) {
				continue;
			}
			
			LocalMono.destroySafety(textMeshList[i].gameObject);
			textMeshList[i] = null;
		}
		
		for (int i = 0; i < imgMax; i++) {
			if (imgList[i] == null) {
				continue;
			}
			
			LocalMono.destroySafety(imgList[i].gameObject);
			imgList[i] = null;
		}
		
		for (int i = 0; i < bannerMax; i++) {
			if (bannerList[i] == null) {
				continue;
			}
			
			LocalMono.destroySafety(bannerList[i].gameObject);
			bannerList[i] = null;
		}
	}
	
	/// <summary>
	/// Puts the text in the first free text slot of the page, creating the page on first use. With
	/// all textMeshMax slots taken the text is dropped; a page of pageMax or more is ignored, while
	/// a negative page throws when the array is indexed.
	/// </summary>
	public static void AddText(string str, Vector2 pos, int page) {
		if (pageMax <= page) {
			return;
		}

		if (pageList[page] == null) {
			pageList[page] = new MesWin07Page();
			pageList[page].Init();
		}
		
		for (int i = 0; i < MesWin07Component.textMeshMax; i++) {
			if (pageList[page].TextMeshData[i] != null) {
				continue;
			}
			
			pageList[page].TextMeshData[i]			= new MesWin07Page.CTextMeshData();
			pageList[page].TextMeshData[i].str		= str;
			pageList[page].TextMeshData[i].pos		= pos;
			
			break;
		}
		
	}
	
	/// <summary>
	/// Same slot rule as AddText, for up to imgMax images; left, top, width and height select the
	/// part of the texture to draw.
	/// </summary>
	public static void AddImg(string path, Vector2 pos, int left, int top, int width, int height, int page) {
		if (pageMax <= page) {
			return;
		}
		
		if (pageList[page] == null) {
			pageList[page] = new MesWin07Page();
			pageList[page].Init();
		}

		for (int i = 0; i < MesWin07Component.imgMax; i++) {
			if (pageList[page].ImgData[i] != null) {
				continue;
			}
			
			pageList[page].ImgData[i]			= new MesWin07Page.CImgData();
			pageList[page].ImgData[i].path		= path;
			pageList[page].ImgData[i].pos		= pos;
			pageList[page].ImgData[i].left		= left;
			pageList[page].ImgData[i].top		= top;
			pageList[page].ImgData[i].width		= width;
			pageList[page].ImgData[i].height	= height;		

			break;
		}
	}
	
	/// <summary>
	/// Same slot rule as AddText, for up to bannerMax banners; linkPath is the address opened when
	/// the banner is released on its own page.
	/// </summary>
	public static void AddBanner(string imgPath, Vector2 pos, int left, int top, int width, int height, string linkPath, int page) {
		if (pageMax <= page) {
			return;
		}
		
		if (pageList[page] == null) {
			pageList[page] = new MesWin07Page();
			pageList[page].Init();
		}
		
		for (int i = 0; i < MesWin07Component.bannerMax; i++) {
			if (pageList[page].BannerData[i] != null) {
				continue;
			}
			
			pageList[page].BannerData[i]			= new MesWin07Page.CBannerData();
			pageList[page].BannerData[i].imgPath	= imgPath;
			pageList[page].BannerData[i].pos		= pos;
			pageList[page].BannerData[i].linkPath	= linkPath;
			pageList[page].BannerData[i].left		= left;
			pageList[page].BannerData[i].top		= top;
			pageList[page].BannerData[i].width		= width;
			pageList[page].BannerData[i].height		= height;
		
			break;
		}
	}

	/// <summary>
	/// The state is set to Loading before the range and null checks, so a missing page still passes
	/// through Loading; with no load started, every flag stays true and the next update moves to
	/// Update.
	/// </summary>
	private void ApplyPageData(int page) {
		state = LocalState.Loading;
		
		if (page >= pageMax) {
			return;
		}
		
		if (pageList[page] == null) {
			return;
		}
		
		// Text slot i matches child slot i: filled slots are shown and moved in x and y, keeping
		// their z; empty ones are hidden.
		for (int i = 0; i < pageList[page].TextMeshData.Length; i++) {
			if (pageList[page].TextMeshData[i] == null) {
				textMeshList[i].gameObject.SetActiveRecursively(false);
			}
			else {
				textMeshList[i].gameObject.SetActiveRecursively(true);

				textMeshList[i].text									=	pageList[page].TextMeshData[i].str;
				Vector3 newPosition										=	textMeshList[i].transform.localPosition;
				newPosition.x											= 	pageList[page].TextMeshData[i].pos.x;
				newPosition.y											= 	pageList[page].TextMeshData[i].pos.y;
				textMeshList[i].transform.localPosition					=	newPosition;
			}
		}
		
		for (int i = 0; i < pageList[page].ImgData.Length; i++) {
			if (pageList[page].ImgData[i] == null) {
				imgList[i].gameObject.SetActiveRecursively(false);
			}
			else if (pageList[page].ImgData[i].path.Length == 0) {
				imgList[i].gameObject.SetActiveRecursively(false);
			}
			else {
				imgList[i].gameObject.SetActiveRecursively(true);
			
				// Each started load takes its own flag and clears it; the callback sets it again,
				// so Loading lasts until every callback has run.
				int localPointer = isLoadedPointer;
				isLoadedPointer++;
				
				isLoadedFlg[localPointer] = false;
					
				// The loop variable is copied so each callback writes to its own slot rather than
				// to the final value of i.
				int j = i;
				
				// The bundle name is the path plus ".png.unity3d". When ExternalDataLoader reports
				// it as external, the texture comes from the asset bundle; otherwise the bare path
				// goes to ResourceLoader.
				string path = pageList[page].ImgData[i].path + ".png.unity3d";
				
				if (ExternalDataLoader.GetIsUseExtData(path)) {
					// The callback reads pageList[page] when the load completes, not when it
					// starts, and only then makes the slot visible with its position and source
					// rectangle.
					SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(SystemScene.ForCoroutineObj, path, (Texture arg) => {
						imgList[j].ChangeTexture(arg);
						imgList[j].SetLocalPosition(pageList[page].ImgData[j].pos);
						imgList[j].TextureSourceLeft = pageList[page].ImgData[j].left;
						imgList[j].TextureSourceTop = pageList[page].ImgData[j].top;
						imgList[j].TextureSourceWidth = pageList[page].ImgData[j].width;
						imgList[j].TextureSourceHeight = pageList[page].ImgData[j].height;
						imgList[j].Visible = true;
						imgList[j].DirtyFlag = true;
						
						isLoadedFlg[localPointer] = true;
					}, string.Empty);
				}
				else {
		            ResourceLoader<Texture> loader = new ResourceLoader<Texture>();
		            loader.StartLoading(SystemScene.ForCoroutineObj, pageList[page].ImgData[i].path, delegate(Texture arg) {
						imgList[j].ChangeTexture(arg);
						imgList[j].SetLocalPosition(pageList[page].ImgData[j].pos);
						imgList[j].TextureSourceLeft = pageList[page].ImgData[j].left;
						imgList[j].TextureSourceTop = pageList[page].ImgData[j].top;
						imgList[j].TextureSourceWidth = pageList[page].ImgData[j].width;
						imgList[j].TextureSourceHeight = pageList[page].ImgData[j].height;
						imgList[j].Visible = true;
						imgList[j].DirtyFlag = true;
						
						isLoadedFlg[localPointer] = true;
					});
				}
			}
		}
		
		// Banners follow the same load and flag steps as images, but an empty imgPath does not
		// hide the slot.
		for (int i = 0; i < pageList[page].BannerData.Length; i++) {
			if (pageList[page].BannerData[i] == null) {
				bannerList[i].gameObject.SetActiveRecursively(false);
			}
			else {
				bannerList[i].gameObject.SetActiveRecursively(true);
			
				int localPointer = isLoadedPointer;
				isLoadedPointer++;

				isLoadedFlg[localPointer] = false;
				
				string path = pageList[page].BannerData[i].imgPath + ".png.unity3d";
				
				int j = i;
				if (ExternalDataLoader.GetIsUseExtData(path)) {
					SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(SystemScene.ForCoroutineObj, path, (Texture arg) => {
						bannerList[j].ChangeTexture(arg);
						bannerList[j].SetLocalPosition(pageList[page].BannerData[j].pos);
						bannerList[j].TextureSourceLeft = pageList[page].BannerData[j].left;
						bannerList[j].TextureSourceTop = pageList[page].BannerData[j].top;
						bannerList[j].TextureSourceWidth = pageList[page].BannerData[j].width;
						bannerList[j].TextureSourceHeight = pageList[page].BannerData[j].height;
						bannerList[j].Visible = true;
						bannerList[j].DirtyFlag = true;
						
						isLoadedFlg[localPointer] = true;
					}, string.Empty);
				}
				else {
					ResourceLoader<Texture> loader = new ResourceLoader<Texture>();
		            loader.StartLoading(SystemScene.ForCoroutineObj, pageList[page].BannerData[j].imgPath, delegate(Texture arg) {
						bannerList[j].ChangeTexture(arg);
						bannerList[j].SetLocalPosition(pageList[page].BannerData[j].pos);
						bannerList[j].TextureSourceLeft = pageList[page].BannerData[j].left;
						bannerList[j].TextureSourceTop = pageList[page].BannerData[j].top;
						bannerList[j].TextureSourceWidth = pageList[page].BannerData[j].width;
						bannerList[j].TextureSourceHeight = pageList[page].BannerData[j].height;
						bannerList[j].Visible = true;
						bannerList[j].DirtyFlag = true;
						
						isLoadedFlg[localPointer] = true;
					});
				}
			}
		}
	}
	
	public static void OpenOKDialog(MonoBehaviour mono, System.Action onOKClicked) {
		if (dialog != null) {
			return;
		}
		
		ResourceLoader<GameObject> res = new ResourceLoader<GameObject>();
		// Everything below runs once the prefab has loaded. If no page was queued at index 0,
		// pageNum stays 0 and the method returns before creating the dialog, so onOKClicked is
		// never called.
		res.StartLoading(mono, "common/Prefabs/MesWin07", (GameObject arg) => {
			// Pages are counted only until the first gap: with pages 0, 1, 2 and 4 queued, pageNum
			// is 3.
			for (int i = 0; i < pageMax; i++) {
				if (pageList[i] == null) {
					break;
				}
				
				pageNum++;
			}

			if (pageNum == 0) {
				return;
			}
			
			int j = 0;
			// Finds the first page holding at least one item; if none does, j ends equal to
			// pageNum.
			for (j = 0; j < pageNum; j++) {
				if (!checkPageExist(j)) {
					continue;
				}
				else {
					break;
				}
			}
			
			dialog			= Object.Instantiate(res.Resource) as GameObject;
			MesWin07Component comp 	= dialog.GetComponent<MesWin07Component>();
			comp.DialogMode			= MesWin07Mode.OK;
			comp.SetOKDialogMode();
			// The page is applied before currentPage is set and before the handlers are added; the
			// banner handlers compare against currentPage only when clicked.
			comp.ApplyPageData(j);
			currentPage = j;
			comp.SetButtonCallback();
			comp.OnOKClicked		= onOKClicked;
			
			// Clears the static handle on any destruction of the dialog so a later OpenOKDialog
			// can open again.
			comp.AddOnDestroyAction( () => {
				dialog = null;
			});
			
			if (SystemScene.fpp != null) {
				SystemScene.fpp.PrepareHalfFadeOutState( () => {
				});
			}
		});
	}
	
	public void SetOKDialogMode() {
		yes.gameObject.active = false;
		no.gameObject.active = false;
	}
	
	public void SetYesNoDialogMode() {
		ok.gameObject.active = false;
	}
	
	public void SetButtonCallback() {
	
		Debug.Log("140314_Oshirase SetButtonCallback 1");
		
		// Banner slot j is shared by all pages, so each page adds one more handler to the same
		// banner. Each handler acts only while its own page is shown.
		for (int i = 0; i < MesWin07Component.pageMax; i++)  {
			Debug.Log("140314_Oshirase SetButtonCallback 2");
			
			if (pageList[i] == null) {
				continue;
			}
			
			Debug.Log("140314_Oshirase SetButtonCallback 3");
			
			for (int j = 0; j < MesWin07Component.bannerMax; j++) {
				Debug.Log("140314_Oshirase SetButtonCallback 4");
				
				if (pageList[i].BannerData[j] == null) {
					continue;
				}
				
				Debug.Log("140314_Oshirase SetButtonCallback 5");
				
				string path = pageList[i].BannerData[j].linkPath;
				int pageIndex = i;
				
				bannerList[j].AddOnMouseUpCallback("MesWin07Banner", (string arg1, UserInput.KeyState arg2) => {
					if (pageIndex != currentPage) {
						return false;
					}
					Debug.Log("140314_Oshirase SetButtonCallback 6");
					Debug.Log("140314_Oshirase path = " + path);
					Application.OpenURL(path);
					return true;
				});
			}
		}
		
		Debug.Log("140314_Oshirase SetButtonCallback 7");
		
		switch (DialogMode) {
		case MesWin07Mode.OK:
			Debug.Log("140314_Oshirase SetButtonCallback 8");
			
			// In OK mode the OK button only advances pages; closing the dialog is handled inside
			// nextPage.
			ok.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = () => {
				
				Debug.Log("140314_Oshirase SetButtonCallback 9");
				nextPage();
				
			};
			break;
		}
	}
	
	/// <summary>
	/// True only when the page exists and holds at least one text, image or banner entry. An image
	/// entry with an empty path still counts, although ApplyPageData shows nothing for it.
	/// </summary>
	private static bool checkPageExist(int currentPage) {
		if (pageList == null) {
			return false;
		}
		if (pageList[currentPage] == null) {
			return false;
		}
		
		for (int i = 0; i < pageList[currentPage].TextMeshData.Length; i++) {
			if (pageList[currentPage].TextMeshData[i] != null) {
				return true;
			}
		}
		
		for (int i = 0; i < pageList[currentPage].ImgData.Length; i++) {
			if (pageList[currentPage].ImgData[i] != null) {
				return true;
			}
		}
		
		for (int i = 0; i < pageList[currentPage].BannerData.Length; i++) {
			if (pageList[currentPage].BannerData[i] != null) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Finds the fixed child slots by their 1-based names, such as "MesWin07Message1" to
	/// "MesWin07Message3". All flags start true, so Loading finishes as soon as no load is pending.
	/// </summary>
	protected override void onInit() {
		base.onInit();
		
		for (int i = 0; i < loaderMax; i++) {
			isLoadedFlg[i] = true;
		}
		
		for (int i = 0; i < textMeshMax; i++) {
			int num = i + 1;
			textMeshList[i] = MonoBehavirotExt.GetComponentFromChildren<TextMesh>(this, "MesWin07Message" + num);
		}
		
		for (int i = 0; i < imgMax; i++) {
			int num = i + 1;
			imgList[i] = MonoBehavirotExt.GetComponentFromChildren<SimplePolygon3>(this, "MesWin07Img" + num);
		}
		
		for (int i = 0; i < bannerMax; i++) {
			int num = i + 1;
			bannerList[i] = MonoBehavirotExt.GetComponentFromChildren<SimplePolygon3>(this, "MesWin07Banner" + num);
		}
		
		window	= MonoBehavirotExt.GetComponentFromChildren<SimplePolygon3>(this, "MesWin07MainWindow");
		ok		= MonoBehavirotExt.GetComponentFromChildren<SimplePolygon3>(this, "MesWin07OKButton");
		yes		= MonoBehavirotExt.GetComponentFromChildren<SimplePolygon3>(this, "MesWin07YesButton");
		no		= MonoBehavirotExt.GetComponentFromChildren<SimplePolygon3>(this, "MesWin07NoButton");

		okSwitch	= MonoBehavirotExt.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>(this, "MesWin07OKButton");
		noSwitch	= MonoBehavirotExt.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>(this, "MesWin07NoButton");
		
		UnityObjectStore objects = new UnityObjectStore();
		objects.GatherGameObjects(this, new string[] {
			"MesWin07MainWindow",
			"MesWin07NoButton",
			"MesWin07OKButton",
			"MesWin07YesButton",
		});
		// The window and buttons stay hidden until the language material has loaded. Reactivating
		// them also turns the Yes and No buttons back on, which is why OK mode is applied again
		// afterwards.
		objects.SetActive(false);
		
		isMaterialLoaded = false;
		ZukanLanguageResourceLoader loader = new ZukanLanguageResourceLoader(this, "ja/Images/mes_win/Materials/mes_win_07ja", "en/Images/mes_win/Materials/mes_win_07en");
		loader.StartLoading((Material mat) => {
			objects.Apply((GameObject go) => {
				go.ChangeAllMaterials(mat);
			});
			objects.SetActive(true);
			if (DialogMode == MesWin07Mode.OK) {
				SetOKDialogMode();
			}
			isMaterialLoaded = true;
		});
	}
	
	protected override void onUpdatePlaying() {
		base.onUpdatePlaying();
		
		if (!isMaterialLoaded) {
			return;
		}

		// Input is handled only in Update. Pages change only on an OK press, so a new
		// ApplyPageData never starts while earlier loads still hold flags.
		switch (state) {
		case LocalState.Loading:
			// Despite its name, this is true while any load is still pending; the state moves to
			// Update only when every flag is true.
			bool isLoaded = false;
			for (int i = 0; i < loaderMax; i++) {
				if (isLoadedFlg[i] == false) {
					isLoaded = true;
					break;
				}
			}
			
			if (isLoaded == false) {
				isLoadedPointer = 0;
				state = LocalState.Update;
			}
		
			break;
		case LocalState.Update:
			MouseProcess("MesWin07ComponentProcess");
			// The key matches the one the banner handlers were added under in SetButtonCallback.
			MouseProcess("MesWin07Banner");
			okSwitch.OnEscapeKeyProc();
			break;
		}
	}
	
	/// <summary>
	/// Advances to the next page that has content, calling itself to skip empty ones. With pageNum
	/// 3 and page 1 empty, a press on page 0 skips to page 2; a press on page 2 passes the end and
	/// closes the dialog.
	/// </summary>
	private void nextPage() {
		currentPage++;
		if (currentPage >= pageNum)  {
			// A second OK press during the fade-out would queue a second close.
			ok.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = delegate {};
			if (SystemScene.fpp != null) {
				SystemScene.fpp.PrepareFadeInState( () => {
				});
			}
			ok.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
			
			for (int j = 0; j < MesWin07Component.textMeshMax; j++) {
				textMeshList[j].StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
			}

			for (int j = 0; j < MesWin07Component.imgMax; j++) {
				imgList[j].StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
			}

			for (int j = 0; j < MesWin07Component.bannerMax; j++) {
				bannerList[j].StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
			}
			
			// Only the window's fade completes the close: the object is destroyed after its last
			// update, and on destruction the handle is cleared and the caller's action runs.
			window.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () => {
				DestroyThisOnLastUpdate();
				AddOnDestroyAction( () => {
					dialog = null;
					OnOKClicked();
				});
			});
		}
		else {
			if (checkPageExist(currentPage)) {
				ApplyPageData(currentPage);
			}
			else {
				nextPage();
			}
		}
	}
}
