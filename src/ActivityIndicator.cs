using System;
using UnityEngine;

/// <summary>
/// The wait spinner shown over the screen while the server is asked.
/// </summary>
[Serializable]
public class ActivityIndicator : MonoBehaviour
{
	public static ActivityIndicator create()
	{
		ActivityIndicator indicator = (ActivityIndicator)STUtils.createObject("Components/ActivityIndicator", typeof(ActivityIndicator));
		indicator.gameObject.SetActive(false);
		return indicator;
	}

	public virtual void show()
	{
		gameObject.SetActive(true);
	}

	public virtual void hide()
	{
		gameObject.SetActive(false);
	}
}
