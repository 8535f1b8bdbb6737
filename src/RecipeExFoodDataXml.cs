/*
 * Turns extra food recipe records from an XML document into an array of RecipeExFoodDataEntry
 * objects and round-trips that array through a binary stream. CreateThis builds entries from the
 * XML children, LoadFrom rebuilds them from bytes written by StoreTo, and each container method
 * delegates per-record work to the entry. The binary form is an Int32 count followed by each
 * record's seven fields in a fixed order, so the entry's LoadFrom and StoreTo must stay in step.
 */
using System;
using System.Xml;

public class RecipeExFoodDataXml : XMLPreLoadDataBase {

    /// <summary>
    /// Assigned only when loading from binary; CreateThis leaves it unchanged and StoreTo writes
    /// the array length.
    /// </summary>
    public int EntryNum;

    public RecipeExFoodDataEntry[] Entries;

    public RecipeExFoodDataXml()
    {

    }

    public override void CreateThis(XmlDocument doc)
    {
        // Uses the document's second top-level node, index 1, so a leading node such as an XML
        // declaration is passed over; each of its children becomes one entry.
        XmlNodeList nodelist = doc.ChildNodes[1].ChildNodes;

        int num = nodelist.Count;
        this.Entries = new RecipeExFoodDataEntry[num];

        for (int i = 0; i < num; i++)
        {
            this.Entries[i] = new RecipeExFoodDataEntry();

            this.Entries[i].ReadFromXmlNode(nodelist[i]);
        }
    }

    public override int LayoutVersion { get { return 1; } }

    public override void LoadFrom(System.IO.BinaryReader br, int dataVersion)
    {
        // A count of zero yields an empty array; a negative count makes the allocation below
        // throw.
        EntryNum = br.ReadInt32();

        int num = EntryNum;
        this.Entries = new RecipeExFoodDataEntry[num];

        for (int i = 0; i < num; i++)
        {
            this.Entries[i] = new RecipeExFoodDataEntry();

            this.Entries[i].LoadFrom(br);
        }
    }

    public override void StoreTo(System.IO.BinaryWriter bw)
    {
        bw.Write(Entries.Length);

        for (int i = 0; i < Entries.Length; i++)
        {
            this.Entries[i].StoreTo(bw);
        }
    }

}

[Serializable]
public class RecipeExFoodDataEntry : MySerializable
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
    /// <summary>
    /// Filled from the "mogu" element and stored last in the binary record, right after Text.
    /// </summary>
    public string	Mogu;

    public RecipeExFoodDataEntry()
    {
    }

    /// <summary>
    /// Reads the record in StoreTo's order: No, Id, Name, Teku, Category, Text, Mogu. Inserting or
    /// reordering a field on one side only misaligns every later read.
    /// </summary>
    public void LoadFrom(System.IO.BinaryReader br)
    {
		this.No                 = br.ReadInt32();
		this.Id                 = br.ReadString();
		this.Name             = br.ReadString();
		this.Teku              = br.ReadInt32();
		this.Category          = br.ReadString();
		this.Text               = br.ReadString();
		this.Mogu               = br.ReadString();

		UnityEngine.Debug.Log("---------------------LoadFrom");
		UnityEngine.Debug.Log(this.No);
		UnityEngine.Debug.Log(this.Id);
		UnityEngine.Debug.Log(this.Name);
		UnityEngine.Debug.Log(this.Teku);
		UnityEngine.Debug.Log(this.Category);
		UnityEngine.Debug.Log(this.Text);

    }

    /// <summary>
    /// Example: No = 2 and Id "d2" take 4 bytes plus a 1-byte length prefix and 2 bytes before Name
    /// begins. BinaryWriter.Write(string) rejects null, so each string field must be set first.
    /// </summary>
    public void StoreTo(System.IO.BinaryWriter bw)
    {
		bw.Write(this.No);
		bw.Write(this.Id);
		bw.Write(this.Name);
		bw.Write(this.Teku);
		bw.Write(this.Category);
		bw.Write(this.Text);
		bw.Write(this.Mogu);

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

		// The callbacks assign into this instance through the captured local when ReadProcess runs
		// them, which is why registration comes first.
		RecipeExFoodDataEntry tmp = this;

		NodeListReader reader = new NodeListReader(ent);
		
		reader.AddParseCallbackInt( "no",  delegate(int obj) { tmp.No = obj; } );
		reader.AddParseCallbackString( "id",  delegate(string obj) { tmp.Id = obj; } );
		reader.AddParseCallbackString( "name",  delegate(string obj) { tmp.Name = obj; } );
		reader.AddParseCallbackInt( "teku",  delegate(int obj) { tmp.Teku = obj; } );
		reader.AddParseCallbackString( "category",  delegate(string obj) { tmp.Category = obj; } );
		reader.AddParseCallbackString( "text",  delegate(string obj) { tmp.Text = obj; } );
		reader.AddParseCallbackString( "mogu",  delegate(string obj) { tmp.Mogu = obj; } );
		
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
