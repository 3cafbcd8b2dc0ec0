using System;
using UnityEngine;

/// <summary>
/// An entity's on-screen part; visible says whether it is shown.
/// </summary>
[Serializable]
public class STDisplay : MonoBehaviour
{
	public bool visible = true;
}
