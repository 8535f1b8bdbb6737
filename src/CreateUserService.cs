/*
 * Creates a user on the selected server and keeps the returned user ID and token in PlayerPrefs.
 * Both start methods run the same coroutine on the caller's MonoBehaviour. That coroutine clears
 * the last result, checks for a server URL, posts the app version to user/create, polls until the
 * request is done, and parses the tab-separated reply. IsCreating is static and is true only while
 * the request is in flight, so DataStorageService can wait on it. Each failure sets ErrorCode and
 * reports the error message ID; success stores both values and reports the done ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// サーバーにユーザーを作り、ユーザーIDとトークン（とバックアップのパスワード）を PlayerPrefs に持つ。
/// タイトルで作る（Bgs）のもバックアップ時に作る（Telvotro）のも同じアカウント。
/// </summary>
public class CreateUserService
{
	// PlayerPrefs のキー（デバッグのリセットで消される）
	const string TokenKey = "Debug_BgsToken";
	const string UserIdKey = "Debug_UserId";
	const string PasswordKey = "Debug_Password";

	// メッセージID（DialogMsgData）
	const string MsgProgress = "gamen09_101";
	const string MsgError = "gamen09_000";
	const string MsgDone = "gamen09_101";

	// エラーコード
	const int ErrNoServer = 10101;		// サーバーの指定が無い
	const int ErrConnect = 10102;		// 作れなかった
	const int ErrAnswer = 10103;		// 答えが読めない

	/// <summary>
	/// 作成結果
	/// </summary>
	public class CreateResultBgs
	{
		public class Entities
		{
			public string bgs_token = string.Empty;
			public string bgs_user_id = string.Empty;
		}
		public Entities entities = new Entities();
	}

	/// <summary>
	/// 作っている途中（作りながらアップロードを始めたときに待つ）
	/// </summary>
	public static bool IsCreating { get; private set; }

	public CreateResultBgs CheckCreateResultBgs { get; private set; }
	public bool CheckCreateResultError { get; private set; }
	public int ErrorCode { get; private set; }

	#region 保存しているもの
	public static string ReadUserId()
	{
		return PlayerPrefs.GetString(UserIdKey, string.Empty);
	}

	public static string ReadTelvotroToken()
	{
		return PlayerPrefs.GetString(TokenKey, string.Empty);
	}

	public static string ReadPassWord()
	{
		return PlayerPrefs.GetString(PasswordKey, string.Empty);
	}

	public static void WritePassword(string pass)
	{
		PlayerPrefs.SetString(PasswordKey, pass);
		PlayerPrefs.Save();
	}
	#endregion

	/// <summary>
	/// タイトルでのユーザー作成
	/// </summary>
	public void StartCreateUserBgs(MonoBehaviour runner, Action<string> onProgress, Action<string> onResult)
	{
		runner.StartCoroutine(createUser(onProgress, onResult));
	}

	/// <summary>
	/// バックアップ時のユーザー作成（タイトルで作れていなかったとき）
	/// </summary>
	public void StartCreateUserTelvotro(MonoBehaviour runner, Action<string> onProgress, Action<string> onResult)
	{
		runner.StartCoroutine(createUser(onProgress, onResult));
	}

	private IEnumerator createUser(Action<string> onProgress, Action<string> onResult)
	{
		// Clears the previous outcome first, so a caller polling these properties never sees a
		// result left over from an earlier run.
		CheckCreateResultBgs = null;
		CheckCreateResultError = false;
		ErrorCode = 0;

		string server = ExternalDataLoader.GetServerUrl();
		if (server.Length == 0)
		{
			setError(ErrNoServer);
			onResult(MsgError);
			yield break;
		}

		// IsCreating is set only after the server check, so a missing URL never leaves another
		// service waiting on it.
		IsCreating = true;
		onProgress(MsgProgress);
		WWW www = new WWW(server + "user/create", Encoding.UTF8.GetBytes("app=" + Uri.EscapeDataString(AppHelper.AppVersion)));
		while (!www.isDone)
		{
			yield return null;
		}
		IsCreating = false;

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("CreateUserService : " + www.error);
			setError(ErrConnect);
			onResult(MsgError);
			yield break;
		}

		Dictionary<string, string> answer = ReadAnswer(www.text);
		// Both keys must be present. An answer with only one of them counts as unreadable
		// (ErrAnswer), and nothing is written to PlayerPrefs.
		if (!answer.ContainsKey("user_id") || !answer.ContainsKey("token"))
		{
			setError(ErrAnswer);
			onResult(MsgError);
			yield break;
		}

		CreateResultBgs result = new CreateResultBgs();
		result.entities.bgs_user_id = answer["user_id"];
		result.entities.bgs_token = answer["token"];

		// The token is saved before CheckCreateResultBgs is set, so ReadTelvotroToken already
		// returns it by the time the result appears.
		PlayerPrefs.SetString(UserIdKey, result.entities.bgs_user_id);
		PlayerPrefs.SetString(TokenKey, result.entities.bgs_token);
		PlayerPrefs.Save();

		CheckCreateResultBgs = result;
		onResult(MsgDone);
	}

	private void setError(int code)
	{
		IsCreating = false;
		CheckCreateResultError = true;
		ErrorCode = code;
	}

	/// <summary>
	/// サーバーの答え（1行に「名前(tab)値」）を読む
	/// </summary>
	public static Dictionary<string, string> ReadAnswer(string text)
	{
		Dictionary<string, string> answer = new Dictionary<string, string>();
		// Example: "user_id\t42\r\ntoken\tabc\n" gives {user_id: 42, token: abc}. A line without
		// exactly one tab, such as the empty piece after the last newline, is skipped, and a
		// repeated name keeps its last value.
		foreach (string line in text.Split('\n'))
		{
			string[] cols = line.TrimEnd('\r').Split('\t');
			if (cols.Length == 2)
			{
				answer[cols[0]] = cols[1];
			}
		}
		return answer;
	}
}
