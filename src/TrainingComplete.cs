using System;
using UnityEngine;

/// <summary>
/// The popup that marks a finished training level.
/// </summary>
[Serializable]
public class TrainingComplete : MonoBehaviour
{
}
