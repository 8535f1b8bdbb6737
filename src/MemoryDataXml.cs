/*
 * Holds a table of entries, each a number, an id, a name and a story text. CreateThis builds it
 * from XML, LoadFrom builds it from a binary stream, and StoreTo writes it back. The stream holds
 * the entry count, then each MemoryDataEntry's four fields in the order LoadFrom reads them.
 */
using UnityEngine;
using System.Xml;
using System.IO;

// XML自動生成スクリプト by xmltocsx.exe ver656.7211.23482 生成日時 2018/11/30 13:24:37
// テーブル名 タグさんメモリ
public class MemoryDataXml : XMLPreLoadDataBase
{
    public int EntryNum;
    public MemoryDataEntry[] Entries;

    public MemoryDataXml()
    {
    }
    public override void CreateThis(XmlDocument doc)
    {
        // The second top-level node is the root, and each of its children becomes one entry.
        XmlNodeList ents = doc.ChildNodes [1].ChildNodes;
        int ent_num = ents.Count;
        Entries = new MemoryDataEntry[ent_num];
        for (int i = 0; i < ent_num; i++)
        {
            Entries [i] = new MemoryDataEntry ();
            Entries [i].ReadFromXmlNode (ents [i]);
        }
    }
    public override int LayoutVersion{ get { return 1; } }
    public override void LoadFrom(BinaryReader br, int dataVersion)
    {
        // dataVersion is not read, so the count alone decides how many entries follow.
        EntryNum = br.ReadInt32();
        {
            int arrayNum = EntryNum;
            Entries = new MemoryDataEntry[arrayNum];
            for (int i = 0; i < arrayNum; i++)
            {
                Entries[i] = new MemoryDataEntry();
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
public class MemoryDataEntry : MySerializable
{
    public int No;
    public string Id;
    // id
    public string Name;
    // 料理名
    public string Story;
    // ストーリー
    public MemoryDataEntry()
    {
    }
    /// <summary>
    /// Each entry is a 4-byte int and three length-prefixed strings. For No 1 and strings "a", "b"
    /// and "c", that is 4 + 2 + 2 + 2 = 10 bytes.
    /// </summary>
    public void LoadFrom(BinaryReader br)
    {
        No = br.ReadInt32();
        Id = br.ReadString();
        Name = br.ReadString();
        Story = br.ReadString();
    }
    public void StoreTo(BinaryWriter bw)
    {
        bw.Write(No);
        // ベースindex (XMLダウンロード時にセット)
        bw.Write(Id);
        // tag=id
        bw.Write(Name);
        // tag=name
        bw.Write(Story);
        // tag=story
    }
    public void ReadFromXmlNode(XmlNode ent)
    {
        // Each callback below captures tmp, so the values ReadProcess parses land in this entry.
        MemoryDataEntry tmp = this;
        NodeListReader nlr = new NodeListReader(ent);
        nlr.AddParseCallbackInt("no", (int obj) => { tmp.No = obj; });
        nlr.AddParseCallbackString("id", (string obj) => { tmp.Id = obj; });
        nlr.AddParseCallbackString("name", (string obj) => { tmp.Name = obj; });
        nlr.AddParseCallbackString("story", (string obj) => { tmp.Story = obj; });
        nlr.ReadProcess();
    }
}
