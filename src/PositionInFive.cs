using System;
using UnityEngine;

/// <summary>
/// Where the ball will be a few frames ahead, and its velocity there, so players can react to it.
/// </summary>
[Serializable]
public class PositionInFive : MonoBehaviour
{
	public Point3d point = new Point3d();
	public Vector3d velocity = new Vector3d();
}
