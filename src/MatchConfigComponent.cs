using System;
using UnityEngine;

/// <summary>
/// The configuration of the match the entity belongs to.
/// </summary>
[Serializable]
public class MatchConfigComponent : MonoBehaviour
{
	public MatchConfig matchConfig;
}
