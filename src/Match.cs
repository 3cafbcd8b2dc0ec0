using System;
using UnityEngine;

/// <summary>
/// Marks the match entity, which carries the point state, participants, events and configuration.
/// </summary>
[Serializable]
public class Match : MonoBehaviour
{
}
