using System;
using UnityEngine;

/// <summary>
/// A small spinner shown while something loads in the background; the screen stays usable.
/// </summary>
[Serializable]
public class AsyncActivityIndicator : MonoBehaviour
{
	public static AsyncActivityIndicator create()
	{
		AsyncActivityIndicator indicator = (AsyncActivityIndicator)STUtils.createObject("Components/AsyncActivityIndicator", typeof(AsyncActivityIndicator));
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
