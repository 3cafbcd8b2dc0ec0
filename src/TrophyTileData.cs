using System;

/// <summary>
/// A trophy of the trophy cabinet.
/// </summary>
[Serializable]
public class TrophyTileData : TileData
{
	/// <summary>A trophy won: when (Unix seconds), at which event, and its picture.</summary>
	[Serializable]
	public class Trophy
	{
		public uint time;
		public string title;
		public TrophyURL image;
	}

	public Trophy trophy;

	public TrophyTileData(Trophy trophy)
	{
		this.trophy = trophy;
	}

	public virtual object id { get; set; }

	public virtual void updateState()
	{
	}
}
