/*
 * Button that shows a pressed texture while held and invokes ButtonSubmitCallback on release or
 * through the back key. Mouse down, held and up callbacks registered under CallbackHookString
 * drive the Default and Pushed states. currentMouseFlag is cleared in every late update and
 * refreshed only by the held callback; onUpdate uses this to release the button when the cursor
 * leaves it. A back-key press locks mouse handling until the key is released.
 */
using System;
using UnityEngine;

public class ZukanMogumonSwitchButtonComponent : LocalMono {
	private bool mouseFlag,currentMouseFlag,initialMouseFlag;
	private enum ButtonState {
		None,
		Default,
		Pushed,
		LockedByKeyInput,
	}
	private ButtonState state;
	public Action ButtonSubmitCallback = delegate {
	};
	/// <summary>
	/// Added to the initial texture source, truncated to int, to get the pressed look. Example:
	/// left 10 with x 32.7 gives a pressed left of 42.
	/// </summary>
	public Vector2 TextureOffsetForMouseDown;
	private SimplePolygon3 sp3;
	
	public string CallbackHookString;
	
	protected override void onAwake() {
		mouseFlag = false;
		state = ButtonState.Default;
		sp3 = GetComponent<SimplePolygon3>();
		base.onAwake();
		// Only this down callback sets initialMouseFlag, so a press that started elsewhere and was
		// dragged onto the button does not submit.
		AddOnMouseDownCallback(CallbackHookString,(arg1,arg2) => {
			if (state == ButtonState.LockedByKeyInput) return true;
			
			pushButton();
			mouseFlag = true;
			currentMouseFlag = true;
			initialMouseFlag = true;
			return true;
		});
		AddOnMouseButtonCallback(CallbackHookString,(arg1,arg2) => {
			if (state == ButtonState.LockedByKeyInput) return true;
			
			pushButton();
			mouseFlag = true;
			currentMouseFlag = true;
			return true;
		});
		
		AddOnMouseUpCallback(CallbackHookString,(arg1,arg2) => {
			if (state == ButtonState.LockedByKeyInput) return true;
			
			releaseButton();
			// Submits only if the press began on this button, then resets the flags for the next
			// press.
			if (initialMouseFlag) ButtonSubmitCallback.Invoke();
			initialMouseFlag = false;
			mouseFlag = false;
			return true;
		});
		
	}
	
	/// <summary>
	/// The owner calls this from its Playing state. The down handler shows the pressed look and
	/// locks mouse callbacks; the up handler submits, restores the texture and unlocks.
	/// </summary>
	public void OnEscapeKeyProc() {
		onBackKeyDown(() => {
			state = ButtonState.LockedByKeyInput;
			SystemScene.aamc.PlayButtonClick();
			sp3.TextureSourceLeft = modifiedLeft;
			sp3.TextureSourceTop = modifiedTop;
			sp3.DirtyFlag = true;
		});
		
		onBackKeyUp(() => {
			ButtonSubmitCallback.Invoke();
			sp3.TextureSourceLeft = initLeft;
			sp3.TextureSourceTop = initTop;
			sp3.DirtyFlag = true;
			state = ButtonState.Default;
		});
	}

	int initLeft, initTop, modifiedLeft, modifiedTop;
	/// <summary>
	/// Captures the unpressed texture source; the pressed source is derived from it.
	/// </summary>
	protected override void onStart() {
		base.onStart();
		initLeft = sp3.TextureSourceLeft;
		initTop = sp3.TextureSourceTop;
		modifiedLeft = initLeft + (int)TextureOffsetForMouseDown.x;
		modifiedTop = initTop + (int)TextureOffsetForMouseDown.y;
	}
	private void pushButton() {
		// The held callback calls this every frame. These guards keep the click sound and texture
		// change to once per press.
		if (state == ButtonState.LockedByKeyInput) return;
		if (state == ButtonState.Pushed) return;
		SystemScene.aamc.PlayButtonClick();
		state = ButtonState.Pushed;
		sp3.TextureSourceLeft = modifiedLeft;
		sp3.TextureSourceTop = modifiedTop;
		sp3.DirtyFlag = true;
	}

	private void releaseButton() {
		if (state == ButtonState.LockedByKeyInput) return;
		if (state == ButtonState.Default) return;
		state = ButtonState.Default;
		sp3.TextureSourceLeft = initLeft;
		sp3.TextureSourceTop = initTop;
		sp3.DirtyFlag = true;
	}
	
	/// <summary>
	/// If the held callback has not fired since the last late update, the cursor has left. The
	/// button is released without submitting.
	/// </summary>
	protected override void onUpdate() {
		base.onUpdate();
		if (state == ButtonState.LockedByKeyInput) return;
		// マウスが離れたのを確認する
		if (mouseFlag) {
			// ボタンを離す直前にマウスカーソルを避けられると
			// 離された判定にならないのを防ぐ処理
			if (!currentMouseFlag) {
				releaseButton();
				mouseFlag = false;
				initialMouseFlag = false;
			}
		}
	}
	
	protected override void onLateUpdate() {
		base.onLateUpdate();
		if (state == ButtonState.LockedByKeyInput) return;
		// Cleared after each frame; the held callback sets it again on the next frame while the
		// button is still under the cursor.
		currentMouseFlag = false;
	}

	
}
