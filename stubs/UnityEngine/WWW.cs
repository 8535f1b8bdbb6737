// Stand-in for Unity's UnityEngine.WWW and AssetBundle (Unity 4.x API): file:// URLs read the
// file; http(s):// URLs make a real request with HttpClient in the background (isDone polls it).
// An AssetBundle file holds the plain asset form; its mainAsset is read like a Resources asset.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		static readonly HttpClient http = new HttpClient();

		readonly string requestUrl;
		Task task;
		byte[] data;
		string err;
		AssetBundle bundle;
		bool bundleRead;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, byte[] postData)
		{
			requestUrl = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
				string path = url.Substring("file://".Length);
				if (File.Exists(path)) data = File.ReadAllBytes(path);
				else err = "Couldn't open file " + path;
			} else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) {
				task = Request(url, postData);
			} else err = "<url> malformed";
		}

		// Post data goes out as a form, as Unity sends it.
		async Task Request(string url, byte[] postData)
		{
			try {
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) {
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				using (HttpResponseMessage res = await http.SendAsync(req).ConfigureAwait(false)) {
					data = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			} catch (Exception e) {
				data = new byte[0];
				err = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		public string url { get { return requestUrl; } }
		public bool isDone { get { return task == null || task.IsCompleted; } }
		public string error { get { return isDone ? err : null; } }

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
