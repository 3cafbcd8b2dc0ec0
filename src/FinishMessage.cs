using System;
using UnityEngine;

/// <summary>
/// The end-of-match message: the player's character, a message and a sub-message, and two buttons,
/// one to go on to the scorecard and one to leave the match. Each part fades through its own
/// alpha channel.
/// </summary>
[Serializable]
public class FinishMessage : MonoBehaviour
{
	public CCText messageText;
	public CCText subMessageText;
	public CCText continueToScorecardText;
	public tk2dUIItem continueToScorecard;
	public tk2dUIItem continueToMatchExit;
	/// <summary>Where the character stands.</summary>
	public Transform personHolder;

	[NonSerialized]
	public AlphaChannel messageAlpha;
	[NonSerialized]
	public AlphaChannel subMessageAlpha;
	/// <summary>Fades both buttons.</summary>
	[NonSerialized]
	public AlphaChannel buttonsAlpha;
	/// <summary>Fades the character; set when person is.</summary>
	[NonSerialized]
	public AlphaChannel personAlpha;

	private CharacterModel _person;

	public static FinishMessage create()
	{
		return (FinishMessage)STUtils.createObject("Components/FinishMessage", typeof(FinishMessage));
	}

	public virtual void Awake()
	{
		messageAlpha = channel(messageText);
		subMessageAlpha = channel(subMessageText);
		buttonsAlpha = channel(continueToScorecard).add(channel(continueToMatchExit));
	}

	private static AlphaChannel channel(Component part)
	{
		return (AlphaChannel)STUtils.AddComponentIfNotAdded(part.gameObject, typeof(AlphaChannel));
	}

	/// <summary>The message text; any value is shown as its string.</summary>
	public virtual object message
	{
		set { messageText.Text = value == null ? string.Empty : value.ToString(); }
	}

	public virtual object subMessage
	{
		set { subMessageText.Text = value == null ? string.Empty : value.ToString(); }
	}

	/// <summary>
	/// The character shown with the message, placed at personHolder.
	/// </summary>
	public virtual CharacterModel person
	{
		get { return _person; }
		set
		{
			_person = value;
			STUtils.AddChild(personHolder, value);
			value.transform.localPosition = Vector3.zero;
			personAlpha = channel(value);
		}
	}
}
