/*
 * Turns records from an XML document into an array of ShinkaReqEventDataEntry objects and
 * round-trips them through a binary stream, an Int32 count followed by three fields per record.
 * CreateThis reads the XML, LoadFrom reads bytes that StoreTo wrote, and the entry's three methods
 * each log the record's fields to the Unity console.
 */
using System;
using System.Xml;
using UnityEngine;

public class ShinkaReqEventDataXml : XMLPreLoadDataBase {

    public int EntryNum;

    public ShinkaReqEventDataEntry[] Entries;

    public ShinkaReqEventDataXml()
    {

    }

    public override void CreateThis(XmlDocument doc)
    {
        // Reads children of the document's second top-level node; each child of any type becomes
        // one entry.
        XmlNodeList nodelist = doc.ChildNodes[1].ChildNodes;

        int num = nodelist.Count;
        this.Entries = new ShinkaReqEventDataEntry[num];

        for (int i = 0; i < num; i++)
        {
            this.Entries[i] = new ShinkaReqEventDataEntry();

            this.Entries[i].ReadFromXmlNode(nodelist[i]);
        }
    }

    public override int LayoutVersion { get { return 1; } }

    public override void LoadFrom(System.IO.BinaryReader br, int dataVersion)
    {
        // Zero gives an empty array; a negative count makes the allocation throw.
        EntryNum = br.ReadInt32();

        int num = EntryNum;
        this.Entries = new ShinkaReqEventDataEntry[num];

        for (int i = 0; i < num; i++)
        {
            this.Entries[i] = new ShinkaReqEventDataEntry();

            this.Entries[i].LoadFrom(br);
        }
    }

    public override void StoreTo(System.IO.BinaryWriter bw)
    {
        bw.Write(Entries.Length);

        for (int i = 0; i < Entries.Length; i++)
        {
            this.Entries[i].StoreTo(bw);
        }
    }

}

[Serializable]
public class ShinkaReqEventDataEntry : MySerializable
{
    /// <summary>
    /// 番号
    /// </summary>
    public int No;
    public string Id;
    /// <summary>
    /// 進化条件
    /// </summary>
    public string ReqEvent;

    public ShinkaReqEventDataEntry()
    {
    }

    public void LoadFrom(System.IO.BinaryReader br)
    {
		// The order No, Id, ReqEvent must match StoreTo, since the stream holds no field names.
		this.No                 = br.ReadInt32();
		this.Id                 = br.ReadString();
		this.ReqEvent           = br.ReadString();

		// String concatenation turns a null field into empty text, so these logs run even when Id
		// or ReqEvent is null.
		Debug.Log("No:::" + this.No);
		Debug.Log("Id:::" + this.Id);
		Debug.Log("ReqEvent:::" + this.ReqEvent);

    }

    public void StoreTo(System.IO.BinaryWriter bw)
    {
		// BinaryWriter.Write(string) throws on null, so Id and ReqEvent must be set before this
		// call.
		bw.Write(this.No);
		bw.Write(this.Id);
		bw.Write(this.ReqEvent);

		Debug.Log("No:::" + this.No);
		Debug.Log("Id:::" + this.Id);
		Debug.Log("ReqEvent:::" + this.ReqEvent);

    }

    public void ReadFromXmlNode(XmlNode ent)
    {

		// The callbacks write through this captured local only when ReadProcess runs them, so the
		// log below shows the parsed values.
		ShinkaReqEventDataEntry tmp = this;

		NodeListReader reader = new NodeListReader(ent);
		
		reader.AddParseCallbackInt( "no",  delegate(int obj) { tmp.No = obj; } );
		reader.AddParseCallbackString( "id",  delegate(string obj) { tmp.Id = obj; } );
		reader.AddParseCallbackString( "reqevent",  delegate(string obj) { tmp.ReqEvent = obj; } );

		reader.ReadProcess();


		Debug.Log("tmp.No:::" + tmp.No);
		Debug.Log("tmp.Id:::" + tmp.Id);
		Debug.Log("tmp.ReqEvent:::" + tmp.ReqEvent);

    }
}
