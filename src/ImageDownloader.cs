using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads images by URL and keeps them until clearCache. Every arrival is broadcast through
/// onImageLoaded with the image id (see imageId) and the texture; a failed download sends nothing.
/// </summary>
[Serializable]
public class ImageDownloader
{
	[NonSerialized]
	public static readonly Signal2 onImageLoaded = new Signal2(typeof(string), typeof(Texture2D));

	[NonSerialized]
	private static readonly Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();

	[NonSerialized]
	private static readonly List<string> loading = new List<string>();

	[NonSerialized]
	private static MonoBehaviour runner;

	/// <summary>The id an image is announced under: its URL without query or fragment.</summary>
	public static string imageId(string url)
	{
		if (string.IsNullOrEmpty(url))
			return string.Empty;
		int end = url.IndexOfAny(new char[] { '?', '#' });
		return end < 0 ? url : url.Substring(0, end);
	}

	/// <summary>A cached image is announced at once; otherwise on the frame after it arrives.</summary>
	public static void loadImage(string url)
	{
		if (string.IsNullOrEmpty(url))
			return;
		string id = imageId(url);
		if (cache.ContainsKey(id))
		{
			onImageLoaded.dispatch(id, cache[id]);
			return;
		}
		if (loading.Contains(id))
			return;
		loading.Add(id);
		if (runner == null)
		{
			runner = new GameObject("ImageDownloader").AddComponent<CoroutineRunner>();
			UnityEngine.Object.DontDestroyOnLoad(runner);
		}
		runner.StartCoroutine(download(url, id));
	}

	private static IEnumerator download(string url, string id)
	{
		WWW www = new WWW(url);
		yield return www;
		loading.Remove(id);
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("ImageDownloader: " + url + " failed: " + www.error);
			yield break;
		}
		cache[id] = www.texture;
		onImageLoaded.dispatch(id, cache[id]);
	}

	public static void clearCache()
	{
		cache.Clear();
	}
}
