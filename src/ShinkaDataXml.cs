/*
 * Turns records from an XML document into an array of ShinkaDataEntry objects and round-trips that
 * array through a binary stream. CreateThis fills the array from the XML, LoadFrom fills it from
 * bytes written by StoreTo, and in both paths the container creates each entry and lets it handle
 * its own fields. The binary form is an Int32 record count followed by each record's fields with
 * no names or tags, so ShinkaDataEntry.LoadFrom and StoreTo must agree field by field; this record
 * has thirty-six fields, mixing Int32s and length-prefixed strings, which makes the order easy to
 * break.
 */
using System;
using System.Xml;

public class ShinkaDataXml : XMLPreLoadDataBase {

    /// <summary>
    /// Set only by LoadFrom from the stored count; after CreateThis it keeps its earlier value, and
    /// StoreTo writes Entries.Length.
    /// </summary>
    public int EntryNum;

    public ShinkaDataEntry[] Entries;

    public ShinkaDataXml()
    {

    }

    public override void CreateThis(XmlDocument doc)
    {
        // Skips the first top-level node, for example an XML declaration, and reads the children
        // of the second; each child, whatever its node type, produces one entry in document order.
        XmlNodeList nodelist = doc.ChildNodes[1].ChildNodes;

        int num = nodelist.Count;
        this.Entries = new ShinkaDataEntry[num];

        for (int i = 0; i < num; i++)
        {
            this.Entries[i] = new ShinkaDataEntry();

            this.Entries[i].ReadFromXmlNode(nodelist[i]);
        }
    }

    public override int LayoutVersion { get { return 1; } }

    public override void LoadFrom(System.IO.BinaryReader br, int dataVersion)
    {
        // This count sizes the array and drives the loop; zero gives an empty array and a negative
        // value makes the allocation throw.
        EntryNum = br.ReadInt32();

        int num = EntryNum;
        this.Entries = new ShinkaDataEntry[num];

        for (int i = 0; i < num; i++)
        {
            this.Entries[i] = new ShinkaDataEntry();

            this.Entries[i].LoadFrom(br);
        }
    }

    public override void StoreTo(System.IO.BinaryWriter bw)
    {
        // Entries must be non-null; the length written here is what LoadFrom reads back as
        // EntryNum.
        bw.Write(Entries.Length);

        for (int i = 0; i < Entries.Length; i++)
        {
            this.Entries[i].StoreTo(bw);
        }
    }

}

[Serializable]
public class ShinkaDataEntry : MySerializable
{
    /// <summary>
    /// 番号
    /// </summary>
    public int No;
    /// <summary>
    /// Filled from the "id" element; second item in the binary record, after No.
    /// </summary>
    public string Id;
    /// <summary>
    /// 名前
    /// </summary>
    public string Name;
    /// <summary>
    /// 卵ID
    /// </summary>
    public int EggId;
    /// <summary>
    /// 階級
    /// </summary>
    public int Kaikyu;
    /// <summary>
    /// Lv
    /// </summary>
    public int Lv;
    /// <summary>
    /// おふくろ味
    /// </summary>
    public int Ohukuro;
    /// <summary>
    /// ほそなが
    /// </summary>
    public int Hosonaga;
    /// <summary>
    /// スタミナ
    /// </summary>
    public int Stamina;
    /// <summary>
    /// 甘み
    /// </summary>
    public int Sweet;
    /// <summary>
    /// 辛み
    /// </summary>
    public int Spicy;
    /// <summary>
    /// コク
    /// </summary>
    public int Rich;
    /// <summary>
    /// とうがらし
    /// </summary>
    public int Tougarashi;
    /// <summary>
    /// たまご
    /// </summary>
    public int Tamago;
    /// <summary>
    /// にんにく
    /// </summary>
    public int Ninniku;
    /// <summary>
    /// チーズ
    /// </summary>
    public int Cheese;
    /// <summary>
    /// しなもん
    /// </summary>
    public int Shinamon;
    /// <summary>
    /// くり
    /// </summary>
    public int Kuri;
    /// <summary>
    /// いちご
    /// </summary>
    public int Ichigo;
    /// <summary>
    /// おくら
    /// </summary>
    public int Okura;
    /// <summary>
    /// うなぎ
    /// </summary>
    public int Unagi;
    /// <summary>
    /// なめこ
    /// </summary>
    public int Nameko;
    /// <summary>
    /// とりゅうへ
    /// </summary>
    public int Toryuhu;
    /// <summary>
    /// キャビア
    /// </summary>
    public int Kyabia;
    /// <summary>
    /// 特殊条件1
    /// </summary>
    public string Ex1;
    /// <summary>
    /// 特殊条件2
    /// </summary>
    public string Ex2;
    /// <summary>
    /// 特殊条件3
    /// </summary>
    public string Ex3;
    /// <summary>
    /// 卵データ
    /// </summary>
    public string EggData;
    /// <summary>
    /// おふくろ味(?以上)で孵化したら習得
    /// </summary>
    public int GetOhukuro;
    /// <summary>
    /// ほそなが(?以上)で孵化したら習得
    /// </summary>
    public int GetHosonaga;
    /// <summary>
    /// スタミナ(?以上)で孵化したら習得
    /// </summary>
    public int GetStamina;
    /// <summary>
    /// 甘み(?以上)で孵化したら習得
    /// </summary>
    public int GetSweet;
    /// <summary>
    /// 辛み(?以上)で孵化したら習得
    /// </summary>
    public int GetSpicy;
    /// <summary>
    /// コク(?以上)で孵化したら習得
    /// </summary>
    public int GetRich;
    /// <summary>
    /// 特殊能力
    /// </summary>
    public string Tokushu;
    /// <summary>
    /// 図鑑説明
    /// </summary>
    public string ZukanText;

