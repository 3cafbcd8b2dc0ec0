/*
 * String names for the three units a score can be counted in.
 */
using System;

[Serializable]
public class ScoreType
{
	public const string sets = "sets";

	public const string games = "games";

	public const string points = "points";
}
