using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// After a won training match: the player's attributes before and after the win, each one that
/// changed on a line. Continue dispatches continueClicked and removes the screen.
/// </summary>
[Serializable]
public class AttributeEnhanced : MonoBehaviour
{
	public tk2dTextMesh attributes;
	public tk2dUIItem continueButton;

	public readonly Signal0 continueClicked = new Signal0();

	/// <summary>
	/// Attributes are counted as TrainingService counts them, leaving out the matches in
	/// initialMatchIds; "before" leaves out matchId as well.
	/// </summary>
	public static AttributeEnhanced create(App app, string matchId, Dictionary<string, bool> initialMatchIds)
	{
		AttributeEnhanced screen = (AttributeEnhanced)STUtils.createObject("Components/AttributeEnhanced", typeof(AttributeEnhanced));
		Dictionary<string, bool> withoutMatch = initialMatchIds != null ? new Dictionary<string, bool>(initialMatchIds) : new Dictionary<string, bool>();
		withoutMatch[matchId] = true;
		PlayerConfig before = app.storeManager.trainingService.enhancePlayerAttributes(withoutMatch);
		PlayerConfig after = app.storeManager.trainingService.enhancePlayerAttributes(initialMatchIds);
		screen.setData(before, after);
		return screen;
	}

	public virtual void Awake()
	{
		continueButton.OnClick += onContinue;
	}

	public virtual void setData(PlayerConfig before, PlayerConfig after)
	{
		StringBuilder lines = new StringBuilder();
		addLine(lines, "runSpeed", before.runSpeed, after.runSpeed);
		addLine(lines, "serveSpeed", before.serveSpeed, after.serveSpeed);
		addLine(lines, "smashSpeed", before.smashSpeed, after.smashSpeed);
		addLine(lines, "forehandSpeed", before.forehandSpeed, after.forehandSpeed);
		addLine(lines, "backhandSpeed", before.backhandSpeed, after.backhandSpeed);
		addLine(lines, "followThroughTime", before.followThroughTime, after.followThroughTime);
		addLine(lines, "reactionTime", before.reactionTime, after.reactionTime);
		addLine(lines, "accuracy", before.accuracy, after.accuracy);
		addLine(lines, "netApproachProbability", before.netApproachProbability, after.netApproachProbability);
		attributes.text = lines.ToString();
	}

	private static void addLine(StringBuilder lines, string name, double before, double after)
	{
		if (before == after)
			return;
		if (lines.Length > 0)
			lines.Append("\n");
		lines.Append(StringsStore.Get(name)).Append(": ").Append(Math.Round(before, 2)).Append(" > ").Append(Math.Round(after, 2));
	}

	private void onContinue()
	{
		continueButton.OnClick -= onContinue;
		continueClicked.dispatch();
		Destroy(gameObject);
	}
}
