using System;
using UnityEngine;

/// <summary>
/// Reward videos over the ad service. The ad service here never fills a request, so each request
/// ends as not filled and no reward is given.
/// </summary>
[Serializable]
public class RewardVideoService
{
	private App app;

	private bool initialized;

	public RewardVideoService(App app)
	{
		this.app = app;
	}

	public virtual void initializeRewardVideoSDK()
	{
		if (initialized)
			return;
		initialized = true;
		Debug.Log("RewardVideoService: reward videos initialised");
	}

	public virtual void requestAndShowRewardVideo()
	{
		initializeRewardVideoSDK();
		Debug.Log("RewardVideoService: no reward video filled");
		GAManager.logRewardedVideoResult("NotFilled");
	}
}
