/*
 * Turns image path records from an XML document into an array of StoryImgLocalizeDataEntry objects
 * and round-trips them through a binary stream. CreateThis reads XML children, LoadFrom reads a
 * count followed by records that StoreTo wrote, and each entry handles its own four fields.
 */
using System;
using System.Xml;

public class StoryImgLocalizeDataXml : XMLPreLoadDataBase {

    public int EntryNum;

    public StoryImgLocalizeDataEntry[] Entries;

    public StoryImgLocalizeDataXml()
    {

    }

    public override void CreateThis(XmlDocument doc)
    {
        // Index 1 skips the first top-level node, such as an XML declaration; every child of the
        // second node yields one entry.
        XmlNodeList nodelist = doc.ChildNodes[1].ChildNodes;

        int num = nodelist.Count;
        this.Entries = new StoryImgLocalizeDataEntry[num];

        for (int i = 0; i < num; i++)
        {
            this.Entries[i] = new StoryImgLocalizeDataEntry();

            this.Entries[i].ReadFromXmlNode(nodelist[i]);
        }
    }

    public override int LayoutVersion { get { return 1; } }

    public override void LoadFrom(System.IO.BinaryReader br, int dataVersion)
    {
        // Zero gives an empty array; a negative count makes the allocation throw.
        EntryNum = br.ReadInt32();

        int num = EntryNum;
        this.Entries = new StoryImgLocalizeDataEntry[num];

        for (int i = 0; i < num; i++)
        {
            this.Entries[i] = new StoryImgLocalizeDataEntry();

            this.Entries[i].LoadFrom(br);
        }
    }

    public override void StoreTo(System.IO.BinaryWriter bw)
    {
        // Entries must be non-null; the length is the count LoadFrom reads back.
        bw.Write(Entries.Length);

        for (int i = 0; i < Entries.Length; i++)
        {
            this.Entries[i].StoreTo(bw);
        }
    }

}

[Serializable]
public class StoryImgLocalizeDataEntry : MySerializable
{
    /// <summary>
    /// 番号
    /// </summary>
    public int No;
    /// <summary>
    /// 画像パス
    /// </summary>
    public string Path;
    /// <summary>
    /// 拡張子がpngか
    /// </summary>
    public int IsExt;
    /// <summary>
    /// 共通画像
    /// </summary>
    public int IsCommon;

    public StoryImgLocalizeDataEntry()
    {
    }

    public void LoadFrom(System.IO.BinaryReader br)
    {
		// Reads No, Path, IsExt, IsCommon in StoreTo's order. Example: No = 5, Path "img/a", IsExt
		// = 1, IsCommon = 0 takes 4 + (1 + 5) + 4 + 4 = 18 bytes.
		this.No                 = br.ReadInt32();
		this.Path               = br.ReadString();
		this.IsExt              = br.ReadInt32();
		this.IsCommon           = br.ReadInt32();
    }

    public void StoreTo(System.IO.BinaryWriter bw)
    {
		// Path must be non-null, since BinaryWriter.Write(string) throws on null.
		bw.Write(this.No);
		bw.Write(this.Path);
		bw.Write(this.IsExt);
		bw.Write(this.IsCommon);
    }

    public void ReadFromXmlNode(XmlNode ent)
    {

		// The delegates assign into this instance through the captured local when ReadProcess
		// invokes them; an absent key leaves 0 or null.
		StoryImgLocalizeDataEntry tmp = this;

		NodeListReader reader = new NodeListReader(ent);
		
		reader.AddParseCallbackInt( "no",  delegate(int obj) { tmp.No = obj; } );
		reader.AddParseCallbackString( "path",  delegate(string obj) { tmp.Path = obj; } );
		// IsExt and IsCommon are parsed and stored as Int32 values, not booleans.
		reader.AddParseCallbackInt( "isext",  delegate(int obj) { tmp.IsExt = obj; } );
		reader.AddParseCallbackInt( "iscommon",  delegate(int obj) { tmp.IsCommon = obj; } );
		
		reader.ReadProcess();
    }
}
