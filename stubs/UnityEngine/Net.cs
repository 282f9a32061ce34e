// Stand-in of the Unity engine (UnityEngine): WWW and WWWForm doing real HTTP (a request is done before the
// constructor returns), asset bundles made from the downloaded bytes, Caching in memory, TextAsset, Hash128
// and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false });
		private AssetBundle bundle;

		private readonly string url;
		private byte[] bytes = new byte[0];
		public string error { get; private set; }
		public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
		public bool isDone { get; private set; }
		public override bool keepWaiting { get { return !isDone; } }

		public WWW(string url)
		{
			this.url = url;
			Send(null, null);
		}
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Send(postData, headers);
		}
		private WWW(string url, byte[] cached)
		{
			this.url = url;
			bytes = cached;
			isDone = true;
		}

		// 本文があれば POST。ヘッダの名前は Unity と同じく大文字にする
		private void Send(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (request.Content != null && h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
						{
							request.Content.Headers.Remove("Content-Type");
							request.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value);
						}
						else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
				using (HttpResponseMessage response = client.Send(request))
				{
					using (MemoryStream body = new MemoryStream())
					{
						response.Content.ReadAsStream().CopyTo(body);
						bytes = body.ToArray();
					}
					foreach (var h in response.Headers.Concat(response.Content.Headers))
						responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			isDone = true;
		}

		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return new Texture2D(8, 8) { name = url }; } }
		public AssetBundle assetBundle
		{
			get
			{
				if (ReferenceEquals(bundle, null) && error == null) bundle = new AssetBundle(bytes) { name = url };
				return bundle;
			}
		}

		public void Dispose() { }

		// キャッシュにあればダウンロードしない
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc)
		{
			// The crc argument is ignored, and the cache lives only in memory for this process;
			// Unity checks a non-zero CRC and keeps cached bundles on disk.
			byte[] cached = Caching.Get(url, hash);
			if (cached != null) return new WWW(url, cached);
			WWW www = new WWW(url);
			if (www.error == null) Caching.Put(url, hash, www.bytes);
			return www;
		}
	}

	// data は "k=v&k2=v2" (名前も値も Uri.EscapeDataString で)
	public class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
		}
	}

	// 置き換えのアセットバンドルはテキストのファイル: 中身のアセットの名前が1行に1つ (TextAsset ならファイル全体がその text)
	public class AssetBundle : Object
	{
		private readonly byte[] bytes;
		internal AssetBundle(byte[] bytes) { this.bytes = bytes; }

		public string[] GetAllAssetNames()
		{
			return Encoding.UTF8.GetString(bytes).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
		}

		// 絵や音は名前だけの空の物
		public T LoadAsset<T>(string name) where T : Object
		{
			Object asset = typeof(T) == typeof(TextAsset) ? new TextAsset(bytes) : (Object)Activator.CreateInstance(typeof(T), true);
			asset.name = name;
			return (T)asset;
		}
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return new AssetBundleRequest { asset = LoadAsset<T>(name) }; }

		/// <summary>
		/// The unloadAllLoadedObjects argument is ignored, so assets already loaded from the bundle
		/// stay alive; Unity destroys them when it is true.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public class TextAsset : Object
	{
		private readonly byte[] data;
		private TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public string text { get { return Encoding.UTF8.GetString(data); } }
	}

	public struct Hash128
	{
		private readonly string hex;
		private Hash128(string hex) { this.hex = hex; }
		public static Hash128 Parse(string hashString) { return new Hash128(hashString.ToLowerInvariant()); }
		public override string ToString() { return hex ?? "00000000000000000000000000000000"; }
		public static bool operator ==(Hash128 a, Hash128 b) { return a.ToString() == b.ToString(); }
		public static bool operator !=(Hash128 a, Hash128 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Hash128 h && h == this; }
		public override int GetHashCode() { return ToString().GetHashCode(); }
	}

	// ダウンロードしたバンドルをメモリに覚える。端末ごと (persistentDataPath ごと) に別
	public static class Caching
	{
		private static readonly Dictionary<string, Dictionary<string, byte[]>> caches = new Dictionary<string, Dictionary<string, byte[]>>();

		public static bool ready { get { return true; } }
		public static int expirationDelay { get; set; } = 12960000;

		private static Dictionary<string, byte[]> Current()
		{
			string path = Application.persistentDataPath;
			if (!caches.TryGetValue(path, out Dictionary<string, byte[]> cache)) caches[path] = cache = new Dictionary<string, byte[]>();
			return cache;
		}
		private static string Key(string url, Hash128 hash) { return url + "#" + hash; }
		internal static byte[] Get(string url, Hash128 hash) { return Current().TryGetValue(Key(url, hash), out byte[] b) ? b : null; }
		internal static void Put(string url, Hash128 hash, byte[] bytes) { Current()[Key(url, hash)] = bytes; }

		public static bool IsVersionCached(string url, Hash128 hash) { return Get(url, hash) != null; }
		public static bool MarkAsUsed(string url, Hash128 hash) { return IsVersionCached(url, hash); }
		public static bool CleanCache()
		{
			Current().Clear();
			return true;
		}
	}

	// Resources フォルダの代わり: ビルド出力の横の Resources/ にファイルがあれば TextAsset。無い絵などは空の物
	public static class Resources
	{
		private static string Find(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
		}

		public static Object Load(string path)
		{
			string file = Find(path);
			return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
		}

		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset) && Find(path) != null) return (T)Load(path);
			// A missing file still yields a blank object named after the path, where Unity's
			// Resources.Load returns null.
			Object blank = (Object)Activator.CreateInstance(typeof(T), true);
			blank.name = Path.GetFileName(path);
			return (T)blank;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
