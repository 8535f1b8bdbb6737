/*
 * Keeps one persistent object that owns the player's UserData. Awake loads "savedata", falls back
 * to "savedata_prev" if that fails, and initialises fresh data if both fail. The data is saved on
 * pause and on quit. The static lock object guards every file and byte round-trip through
 * ByteStorage.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Diagnostics;

public class GameDataInstance : MonoBehaviour
{

	/// <summary>
	/// Matches the name Unity gives an instantiated prefab, and Awake sets the same name so Find
	/// locates it.
	/// </summary>
	private const string GameDataInstanceName = "GameDataInstance(Clone)";
	public static object instanceForLock;

	private UserData userData;

	Stopwatch sw = new Stopwatch();

	public UserData CurrentData
	{
		get { return userData; }
	}

	public static GameDataInstance TryLoad()
	{
	    // If no object with this name exists, the prefab is instantiated; its Awake runs during
	    // Instantiate, so the data is loaded before it is returned.
	    GameObject target = GameObject.Find(GameDataInstanceName);
	    if (target == null)
		{
			GameDataInstance inst = Instantiate(Resources.Load("common/Prefabs/GameDataInstance", typeof(GameDataInstance))) as GameDataInstance;
			inst.name = GameDataInstanceName;
			return inst;
		}
		return target.GetComponent<GameDataInstance>() as GameDataInstance;
	}

	void Awake()
	{
		DontDestroyOnLoad(this);
		instanceForLock = this;
		name = GameDataInstanceName;
		userData = new UserData();
		ByteStorage storage = new ByteStorage();

		lock (instanceForLock)
		{

			using (FileStream file = FileIO.CreateInstance("savedata"))
			{
				try
				{
					// UserData.Awake runs before every load path, and each failure falls through
					// to the next source.
					storage.Read(file);
					userData.Awake();
					userData.LoadData(storage, true);
					print("Load savedata.");
				}
				catch (System.Exception exp)
				{
					print("exp =" + exp);
					try
					{
						using (FileStream prevFile = FileIO.CreateInstance("savedata_prev"))
						{
							storage.Read(prevFile);
							userData.Awake();
							userData.LoadData(storage, true);
							prevFile.Close();
							print("Load prev savedata.");
						}
					}
					catch (System.Exception exp_prev)
					{
						print("exp_prev =" + exp_prev);
						userData.Awake();
						userData.InitData();
						print("Init savedata.");
					}

					UnityEngine.Debug.Log("!!exp: " + exp);
				}
				file.Close();
			}
		}

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}


	public void SaveInstanceData()
	{
		lock (instanceForLock)
		{
			// Backs up the current save before overwriting it, then moves that backup to
			// savedata_prev. This leaves the previous save available for the fallback in Awake.
			FileIO.CopyInstance("savedata", "tmp_savedata");

			ByteStorage storage = new ByteStorage();
			using (FileStream file = FileIO.CreateInstance("savedata"))
			{
				userData.SaveData(storage);
				storage.Write(file);
				file.Flush();
				file.Close();
			}
			FileIO.CopyInstance("tmp_savedata", "savedata_prev");
		}
	}

	public byte[] GetRawUserData()
	{
		lock (instanceForLock)
		{
			using (MemoryStream memory = new MemoryStream())
			{
				ByteStorage storage = new ByteStorage();
				userData.SaveData(storage);
				storage.Write(memory);
				memory.Flush();
				memory.Close();
				// ToArray copies only the bytes written, not the whole internal buffer.
				return memory.ToArray();
			}
		}
	}

	/// <summary>
	/// Only replaces the data in memory; the file changes at the next SaveInstanceData.
	/// </summary>
	public void SetRawUserData(byte[] rawData)
	{
		ByteStorage storage = new ByteStorage();
		lock (instanceForLock)
		{
			using (MemoryStream memory = new MemoryStream(rawData))
			{
				storage.Read(memory);
				userData.Awake();
				userData.LoadData(storage, false);
			}
		}
	}

	void OnApplicationPause(bool b)
	{
		//save when game is pause.
		print("Save_OnApplicationPause_1");

		// true means the app is being paused, so the data is saved; false means it is resuming.
		if (b)
		{
			print("Save_OnApplicationPause_2");
				print("SaveInstanceData :: OnApplicationPause bool = " + b);
			SaveInstanceData();
			print("Save_OnApplicationPause_3");
		}
		else
		{
			print("Save_OnApplicationPause_5");
			SystemScene.ExtDataLoader.loadStartDate = System.DateTime.Now;

			sw.Start();

			System.DateTime now1 = System.DateTime.UtcNow;
			// A UTC time earlier than the last save time sets IsMakimodori only for the
			// MakimodoriCheck call, and the flag is cleared right after.
			if (now1 < userData.PrevSaveTime)
			{
				userData.IsMakimodori = true;
			}
			else
			{
				userData.IsMakimodori = false;
			}
			userData.MakimodoriCheck();
			userData.IsMakimodori = false;
			sw.Stop();
			long millisec1 = sw.ElapsedMilliseconds;
			UnityEngine.Debug.Log("millisec1 = " + millisec1);

			sw.Reset();
			sw.Start();

			userData.MoguParamCheck();

			sw.Stop();
			long millisec2 = sw.ElapsedMilliseconds;
			UnityEngine.Debug.Log("millisec2 = " + millisec2);

			sw.Reset();
			sw.Start();

			sw.Stop();
			long millisec3 = sw.ElapsedMilliseconds;
			UnityEngine.Debug.Log("millisec3 = " + millisec3);
		}
		print("Save_OnApplicationPause_4");
	}

	IEnumerator cancelPauseBGM()
	{
		SystemScene.aamc.CancelPauseBGM();
		yield break;
	}

	/// <summary>
	/// Saves first, then deletes the cache directory of the external data loader.
	/// </summary>
	void OnApplicationQuit()
	{
			print("SaveInstanceData :: OnApplicationQuit");
		SaveInstanceData();
		SystemScene.ExtDataLoader.DeleteCacheDirectory();
	}
}
