using System;
using UnityEngine;

/// <summary>
/// The racquet a player entity plays with.
/// </summary>
[Serializable]
public class RacquetComponent : MonoBehaviour
{
	public Racquet racquet;
}
