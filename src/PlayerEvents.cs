using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One-frame flags that drive a player's state changes. Systems raise a flag and the systems that
/// react clear it, by reset or by setting it back.
/// </summary>
[Serializable]
public class PlayerEvents : MonoBehaviour
{
	public bool startServe;
	public bool prepareServe;
	public bool prepareReceiveServe;
	public bool tossBall;
	public bool releaseBall;
	public bool swingRacquet;
	public bool setRunTargetHitting;
	public bool resetRunTargetHitting;
	public bool setRunTargetWaiting;
	public bool pointFinished;
	public bool pointWon;
	public bool pointLost;
	public bool matchWon;
	public bool matchLost;

	/// <summary>
	/// Clears every flag.
	/// </summary>
	public virtual void reset()
	{
		foreach (FieldInfo field in typeof(PlayerEvents).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			if (field.FieldType == typeof(bool))
				field.SetValue(this, false);
	}

	/// <summary>
	/// Sets the flag of that name, for events named at run time (a Reaction's eventName). An
	/// unknown name logs an error and changes nothing.
	/// </summary>
	public virtual void setEventStatus(string eventName, bool status)
	{
		FieldInfo field = typeof(PlayerEvents).GetField(eventName ?? string.Empty, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
		if (field == null || field.FieldType != typeof(bool))
		{
			UnityEngine.Debug.LogError("PlayerEvents has no event " + eventName);
			return;
		}
		field.SetValue(this, status);
	}
}
