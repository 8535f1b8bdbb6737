/*
 * Holds a table of message entries, each an id, a text and six integer values. CreateThis fills it
 * from XML, LoadFrom fills it from a binary stream, and StoreTo writes that stream back. The
 * stream is an entry count followed by each MsgDataEntry's fields with no tags, so
 * MsgDataEntry.LoadFrom and StoreTo must keep one field order.
 */
using UnityEngine;
using System.Xml;
using System.IO;

// XML自動生成スクリプト by xmltocsx.exe ver656.7211.23482 生成日時 2018/11/30 13:24:35
// テーブル名 カマウセット
public class KamauMsgDataXml : XMLPreLoadDataBase
{
    public int EntryNum;
    public MsgDataEntry[] Entries;

    public KamauMsgDataXml()
    {
    }
    public override void CreateThis(XmlDocument doc)
    {
        // Index 1 picks the second top-level node of the document as the table root, and each of
        // its child nodes becomes one entry.
        XmlNodeList ents = doc.ChildNodes [1].ChildNodes;
        int ent_num = ents.Count;
        Entries = new MsgDataEntry[ent_num];
        for (int i = 0; i < ent_num; i++)
        {
            Entries [i] = new MsgDataEntry ();
            Entries [i].ReadFromXmlNode (ents [i]);
        }
    }
    public override int LayoutVersion{ get { return 1; } }
    public override void LoadFrom(BinaryReader br, int dataVersion)
    {
        // dataVersion is not consulted, and a negative count makes the array allocation throw.
        EntryNum = br.ReadInt32();
        {
            int arrayNum = EntryNum;
            Entries = new MsgDataEntry[arrayNum];
            for (int i = 0; i < arrayNum; i++)
            {
                Entries[i] = new MsgDataEntry();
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
public class MsgDataEntry : MySerializable
{
    public int Id;
    public string Msg;
    public int Ryoukou;
    public int Huryou;
    public int Manpuku;
    public int Chuukurai;
    public int Kuuhuku;
    public int Effect;
    public MsgDataEntry()
    {
    }
    /// <summary>
    /// Reads 4-byte ints and length-prefixed strings in exactly the order StoreTo writes them. One
    /// field out of order shifts every later read in the stream.
    /// </summary>
    public void LoadFrom(BinaryReader br)
    {
        Id = br.ReadInt32();
        Msg = br.ReadString();
        Ryoukou = br.ReadInt32();
        Huryou = br.ReadInt32();
        Manpuku = br.ReadInt32();
        Chuukurai = br.ReadInt32();
        Kuuhuku = br.ReadInt32();
        Effect = br.ReadInt32();
    }
    public void StoreTo(BinaryWriter bw)
    {
        bw.Write(Id);
        bw.Write(Msg);
        bw.Write(Ryoukou);
        bw.Write(Huryou);
        bw.Write(Manpuku);
        bw.Write(Chuukurai);
        bw.Write(Kuuhuku);
        bw.Write(Effect);
    }
    /// <summary>
    /// Registers one callback per lowercase tag name, each writing into this entry through tmp.
    /// ReadProcess runs only after every callback is in place.
    /// </summary>
    public void ReadFromXmlNode(XmlNode ent)
    {
        MsgDataEntry tmp = this;
        NodeListReader nlr = new NodeListReader(ent);
        nlr.AddParseCallbackInt("id", (int obj) => { tmp.Id = obj; });
        nlr.AddParseCallbackString("msg", (string obj) => { tmp.Msg = obj; });
        nlr.AddParseCallbackInt("ryoukou", (int obj) => { tmp.Ryoukou = obj; });
        nlr.AddParseCallbackInt("huryou", (int obj) => { tmp.Huryou = obj; });
        nlr.AddParseCallbackInt("manpuku", (int obj) => { tmp.Manpuku = obj; });
        nlr.AddParseCallbackInt("chuukurai", (int obj) => { tmp.Chuukurai = obj; });
        nlr.AddParseCallbackInt("kuuhuku", (int obj) => { tmp.Kuuhuku = obj; });
        nlr.AddParseCallbackInt("effect", (int obj) => { tmp.Effect = obj; });
        nlr.ReadProcess();
    }
}
