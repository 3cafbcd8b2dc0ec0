using System;

/// <summary>
/// The tour the player has paid to enter, kept encrypted in the purchase store.
/// </summary>
[Serializable]
public class TourRecord
{
	public string tournamentId;

	public string seasonId;

	public TourRecord()
	{
	}

	public TourRecord(string tournamentId, string seasonId)
	{
		this.tournamentId = tournamentId;
		this.seasonId = seasonId;
	}
}
