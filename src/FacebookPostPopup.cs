/*
 * A confirmation popup for sharing a screenshot. create loads the prefab, fills in the message,
 * keeps the screenshot and leaves the popup inactive until show is called. Awake adds a
 * full-intensity PopUp and hooks both buttons, OnDestroy unhooks them, and dispose clears the
 * listeners and destroys the object.
 */
using System;
using UnityEngine;

/// <summary>
/// Asks before a screenshot goes to Facebook: the message can be edited, Post dispatches
/// dismissed(true, message) and Cancel dismissed(false, message); either hides the popup.
/// </summary>
[Serializable]
public class FacebookPostPopup : MonoBehaviour
{
	public tk2dUITextInput messageInput;
	public tk2dUIItem postButton;
	public tk2dUIItem cancelButton;

	public readonly Signal2 dismissed = new Signal2(typeof(bool), typeof(string));

	[NonSerialized]
	public Texture2D screenshot;

	private PopUp popUp;

	public static FacebookPostPopup create(string message, Texture2D screenshot)
	{
		FacebookPostPopup popup = (FacebookPostPopup)STUtils.createObject("Components/FacebookPostPopup", typeof(FacebookPostPopup));
		popup.messageInput.Text = message;
		popup.screenshot = screenshot;
		popup.gameObject.SetActive(false);
		return popup;
	}

	public virtual void Awake()
	{
		popUp = (PopUp)STUtils.AddComponentIfNotAdded(gameObject, typeof(PopUp));
		popUp.intensity = PopUp.Intensity.FULL;
		postButton.OnClick += onPost;
		cancelButton.OnClick += onCancel;
	}

	public virtual void show()
	{
		popUp.show();
	}

	private void onPost()
	{
		popUp.hide();
		// The text is read at click time, so the user's edits are included.
		dismissed.dispatch(true, messageInput.Text);
	}

	private void onCancel()
	{
		popUp.hide();
		dismissed.dispatch(false, messageInput.Text);
	}

	public virtual void dispose()
	{
		dismissed.removeAll();
		screenshot = null;
		Destroy(gameObject);
	}

	public virtual void OnDestroy()
	{
		// Unity's object truth test skips buttons that have already been destroyed.
		if (postButton)
			postButton.OnClick -= onPost;
		if (cancelButton)
			cancelButton.OnClick -= onCancel;
	}
}
