/*
 * Shows a yes/no dialog with an ID field and a password field. OpenYesNoDialog loads and
 * instantiates the prefab, then wires the buttons and texts. Until the language-specific material
 * has loaded, the child polygons stay hidden and input is ignored. Tapping a field opens the
 * on-screen keyboard, whose text is copied into the static values every frame. Yes or No fades
 * everything out and destroys the object. Only then does OnYesNoClicked get the result, so callers
 * read GetUserIdString and GetPassString from inside that callback or later.
 */
using System;
using UnityEngine;
using LocalExt;

/// <summary>
/// 端末移行のIDとパスワードを入れるダイアログ。
/// ID欄・パスワード欄を押すとキーボードが開き、入れた文字が欄に出る。
/// 決定（Yes）で閉じたあと GetUserIdString / GetPassString で入れた値を読む。
/// </summary>
public class TanmatuIkouWindowComponent : LocalMono2
{
	public enum TanmatuIkouWinResult
	{
		None,
		Yes,
		No,
	}

	private enum InputTarget
	{
		None,
		UserId,
		Pass,
	}

	/// <summary>
	/// 一度に開くのはひとつだけ。閉じたら null に戻る。
	/// </summary>
	static GameObject dialog = null;

	// 開いたときに欄に入れておく値
	static string defaultUserId = string.Empty;
	static string defaultPass = string.Empty;
	// 入力された値
	static string userIdString = string.Empty;
	static string passString = string.Empty;

	public string Message = string.Empty;
	/// <summary>
	/// Defaults to an empty action, so the close path can call it even when no handler was given.
	/// </summary>
	public System.Action<TanmatuIkouWinResult> OnYesNoClicked = (TanmatuIkouWinResult res) => {};

	SimplePolygon3 window;
	SimplePolygon3 yes;
	SimplePolygon3 no;
	SimplePolygon3 idField;
	SimplePolygon3 passField;
	TextMesh message;
	TextMesh idText;
	TextMesh passText;
	ZukanMogumonSwitchButtonComponent noSwitch;
	/// <summary>
	/// Stays None until Yes or No is pressed.
	/// </summary>
	TanmatuIkouWinResult result;
	bool isMaterialLoaded;

	// 入力中のキーボード
	TouchScreenKeyboard keyboard = null;
	InputTarget inputTarget = InputTarget.None;
	/// <summary>
	/// Restored into the field when the keyboard is cancelled.
	/// </summary>
	string textBeforeInput = string.Empty;

	public static void SetDefaultUserId(string id)
	{
		// Null becomes empty, so the fields and their TextMesh never receive null.
		defaultUserId = id ?? string.Empty;
	}

	public static void SetDefaultPass(string pass)
	{
		defaultPass = pass ?? string.Empty;
	}

	/// <summary>
	/// The static value outlives the dialog. It holds the last text typed, or the default copied
	/// when the dialog opened.
	/// </summary>
	public static string GetUserIdString()
	{
		return userIdString;
	}

	public static string GetPassString()
	{
		return passString;
	}

	// ダイアログを開く
	public static void OpenYesNoDialog(MonoBehaviour mono, System.Action<TanmatuIkouWinResult> onClicked, string message)
	{
		if (dialog != null)
		{
			// A call while a dialog exists is dropped, and its onClicked is never called.
			return;
		}

		// Defaults are copied here, so text typed in an earlier dialog is discarded.
		userIdString = defaultUserId;
		passString = defaultPass;

		var res = new ResourceLoader<GameObject>();
		res.StartLoading(mono, "common/Prefabs/TanmatuIkouWindow", (GameObject arg) => {
			dialog = UnityEngine.Object.Instantiate(res.Resource) as GameObject;
			var win = dialog.GetComponent<TanmatuIkouWindowComponent>();
			win.Message = message;
			win.SetButtonCallback();
			// The button actions read OnYesNoClicked only when the closing fade ends, so assigning
			// it after SetButtonCallback still takes effect.
			win.OnYesNoClicked = onClicked;
			win.SetText();
			// Clears the guard however the object is destroyed, so another dialog can open.
			win.AddOnDestroyAction(() => {
				dialog = null;
			});

			if (SystemScene.fpp != null)
			{
				SystemScene.fpp.PrepareHalfFadeOutState(() => {});
			}
		});
	}

	public void SetText()
	{
		message.text = Message;
		idText.text = userIdString;
		passText.text = passString;
	}

