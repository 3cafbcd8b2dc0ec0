using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Reward videos over the reward-video SDK. A request not filled within rewardVideoRequestTimeoutSecs
/// ends as not filled; a video watched to the end gives rewardVideoEnergyRegenerateFactor energy and
/// marks isRewardVideoShown.
/// </summary>
[Serializable]
public class RewardVideoService
{
	private App app;

	private bool initialized;

	private Coroutine requestTimeout;

	public RewardVideoService(App app)
	{
		this.app = app;
	}

	public virtual void initializeRewardVideoSDK()
	{
		if (initialized)
			return;
		initialized = true;
		RewardVideoAds.initialize();
	}

	public virtual void requestAndShowRewardVideo()
	{
		initializeRewardVideoSDK();
		requestTimeout = app.StartCoroutine(requestTimeoutCR((float)app.storeManager.configStore.retrieve("rewardVideoRequestTimeoutSecs")));
		RewardVideoAds.request(rewardVideoLoaded);
	}

	private IEnumerator requestTimeoutCR(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		requestTimeout = null;
		GAManager.logRewardedVideoResult("NotFilled");
	}

	/// <summary>An answer after the timeout is dropped.</summary>
	private void rewardVideoLoaded(bool loaded)
	{
		if (requestTimeout == null)
			return;
		app.StopCoroutine(requestTimeout);
		requestTimeout = null;
		if (loaded)
			RewardVideoAds.show(rewardVideoFinished);
		else
			GAManager.logRewardedVideoResult("NotFilled");
	}

	private void rewardVideoFinished(bool completed)
	{
		GAManager.logRewardedVideoResult(completed ? "Completed" : "Skipped");
		if (!completed)
			return;
		app.storeManager.settingsStore.store("isRewardVideoShown", 1);
		app.storeManager.energyManagerService.addEnergy(app.storeManager.configStore.retrieve("rewardVideoEnergyRegenerateFactor"));
	}
}
