using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places each entity's display where the entity stands on the court, seen from behind the near
/// baseline: court x across the screen, court y up the screen (foreshortened) with the height added,
/// and nearer entities in front. A display's renderer, if it has one, shows only while it is
/// visible. Nothing is drawn here.
/// </summary>
[Serializable]
public class RenderSystem : MonoBehaviour
{
	/// <summary>How much one foot along the court rises on the screen, against one foot of height.</summary>
	[NonSerialized]
	public const double depthScale = 0.5;

	private MessageBus messageBus;
	private Engine engine;
	public List<RenderNode> nodeList = new List<RenderNode>();

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
	}

	public virtual void Start()
	{
		foreach (STDisplay display in engine.entityParent.GetComponentsInChildren<STDisplay>())
		{
			Position position = display.GetComponent<Position>();
			if (position)
				nodeList.Add(new RenderNode(display, position));
		}
	}

	public virtual void Update()
	{
		for (int i = 0; i < nodeList.Count; i++)
		{
			RenderNode node = nodeList[i];
			Point3d point = node.position.point;
			node.display.transform.localPosition = new Vector3((float)point.x, (float)(point.y * depthScale + point.z), (float)point.y);
			Renderer renderer = node.display.GetComponent<Renderer>();
			if (renderer)
				renderer.enabled = node.display.visible;
		}
	}
}
