using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The device's notifications: the push token (none on a device without a push service), the
/// payloads of notifications received and not yet read, and the local notifications scheduled.
/// </summary>
[Serializable]
public class PushNotificationManager
{
	private App app;

	/// <summary>The device's push token; null while the device has none.</summary>
	public string token;

	private List<string> received = new List<string>();

	/// <summary>The scheduled local notifications: kind, seconds from scheduling, repeat seconds (0 for none).</summary>
	public readonly List<object[]> scheduled = new List<object[]>();

	public PushNotificationManager(App app)
	{
		this.app = app;
	}

	/// <summary>A notification arrived with its payload; the app is told to read it by a message
	/// to its object, as the device's plug-in does (what the handler throws is logged).</summary>
	public virtual void notificationReceived(string data)
	{
		received.Add(data);
		app.gameObject.SendMessage("pushNotificationOnInvokeRecieved", string.Empty);
	}

	/// <summary>The payloads received since the last call, or null when there are none.</summary>
	public virtual List<string> getNotifications()
	{
		if (received.Count == 0)
			return null;
		List<string> list = received;
		received = new List<string>();
		return list;
	}

	/// <summary>On unless the player turned notifications off.</summary>
	public virtual bool IsNotificationsEnabled()
	{
		SettingsStore settingsStore = app.storeManager.settingsStore;
		return !settingsStore.Contains("pushNotificationStatus") || settingsStore.retrieve("pushNotificationStatus") == 1;
	}

	public virtual void setNotificationsEnabled(bool enabled)
	{
		app.storeManager.settingsStore.store("pushNotificationStatus", enabled ? 1 : 0);
		if (!enabled)
			scheduled.Clear();
	}

	public virtual void scheduledNotification(LocalUTNotification notification, int delaySeconds)
	{
		scheduledNotification(notification, delaySeconds, 0);
	}

	/// <summary>Replaces an earlier one of the same kind.</summary>
	public virtual void scheduledNotification(LocalUTNotification notification, int delaySeconds, int repeatSeconds)
	{
		scheduled.RemoveAll(n => (LocalUTNotification)n[0] == notification);
		scheduled.Add(new object[] { notification, delaySeconds, repeatSeconds });
		Debug.Log("Local notification " + notification + " scheduled in " + delaySeconds + " s, repeating every " + repeatSeconds + " s");
	}

	/// <summary>Back in the app: the scheduled notifications no longer apply; they are made anew when it leaves.</summary>
	public virtual void cancelInvalidLocalNotifications()
	{
		scheduled.Clear();
	}
}
