using System;
using UnityEngine;

/// <summary>
/// Marks an object whose sprites take a colour. LoginSelection keeps a reference to one and sets
/// nothing on it.
/// </summary>
[Serializable]
public class ColorComponent : MonoBehaviour
{
}
