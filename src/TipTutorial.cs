/*
 * Shows the tip tutorial screen. create instantiates its prefab; Awake then finds the tap listener
 * and text meshes by child path; Start fills the title and message and shows the loading string on
 * the tap prompt; setTapToContinue later swaps that prompt for the tap instruction.
 */
using System;
using UnityEngine;

[Serializable]
public class TipTutorial : MonoBehaviour
{
    public tk2dUIItem tapListener;
    public tk2dTextMesh welcomeMessage;
    public tk2dTextMesh message;
    public CCText tapToContinue;

    /// <summary>
    /// Loads and instantiates the TipTutorial prefab and returns its component. Awake has already
    /// run on an active prefab.
    /// </summary>
    public static TipTutorial create()
    {
        return ((GameObject)GameObject.Instantiate((GameObject)Resources.Load("Components/TipTutorial", typeof(GameObject)))).GetComponent<TipTutorial>();
    }

    /// <summary>
    /// Overwrites any inspector-assigned references with lookups by the child names "Welcome",
    /// "Message" and "Tap/graphic/TapText". Start depends on these being found.
    /// </summary>
    public virtual void Awake()
    {
        tapListener = gameObject.GetComponent<tk2dUIItem>();
        welcomeMessage = gameObject.transform.Find("Welcome").GetComponent<tk2dTextMesh>();
        message = gameObject.transform.Find("Message").GetComponent<tk2dTextMesh>();
        tapToContinue = gameObject.transform.FindChild("Tap/graphic/TapText").GetComponent<CCText>();
    }

    public virtual void Start()
    {
        welcomeMessage.text = StringsStore.Get("tipTutorialTitle");
        message.text = StringsStore.Get("tipTutorialMessage");
        // The prompt starts with the loading string until setTapToContinue is called.
        tapToContinue.Text = StringsStore.Get("introLoading");
    }

    public virtual void setTapToContinue()
    {
        tapToContinue.Text = StringsStore.Get("tipTap");
    }
}
