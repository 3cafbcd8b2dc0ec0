using System;
using UnityEngine;

/// <summary>
/// Where the player runs to, and whether the player is running there.
/// </summary>
[Serializable]
public class Running : MonoBehaviour
{
	public Point3d target = new Point3d();
	public bool isRunning;
}
