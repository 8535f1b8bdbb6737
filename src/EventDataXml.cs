/*
 * Holds the event table, where each entry has a number, a name, open and clear condition strings,
 * addition and story text, and two integer flags. CreateThis fills the entries from XML. StoreTo
 * and LoadFrom move the table through a binary block laid out as an Int32 entry count, then the
 * three Value strings, then each entry's fields in a fixed order. LoadFrom reads the count first
 * but allocates the entries only after it has read the Value strings back.
 */
using System.IO;

using System.Xml;
using System.Xml.Schema;


public class EventDataXml : XMLPreLoadDataBase
{
	public override void CreateThis(XmlDocument doc)
	{
		// Index 1 takes the document's second top-level node as the list root, so one node such as
		// an XML declaration is expected before it; every child becomes one entry.
		XmlNodeList childnodes = doc.ChildNodes[0 + 1].ChildNodes;

		int childnodesCt = childnodes.Count;
        
        Entries = new EventDataEntry[childnodesCt];
        for(int i= 0; i < childnodesCt; i++)
        {
            Entries[i] = new EventDataEntry();
            Entries[i].ReadFromXmlNode(childnodes[i]);
        }
    }

    public override int LayoutVersion
    { get { return 1; } }

	public override void LoadFrom(BinaryReader br, int dataVersion) 
	{
	    EntryNum = br.ReadInt32();
        int entriesLength = EntryNum; // standard
		// The three Value strings sit between the count and the entries, so Value must hold at
		// least three elements here and in StoreTo, matching the write order.
		for(int i = 0; i < 3; i++) { Value[i] = br.ReadString(); }
        Entries = new EventDataEntry[entriesLength];
		for(int i = 0; i < Entries.Length; i++) 
		{ 
            Entries[i] = new EventDataEntry();
            Entries[i].LoadFrom(br); 
        } 
	}

    public override void StoreTo(BinaryWriter bw)
	{
        // EntryNum don't need [manual setting]!
		bw.Write(Entries.Length);
		for(int i = 0; i < 3; i++) { bw.Write(Value[i]); }
		for(int i = 0; i < Entries.Length; i++) { Entries[i].StoreTo(bw); } 
	}

    public int EntryNum;
	public EventDataEntry[] Entries;
}

[System.Serializable]
public class EventDataEntry : MySerializable
{
	public int No;
	public string Name;
	public string OpenConditions;
	public string ClearConditions;
	public string Addition;
	public string Story;
	public int IsKey;
	public int DispOshirase;

	public void LoadFrom(BinaryReader br) 
	{ 
		// Field order here must mirror StoreTo exactly: one Int32, five strings, then two Int32
		// values.
		No = br.ReadInt32();
		Name = br.ReadString();
		OpenConditions = br.ReadString();
		ClearConditions = br.ReadString();
		Addition = br.ReadString();
		Story = br.ReadString();
		IsKey = br.ReadInt32();
		DispOshirase = br.ReadInt32(); 
	}
	public void StoreTo(BinaryWriter bw) 
	{ 
		bw.Write(No);
		bw.Write(Name);
		bw.Write(OpenConditions);
		bw.Write(ClearConditions);
		bw.Write(Addition);
		bw.Write(Story);
		bw.Write(IsKey);
		bw.Write(DispOshirase); 
	}

    public void ReadFromXmlNode(XmlNode ent) 
    {
        EventDataEntry tmp = this; // parse later

        NodeListReader r = new NodeListReader(ent);
        r.AddParseCallbackInt("no", (int obj) => { tmp.No = obj; });
        r.AddParseCallbackString("name", (string obj) => { tmp.Name = obj; });
        r.AddParseCallbackString("open_conditions", (string obj) => { tmp.OpenConditions = obj; });
        r.AddParseCallbackString("clear_conditions", (string obj) => { tmp.ClearConditions = obj; });
        r.AddParseCallbackString("addition", (string obj) => { tmp.Addition = obj; });
        r.AddParseCallbackString("story", (string obj) => { tmp.Story = obj; });
        r.AddParseCallbackInt("iskey", (int obj) => { tmp.IsKey = obj; });
        r.AddParseCallbackInt("disp_oshirase", (int obj) => { tmp.DispOshirase = obj; });
        r.ReadProcess();
    }
}
