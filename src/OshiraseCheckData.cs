/*
 * Keeps a boolean flag per string key and saves the dictionary to a binary file named
 * OshiraseCheckData under persistentDataPath. The format is an Int32 count followed, for each
 * entry, by a BinaryWriter length-prefixed string and a one-byte bool, and the loader reads that
 * same order back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Platforms;


public class OshiraseCheckData  {
	public Dictionary<string, bool> OshiraseCheckFlg = new Dictionary<string, bool>();

	public OshiraseCheckData(){
	}

	#region SaveLoad
	//___________________________________________
	//
	// ロード系処理ここから
	//___________________________________________
	public bool LoadOshiraseCheckData(){

		string saveFileName		= Application.persistentDataPath + '/' + "OshiraseCheckData";

		//ロードファイルが見つかれない
		if(!System.IO.File.Exists(saveFileName)){
			Debug.Log("No OshiraseDataList");
			return false;
		}

		//読み込み処理
		byte[] buffer = File.ReadAllBytes(saveFileName);
		using(MemoryStream stream=new MemoryStream(buffer))
		{
			using(BinaryReader reader=new BinaryReader(stream))
			{
				int count    = reader.ReadInt32();
				for (int i = 0; i < count; i++){
					string s = reader.ReadString();
					bool b = reader.ReadBoolean();
					Debug.Log("str = " + s + "  b = " + b);
					// Loading does not clear the dictionary, so keys already present keep their
					// value, and duplicates later in the file are ignored.
					if(!OshiraseCheckFlg.ContainsKey(s)){
						OshiraseCheckFlg.Add(s, b);
					}
				}
			}
		}

		return true;
	}


	//___________________________________________
	//
	// セーブ系処理ここから
	//___________________________________________
	public void WriteOshiraseCheck(){

		string fp		= Application.persistentDataPath + '/' + "OshiraseCheckData";

		byte[] buffer;
		using (var st = new MemoryStream()) {

			using (BinaryWriter w = new BinaryWriter(st)) {

				//データ数
				var count = OshiraseCheckFlg.Count;
				w.Write(count);

				foreach(KeyValuePair<string, bool> kvp in OshiraseCheckFlg){
					w.Write(kvp.Key);
					w.Write(kvp.Value);
				}

				w.Flush();
				buffer = st.GetBuffer();
			}
		}

		File.WriteAllBytes(fp,buffer);
	}


	// お知らせ確認フラグをクリアする
	public void ClearOshiraseCheck(){
		OshiraseCheckFlg.Clear();
	}


	#endregion
}
