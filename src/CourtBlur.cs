using System;
using UnityEngine;

/// <summary>
/// Marks the court entity that is blurred behind the end-of-match screens.
/// </summary>
[Serializable]
public class CourtBlur : MonoBehaviour
{
}
