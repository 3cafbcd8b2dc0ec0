using System;
using UnityEngine;

/// <summary>
/// Plays an entity's sound effects at the match volume.
/// </summary>
[Serializable]
public class Audio : MonoBehaviour
{
	/// <summary>From 0 (silent) to 1.</summary>
	public double volume = 1;

	/// <summary>
	/// Plays the clip once over the entity's AudioSource, added on first use. A null clip is
	/// ignored.
	/// </summary>
	public virtual void play(AudioClip clip)
	{
		if (clip == null)
			return;
		AudioSource source = GetComponent<AudioSource>();
		if (source == null)
			source = gameObject.AddComponent<AudioSource>();
		source.PlayOneShot(clip, (float)volume);
	}
}
