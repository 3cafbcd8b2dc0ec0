using System;
using UnityEngine;

/// <summary>
/// Marks the match entity's game state; match systems require it on the match entity.
/// </summary>
[Serializable]
public class GameState : MonoBehaviour
{
}
