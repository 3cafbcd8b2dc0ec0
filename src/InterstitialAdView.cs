/*
 * Wraps a MoPub interstitial shown between screens. prepareAd clears earlier state and requests an
 * ad unit picked by game mode; the callbacks interstitialLoaded, interstitialFailed and
 * interstitialExpired then set the _ready, _failed and _expired flags, and the first two dispatch
 * onInterstitialStatusCompleted so a waiting caller can move on. When the view starts it shows the
 * ad only if one is ready and not expired; every other path, and closing the ad, ends in
 * continueToMenu, which hands control back to the app through endInterstitialAd.
 */
using UnityEngine;
using System;

[Serializable]
public class InterstitialAdView : ViewContainer
{
	private	bool _ready, _failed;
	private	bool _expired;
	private MoPubInterstitial interstitial;
	private String id;
	private bool _isPostPurchaseId;
	/// <summary>
	/// Starts at DateTime.MinValue, so before any request secsSinceInterstitialRequest returns a
	/// very large number.
	/// </summary>
	private DateTime _timeInterstitialRequested = DateTime.MinValue; 
	internal Signal0 _interstitialStatusCompleted;
	/// <summary>
	/// Time.time at request, used to log load latency in whole seconds; the int cast truncates, so
	/// a load after 2.7 s logs 2.
	/// </summary>
	private float requestAdTime;

	public InterstitialAdView(App app, StoreManager storeManager)
	{
		this.app = app;
		// The view starts disabled.
		enabled = false;
		_failed = false;
		_expired = false;
		_interstitialStatusCompleted = new Signal0();
	}

	public override Signal0 onInterstitialStatusCompleted
	{
		get
		{
			// Also created lazily, so the getter never returns null even if the field was cleared.
			if (_interstitialStatusCompleted == null)
				_interstitialStatusCompleted = new Signal0();
			return _interstitialStatusCompleted;
		}
	}

	public override bool isPostPurchaseId
	{
		get
		{
			return _isPostPurchaseId;
		}
	}

	public override float secsSinceInterstitialRequest()
	{
		return Convert.ToSingle((DateTime.UtcNow - _timeInterstitialRequested).TotalSeconds);
	}

	public override void handleBackButton()
	{
	}

	public override bool ready()
	{
		return _ready;
	}
	
	public override bool failed()
	{
		return _failed;
	}

	public override void prepareAd(string gameMode)
	{
		// Clear the ready and failed flags and drop any earlier ad before asking for a new one, so
		// a stale ad is never shown and an earlier failure does not count against this request.
		_ready = false;
		_failed = false;
		MoPubInterstitial.forgetCurrentAds();

		if(tk2dSystem.CurrentPlatform == "4x"){
			// Picks the ad unit by game mode; daily reuses the exhibition unit, and an unknown
			// mode keeps the id from the previous request.
			switch (gameMode)
			{
				case "practice":
					id = "YOUR_MOPUB_PRACTICE_AD_UNIT_ID";
					break;
				case "tour":
					id = "YOUR_MOPUB_TOUR_AD_UNIT_ID";
					break;
				case "exhibition":
					id = "YOUR_MOPUB_EXHIBITION_AD_UNIT_ID";
					break;
				case "daily":
					id = "YOUR_MOPUB_EXHIBITION_AD_UNIT_ID";
					break;
				default:
					break;
					
			}
		}
		else{
			switch (gameMode)	
			{
				case "practice":
					id = "YOUR_MOPUB_PRACTICE_AD_UNIT_ID";
					break;
				case "tour":
					id = "YOUR_MOPUB_TOUR_AD_UNIT_ID";
					break;
				case "exhibition":
					id = "YOUR_MOPUB_EXHIBITION_AD_UNIT_ID";
					break;
				case "daily":
					id = "YOUR_MOPUB_EXHIBITION_AD_UNIT_ID";
					break;
				default:
					break;
					
			}
		}
		GAManager.logInterstitial("Interstitial_RequestAd");
		requestAdTime = Time.time;
		interstitial = new MoPubInterstitial(id, this);
		MoPubInterstitial.prepareAd();
		// secsSinceInterstitialRequest measures from this moment, taken after the ad was asked
		// for.
		_timeInterstitialRequested = DateTime.UtcNow;

	}

	public override void stopPrepareAd()
	{
		_ready = false;
		if (interstitial != null)
			MoPubInterstitial.forgetCurrentAds();
	}

	public override void interstitialLoaded()
	{
		GAManager.logInterstitial("Interstitial_RequestSuccess", (int)(Time.time - requestAdTime));
		AdjustManager.TrackEvent("YOUR_ADJUST_RECEIVE_AD_EVENT_TOKEN");
		_ready = true;
		// prepared is cleared by prepare and set here when an ad arrives.
		prepared = true;
		_expired = false;

		onInterstitialStatusCompleted.dispatch();
	}

	public override void interstitialFailed()
	{
		GAManager.logInterstitial("Interstitial_RequestFailed", (int)(Time.time - requestAdTime));
		// prepareAd clears it again for the next request.
		_failed = true;
		onInterstitialStatusCompleted.dispatch();
	}

	public override void prepare()
	{
		base.prepare();
		prepared = false;
	}

	public override void start()
	{
		base.start();

		// Expiry is checked before readiness, since an ad that loaded and then expired still has
		// _ready set.
		if (_expired)
		{
			GAManager.logInterstitial("Interstitial_Show_FailedExpired");
			continueToMenu();
		}
		else if (_ready)
		{
			if (interstitial != null)
			{
				GAManager.logInterstitial("Interstitial_Show_Request");
				interstitial.show();
			}
			else
			{
				GAManager.logInterstitial("Interstitial_Show_FailedNotReady");
				continueToMenu();
			}
		}
		else
		{
			GAManager.logInterstitial("Interstitial_Show_FailedNotReady");
			continueToMenu();
		}
	}

	public override void interstitialExpired()
	{
		GAManager.logInterstitial("Interstitial_Expired");
		_expired = true;
	}
	
	public override void interstitialExpiredOnShow()
	{
		GAManager.logInterstitial("Interstitial_Show_Failed");
		// Unlike interstitialExpired, this happens during show, so the view leaves at once.
		_expired = true;
		continueToMenu();
	}

	public override void interstitialClosing()
	{
		GAManager.logInterstitial("Interstitial_Show_Success");
		continueToMenu();
	}

	private void continueToMenu()
	{
        app.endInterstitialAd();
    }

	public override void stop()
	{
		base.stop();
	}

	public override void dispose()
	{
		// Drops the ad reference and all status listeners before destroying the GameObject.
		if (interstitial != null)
			interstitial = null;
		if(_interstitialStatusCompleted!=null)
			_interstitialStatusCompleted.removeAll();
		
		Destroy(gameObject);
	}

	public override void initialized(){
		Debug.Log("InterstiVIEW initilazed");
	}
}
