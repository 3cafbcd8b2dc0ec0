using System;
using System.Collections.Generic;

/// <summary>
/// The player's draw in one tour: every round's nodes (rounds[0] is the first round), the round
/// the player is in and which half of the draw holds the player.
/// </summary>
[Serializable]
public class TourDrawStatus
{
	public string tournamentId;

	public int seasonId;

	public int currentRound;

	public int totalRounds;

	public bool isPlayerInUpperHalf;

	public List<List<DrawNode>> rounds;

	public TourDrawStatus()
	{
		rounds = new List<List<DrawNode>>();
	}
}
