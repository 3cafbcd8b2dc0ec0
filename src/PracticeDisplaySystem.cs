/*
 * Each PracticeHud under the engine's entity parent is paired once, at Start, with the first
 * PracticeComponent found there. Every frame after that, Update copies that component's score,
 * required score and attempts left into the HUD's text fields. init must run before Start, because
 * Start reads engine.entityParent. The node list is built only once, so a HUD added after Start is
 * never updated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the drill's heads-up display up to date: the score against the score needed ("2/5") and
/// the attempts left, shown while the display is visible.
/// </summary>
[Serializable]
public class PracticeDisplaySystem : MonoBehaviour
{
	private MessageBus messageBus;
	private Engine engine;
	public List<PracticeDisplayNode> nodeList = new List<PracticeDisplayNode>();

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
	}

	public virtual void Start()
	{
		PracticeComponent practice = engine.entityParent.GetComponentInChildren<PracticeComponent>();
		foreach (PracticeHud hud in engine.entityParent.GetComponentsInChildren<PracticeHud>())
		{
			STDisplay display = hud.GetComponent<STDisplay>();
			Pause pause = hud.GetComponent<Pause>();
			// A HUD without an STDisplay or a Pause is skipped rather than added with null parts,
			// and so is every HUD when no PracticeComponent exists.
			if (practice && display && pause)
				nodeList.Add(new PracticeDisplayNode(practice, display, hud, pause));
		}
	}

	public virtual void Update()
	{
		for (int i = 0; i < nodeList.Count; i++)
		{
			PracticeDisplayNode node = nodeList[i];
			// While paused, the texts and their shown or hidden state stay as they were on the
			// last unpaused frame.
			if (node.pause.paused)
				continue;
			node.display.score.text = node.practice.score + "/" + node.practice.requiredScore;
			node.display.attempts.text = node.practice.attemptsLeft.ToString();
			node.display.score.gameObject.SetActive(node.stDisplay.visible);
			node.display.attempts.gameObject.SetActive(node.stDisplay.visible);
		}
	}
}
