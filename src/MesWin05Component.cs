/*
 * Shows a modal message window loaded from a prefab, either as pages of OK text or as a Yes/No
 * question. The static open methods load the prefab asynchronously, configure the new instance and
 * keep it in a static field that a destroy action clears; while that field is set, further open
 * calls are ignored. onInit hides the window parts until a language-specific material loads, then
 * shows them again and reapplies the mode. Each button's submit callback fades the window out,
 * destroys it and then reports OK or the chosen result.
 */
using LocalExt;
using UnityEngine;
using static UserInput;
public class MesWin05Component : LocalMono2
{
	// ok | YesNo
	public enum MesWin05Mode
	{
		None,
		OK,
		YesNo,
	}
	
	public enum MesWin05Result
	{
		None,
		Yes,
		No,
	}
	
	/// <summary>
	/// Holds the one open dialog instance. Only destroy actions clear it, so it stays set for the
	/// whole fade-out.
	/// </summary>
	static GameObject dialog = null;
	
	public string[] Messages;
	public MesWin05Mode DialogMode;

	SimplePolygon3 window;
	SimplePolygon3 ok;
	SimplePolygon3 yes;
	SimplePolygon3 no;
	TextMesh message;
	/// <summary>
	/// Index of the page shown in OK mode; reaching Messages.Length means the window is closing.
	/// </summary>
	int currentPage;
	MesWin05Result result;
	ZukanMogumonSwitchButtonComponent okSwitch;
	ZukanMogumonSwitchButtonComponent noSwitch;
	bool isMaterialLoaded;

	public System.Action OnOKClicked = () => {};
	public System.Action<MesWin05Result> OnYesNoClicked = (MesWin05Result res) => {};

	// ダイアログモードの場合 OKウィンドウを開く
	public static void OpenOKDialog(MonoBehaviour mono, System.Action onOKClicked, params string[] messages)
	{
		if (dialog != null)
		{
			return;
		}
		
		// With nothing to show, the callback runs at once and no window is created.
		if (messages == null || messages.Length == 0)
		{
			// 何も表示するものがないなら即終了
			onOKClicked();
			return;
		}

		var res = new ResourceLoader<GameObject>();
		res.StartLoading(mono, "common/Prefabs/MesWin05", (GameObject arg) => {
			dialog = Object.Instantiate(res.Resource) as GameObject;
			var mesWin = dialog.GetComponent<MesWin05Component>();
			mesWin.DialogMode = MesWin05Mode.OK;
			mesWin.Messages = messages;
			mesWin.SetOKDialogMode();
			mesWin.SetTextPage(0);
			mesWin.SetButtonCallback();
			mesWin.OnOKClicked = onOKClicked;
			// Clearing the static on destroy lets the next open call through.
			mesWin.AddOnDestroyAction(() => {
				dialog = null;
			});

			if (SystemScene.fpp != null)
			{
				SystemScene.fpp.PrepareHalfFadeOutState(() => {});
			}
		});
	}
	
	// ダイアログモードの場合 YesNoウィンドウを開く
	public static void OpenYesNoDialog(MonoBehaviour mono, System.Action<MesWin05Result> onClicked, string message)
	{
		if (dialog != null)
		{
			return;
		}

		var res = new ResourceLoader<GameObject>();
		res.StartLoading(mono, "common/Prefabs/MesWin05", (GameObject arg) => {
			dialog = Object.Instantiate(res.Resource) as GameObject;
			var mesWin = dialog.GetComponent<MesWin05Component>();
			mesWin.DialogMode = MesWin05Mode.YesNo;
			mesWin.Messages = new string[] { message };
			// The callback is read only when a button is pressed, so assigning OnYesNoClicked
			// after this call is enough.
			mesWin.SetButtonCallback();
			mesWin.OnYesNoClicked = onClicked;
			mesWin.SetYesNoDialogMode();
			mesWin.SetText();
			mesWin.AddOnDestroyAction(() => {
				dialog = null;
			});
			
			if (SystemScene.fpp != null)
			{
				SystemScene.fpp.PrepareHalfFadeOutState(() => {});
			}
		});
	}
	
	public void SetOKDialogMode()
	{
		// okだけ表示
		yes.gameObject.active = false;
		no.gameObject.active = false;
	}
	
	public void SetYesNoDialogMode()
	{
		// yesとnoだけ表示
		ok.gameObject.active = false;
	}
	
	/// <summary>
	/// An out-of-range page is ignored and leaves both the text and currentPage unchanged; page 2
	/// of a two-message array is one example.
	/// </summary>
	public void SetTextPage(int page)
	{
		// この状況でページを要請するのはおかしい
		if (Messages.Length <= page)
		{
			return;
		}

		message.text = Messages[page];
		currentPage = page;
	}

