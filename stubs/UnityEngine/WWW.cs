// Stand-in for Unity's UnityEngine.WWW, WWWForm and AssetBundle (Unity 4.x API): file:// URLs read the
// file; http(s):// URLs make a real request with HttpClient in the background (isDone polls it).
// An AssetBundle file holds the plain asset form; its mainAsset is read like a Resources asset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient();

		readonly string requestUrl;
		Task task;
		byte[] data;
		string err;
		Dictionary<string, string> headersIn = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		AssetBundle bundle;
		bool bundleRead;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			requestUrl = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
				string path = url.Substring("file://".Length);
				if (File.Exists(path)) data = File.ReadAllBytes(path);
				else err = "Couldn't open file " + path;
			} else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) {
				task = Request(url, postData, headers);
			} else err = "<url> malformed";
		}

		async Task Request(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try {
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) req.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (var h in headers)
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) {
							req.Content.Headers.Remove(h.Key);
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
				using (HttpResponseMessage res = await http.SendAsync(req).ConfigureAwait(false)) {
					byte[] body = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					var hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					hs["STATUS"] = "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
					foreach (var h in res.Headers.Concat(res.Content.Headers)) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					headersIn = hs;
					data = body;
					if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			} catch (Exception e) {
				data = new byte[0];
				err = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		public string url { get { return requestUrl; } }
		public bool isDone { get { return task == null || task.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? err : null; } }
		public Dictionary<string, string> responseHeaders { get { return isDone ? headersIn : new Dictionary<string, string>(); } }

		public byte[] bytes {
			get {
				if (!isDone) { Debug.LogError("WWW is not ready downloading yet"); return new byte[0]; }
				return data ?? new byte[0];
			}
		}

		public string text { get { return isDone ? Encoding.UTF8.GetString(bytes) : ""; } }

		// The same AssetBundle each time; null when the download failed or is not a bundle.
		public AssetBundle assetBundle {
			get {
				if (!isDone || err != null || data == null) return null;
				if (!bundleRead) {
					bundleRead = true;
					string name = Path.GetFileNameWithoutExtension(requestUrl.Split('?')[0]);
					Object main = AssetReader.ReadBytes(data, name, requestUrl);
					if (main == null) Debug.LogError("The asset bundle '" + requestUrl + "' can't be loaded");
					else bundle = new AssetBundle(main);
				}
				return bundle;
			}
		}

		// Frees the downloaded data.
		public void Dispose() { data = null; bundle = null; }
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();
		readonly string boundary = "----UnityWWWForm" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
		}

		public Dictionary<string, string> headers {
			get {
				var h = new Dictionary<string, string>();
				h["Content-Type"] = files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + boundary + "\"";
				return h;
			}
		}

		// url-encoded with fields only, multipart/form-data once binary data is added.
		public byte[] data {
			get {
				if (files.Count == 0)
					return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
				var ms = new MemoryStream();
				Action<string> put = s => { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
				foreach (var f in fields)
					put("--" + boundary + "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\nContent-disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
				foreach (var f in files) {
					put("--" + boundary + "\r\nContent-Type: " + f.Item4 + "\r\nContent-disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item3 + "\"\r\n\r\n");
					ms.Write(f.Item2, 0, f.Item2.Length);
					put("\r\n");
				}
				put("--" + boundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}

	public sealed class AssetBundle : Object
	{
		Object main;

		internal AssetBundle(Object mainAsset) { main = mainAsset; name = mainAsset.name; }

		public Object mainAsset { get { return destroyed ? null : main; } }

		// true also destroys the objects loaded from the bundle.
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (destroyed) return;
			if (unloadAllLoadedObjects && main) main.DestroyNow();
			main = null;
			DestroyNow();
		}
	}
}
