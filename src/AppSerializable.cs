/// <summary>
/// セーブデータの基本形.
/// ByteStorage へ書き出し、ByteStorage から読み戻す。
/// </summary>
public interface AppSerializable
{
	void SaveData(ByteStorage bs);
	void LoadData(ByteStorage bs, bool isParamSet);
}
