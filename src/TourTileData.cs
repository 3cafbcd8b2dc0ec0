using System;

/// <summary>
/// A tour of the tour menu: the tour, the player's result in it and the draw in progress, and the
/// state the tile shows, worked out from them by updateState.
/// </summary>
[Serializable]
public class TourTileData : TileData
{
	public enum State
	{
		/// <summary>Not open to the player; a result, if any, is from before.</summary>
		Closed,
		/// <summary>Open to the player and not started.</summary>
		Open,
		/// <summary>The player's draw is under way.</summary>
		InProgress,
		/// <summary>Played, the result not yet on the server.</summary>
		PresentNotSynced,
		/// <summary>Played, the result on the server.</summary>
		PresentSynced
	}

	public Tour tour;
	public TournamentResult result;
	public TourDrawStatus drawStatus;
	/// <summary>Whether the player may enter the tour now.</summary>
	public bool open;
	public State state;

	public TourTileData(Tour tour, TournamentResult result, TourDrawStatus drawStatus, bool open)
	{
		this.tour = tour;
		this.result = result;
		this.drawStatus = drawStatus;
		this.open = open;
		id = tour.matchId;
		updateState();
	}

	/// <summary>The player has a result in this tour.</summary>
	public virtual bool isCompleted
	{
		get { return result != null; }
	}

	public virtual object id { get; set; }

	/// <summary>A draw under way comes first, then a result (synced or not), then whether the tour is open.</summary>
	public virtual void updateState()
	{
		if (drawStatus != null) state = State.InProgress;
		else if (result != null) state = result.syncRequired ? State.PresentNotSynced : State.PresentSynced;
		else state = open ? State.Open : State.Closed;
	}
}
