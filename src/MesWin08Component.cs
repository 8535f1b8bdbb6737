/*
 * Shows a single-text dialog in two modes. In OK mode the OK button steps through several
 * messages, and in Yes/No mode a single message is answered with Yes or No. Each static Open
 * method builds the dialog from its prefab, sets its mode and text and wires the buttons. When the
 * dialog closes, it fades out, is destroyed and reports to the caller through OnOKClicked or
 * OnYesNoClicked. Only one dialog of this kind is open at a time; while one is open, further Open
 * calls return without calling back.
 */
using UnityEngine;
using LocalExt;

public class MesWin08Component : LocalMono2 {
	public enum MesWin08Mode {
		None,
		OK,
		YesNo
	}
	public enum MesWin08Result {
		None,
		Yes,
		No
	}
	
	private static GameObject dialog = null;
	
	public string[]			Messages	= null;
	public MesWin08Mode		DialogMode	= MesWin08Mode.None;

	private SimplePolygon3				window			= null;
	private SimplePolygon3				ok				= null;
	private SimplePolygon3				yes				= null;
	private SimplePolygon3				no				= null;
	private TextMesh				message			= null;
	
	/// <summary>
	/// Index of the shown message; in OK mode it reaches Messages.Length once the dialog starts
	/// closing.
	/// </summary>
	private int					currentPage;
	/// <summary>
	/// Set by the Yes or No handler just before the shared close sequence reads it.
	/// </summary>
	private MesWin08Result		result		= MesWin08Result.None;

	private ZukanMogumonSwitchButtonComponent	okSwitch		= null;
	private ZukanMogumonSwitchButtonComponent	noSwitch		= null;
	
	private bool				isMaterialLoaded= false;
	
	public System.Action		OnOKClicked	= () => {};
	public System.Action<MesWin08Result>		OnYesNoClicked	= (MesWin08Result res) => {};
	
	public static void OpenOKDialog(MonoBehaviour mono, System.Action onOKClicked, params string[] messages) {
		if (dialog != null) {
			return;
		}
		
		// With nothing to show, the action runs at once and no dialog is created.
		if (messages == null || messages.Length == 0) {
			onOKClicked();
			return;
		}
		
		ResourceLoader<GameObject> res = new ResourceLoader<GameObject>();
		res.StartLoading(mono, "common/Prefabs/MesWin08", (GameObject arg) => {
			dialog = Object.Instantiate(res.Resource) as GameObject;
			MesWin08Component comp = dialog.GetComponent<MesWin08Component>();
			comp.DialogMode = MesWin08Mode.OK;
			comp.Messages = messages;
			comp.SetOKDialogMode();
			comp.SetTextPage(0);
			comp.SetButtonCallback();
			comp.OnOKClicked = onOKClicked;
			
			comp.AddOnDestroyAction( () => {
				dialog = null;
			});

			if (SystemScene.fpp != null) {
				SystemScene.fpp.PrepareHalfFadeOutState( () => {
				});
			}
		});
	}
	
