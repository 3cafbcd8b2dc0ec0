/*
 * Turns Participants into JSON and back for a saved match. Each player's score and scoreConfig are
 * written by a ReflectionObjectCodec, and each role is stored only as the name of the player
 * holding it. Decoding writes into the current Participants, so its player wrappers must already
 * exist. Role names are resolved back to those same wrappers; no new ones are created.
 */
using System;
using SimpleJSON;

/// <summary>
/// Saves who plays the match: each player's score records, and which player holds each role of
/// the point (server, receiver, toHit, lastHitBy), as "player1" or "player2". The players and the
/// ball themselves are the fresh engine's entities.
/// </summary>
[Serializable]
public class ParticipantsCodec : ObjectCodec
{
	/// <summary>
	/// Used for both encoding and decoding. The names must match the cases in roleHolder and
	/// setRoleHolder, because any other name falls through to lastHitBy.
	/// </summary>
	private static readonly string[] roles = new string[]{"server", "receiver", "toHit", "lastHitBy"};
	private ReflectionObjectCodec records = new ReflectionObjectCodec();

	public virtual JSONNode encode(object value)
	{
		Participants participants = (Participants)value;
		JSONClass data = new JSONClass();
		data.Add("player1", encodePlayer(participants.player1));
		data.Add("player2", encodePlayer(participants.player2));
		foreach (string role in roles)
		{
			PlayerEntityWrapper player = roleHolder(participants, role);
			// Compared by reference. A role held by nobody, or by a wrapper that is neither
			// player, writes no key, so decoding leaves that role as it was.
			if (player != null && player == participants.player1)
				data.Add(role, new JSONData("player1"));
			else if (player != null && player == participants.player2)
				data.Add(role, new JSONData("player2"));
		}
		return data;
	}

	private JSONNode encodePlayer(PlayerEntityWrapper player)
	{
		JSONClass data = new JSONClass();
		// A missing player still gets an empty object, so both player keys are always written.
		if (player == null)
			return data;
		if (player.score != null)
			data.Add("score", records.encode(player.score));
		if (player.scoreConfig != null)
			data.Add("scoreConfig", records.encode(player.scoreConfig));
		return data;
	}

	public virtual object decode(JSONNode data, Type type, object current)
	{
		Participants participants = (Participants)current;
		decodePlayer(data["player1"], participants.player1);
		decodePlayer(data["player2"], participants.player2);
		foreach (string role in roles)
		{
			string holder = data[role].Value;
			// Any value other than the two player names leaves the role unchanged.
			if (holder == "player1")
				setRoleHolder(participants, role, participants.player1);
			else if (holder == "player2")
				setRoleHolder(participants, role, participants.player2);
		}
		return current;
	}

	private void decodePlayer(JSONNode data, PlayerEntityWrapper player)
	{
		if (player == null || data == null)
			return;
		if (data["score"] != null)
			player.score = (Score)records.decode(data["score"], typeof(Score), player.score);
		if (data["scoreConfig"] != null)
			player.scoreConfig = (ScoreConfig)records.decode(data["scoreConfig"], typeof(ScoreConfig), player.scoreConfig);
	}

	private static PlayerEntityWrapper roleHolder(Participants participants, string role)
	{
		switch (role)
		{
			case "server": return participants.server;
			case "receiver": return participants.receiver;
			case "toHit": return participants.toHit;
			// Any name not matched above maps to lastHitBy.
			default: return participants.lastHitBy;
		}
	}

	private static void setRoleHolder(Participants participants, string role, PlayerEntityWrapper player)
	{
		switch (role)
		{
			case "server": participants.server = player; break;
			case "receiver": participants.receiver = player; break;
			case "toHit": participants.toHit = player; break;
			default: participants.lastHitBy = player; break;
		}
	}
}
