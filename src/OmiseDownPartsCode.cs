using UnityEngine;
using LocalExt;

/// <summary>
/// Bottom panel of the shop: the dish picked on the counter (icon, name, price) and the buy button.
/// Releasing the button buys the dish: the Teku is paid, the dish goes to the fridge, the purchase
/// is counted and the counter slot is sold out (OmiseScene.Kacchau).
/// </summary>
public class OmiseDownPartsCode : LocalMono
{
	// 買っちゃうボタンの切り出し位置 (離している時 / 押している時)
	private const int kacchauTopOff = 407;
	private const int kacchauTopOn = 459;

	//Object
	private SimplePolygon bg;
	private SimplePolygon ryouriIcon;
	private TextMesh ryouriName;
	private NedanDigitCode nedan;
	private SimplePolygon kacchauButton;

	private OmiseScene omiseScene;
	private UserData userData;

	private RyouriData currentRyouri = null;
	private int currentNo = -1;				// 選んだ料理の棚の番号 (0~4)
	private bool isKacchauActive = false;	// 料理を選んでいて、テクが足りる
	private bool isKacchauStart = false;	// ボタンの上で押し始めた
	private bool isKacchauTouch = false;	// このフレームにボタンを触っている

	/// <summary>
	/// The dish shown in the panel; null when none is picked (or it was just bought).
	/// </summary>
	public RyouriData CurrentRyouri
	{
		get { return currentRyouri; }
	}

	protected override void onAwake()
	{
		base.onAwake();
		userData = AppHelper.GetUserData();

		bg = this.GetComponentFromChildren<SimplePolygon>("DownPartsBg");
		ryouriIcon = this.GetComponentFromChildren<SimplePolygon>("RyouriIcon");
		ryouriName = this.GetComponentFromChildren<TextMesh>("RyouriName");
		nedan = this.GetComponentFromChildren<NedanDigitCode>("Nedan");
		kacchauButton = this.GetComponentFromChildren<SimplePolygon>("KacchauButton");

		setCallBack();
		SetDefault(true);
	}

	protected override void onStart()
	{
		base.onStart();
		// パネルはお店の画面の下にある
		for(Transform t = transform.parent; t != null && omiseScene == null; t = t.parent) {
			omiseScene = t.GetComponent<OmiseScene>();
		}
	}

	/// <summary>
	/// Shows dish rd (counter slot n) with its icon and price, and sets the button by the Teku.
	/// </summary>
	public void SetRyouriInfo(RyouriData rd, Texture icon, int n)
	{
		currentRyouri = rd;
		currentNo = n;

		ryouriIcon.ChangeTexture(icon);
		ryouriName.text = rd.NameJa;
		nedan.ThisValue = rd.Teku;
		setInfoVisible(true);
		CheckKacchauActive();
	}

	/// <summary>
	/// The button is active only while a dish is picked and the player has its price in Teku;
	/// otherwise it is greyed out and does nothing. Call it again when the Teku has changed.
	/// </summary>
	public void CheckKacchauActive()
	{
		isKacchauActive = (currentRyouri != null && currentRyouri.Teku <= userData.Teku);
		kacchauButton.SetGrayOut(!isKacchauActive);
		kacchauButton.DirtyFlag = true;
	}

	/// <summary>
	/// true: nothing picked; the dish parts are hidden and the button is greyed out.
	/// false: the dish parts are shown again.
	/// </summary>
	public void SetDefault(bool b)
	{
		if(b) {
			currentRyouri = null;
			currentNo = -1;
			ryouriName.text = string.Empty;
			nedan.ThisValue = 0;
		}
		setInfoVisible(!b);
		CheckKacchauActive();
	}

	/// <summary>
	/// Called every frame before the shop's input: the button shows released unless a press
	/// callback sets it again, and a press that left the button is dropped.
	/// </summary>
	public void setButtonDispOff()
	{
		kacchauButton.TextureSourceTop = kacchauTopOff;
		kacchauButton.DirtyFlag = true;
		if(!isKacchauTouch) {
			isKacchauStart = false;
		}
		isKacchauTouch = false;
	}

	public void SetMaterial(Material mat)
	{
		bg.SetMaterial(mat);
		kacchauButton.SetMaterial(mat);
	}

	private void setInfoVisible(bool b)
	{
		ryouriIcon.visible = b;
		ryouriIcon.DirtyFlag = true;
		ryouriName.gameObject.SetActiveRecursively(b);
		nedan.gameObject.SetActiveRecursively(b);
	}

	private void setCallBack()
	{
		kacchauButton.AddOnMouseDownCallback("OmiseAll", (string arg1, UserInput.KeyState arg2) => {
			if(!isKacchauActive) {
				return true;
			}
			isKacchauStart = true;
			isKacchauTouch = true;
			SystemScene.aamc.PlayButtonClick();
			return true;
		});
		kacchauButton.AddOnMouseButtonCallback("OmiseAll", (string arg1, UserInput.KeyState arg2) => {
			if(!isKacchauStart) {
				return true;
			}
			isKacchauTouch = true;
			kacchauButton.TextureSourceTop = kacchauTopOn;
			kacchauButton.DirtyFlag = true;
			return true;
		});
		kacchauButton.AddOnMouseUpCallback("OmiseAll", (string arg1, UserInput.KeyState arg2) => {
			if(!isKacchauStart) {
				return true;
			}
			isKacchauStart = false;
			kacchau();
			return true;
		});
	}

	// 料理を買う
	private void kacchau()
	{
		CheckKacchauActive();
		if(!isKacchauActive) {
			return;
		}
		RyouriData rd = currentRyouri;
		int n = currentNo;

		userData.UseTeku(rd.Teku);
		// 番号の上の桁で通常・季節の表が決まる (addRyouri)
		userData.addRyouri(rd.No, 1);
		setZukanNew(rd.No);
		userData.AddKounyuuCount();
		SystemScene.aamc.PlaySeisan();

		SetDefault(true);
		omiseScene.Kacchau(n);
	}

	// 初めて手に入れた料理は図鑑でNewになる (既に見たものはそのまま)
	private void setZukanNew(int no)
	{
		RyouriZukanData[] zukan = null;
		switch(no / RyouriDataList.Offset) {
		case 0: zukan = userData.RyouriZukanDataListNormal; break;
		case 1: zukan = userData.RyouriZukanDataListSeason1; break;
		case 2: zukan = userData.RyouriZukanDataListSeason2; break;
		case 3: zukan = userData.RyouriZukanDataListSeason3; break;
		case 4: zukan = userData.RyouriZukanDataListSeason4; break;
		case 5: zukan = userData.RyouriZukanDataListRecipe; break;
		}
		int i = no % RyouriDataList.Offset;
		if(zukan == null || i < 0 || i >= zukan.Length) {
			return;
		}
		if(zukan[i].State == RyouriZukanData.RyouriZukanState.Unkwown) {
			zukan[i].State = RyouriZukanData.RyouriZukanState.New;
		}
	}
}
