using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes what is marked with the heartbeat T (the court quad's CourtQuadHeartbeat, the pause
/// button's PauseButtonHeartbeat) pulse while it is visible: its scale swells and shrinks by up to
/// amplitude once a period. It stops, at its own size, when the MessageBus's partialCleanup is sent.
/// </summary>
[Serializable]
public class HeartbeatSystem<T> : MonoBehaviour where T : Component
{
	[NonSerialized]
	public const double period = 1;
	[NonSerialized]
	public const double amplitude = 0.05;

	private MessageBus messageBus;
	private Engine engine;
	public List<STDisplay> displays = new List<STDisplay>();
	private double time;

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
		messageBus.partialCleanup.add(new Action(stop));
	}

	public virtual void Start()
	{
		foreach (T heartbeat in engine.entityParent.GetComponentsInChildren<T>())
		{
			STDisplay display = heartbeat.GetComponent<STDisplay>();
			if (display)
				displays.Add(display);
		}
	}

	public virtual void OnDestroy()
	{
		if (messageBus != null)
			messageBus.partialCleanup.remove(new Action(stop));
	}

	public virtual void Update()
	{
		time += Time.deltaTime;
		float scale = (float)(1 + amplitude * Math.Sin(2 * Math.PI * time / period));
		for (int i = 0; i < displays.Count; i++)
			if (displays[i].visible)
				displays[i].transform.localScale = new Vector3(scale, scale, 1);
	}

	public virtual void stop()
	{
		for (int i = 0; i < displays.Count; i++)
			displays[i].transform.localScale = Vector3.one;
		enabled = false;
	}
}
