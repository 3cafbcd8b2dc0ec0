using System;
using UnityEngine;

/// <summary>
/// A trophy picture's address, holding {OS} and {RES} for the platform and the art resolution, and
/// how the trophy is held, read from the "_handsN" end of the trophy's name.
/// </summary>
[Serializable]
public class TrophyURL
{
	public string url;
	/// <summary>N of the name's "_handsN" (1, 2 or 3), 0 when the name has none.</summary>
	public int handType;

	public TrophyURL(string url)
	{
		this.url = url;
		// For example ".../trophy11_hands2@{RES}.png" gives 2.
		int at = url.LastIndexOf("_hands", StringComparison.Ordinal);
		if (at >= 0 && at + 6 < url.Length && char.IsDigit(url[at + 6]))
			handType = url[at + 6] - '0';
	}

	/// <summary>The address for this platform and the art resolution in use.</summary>
	public virtual string normalURL
	{
		get
		{
			string os = Application.platform == RuntimePlatform.Android ? "android" : "ios";
			return url.Replace("{OS}", os).Replace("{RES}", tk2dSystem.CurrentPlatform);
		}
	}
}
