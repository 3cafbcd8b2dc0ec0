using System;
using System.Collections.Generic;

/// <summary>
/// A row of the tour rank table: the player at a rank, with the season points after their latest
/// tournament and their rank after the one before it. The row's id is the player id, "user" for
/// the user's own row.
/// </summary>
[Serializable]
public class RankTileData : TileData
{
	public List<TournamentResult> results;
	public string playerId;
	public string name;
	public int rankInt;
	public int pointInt;
	/// <summary>The rank after the tournament before the latest, 0 when there is none.</summary>
	public int previousRank;

	public RankTileData(List<TournamentResult> results, int rank)
	{
		this.results = results;
		rankInt = rank;
		TournamentResult latest = null;
		TournamentResult previous = null;
		foreach (TournamentResult result in results)
		{
			if (latest == null || result.tournamentId > latest.tournamentId)
			{
				previous = latest;
				latest = result;
			}
			else if (previous == null || result.tournamentId > previous.tournamentId)
				previous = result;
		}
		if (latest != null)
		{
			playerId = latest.playerId;
			pointInt = latest.cumlativePoints;
		}
		if (previous != null)
			previousRank = previous.rank;
		PlayerAccount account = App.Instance().storeManager.accountStore.retrievePlayer();
		id = account != null && playerId == account.playerId ? "user" : playerId;
		// Opponents are named from the tour's player list, anyone else from the friends ranking last
		// fetched (the player and those they follow); the user's row takes the account's name when
		// it is drawn.
		Dictionary<string, PlayerConfig> opponents = App.Instance().storeManager.tourStore.opponents;
		PlayerConfig opponent;
		if (playerId != null && opponents != null && opponents.TryGetValue(playerId, out opponent))
			name = opponent.fullName;
		else
			foreach (LitJson.JsonData friend in App.Instance().storeManager.playerLocalizedRankStore.retrievePlayerRanking().world.players)
				if ((string)friend["playerId"] == playerId)
					name = (string)friend["displayName"];
	}

	public virtual object id { get; set; }

	public virtual void updateState()
	{
	}
}
