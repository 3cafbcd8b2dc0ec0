/*
 * Plays one looping clip from Resources/Audio through a single lazily created instance that
 * survives scene loads. It fades the clip in on start and can fade it out on stop. playSound sets
 * the volume to the minimum and raises fadeIn; FixedUpdate then steps the volume each physics tick
 * until it reaches a bound. A finished fade-out stops the source and clears playing.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioManager : MonoBehaviour
{
	[NonSerialized]
	private static AudioManager audioManager;

	private AudioSource audioSource;

	private readonly float maximumVolume;

	private readonly float minimumVolume;

	private bool fadeIn;

	private bool fadeOut;

	private bool playing;

	private AudioManager() : base()
	{
		maximumVolume = 1f;
	}

	private void init()
	{
		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.loop = true;
		fadeIn = false;
		fadeOut = false;
		playing = false;
	}

	public virtual void FixedUpdate()
	{
		if (fadeIn)
		{
			// Each tick adds fixedDeltaTime/2.5, so a full 0-to-1 fade takes 2.5 seconds; at 0.02s
			// per tick that is 0.008 per step, or 125 steps.
			audioSource.volume = audioSource.volume + Time.fixedDeltaTime / 2.5f;
			fadeIn = (audioSource.volume < maximumVolume);
		}
		else
		{
			if (fadeOut)
			{
				audioSource.volume = audioSource.volume - Time.fixedDeltaTime / 2.5f;
				fadeOut = (audioSource.volume > minimumVolume);
				if (!fadeOut)
				{
					audioSource.Stop();
					playing = false;
				}
			}
		}
	}

	public static AudioManager Instance()
	{
		if (audioManager == null)
		{
			GameObject gameObject = new GameObject("AudioManager");
			audioManager = gameObject.AddComponent<AudioManager>();
			// Creating the object here and calling init right after means audioSource exists
			// before any caller can play or stop.
			UnityEngine.Object.DontDestroyOnLoad(audioManager);
			audioManager.init();
		}
		return audioManager;
	}

	public virtual bool isPlaying()
	{
		return playing;
	}

	public virtual void playSound(string fileName)
	{
		// Only a stored value of exactly 1 plays sound, and a missing clip is ignored silently.
		double soundToggle = App.Instance().storeManager.settingsStore.retrieve("soundToggle");
		if (soundToggle == 1)
		{
			AudioClip audioClip = Resources.Load("Audio/" + fileName) as AudioClip;
			if (audioClip != null)
			{
				audioSource.clip = audioClip;
				audioSource.volume = minimumVolume;
				fadeIn = true;
				fadeOut = false;
				playing = true;
				audioSource.Play();
			}
		}
	}

	public virtual void stopSound()
	{
		audioSource.Stop();
		playing = false;
	}

	public virtual void stopWithFadeOut()
	{
		fadeIn = false;
		fadeOut = true;
	}
}
