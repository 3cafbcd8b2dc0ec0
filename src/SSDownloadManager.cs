using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fetches a URL with the given headers and hands the finished WWW to the callback on a later
/// frame, whether or not it failed.
/// </summary>
[Serializable]
public class SSDownloadManager
{
	[NonSerialized]
	private static SSDownloadManager instance;

	[NonSerialized]
	private MonoBehaviour runner;

	public static SSDownloadManager Instance()
	{
		if (instance == null)
			instance = new SSDownloadManager();
		return instance;
	}

	public virtual void Download(string url, Action<WWW> done, Hashtable headers)
	{
		if (runner == null)
		{
			runner = new GameObject("SSDownloadManager").AddComponent<CoroutineRunner>();
			UnityEngine.Object.DontDestroyOnLoad(runner);
		}
		runner.StartCoroutine(fetch(url, done, headers));
	}

	private IEnumerator fetch(string url, Action<WWW> done, Hashtable headers)
	{
		WWW www = new WWW(url, null, headers);
		yield return www;
		done(www);
	}
}
