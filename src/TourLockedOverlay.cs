/*
 * Popup overlay created from a prefab through create. Awake makes sure a full-intensity PopUp
 * exists and attaches the buttons only between showComplete and hideBegin, so taps during the
 * animations do nothing. The OK button hides the popup and fires onShowTrainingMenu, while close
 * or a background touch only hides it. When hiding completes, the object is destroyed, and
 * OnDestroy clears the signal's listeners.
 */
using UnityEngine;

[System.Serializable]
public class TourLockedOverlay : MonoBehaviour
{
    public readonly Signal0 onShowTrainingMenu;

    public PopUp popUp;

    public tk2dTextMesh message;

    public tk2dUIItem okButton;

    public tk2dUIItem closeButton;

    public TourLockedOverlay()
    {
        onShowTrainingMenu = new Signal0();
    }

    public static TourLockedOverlay create()
    {
        return (TourLockedOverlay)STUtils.createObject("Components/TourLockedOverlay", typeof(TourLockedOverlay));
    }

    public virtual void Awake()
    {
        popUp = (PopUp)STUtils.AddComponentIfNotAdded(gameObject, typeof(PopUp));
        popUp.intensity = PopUp.Intensity.FULL;
        popUp.hideBegin.add(delegate
        {
            okButton.OnClick -= popUp.hide;
            // Each removal mirrors one addition made in showComplete.
            okButton.OnClick -= onShowTrainingMenu.dispatch;
            closeButton.OnClick -= popUp.hide;
        });
        popUp.hideComplete.add(delegate
        {
            Destroy(gameObject);
        });
        popUp.showComplete.add(delegate
        {
            okButton.OnClick += popUp.hide;
            okButton.OnClick += onShowTrainingMenu.dispatch;
            closeButton.OnClick += popUp.hide;
        });
        popUp.backgroundTouched.add(popUp.hide);
    }

    public virtual void OnDestroy()
    {
        onShowTrainingMenu.removeAll();
    }
}