    public ShinkaDataEntry()
    {
    }

    public void LoadFrom(System.IO.BinaryReader br)
    {
		// The record reads, in order: No; Id and Name; twenty-one Int32s from EggId to Kyabia;
		// four strings Ex1 to EggData; six Int32s GetOhukuro to GetRich; then Tokushu and
		// ZukanText. That is 28 Int32s, 112 bytes, plus eight strings that each carry a length
		// prefix.
		this.No                 = br.ReadInt32();
		this.Id                 = br.ReadString();
		this.Name             = br.ReadString();
		this.EggId              = br.ReadInt32();
		this.Kaikyu             = br.ReadInt32();
		this.Lv                 = br.ReadInt32();
		this.Ohukuro            = br.ReadInt32();
		this.Hosonaga           = br.ReadInt32();
		this.Stamina            = br.ReadInt32();
		this.Sweet              = br.ReadInt32();
		this.Spicy              = br.ReadInt32();
		this.Rich               = br.ReadInt32();
		this.Tougarashi         = br.ReadInt32();
		this.Tamago             = br.ReadInt32();
		this.Ninniku            = br.ReadInt32();
		this.Cheese             = br.ReadInt32();
		this.Shinamon           = br.ReadInt32();
		this.Kuri               = br.ReadInt32();
		this.Ichigo             = br.ReadInt32();
		this.Okura              = br.ReadInt32();
		this.Unagi              = br.ReadInt32();
		this.Nameko             = br.ReadInt32();
		this.Toryuhu            = br.ReadInt32();
		this.Kyabia             = br.ReadInt32();
		// Strings resume here mid-record; reading any of these four as an Int32 would consume the
		// length prefix and shift every later field.
		this.Ex1                = br.ReadString();
		this.Ex2                = br.ReadString();
		this.Ex3                = br.ReadString();
		this.EggData            = br.ReadString();
		// Back to Int32s after EggData, matching the write order at the same point in StoreTo.
		this.GetOhukuro         = br.ReadInt32();
		this.GetHosonaga        = br.ReadInt32();
		this.GetStamina         = br.ReadInt32();
		this.GetSweet           = br.ReadInt32();
		this.GetSpicy           = br.ReadInt32();
		this.GetRich            = br.ReadInt32();
		this.Tokushu            = br.ReadString();
		this.ZukanText          = br.ReadString();
    }

    public void StoreTo(System.IO.BinaryWriter bw)
    {
		// Writes exactly the sequence LoadFrom reads. BinaryWriter.Write(string) throws on null,
		// so all eight string fields must be set, which holds only if the XML supplied each one or
		// LoadFrom filled them.
		bw.Write(this.No);
		bw.Write(this.Id);
		bw.Write(this.Name);
		bw.Write(this.EggId);
		bw.Write(this.Kaikyu);
		bw.Write(this.Lv);
		bw.Write(this.Ohukuro);
		bw.Write(this.Hosonaga);
		bw.Write(this.Stamina);
		bw.Write(this.Sweet);
		bw.Write(this.Spicy);
		bw.Write(this.Rich);
		bw.Write(this.Tougarashi);
		bw.Write(this.Tamago);
		bw.Write(this.Ninniku);
		bw.Write(this.Cheese);
		bw.Write(this.Shinamon);
		bw.Write(this.Kuri);
		bw.Write(this.Ichigo);
		bw.Write(this.Okura);
		bw.Write(this.Unagi);
		bw.Write(this.Nameko);
		bw.Write(this.Toryuhu);
		bw.Write(this.Kyabia);
		bw.Write(this.Ex1);
		bw.Write(this.Ex2);
		bw.Write(this.Ex3);
		bw.Write(this.EggData);
		bw.Write(this.GetOhukuro);
		bw.Write(this.GetHosonaga);
		bw.Write(this.GetStamina);
		bw.Write(this.GetSweet);
		bw.Write(this.GetSpicy);
		bw.Write(this.GetRich);
		bw.Write(this.Tokushu);
		bw.Write(this.ZukanText);
    }

