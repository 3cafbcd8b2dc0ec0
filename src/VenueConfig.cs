using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A court to play on: its surface, the art of its two ends, whether a crowd and an umpire are
/// there, its ambient sounds and the asset bundle holding it. A custom venue's bundle is
/// downloaded before the match; the tile fields give its look on the tour menus.
/// </summary>
[Serializable]
public class VenueConfig
{
	public string id;
	public Surfaces surface;
	public string courtEnd1;
	public string courtEnd2;
	public bool crowd;
	public bool umpire;
	public bool isCustom;
	public List<AudioClip> ambientSounds;
	public string url;
	public Color tileBgnColour;
	public Color tileCourtColour;
	/// <summary>Empty when the tile is drawn from the two colours.</summary>
	public string tileImage;

	public VenueConfig(string id, Surfaces surface, string courtEnd1, string courtEnd2, bool crowd, bool umpire, bool isCustom, List<AudioClip> ambientSounds, string url)
	{
		this.id = id;
		this.surface = surface;
		this.courtEnd1 = courtEnd1;
		this.courtEnd2 = courtEnd2;
		this.crowd = crowd;
		this.umpire = umpire;
		this.isCustom = isCustom;
		this.ambientSounds = ambientSounds;
		this.url = url;
	}
}
