using System;
using UnityEngine;

/// <summary>
/// The standard court's art, drawn for the venue it is given (its surface and court ends). Art is
/// a blank placeholder here: it holds the venue and draws nothing.
/// </summary>
[Serializable]
public class StandardCourtRenderer : MonoBehaviour
{
	public VenueConfig venueConfig;
}
