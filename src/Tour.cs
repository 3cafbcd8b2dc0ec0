using System;
using SimpleJSON;

/// <summary>
/// One tournament of the tour calendar, as listed in mensTour.json / womensTour.json: its id
/// (matchId, "1" to "28" in a season), venue, entry rank, draw size in rounds, points per round
/// reached and trophy pictures.
/// </summary>
[Serializable]
public class Tour
{
	public string matchId;

	public int seasonId;

	public string title;

	public string venueId;

	public VenueConfig venueConfig;

	/// <summary>
	/// The worst rank that may still enter.
	/// </summary>
	public int minRankRequired;

	public int totalRounds;

	public int numberOfSets;

	public TourPoints points;

	public TourTrophies trophies;

	public Tour()
	{
		points = new TourPoints();
		trophies = new TourTrophies();
	}

	public Tour(JSONNode json) : this()
	{
		matchId = json["matchId"].Value;
		title = json["title"].Value;
		venueId = json["venueId"].Value;
		venueConfig = Venues.getVenue(venueId);
		minRankRequired = json["minRankRequired"].AsInt;
		totalRounds = json["totalRounds"].AsInt;
		numberOfSets = json["numberOfSets"].AsInt;
		JSONNode p = json["points"];
		points.round = p["round"].AsInt;
		points.round2 = p["round2"].AsInt;
		points.quarterFinal = p["quarterFinal"].AsInt;
		points.semiFinal = p["semiFinal"].AsInt;
		points.runnerUp = p["runnerUp"].AsInt;
		points.winner = p["winner"].AsInt;
		trophies.winner = new TrophyURL(json["trophies"]["winner"].Value);
		trophies.runnerUp = new TrophyURL(json["trophies"]["runnerUp"].Value);
	}

	/// <summary>
	/// Points earned for the round reached: round for losing in the first round, then round2,
	/// quarterFinal, semiFinal, runnerUp for losing the final and winner.
	/// </summary>
	[Serializable]
	public class TourPoints
	{
		public int round;

		public int round2;

		public int quarterFinal;

		public int semiFinal;

		public int runnerUp;

		public int winner;
	}

	[Serializable]
	public class TourTrophies
	{
		public TrophyURL winner;

		public TrophyURL runnerUp;
	}
}
