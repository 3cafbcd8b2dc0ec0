using System;

/// <summary>
/// A row of the tour schedule: the tour's title, its points and its status text; past rows are
/// greyed.
/// </summary>
[Serializable]
public class TourScheduleTileData : TileData
{
	public string title;
	public int points;
	public string status;
	public bool setTextColorToGrey;

	public TourScheduleTileData(string title, int points, string status, bool setTextColorToGrey)
	{
		this.title = title;
		this.points = points;
		this.status = status;
		this.setTextColorToGrey = setTextColorToGrey;
	}

	public virtual object id { get; set; }

	public virtual void updateState()
	{
	}
}
