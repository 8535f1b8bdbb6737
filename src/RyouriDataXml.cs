/*
 * Turns dish records from an XML document into an array of RyouriDataEntry objects and round-trips
 * that array through a binary stream. CreateThis fills the array from the XML, LoadFrom fills it
 * from bytes that StoreTo wrote, and both create one entry per record and delegate the fields to
 * it. The binary form is an Int32 record count followed by each record's fields in a fixed order
 * with no names or tags, so RyouriDataEntry.LoadFrom and StoreTo must list the same fields in the
 * same order, and any layout change alters what older binaries decode to.
 */
using System;
using System.Xml;

public class RyouriDataXml : XMLPreLoadDataBase {

    /// <summary>
    /// Assigned only by LoadFrom from the stored count; CreateThis does not set it, and StoreTo
    /// uses Entries.Length.
    /// </summary>
    public int EntryNum;

    public RyouriDataEntry[] Entries;

    public RyouriDataXml()
    {

    }

    public override void CreateThis(XmlDocument doc)
    {
        // Takes the second top-level node of the document (index 1), so a first node such as an
        // XML declaration is skipped; every child of that node, of any node type, yields one
        // entry, in document order.
        XmlNodeList nodelist = doc.ChildNodes[1].ChildNodes;

        int num = nodelist.Count;
        this.Entries = new RyouriDataEntry[num];

        for (int i = 0; i < num; i++)
        {
            this.Entries[i] = new RyouriDataEntry();

            this.Entries[i].ReadFromXmlNode(nodelist[i]);
        }
    }

    public override int LayoutVersion { get { return 1; } }

    public override void LoadFrom(System.IO.BinaryReader br, int dataVersion)
    {
        // The stored count decides how many records are read; zero gives an empty array, and a
        // negative value makes the allocation throw.
        EntryNum = br.ReadInt32();

        int num = EntryNum;
        this.Entries = new RyouriDataEntry[num];

        for (int i = 0; i < num; i++)
        {
            this.Entries[i] = new RyouriDataEntry();

            this.Entries[i].LoadFrom(br);
        }
    }

    public override void StoreTo(System.IO.BinaryWriter bw)
    {
        // Writing the length first lets LoadFrom size the array before reading records; Entries
        // must be non-null here.
        bw.Write(Entries.Length);

        for (int i = 0; i < Entries.Length; i++)
        {
            this.Entries[i].StoreTo(bw);
        }
    }

}

[Serializable]
public class RyouriDataEntry : MySerializable
{
    /// <summary>
    /// 番号
    /// </summary>
    public int No;
    /// <summary>
    /// Filled from the "id" element; in the binary record it sits second, right after No.
    /// </summary>
    public string Id;
    /// <summary>
    /// 名前(和名)
    /// </summary>
    public string NameJa;
    /// <summary>
    /// 満腹度
    /// </summary>
    public int Manzoku;
    /// <summary>
    /// おふくろの味度
    /// </summary>
    public int Ohukuro;
    /// <summary>
    /// ほそなが度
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
    /// レア度
    /// </summary>
    public int Rare;
    /// <summary>
    /// テクニック
    /// </summary>
    public int Teku;
    /// <summary>
    /// おきにいり月
    /// </summary>
    public int Month;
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
    /// 説明
    /// </summary>
    public string	Text;

    public RyouriDataEntry()
    {
    }

    public void LoadFrom(System.IO.BinaryReader br)
    {
		// The record is one Int32 (No), two strings (Id, NameJa), twenty-two Int32s from Manzoku
		// to Kyabia, then Text. Example: the 23 integers take 92 bytes; with Id "r1", NameJa "ab"
		// and Text "x" each string adds a 1-byte length prefix, giving 92 + 3 + 3 + 2 = 100 bytes.
		this.No                 = br.ReadInt32();
		this.Id                 = br.ReadString();
		this.NameJa             = br.ReadString();
		this.Manzoku            = br.ReadInt32();
		this.Ohukuro            = br.ReadInt32();
		this.Hosonaga           = br.ReadInt32();
		this.Stamina            = br.ReadInt32();
		this.Sweet              = br.ReadInt32();
		this.Spicy              = br.ReadInt32();
		this.Rich               = br.ReadInt32();
		this.Rare               = br.ReadInt32();
		this.Teku               = br.ReadInt32();
		this.Month              = br.ReadInt32();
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
		this.Text               = br.ReadString();

    }

    /// <summary>
    /// Writes the same sequence LoadFrom reads. BinaryWriter.Write(string) throws on null, so Id,
    /// NameJa and Text must be set, which depends on the XML having supplied them.
    /// </summary>
    public void StoreTo(System.IO.BinaryWriter bw)
    {
		bw.Write(this.No);
		bw.Write(this.Id);
		bw.Write(this.NameJa);
		bw.Write(this.Manzoku);
		bw.Write(this.Ohukuro);
		bw.Write(this.Hosonaga);
		bw.Write(this.Stamina);
		bw.Write(this.Sweet);
		bw.Write(this.Spicy);
		bw.Write(this.Rich);
		bw.Write(this.Rare);
		bw.Write(this.Teku);
		bw.Write(this.Month);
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
		bw.Write(this.Text);

    }

    public void ReadFromXmlNode(XmlNode ent)
    {

		// The delegates capture this local and assign into the instance only when ReadProcess
		// invokes them, so every key is registered before that call; a field whose callback never
		// runs keeps 0 or null.
		RyouriDataEntry tmp = this;

		NodeListReader reader = new NodeListReader(ent);
		
		reader.AddParseCallbackInt( "no",  delegate(int obj) { tmp.No = obj; } );
		reader.AddParseCallbackString( "id",  delegate(string obj) { tmp.Id = obj; } );
		// The XML key "name" fills NameJa; the other keys are the lower-case field names.
		reader.AddParseCallbackString( "name",  delegate(string obj) { tmp.NameJa = obj; } );
		reader.AddParseCallbackInt( "manzoku",  delegate(int obj) { tmp.Manzoku = obj; } );
		reader.AddParseCallbackInt( "ohukuro",  delegate(int obj) { tmp.Ohukuro = obj; } );
		reader.AddParseCallbackInt( "hosonaga",  delegate(int obj) { tmp.Hosonaga = obj; } );
		reader.AddParseCallbackInt( "stamina",  delegate(int obj) { tmp.Stamina = obj; } );
		reader.AddParseCallbackInt( "sweet",  delegate(int obj) { tmp.Sweet = obj; } );
		reader.AddParseCallbackInt( "spicy",  delegate(int obj) { tmp.Spicy = obj; } );
		reader.AddParseCallbackInt( "rich",  delegate(int obj) { tmp.Rich = obj; } );
		reader.AddParseCallbackInt( "rare",  delegate(int obj) { tmp.Rare = obj; } );
		reader.AddParseCallbackInt( "teku",  delegate(int obj) { tmp.Teku = obj; } );
		reader.AddParseCallbackInt( "month",  delegate(int obj) { tmp.Month = obj; } );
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
		reader.AddParseCallbackString( "text",  delegate(string obj) { tmp.Text = obj; } );
		

		// Parsing happens here, after all callbacks are registered.
		reader.ReadProcess();
    }
}
