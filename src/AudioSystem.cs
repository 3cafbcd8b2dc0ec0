using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps every entity's Audio at the match volume: the configured one at the start, then each
/// value setVolume is given (the messenger's changedVolume).
/// </summary>
[Serializable]
public class AudioSystem : MonoBehaviour
{
	private MessageBus messageBus;
	private Engine engine;
	public List<AudioNode> nodeList = new List<AudioNode>();
	public double volume = 1;

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
		MatchConfigComponent config = engine.entityParent.GetComponentInChildren<MatchConfigComponent>();
		if (config && config.matchConfig != null)
			volume = config.matchConfig.initialVolume;
	}

	public virtual void Start()
	{
		foreach (Audio audio in engine.entityParent.GetComponentsInChildren<Audio>())
			nodeList.Add(new AudioNode(audio));
		setVolume(volume);
	}

	public virtual void setVolume(double volume)
	{
		this.volume = Math.Max(0, Math.Min(1, volume));
		for (int i = 0; i < nodeList.Count; i++)
			nodeList[i].audio.volume = this.volume;
	}
}
