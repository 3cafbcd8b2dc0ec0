using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The data folder and colour conversions shared by the stores and views.
/// </summary>
[Serializable]
public class STCommon
{
	/// <summary>
	/// Scales frame time in the tutorial's countdowns; 1 keeps them in real seconds.
	/// </summary>
	public const double frameRateMulitipler = 1.0;

	/// <summary>
	/// The folder the databases live in, ending with a directory separator, so a file name can be
	/// appended directly (e.g. connectionString + "settings.db"). Read anew each time.
	/// </summary>
	public static string connectionString
	{
		get { return Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar; }
	}

	/// <summary>
	/// "RRGGBB" or "RRGGBBAA", with or without a leading '#', to a colour; alpha is 1 when not
	/// given, e.g. "FF8000" gives (1, 0.5, 0, 1).
	/// </summary>
	public static Color HexToRGB(string hex)
	{
		hex = hex.TrimStart('#');
		float a = hex.Length >= 8 ? channel(hex, 6) : 1f;
		return new Color(channel(hex, 0), channel(hex, 2), channel(hex, 4), a);
	}

	private static float channel(string hex, int start)
	{
		return int.Parse(hex.Substring(start, 2), NumberStyles.HexNumber) / 255f;
	}

	/// <summary>
	/// A colour as "RRGGBB", upper case.
	/// </summary>
	public static string RGBToHex(Color colour)
	{
		return toHex(colour.r) + toHex(colour.g) + toHex(colour.b);
	}

	/// <summary>
	/// A colour as "RRGGBBAA", upper case, the form tk2d's "^C" colour markup reads.
	/// </summary>
	public static string RGBAToHex(Color colour)
	{
		return RGBToHex(colour) + toHex(colour.a);
	}

	private static string toHex(float value)
	{
		return Mathf.RoundToInt(Mathf.Clamp01(value) * 255).ToString("X2");
	}
}
