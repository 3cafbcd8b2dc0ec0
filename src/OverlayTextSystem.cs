/*
 * Shows a localised message on every overlay entity under the engine's entity parent and hides it
 * after a fixed time. init subscribes show to the message bus and must run before Start, because
 * Start reads the engine. Start collects overlays that have display, pause and audio components.
 * nodeList and remaining are parallel lists that share indexes. Update counts down each visible,
 * unpaused overlay and clears it at zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the match's overlay messages ("overlayFault", "overlayOut", "overlayNet"... the keys sent
/// on the MessageBus's notifyMessage), in the player's language, for showTime seconds of unpaused
/// play, on the text of the overlay entity.
/// </summary>
[Serializable]
public class OverlayTextSystem : MonoBehaviour
{
	[NonSerialized]
	public const double showTime = 1.5;

	private MessageBus messageBus;
	private Engine engine;
	public List<OverlayTextNode> nodeList = new List<OverlayTextNode>();
	/// <summary>
	/// Time left for each overlay, at the same index as nodeList.
	/// </summary>
	private List<double> remaining = new List<double>();

	public virtual void init(MessageBus messageBus, Engine engine)
	{
		this.messageBus = messageBus;
		this.engine = engine;
		messageBus.notifyMessage.add(new Action<string>(show));
	}

	public virtual void Start()
	{
		foreach (OverlayText overlay in engine.entityParent.GetComponentsInChildren<OverlayText>())
		{
			STDisplay display = overlay.GetComponent<STDisplay>();
			Pause pause = overlay.GetComponent<Pause>();
			Audio audio = overlay.GetComponent<Audio>();
			// An overlay missing any of the three components is skipped and never shows messages.
			if (!display || !pause || !audio)
				continue;
			nodeList.Add(new OverlayTextNode(overlay, display, pause, audio));
			remaining.Add(0);
			display.visible = false;
			text(overlay).text = string.Empty;
		}
	}

	public virtual void OnDestroy()
	{
		if (messageBus != null)
			messageBus.notifyMessage.remove(new Action<string>(show));
	}

	private static tk2dTextMesh text(OverlayText overlay)
	{
		tk2dTextMesh mesh = overlay.GetComponent<tk2dTextMesh>();
		// Adds a text mesh when none exists, so every text write has a target.
		return mesh ? mesh : overlay.gameObject.AddComponent<tk2dTextMesh>();
	}

	public virtual void show(string key)
	{
		for (int i = 0; i < nodeList.Count; i++)
		{
			OverlayTextNode node = nodeList[i];
			text(node.overlay).text = StringsStore.Get(key);
			node.display.visible = true;
			// A new message restarts the full time and replaces any message still showing.
			remaining[i] = showTime;
		}
	}

	public virtual void Update()
	{
		for (int i = 0; i < nodeList.Count; i++)
		{
			OverlayTextNode node = nodeList[i];
			// A paused overlay keeps its remaining time and counts on once unpaused.
			if (node.pause.paused || !node.display.visible)
				continue;
			remaining[i] -= Time.deltaTime;
			// For example, at 60 fps, 1.5 s reaches zero after about 90 frames.
			if (remaining[i] <= 0)
			{
				node.display.visible = false;
				text(node.overlay).text = string.Empty;
			}
		}
	}
}
