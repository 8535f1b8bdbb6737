/*
 * Shows a two-button dialog about one Mogu: its thumbnail, its name, the places it can go and its
 * special ability. Left and right button releases are passed to IkuseiScene. isKamau picks between
 * two texture sets for the buttons. onUpdate sets the idle rows every frame, and MouseProcess runs
 * after that reset so the held callbacks can show pressed rows. SetMoguInfo fills the texts and
 * starts the thumbnail load, from an external asset bundle when one exists and from a local
 * resource otherwise. FadeIn, FadeOut and FadeOutDestroy fade every part together.
 */
using UnityEngine;
using LocalExt;
using static UserInput;

public class KamauWindowCode : LocalMono
{
	SimplePolygon bg;
	SimplePolygon mogu;
	SimplePolygon btnLeft;
	SimplePolygon btnRight;

	TextMesh moguName;
	TextMesh ikerutokoroNaiyou;
	TextMesh tokushuNaiyou;
	TextMesh msg;
	TextMesh ikerutokoro;
	TextMesh tokushu;

	/// <summary>
	/// This flag picks the button texture rows and starts true in onAwake.
	/// </summary>
	bool isKamau;

	ResourceLoader<Texture> texLoader;

	bool isLoading;

	IkuseiScene ikuseiScene;

	/// <summary>
	/// In the isKamau mode, the right button only shows its pressed row when this is true.
	/// </summary>
	bool isCanNigasu;

	SystemScene systemScene;

	/// <summary>
	/// Only the background and the two buttons get the material; the thumbnail and the texts keep
	/// theirs.
	/// </summary>
	public void SetMaterial(Material mat)
	{
		bg.SetMaterial(mat);
		btnLeft.SetMaterial(mat);
		btnRight.SetMaterial(mat);
	}

	protected override void onAwake()
	{
		base.onAwake();

		isKamau = true;

		bg = this.GetComponentFromChildren<SimplePolygon>("Bg");
		mogu = this.GetComponentFromChildren<SimplePolygon>("MoguIcon");
		btnLeft = this.GetComponentFromChildren<SimplePolygon>("BtnLeft");
		btnRight = this.GetComponentFromChildren<SimplePolygon>("BtnRight");

		moguName = this.GetComponentFromChildren<TextMesh>("TextMoguName");
		ikerutokoroNaiyou = this.GetComponentFromChildren<TextMesh>("TextIkerutokoroNaiyou");
		tokushuNaiyou = this.GetComponentFromChildren<TextMesh>("TextTokushunouryokuNaiyou");
		msg = this.GetComponentFromChildren<TextMesh>("TextMes");
		ikerutokoro = this.GetComponentFromChildren<TextMesh>("TextIkerutokoro");
		tokushu = this.GetComponentFromChildren<TextMesh>("TextTokushunouryoku");

		texLoader = new ResourceLoader<Texture>();

		ikuseiScene = GameObject.Find("IkuseiSceneRoot(Clone)").GetComponent<IkuseiScene>();
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

		setVisible(true);

		// The thumbnail stays hidden until setup applies a loaded texture.
		mogu.visible = false;
		mogu.DirtyFlag = true;

		// Each button plays the click sound on press, shows its pressed row while held and reports
		// to IkuseiScene on release.
		btnLeft.AddOnMouseDownCallback("KamauWindow", (str, key) => {
			OnLeftButtonDown();
			return true;	}
		);
		btnLeft.AddOnMouseButtonCallback("KamauWindow", (str, key) => {
			OnLeftButtonButton();
			return true;	}
		);
		btnLeft.AddOnMouseUpCallback("KamauWindow", (str, key) => {
			ikuseiScene.KamauWindowLeftClicked();
			return true;	}
		);

		btnRight.AddOnMouseDownCallback("KamauWindow", (str, key) => {
			OnRightButtonDown();
			return true;	}
		);
		btnRight.AddOnMouseButtonCallback("KamauWindow", (str, key) => {
			OnRightButtonButton();
			return true;	}
		);
		btnRight.AddOnMouseUpCallback("KamauWindow", (str, key) => {
			ikuseiScene.KamauWindowRightClicked();
			return true;	}
		);
	}

	public void OnRightButtonDown()
	{
		SystemScene.aamc.PlayButtonClick();
	}
	
	public void OnLeftButtonDown()
	{
		SystemScene.aamc.PlayButtonClick();
	}
	
