using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the blurred court behind the end-of-match screens when the MessageBus's blurCourt is sent;
/// until then it is hidden.
/// </summary>
[Serializable]
public class CourtBlurSystem : MonoBehaviour
{
	private MessageBus messageBus;
	private Engine engine;
	public List<CourtBlurNode> nodeList = new List<CourtBlurNode>();

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
		messageBus.blurCourt.add(new Action(blur));
	}

	public virtual void Start()
	{
		foreach (CourtBlur court in engine.entityParent.GetComponentsInChildren<CourtBlur>())
		{
			CourtBlurNode node = new CourtBlurNode();
			node.court = court;
			node.display = court.GetComponent<STDisplay>();
			if (node.display)
				nodeList.Add(node);
		}
	}

	public virtual void OnDestroy()
	{
		if (messageBus != null)
			messageBus.blurCourt.remove(new Action(blur));
	}

	public virtual void blur()
	{
		for (int i = 0; i < nodeList.Count; i++)
			nodeList[i].display.visible = true;
	}
}
