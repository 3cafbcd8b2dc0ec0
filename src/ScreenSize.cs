using System;
using UnityEngine;

/// <summary>
/// The screen the art is laid out for and how the real screen compares with it.
/// </summary>
[Serializable]
public class ScreenSize
{
	/// <summary>The layout's size in pixels (landscape).</summary>
	public const double nativeWidth = 1136;
	public const double nativeHeight = 640;

	/// <summary>Pixels per world unit of the layout: the native screen is 113.6 by 64 units.</summary>
	public const double ppm = 10;

	/// <summary>The real screen's height over the native one: 1 on a 640-pixel-high screen.</summary>
	public static double scale
	{
		get { return Screen.height / nativeHeight; }
	}

	/// <summary>The real screen's size in pixels.</summary>
	public static int stageWidth
	{
		get { return Screen.width; }
	}

	public static int stageHeight
	{
		get { return Screen.height; }
	}
}