	public void SetButtonCallback()
	{
		// Shared close path for Yes and No; result must already be set when it runs.
		System.Action proc = () => {
			// 暗幕を「フェードイン」状態に変移開始。
			if (SystemScene.fpp != null)
			{
				SystemScene.fpp.PrepareFadeInState(() => {});
			}

			// フェードアウト開始
			yes.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
			no.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
			idField.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
			passField.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
			message.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
			idText.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
			passText.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount());
			window.StartAlphaFading(this, AnimationNumber.CreateFadingOutCount(), () => {
				DestroyThisOnLastUpdate();
				// 結果はオブジェクトが消えてから返す
				AddOnDestroyAction(() => {
					// The guard is cleared before the handler runs, so the handler itself can open
					// a new dialog.
					dialog = null;
					OnYesNoClicked(result);
				});
			});
		};
		yes.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = () => {
			result = TanmatuIkouWinResult.Yes;
			proc();
		};
		no.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = () => {
			result = TanmatuIkouWinResult.No;
			proc();
		};
		// The fields open the keyboard instead of closing the dialog.
		idField.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = () => {
			openKeyboard(InputTarget.UserId);
		};
		passField.GetComponent<ZukanMogumonSwitchButtonComponent>().ButtonSubmitCallback = () => {
			openKeyboard(InputTarget.Pass);
		};
	}

	private void openKeyboard(InputTarget target)
	{
		inputTarget = target;
		textBeforeInput = target == InputTarget.UserId ? userIdString : passString;
		// Arguments: no autocorrection, single line, not secure, so the password is typed
		// unmasked.
		keyboard = TouchScreenKeyboard.Open(textBeforeInput, TouchScreenKeyboardType.ASCIICapable, false, false, false);
	}

	/// <summary>
	/// キーボードの文字を欄に写す。閉じたら入力終わり（キャンセルなら元に戻す）。
	/// </summary>
	private void updateKeyboard()
	{
		string text = keyboard.text ?? string.Empty;
		// Losing the keyboard without done or cancel also ends input, keeping the typed text.
		bool closed = keyboard.done || keyboard.wasCanceled || !keyboard.active;
		if (keyboard.wasCanceled)
		{
			text = textBeforeInput;
		}
		// Applies to restored text too: " abc " becomes "abc".
		text = text.Trim();

		if (inputTarget == InputTarget.UserId)
		{
			userIdString = text;
			idText.text = text;
		}
		else if (inputTarget == InputTarget.Pass)
		{
			passString = text;
			passText.text = text;
		}

		if (closed)
		{
			// With keyboard null, onUpdatePlaying goes back to touch handling on the next frame.
			keyboard = null;
			inputTarget = InputTarget.None;
		}
	}

	protected override void onInit()
	{
		base.onInit();

		// These references are needed by SetText and SetButtonCallback, which would otherwise
		// throw on null.
		window    = this.GetComponentFromChildren<SimplePolygon3>("TanmatuIkouMainWindow");
		yes       = this.GetComponentFromChildren<SimplePolygon3>("TanmatuIkouYesButton");
		no        = this.GetComponentFromChildren<SimplePolygon3>("TanmatuIkouNoButton");
		idField   = this.GetComponentFromChildren<SimplePolygon3>("TanmatuIkouIdField");
		passField = this.GetComponentFromChildren<SimplePolygon3>("TanmatuIkouPassField");
		message   = this.GetComponentFromChildren<TextMesh>("TanmatuIkouMessage");
		idText    = this.GetComponentFromChildren<TextMesh>("TanmatuIkouIdText");
		passText  = this.GetComponentFromChildren<TextMesh>("TanmatuIkouPassText");

		noSwitch = this.GetComponentFromChildren<ZukanMogumonSwitchButtonComponent>("TanmatuIkouNoButton");

		var objects = new UnityObjectStore();
		objects.GatherGameObjects(this, new string[] {
			"TanmatuIkouMainWindow",
			"TanmatuIkouYesButton",
			"TanmatuIkouNoButton",
			"TanmatuIkouIdField",
			"TanmatuIkouPassField",
		});
		// 材質が読めるまでは出さない
		objects.SetActive(false);

		// 材質読み込み開始
		isMaterialLoaded = false;
		var steps = new ZukanLanguageResourceLoader(this, "ja/Images/mes_win/Materials/mes_win_05ja",
		                                            "en/Images/mes_win/Materials/mes_win_05en");
		steps.StartLoading((mat) => {
			// Every gathered object gets the loaded material before being shown.
			objects.Apply((GameObject go) => {
				go.ChangeAllMaterials(mat);
			});
			objects.SetActive(true);
			isMaterialLoaded = true;
		});
	}

	protected override void onUpdatePlaying()
	{
		base.onUpdatePlaying();

		// 材質が読めるまでは操作を受けない
		if (!isMaterialLoaded)
		{
			return;
		}

		// 入力中はキーボードだけ
		if (keyboard != null)
		{
			// While the keyboard is open, touches and the escape key are not processed.
			updateKeyboard();
			return;
		}

		MouseProcess("TanmatuIkouWindowComponentProcess");
		// The escape key is handled through the No button's switch component.
		noSwitch.OnEscapeKeyProc();
	}
}
