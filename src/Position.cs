using System;
using UnityEngine;

/// <summary>
/// An entity's place on the court, in feet: x across, y along (the net at 0), z up.
/// </summary>
[Serializable]
public class Position : MonoBehaviour
{
	public Point3d point = new Point3d();
}
