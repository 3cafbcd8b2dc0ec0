using System;
using UnityEngine;

/// <summary>
/// Marks the entity that shows the running score during the match.
/// </summary>
[Serializable]
public class Scoreboard : MonoBehaviour
{
}
