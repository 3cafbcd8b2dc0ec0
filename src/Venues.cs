/*
 * Defines four static venue configurations and resolves venue ids to them. It also converts ids to
 * and from a form with the first letter capitalised. The configurations are built when the class
 * is first used, calling Sound.Instance() and STUtils.constructInGameBundleUrl at that moment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Venues
{
	[NonSerialized]
	public static readonly VenueConfig training = new VenueConfig("training", Surfaces.hard, "court-training-end1", "court-training-end2", false, false, false, new List<AudioClip>(new[]{Sound.Instance().TrainingAmbient1, Sound.Instance().TrainingAmbient2}), STUtils.constructInGameBundleUrl("training"));
	
	[NonSerialized]
	public static readonly VenueConfig park = new VenueConfig("park", Surfaces.hard, "court-park-end1", "court-park-end2", false, false, false, new List<AudioClip>(new[]{Sound.Instance().ParkAmbient}), STUtils.constructInGameBundleUrl("park"));
	
	[NonSerialized]
	public static readonly VenueConfig parkGrass = new VenueConfig("parkgrass", Surfaces.grass, "court-parkgrass-end1", "court-parkgrass-end2", true, true, false, null, STUtils.constructInGameBundleUrl("parkgrass"));
	
	/// <summary>
	/// Reuses the park court end names but has its own id and bundle URL.
	/// </summary>
	[NonSerialized]
	public static readonly VenueConfig standardCourt = new VenueConfig("standardcourt", Surfaces.hard, "court-park-end1", "court-park-end2", true, true, false, null, STUtils.constructInGameBundleUrl("standardcourt"));
	
	/// <summary>
	/// Any unmatched id, including null, falls back to the training venue.
	/// </summary>
	public static VenueConfig getVenue(string id)
	{
		VenueConfig venue = training;
		switch (id)
		{
			case "training":
				venue = training;
				break;
			
			case "park":
				venue = park;
				break;
			
			case "parkgrass":
				venue = parkGrass;
				break;
			
			case "standardcourt":
				venue = standardCourt;
				break;
		}
		return venue;
	}
	
	/// <summary>
	/// Uppercases only the first character, so "parkgrass" becomes "Parkgrass". An empty string
	/// throws IndexOutOfRangeException, and null throws NullReferenceException.
	/// </summary>
	public static String idToUI(string id)
	{
		return char.ToUpper(id [0]) + id.Substring(1);
	}
	
	/// <summary>
	/// Reverses idToUI by lowercasing the first character, so "Park" becomes "park". It has the
	/// same failures on empty or null input.
	/// </summary>
	public static String UItoId(string id)
	{
		return char.ToLower(id [0]) + id.Substring(1);
	}
}
