using System;
using UnityEngine;

/// <summary>
/// A message with an OK button. OK hides the popup and dispatches ok. The popup is kept hidden
/// after closing, so one instance can show message after message.
/// </summary>
[Serializable]
public class MessagePopup : MonoBehaviour
{
	public tk2dTextMesh message;
	public tk2dUIItem okButton;

	public readonly Signal0 ok = new Signal0();

	private PopUp popUp;

	/// <summary>Shows the message at once unless it is empty.</summary>
	public static MessagePopup create(string message)
	{
		MessagePopup popup = (MessagePopup)STUtils.createObject("Components/MessagePopup", typeof(MessagePopup));
		if (!string.IsNullOrEmpty(message))
			popup.show(message);
		else
			popup.gameObject.SetActive(false);
		return popup;
	}

	public virtual void Awake()
	{
		popUp = (PopUp)STUtils.AddComponentIfNotAdded(gameObject, typeof(PopUp));
		okButton.OnClick += okClicked;
	}

	public virtual void show(string text)
	{
		message.text = text;
		popUp.show();
	}

	private void okClicked()
	{
		popUp.hide();
		ok.dispatch();
	}

	public virtual void OnDestroy()
	{
		if (okButton)
			okButton.OnClick -= okClicked;
	}
}
