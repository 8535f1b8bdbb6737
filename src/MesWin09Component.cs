/*
 * Shows a one-message dialog from a prefab that is loaded asynchronously and reports the pressed
 * button to the caller through a callback. OpenYesNoDialog loads and instantiates the prefab, then
 * sets the mode, the messages and the button callbacks, in that order. The static dialog reference
 * blocks a second open until the destroy action clears it. onInit hides the child parts until a
 * language-specific material has loaded, and onUpdatePlaying does no input handling before that.
 * The Mail button reports at once. The Tojiru button fades every part out, destroys the dialog,
 * and then reports.
 */
using UnityEngine;
using System;
using LocalExt;

public class MesWin09Component : LocalMono2
{

	public enum MesWin09Mode
	{
		None,
		YesNo,
	}
	/// <summary>
	/// Holds the instance created by OpenYesNoDialog. It is cleared only by the destroy actions, so
	/// while it is set, further open requests are dropped.
	/// </summary>
	static GameObject dialog = null;
	
	public enum MesWin09Result
	{
		None,
		Mail,
		Tojiru,
	}
	/// <summary>
	/// Both delegates default to empty lambdas, so they can be invoked without a null check.
	/// </summary>
	public System.Action OnOKClicked = () => {};
	public System.Action<MesWin09Result> OnYesNoClicked = (res) => {};
	
	public static void OpenYesNoDialog(MonoBehaviour mono, System.Action<MesWin09Result> onClicked, string message)
	{
		if(dialog != null) {
			// A request made while a dialog exists returns here, and its callback is never called.
			return;
		}
		ResourceLoader<GameObject> res = new ResourceLoader<GameObject>();
		res.StartLoading(mono, "common/Prefabs/MesWin09", arg => {
			dialog = Instantiate(res.Resource) as GameObject;
			var m = dialog.GetComponent<MesWin09Component>();
			// The mode must be set before SetButtonCallback, because that method wires buttons
			// only for YesNo.
			m.DialogMode = MesWin09Mode.YesNo;
			m.Messages = new string[]{message};
			m.SetButtonCallback();
			m.OnYesNoClicked = onClicked;
			m.SetText();
			// Clearing the static reference on destroy lets the next OpenYesNoDialog call go
			// through.
			m.AddOnDestroyAction(() => {
				dialog = null;
			});
			if(SystemScene.fpp != null) {
				SystemScene.fpp.PrepareHalfFadeOutState(() => {
					
				});
			}
		});
	}
	public string[] Messages;
	public MesWin09Mode DialogMode; 
	private SimplePolygon3 window;
	private SimplePolygon3 mail;
	private SimplePolygon3 tojiru;
	private TextMesh message;
	private int currentPage;
	private MesWin09Result result; 
	
	private ZukanMogumonSwitchButtonComponent noSwitch;
	
	protected override void onInit ()
	{
		base.onInit();
		

		window = this.GetComponentFromChildren<SimplePolygon3>("MesWin09MainWindow");
		mail = this.GetComponentFromChildren<SimplePolygon3>("MesWin09MailButton");
		tojiru = this.GetComponentFromChildren<SimplePolygon3>("MesWin09TojiruButton");
		message = this.GetComponentFromChildren<TextMesh>("MesWin09Message");
		noSwitch = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("MesWin09TojiruButton");
		var objects = new UnityObjectStore();
		
		objects.GatherGameObjects(this, new string[]{
			"MesWin09MainWindow",
			"MesWin09MailButton",
			"MesWin09TojiruButton",

		});
		objects.SetActive(false);
		
		// Until the material callback sets this to true, onUpdatePlaying returns early and the
		// hidden parts take no input.
		isMaterialLoaded = false;
		
		
		// The material is picked by language from the ja or en path, and it replaces every
		// material on the three gathered objects.
		var resLoader = new ZukanLanguageResourceLoader(this,
			"ja/Images/mes_win/Materials/mes_win_05ja",
			"en/Images/mes_win/Materials/mes_win_05en");
		resLoader.StartLoading((mat) => {

			objects.Apply((go) => {
				go.ChangeAllMaterials(mat);	
			});
			objects.SetActive(true);
			isMaterialLoaded = true;
		});
	}
	private bool isMaterialLoaded;
	protected override void onUpdatePlaying ()
	{
		base.onUpdatePlaying ();
		if(!isMaterialLoaded) {
			return;
		}
		MouseProcess("MesWin09ComponentProcess");
		
		switch(DialogMode) {
			case MesWin09Mode.YesNo:
				// noSwitch is the switch component on the Tojiru button object, so escape-key
				// handling is passed to that button.
				noSwitch.OnEscapeKeyProc();
				break;
		}
	}
	
	public void SetTextPage(int page)
	{
		// A page past the end is ignored, and the text and currentPage stay as they were.
		if(Messages.Length <= page ) {
			return;
		}
		message.text = Messages[page];
		currentPage = page;
	}
	
	public void SetText()
	{
		// A null or empty Messages array leaves the text unchanged.
		if(Messages == null || Messages.Length == 0) {
			return;
		}
		message.text = Messages[0];
	}
	
	public void SetButtonCallback()
	{
		// This is the shared closing sequence. When the window fade finishes, it schedules
		// destruction, and the destroy action then clears the static reference and passes result
		// to OnYesNoClicked.
		System.Action proc = () =>{
			if(SystemScene.fpp != null) {
				SystemScene.fpp.PrepareFadeInState(()=> {
					
				});
			}
			mail.StartAlphaFading (this, AnimationNumber.CreateFadingOutCount());
			tojiru.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
			message.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
			window.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), ()=> {
				DestroyThisOnLastUpdate();
				AddOnDestroyAction(()=>{
					dialog = null;
					OnYesNoClicked(result);	
				});
			});
		};
		switch(DialogMode) {
			case MesWin09Mode.YesNo:
				// Mail calls the callback right away, without fading or closing the dialog.
				mail.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = () => {
					result = MesWin09Result.Mail;
					OnYesNoClicked(result);
				};
				
				tojiru.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = () => {
					result = MesWin09Result.Tojiru;
					proc();
				};
				
				break;
		}
	}
}
