using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// タッチ(マウス)入力。ポインタの位置と、ポインタの下にある板へのメッセージ送り
/// </summary>
public class UserInput
{
	public enum KeyState
	{
		None,
		Down,
		Up,
		Button,
	}

	/// <summary>
	/// Origin = the pointer in world space, through the main camera; with no camera the screen
	/// position is taken as the world position.
	/// </summary>
	public static Ray MousePositionRay
	{
		get {
			Camera cam = Camera.mainCamera;
			if (cam != null) {
				return cam.ScreenPointToRay(Input.mousePosition);
			}
			return new Ray(Input.mousePosition, Vector3.forward);
		}
	}

	/// <summary>
	/// The press edge wins over the release edge, which wins over holding.
	/// </summary>
	static KeyState currentKeyState()
	{
		if (Input.GetMouseButtonDown(0)) {
			return KeyState.Down;
		}
		if (Input.GetMouseButtonUp(0)) {
			return KeyState.Up;
		}
		if (Input.GetMouseButton(0)) {
			return KeyState.Button;
		}
		return KeyState.None;
	}

	/// <summary>
	/// Sends methodName to every object whose polygon is touched, with object[]{ KeyState, args }
	/// (what LocalMono.LocalMonoMouseProc unpacks). Nothing is sent while the button is up.
	/// </summary>
	public static void MouseProcess(string methodName, object[] args)
	{
		KeyState state = currentKeyState();
		if (state == KeyState.None) {
			return;
		}
		// Hits are gathered before any message is sent, so a handler that shows, hides or creates
		// polygons does not change who receives this touch.
		List<SimplePolygonBase> hits = SimplePolygonBase.FindTouched(MousePositionRay.origin);
		foreach (SimplePolygonBase p in hits) {
			if (p == null) {
				continue;
			}
			p.gameObject.SendMessage(methodName, new object[] { state, args }, SendMessageOptions.DontRequireReceiver);
		}
	}
}
