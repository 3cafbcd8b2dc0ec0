using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Follows a link and reports, through complete, the address it leads to: the redirect target
/// when the answer names one, the link itself otherwise, or defaultUrl when the request fails.
/// </summary>
[Serializable]
public class RedirectUrlFetcher
{
	public readonly Signal1 complete = new Signal1(typeof(string));

	[NonSerialized]
	private static MonoBehaviour runner;

	public virtual void fetch(string url, string defaultUrl)
	{
		if (runner == null)
		{
			runner = new GameObject("RedirectUrlFetcher").AddComponent<CoroutineRunner>();
			UnityEngine.Object.DontDestroyOnLoad(runner);
		}
		runner.StartCoroutine(follow(url, defaultUrl));
	}

	private IEnumerator follow(string url, string defaultUrl)
	{
		WWW www = new WWW(url);
		yield return www;
		string location;
		if (!string.IsNullOrEmpty(www.error))
			location = defaultUrl;
		else if (www.responseHeaders.TryGetValue("LOCATION", out location) && !string.IsNullOrEmpty(location))
			location = location.Trim();
		else
			location = url;
		complete.dispatch(location);
	}
}
