using System;

/// <summary>
/// The playing styles, by how often a player comes to the net. Stored as its number (0 to 2) in the
/// "aiConfigStyle" setting.
/// </summary>
[Serializable]
public enum AIConfigStyle
{
	allCourt = 0,
	baseline = 1,
	serveAndVolley = 2
}
