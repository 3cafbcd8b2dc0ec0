using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the court quad pulse while it is visible: its scale swells and shrinks by up to amplitude once a
/// period. It stops, at its own size, when the MessageBus's partialCleanup is sent.
/// </summary>
[Serializable]
public class CourtQuadHeartbeatSystem : MonoBehaviour
{
	[NonSerialized]
	public const double period = 1;
	[NonSerialized]
	public const double amplitude = 0.05;

	private MessageBus messageBus;
	private Engine engine;
	public List<CourtQuadHeartbeatNode> nodeList = new List<CourtQuadHeartbeatNode>();
	private double time;

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
		messageBus.partialCleanup.add(new Action(stop));
	}

	public virtual void Start()
	{
		foreach (CourtQuadHeartbeat heartbeat in engine.entityParent.GetComponentsInChildren<CourtQuadHeartbeat>())
		{
			CourtQuadHeartbeatNode node = new CourtQuadHeartbeatNode();
			node.heartbeat = heartbeat;
			node.display = heartbeat.GetComponent<STDisplay>();
			if (node.display)
				nodeList.Add(node);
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
		for (int i = 0; i < nodeList.Count; i++)
			if (nodeList[i].display.visible)
				nodeList[i].display.transform.localScale = new Vector3(scale, scale, 1);
	}

	public virtual void stop()
	{
		for (int i = 0; i < nodeList.Count; i++)
			nodeList[i].display.transform.localScale = Vector3.one;
		enabled = false;
	}
}
