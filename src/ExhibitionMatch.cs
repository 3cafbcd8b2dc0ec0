using System;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// An exhibition match from exhibitionMatches.json.
/// </summary>
[Serializable]
public class ExhibitionMatch
{
	public string matchId;

	public string title;

	public Color backgroundColour;

	public string opponentId;

	public PlayerConfig opponent;

	public string venueId;

	public VenueConfig venueConfig;

	public GameType gameType;

	public string gender;

	public ExhibitionMatch()
	{
	}

	/// <summary>
	/// Keys: matchId, title, backgroundColour (hex), opponentId (a players.db id), venueId,
	/// numberOfSets, scoreType, gender.
	/// </summary>
	public ExhibitionMatch(JSONNode node)
	{
		matchId = node["matchId"].Value;
		title = node["title"].Value;
		backgroundColour = STCommon.HexToRGB(node["backgroundColour"].Value);
		opponentId = node["opponentId"].Value;
		opponent = App.Instance().storeManager.playersStore.retrievePlayer(opponentId);
		venueId = node["venueId"].Value;
		venueConfig = Venues.getVenue(venueId);
		gameType = new GameType(node["numberOfSets"].AsInt);
		if (!string.IsNullOrEmpty(node["scoreType"].Value))
		{
			gameType.scoreType = node["scoreType"].Value;
		}
		gender = node["gender"].Value;
	}
}
