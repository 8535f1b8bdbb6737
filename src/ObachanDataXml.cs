/*
 * Holds a table of id and message string pairs. CreateThis reads it from XML, LoadFrom reads it
 * from a binary stream, and StoreTo writes it back. The stream is an entry count followed by each
 * pair as two length-prefixed strings, with no fixed-size fields.
 */
using UnityEngine;
using System.Xml;
using System.IO;

// XML自動生成スクリプト by xmltocsx.exe ver656.7211.23482 生成日時 2018/11/30 13:24:38
// テーブル名 おばちゃんセット
public class ObachanDataXml : XMLPreLoadDataBase
{
    public int EntryNum;
    public ObachanDataEntry[] Entries;

    public ObachanDataXml()
    {
    }
    public override void CreateThis(XmlDocument doc)
    {
        // The second top-level node is the table root, and each of its child nodes becomes one
        // entry in order.
        XmlNodeList ents = doc.ChildNodes [1].ChildNodes;
        int ent_num = ents.Count;
        Entries = new ObachanDataEntry[ent_num];
        for (int i = 0; i < ent_num; i++)
        {
            Entries [i] = new ObachanDataEntry ();
            Entries [i].ReadFromXmlNode (ents [i]);
        }
    }
    public override int LayoutVersion{ get { return 1; } }
    public override void LoadFrom(BinaryReader br, int dataVersion)
    {
        EntryNum = br.ReadInt32();
        {
            int arrayNum = EntryNum;
            Entries = new ObachanDataEntry[arrayNum];
            for (int i = 0; i < arrayNum; i++)
            {
                Entries[i] = new ObachanDataEntry();
                Entries[i].LoadFrom(br);
            }
        }
    }
    public override void StoreTo(BinaryWriter bw)
    {
        bw.Write(Entries.Length);
        for (int i = 0; i < Entries.Length; i++) {
            Entries [i].StoreTo (bw);
        }
    }


}

[System.Serializable]
public class ObachanDataEntry : MySerializable
{
    public string Id;
    // id
    public string Msg;
    // メッセージ
    public ObachanDataEntry()
    {
    }
    /// <summary>
    /// An entry has no fixed size: Id "a" and Msg "bc" take 1+1 and 1+2 bytes, 5 in all. An entry
    /// can only be located by reading all the earlier ones first.
    /// </summary>
    public void LoadFrom(BinaryReader br)
    {
        Id = br.ReadString();
        Msg = br.ReadString();
    }
    /// <summary>
    /// Both strings must be non-null, since BinaryWriter.Write(string) throws on null.
    /// </summary>
    public void StoreTo(BinaryWriter bw)
    {
        bw.Write(Id);
        // tag=id
        bw.Write(Msg);
        // tag=msg
    }
    public void ReadFromXmlNode(XmlNode ent)
    {
        ObachanDataEntry tmp = this;
        NodeListReader nlr = new NodeListReader(ent);
        nlr.AddParseCallbackString("id", (string obj) => { tmp.Id = obj; });
        nlr.AddParseCallbackString("msg", (string obj) => { tmp.Msg = obj; });
        nlr.ReadProcess();
    }
}
