using System;
using UnityEngine;

/// <summary>
/// While paused is set, the systems leave this entity as it is.
/// </summary>
[Serializable]
public class Pause : MonoBehaviour
{
	public bool paused;
}
