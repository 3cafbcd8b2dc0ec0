/*
 * Shows a child sprite named Highlight while the attached tk2dUIItem is held down and hides it on
 * up or release. Awake locates the highlight when none is assigned, and enabling or disabling the
 * component hides it first so the button never stays lit. When isEnabled is false, the highlight
 * stays in whatever state it had.
 */
using System;
using UnityEngine;

public class PushDownButton : MonoBehaviour {

	public tk2dUIItem uiItem;
	public bool isEnabled = true;
	public GameObject highlight;

	public void  Awake ()
	{
		uiItem = gameObject.GetComponent<tk2dUIItem>();
		
		if(highlight == null)
		{
			// Searches inactive children too, so a hidden highlight is still found.
			tk2dBaseSprite[] allSprites = gameObject.GetComponentsInChildren<tk2dBaseSprite>(true);
			for (int i = 0; i < allSprites.Length; i++) {
				if(allSprites[i].gameObject.name.Equals("Highlight"))
				{
					highlight = allSprites[i].gameObject;
					break;
				}
			}
		}
	}
	
	public void  OnEnable ()
	{
		OnButtonUp();
		uiItem.OnDown += OnButtonDown;
		uiItem.OnUp += OnButtonUp;
		uiItem.OnRelease += OnButtonUp;
	}
	
	public void  OnDisable ()
	{
		OnButtonUp();
		uiItem.OnDown -= OnButtonDown;
		uiItem.OnUp -= OnButtonUp;
		uiItem.OnRelease -= OnButtonUp;
	}

	public void SetEnable(bool choice)
	{
		isEnabled = choice;
	}

	public void OnButtonUp (){
		if(isEnabled && highlight != null)
		{
            highlight.SetActive(false);
		}
	}
	public void OnButtonDown (){
		
		if(isEnabled && highlight != null  )
		{
            highlight.SetActive(true);
		}
	}
	
	public void  Start (){}
}
