// Stand-in for the MoPub ads plugin (MoPub, MoPubInterstitial): no ad is ever filled; each request
// answers "failed" through the requesting view's interstitialFailed.
using UnityEngine;
using UnityStandIn;

public static class MoPub
{
	public static void reportApplicationOpen(string appId) { Debug.Log("MoPub stand-in: application open reported"); }
}

public class MoPubInterstitial
{
	static MoPubInterstitial current;
	readonly string adUnitId;
	readonly MonoBehaviour listener;

	/// <summary>An interstitial for the ad unit; listener receives interstitialLoaded,
	/// interstitialFailed, interstitialExpiredOnShow and the like.</summary>
	public MoPubInterstitial(string adUnitId, MonoBehaviour listener)
	{
		this.adUnitId = adUnitId;
		this.listener = listener;
		current = this;
	}

	/// <summary>Requests an ad for the current interstitial: none is filled, so it fails at once.</summary>
	public static void prepareAd()
	{
		if (current == null) return;
		Debug.Log("MoPub stand-in: no ad filled for " + current.adUnitId);
		Runtime.Call(current.listener, "interstitialFailed");
	}

	/// <summary>Drops the current interstitial and any request for it.</summary>
	public static void forgetCurrentAds() { current = null; }

	/// <summary>Nothing was loaded, so showing fails at once.</summary>
	public void show()
	{
		Debug.Log("MoPub stand-in: no ad to show for " + adUnitId);
		Runtime.Call(listener, "interstitialExpiredOnShow");
	}
}
