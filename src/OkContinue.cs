using System;
using UnityEngine;

/// <summary>
/// A question with a title, a message and two buttons. The OK button dispatches ok, the other
/// one cancel, a tap beside the popup backgroundTouched. Made with hideOnButton, either button
/// also hides the popup; made with destroyOnHide as well, the popup is destroyed once hidden.
/// </summary>
[Serializable]
public class OkContinue : MonoBehaviour
{
	public tk2dTextMesh title;
	public tk2dTextMesh message;
	public tk2dUIItem okButton;
	public tk2dTextMesh okButtonText;
	public tk2dUIItem cancelButton;
	public tk2dTextMesh cancelButtonText;

	public readonly Signal0 ok = new Signal0();
	public readonly Signal0 cancel = new Signal0();
	public readonly Signal0 backgroundTouched = new Signal0();

	private PopUp popUp;
	private bool hideOnButton;
	private bool destroyOnHide;

	public static OkContinue create(bool hideOnButton)
	{
		return create(hideOnButton, false);
	}

	public static OkContinue create(bool hideOnButton, bool destroyOnHide)
	{
		OkContinue popup = (OkContinue)STUtils.createObject("Components/OkContinue", typeof(OkContinue));
		popup.hideOnButton = hideOnButton;
		popup.destroyOnHide = destroyOnHide;
		popup.gameObject.SetActive(false);
		return popup;
	}

	public virtual void Awake()
	{
		popUp = (PopUp)STUtils.AddComponentIfNotAdded(gameObject, typeof(PopUp));
		popUp.intensity = PopUp.Intensity.FULL;
		popUp.backgroundTouched.add(onBackgroundTouched);
		popUp.hideComplete.add(onHidden);
		okButton.OnClick += okClicked;
		cancelButton.OnClick += cancelClicked;
	}

	/// <summary>Shows the popup with the usual OK and Cancel button titles.</summary>
	public virtual void show(string titleText, string messageText)
	{
		show(titleText, messageText, StringsStore.Get("ok"), StringsStore.Get("cancel"));
	}

	public virtual void show(string titleText, string messageText, string okTitle, string cancelTitle)
	{
		title.text = titleText;
		message.text = messageText;
		okButtonText.text = okTitle;
		cancelButtonText.text = cancelTitle;
		popUp.show();
	}

	public virtual void hidePopup()
	{
		popUp.hide();
	}

	private void okClicked()
	{
		if (hideOnButton)
			hidePopup();
		ok.dispatch();
	}

	private void cancelClicked()
	{
		if (hideOnButton)
			hidePopup();
		cancel.dispatch();
	}

	private void onBackgroundTouched()
	{
		backgroundTouched.dispatch();
	}

	private void onHidden()
	{
		if (destroyOnHide)
			Destroy(gameObject);
	}

	public virtual void OnDestroy()
	{
		if (okButton)
			okButton.OnClick -= okClicked;
		if (cancelButton)
			cancelButton.OnClick -= cancelClicked;
	}
}
