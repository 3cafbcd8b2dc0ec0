/*
 * Pairs a clip with its AudioSource, plus further clips in next.
 */
using UnityEngine;

[System.Serializable]
public class SoundWrapper : ScriptableObject
{
    public AudioClip audioClip;
    public AudioSource audioSource;
    public AudioClip[] next;
}
