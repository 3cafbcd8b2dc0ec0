using System;
using UnityEngine;

/// <summary>
/// The popup shown on the main menu while the next tour the player can enter is worked out.
/// </summary>
[Serializable]
public class UpdatingTour : MonoBehaviour
{
	public PopUp popUp;

	public static UpdatingTour create()
	{
		UpdatingTour updatingTour = (UpdatingTour)STUtils.createObject("Components/UpdatingTour", typeof(UpdatingTour));
		updatingTour.popUp = (PopUp)STUtils.AddComponentIfNotAdded(updatingTour.gameObject, typeof(PopUp));
		updatingTour.popUp.show();
		return updatingTour;
	}

	public virtual void hidePopup()
	{
		UnityEngine.Object.Destroy(gameObject);
	}
}
