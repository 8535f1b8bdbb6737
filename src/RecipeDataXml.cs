/*
 * Holds a table of recipes, each with a number, a DekiagariNo integer, an id, a name and six
 * ingredient slots. Each slot is an ingredient string paired with a count. CreateThis builds the
 * Entries array from XML and LoadFrom builds it from a binary stream, while StoreTo writes the
 * entry count followed by each entry's 16 fields. The slots are separate fields rather than an
 * array, so every slot appears on its own in each method.
 */
using UnityEngine;
using System.Xml;
using System.IO;

// XML自動生成スクリプト by xmltocsx.exe ver656.7211.23482 生成日時 2018/11/30 13:24:38
// テーブル名 たぐさんレシピ
public class RecipeDataXml : XMLPreLoadDataBase
{
    public int EntryNum;
    public RecipeDataEntry[] Entries;

    public RecipeDataXml()
    {
    }
    public override void CreateThis(XmlDocument doc)
    {
        // Index 1 selects the second top-level node as the root, and each child node is read into
        // one entry.
        XmlNodeList ents = doc.ChildNodes [1].ChildNodes;
        int ent_num = ents.Count;
        Entries = new RecipeDataEntry[ent_num];
        for (int i = 0; i < ent_num; i++)
        {
            Entries [i] = new RecipeDataEntry ();
            Entries [i].ReadFromXmlNode (ents [i]);
        }
    }
    public override int LayoutVersion{ get { return 1; } }
    public override void LoadFrom(BinaryReader br, int dataVersion)
    {
        // dataVersion is not used, and the count read here sizes both the array and the loop.
        EntryNum = br.ReadInt32();
        {
            int arrayNum = EntryNum;
            Entries = new RecipeDataEntry[arrayNum];
            for (int i = 0; i < arrayNum; i++)
            {
                Entries[i] = new RecipeDataEntry();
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
public class RecipeDataEntry : MySerializable
{
    public int No;
    public int DekiagariNo;
    // 出来上がり座標
    public string Id;
    // id
    public string Name;
    // 料理名
    public string Shokuzai1;
    // 食材1
    public int Num1;
    // 数量1
    public string Shokuzai2;
    // 食材2
    public int Num2;
    // 数量2
    public string Shokuzai3;
    // 食材3
    public int Num3;
    // 数量3
    public string Shokuzai4;
    // 食材4
    public int Num4;
    // 数量4
    public string Shokuzai5;
    // 食材5
    public int Num5;
    // 数量5
    public string Shokuzai6;
    // 食材6
    public int Num6;
    // 数量6
    public RecipeDataEntry()
    {
    }
    /// <summary>
    /// The layout is two ints, two strings, then six string-and-int pairs. The eight ints take 32
    /// bytes and the eight strings are length-prefixed, so with one-character ASCII strings an
    /// entry is 32 + 16 = 48 bytes.
    /// </summary>
    public void LoadFrom(BinaryReader br)
    {
        No = br.ReadInt32();
        DekiagariNo = br.ReadInt32();
        Id = br.ReadString();
        Name = br.ReadString();
        Shokuzai1 = br.ReadString();
        Num1 = br.ReadInt32();
        Shokuzai2 = br.ReadString();
        Num2 = br.ReadInt32();
        Shokuzai3 = br.ReadString();
        Num3 = br.ReadInt32();
        Shokuzai4 = br.ReadString();
        Num4 = br.ReadInt32();
        Shokuzai5 = br.ReadString();
        Num5 = br.ReadInt32();
        Shokuzai6 = br.ReadString();
        Num6 = br.ReadInt32();
    }
    /// <summary>
    /// The order must match LoadFrom field for field. All eight string fields must be non-null,
    /// since BinaryWriter.Write(string) throws on null, so an unused slot needs at least an empty
    /// string.
    /// </summary>
    public void StoreTo(BinaryWriter bw)
    {
        bw.Write(No);
        // ベースindex (XMLダウンロード時にセット)
        bw.Write(DekiagariNo);
        // tag=dekiagarino
        bw.Write(Id);
        // tag=id
        bw.Write(Name);
        // tag=name
        bw.Write(Shokuzai1);
        // tag=shokuzai1
        bw.Write(Num1);
        // tag=num1
        bw.Write(Shokuzai2);
        // tag=shokuzai2
        bw.Write(Num2);
        // tag=num2
        bw.Write(Shokuzai3);
        // tag=shokuzai3
        bw.Write(Num3);
        // tag=num3
        bw.Write(Shokuzai4);
        // tag=shokuzai4
        bw.Write(Num4);
        // tag=num4
        bw.Write(Shokuzai5);
        // tag=shokuzai5
        bw.Write(Num5);
        // tag=num5
        bw.Write(Shokuzai6);
        // tag=shokuzai6
        bw.Write(Num6);
        // tag=num6
    }
    public void ReadFromXmlNode(XmlNode ent)
    {
        // Each callback writes into this entry through the captured tmp. If a slot's callbacks
        // never fire, it keeps its defaults, null and 0.
        RecipeDataEntry tmp = this;
        NodeListReader nlr = new NodeListReader(ent);
        nlr.AddParseCallbackInt("no", (int obj) => { tmp.No = obj; });
        nlr.AddParseCallbackInt("dekiagarino", (int obj) => { tmp.DekiagariNo = obj; });
        nlr.AddParseCallbackString("id", (string obj) => { tmp.Id = obj; });
        nlr.AddParseCallbackString("name", (string obj) => { tmp.Name = obj; });
        nlr.AddParseCallbackString("shokuzai1", (string obj) => { tmp.Shokuzai1 = obj; });
        nlr.AddParseCallbackInt("num1", (int obj) => { tmp.Num1 = obj; });
        nlr.AddParseCallbackString("shokuzai2", (string obj) => { tmp.Shokuzai2 = obj; });
        nlr.AddParseCallbackInt("num2", (int obj) => { tmp.Num2 = obj; });
        nlr.AddParseCallbackString("shokuzai3", (string obj) => { tmp.Shokuzai3 = obj; });
        nlr.AddParseCallbackInt("num3", (int obj) => { tmp.Num3 = obj; });
        nlr.AddParseCallbackString("shokuzai4", (string obj) => { tmp.Shokuzai4 = obj; });
        nlr.AddParseCallbackInt("num4", (int obj) => { tmp.Num4 = obj; });
        nlr.AddParseCallbackString("shokuzai5", (string obj) => { tmp.Shokuzai5 = obj; });
        nlr.AddParseCallbackInt("num5", (int obj) => { tmp.Num5 = obj; });
        nlr.AddParseCallbackString("shokuzai6", (string obj) => { tmp.Shokuzai6 = obj; });
        nlr.AddParseCallbackInt("num6", (int obj) => { tmp.Num6 = obj; });
        nlr.ReadProcess();
    }
}
