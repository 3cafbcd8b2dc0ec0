using System;
using UnityEngine;

/// <summary>
/// A delayed player event: once timeRemaining (seconds) runs out, the PlayerEvents flag named
/// eventName is raised.
/// </summary>
[Serializable]
public class Reaction : MonoBehaviour
{
	public bool isReacting;
	public string eventName;
	public double timeRemaining;
}
