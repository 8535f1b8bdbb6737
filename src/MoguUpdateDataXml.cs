/*
 * Holds a table of entries, each with a number, a version integer, a required event string and a
 * Mogu string. CreateThis reads it from XML, LoadFrom reads it from a binary stream, and StoreTo
 * writes it back. The container writes the entry count before the entries, and each
 * MoguUpdateDataEntry reads and writes its fields in one fixed order.
 */
using UnityEngine;
using System.Xml;
using System.IO;

// XML自動生成スクリプト by xmltocsx.exe ver656.7211.23482 生成日時 2018/11/30 13:24:37
// テーブル名 モグアップデート
public class MoguUpdateDataXml : XMLPreLoadDataBase
{
    public int EntryNum;
    public MoguUpdateDataEntry[] Entries;

    public MoguUpdateDataXml()
    {
    }
    public override void CreateThis(XmlDocument doc)
    {
        // Index 1 picks the second top-level node as the root, and each child becomes one entry.
        XmlNodeList ents = doc.ChildNodes [1].ChildNodes;
        int ent_num = ents.Count;
        Entries = new MoguUpdateDataEntry[ent_num];
        for (int i = 0; i < ent_num; i++)
        {
            Entries [i] = new MoguUpdateDataEntry ();
            Entries [i].ReadFromXmlNode (ents [i]);
        }
    }
    public override int LayoutVersion{ get { return 1; } }
    public override void LoadFrom(BinaryReader br, int dataVersion)
    {
        EntryNum = br.ReadInt32();
        {
            int arrayNum = EntryNum;
            Entries = new MoguUpdateDataEntry[arrayNum];
            for (int i = 0; i < arrayNum; i++)
            {
                Entries[i] = new MoguUpdateDataEntry();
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
public class MoguUpdateDataEntry : MySerializable
{
    public int No;
    /// <summary>
    /// Version is a plain data column read from the table. It is separate from LayoutVersion and
    /// from the dataVersion argument of the container's LoadFrom.
    /// </summary>
    public int Version;
    public string ReqEvent;
    public string Mogu;
    public MoguUpdateDataEntry()
    {
    }
    public void LoadFrom(BinaryReader br)
    {
        No = br.ReadInt32();
        Version = br.ReadInt32();
        ReqEvent = br.ReadString();
        this.Mogu = br.ReadString();
    }
    /// <summary>
    /// ReqEvent and Mogu must be non-null here, since BinaryWriter.Write(string) throws on null.
    /// The order matches LoadFrom.
    /// </summary>
    public void StoreTo(BinaryWriter bw)
    {
        bw.Write(No);
        bw.Write(Version);
        bw.Write(ReqEvent);
        bw.Write(this.Mogu);
    }
    public void ReadFromXmlNode(XmlNode ent)
    {
        MoguUpdateDataEntry tmp = this;
        NodeListReader nlr = new NodeListReader(ent);
        nlr.AddParseCallbackInt("no", (int obj) => { tmp.No = obj; });
        nlr.AddParseCallbackInt("version", (int obj) => { tmp.Version = obj; });
        nlr.AddParseCallbackString("reqevent", (string obj) => { tmp.ReqEvent = obj; });
        nlr.AddParseCallbackString("mogu", (string obj) => { tmp.Mogu = obj; });
        nlr.ReadProcess();
    }
}
