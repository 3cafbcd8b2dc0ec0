using System;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// A daily challenge match as the server lists it. json keeps the text it was read from, which is
/// what DailyStore saves.
/// </summary>
[Serializable]
public class DailyMatchChallenge
{
	public string matchId;

	public string title;

	public string description;

	public Color backgroundColour;

	public string opponentId;

	public PlayerConfig opponent;

	public string venueId;

	public VenueConfig venueConfig;

	public GameType gameType;

	public uint startTime;

	public uint endTime;

	public string gender;

	public string json;

	public DailyMatchChallenge()
	{
	}

	/// <summary>
	/// Keys: matchId, title, description, backgroundColour (hex), opponentId (a players.db id),
	/// venueId, numberOfSets, scoreType, startTime and endTime (unix seconds), gender.
	/// </summary>
	public DailyMatchChallenge(JSONNode node)
	{
		json = node.ToString();
		matchId = node["matchId"].Value;
		title = node["title"].Value;
		description = node["description"].Value;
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
		startTime = (uint)node["startTime"].AsDouble;
		endTime = (uint)node["endTime"].AsDouble;
		gender = node["gender"].Value;
	}
}