	/// <summary>
	/// In the isKamau mode the right button goes from 112 to 168, and only if isCanNigasu is set,
	/// so a grayed-out button keeps its idle row. In the other mode it goes from 336 to 392.
	/// </summary>
	public void OnRightButtonButton() {
		if (isKamau) {
			if (isCanNigasu) {
				btnRight.TextureSourceTop = 168;
			}
		} else {
			btnRight.TextureSourceTop = 392;
		}
	}
	
	/// <summary>
	/// The left rows are 0 to 56 in the isKamau mode and 224 to 280 in the other, so each pressed
	/// row is 56 below its idle row.
	/// </summary>
	public void OnLeftButtonButton() {
		if (isKamau) {
			btnLeft.TextureSourceTop = 56;
		} else {
			btnLeft.TextureSourceTop = 280;
		}
	}

	protected override void onStart()
	{
		base.onStart();

		// The two headings come from the dialog message table by key, once, in onStart.
		ikerutokoro.text = systemScene.DialogMsgDataListProp.getData("gamen08_000").Msg;
		tokushu.text = systemScene.DialogMsgDataListProp.getData("gamen08_001").Msg;
	}

	protected override void onUpdate()
	{
		base.onUpdate();

		if (isKamau) {
			btnLeft.TextureSourceTop = 0;
			btnRight.TextureSourceTop = 112;
		} else {
			btnLeft.TextureSourceTop = 224;
			btnRight.TextureSourceTop = 336;
		}
		
		LocalMono.onBackKeyDown(() => {
			OnRightButtonDown();
			OnLeftButtonDown();
		});
		
		// Holding back shows the pressed row of the left button in the isKamau mode and of the
		// right button otherwise; it changes only the look.
		LocalMono.onBackKeyButton(() => {
			if (!isKamau) {
				OnRightButtonButton();
			} else {
				OnLeftButtonButton();
			}
		});
		
		MouseProcess("KamauWindow");

		btnLeft.DirtyFlag = true;
		btnRight.DirtyFlag = true;
	}

	/// <summary>
	/// Only the background and the buttons are affected; the thumbnail and the texts keep their own
	/// visibility.
	/// </summary>
	public bool setVisible(bool b)
	{
		btnLeft.visible = b;
		btnRight.visible = b;

		bg.visible = b;

		btnLeft.DirtyFlag = true;
		btnRight.DirtyFlag = true;
		bg.DirtyFlag = true;
		
		return true;
	}

	public void FadeIn() {
		mogu.StartAlphaFading( this, AnimationNumber.CreateFadingInCount());
		btnLeft.StartAlphaFading( this, AnimationNumber.CreateFadingInCount());
		btnRight.StartAlphaFading( this, AnimationNumber.CreateFadingInCount());

		bg.StartAlphaFading( this, AnimationNumber.CreateFadingInCount());

		moguName.StartAlphaFading( this, AnimationNumber.CreateFadingInCount());
		ikerutokoroNaiyou.StartAlphaFading( this, AnimationNumber.CreateFadingInCount());
		tokushuNaiyou.StartAlphaFading( this, AnimationNumber.CreateFadingInCount());
		msg.StartAlphaFading( this, AnimationNumber.CreateFadingInCount());
		ikerutokoro.StartAlphaFading( this, AnimationNumber.CreateFadingInCount());
		tokushu.StartAlphaFading( this, AnimationNumber.CreateFadingInCount());
	}
	
