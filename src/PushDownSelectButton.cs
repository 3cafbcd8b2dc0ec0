/*
 * Makes a set of buttons act as a single-choice group. Pressing a button lights its highlight, and
 * up alone hides it. Releasing hides the highlight of every PushDownSelectButton found when Start
 * ran, then lights this one. The group is whatever FindObjectsOfType returned in Start, so buttons
 * that were inactive then, or are created later, are not included.
 */
using UnityEngine;

public class PushDownSelectButton : MonoBehaviour {
	
	public bool defaultSelectedButton;
	public tk2dUIItem uiItem;
	public PushDownSelectButton[] allSprites;
	public tk2dBaseSprite highlight;
	
	
	public void  Awake ()
	{
		uiItem = gameObject.GetComponent<tk2dUIItem>();
		if(defaultSelectedButton)
			OnButtonSelected();
	}
	
	public void  Start ()
	{	
		allSprites = FindObjectsOfType(typeof(PushDownSelectButton)) as PushDownSelectButton[];
	}
	
	public void  OnEnable ()
	{
		uiItem.OnDown += OnButtonDown;
		uiItem.OnUp += OnButtonUp;
		uiItem.OnRelease += OnButtonSelected;
	}
	
	public void  OnDisable ()
	{
		uiItem.OnDown -= OnButtonDown;
		uiItem.OnUp -= OnButtonUp;
		uiItem.OnRelease -= OnButtonSelected;
	}
		
	public void  OnButtonUp (){
		if(highlight != null)
		{
            highlight.gameObject.SetActive(false);
		}
	}
	
	public void  OnButtonSelected (){
		

		foreach (var item in allSprites)
		 {
			item.OnButtonUp();
		}

		if (highlight != null)
		{
            highlight.gameObject.SetActive(true);
		}
	}
	public void  OnButtonDown (){
		
		if (highlight != null)
		{
            highlight.gameObject.SetActive(true);
		}
	}
}
