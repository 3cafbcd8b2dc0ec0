using System;

/// <summary>
/// Where players wait between shots, in feet from the net on their own half, and the playing
/// styles by how often a player approaches the net.
/// </summary>
[Serializable]
public class AIConfig
{
	/// <summary>The waiting spot at the net, and how far it may vary.</summary>
	public const double netPositionY = 10;
	public const double netPositionVariation = 2;
	/// <summary>The waiting spot at the baseline (which lies 39 feet from the net), and how far it may vary.</summary>
	public const double baselinePositionY = 41;
	public const double baselinePositionVariation = 3;
	/// <summary>Closer than this, a player is at the net and stays there.</summary>
	public const double atNetY = 15;
	/// <summary>Closer than this, a player may go on to the net.</summary>
	public const double nearNetY = 27;

	public const double baselineNetApproachProbability = 0.1;
	public const double allCourtNetApproachProbability = 0.5;
	public const double serveAndVolleyNetApproachProbability = 0.9;

	public static double getNetApproachProbabilityForStyle(AIConfigStyle style)
	{
		switch (style)
		{
			case AIConfigStyle.baseline:
				return baselineNetApproachProbability;
			case AIConfigStyle.serveAndVolley:
				return serveAndVolleyNetApproachProbability;
			default:
				return allCourtNetApproachProbability;
		}
	}

	/// <summary>
	/// The style whose approach probability is nearest: below 0.3 baseline, from 0.7 serve and
	/// volley, all court between.
	/// </summary>
	public static AIConfigStyle getStyleForNetProbability(double probability)
	{
		if (probability < (baselineNetApproachProbability + allCourtNetApproachProbability) / 2)
			return AIConfigStyle.baseline;
		if (probability >= (allCourtNetApproachProbability + serveAndVolleyNetApproachProbability) / 2)
			return AIConfigStyle.serveAndVolley;
		return AIConfigStyle.allCourt;
	}

	/// <summary>
	/// The strings key naming the style.
	/// </summary>
	public static string getNameForStyle(AIConfigStyle style)
	{
		switch (style)
		{
			case AIConfigStyle.baseline:
				return "styleBaseline";
			case AIConfigStyle.serveAndVolley:
				return "styleServeAndVolley";
			default:
				return "styleAllCourt";
		}
	}
}
