using System;
using UnityEngine;

/// <summary>
/// The background colours the menus use.
/// </summary>
[Serializable]
public class ColourConfig
{
	public enum Presets
	{
		None,
		Green1,
		Blue
	}

	public static readonly Color blue = new Color(0.16f, 0.45f, 0.75f);

	private static readonly Color green1 = new Color(0.22f, 0.6f, 0.27f);

	/// <summary>
	/// The colour of a preset; None gives white, which leaves a tinted sprite as drawn.
	/// </summary>
	public static Color presetToColour(Presets preset)
	{
		switch (preset)
		{
			case Presets.Green1: return green1;
			case Presets.Blue: return blue;
			default: return Color.white;
		}
	}
}
