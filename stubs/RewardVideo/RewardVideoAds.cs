// Stand-in for the reward-video ad SDK: no video is ever filled; each request answers "not loaded"
// at once, and there is never a video to show.
using System;
using UnityEngine;

public static class RewardVideoAds
{
	public static void initialize() { Debug.Log("Reward video stand-in: initialised"); }

	/// <summary>Requests a video; onLoaded hears whether one was filled (never).</summary>
	public static void request(Action<bool> onLoaded)
	{
		Debug.Log("Reward video stand-in: no video filled");
		onLoaded(false);
	}

	/// <summary>Shows the loaded video; onFinished hears whether it was watched to the end. Nothing
	/// is ever loaded, so it ends unwatched at once.</summary>
	public static void show(Action<bool> onFinished)
	{
		Debug.Log("Reward video stand-in: no video to show");
		onFinished(false);
	}
}
