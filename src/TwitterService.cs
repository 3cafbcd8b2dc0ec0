using System;
using UnityEngine;

/// <summary>
/// Posting screenshots to Twitter. No Twitter account is set up on this device, so posting is
/// never possible and callers show their "cannot post" message.
/// </summary>
[Serializable]
public class TwitterService
{
	public virtual bool canPostScreenshotToTwitter()
	{
		return false;
	}

	/// <summary>Nothing is posted; the caller's callback method is sent at once.</summary>
	public virtual void postScreenshotToTwitter(string message, string url, string callbackGameObjectName, string callbackMethodName)
	{
		Debug.Log("TwitterService: cannot post \"" + message + "\"");
		GameObject callback = GameObject.Find(callbackGameObjectName);
		if (callback != null)
			callback.SendMessage(callbackMethodName);
	}
}
