/*
 * Spawns a reset password confirmation popup from its prefab and binds its message text and OK
 * button.
 */
using System;
using UnityEngine;

[Serializable]
public class ResetPasswordConfirmation : MonoBehaviour
{
  public CCText message;
  public tk2dUIItem okButton;


  public static ResetPasswordConfirmation create()
  {
    return ((GameObject)(UnityEngine.Object.Instantiate((GameObject)UnityEngine.Resources.Load("Components/ResetPasswordConfirmation", typeof(GameObject))))).GetComponent<ResetPasswordConfirmation>();
  }

  public virtual void Awake()
  {
    // Looks up children named Message and OkButton, replacing any inspector references.
    this.message = ((this.gameObject.transform.FindChild("Message"))).GetComponent<CCText>();
    this.okButton = ((this.gameObject.transform.FindChild("OkButton"))).GetComponent<tk2dUIItem>();
  }
}
