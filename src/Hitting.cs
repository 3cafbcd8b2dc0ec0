using System;
using UnityEngine;

/// <summary>
/// The player's next shot: the ground point it aims at, and whether it is a drop shot.
/// </summary>
[Serializable]
public class Hitting : MonoBehaviour
{
	public Point3d target = new Point3d();
	public bool dropShot;
}
