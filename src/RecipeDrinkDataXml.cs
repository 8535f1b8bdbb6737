/*
 * Turns drink recipe records from an XML document into an array of RecipeDrinkDataEntry objects
 * and round-trips that array through a binary stream. CreateThis builds the entries from XML,
 * LoadFrom rebuilds them from bytes that StoreTo wrote, and each container method hands per-record
 * work to the matching entry method. The binary form is an Int32 entry count followed by each
 * entry's fields in a fixed order, so the entry's LoadFrom and StoreTo must list fields
 * identically.
 */
using System;
using System.Xml;

public class RecipeDrinkDataXml : XMLPreLoadDataBase {

    /// <summary>
    /// Assigned only by LoadFrom from the stored count; CreateThis leaves it unchanged, and StoreTo
    /// writes Entries.Length instead.
    /// </summary>
    public int EntryNum;

    public RecipeDrinkDataEntry[] Entries;

    public RecipeDrinkDataXml()
    {

    }

    public override void CreateThis(XmlDocument doc)
    {
        // Index 1 skips the document's first top-level node, such as an XML declaration, and every
        // child of the second node, whatever its node type, becomes one entry.
        XmlNodeList nodelist = doc.ChildNodes[1].ChildNodes;

        int num = nodelist.Count;
        this.Entries = new RecipeDrinkDataEntry[num];

        for (int i = 0; i < num; i++)
        {
            this.Entries[i] = new RecipeDrinkDataEntry();

            this.Entries[i].ReadFromXmlNode(nodelist[i]);
        }
    }

    public override int LayoutVersion { get { return 1; } }

    public override void LoadFrom(System.IO.BinaryReader br, int dataVersion)
    {
        EntryNum = br.ReadInt32();

        int num = EntryNum;
        this.Entries = new RecipeDrinkDataEntry[num];

        for (int i = 0; i < num; i++)
        {
            this.Entries[i] = new RecipeDrinkDataEntry();

            this.Entries[i].LoadFrom(br);
        }
    }

    public override void StoreTo(System.IO.BinaryWriter bw)
    {
        // The count goes first so LoadFrom knows how many records follow; Entries must already be
        // set by CreateThis or LoadFrom.
        bw.Write(Entries.Length);

        for (int i = 0; i < Entries.Length; i++)
        {
            this.Entries[i].StoreTo(bw);
        }
    }

}

[Serializable]
public class RecipeDrinkDataEntry : MySerializable
{
    /// <summary>
    /// 番号
    /// </summary>
    public int         No;
    public string      Id;
    /// <summary>
    /// 名前
    /// </summary>
    public string     Name;
    /// <summary>
    /// テクニック
    /// </summary>
    public int      Teku;
    /// <summary>
    /// カテゴリ
    /// </summary>
    public string     Category;
    /// <summary>
    /// 説明
    /// </summary>
    public string	Text;

    public RecipeDrinkDataEntry()
    {
    }

    /// <summary>
    /// Fields are read in exactly StoreTo's order because the stream holds no field names: two
    /// Int32s (No, Teku) at 4 bytes each and four length-prefixed strings.
    /// </summary>
    public void LoadFrom(System.IO.BinaryReader br)
    {
		this.No                 = br.ReadInt32();
		this.Id                 = br.ReadString();
		this.Name             = br.ReadString();
		this.Teku              = br.ReadInt32();
		this.Category          = br.ReadString();
		this.Text               = br.ReadString();

		UnityEngine.Debug.Log("---------------------LoadFrom");
		UnityEngine.Debug.Log(this.No);
		UnityEngine.Debug.Log(this.Id);
		UnityEngine.Debug.Log(this.Name);
		UnityEngine.Debug.Log(this.Teku);
		UnityEngine.Debug.Log(this.Category);
		UnityEngine.Debug.Log(this.Text);

    }

    public void StoreTo(System.IO.BinaryWriter bw)
    {
		bw.Write(this.No);
		bw.Write(this.Id);
		bw.Write(this.Name);
		bw.Write(this.Teku);
		bw.Write(this.Category);
		bw.Write(this.Text);

		UnityEngine.Debug.Log("---------------------StoreTo");
		UnityEngine.Debug.Log(this.No);
		UnityEngine.Debug.Log(this.Id);
		UnityEngine.Debug.Log(this.Name);
		UnityEngine.Debug.Log(this.Teku);
		UnityEngine.Debug.Log(this.Category);
		UnityEngine.Debug.Log(this.Text);
    }

    public void ReadFromXmlNode(XmlNode ent)
    {

		// The delegates capture this local and assign into this instance only when ReadProcess
		// invokes them, so ReadProcess must come after every registration; any field whose
		// callback never runs keeps its default, 0 or null.
		RecipeDrinkDataEntry tmp = this;

		NodeListReader reader = new NodeListReader(ent);
		
		reader.AddParseCallbackInt( "no",  delegate(int obj) { tmp.No = obj; } );
		reader.AddParseCallbackString( "id",  delegate(string obj) { tmp.Id = obj; } );
		reader.AddParseCallbackString( "name",  delegate(string obj) { tmp.Name = obj; } );
		reader.AddParseCallbackInt( "teku",  delegate(int obj) { tmp.Teku = obj; } );
		reader.AddParseCallbackString( "category",  delegate(string obj) { tmp.Category = obj; } );
		reader.AddParseCallbackString( "text",  delegate(string obj) { tmp.Text = obj; } );
		
		reader.ReadProcess();

		UnityEngine.Debug.Log("---------------------ReadFromXmlNode");
		UnityEngine.Debug.Log(this.No);
		UnityEngine.Debug.Log(this.Id);
		UnityEngine.Debug.Log(this.Name);
		UnityEngine.Debug.Log(this.Teku);
		UnityEngine.Debug.Log(this.Category);
		UnityEngine.Debug.Log(this.Text);
    }
}
