/*
 * Holds the table that pairs a map id with a background id string and an integer RaneType.
 * CreateThis builds the entries from XML, and StoreTo and LoadFrom write and read them as an Int32
 * count followed by each entry's MapId, BgId and RaneType in that order.
 */
using System.IO;

using System.Xml;
using System.Xml.Schema;


public class HakenBgDataXml : XMLPreLoadDataBase
{
	public override void CreateThis(XmlDocument doc)
	{
		// Index 1 takes the root element after one leading top-level node; each child element
		// becomes one entry.
		XmlNodeList childnodes = doc.ChildNodes[0 + 1].ChildNodes;

		int childnodesCt = childnodes.Count;
        
        Entries = new HakenBgDataEntry[childnodesCt];
        for(int i= 0; i < childnodesCt; i++)
        {
            Entries[i] = new HakenBgDataEntry();
            Entries[i].ReadFromXmlNode(childnodes[i]);
        }
    }

    public override int LayoutVersion
    { get { return 1; } }

	public override void LoadFrom(BinaryReader br, int dataVersion) 
	{
	    EntryNum = br.ReadInt32();
        int entriesLength = EntryNum; // standard
        Entries = new HakenBgDataEntry[entriesLength];
		for(int i = 0; i < Entries.Length; i++) 
		{ 
            Entries[i] = new HakenBgDataEntry();
            Entries[i].LoadFrom(br); 
        } 
	}

    public override void StoreTo(BinaryWriter bw)
	{
        // EntryNum don't need [manual setting]!
		bw.Write(Entries.Length);
		for(int i = 0; i < Entries.Length; i++) { Entries[i].StoreTo(bw); } 
	}

    public int EntryNum;
	public HakenBgDataEntry[] Entries;
}

[System.Serializable]
public class HakenBgDataEntry : MySerializable
{
	public int MapId;
	public string BgId;
	public int RaneType;

	public void LoadFrom(BinaryReader br) 
	{ 
		MapId = br.ReadInt32();
		BgId = br.ReadString();
        RaneType = br.ReadInt32();
    	
	}
	public void StoreTo(BinaryWriter bw) 
	{ 
		bw.Write(MapId);
		bw.Write(BgId);
        bw.Write(RaneType);
    	
	}

    public void ReadFromXmlNode(XmlNode ent) 
    {
        HakenBgDataEntry tmp = this; // parse later

        // Each callback is registered under a child tag name and copies the parsed value into this
        // entry; ReadProcess is called only after all three are registered.
        NodeListReader r = new NodeListReader(ent);
        r.AddParseCallbackInt("mapid", (int obj) => { tmp.MapId = obj; });
        r.AddParseCallbackString("bgid", (string obj) => { tmp.BgId = obj; });
        r.AddParseCallbackInt("ranetype", (int obj) => { tmp.RaneType = obj; });
        r.ReadProcess();
    	
    }
}