	public void SetText()
	{
		if (Messages == null || Messages.Length == 0)
		{
			return;
		}
		
		message.text = Messages[0];
	}

	public void SetButtonCallback()
	{
		switch (DialogMode)
		{
		case MesWin05Mode.OK:
			// OKボタンの動作をセットする
			ok.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = () => {
				// With two messages: page 0 shows first. A click moves to 1 and shows it, and the
				// next click makes 2 and starts the fade. Any later click returns here, so the
				// close runs once.
				if (currentPage >= Messages.Length)
				{
					return;
				}
				++currentPage;
				if (currentPage >= Messages.Length)
				{
					// フェードアウト開始
					// 暗幕を「フェードイン」状態に変移させます。
					if (SystemScene.fpp != null)
					{
						SystemScene.fpp.PrepareFadeInState(() => {});
					}

					ok.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
					message.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
					window.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () => {
						// 指定秒数後にこのコンポーネントを所属しているゲームオブジェクトを破棄する
						DestroyThisOnLastUpdate();
						// dialog is cleared before OnOKClicked runs, so the callback can open
						// another dialog.
						AddOnDestroyAction(() => {
							dialog = null;
							OnOKClicked();
						});
					});
				}
				else
				{
					message.text = Messages[currentPage];
				}
			};
			break;
		case MesWin05Mode.YesNo:
			// Both buttons share this step. result is stored first, so the destroy action passes
			// the choice to OnYesNoClicked.
			System.Action proc = () => {
				// 暗幕を「フェードイン」状態に変移開始。
				if (SystemScene.fpp != null)
				{
					SystemScene.fpp.PrepareFadeInState(() => {});
				}

				// フェードアウト開始
				yes.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
				no.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
				message.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
				window.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(),
				   // windowのフェードが終了した
				   () => {
					// 指定秒数後にこのコンポーネントを所属しているゲームオブジェクトを破棄する
					DestroyThisOnLastUpdate();
					AddOnDestroyAction(() => {
						dialog = null;
						OnYesNoClicked(result);
					});
				});
			};
			yes.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = () => {
				result = MesWin05Result.Yes;
				proc();
			};
			no.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = () => {
				result = MesWin05Result.No;
				proc();
			};
			break;
		}
	}

	protected override void onInit()
	{
		base.onInit();

		window  = this.GetComponentFromChildren<SimplePolygon3>("MesWin05MainWindow");
		ok      = this.GetComponentFromChildren<SimplePolygon3>("MesWin05OKButton");
		yes     = this.GetComponentFromChildren<SimplePolygon3>("MesWin05YesButton");
		no      = this.GetComponentFromChildren<SimplePolygon3>("MesWin05NoButton");
		message = this.GetComponentFromChildren<TextMesh>("MesWin05Message");

		okSwitch = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("MesWin05OKButton");
		noSwitch = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("MesWin05NoButton");

		var objects = new UnityObjectStore();
		objects.GatherGameObjects(this, new string[] {
			"MesWin05MainWindow",
			"MesWin05NoButton",
			"MesWin05OKButton",
			"MesWin05YesButton",
		});
		// All parts stay hidden until the material has loaded.
		objects.SetActive(false);

		// 材質読み込み開始
		isMaterialLoaded = false;
		var steps = new ZukanLanguageResourceLoader(this, "ja/Images/mes_win/Materials/mes_win_05ja",
		                                            "en/Images/mes_win/Materials/mes_win_05en");
		steps.StartLoading((mat) => {
			objects.Apply((GameObject go) => {
				go.ChangeAllMaterials(mat);
			});
			objects.SetActive(true);
			// The mode is reapplied because the line above reactivates all four gathered objects,
			// including buttons the mode hides.
			if (DialogMode == MesWin05Mode.OK)
			{
				SetOKDialogMode();
			}
			else if (DialogMode == MesWin05Mode.YesNo)
			{
				SetYesNoDialogMode();
			}
			isMaterialLoaded = true;
		});
	}
	
	protected override void onUpdatePlaying()
	{
		base.onUpdatePlaying();

		// Input is ignored until the material has loaded and the parts are visible.
		if (!isMaterialLoaded)
		{
			return;
		}

		MouseProcess("MesWin05ComponentProcess");
		switch (DialogMode)
		{
		case MesWin05Mode.OK:
			// The escape key is routed to the OK button in OK mode and to the No button in Yes/No
			// mode.
			okSwitch.OnEscapeKeyProc();
			break;
		case MesWin05Mode.YesNo:
			noSwitch.OnEscapeKeyProc();
			break;
		}
	}
}
