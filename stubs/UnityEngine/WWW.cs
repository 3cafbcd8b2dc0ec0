// Stand-in for the Unity engine: WWW does its HTTP request at once through HttpClient and is done
// when made; file:// reads the file. Its error is set on failure.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		byte[] _bytes = new byte[0];
		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
		public byte[] bytes { get { return _bytes; } }
		public string text { get { return Encoding.UTF8.GetString(_bytes); } }
		public string data { get { return text; } }
		/// <summary>
		/// Every read gives a new blank 2x2 texture named after the url, where Unity decodes the
		/// downloaded image.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(2, 2) { name = url }; } }
		public AssetBundle assetBundle { get; private set; }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			var h = new Dictionary<string, string>();
			if (headers != null) foreach (DictionaryEntry e in headers) h[e.Key.ToString()] = Convert.ToString(e.Value);
			Fetch(url, postData, h);
		}

		void Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("file://"))
				{
					string path = url.Substring("file://".Length);
					if (!File.Exists(path)) { error = "Couldn't open file " + path; return; }
					_bytes = File.ReadAllBytes(path);
					return;
				}
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) request.Content = new ByteArrayContent(postData);
				foreach (var kv in headers)
					if (!request.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && request.Content != null)
					{
						request.Content.Headers.Remove(kv.Key);
						request.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
					}
				using (HttpResponseMessage response = client.SendAsync(request).GetAwaiter().GetResult())
				{
					_bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					responseHeaders["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (var hd in response.Headers.Concat(response.Content.Headers))
						responseHeaders[hd.Key.ToUpperInvariant()] = string.Join(", ", hd.Value);
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		/// <summary>Fetches a bundle (through the cache of that version) and gives it as an AssetBundle.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			WWW www = new WWW(url);
			if (www.error == null)
			{
				www.assetBundle = new AssetBundle { name = url, data = www.bytes };
				Caching.cached.Add(url + "#" + version);
			}
			return www;
		}
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
		/// <summary>
		/// Does nothing here; Unity's Dispose aborts the request and frees its data.
		/// </summary>
		public void Dispose() { }
	}

	/// <summary>A downloaded bundle: its bytes; assets loaded from it are blank objects of their type.</summary>
	public class AssetBundle : Object
	{
		internal byte[] data;
		public Object Load(string assetName) { return Resources.Load(assetName); }
		public Object Load(string assetName, Type type) { return Resources.Load(assetName, type); }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