	public void FadeOut() {
		mogu.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());
		btnLeft.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());
		btnRight.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());

		bg.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount(), () => { });
		
		moguName.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());
		ikerutokoroNaiyou.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());
		tokushuNaiyou.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());
		msg.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());
		ikerutokoro.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());
		tokushu.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());
	}
	
	public void FadeOutDestroy() {
		mogu.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());
		btnLeft.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());
		btnRight.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());
		
		// Destruction hangs only on the background's fade completing; the other parts fade on
		// their own counters.
		bg.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount(), () => { DestroyThisOnLastUpdate();});
		
		moguName.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());
		ikerutokoroNaiyou.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());
		tokushuNaiyou.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());
		msg.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());
		ikerutokoro.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());
		tokushu.StartAlphaFading( this, AnimationNumber.CreateFadingOutCount());
	}

	/// <summary>
	/// levelData.Place is a comma list of numeric flags. Index i stands for map i + 1, and each
	/// entry equal to 1 adds that map's name, with int.Parse throwing on non-numbers. Names are
	/// joined with "、", and a line break follows every third name: flags 1,0,1,1,1 give maps 1, 3,
	/// 4 and 5 as "name1、name3、name4、" then a new line and "name5".
	/// </summary>
	private void SetIkerutokoro (SystemScene systemScene, Mogu mogu)
	{
		LevelDataList levelDataList = systemScene.LevelDataListProp;
		ShinkaDataList shinkaDataList = systemScene.ShinkaDataListProp;

		ShinkaData shinkaData = shinkaDataList.getData(mogu.IntId);


		LevelData levelData = levelDataList.getData(shinkaData.Lv);
		MapDataList mapDataList = systemScene.MapDataListProp;

		MapData mapData = null;
		string place = string.Empty;
		int cnt = 0;
		
		string[] placeArray = levelData.Place.Split(',');
		
		for ( int i = 0; i < placeArray.Length; ++i)
		{
			int intPlace = int.Parse(placeArray[i]);

			if (intPlace == 1) {
				if(cnt >= 1) {
					place = string.Format(place + "、");

					if (cnt % 3 == 0) {
						place = string.Format(place + System.Environment.NewLine);
					}
				}
				mapData = mapDataList.getData(i + 1);
				place = string.Format(place + mapData.mapNameJa);
				cnt++;
			}
		}
		
		ikerutokoroNaiyou.text = place;

		// Outside Japanese, the character size is set to 5 for the place list.
		if (!LanguageChecker.IsJapanese) {
			ikerutokoroNaiyou.characterSize = 5f;
		}
	}
	
	public void SetTokushu(SystemScene systemScene, Mogu mogu)
	{
		ShinkaDataList shinkaDataList = systemScene.ShinkaDataListProp;
		ShinkaData shinkaData = shinkaDataList.getData(mogu.IntId);
		
		tokushuNaiyou.text =
			shinkaData.Tokushu.Kaigyou(20, 30);
	}
	
	/// <summary>
	/// The thumbnail path uses the first four characters of the Id as a folder, so the Id must have
	/// at least four characters or Substring throws. A suffix of g marks a healthy Mogu and b
	/// otherwise; for example, Id 1234567 gives common/Chara/Thumb/1234/thm_1234567_g.
	/// </summary>
	public void SetMoguInfo(SystemScene systemScene, Mogu mogu)
	{
		ShinkaDataList shinkaDataList = systemScene.ShinkaDataListProp;
		ShinkaData shinkaData = shinkaDataList.getData(mogu.IntId);
		
		string id = shinkaData.Id;
		moguName.text = shinkaData.NameJa;

		bool isKenko = mogu.KenkouFlag;

		string kenkoStr = string.Empty;
		if (isKenko) {
			kenkoStr = "g";
		} else {
			kenkoStr = "b";
		}

		string date = id.Substring(0, 4);
		string path = string.Format("common/Chara/Thumb/" + date + "/thm_" + id + "_" + kenkoStr);

		string url = path + ".png.unity3d";

		Debug.Log("extPath = " + url);
		// An external bundle is preferred when one exists for the path; otherwise the local
		// resource at path without the extension is loaded. Both end in setup.
		if (ExternalDataLoader.GetIsUseExtData(url)) {
			SystemScene.ExtAssetBundleMaster.LoadAssetBundle<UnityEngine.Texture>(SystemScene.ForCoroutineObj, 
			                                                                      url, 
			                                                                      (arg) => { setup( arg ); },
			                                                                      string.Empty);
		} else {
			texLoader.StartLoading(this, path, 
			                       (arg) => { setup(arg); }
			);
		}

		isLoading = true;

		SetIkerutokoro (systemScene, mogu);
		SetTokushu (systemScene, mogu);
	}
	
	void setup(Texture tex)
	{
		mogu.ChangeTexture(tex);
		mogu.visible = true;
		mogu.DirtyFlag = true;
		isLoading = false;
	}

	public void SetIsKamau(bool b)
	{
		isKamau = b;
	}

	public void SetMsg(string str)
	{
		msg.text = str;
	}

	/// <summary>
	/// Grays out the right button when false, and this flag also stops its pressed row in the
	/// isKamau mode.
	/// </summary>
	public void SetCanNigasu(bool b)
	{
		isCanNigasu = b;
		btnRight.SetGrayOut(!b);
	}

}
