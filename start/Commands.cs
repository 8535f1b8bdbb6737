using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The device's part in the start: what the player does, typed a line at a time while the game
/// runs. Each line takes a frame; a tap holds the pointer down for one frame and lifts it the next.
///   tap NAME     the centre of the active, shown, touchable polygon of that name (else of a shown one
///                of that name, as a finger put on it; in a development build, else the debug menu's
///                button of that label)
///   tap X Y      a screen point (pixels from the bottom left)
///   drag X1 Y1 X2 Y2  the finger down at the first screen point, moved to the second over ten
///                frames and lifted there
///   type TEXT    what the on-screen keyboard gives back, when the game has it open
///   wait N       N frames before the next line
///   show         the screen as text: each shown polygon or text by name, a row of digits as its
///                number, then the debug menu
///   quit         quits as the app does
/// </summary>
public class Commands
{
	readonly TextWriter output;
	readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
	readonly Queue<Vector3> moves = new Queue<Vector3>();
	int waiting;
	bool lift;

	public Commands(TextWriter output)
	{
		this.output = output;
	}

	public void Add(string line)
	{
		lines.Enqueue(line);
	}

	/// <summary>
	/// True when every line given has run.
	/// </summary>
	public bool Done
	{
		get { return lines.IsEmpty && waiting == 0 && !lift && moves.Count == 0; }
	}

	/// <summary>
	/// The player calls this before each frame.
	/// </summary>
	public void BeforeFrame()
	{
		if (lift) {
			lift = false;
			Input.SimulateMouse(Input.mousePosition, false);
			return;
		}
		if (moves.Count > 0) {
			Input.SimulateMouse(moves.Dequeue(), true);
			lift = moves.Count == 0;
			return;
		}
		if (waiting > 0) {
			waiting--;
			return;
		}
		string line;
		if (lines.TryDequeue(out line)) {
			run(line.Trim());
		}
	}

	void run(string line)
	{
		string[] words = line.Split(new char[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		int n;
		float[] xy = numbers(rest.Split(' '));
		if (words[0] == "tap" && xy != null && xy.Length == 2) {
			tap(new Vector3(xy[0], xy[1], 0));
		} else if (words[0] == "drag" && xy != null && xy.Length == 4) {
			drag(new Vector3(xy[0], xy[1], 0), new Vector3(xy[2], xy[3], 0));
		} else if (words[0] == "tap" && rest != "") {
			Vector3? at = find(rest);
			if (at == null) {
				output.WriteLine("tap: nothing touchable named " + rest);
			} else {
				tap(at.Value);
			}
		} else if (words[0] == "type") {
			TouchScreenKeyboard.SimulateInput(rest);
		} else if (words[0] == "wait" && int.TryParse(rest, out n)) {
			waiting = Math.Max(0, n - 1);
		} else if (line == "show") {
			show();
		} else if (line == "quit") {
			Application.Quit();
		} else if (line != "") {
			output.WriteLine("commands: tap NAME | tap X Y | drag X1 Y1 X2 Y2 | type TEXT | wait N | show | quit");
		}
	}

	// The words as numbers, or null if one is not a number.
	static float[] numbers(string[] words)
	{
		float[] n = new float[words.Length];
		for (int i = 0; i < words.Length; i++) {
			if (!float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i])) {
				return null;
			}
		}
		return n;
	}

	void tap(Vector3 screenPoint)
	{
		Input.SimulateMouse(screenPoint, true);
		lift = true;
	}

	void drag(Vector3 from, Vector3 to)
	{
		Input.SimulateMouse(from, true);
		for (int i = 1; i <= 10; i++) {
			moves.Enqueue(Vector3.Lerp(from, to, i / 10f));
		}
	}

	/// <summary>
	/// The screen point of what a tap on name touches: a polygon the game's hit test takes, else a
	/// shown polygon, else a button of the debug menu.
	/// </summary>
	static Vector3? find(string name)
	{
		SimplePolygonBase shownOne = null;
		foreach (SimplePolygonBase p in UnityEngine.Object.FindObjectsOfType<SimplePolygonBase>()) {
			if (p.gameObject.name == name && p.renderer.enabled) {
				if (p.IsMeshCollider) {
					return screenPoint(p.transform.position);
				}
				shownOne = shownOne ?? p;
			}
		}
		if (shownOne != null) {
			return screenPoint(shownOne.transform.position);
		}
		foreach (GUI.Control c in GUI.Controls) {
			if (c.IsButton && c.Text == name) {
				return new Vector3(c.Position.center.x, Screen.height - c.Position.center.y, 0);
			}
		}
		return null;
	}

	static Vector3 screenPoint(Vector3 world)
	{
		Camera cam = Camera.main;
		return cam == null ? world : cam.WorldToScreenPoint(world);
	}

	void show()
	{
		HashSet<GameObject> digits = new HashSet<GameObject>();
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>()) {
			if (digits.Contains(go.transform.parent == null ? null : go.transform.parent.gameObject)) {
				digits.Add(go);
				continue;
			}
			SimplePolygonBase polygon = go.GetComponent<SimplePolygonBase>();
			TextMesh text = go.GetComponent<TextMesh>();
			object number = shownNumber(go);
			if (number != null) {
				output.WriteLine(go.name + " = " + number);
				digits.Add(go);
			} else if (text != null && shown(go.renderer) && text.text != "") {
				output.WriteLine(go.name + " \"" + text.text.Replace("\n", "\\n") + "\"");
			} else if (polygon != null && shown(go.renderer)) {
				output.WriteLine(go.name + (polygon.IsMeshCollider ? " [tap]" : ""));
			}
		}
		foreach (GUI.Control c in GUI.Controls) {
			output.WriteLine((c.IsButton ? "[button] " : "[label] ") + c.Text.Split('\n')[0]);
		}
	}

	/// <summary>
	/// The number a row of digit polygons below go shows (the game's digit displays keep it in
	/// ThisValue), when one of its digits is shown.
	/// </summary>
	static object shownNumber(GameObject go)
	{
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) {
			MemberInfo[] thisValueMembers = mb.GetType().GetMember("ThisValue");
			if (thisValueMembers.Length == 0) {
				continue;
			}
			foreach (SimplePolygonBase digit in go.GetComponentsInChildren<SimplePolygonBase>()) {
				if (digit.gameObject != go && shown(digit.renderer)) {
					return thisValueMembers[0] is FieldInfo ? ((FieldInfo)thisValueMembers[0]).GetValue(mb) : ((PropertyInfo)thisValueMembers[0]).GetValue(mb);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Drawn, and not faded out.
	/// </summary>
	static bool shown(Renderer r)
	{
		if (r == null || !r.enabled) {
			return false;
		}
		if (r.sharedMaterial != null && r.sharedMaterial.color.a <= 0) {
			return false;
		}
		MeshFilter filter = r.GetComponent<MeshFilter>();
		Color[] colors = filter != null && filter.sharedMesh != null ? filter.sharedMesh.colors : new Color[0];
		return colors.Length == 0 || colors[0].a > 0;
	}
}
