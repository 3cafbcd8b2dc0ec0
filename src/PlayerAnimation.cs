using System;
using UnityEngine;

/// <summary>
/// The animation the player shows (label) and the pose to hold while waiting for the ball
/// (waitLabel).
/// </summary>
[Serializable]
public class PlayerAnimation : MonoBehaviour
{
	public string label = "wait";
	public string waitLabel = "wait";
}