	/// <summary>
	/// Wraps the single message in an array, so SetText always shows index 0.
	/// </summary>
	public static void OpenYesNoDialog(MonoBehaviour mono, System.Action<MesWin08Result> onClicked, string message) {
		if (dialog != null) {
			return;
		}

		ResourceLoader<GameObject> res = new ResourceLoader<GameObject>();
		res.StartLoading(mono, "common/Prefabs/MesWin08", (GameObject arg) => {
			dialog = Object.Instantiate(res.Resource) as GameObject;
			MesWin08Component comp = dialog.GetComponent<MesWin08Component>();
			comp.DialogMode = MesWin08Mode.YesNo;
			comp.Messages = new string[] { message };
			comp.SetButtonCallback();
			comp.OnYesNoClicked = onClicked;
			comp.SetYesNoDialogMode();
			comp.SetText();
			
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
	
	/// <summary>
	/// A page past the end is ignored, and both the text and currentPage stay as they were.
	/// </summary>
	public void SetTextPage(int page) {
		if (Messages.Length <= page) {
			return;
		}
		
		message.text = Messages[page];
		currentPage = page;
	}
	
	public void SetText() {
		if (Messages == null || Messages.Length == 0) {
			return;
		}
		
		message.text = Messages[0];
	}
	
	public void SetButtonCallback() {
		switch (DialogMode) {
		case MesWin08Mode.OK:
			// The first check stops presses made after the last message from closing the dialog a
			// second time. With three messages, the third press raises currentPage to 3 and starts
			// the fade.
			ok.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = () => {
				if (currentPage >= Messages.Length) {
					return;
				}
				currentPage++;
				
				if (currentPage >= Messages.Length) {
					if (SystemScene.fpp != null) {
						SystemScene.fpp.PrepareFadeInState( () => {
						});
					}
					ok.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
					message.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
					window.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () => {
						DestroyThisOnLastUpdate();
						AddOnDestroyAction( () => {
							dialog = null;
							OnOKClicked();
						});
					});
				}
				else {
					message.text = Messages[currentPage];
				}
			};
			break;
		case MesWin08Mode.YesNo:
			// Shared by both buttons. The window's fade completes the close, and the result is
			// read only in the destroy action, after the handler has set it.
			System.Action proc = () => {
				if (SystemScene.fpp != null) {
					SystemScene.fpp.PrepareFadeInState( () => {
					});
				}
				yes.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
				no.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
				message.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
				window.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () => {
					DestroyThisOnLastUpdate();
					AddOnDestroyAction( () => {
						dialog = null;
						OnYesNoClicked(result);
					});
				});
			};
			
			yes.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = () => {
				result = MesWin08Result.Yes;
				proc();
			};
			
			no.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = () => {
				result = MesWin08Result.No;
				proc();
			};
			break;
		}
	}
	
	protected override void onInit() {
		base.onInit();
		
		window	= MonoBehavirotExt.GetComponentFromChildren<SimplePolygon3>(this, "MesWin08MainWindow");
		ok		= MonoBehavirotExt.GetComponentFromChildren<SimplePolygon3>(this, "MesWin08OKButton");
		yes		= MonoBehavirotExt.GetComponentFromChildren<SimplePolygon3>(this, "MesWin08YesButton");
		no		= MonoBehavirotExt.GetComponentFromChildren<SimplePolygon3>(this, "MesWin08NoButton");
		message	= MonoBehavirotExt.GetComponentFromChildren<TextMesh>(this, "MesWin08Message");
		
		okSwitch	= MonoBehavirotExt.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>(this, "MesWin08OKButton");
		noSwitch	= MonoBehavirotExt.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>(this, "MesWin08NoButton");
		
		UnityObjectStore objects= new UnityObjectStore();
		objects.GatherGameObjects(this, new string[] {
			"MesWin08MainWindow",
			"MesWin08NoButton",
			"MesWin08OKButton",
			"MesWin08YesButton",
		});
		// The window and buttons stay hidden until the language material has loaded. Reactivating
		// them makes all three buttons visible again, so the mode's button setup is applied once
		// more.
		objects.SetActive(false);
		
		isMaterialLoaded = false;
		ZukanLanguageResourceLoader loader = new ZukanLanguageResourceLoader(this, "ja/Images/mes_win/Materials/mes_win_08ja", "en/Images/mes_win/Materials/mes_win_08en");
		loader.StartLoading((Material mat) => {
			objects.Apply((GameObject go) => {
				go.ChangeAllMaterials(mat);
			});
			objects.SetActive(true);
			if (DialogMode == MesWin08Mode.OK) {
				SetOKDialogMode();
			}
			else if (DialogMode == MesWin08Mode.YesNo) {
				SetYesNoDialogMode();
			}
			isMaterialLoaded = true;
		});
	}
	
	protected override void onUpdatePlaying() {
		base.onUpdatePlaying();
		
		// No input is handled until the material is in place.
		if (!isMaterialLoaded) {
			return;
		}
		
		MouseProcess("MesWin08ComponentProcess");
		
		// Escape-key handling goes through the OK button in OK mode and through the No button in
		// Yes/No mode.
		switch (DialogMode) {
		case MesWin08Mode.OK:
			okSwitch.OnEscapeKeyProc();
			break;
		case MesWin08Mode.YesNo:
			noSwitch.OnEscapeKeyProc();
			break;
		}
	}
}
