using System;
using UnityEngine;

/// <summary>
/// Builds the match's court background for a venue: the court itself (the loaded standard court
/// when there is one, else a placeholder showing the venue) and blur1, a blurred copy of it kept
/// hidden for the screens drawn over the court. Art is a blank placeholder.
/// </summary>
[Serializable]
public class CourtBackgroundCreator : MonoBehaviour
{
	public VenueConfig venueConfig;
	public GameObject court;
	public GameObject blur1;

	public static CourtBackgroundCreator create(VenueConfig venue)
	{
		GameObject go = new GameObject("CourtBackground");
		CourtBackgroundCreator creator = go.AddComponent<CourtBackgroundCreator>();
		creator.venueConfig = venue;
		StandardCourtRenderer renderer = StandardCourtLoader.court;
		if (!renderer || (venue != null && venue.isCustom))
		{
			GameObject court = new GameObject("Court");
			court.transform.parent = go.transform;
			renderer = court.AddComponent<StandardCourtRenderer>();
		}
		renderer.venueConfig = venue;
		creator.court = renderer.gameObject;
		creator.blur1 = new GameObject("CourtBlur1");
		creator.blur1.transform.parent = go.transform;
		creator.blur1.SetActive(false);
		return creator;
	}

	public virtual void setVisible(bool visible)
	{
		if (court)
			court.SetActive(visible);
	}

	public virtual void dispose()
	{
		if (court && court.transform.parent != transform)
			court.SetActive(true);
		UnityEngine.Object.Destroy(gameObject);
	}
}
