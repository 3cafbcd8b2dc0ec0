using System;
using UnityEngine;

/// <summary>
/// Marks a player whose shots come from the user's swipes.
/// </summary>
[Serializable]
public class HitUser : MonoBehaviour
{
}
