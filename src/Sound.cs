/*
 * Hands out the match's audio clips through a single shared instance, which is created on first
 * use. Every property calls load each time it is read; this class keeps no copy of its own. A
 * caller that plays a clip often can hold on to the returned reference instead of reading the
 * property again.
 */
using System;
using UnityEngine;

/// <summary>
/// The match's sound effects, each loaded once from Resources/Audio under its own name.
/// </summary>
[Serializable]
public class Sound
{
	[NonSerialized]
	private static Sound instance;

	public static Sound Instance()
	{
		if (instance == null)
			instance = new Sound();
		return instance;
	}

	private static AudioClip load(string name)
	{
		// Resources.Load gives null for a path with no asset. The as cast also gives null when the
		// asset there is not an AudioClip.
		return Resources.Load("Audio/" + name, typeof(AudioClip)) as AudioClip;
	}

	public virtual AudioClip TrainingAmbient1 { get { return load("TrainingAmbient1"); } }
	public virtual AudioClip TrainingAmbient2 { get { return load("TrainingAmbient2"); } }
	public virtual AudioClip ParkAmbient { get { return load("ParkAmbient"); } }
	public virtual AudioClip Whoosh { get { return load("Whoosh"); } }
	public virtual AudioClip Ohhh { get { return load("Ohhh"); } }
	public virtual AudioClip PointOver { get { return load("PointOver"); } }
	public virtual AudioClip MaleGruntServe { get { return load("MaleGruntServe"); } }
	public virtual AudioClip FemaleGruntServe { get { return load("FemaleGruntServe"); } }
	public virtual AudioClip MaleGruntLong { get { return load("MaleGruntLong"); } }
	public virtual AudioClip FemaleGruntLong { get { return load("FemaleGruntLong"); } }
	public virtual AudioClip MaleGruntShort { get { return load("MaleGruntShort"); } }
	public virtual AudioClip FemaleGruntShort { get { return load("FemaleGruntShort"); } }
}
