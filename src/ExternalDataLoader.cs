/*
 * Keeps downloaded data files in step with the server's list. LoadExternaiData resets state, reads
 * the local list of held paths and versions, notes held files that are missing, and starts
 * fetching the server list. UpdateLoading must then be called every frame: it polls the single WWW
 * request and moves from the list to each file in turn. Newer versions, missing files and, in full
 * mode, files not yet held are written to a staging folder. commit then moves them into the data
 * folder and rewrites the local list. The static localList is shared with GetIsUseExtData, and any
 * error stops the state machine with ErrorCode set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// 外部データ（サーバーから落とすデータ）の管理クラス。
/// サーバーのデータ一覧を取得し、持っているものより新しいものを落としてキャッシュフォルダに置く。
/// 持っているデータの一覧は GetSaveDataRootPath() + "LocalExternalDataList" に書いておく。
/// </summary>
public class ExternalDataLoader
{
	/// <summary>
	/// サーバーの一覧。UserData.ServerId で選ぶ（既定は最後のもの）。
	/// Resources/common/ServerPath.txt の1行に1つ（空行と # で始まる行は読まない）。
	/// </summary>
	public static string[] ServerPath = readServerPath();

	// ロード開始時刻（最後に通信が進んだ時刻。復帰時にも入れ直される）
	public DateTime loadStartDate = DateTime.MinValue;

	/// <summary>
	/// Settable from outside. UpdateLoading checks IsError first and stops the load when it is set.
	/// </summary>
	public int ErrorCode { get; set; }
	public bool IsError { get; set; }
	public bool IsLoaded { get; private set; }
	// 落とすものが無かった
	public bool NoUpdate { get; private set; }
	// 持っているはずのデータがキャッシュフォルダから消えていた
	public bool IsLostDataExist { get; private set; }
	// 持っているデータがある
	public bool IsLocalExtDataExist { get; private set; }
	// アプリがサーバーの求めるバージョンより古い
	public bool IsAppOldError { get; private set; }

	// エラーコード
	const int ErrNoServer = 10001;		// サーバーの指定が無い
	const int ErrListDownload = 10002;	// 一覧を取得できない
	const int ErrListFormat = 10003;	// 一覧が読めない
	const int ErrAppOld = 10004;		// アプリが古い
	const int ErrFileDownload = 10005;	// データを取得できない
	const int ErrFileWrite = 10006;		// データを書き込めない
	const int ErrNoResponse = 10009;	// 応答が無いまま時間切れ

	// 通信が進まないままこの秒数たったらエラー
	const double NoResponseSeconds = 30;

	const string ServerPathResource = "common/ServerPath";
	const string LocalListName = "LocalExternalDataList";
	const string DownloadDirName = "ExtDataDownload";
	/// <summary>
	/// Header in the server list naming the lowest allowed app version. A list without this header
	/// is rejected as unreadable.
	/// </summary>
	const string AppVersionKey = "#app";

	private enum LoadState
	{
		None,
		List,
		Files,
	}
	/// <summary>
	/// None means idle or stopped. List and Files tell UpdateLoading which handler to run when the
	/// current request finishes.
	/// </summary>
	private LoadState state = LoadState.None;
	private WWW www;
	private bool isFull;
	private string serverUrl;
	// サーバー上のデータ一覧
	private List<ExternalDataInfoBody> serverList = new List<ExternalDataInfoBody>();
	// 今回落とすもの
	private List<ExternalDataInfoBody> downloadList = new List<ExternalDataInfoBody>();
	/// <summary>
	/// Index into downloadList of the file being fetched. Files are fetched one at a time, in list
	/// order.
	/// </summary>
	private int downloadIndex;
	// 一覧にあるのにファイルが無かったもの
	private List<ExternalDataInfoBody> lostList = new List<ExternalDataInfoBody>();

	// 持っているデータの一覧（GetIsUseExtData から読むので static）
	private static List<ExternalDataInfoBody> localList = null;
	/// <summary>
	/// Path that the cached localList was read from. When the current path differs, the list is
	/// reread.
	/// </summary>
	private static string localListReadPath = null;

	#region パス
	public static string GetSaveDataRootPath()
	{
		return Application.persistentDataPath + "/";
	}

	public static string GetExtDataRootPath()
	{
		return Application.persistentDataPath + "/ExtData";
	}

	private static string getLocalListPath()
	{
		return GetSaveDataRootPath() + LocalListName;
	}

	private static string getDownloadDirPath()
	{
		return GetSaveDataRootPath() + DownloadDirName;
	}

	/// <summary>
	/// 選ばれているサーバーのURL（/で終わる）。無ければ空文字。
	/// </summary>
	public static string GetServerUrl()
	{
		if (ServerPath == null || ServerPath.Length == 0)
		{
			return string.Empty;
		}
		// Example: with three servers, a ServerId of 5 or -1 picks index 2.
		int id = AppHelper.GetUserData().ServerId;
		// 一覧が変わって範囲外になったIDは最後のサーバーにする
		if (id < 0 || id >= ServerPath.Length)
		{
			id = ServerPath.Length - 1;
		}
		string url = ServerPath[id].Trim();
		// The trailing slash is added so callers can append relative paths such as list or data/
		// directly.
		if (!url.EndsWith("/"))
		{
			url += "/";
		}
		return url;
	}

	private static string[] readServerPath()
	{
		List<string> list = new List<string>();
		// A missing resource gives an empty array. GetServerUrl then returns an empty string,
		// which the loaders here treat as ErrNoServer.
		TextAsset text = Resources.Load(ServerPathResource) as TextAsset;
		if (text == null)
		{
			Debug.Log("ExternalDataLoader : " + ServerPathResource + " not found");
			return list.ToArray();
		}
		foreach (string line in text.text.Split('\n'))
		{
			// Trim also drops a trailing \r, so files with CRLF line ends read the same.
			string s = line.Trim();
			if (s.Length == 0 || s.StartsWith("#"))
			{
				continue;
			}
			list.Add(s);
		}
		return list.ToArray();
	}
	#endregion

	#region 持っているデータの一覧
	/// <summary>
	/// 落としたデータを使うかどうか（持っているデータの一覧にあるか）
	/// </summary>
	public static bool GetIsUseExtData(string path)
	{
		// Example: if the local list holds a/b.png, the call returns true for that path. Paths
		// removed as lost during LoadExternaiData return false until they are fetched again.
		return findBody(getLocalList(), path) != null;
	}

	private static List<ExternalDataInfoBody> getLocalList()
	{
		// 保存先が変わっていたら読み直す
		if (localList == null || localListReadPath != getLocalListPath())
		{
			readLocalList();
		}
		return localList;
	}

	/// <summary>
	/// 1行に「パス(tab)バージョン」。読めない行があれば何も持っていないものとして扱う。
	/// </summary>
	private static void readLocalList()
	{
		// The list is replaced before reading, so a missing or broken file leaves it empty rather
		// than holding old entries.
		localList = new List<ExternalDataInfoBody>();
		localListReadPath = getLocalListPath();
		if (!File.Exists(localListReadPath))
		{
			return;
		}
		try
		{
			// headers is null here, so # lines in the local file are accepted and ignored.
			List<ExternalDataInfoBody> list = parseList(File.ReadAllText(localListReadPath, Encoding.UTF8), null);
			if (list == null)
			{
				Debug.Log("ExternalDataLoader : LocalExternalDataList is broken");
				return;
			}
			localList = list;
		}
		catch (IOException e)
		{
			Debug.Log("ExternalDataLoader : " + e.Message);
		}
	}

	private static void writeLocalList(List<ExternalDataInfoBody> list)
	{
		StringBuilder sb = new StringBuilder();
		foreach (ExternalDataInfoBody body in list)
		{
			sb.Append(body.path).Append('\t').Append(body.version).Append('\n');
		}
		// The whole file is rewritten, one line per entry, in the form parseList reads.
		File.WriteAllText(getLocalListPath(), sb.ToString(), Encoding.UTF8);
	}

	/// <summary>
	/// デバッグ用：持っているデータの一覧をそのまま書き換える
	/// </summary>
	public void DebugWriteLocalAssetsData(string s)
	{
		File.WriteAllText(getLocalListPath(), s, Encoding.UTF8);
		// 次に使う時に読み直す
		localList = null;
	}

	/// <summary>
	/// 「パス(tab)バージョン」の行を読む。「#名前(tab)値」の行は headers に入れる。
	/// 形の合わない行があれば null。
	/// </summary>
	private static List<ExternalDataInfoBody> parseList(string text, Dictionary<string, string> headers)
	{
		List<ExternalDataInfoBody> list = new List<ExternalDataInfoBody>();
		foreach (string line in text.Split('\n'))
		{
			string s = line.TrimEnd('\r');
			if (s.Trim().Length == 0)
			{
				continue;
			}
			string[] cols = s.Split('\t');
			// Example: "a.png\t3" gives path a.png with version 3. "a.png" alone, three columns,
			// or an empty column makes the whole result null; the bad line is not skipped.
			if (cols.Length != 2 || cols[0].Length == 0 || cols[1].Length == 0)
			{
				return null;
			}
			// This check comes after the column test, so a header must also have exactly two
			// non-empty columns.
			if (cols[0].StartsWith("#"))
			{
				if (headers != null)
				{
					headers[cols[0]] = cols[1];
				}
				continue;
			}
			ExternalDataInfoBody body = new ExternalDataInfoBody();
			body.path = cols[0];
			body.version = cols[1];
			list.Add(body);
		}
		return list;
	}

	private static ExternalDataInfoBody findBody(List<ExternalDataInfoBody> list, string path)
	{
		foreach (ExternalDataInfoBody body in list)
		{
			if (body.path == path)
			{
				return body;
			}
		}
		return null;
	}
	#endregion

	/// <summary>
	/// バージョンの比較。. で区切った数字を順に比べる（数字でなければ文字列として比べる）。
	/// </summary>
	private static int compareVersion(string a, string b)
	{
		// Example: "1.10" against "1.9" compares 10 with 9 and gives 1. "1.2" against "1.2.0" pads
		// the shorter one with 0 and gives 0. "1.a" against "1.b" falls back to ordinal text order
		// and gives -1.
		string[] partsA = a.Split('.');
		string[] partsB = b.Split('.');
		for (int i = 0; i < Math.Max(partsA.Length, partsB.Length); i++)
		{
			string partA = i < partsA.Length ? partsA[i] : "0";
			string partB = i < partsB.Length ? partsB[i] : "0";
			long numA, numB;
			int cmp;
			if (long.TryParse(partA, out numA) && long.TryParse(partB, out numB))
			{
				cmp = numA.CompareTo(numB);
			}
			else
			{
				cmp = string.CompareOrdinal(partA, partB);
			}
			if (cmp != 0)
			{
				// Normalized to -1 or 1 because CompareOrdinal can return any signed value.
				return cmp < 0 ? -1 : 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// 外部データのロード開始。
	/// full が false なら、持っているデータの更新と消えたデータの取り直しだけをする
	/// （持っていない新しいデータがあれば UserData.IsKoushin を立てる）。
	/// full が true なら、持っていないデータも含めて新しいものを全部落とす。
	/// 進めるのは UpdateLoading。
	/// </summary>
	public void LoadExternaiData(MonoBehaviour runner, bool full)
	{
		isFull = full;
		www = null;
		IsLoaded = false;
		IsError = false;
		ErrorCode = 0;
		NoUpdate = false;
		IsAppOldError = false;
		IsLostDataExist = false;
		serverList.Clear();
		downloadList.Clear();
		lostList.Clear();
		downloadIndex = 0;
		loadStartDate = DateTime.Now;

		// 前回の途中のダウンロードは捨てる
		DeleteCacheDirectory();

		// Read fresh from disk, so any change to the file since the last load is seen.
		readLocalList();
		IsLocalExtDataExist = localList.Count > 0;
		UserData userData = AppHelper.GetUserData();
		// Set before any download, so it reflects what is held now. commit updates it on success.
		userData.ExtDataVersion = getHeldVersion(localList);

		// 一覧にあるのにファイルが無いものを探す
		foreach (ExternalDataInfoBody body in localList)
		{
			if (!File.Exists(GetExtDataRootPath() + "/" + body.path))
			{
				lostList.Add(body);
			}
		}
		if (lostList.Count > 0)
		{
			Debug.Log("ExternalDataLoader : lost data " + lostList.Count);
			IsLostDataExist = true;
			userData.IsExtDataLostError = true;
			// 取り直すまでは内部のデータを使う（一覧ファイルはそのままなので次の起動でも取り直す）
			foreach (ExternalDataInfoBody body in lostList)
			{
				// Only the in-memory list loses these entries. GetIsUseExtData then reports them
				// unused, and onListLoaded fetches them whatever their version.
				localList.Remove(body);
			}
		}
		else
		{
			userData.IsExtDataLostError = false;
		}

		serverUrl = GetServerUrl();
		if (serverUrl.Length == 0)
		{
			setError(ErrNoServer);
			return;
		}
		Debug.Log("ExternalDataLoader : list " + serverUrl + "list");
		// Only starts the request. Nothing more happens until UpdateLoading sees it done.
		www = new WWW(serverUrl + "list");
		state = LoadState.List;
	}

	/// <summary>
	/// 毎フレーム呼んでロードを進める
	/// </summary>
	public void UpdateLoading(MonoBehaviour runner)
	{
		if (state == LoadState.None)
		{
			return;
		}
		// 外からエラーにされたら止める
		if (IsError)
		{
			www = null;
			state = LoadState.None;
			return;
		}
		if (!www.isDone)
		{
			// The timeout counts from loadStartDate, which is reset whenever a request completes.
			// Each single request therefore gets 30 seconds to finish.
			if ((DateTime.Now - loadStartDate).TotalSeconds > NoResponseSeconds)
			{
				setError(ErrNoResponse);
			}
			return;
		}
		loadStartDate = DateTime.Now;

		if (state == LoadState.List)
		{
			onListLoaded();
		}
		else if (state == LoadState.Files)
		{
			onFileLoaded();
		}
	}

	private void onListLoaded()
	{
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("ExternalDataLoader : list error " + www.error);
			setError(ErrListDownload);
			return;
		}
		Dictionary<string, string> headers = new Dictionary<string, string>();
		List<ExternalDataInfoBody> list = parseList(www.text, headers);
		// A list whose lines all parse but which lacks the #app header is still rejected.
		if (list == null || !headers.ContainsKey(AppVersionKey))
		{
			setError(ErrListFormat);
			return;
		}
		serverList = list;

		// アプリのバージョン確認
		if (compareVersion(AppHelper.AppVersion, headers[AppVersionKey]) < 0)
		{
			Debug.Log("ExternalDataLoader : app " + AppHelper.AppVersion + " < " + headers[AppVersionKey]);
			IsAppOldError = true;
			setError(ErrAppOld);
			return;
		}

		bool koushin = false;
		foreach (ExternalDataInfoBody body in serverList)
		{
			ExternalDataInfoBody held = findBody(localList, body.path);
			// Lost entries are checked first. They were removed from localList, so held is null
			// for them, and they are fetched even outside full mode.
			if (findBody(lostList, body.path) != null)
			{
				downloadList.Add(body);
			}
			else if (held != null)
			{
				// Only a strictly newer server version is fetched. An equal or older one is kept.
				if (compareVersion(held.version, body.version) < 0)
				{
					downloadList.Add(body);
				}
			}
			else if (isFull)
			{
				downloadList.Add(body);
			}
			else
			{
				// Outside full mode, a server file the device never held is only flagged through
				// IsKoushin and is not fetched.
				koushin = true;
			}
		}
		AppHelper.GetUserData().IsKoushin = koushin;
		// With nothing to fetch, startNextDownload goes straight to commit, so IsLoaded is still
		// set.
		NoUpdate = downloadList.Count == 0;

		startNextDownload();
	}

	private void startNextDownload()
	{
		if (downloadIndex >= downloadList.Count)
		{
			commit();
			return;
		}
		string path = downloadList[downloadIndex].path;
		// Each segment is escaped on its own so the slashes stay as separators. Example: img/a
		// b.png is requested as data/img/a%20b.png.
		string[] parts = path.Split('/');
		for (int i = 0; i < parts.Length; i++)
		{
			parts[i] = Uri.EscapeDataString(parts[i]);
		}
		Debug.Log("ExternalDataLoader : download " + path);
		www = new WWW(serverUrl + "data/" + string.Join("/", parts));
		state = LoadState.Files;
	}

	private void onFileLoaded()
	{
		ExternalDataInfoBody body = downloadList[downloadIndex];
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("ExternalDataLoader : download error " + body.path + " " + www.error);
			setError(ErrFileDownload);
			return;
		}
		// 全部そろうまでは作業フォルダに置く
		try
		{
			// Files are staged under ExtDataDownload with the same relative path, so a failure
			// part way through leaves the data folder untouched. The next LoadExternaiData deletes
			// the stage.
			string stagedPath = getDownloadDirPath() + "/" + body.path;
			Directory.CreateDirectory(Path.GetDirectoryName(stagedPath));
			File.WriteAllBytes(stagedPath, www.bytes);
		}
		catch (Exception e)
		{
			Debug.Log("ExternalDataLoader : " + e.Message);
			setError(ErrFileWrite);
			return;
		}
		downloadIndex++;
		startNextDownload();
	}

	/// <summary>
	/// 落としたものを全部キャッシュフォルダに移して一覧を書く
	/// </summary>
	private void commit()
	{
		www = null;
		state = LoadState.None;

		// 今の一覧ファイルから作り直す（消えていたものも入っている）
		readLocalList();
		// list is the same object as localList, so the changes below also change what
		// GetIsUseExtData sees.
		List<ExternalDataInfoBody> list = localList;
		try
		{
			foreach (ExternalDataInfoBody body in downloadList)
			{
				string dst = GetExtDataRootPath() + "/" + body.path;
				Directory.CreateDirectory(Path.GetDirectoryName(dst));
				// File.Move does not overwrite an existing target, so the old file is deleted
				// first.
				if (File.Exists(dst))
				{
					File.Delete(dst);
				}
				File.Move(getDownloadDirPath() + "/" + body.path, dst);

				ExternalDataInfoBody held = findBody(list, body.path);
				if (held == null)
				{
					held = new ExternalDataInfoBody();
					held.path = body.path;
					list.Add(held);
				}
				held.version = body.version;
			}
			// サーバーから無くなったデータは使わない
			list.RemoveAll(body => findBody(serverList, body.path) == null);
			// Only paths still in the server list are kept in the written file.
			writeLocalList(list);
		}
		catch (Exception e)
		{
			Debug.Log("ExternalDataLoader : " + e.Message);
			// Rereading the file undoes the in-memory changes. Files already moved stay in the
			// data folder.
			readLocalList();
			setError(ErrFileWrite);
			return;
		}
		DeleteCacheDirectory();
		// Reread so localList matches the file just written.
		readLocalList();

		UserData userData = AppHelper.GetUserData();
		userData.IsExtDataLostError = false;
		IsLocalExtDataExist = localList.Count > 0;
		userData.ExtDataVersion = getHeldVersion(localList);
		Debug.Log("ExternalDataLoader : loaded " + downloadList.Count + " version " + userData.ExtDataVersion);

		IsLoaded = true;
	}

	/// <summary>
	/// 持っているデータの一番新しいバージョン（何も無ければ空文字）
	/// </summary>
	private static string getHeldVersion(List<ExternalDataInfoBody> list)
	{
		string version = string.Empty;
		foreach (ExternalDataInfoBody body in list)
		{
			// Example: held versions 2, 10 and 3 give 10, because the parts compare as numbers
			// rather than text.
			if (compareVersion(version, body.version) < 0)
			{
				version = body.version;
			}
		}
		return version;
	}

	private void setError(int code)
	{
		Debug.Log("ExternalDataLoader : error " + code);
		// Clearing www and state makes UpdateLoading return at once on later frames.
		www = null;
		state = LoadState.None;
		ErrorCode = code;
		IsError = true;
	}

	/// <summary>
	/// ダウンロードの作業フォルダを消す（終了時にも呼ばれる）
	/// </summary>
	public void DeleteCacheDirectory()
	{
		try
		{
			if (Directory.Exists(getDownloadDirPath()))
			{
				// Deletes the staging folder recursively. Only IOException is caught, so other
				// exceptions reach the caller.
				Directory.Delete(getDownloadDirPath(), true);
			}
		}
		catch (IOException e)
		{
			Debug.Log("ExternalDataLoader : " + e.Message);
		}
	}
}
