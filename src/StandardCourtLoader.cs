using System;
using UnityEngine;

/// <summary>
/// Loads the standard court (the one a venue without its own asset bundle is drawn on) and keeps it
/// across scene loads until unloaded. load announces the court on onLoaded once it is ready, which
/// with placeholder art is at once.
/// </summary>
[Serializable]
public class StandardCourtLoader
{
	public static event Action<object> onLoaded;

	/// <summary>The loaded court, or null.</summary>
	public static StandardCourtRenderer court;

	public static void load()
	{
		if (!court)
		{
			GameObject go = new GameObject("StandardCourt");
			UnityEngine.Object.DontDestroyOnLoad(go);
			court = go.AddComponent<StandardCourtRenderer>();
		}
		Action<object> handler = onLoaded;
		if (handler != null)
			handler(court);
	}

	public static void unload()
	{
		if (court)
			UnityEngine.Object.Destroy(court.gameObject);
		court = null;
	}
}
