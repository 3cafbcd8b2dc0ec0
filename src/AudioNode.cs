/*
 * Serializable holder for a single Audio reference, which the constructor sets.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioNode
{
    public Audio audio;

    public AudioNode(Audio _audio)
    {
        audio = _audio;
    }
}
