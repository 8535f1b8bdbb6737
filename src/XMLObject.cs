/*
 * Loads game data from XML and renders numbers on screen. Preload data classes build entries
 * either from an XML document or from a binary layout that starts with a version number.
 * NodeListReader routes each child element to callbacks registered under that element's name. The
 * digit components run every update: they split ThisValue into decimal digits and point child
 * SimplePolygon texture offsets at the matching glyphs. XMLResourceManager loads two text assets,
 * the event pages and the image coordinates, and parses them into lookup tables that EventEntry
 * queries page by page.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using LocalExt;

/// <summary>
/// 事前読み込み用XMLデータ基底クラス
/// </summary>
public abstract class XMLPreLoadDataBase
{
	public const int AttMax = 3;
	public string[] Value = new string[AttMax];
	/// <summary>
	/// Subclasses fill themselves from a parsed XML document here, or from binary through LoadFrom.
	/// </summary>
	public abstract void CreateThis (XmlDocument doc);
	protected XMLPreLoadDataBase ()
	{
	}
	/// <summary>
	/// Writes LayoutVersion as an int before the payload. LoadLayout reads that int back and hands
	/// it to LoadFrom, so a stream is only readable by the matching LoadLayout call.
	/// </summary>
	public void WriteLayout (System.IO.BinaryWriter bw)
	{
		bw.Write (LayoutVersion);
		this.StoreTo (bw);
	}
	public void LoadLayout (System.IO.BinaryReader br)
	{
		int prevVersion = br.ReadInt32 ();
		this.LoadFrom (br, prevVersion);
	}
	public abstract int LayoutVersion { get; }
	public abstract void StoreTo (BinaryWriter bw);
	public abstract void LoadFrom (BinaryReader br, int prevVersion);
}

public class StuffDataXml : XMLPreLoadDataBase
{
	public int EntryNum;
	public StuffDataEntry[] Entries;

	public StuffDataXml ()
	{
	}
	public override void CreateThis (XmlDocument doc)
	{
		// Takes the second top-level node as the container, which is the root element when an XML
		// declaration comes first, and makes one entry per child of it. EntryNum is not assigned
		// here; only LoadFrom sets it, so Entries.Length is the count that holds after either
		// path.
		var nodes = doc.ChildNodes [1].ChildNodes;
		int count = nodes.Count;
		Entries = new StuffDataEntry[count];
		for (int i = 0; i < count; i++) {
			Entries [i] = new StuffDataEntry ();
			Entries [i].ReadFromXmlNode (nodes [i]);
		}
	}
	/// <summary>
	/// Written by WriteLayout ahead of the entry count; this LoadFrom does not branch on the
	/// version it receives.
	/// </summary>
	public override int LayoutVersion { get { return 1; } }
	public override void LoadFrom (BinaryReader br, int dataVersion)
	{
		// Reads the count that StoreTo wrote, then that many entries. A count of 0 gives an empty
		// array.
		EntryNum = br.ReadInt32 ();
		int count = EntryNum;
		Entries = new StuffDataEntry[count];
		for (int i = 0; i < count; i++) {
			Entries [i] = new StuffDataEntry ();
			Entries [i].LoadFrom (br);
		}
	}
	public override void StoreTo (BinaryWriter bw)
	{
		// Entries must already exist through CreateThis or LoadFrom, because its length is written
		// first.
		bw.Write (Entries.Length);
		for (int i = 0; i < Entries.Length; i++) {
			Entries [i].StoreTo (bw);
		}
	}
}

[Serializable]
public class
	StuffDataEntry : MySerializable
{
	public int MapId;    // マップID
	public string Get1;	// 獲得アドレス
	public string Get2;	// 獲得アドレス
	public string Get3;	// 獲得アドレス
	public string Get4;	// 獲得アドレス
	public string Get5;	// 獲得アドレス

	/// <summary>
	/// Field order must match StoreTo exactly: MapId as int32, then Get1 to Get5 as length-prefixed
	/// strings.
	/// </summary>
	public void LoadFrom (BinaryReader br)
	{
		MapId = br.ReadInt32 ();
		Get1 = br.ReadString ();
		Get2 = br.ReadString ();
		Get3 = br.ReadString ();
		Get4 = br.ReadString ();
		Get5 = br.ReadString ();
	}
	/// <summary>
	/// BinaryWriter.Write(string) rejects null, so every Get field must be set. An XML entry with
	/// no matching get element leaves that field null.
	/// </summary>
	public void StoreTo (BinaryWriter bw)
	{
		bw.Write (MapId);
		bw.Write (Get1);
		bw.Write (Get2);
		bw.Write (Get3);
		bw.Write (Get4);
		bw.Write (Get5);
	}
	public void ReadFromXmlNode (XmlNode ent)
	{
		// Each callback writes into this entry. The elements are mapid and get1 to get5; elements
		// with other names are ignored. If a name repeats, the last occurrence wins. A mapid that
		// int.Parse cannot read throws.
		StuffDataEntry _this = this;
		NodeListReader r = new NodeListReader (ent);
		r.AddParseCallbackInt ("mapid", delegate (int obj) {
			_this.MapId = obj;
		});
		r.AddParseCallbackString ("get1", delegate (string obj) {
			_this.Get1 = obj;
		});
		r.AddParseCallbackString ("get2", delegate (string obj) {
			_this.Get2 = obj;
		});
		r.AddParseCallbackString ("get3", delegate (string obj) {
			_this.Get3 = obj;
		});
		r.AddParseCallbackString ("get4", delegate (string obj) {
			_this.Get4 = obj;
		});
		r.AddParseCallbackString ("get5", delegate (string obj) {
			_this.Get5 = obj;
		});
		// Callbacks fire only here, so all of them must be registered first.
		r.ReadProcess ();
	}
}

/// <summary>
/// Collects name-keyed callbacks, then walks the direct children of one XML node and passes each
/// matching child's text to them.
/// </summary>
public class NodeListReader
{
	#region Internal Classes
	class CallbackEntryInt
	{
		public string key;
		public System.Action<int> cb;

		public CallbackEntryInt (string k, System.Action<int> c)
		{
			key = k;
			cb = c;
		}
	}
	class CallbackEntryString
	{
		public string key;
		public System.Action<string> cb;

		public CallbackEntryString (string k, System.Action<string> c)
		{
			key = k;
			cb = c;
		}
	}
	#endregion


	#region Private Members
	System.Collections.Generic.List<CallbackEntryInt> cbi;
	System.Collections.Generic.List<CallbackEntryString> cbs;
	System.Xml.XmlNodeList list;
	#endregion

	public NodeListReader (System.Xml.XmlNode n)
	{
		list = n.ChildNodes;
		cbi = new System.Collections.Generic.List<CallbackEntryInt> ();
		cbs = new System.Collections.Generic.List<CallbackEntryString> ();
	}
	public void AddParseCallbackInt (string key, System.Action<int> cb)
	{
		cbi.Add (new CallbackEntryInt (key, cb));
	}
	public void AddParseCallbackString (string key, System.Action<string> cb)
	{
		cbs.Add (new CallbackEntryString (key, cb));
	}
	/// <summary>
	/// For each child, every int callback whose key equals the node's Name (a case-sensitive match
	/// on the qualified name) runs before every matching string callback. All matches run, in
	/// registration order. The log line uses LocalName, which can differ from Name when a prefix is
	/// present.
	/// </summary>
	public void ReadProcess ()
	{
		for (int i = 0; i < list.Count; i++) {
			var n = list [i];
			Debug.Log (n.LocalName + " : " + n.InnerText);
			foreach (var e in cbi) {
				if (n.Name.Equals (e.key)) {
					e.cb (int.Parse (n.InnerText));
				}
			}
			foreach (var e in cbs) {
				if (n.Name.Equals (e.key)) {
					e.cb (n.InnerText);
				}
			}
		}
	}
}

/// <summary>
/// Shows a value of up to three digits on child polygons Num1 to Num3, or a single wide MaxFlag
/// graphic in place of the digits.
/// </summary>
[ExecuteInEditMode]
public class RecipeMiniDigit3Code : LocalMono
{
	public RecipeMiniDigit3Code ()
	{
	}
	SimplePolygon n1;
	SimplePolygon n2;
	SimplePolygon n3;

	/// <summary>
	/// X position for n2 in digit mode. MaxFlag mode moves n2 5 units to the right of this.
	/// </summary>
	int defaultN2Pos = 10;

	int thisValue;
	public int ThisValue { get { return thisValue; } set { thisValue = value; } }

	public bool MaxFlag;

	/// <summary>
	/// The child lookups must succeed before the first update, since calc and SetVisible use all
	/// three polygons.
	/// </summary>
	protected override void onAwake ()
	{
		base.onAwake ();
		n1 = this.GetComponentFromChildren<SimplePolygon> ("Num1");
		n2 = this.GetComponentFromChildren<SimplePolygon> ("Num2");
		n3 = this.GetComponentFromChildren<SimplePolygon> ("Num3");
	}
	public bool NoMoreFlag;
	/// <summary>
	/// Runs on every update. It first makes all three polygons visible, then hides the ones it does
	/// not need through before-late-update actions, so a hidden digit still gets its texture set
	/// this frame.
	/// </summary>
	void calc ()
	{
		this.SetVisible (true);
		// Max mode turns n2 into a 40x16 region at (80,120); n1 and n3 are hidden just before
		// LateUpdate.
		if (this.MaxFlag) {
			n2.TextureSourceLeft = 80;
			n2.TextureSourceTop = 120;
			n2.TextureSourceWidth = 40;
			n2.TextureSourceHeight = 16;
			n2.visible = true;
			n2.DirtyFlag = true;
			{
				var pos = n2.GetLocalPosition ();
				pos.x = this.defaultN2Pos + 5;
				n2.SetLocalPosition (pos);
			}
			n3.addBeforeLateUpdateAction (delegate() {
				n3.DirtyFlag = false;
				n3.visible = false;
			});
			n1.addBeforeLateUpdateAction (delegate() {
				n1.DirtyFlag = false;
				n1.visible = false;
			});
		} else {
			{
				var pos = n2.GetLocalPosition ();
				pos.x = this.defaultN2Pos;
				n2.SetLocalPosition (pos);
			}

			// NoMoreFlag picks the glyph row: Top 136 when set, 152 otherwise, for all three
			// digits.
			if (NoMoreFlag) {
				n1.TextureSourceTop = 136;
			}else{
				n1.TextureSourceTop = 152;
			}
			if (NoMoreFlag) {
				n2.TextureSourceTop = 136;
			}else{
				n2.TextureSourceTop = 152;
			}
			if (NoMoreFlag) {
				n3.TextureSourceTop = 136;
			}else{
				n3.TextureSourceTop = 152;
			}
			// Only n2's size is reset, which undoes the 40-wide region from max mode. The n1 and
			// n3 sizes are not set here.
			n2.TextureSourceWidth = 16;
			n2.TextureSourceHeight = 16;
			// Only the last three decimal digits are used, so 1234 shows as 234. Glyphs are 16
			// wide starting at x=160: for 75, num2=7 gives Left 272 and num3=5 gives Left 240.
			int num1 = this.ThisValue / 100 % 10;
			int num2 = this.ThisValue / 10 % 10;
			int num3 = this.ThisValue % 10;
			n3.TextureSourceLeft = 160 + (num3 * 16);
			n2.TextureSourceLeft = 160 + (num2 * 16);
			n1.TextureSourceLeft = 160 + (num1 * 16);
			n1.visible = true;
			n2.visible = true;
			n3.visible = true;
			n1.DirtyFlag = true;
			n2.DirtyFlag = true;
			n3.DirtyFlag = true;
			// Suppresses leading zeros. For 75, num1=0 hides n1 and n2 stays. For 5 or 0, both n1
			// and n2 are hidden, and 0 still shows its ones digit.
			if (num1 == 0) {
				n1.addBeforeLateUpdateAction (delegate() {
					n1.DirtyFlag = false;
					n1.visible = false;
				});
				if (num2 == 0) {
					n2.addBeforeLateUpdateAction (delegate() {
						n2.DirtyFlag = false;
						n2.visible = false;
					});
				}
			}
		}
	}
	protected override void onUpdate ()
	{
		base.onUpdate ();
		this.calc ();
	}

	/// <summary>
	/// Sets the same visibility on all three digits and marks them dirty so the change is redrawn.
	/// </summary>
	public void SetVisible(bool b){
		n1.visible = b;
		n2.visible = b;
		n3.visible = b;
		n1.DirtyFlag = true;
		n2.DirtyFlag = true; 
		n3.DirtyFlag = true;

	}

}
/// <summary>
/// Same three-digit display as RecipeMiniDigit3Code. It uses glyph rows 160 and 184, glyphs
/// starting at x=0, and a default n2 position of 12.
/// </summary>
[ExecuteInEditMode]
public class ShinkaParamDigit3Code : LocalMono
{
	public ShinkaParamDigit3Code ()
	{
	}
	SimplePolygon n1;
	SimplePolygon n2;
	SimplePolygon n3;

	int defaultN2Pos = 12;

	int thisValue;
	public int ThisValue { get { return thisValue; } set { thisValue = value; } }

	public bool MaxFlag;

	protected override void onAwake ()
	{
		base.onAwake ();
		n1 = this.GetComponentFromChildren<SimplePolygon> ("Num1");
		n2 = this.GetComponentFromChildren<SimplePolygon> ("Num2");
		n3 = this.GetComponentFromChildren<SimplePolygon> ("Num3");
	}
	public bool NoMoreFlag;
	void calc ()
	{
		this.SetVisible (true);
		if (this.MaxFlag) {
			n2.TextureSourceLeft = 80;
			n2.TextureSourceTop = 120;
			n2.TextureSourceWidth = 40;
			n2.TextureSourceHeight = 16;
			n2.visible = true;
			n2.DirtyFlag = true;
			{
				var pos = n2.GetLocalPosition ();
				pos.x = this.defaultN2Pos + 5;
				n2.SetLocalPosition (pos);
			}
			n3.addBeforeLateUpdateAction (delegate() {
				n3.DirtyFlag = false;
				n3.visible = false;
			});
			n1.addBeforeLateUpdateAction (delegate() {
				n1.DirtyFlag = false;
				n1.visible = false;
			});
		} else {
			{
				var pos = n2.GetLocalPosition ();
				pos.x = this.defaultN2Pos;
				n2.SetLocalPosition (pos);
			}

			// NoMoreFlag selects row Top 160; otherwise row 184 is used.
			if (NoMoreFlag) {
				n1.TextureSourceTop = 160;
			}else{
				n1.TextureSourceTop = 184;
			}
			if (NoMoreFlag) {
				n2.TextureSourceTop = 160;
			}else{
				n2.TextureSourceTop = 184;
			}
			if (NoMoreFlag) {
				n3.TextureSourceTop = 160;
			}else{
				n3.TextureSourceTop = 184;
			}
			n2.TextureSourceWidth = 16;
			n2.TextureSourceHeight = 16;
			int num1 = this.ThisValue / 100 % 10;
			int num2 = this.ThisValue / 10 % 10;
			int num3 = this.ThisValue % 10;
			// Glyph offset is digit*16 from x=0, so 7 gives Left 112.
			n3.TextureSourceLeft = (num3 * 16);
			n2.TextureSourceLeft = (num2 * 16);
			n1.TextureSourceLeft = (num1 * 16);
			n1.visible = true;
			n2.visible = true;
			n3.visible = true;
			n1.DirtyFlag = true;
			n2.DirtyFlag = true;
			n3.DirtyFlag = true;
			if (num1 == 0) {
				n1.addBeforeLateUpdateAction (delegate() {
					n1.DirtyFlag = false;
					n1.visible = false;
				});
				if (num2 == 0) {
					n2.addBeforeLateUpdateAction (delegate() {
						n2.DirtyFlag = false;
						n2.visible = false;
					});
				}
			}
		}
	}
	protected override void onUpdate ()
	{
		base.onUpdate ();
		this.calc ();
	}

	public void SetVisible(bool b){
		n1.visible = b;
		n2.visible = b;
		n3.visible = b;
		n1.DirtyFlag = true;
		n2.DirtyFlag = true; 
		n3.DirtyFlag = true;

	}
	/// <summary>
	/// Each digit gets its own fading counter from AnimationNumber, and calc keeps running on later
	/// updates.
	/// </summary>
	public void FadeOut(){
		n1.StartAlphaFading (this, AnimationNumber. CreateFadingOutCount ());
		n2.StartAlphaFading (this, AnimationNumber. CreateFadingOutCount ());
		n3.StartAlphaFading (this, AnimationNumber. CreateFadingOutCount ());
	}
}
/// <summary>
/// Shows eight digits on child polygons Num1 to Num8, the most significant digit in Num1.
/// </summary>
[ExecuteInEditMode]
public class TekuDigit8Code : LocalMono
{
	public TekuDigit8Code ()
	{
	}
	SimplePolygon n1;
	SimplePolygon n2;
	SimplePolygon n3;
	SimplePolygon n4;
	SimplePolygon n5;
	SimplePolygon n6;
	SimplePolygon n7;
	SimplePolygon n8;

	int thisValue;
	public int ThisValue { get { return thisValue; } set { thisValue = value; } }

	protected override void onAwake ()
	{
		base.onAwake ();
		n1 = this.GetComponentFromChildren<SimplePolygon> ("Num1");
		n2 = this.GetComponentFromChildren<SimplePolygon> ("Num2");
		n3 = this.GetComponentFromChildren<SimplePolygon> ("Num3");
		n4 = this.GetComponentFromChildren<SimplePolygon> ("Num4");
		n5 = this.GetComponentFromChildren<SimplePolygon> ("Num5");
		n6 = this.GetComponentFromChildren<SimplePolygon> ("Num6");
		n7 = this.GetComponentFromChildren<SimplePolygon> ("Num7");
		n8 = this.GetComponentFromChildren<SimplePolygon> ("Num8");
		// Starts hidden; the first update makes every digit visible again.
		SetVisible (false);
	}
	protected override void onUpdate ()
	{
		this.SetVisible (true);
		base.onUpdate ();
		int[] digits = new int[8];
		SimplePolygon[] p = new SimplePolygon[] {
			n1, n2, n3, n4, n5, n6, n7, n8
		};

		// Walks the divider from 10^7 down to 1, so 1234 yields digits 0,0,0,0,1,2,3,4. Leading
		// zeros stay visible as 0 glyphs. Digits above the eighth are dropped, since the first
		// step takes (value / 10^7) % 10.
		int divider = 10000000;
		for (int i = 0; i < 8; i++) {
			digits [i] = ((ThisValue / divider) % 10);
			p [i].TextureSourceLeft = digits [i] * 16;
			p [i].DirtyFlag = true;
			divider /= 10;
		}
		for (int i = 0; i < 8; i++) {
			if (digits [i] != 0) {
				break;
			}
		}
	}
	/// <summary>
	/// Queues an action that hides the given polygon and clears its dirty flag just before
	/// LateUpdate.
	/// </summary>
	void setCallback (SimplePolygon s)
	{
		s.addBeforeLateUpdateAction (delegate() {
			s.DirtyFlag = false;
			s.visible = false;
		});
	}
	public void SetVisible(bool b){
		n1.visible = b;
		n2.visible = b;
		n3.visible = b;
		n4.visible = b;
		n5.visible = b;
		n6.visible = b;
		n7.visible = b;
		n8.visible = b;
		n1.DirtyFlag = true;
		n2.DirtyFlag = true;
		n3.DirtyFlag = true;
		n4.DirtyFlag = true;
		n5.DirtyFlag = true;
		n6.DirtyFlag = true;
		n7.DirtyFlag = true;
		n8.DirtyFlag = true;

	}
}
/// <summary>
/// Calls must come in this order: LoadEventXML starts two asynchronous loads, IsEndLoading is
/// polled until true, and then Setup parses both assets and releases them.
/// </summary>
public class XMLResourceManager
{
	public EventEntries eventEnts;
	public ImageCoordEntries Coords;

	ResourceLoader<TextAsset> eventLoader;
	ResourceLoader<TextAsset> eventCgsLoader;
	TextAsset ta, ta2;

	public XMLResourceManager ()
	{
	}
	void startLoading (MonoBehaviour forCoroutine, EventScene eventScene)
	{
		// The event paths come from the stored event info. isExt decides whether false is passed
		// as the loaders' extra argument. The info is cleared once both loads have started.
		CStory cs = AppHelper.GetUserData ().GetEventInfo ();
		bool ext = cs.isExt;
		string path = cs.eventPath;
		string pathCgs = cs.eventCgsPath;

		Debug.Log ("eventPath = " + path);
		Debug.Log ("eventCgsPath = " + pathCgs);
		Debug.Log ("isEventExt = " + ext);
		if (ext) {
			eventLoader.StartLoading (forCoroutine, path, false);
			eventCgsLoader.StartLoading (forCoroutine, pathCgs, false);

		} else {
			eventLoader.StartLoading (forCoroutine, path);
			eventCgsLoader.StartLoading (forCoroutine, pathCgs);
		}
		cs.Clear ();
	}
	public bool IsEndLoading ()
	{
		if (!eventLoader.IsDone) {
			return false;
		}
		if (!eventCgsLoader.IsDone) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// Both loader resources must be done, that is, IsEndLoading returned true. A missing attribute
	/// makes its .Value access throw, and a non-numeric index or coordinate makes int.Parse throw.
	/// </summary>
	public void Setup ()
	{
		this.ta = this.eventLoader.Resource;

		Debug.Log ("eventLoader.Resource = " + eventLoader.Resource);
		XmlDocument doc = new XmlDocument ();
		// With a null resolver, no external resources such as DTDs are fetched while parsing.
		doc.XmlResolver = null;

		doc.LoadXml (ta.text);
		eventEnts = new EventEntries ();
		// Expects the root element as the first node. Each root child is a group carrying a group
		// attribute, each group child is a page carrying index, and each page child is a print
		// entry carrying type.
		var n = doc.ChildNodes [0].ChildNodes;
		for (int i = 0; i < n.Count; i++) {
			var ee = n [i].ChildNodes;
			for (int j = 0; j < ee.Count; j++) {
				var page = new PageEntry ();
				page.PageIndex = int.Parse (ee [j].Attributes ["index"].Value);
				var ep = ee [j].ChildNodes;
				for (int k = 0; k < ep.Count; k++) {
					var p = new PrintEntry ();
					var pe = ep [k];
					p.PrintType = pe.Attributes ["type"].Value;
					// The type decides which single field is read. Entries of any other type keep
					// only PrintType.
					if (p.PrintType.Equals ("image")) {
						p.PrintSource = pe.Attributes ["source"].Value;
					} else if (p.PrintType.Equals ("text")) {
						p.PrintText = pe.InnerText;
					} else if (p.PrintType.Equals ("path")) { 
						p.PrintPath = pe.Attributes ["path"].Value;
					} else if (p.PrintType.Equals ("ext")) {
						// Only the exact value "false" turns PrintExt off; anything else turns it
						// on.
						if (pe.Attributes ["ext"].Value.CompareTo ("false") == 0) {
							p.PrintExt = false;
						} else {
							p.PrintExt = true;
						}
					}
					page.PrintEntries.Add (p);
				}
				// A repeated group and page index replaces the earlier page.
				eventEnts.AddEventEntries (n [i].Attributes ["group"].Value, page);
			}
		}
		this.eventLoader.UnLoadAsset ();
		Resources.UnloadAsset (ta);

		this.ta2 = this.eventCgsLoader.Resource;
		Debug.Log ("eventCgsLoader.Resource = " + eventCgsLoader.Resource);
		doc = new XmlDocument ();
		doc.XmlResolver = null;
		doc.LoadXml (ta2.text);
		// Each root child becomes one coordinate entry keyed by its source attribute; a later
		// duplicate source overwrites the earlier one.
		var n2 = doc.ChildNodes [0].ChildNodes;
		Coords = new ImageCoordEntries ();
		for (int i = 0; i < n2.Count; i++) {
			var pe = n2 [i];
			var ice = new ImageCoordEntry ();
			ice.Source = pe.Attributes ["source"].Value;
			ice.Height = int.Parse (pe.Attributes ["height"].Value);
			ice.Width = int.Parse (pe.Attributes ["width"].Value);
			ice.Top = int.Parse (pe.Attributes ["top"].Value);
			ice.Left = int.Parse (pe.Attributes ["left"].Value);
			ice.Path = pe.Attributes ["path"].Value;
			Coords.Add (ice.Source, ice);
		}
		this.eventCgsLoader.UnLoadAsset ();
		Resources.UnloadAsset (ta2);
	}

	public void DestroySafety ()
	{
	}

	public void LoadEventXML (MonoBehaviour forCoroutine, EventScene eventScene)
	{
		this.eventLoader = new ResourceLoader<TextAsset> ();
		this.eventCgsLoader = new ResourceLoader<TextAsset> ();
		startLoading (forCoroutine, eventScene);
	}

}


/// <summary>
/// Maps source names to image coordinates; Get returns null for an unknown name.
/// </summary>
public class ImageCoordEntries
{
	System.Collections.Hashtable data;

	public ImageCoordEntries ()
	{
		data = new System.Collections.Hashtable ();
	}

	public void Add (string name, ImageCoordEntry ent)
	{
		data [name] = ent;
	}

	public ImageCoordEntry Get (string name)
	{
		if (!data.ContainsKey (name)) {
			return null;
		}
		return data [name] as ImageCoordEntry;
	}
}

public class ImageCoordEntry
{
	public string Source;
	public int Left;
	public int Width;
	public int Top;
	public int Height;
	public string Path;
}

/// <summary>
/// Two levels: group name maps to a Hashtable, which maps boxed PageIndex ints to PageEntry
/// objects.
/// </summary>
public class EventEntries
{
	/// <summary>
	/// event disign -> group -> PageEntry
	/// </summary>
	public System.Collections.Hashtable PageEntries;

	public EventEntries ()
	{
		PageEntries = new System.Collections.Hashtable ();
	}

	public void AddEventEntries (string groupName, PageEntry page)
	{
		if (!PageEntries.ContainsKey (groupName)) {
			PageEntries [groupName] = new System.Collections.Hashtable ();
		}
		(PageEntries [groupName] as System.Collections.Hashtable) [page.PageIndex] = page;
	}

	/// <summary>
	/// An unknown group yields an EventEntry wrapping null, and calls on it will throw.
	/// </summary>
	public EventEntry GetEventPages (string groupName)
	{
		return new
			EventEntry ((PageEntries [groupName] as System.Collections.Hashtable));
	}
}

public class EventEntry
{
	System.Collections.Hashtable data;

	public EventEntry (System.Collections.Hashtable ht)
	{
		data = ht;
	}

	/// <summary>
	/// Checks for the page whose index is exactly cep+1; page indices need not be contiguous.
	/// </summary>
	public bool CheckNextPage (int cep)
	{
		return data.ContainsKey (cep + 1);
	}

	public bool CheckNextText (int cep)
	{
		// Is false when the next page is missing, has no text entry, or its first text entry is
		// empty.
		return !string.IsNullOrEmpty (GetPageText (cep + 1));
	}

	public bool CheckNextImage (int cep)
	{
		return !string.IsNullOrEmpty (GetPageImage (cep + 1));
	}

	public int GetCount ()
	{
		return data.Count;
	}

	/// <summary>
	/// Returns the first text entry's text, or an empty string when the page or a text entry is
	/// missing.
	/// </summary>
	public string GetPageText (int currentEventPage)
	{
		if (!data.ContainsKey (currentEventPage)) {
			return string.Empty;
		}
		var pes = (data [currentEventPage] as PageEntry).PrintEntries;
		foreach (PrintEntry pe in pes) {
			if (pe.PrintType.Equals ("text")) {
				return pe.PrintText;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the first image entry's source name, which can be looked up in ImageCoordEntries, or
	/// an empty string when there is none.
	/// </summary>
	public string GetPageImage (int currentEventPage)
	{
		if (!data.ContainsKey (currentEventPage)) {
			return string.Empty;
		}
		var pes = (data [currentEventPage] as PageEntry).PrintEntries;
		foreach (PrintEntry pe in pes) {
			if (pe.PrintType.Equals ("image")) {
				return pe.PrintSource;
			}
		}
		return string.Empty;
	}
}

public class PageEntry
{
	/// <summary>
	/// Holds PrintEntry objects in document order.
	/// </summary>
	public System.Collections.ArrayList PrintEntries;
	public int PageIndex;

	public PageEntry ()
	{
		PrintEntries = new System.Collections.ArrayList ();
	}
}

/// <summary>
/// Only the field that belongs to PrintType is filled by Setup; the others stay null or false.
/// </summary>
public class PrintEntry
{
	public string PrintType, PrintSource, PrintText;
	public string PrintPath;
	public bool PrintExt;

	public PrintEntry ()
	{
	}
}
