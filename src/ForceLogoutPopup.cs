/// <summary>
/// Loads the prefab from Resources, instantiates it and returns its ForceLogoutPopup component.
/// Awake then looks up the Message and OkButton children, which overwrites any values assigned in
/// the inspector.
/// </summary>
[System.Serializable]
public class ForceLogoutPopup : UnityEngine.MonoBehaviour {
    public CCText message;
    public tk2dUIItem okButton;

    public static ForceLogoutPopup create() {
        UnityEngine.GameObject prefab = (UnityEngine.GameObject)UnityEngine.Resources.Load("Components/ForceLogoutPopup", typeof(UnityEngine.GameObject));
        UnityEngine.GameObject instance = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(prefab);
        return instance.GetComponent<ForceLogoutPopup>();
    }

    public virtual void Awake() {
        // FindChild returns null for a missing child, so a renamed child makes GetComponent throw
        // here.
        message = gameObject.transform.FindChild("Message").GetComponent<CCText>();
        okButton = gameObject.transform.FindChild("OkButton").GetComponent<tk2dUIItem>();
    }
}
