/*
 * Small settings popup. prepare finds its four items by scene object name, and start wires them,
 * so prepare must run before start and stop. Every item destroys the popup; the about item first
 * creates the about popup.
 */
using System;
using UnityEngine;

using Object=UnityEngine.Object;

[Serializable]
public class SettingPopupController : MonoBehaviour
{
	public tk2dUIItem changeTourButton;
	public tk2dUIItem aboutUsButton;
	public tk2dUIItem logInButton;
	public tk2dUIItem bgCollider;
	
	public void prepare()
	{
		changeTourButton = GameObject.Find("ChangeTourButton").GetComponent<tk2dUIItem>();
		aboutUsButton = GameObject.Find("AboutButton").GetComponent<tk2dUIItem>();
		logInButton = GameObject.Find("LogInButton").GetComponent<tk2dUIItem>();
		// Background item, so a tap outside the buttons also closes the popup.
		bgCollider = GameObject.Find("BackGroundCollider").GetComponent<tk2dUIItem>();
	}
	
	public void start()
	{
		changeTourButton.OnClick += changeTourButtonPress;
		aboutUsButton.OnClick += aboutUsButtonPress;
		logInButton.OnClick += logInButtonPress;
		bgCollider.OnClick += bgColliderPress;
	}
	
	public void stop()
	{
		changeTourButton.OnClick -= changeTourButtonPress;
		aboutUsButton.OnClick -= aboutUsButtonPress;
		logInButton.OnClick -= logInButtonPress;
		bgCollider.OnClick -= bgColliderPress;
	}
	
	private void changeTourButtonPress()
	{
		Destroy(gameObject);
	}
	
	private void aboutUsButtonPress()
	{
		// Loads the about prefab from Resources as a GameObject and instantiates it before this
		// popup goes away.
		Instantiate(Resources.Load("Components/AboutPopup", typeof(GameObject)));
		Destroy(gameObject);
	}
	
	private void logInButtonPress()
	{
		Destroy(gameObject);
	}
	
	private void bgColliderPress()
	{
		Destroy(gameObject);
	}
}
