/*
 * Holds the item master table, where each item has a number, a Japanese name, an id, an integer
 * Teku, a category and a text. CreateThis builds the entries from XML, and StoreTo and LoadFrom
 * move them through a binary block made of an Int32 count followed by each entry's fields. Each
 * entry logs all six fields to the Unity console after every XML parse, load and store, so large
 * tables produce many log lines.
 */
using System.IO;

using System.Xml;
using System.Xml.Schema;

using UnityEngine;


public class ItemDataXml : XMLPreLoadDataBase
{
    public override void CreateThis(XmlDocument doc)
    {
        // Index 1 picks the root element that follows one leading top-level node; each child
        // becomes one entry in document order.
        XmlNodeList childnodes = doc.ChildNodes[0 + 1].ChildNodes;

        int childnodesCt = childnodes.Count;
        
        Entries = new ItemDataEntry[childnodesCt];
        for(int i= 0; i < childnodesCt; i++)
        {
            Entries[i] = new ItemDataEntry();
            Entries[i].ReadFromXmlNode(childnodes[i]);
        }
    }

    public override int LayoutVersion
    { get { return 1; } }

    public override void LoadFrom(BinaryReader br, int dataVersion) 
    {
        EntryNum = br.ReadInt32();
        int entriesLength = EntryNum; // standard
        // The array length comes straight from the stored count, so the count must match the
        // number of entries that follow in the stream.
        Entries = new ItemDataEntry[entriesLength];
        for(int i = 0; i < Entries.Length; i++) 
        { 
            Entries[i] = new ItemDataEntry();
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
    public ItemDataEntry[] Entries;
}

[System.Serializable]
public class ItemDataEntry : MySerializable
{
	public int ItemNo;
	public string ItemNameJa;
	public string ItemId;
	public int Teku;
	public string Category;
	public string Text;

	public void LoadFrom(BinaryReader br) 
	{ 
		// The binary order is ItemNo, ItemId, ItemNameJa, which differs from the declaration
		// order; StoreTo uses the same order, and the two methods must change together.
		ItemNo = br.ReadInt32();
		ItemId = br.ReadString();
		ItemNameJa = br.ReadString();
		Teku = br.ReadInt32();
		Category = br.ReadString();
		Text = br.ReadString();
        
        Debug.Log("---------------------LoadFrom");
        Debug.Log(ItemNo);
        Debug.Log(ItemId);
        Debug.Log(ItemNameJa);
        Debug.Log(Teku);
        Debug.Log(Category);
        Debug.Log(Text);

    	
	}
	public void StoreTo(BinaryWriter bw) 
	{ 
		// BinaryWriter.Write(string) throws ArgumentNullException on null, so every string field
		// must be set before storing.
		bw.Write(ItemNo);
		bw.Write(ItemId);
		bw.Write(ItemNameJa);
		bw.Write(Teku);
		bw.Write(Category);
		bw.Write(Text);
        
        Debug.Log("---------------------StoreTo");
        Debug.Log(ItemNo);
        Debug.Log(ItemId);
        Debug.Log(ItemNameJa);
        Debug.Log(Teku);
        Debug.Log(Category);
        Debug.Log(Text);
    	
	}

    public void ReadFromXmlNode(XmlNode ent) 
    {
        ItemDataEntry tmp = this; // parse later

        NodeListReader r = new NodeListReader(ent);
        r.AddParseCallbackInt("itemno", (int obj) => { tmp.ItemNo = obj; });
        r.AddParseCallbackString("itemid", (string obj) => { tmp.ItemId = obj; });
        r.AddParseCallbackString("itemnameja", (string obj) => { tmp.ItemNameJa = obj; });
        r.AddParseCallbackInt("teku", (int obj) => { tmp.Teku = obj; });
        r.AddParseCallbackString("category", (string obj) => { tmp.Category = obj; });
        r.AddParseCallbackString("text", (string obj) => { tmp.Text = obj; });
        r.ReadProcess();
        
        Debug.Log("---------------------ReadFromXmlNode");
        Debug.Log(ItemNo);
        Debug.Log(ItemId);
        Debug.Log(ItemNameJa);
        Debug.Log(Teku);
        Debug.Log(Category);
        Debug.Log(Text);
        
    }
}
