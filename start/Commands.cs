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
///   drag NAME DX DY, drag X Y DX DY
///                the finger put down there, moved DX, DY pixels over five frames, and lifted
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
	int waiting;
	bool lift;
	// What is left of a drag: its steps, each moving the held pointer by step.
	int moves;
	Vector3 step;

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
		get { return lines.IsEmpty && waiting == 0 && !lift && moves == 0; }
	}

	/// <summary>
	/// The player calls this before each frame.
	/// </summary>
	public void BeforeFrame()
	{
		if (moves > 0) {
			moves--;
			Input.SimulateMouse(Input.mousePosition + step, true);
			lift = moves == 0;
			return;
		}
		if (lift) {
			lift = false;
			Input.SimulateMouse(Input.mousePosition, false);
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
		string[] args = rest.Split(' ');
		int n;
		if (words[0] == "tap" && rest != "") {
			Vector3? at = point(args, 0);
			if (at != null) {
				tap(at.Value);
			}
		} else if (words[0] == "drag" && args.Length >= 3) {
			Vector3? at = point(args, 2);
			float dx, dy;
			if (at != null && number(args[args.Length - 2], out dx) && number(args[args.Length - 1], out dy)) {
				tap(at.Value);
				lift = false;
				moves = 5;
				step = new Vector3(dx / moves, dy / moves, 0);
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
			output.WriteLine("commands: tap NAME | tap X Y | drag NAME DX DY | drag X Y DX DY | type TEXT | wait N | show | quit");
		}
	}

	/// <summary>
	/// The screen point that the words before the last skip ones name: X Y, or a part's name.
	/// </summary>
	Vector3? point(string[] args, int skip)
	{
		float x, y;
		if (args.Length - skip == 2 && number(args[0], out x) && number(args[1], out y)) {
			return new Vector3(x, y, 0);
		}
		string name = string.Join(" ", args, 0, args.Length - skip);
		Vector3? at = find(name);
		if (at == null) {
			output.WriteLine("tap: nothing touchable named " + name);
		}
		return at;
	}

	static bool number(string s, out float value)
	{
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	void tap(Vector3 screenPoint)
	{
		Input.SimulateMouse(screenPoint, true);
		lift = true;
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
			MemberInfo[] value = mb.GetType().GetMember("ThisValue");
			if (value.Length == 0) {
				continue;
			}
			foreach (SimplePolygonBase digit in go.GetComponentsInChildren<SimplePolygonBase>()) {
				if (digit.gameObject != go && shown(digit.renderer)) {
					return value[0] is FieldInfo ? ((FieldInfo)value[0]).GetValue(mb) : ((PropertyInfo)value[0]).GetValue(mb);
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
