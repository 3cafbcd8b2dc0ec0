using System;
using UnityEngine;

/// <summary>
/// The tutorial's progress through its prompts, on the match entity beside Participants:
/// TutorialSystem shows a prompt (show...), waits for the player's answer (test...), and counts
/// countdown down so a prompt stays up a moment before it can be answered. waitServe holds until
/// the serve has been played. overlay is the prompt shown over the paused court, with its two
/// lines of text on panel and the swipe hint animation on swipe.
/// </summary>
[Serializable]
public class TutorialState : MonoBehaviour
{
	public double countdown;
	public bool showToss;
	public bool testToss;
	public bool shouldServe;
	public bool testServe;
	public bool waitServe = true;
	public bool shouldHit;
	public bool testHit;

	public GameObject overlay;
	public TutorialInstruction panel;
	public Animation swipe;

	/// <summary>
	/// Makes the hidden prompt: the instruction panel and, on it, the swipe hint.
	/// </summary>
	public virtual void createOverlay()
	{
		panel = (TutorialInstruction)STUtils.createObject("Components/TutorialInstruction", typeof(TutorialInstruction));
		overlay = panel.gameObject;
		GameObject hint = new GameObject("Swipe");
		hint.transform.parent = overlay.transform;
		hint.AddComponent<MeshRenderer>();
		swipe = hint.AddComponent<Animation>();
		overlay.SetActive(false);
	}

	public virtual void OnDestroy()
	{
		if (overlay)
			UnityEngine.Object.Destroy(overlay);
	}
}
