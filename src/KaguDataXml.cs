/*
 * Holds a table of entries, each a number, an id and a name. CreateThis fills it from an XML
 * document and LoadFrom fills it from a binary stream. StoreTo writes it back to the same stream.
 * The container handles the entry count and the array, and each KaguDataEntry reads or writes its
 * own three fields.
 */
using UnityEngine;
using System.Xml;
using System.IO;

// XML自動生成スクリプト by xmltocsx.exe ver656.7211.23482 生成日時 2018/11/30 13:24:34
// テーブル名 カグセット
public class KaguDataXml : XMLPreLoadDataBase
{
    public int EntryNum;
    public KaguDataEntry[] Entries;

    public KaguDataXml()
    {
    }
    public override void CreateThis(XmlDocument doc)
    {
        // Uses the second top-level node (index 1) as the table root, so the document needs at
        // least two top-level nodes. Each child of that node becomes one entry, in document order.
        XmlNodeList ents = doc.ChildNodes [1].ChildNodes;
        int ent_num = ents.Count;
        Entries = new KaguDataEntry[ent_num];
        for (int i = 0; i < ent_num; i++)
        {
            Entries [i] = new KaguDataEntry ();
            Entries [i].ReadFromXmlNode (ents [i]);
        }
    }
    public override int LayoutVersion{ get { return 1; } }
    public override void LoadFrom(BinaryReader br, int dataVersion)
    {
        EntryNum = br.ReadInt32();
        {
            int arrayNum = EntryNum;
            Entries = new KaguDataEntry[arrayNum];
            for (int i = 0; i < arrayNum; i++)
            {
                Entries[i] = new KaguDataEntry();
                Entries[i].LoadFrom(br);
            }
        }
    }
    public override void StoreTo(BinaryWriter bw)
    {
        // Writes Entries.Length, not EntryNum, so the count always matches the entries that
        // follow. Entries must already be set by CreateThis or LoadFrom.
        bw.Write(Entries.Length);
        for (int i = 0; i < Entries.Length; i++) {
            Entries [i].StoreTo (bw);
        }
    }


}

[System.Serializable]
public class KaguDataEntry : MySerializable
{
    public int No;
    public string Id;
    // id
    public string Name;
    // 商品名
    public KaguDataEntry()
    {
    }
    public void LoadFrom(BinaryReader br)
    {
        No = br.ReadInt32();
        Id = br.ReadString();
        Name = br.ReadString();
    }
    public void StoreTo(BinaryWriter bw)
    {
        bw.Write(No);
        // ベースindex (XMLダウンロード時にセット)
        bw.Write(Id);
        // tag=id
        bw.Write(Name);
        // tag=name
    }
    public void ReadFromXmlNode(XmlNode ent)
    {
        KaguDataEntry tmp = this;
        NodeListReader nlr = new NodeListReader(ent);
        nlr.AddParseCallbackInt("no", (int obj) => { tmp.No = obj; });
        nlr.AddParseCallbackString("id", (string obj) => { tmp.Id = obj; });
        nlr.AddParseCallbackString("name", (string obj) => { tmp.Name = obj; });
        nlr.ReadProcess();
    }
}
