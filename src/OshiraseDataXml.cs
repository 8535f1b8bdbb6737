/*
 * Holds a table of entries with an id, a category, two value strings and integer fields for use,
 * page, type, position and size. CreateThis reads it from XML, LoadFrom reads it from a binary
 * stream, and StoreTo writes it back. The stream holds one extra string between the entry count
 * and the entries, kept in Value[0], which StoreTo writes and LoadFrom reads at that same place.
 * CreateThis does not touch Value, so StoreTo writes whatever Value[0] already holds.
 */
using UnityEngine;
using System.Xml;
using System.IO;

// XML自動生成スクリプト by xmltocsx.exe ver656.7211.23482 生成日時 2018/11/30 13:24:38
public class OshiraseDataXml : XMLPreLoadDataBase
{
    public int EntryNum;
    public OshiraseDataEntry[] Entries;

    public OshiraseDataXml()
    {
    }
    public override void CreateThis(XmlDocument doc)
    {
        // Index 1 takes the second top-level node as the root, with one entry per child.
        XmlNodeList ents = doc.ChildNodes [1].ChildNodes;
        int ent_num = ents.Count;
        Entries = new OshiraseDataEntry[ent_num];
        for (int i = 0; i < ent_num; i++)
        {
            Entries [i] = new OshiraseDataEntry ();
            Entries [i].ReadFromXmlNode (ents [i]);
        }
    }
    public override int LayoutVersion{ get { return 1; } }
    public override void LoadFrom(BinaryReader br, int dataVersion)
    {
        EntryNum = br.ReadInt32();
        // This string sits between the count and the entries, so it must be read here, before the
        // loop, to keep the stream aligned.
        Value [0] = br.ReadString( );
        {
            int arrayNum = EntryNum;
            Entries = new OshiraseDataEntry[arrayNum];
            for (int i = 0; i < arrayNum; i++)
            {
                Entries[i] = new OshiraseDataEntry();
                Entries[i].LoadFrom(br);
            }
        }
    }
    public override void StoreTo(BinaryWriter bw)
    {
        bw.Write(Entries.Length);
        // Written second, matching LoadFrom, which reads it right after the count.
        bw.Write( Value[0] );
        for (int i = 0; i < Entries.Length; i++) {
            Entries [i].StoreTo (bw);
        }
    }


}

[System.Serializable]
public class OshiraseDataEntry : MySerializable
{
    public string Id;
    // id
    public int Use;
    public int Page;
    // ページ
    public string Category;
    // カテゴリ
    public int Type;
    // タイプ
    public string Val1;
    // val1
    public string Val2;
    // val2
    public int X;
    // X
    public int Y;
    // Y
    public int Left;
    // left
    public int Top;
    // top
    public int W;
    // w
    public int H;
    // h
    public OshiraseDataEntry()
    {
    }
    /// <summary>
    /// The entry layout is a string, two ints, a string, an int, two strings, then six ints. The
    /// nine ints take 36 bytes and the four strings are length-prefixed.
    /// </summary>
    public void LoadFrom(BinaryReader br)
    {
        Id = br.ReadString();
        Use = br.ReadInt32();
        Page = br.ReadInt32();
        Category = br.ReadString();
        Type = br.ReadInt32();
        Val1 = br.ReadString();
        Val2 = br.ReadString();
        X = br.ReadInt32();
        Y = br.ReadInt32();
        Left = br.ReadInt32();
        Top = br.ReadInt32();
        W = br.ReadInt32();
        H = br.ReadInt32();
    }
    /// <summary>
    /// The order must match LoadFrom, and Id, Category, Val1 and Val2 must be non-null because
    /// BinaryWriter.Write(string) throws on null.
    /// </summary>
    public void StoreTo(BinaryWriter bw)
    {
        bw.Write(Id);
        // tag=id
        bw.Write(Use);
        // tag=use
        bw.Write(Page);
        // tag=page
        bw.Write(Category);
        // tag=category
        bw.Write(Type);
        // tag=type
        bw.Write(Val1);
        // tag=val1
        bw.Write(Val2);
        // tag=val2
        bw.Write(X);
        // tag=x
        bw.Write(Y);
        // tag=y
        bw.Write(Left);
        // tag=left
        bw.Write(Top);
        // tag=top
        bw.Write(W);
        // tag=w
        bw.Write(H);
        // tag=h
    }
    public void ReadFromXmlNode(XmlNode ent)
    {
        // Each callback writes into this entry through tmp, and the keys match the tag names in
        // StoreTo's comments.
        OshiraseDataEntry tmp = this;
        NodeListReader nlr = new NodeListReader(ent);
        nlr.AddParseCallbackString("id", (string obj) => { tmp.Id = obj; });
        nlr.AddParseCallbackInt("use", (int obj) => { tmp.Use = obj; });
        nlr.AddParseCallbackInt("page", (int obj) => { tmp.Page = obj; });
        nlr.AddParseCallbackString("category", (string obj) => { tmp.Category = obj; });
        nlr.AddParseCallbackInt("type", (int obj) => { tmp.Type = obj; });
        nlr.AddParseCallbackString("val1", (string obj) => { tmp.Val1 = obj; });
        nlr.AddParseCallbackString("val2", (string obj) => { tmp.Val2 = obj; });
        nlr.AddParseCallbackInt("x", (int obj) => { tmp.X = obj; });
        nlr.AddParseCallbackInt("y", (int obj) => { tmp.Y = obj; });
        nlr.AddParseCallbackInt("left", (int obj) => { tmp.Left = obj; });
        nlr.AddParseCallbackInt("top", (int obj) => { tmp.Top = obj; });
        nlr.AddParseCallbackInt("w", (int obj) => { tmp.W = obj; });
        nlr.AddParseCallbackInt("h", (int obj) => { tmp.H = obj; });
        nlr.ReadProcess();
    }
}
