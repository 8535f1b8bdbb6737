/*
 * Holds a table of map destinations. Each entry carries an id, a name, three requirement values,
 * four food strings, a position, an image size, a ribbon position and two integer flags.
 * CreateThis builds the Entries array from XML, LoadFrom builds it from a binary stream, and
 * StoreTo writes that stream back. The stream is the entry count followed by each MapDataEntry's
 * 17 fields with no tags, so LoadFrom and StoreTo must stay in step.
 */
using UnityEngine;
using System.Xml;
using System.IO;

// XML自動生成スクリプト by xmltocsx.exe ver656.7211.23482 生成日時 2018/11/30 13:24:36
// テーブル名 M_MAP_目的地
public class MapMokutekichiData : XMLPreLoadDataBase
{
    public int EntryNum;
    public MapDataEntry[] Entries;

    public MapMokutekichiData()
    {
    }
    public override void CreateThis(XmlDocument doc)
    {
        // Index 1 takes the second top-level node as the table root, so the document must have at
        // least two top-level nodes. Every child of the root becomes one entry, in document order.
        XmlNodeList ents = doc.ChildNodes [1].ChildNodes;
        int ent_num = ents.Count;
        Entries = new MapDataEntry[ent_num];
        for (int i = 0; i < ent_num; i++)
        {
            Entries [i] = new MapDataEntry ();
            Entries [i].ReadFromXmlNode (ents [i]);
        }
    }
    public override int LayoutVersion{ get { return 1; } }
    public override void LoadFrom(BinaryReader br, int dataVersion)
    {
        // dataVersion is not used, so every stream is read with this one layout. A negative count
        // throws when the array is allocated.
        EntryNum = br.ReadInt32();
        {
            int arrayNum = EntryNum;
            Entries = new MapDataEntry[arrayNum];
            for (int i = 0; i < arrayNum; i++)
            {
                Entries[i] = new MapDataEntry();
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
public class MapDataEntry : MySerializable
{
    public int MapId;
    // Map_id
    public string NameJa;
    // MapName_ja
    public int RequiredLevel;
    // 解放レベル
    public int RequiredMinutes;
    // 開放経過_分
    public int RequiredManpuku;
    // 開放_満腹度
    public string Food1;
    // 出現食材_1
    public string Food2;
    // 出現食材_2
    public string Food3;
    // 出現食材_3
    public string Food4;
    // 出現食材_4
    public int PosX;
    // ポストーX
    public int PosY;
    // ポストーY
    public int ImageW;
    // イメージ_WIDTH
    public int ImageH;
    // イメージ_HEIGHT
    public int RibbonX;
    // リボン_X
    public int RibbonY;
    // リボン_Y
    public int IsRibbonYama;
    // リボン_山フラグ
    public int IsActive;
    // アクティブ
    public MapDataEntry()
    {
    }
    /// <summary>
    /// Reads 12 ints and 5 strings, so the fixed part is 48 bytes plus five length-prefixed
    /// strings. For example, if each string is one ASCII character it takes 2 bytes, and the entry
    /// is 58 bytes.
    /// </summary>
    public void LoadFrom(BinaryReader br)
    {
        MapId = br.ReadInt32();
        NameJa = br.ReadString();
        RequiredLevel = br.ReadInt32();
        RequiredMinutes = br.ReadInt32();
        RequiredManpuku = br.ReadInt32();
        Food1 = br.ReadString();
        Food2 = br.ReadString();
        Food3 = br.ReadString();
        Food4 = br.ReadString();
        PosX = br.ReadInt32();
        PosY = br.ReadInt32();
        ImageW = br.ReadInt32();
        ImageH = br.ReadInt32();
        RibbonX = br.ReadInt32();
        RibbonY = br.ReadInt32();
        IsRibbonYama = br.ReadInt32();
        IsActive = br.ReadInt32();
    }
    /// <summary>
    /// Writes in the same order LoadFrom reads. NameJa and Food1 to Food4 must be non-null, since
    /// BinaryWriter.Write(string) throws on null.
    /// </summary>
    public void StoreTo(BinaryWriter bw)
    {
        bw.Write(MapId);
        bw.Write(NameJa);
        bw.Write(RequiredLevel);
        bw.Write(RequiredMinutes);
        bw.Write(RequiredManpuku);
        bw.Write(Food1);
        bw.Write(Food2);
        bw.Write(Food3);
        bw.Write(Food4);
        bw.Write(PosX);
        bw.Write(PosY);
        bw.Write(ImageW);
        bw.Write(ImageH);
        bw.Write(RibbonX);
        bw.Write(RibbonY);
        bw.Write(IsRibbonYama);
        bw.Write(IsActive);
    }
    public void ReadFromXmlNode(XmlNode ent)
    {
        MapDataEntry tmp = this;
        NodeListReader nlr = new NodeListReader(ent);
        // Tag keys differ from field names: reqlv feeds RequiredLevel, get1 to get4 feed Food1 to
        // Food4, and ribbonflg feeds IsRibbonYama. Renaming a field therefore leaves the XML it
        // reads unchanged.
        nlr.AddParseCallbackInt("mapid", (int obj) => { tmp.MapId = obj; });
        nlr.AddParseCallbackString("mapnameja", (string obj) => { tmp.NameJa = obj; });
        nlr.AddParseCallbackInt("reqlv", (int obj) => { tmp.RequiredLevel = obj; });
        nlr.AddParseCallbackInt("reqmin", (int obj) => { tmp.RequiredMinutes = obj; });
        nlr.AddParseCallbackInt("reqman", (int obj) => { tmp.RequiredManpuku = obj; });
        nlr.AddParseCallbackString("get1", (string obj) => { tmp.Food1 = obj; });
        nlr.AddParseCallbackString("get2", (string obj) => { tmp.Food2 = obj; });
        nlr.AddParseCallbackString("get3", (string obj) => { tmp.Food3 = obj; });
        nlr.AddParseCallbackString("get4", (string obj) => { tmp.Food4 = obj; });
        nlr.AddParseCallbackInt("posx", (int obj) => { tmp.PosX = obj; });
        nlr.AddParseCallbackInt("posy", (int obj) => { tmp.PosY = obj; });
        nlr.AddParseCallbackInt("imgw", (int obj) => { tmp.ImageW = obj; });
        nlr.AddParseCallbackInt("imgh", (int obj) => { tmp.ImageH = obj; });
        nlr.AddParseCallbackInt("ribbonx", (int obj) => { tmp.RibbonX = obj; });
        nlr.AddParseCallbackInt("ribbony", (int obj) => { tmp.RibbonY = obj; });
        nlr.AddParseCallbackInt("ribbonflg", (int obj) => { tmp.IsRibbonYama = obj; });
        nlr.AddParseCallbackInt("activeflg", (int obj) => { tmp.IsActive = obj; });
        nlr.ReadProcess();
    }
}
