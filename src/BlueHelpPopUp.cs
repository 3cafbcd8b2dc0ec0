using System;
using UnityEngine;

/// <summary>
/// A help note with a title and a text. The close button or a tap beside it hides it; once hidden
/// it dispatches popupDismissed and is destroyed.
/// </summary>
[Serializable]
public class BlueHelpPopUp : MonoBehaviour
{
	public tk2dTextMesh title;
	public tk2dTextMesh description;
	public tk2dUIItem closeButton;

	public readonly Signal0 popupDismissed = new Signal0();

	private PopUp popUp;

	public static BlueHelpPopUp create(string titleText, string descriptionText)
	{
		BlueHelpPopUp popup = (BlueHelpPopUp)STUtils.createObject("Components/BlueHelpPopUp", typeof(BlueHelpPopUp));
		popup.title.text = titleText;
		popup.description.text = descriptionText;
		popup.popUp.show();
		return popup;
	}

	public virtual void Awake()
	{
		popUp = (PopUp)STUtils.AddComponentIfNotAdded(gameObject, typeof(PopUp));
		popUp.backgroundTouched.add(hidePopup);
		popUp.hideComplete.add(onHidden);
		closeButton.OnClick += hidePopup;
	}

	public virtual void hidePopup()
	{
		closeButton.OnClick -= hidePopup;
		popUp.hide();
	}

	private void onHidden()
	{
		popupDismissed.dispatch();
		Destroy(gameObject);
	}
}
