/*
 * One master-data row; LoadFrom must read back fields in the order StoreTo writes them.
 */
using System.IO;
using System.Xml;

/// <summary>
/// マスターデータ1行分の基本形.
/// XMLから読み、バイナリのキャッシュへ書き出し・読み戻しをする。
/// </summary>
public interface MySerializable
{
	void LoadFrom(BinaryReader br);
	void StoreTo(BinaryWriter bw);
	void ReadFromXmlNode(XmlNode ent);
}
