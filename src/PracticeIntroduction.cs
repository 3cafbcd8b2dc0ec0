using System;
using UnityEngine;

/// <summary>
/// Introduces a practice match: its title (a drill's id where it has none), and a Continue button
/// that dispatches continued.
/// </summary>
[Serializable]
public class PracticeIntroduction : MonoBehaviour
{
	public tk2dTextMesh title;
	public tk2dUIItem continueButton;

	public readonly Signal0 continued = new Signal0();

	[NonSerialized]
	public MatchConfig match;

	public static PracticeIntroduction createForMainMenu(MatchConfig match)
	{
		PracticeIntroduction intro = (PracticeIntroduction)STUtils.createObject("Components/PracticeIntroduction", typeof(PracticeIntroduction));
		intro.match = match;
		intro.title.text = match.title ?? match.id;
		return intro;
	}

	public virtual void Awake()
	{
		continueButton.OnClick += continued.dispatch;
	}

	public virtual void OnDestroy()
	{
		if (continueButton)
			continueButton.OnClick -= continued.dispatch;
	}
}
