using System;
using UnityEngine;

/// <summary>
/// Tells the game server which player gets the push notifications of this device's token; an
/// empty player id turns them off. The pending-sync flag is cleared once the server has it.
/// </summary>
[Serializable]
public class PushNotificationService
{
	public static void registerUser(string playerId, string token, string language)
	{
		Signal1 success = new Signal1(typeof(bool));
		Signal1 failure = new Signal1(typeof(string));
		Signal1 stfailure = new Signal1(typeof(string));
		success.add(new Action<bool>(delegate(bool saved)
		{
			if (saved)
				App.Instance().storeManager.settingsStore.store("pushNotificationSyncRequired", 0);
		}));
		failure.add(new Action<string>(delegate(string error)
		{
			Debug.Log("PushNotificationService.registerUser failed: " + error);
		}));
		stfailure.add(new Action<string>(delegate(string error)
		{
			Debug.Log("PushNotificationService.registerUser refused: " + error);
		}));
		Server.registerPushNotifications(playerId, token, language, success, failure, stfailure);
	}
}
