using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Shows and hides the popup on its object over a dimmed background. show activates the object
/// and dispatches showComplete once the opening animation is over; hide dispatches hideBegin at
/// once, then deactivates the object and dispatches hideComplete when the closing animation is
/// over. A tap on the background dispatches backgroundTouched.
/// </summary>
[Serializable]
public class PopUp : MonoBehaviour
{
	/// <summary>Darkness levels of the background.</summary>
	public static class Intensity
	{
		public const float LIGHT = 1f;
		public const float MEDIUM = 2f;
		public const float FULL = 3f;
	}

	public const float animationTime = 0.2f;

	/// <summary>How dark the background behind the popup is, from Intensity.LIGHT to FULL.</summary>
	public float intensity = Intensity.LIGHT;

	public readonly Signal0 showComplete = new Signal0();
	public readonly Signal0 hideBegin = new Signal0();
	public readonly Signal0 hideComplete = new Signal0();
	public readonly Signal0 backgroundTouched = new Signal0();

	private tk2dUIItem background;

	/// <summary>Makes the tappable background, behind the popup's own parts.</summary>
	public virtual void Awake()
	{
		GameObject backgroundObject = new GameObject("PopUpBackground");
		backgroundObject.transform.SetParent(transform, false);
		backgroundObject.transform.localPosition = new Vector3(0, 0, 10);
		background = backgroundObject.AddComponent<tk2dUIItem>();
		background.OnClick += onBackgroundClick;
	}

	public virtual void Start()
	{
	}

	public virtual void show()
	{
		gameObject.SetActive(true);
		StopAllCoroutines();
		StartCoroutine(showing());
	}

	public virtual void hide()
	{
		hideBegin.dispatch();
		if (!gameObject.activeInHierarchy)
		{
			hidden();
			return;
		}
		StopAllCoroutines();
		StartCoroutine(hiding());
	}

	private IEnumerator showing()
	{
		yield return new WaitForSeconds(animationTime);
		showComplete.dispatch();
	}

	private IEnumerator hiding()
	{
		yield return new WaitForSeconds(animationTime);
		hidden();
	}

	private void hidden()
	{
		gameObject.SetActive(false);
		hideComplete.dispatch();
	}

	private void onBackgroundClick()
	{
		backgroundTouched.dispatch();
	}

	public virtual void stop()
	{
	}

	public virtual void onPopupHidden()
	{
	}

	public virtual void OnDestroy()
	{
		if (background)
			background.OnClick -= onBackgroundClick;
	}

	public virtual void dispose()
	{
	}
}