    public void ReadFromXmlNode(XmlNode ent)
    {

		// The delegates capture this local and write into this instance only when ReadProcess
		// calls them, so ReadProcess must follow every registration; a field whose key never fires
		// keeps 0 or null.
		ShinkaDataEntry tmp = this;

		NodeListReader reader = new NodeListReader(ent);
		
		reader.AddParseCallbackInt( "no",  delegate(int obj) { tmp.No = obj; } );
		reader.AddParseCallbackString( "id",  delegate(string obj) { tmp.Id = obj; } );
		reader.AddParseCallbackString( "name",  delegate(string obj) { tmp.Name = obj; } );
		// XML keys are the field names in lower case, for example "eggid" fills EggId and
		// "zukantext" fills ZukanText.
		reader.AddParseCallbackInt( "eggid",  delegate(int obj) { tmp.EggId = obj; } );
		reader.AddParseCallbackInt( "kaikyu",  delegate(int obj) { tmp.Kaikyu = obj; } );
		reader.AddParseCallbackInt( "lv",  delegate(int obj) { tmp.Lv = obj; } );
		reader.AddParseCallbackInt( "ohukuro",  delegate(int obj) { tmp.Ohukuro = obj; } );
		reader.AddParseCallbackInt( "hosonaga",  delegate(int obj) { tmp.Hosonaga = obj; } );
		reader.AddParseCallbackInt( "stamina",  delegate(int obj) { tmp.Stamina = obj; } );
		reader.AddParseCallbackInt( "sweet",  delegate(int obj) { tmp.Sweet = obj; } );
		reader.AddParseCallbackInt( "spicy",  delegate(int obj) { tmp.Spicy = obj; } );
		reader.AddParseCallbackInt( "rich",  delegate(int obj) { tmp.Rich = obj; } );
		reader.AddParseCallbackInt( "tougarashi",  delegate(int obj) { tmp.Tougarashi = obj; } );
		reader.AddParseCallbackInt( "tamago",  delegate(int obj) { tmp.Tamago = obj; } );
		reader.AddParseCallbackInt( "ninniku",  delegate(int obj) { tmp.Ninniku = obj; } );
		reader.AddParseCallbackInt( "cheese",  delegate(int obj) { tmp.Cheese = obj; } );
		reader.AddParseCallbackInt( "shinamon",  delegate(int obj) { tmp.Shinamon = obj; } );
		reader.AddParseCallbackInt( "kuri",  delegate(int obj) { tmp.Kuri = obj; } );
		reader.AddParseCallbackInt( "ichigo",  delegate(int obj) { tmp.Ichigo = obj; } );
		reader.AddParseCallbackInt( "okura",  delegate(int obj) { tmp.Okura = obj; } );
		reader.AddParseCallbackInt( "unagi",  delegate(int obj) { tmp.Unagi = obj; } );
		reader.AddParseCallbackInt( "nameko",  delegate(int obj) { tmp.Nameko = obj; } );
		reader.AddParseCallbackInt( "toryuhu",  delegate(int obj) { tmp.Toryuhu = obj; } );
		reader.AddParseCallbackInt( "kyabia",  delegate(int obj) { tmp.Kyabia = obj; } );
		reader.AddParseCallbackString( "ex1",  delegate(string obj) { tmp.Ex1 = obj; } );
		reader.AddParseCallbackString( "ex2",  delegate(string obj) { tmp.Ex2 = obj; } );
		reader.AddParseCallbackString( "ex3",  delegate(string obj) { tmp.Ex3 = obj; } );
		reader.AddParseCallbackString( "eggdata",  delegate(string obj) { tmp.EggData = obj; } );
		// The six "get" keys fill the Get fields, each an Int32 as registered here.
		reader.AddParseCallbackInt( "getohukuro",  delegate(int obj) { tmp.GetOhukuro = obj; } );
		reader.AddParseCallbackInt( "gethosonaga",  delegate(int obj) { tmp.GetHosonaga = obj; } );
		reader.AddParseCallbackInt( "getstamina",  delegate(int obj) { tmp.GetStamina = obj; } );
		reader.AddParseCallbackInt( "getsweet",  delegate(int obj) { tmp.GetSweet = obj; } );
		reader.AddParseCallbackInt( "getspicy",  delegate(int obj) { tmp.GetSpicy = obj; } );
		reader.AddParseCallbackInt( "getrich",  delegate(int obj) { tmp.GetRich = obj; } );
		reader.AddParseCallbackString( "tokushu",  delegate(string obj) { tmp.Tokushu = obj; } );
		reader.AddParseCallbackString( "zukantext",  delegate(string obj) { tmp.ZukanText = obj; } );
		
		// Parsing runs here, after all thirty-six callbacks are in place.
		reader.ReadProcess();
    }
}
