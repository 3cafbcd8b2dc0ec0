using System;
using UnityEngine;

/// <summary>
/// The configuration (skills and looks) of a player entity.
/// </summary>
[Serializable]
public class PlayerConfigComponent : MonoBehaviour
{
	public PlayerConfig playerConfig;
}
