using System;
using System.Collections;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Downloads the promotions list (promos.json under AppConfig.staticConfigsDomain(), a JSON array
/// of promos) when it changed since the given time, and replaces the promo store's promos with it.
/// promosComplete also fires when nothing changed; promosFailed when the download fails.
/// </summary>
[Serializable]
public class PromoService
{
	private PromoStore promoStore;

	public readonly Signal0 promosComplete = new Signal0();
	public readonly Signal0 promosFailed = new Signal0();

	[NonSerialized]
	private static MonoBehaviour runner;

	public PromoService(PromoStore promoStore)
	{
		this.promoStore = promoStore;
	}

	public virtual void getPromos(DateTime since)
	{
		if (runner == null)
		{
			runner = new GameObject("PromoService").AddComponent<CoroutineRunner>();
			UnityEngine.Object.DontDestroyOnLoad(runner);
		}
		runner.StartCoroutine(download(since));
	}

	private IEnumerator download(DateTime since)
	{
		Hashtable headers = new Hashtable();
		headers["If-Modified-Since"] = httpDate.mt(since);
		WWW www = new WWW(AppConfig.staticConfigsDomain() + "promos.json", null, headers);
		yield return www;
		string status;
		www.responseHeaders.TryGetValue("STATUS", out status);
		if (status != null && status.Contains(" 304"))
		{
			promosComplete.dispatch();
			yield break;
		}
		JSONNode list = null;
		if (string.IsNullOrEmpty(www.error))
		{
			try
			{
				list = JSON.Parse(www.text);
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}
		if (list == null || list.AsArray == null)
		{
			Debug.Log("PromoService: promos could not be downloaded: " + www.error);
			promosFailed.dispatch();
			yield break;
		}
		promoStore.clear();
		foreach (JSONNode node in list.Children)
			promoStore.store(new Promo(node));
		promosComplete.dispatch();
	}
}
