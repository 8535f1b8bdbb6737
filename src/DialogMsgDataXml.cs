/*
 * Holds the table of dialog messages, each an Id and a Msg string. CreateThis builds the entries
 * from an XML document, while StoreTo and LoadFrom write and read the same table as a binary
 * block: an Int32 count followed by each entry's two length-prefixed strings. Reading and writing
 * must keep the same field order for the block to round-trip.
 */
using System.IO;

using System.Xml;
using System.Xml.Schema;

using UnityEngine;


public class DialogMsgDataXml : XMLPreLoadDataBase
{
	public override void CreateThis(XmlDocument doc)
	{
		// Index 1 skips one leading top-level node, such as an XML declaration, and takes the root
		// element; each of its child nodes becomes one entry, in document order.
		XmlNodeList childnodes = doc.ChildNodes[0 + 1].ChildNodes;

		int childnodesCt = childnodes.Count;
        
        Entries = new DialogMsgDataEntry[childnodesCt];
        for(int i= 0; i < childnodesCt; i++)
        {
            Entries[i] = new DialogMsgDataEntry();
            Entries[i].ReadFromXmlNode(childnodes[i]);
        }
    }

    public override int LayoutVersion
    { get { return 1; } }

	public override void LoadFrom(BinaryReader br, int dataVersion) 
	{
	    EntryNum = br.ReadInt32();
        int entriesLength = EntryNum; // standard
        Entries = new DialogMsgDataEntry[entriesLength];
		for(int i = 0; i < Entries.Length; i++) 
		{ 
            Entries[i] = new DialogMsgDataEntry();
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
	public DialogMsgDataEntry[] Entries;
}

[System.Serializable]
public class DialogMsgDataEntry : MySerializable
{
	public string Id;
	public string Msg;

	public void LoadFrom(BinaryReader br) 
	{ 
		Id = br.ReadString();
		Msg = br.ReadString(); 
        Debug.Log("Id:::" + Id);
        Debug.Log("Msg:::" + Msg);
	}
	public void StoreTo(BinaryWriter bw) 
	{ 
		// BinaryWriter.Write(string) throws ArgumentNullException on null, so Id and Msg must be
		// set before storing.
		bw.Write(Id);
		bw.Write(Msg); 
        Debug.Log("Id:::" + Id);
        Debug.Log("Msg:::" + Msg);
	}

    public void ReadFromXmlNode(XmlNode ent) 
    {
        DialogMsgDataEntry tmp = this; // parse later

        NodeListReader r = new NodeListReader(ent);
        r.AddParseCallbackString("id", (string obj) => { tmp.Id = obj; });
        r.AddParseCallbackString("msg", (string obj) => { tmp.Msg = obj; });
        r.ReadProcess();
        Debug.Log("tmp.Id:::" + tmp.Id);
        Debug.Log("tmp.Msg:::" + tmp.Msg);
    }
}
