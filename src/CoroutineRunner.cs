using System;
using UnityEngine;

/// <summary>
/// The hidden object on which a service that is no component runs its coroutines: the engine adds
/// no bare MonoBehaviour.
/// </summary>
[Serializable]
public class CoroutineRunner : MonoBehaviour
{
}
