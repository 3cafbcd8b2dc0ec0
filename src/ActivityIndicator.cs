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
		return create<ActivityIndicator>("Components/ActivityIndicator");
	}

	/// <summary>A hidden spinner of type T from the prefab.</summary>
	protected static T create<T>(string prefab) where T : ActivityIndicator
	{
		T indicator = (T)STUtils.createObject(prefab, typeof(T));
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
