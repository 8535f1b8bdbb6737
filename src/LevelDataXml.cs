/*
 * Holds a table of per-level rows, each a level number, a place string and three maximum values.
 * CreateThis reads it from XML, LoadFrom reads it from a binary stream, and StoreTo writes it
 * back. The container writes the entry count, then each LevelDataEntry writes its five fields in
 * the fixed order its LoadFrom reads back.
 */
using UnityEngine;
using System.Xml;
using System.IO;

// XML自動生成スクリプト by xmltocsx.exe ver656.7211.23482 生成日時 2018/11/30 13:24:35
// テーブル名 たぐさんレベル
public class LevelDataXml : XMLPreLoadDataBase
{
    public int EntryNum;
    public LevelDataEntry[] Entries;

    public LevelDataXml()
    {
    }
    public override void CreateThis(XmlDocument doc)
    {
        // Index 1 selects the second top-level node as the root, and each child node becomes one
        // entry.
        XmlNodeList ents = doc.ChildNodes [1].ChildNodes;
        int ent_num = ents.Count;
        Entries = new LevelDataEntry[ent_num];
        for (int i = 0; i < ent_num; i++)
        {
            Entries [i] = new LevelDataEntry ();
            Entries [i].ReadFromXmlNode (ents [i]);
        }
    }
    public override int LayoutVersion{ get { return 1; } }
    public override void LoadFrom(BinaryReader br, int dataVersion)
    {
        // The count is read first and sizes the array, so the stream must then hold that many
        // entries.
        EntryNum = br.ReadInt32();
        {
            int arrayNum = EntryNum;
            Entries = new LevelDataEntry[arrayNum];
            for (int i = 0; i < arrayNum; i++)
            {
                Entries[i] = new LevelDataEntry();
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
public class LevelDataEntry : MySerializable
{
    public int Lv;
    // レベル
    public string Place;
    // 食べ物置き場
    public int ManpukuMax;
    // 満腹度最大値
    public int ManzokuMax;
    // 満足度最大値
    public int ParamMax;
    // パラメータ最大値
    public LevelDataEntry()
    {
    }
    public void LoadFrom(BinaryReader br)
    {
        Lv = br.ReadInt32();
        Place = br.ReadString();
        ManpukuMax = br.ReadInt32();
        ManzokuMax = br.ReadInt32();
        ParamMax = br.ReadInt32();
    }
    /// <summary>
    /// The field order here must match LoadFrom: int, string, int, int, int. Place must be non-null
    /// before storing, since BinaryWriter.Write(string) throws on null.
    /// </summary>
    public void StoreTo(BinaryWriter bw)
    {
        bw.Write(Lv);
        // ベースindex (XMLダウンロード時にセット)
        bw.Write(Place);
        // tag=place
        bw.Write(ManpukuMax);
        // tag=manpukuMax
        bw.Write(ManzokuMax);
        // tag=manzokuMax
        bw.Write(ParamMax);
        // tag=paramMax
    }
    public void ReadFromXmlNode(XmlNode ent)
    {
        LevelDataEntry tmp = this;
        NodeListReader nlr = new NodeListReader(ent);
        // Callbacks are keyed by lowercase tag names. A field whose callback never fires keeps its
        // default, 0 or null.
        nlr.AddParseCallbackInt("lv", (int obj) => { tmp.Lv = obj; });
        nlr.AddParseCallbackString("place", (string obj) => { tmp.Place = obj; });
        nlr.AddParseCallbackInt("manpukumax", (int obj) => { tmp.ManpukuMax = obj; });
        nlr.AddParseCallbackInt("manzokumax", (int obj) => { tmp.ManzokuMax = obj; });
        nlr.AddParseCallbackInt("parammax", (int obj) => { tmp.ParamMax = obj; });
        nlr.ReadProcess();
    }
}
