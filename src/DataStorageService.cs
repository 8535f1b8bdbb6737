/*
 * Backs the save data up to the server and restores it by user ID and password. Each public step
 * is a coroutine that resets its own result flags, sends a POST with WWW to the selected server,
 * polls until the request is done, then reports through onProgress and onResult.
 * UploadDataTelvotro is followed by UploadComleteTelvotro. GetDownloadUrlTelvotro is followed by
 * DownloadComleteTelvotro, because the ticket the first one stores in downloadTicket is what the
 * second one sends. Errors set ErrorCode, plus ServerErrorCode parsed from the WWW error text when
 * there is a reply. ProcessingProgress climbs in fixed steps from 0 to 1 across each pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// セーブデータのサーバーへのバックアップと、IDとパスワードでの復元（端末移行）。
/// アップロード → 完了通知（パスワードが返る）、URL取得とダウンロード → 完了通知 の順に使う。
/// コールバックに渡す文字列は DialogMsgData のID（UploadComleteTelvotro の結果だけはメッセージそのもの）。
/// </summary>
public class DataStorageService
{
	// メッセージID（DialogMsgData）
	const string MsgProgress = "gamen09_101";		// 処理中
	const string MsgError = "gamen09_000";			// 通信エラー
	const string MsgBackupDone = "gamen09_303";		// バックアップ完了（{id} と {password} を入れる）
	const string MsgWrongPass = "gamen09_304";		// IDかパスワードが違う
	const string MsgRestoreDone = "gamen09_306";	// 復元完了

	// エラーコード
	const int ErrNoServer = 10201;		// サーバーの指定が無い
	const int ErrNoUser = 10202;		// ユーザーが作れていない
	const int ErrUpload = 10203;		// アップロードできない
	const int ErrUploadComplete = 10204;	// 完了通知できない
	const int ErrDownloadUrl = 10205;	// URLが取れない（IDかパスワードが違う）
	const int ErrDownload = 10206;		// ダウンロードできない
	const int ErrDownloadComplete = 10207;	// 完了通知できない

	// ユーザー作成を待つ秒数
	const float CreateUserWaitSeconds = 30f;

	public class UploadCompleteResult
	{
		public class Entities
		{
			public string password = string.Empty;
		}
		public Entities entities = new Entities();
	}

	public class DownloadUrlResult
	{
		public byte[] CheckDownloadData;
		public bool CheckDownloadDataResultError;
	}

	// アップロードを始められなかった
	public bool CheckUploadResultError { get; private set; }
	/// <summary>
	/// Set when the token was found but the upload could not be sent or failed. Unlike
	/// CheckUploadResultError, these paths also call onResult with the error ID.
	/// </summary>
	public bool CheckUploadResultErrorTelvotro { get; private set; }
	public bool CheckUploadCompleteResultErrorTelvotro { get; private set; }
	public UploadCompleteResult CheckUploadCompleteResultTelvotro { get; private set; }
	public bool CheckDownloadUrlResultErrorTelvotro { get; private set; }
	/// <summary>
	/// After a successful URL lookup this is set whether or not the download worked. A failed
	/// download shows only in its CheckDownloadDataResultError, and
	/// CheckDownloadUrlResultErrorTelvotro stays false.
	/// </summary>
	public DownloadUrlResult CheckDownloadUrlResultTelvotro { get; private set; }
	public bool CheckDownloadCompleteResultErrorTelvotro { get; private set; }

	// こちらのエラーコード
	public int ErrorCode { get; private set; }
	// サーバーの返したコード（HTTPのステータス。答えが無ければ0）
	public int ServerErrorCode { get; private set; }
	// 進み具合 0～1
	public float ProcessingProgress { get; private set; }

	// ダウンロードの受付番号（完了通知で返す）
	private string downloadTicket = string.Empty;

	/// <summary>
	/// Example: ReplaceIdStr("ID {id}", "42") gives "ID 42". Every occurrence of {id} is replaced.
	/// </summary>
	public static string ReplaceIdStr(string s, string id)
	{
		return s.Replace("{id}", id);
	}

	public static string ReplacePasswordStr(string s, string pass)
	{
		return s.Replace("{password}", pass);
	}

	/// <summary>
	/// セーブデータを送る。ユーザーを作っている途中なら、できるまで待ってからトークンを読み直す。
	/// </summary>
	public IEnumerator UploadDataTelvotro(string token, byte[] data, Action<string> onProgress, Action<string> onResult)
	{
		// Both error flags are cleared up front. ErrorCode is not cleared, so it keeps an earlier
		// code until a new error replaces it.
		CheckUploadResultError = false;
		CheckUploadResultErrorTelvotro = false;
		ProcessingProgress = 0f;

		if (string.IsNullOrEmpty(token))
		{
			float waited = 0f;
			// Waits while a user is being created, for at most 30 seconds summed from
			// Time.deltaTime. If no creation is running, the loop ends at once and the stored
			// token is read.
			while (CreateUserService.IsCreating && waited < CreateUserWaitSeconds)
			{
				waited += Time.deltaTime;
				yield return null;
			}
			token = CreateUserService.ReadTelvotroToken();
			// Still no token means no user exists. This path sets CheckUploadResultError and
			// returns without calling onProgress or onResult.
			if (string.IsNullOrEmpty(token))
			{
				// 呼び出し側は CheckUploadResultError を見てエラーを出す
				ErrorCode = ErrNoUser;
				CheckUploadResultError = true;
				yield break;
			}
		}

		string server = ExternalDataLoader.GetServerUrl();
		if (server.Length == 0)
		{
			CheckUploadResultErrorTelvotro = true;
			ErrorCode = ErrNoServer;
			onResult(MsgError);
			yield break;
		}

		onProgress(MsgProgress);
		ProcessingProgress = 0.1f;
		// The escaped token goes in the query string, and the save data is the raw POST body.
		WWW www = new WWW(server + "storage/upload?token=" + Uri.EscapeDataString(token), data);
		while (!www.isDone)
		{
			yield return null;
		}
		// 0.5 marks the end of the upload half. UploadComleteTelvotro raises the value to 1.
		ProcessingProgress = 0.5f;

		if (!string.IsNullOrEmpty(www.error))
		{
			CheckUploadResultErrorTelvotro = true;
			setError(ErrUpload, www);
			onResult(MsgError);
			yield break;
		}
		// Success reports the in-progress ID, not a finished one, since the backup is complete
		// only after UploadComleteTelvotro.
		onResult(MsgProgress);
	}

	/// <summary>
	/// アップロード完了を知らせてパスワードをもらう。結果はそのまま出せるメッセージで返す。
	/// </summary>
	public IEnumerator UploadComleteTelvotro(DialogMsgDataList dmdl, string token, Action<string> onProgress, Action<string> onResult)
	{
		CheckUploadCompleteResultErrorTelvotro = false;
		CheckUploadCompleteResultTelvotro = null;

		// An empty token falls back to the stored one without waiting on IsCreating, unlike the
		// upload step.
		if (string.IsNullOrEmpty(token))
		{
			token = CreateUserService.ReadTelvotroToken();
		}
		string server = ExternalDataLoader.GetServerUrl();
		if (server.Length == 0)
		{
			CheckUploadCompleteResultErrorTelvotro = true;
			ErrorCode = ErrNoServer;
			onResult(getMsg(dmdl, MsgError));
			yield break;
		}

		onProgress(MsgProgress);
		WWW www = new WWW(server + "storage/complete?token=" + Uri.EscapeDataString(token), Encoding.UTF8.GetBytes("done"));
		while (!www.isDone)
		{
			yield return null;
		}

		// answer stays null when the request failed. A transport error and a reply without a
		// password line therefore both end in ErrUploadComplete.
		Dictionary<string, string> answer = null;
		if (string.IsNullOrEmpty(www.error))
		{
			answer = CreateUserService.ReadAnswer(www.text);
		}
		if (answer == null || !answer.ContainsKey("password"))
		{
			CheckUploadCompleteResultErrorTelvotro = true;
			setError(ErrUploadComplete, www);
			onResult(getMsg(dmdl, MsgError));
			yield break;
		}
		ProcessingProgress = 1f;

		UploadCompleteResult result = new UploadCompleteResult();
		result.entities.password = answer["password"];
		CheckUploadCompleteResultTelvotro = result;

		// Example: the template "ID {id} / PW {password}", with stored user ID 42 and password
		// abc, becomes "ID 42 / PW abc". When dmdl is null or has no entry, the ID string itself
		// is used as the template.
		string mes = getMsg(dmdl, MsgBackupDone);
		mes = ReplaceIdStr(mes, CreateUserService.ReadUserId());
		mes = ReplacePasswordStr(mes, result.entities.password);
		onResult(mes);
	}

	/// <summary>
	/// IDとパスワードでバックアップの場所を聞き、そこからデータを落とす
	/// </summary>
	public IEnumerator GetDownloadUrlTelvotro(MonoBehaviour runner, string token, string pass, string userId, Action<string> onProgress, Action<string> onResult)
	{
		CheckDownloadUrlResultErrorTelvotro = false;
		CheckDownloadUrlResultTelvotro = null;
		ProcessingProgress = 0f;

		string server = ExternalDataLoader.GetServerUrl();
		if (server.Length == 0)
		{
			CheckDownloadUrlResultErrorTelvotro = true;
			ErrorCode = ErrNoServer;
			onResult(MsgError);
			yield break;
		}

		onProgress(MsgProgress);
		// Both fields are URL-escaped, so characters such as & or = in the password cannot split
		// the form.
		string form = "user_id=" + Uri.EscapeDataString(userId) + "&password=" + Uri.EscapeDataString(pass);
		WWW www = new WWW(server + "storage/url", Encoding.UTF8.GetBytes(form));
		while (!www.isDone)
		{
			yield return null;
		}

		Dictionary<string, string> answer = null;
		if (string.IsNullOrEmpty(www.error))
		{
			answer = CreateUserService.ReadAnswer(www.text);
		}
		if (answer == null || !answer.ContainsKey("url") || !answer.ContainsKey("ticket"))
		{
			CheckDownloadUrlResultErrorTelvotro = true;
			// ServerErrorCode is nonzero only when the WWW error text starts with digits. That
			// case reports the wrong-ID-or-password message, and any other failure reports the
			// generic error.
			setError(ErrDownloadUrl, www);
			// サーバーが断ってきたならIDかパスワードの間違い
			onResult(ServerErrorCode != 0 ? MsgWrongPass : MsgError);
			yield break;
		}
		// Kept in this instance for DownloadComleteTelvotro, so both calls must go through the
		// same DataStorageService.
		downloadTicket = answer["ticket"];
		ProcessingProgress = 0.3f;

		DownloadUrlResult result = new DownloadUrlResult();
		// The returned url is appended to the server URL. Yielding on the nested coroutine holds
		// this one until the download ends.
		yield return runner.StartCoroutine(downloadData(server + answer["url"], result));
		CheckDownloadUrlResultTelvotro = result;
		onResult(MsgProgress);
	}

	private IEnumerator downloadData(string url, DownloadUrlResult result)
	{
		WWW www = new WWW(url);
		while (!www.isDone)
		{
			yield return null;
		}
		// An empty body counts as a failure, the same as a transport error.
		if (!string.IsNullOrEmpty(www.error) || www.bytes == null || www.bytes.Length == 0)
		{
			setError(ErrDownload, www);
			result.CheckDownloadDataResultError = true;
			yield break;
		}
		result.CheckDownloadData = www.bytes;
		ProcessingProgress = 0.8f;
	}

	/// <summary>
	/// ダウンロード完了を知らせる（受付番号はここで使い終わる）
	/// </summary>
	public IEnumerator DownloadComleteTelvotro(string token, string userId, Action<string> onProgress, Action<string> onResult)
	{
		CheckDownloadCompleteResultErrorTelvotro = false;

		string server = ExternalDataLoader.GetServerUrl();
		if (server.Length == 0)
		{
			CheckDownloadCompleteResultErrorTelvotro = true;
			ErrorCode = ErrNoServer;
			onResult(MsgError);
			yield break;
		}

		onProgress(MsgProgress);
		string form = "user_id=" + Uri.EscapeDataString(userId) + "&ticket=" + Uri.EscapeDataString(downloadTicket);
		WWW www = new WWW(server + "storage/downloaded", Encoding.UTF8.GetBytes(form));
		while (!www.isDone)
		{
			yield return null;
		}
		if (!string.IsNullOrEmpty(www.error))
		{
			CheckDownloadCompleteResultErrorTelvotro = true;
			setError(ErrDownloadComplete, www);
			onResult(MsgError);
			yield break;
		}
		ProcessingProgress = 1f;
		onResult(MsgRestoreDone);
	}

	private void setError(int code, WWW www)
	{
		ErrorCode = code;
		// Example: an error of "404 Not Found" stores 404, while an error text that has no leading
		// digits stores 0.
		ServerErrorCode = getStatus(www.error);
		Debug.Log("DataStorageService : error " + code + " " + www.error);
	}

	/// <summary>
	/// エラー文字列の先頭のステータス番号（"403 Forbidden" なら 403）。無ければ0。
	/// </summary>
	private static int getStatus(string error)
	{
		if (string.IsNullOrEmpty(error))
		{
			return 0;
		}
		// Example: "403 Forbidden" stops at the space with i = 3 and gives 403. Text that starts
		// with a letter leaves i at 0, the parse fails, and the result is 0.
		int i = 0;
		while (i < error.Length && char.IsDigit(error[i]))
		{
			i++;
		}
		int status = 0;
		int.TryParse(error.Substring(0, i), out status);
		return status;
	}

	private static string getMsg(DialogMsgDataList dmdl, string id)
	{
		// With no message table, or no entry for the id, the ID itself is returned instead of a
		// message.
		if (dmdl == null)
		{
			return id;
		}
		DialogMsgData data = dmdl.getData(id);
		return data != null ? data.Msg : id;
	}
}
