using System;
using UnityEngine;

/// <summary>
/// Base of the list tiles: a tile is given its TileData, draws it in prepareTile and tells the list
/// how long it is along the list's axis. The tour tiles also sync their result through the members
/// below; every other tile leaves them as they are.
/// </summary>
[Serializable]
public class ItemRenderer : MonoBehaviour
{
	/// <summary>The tile's size along the list, used by the list to space the tiles.</summary>
	public virtual float length { get { return 0f; } }

	public virtual bool syncing { get; set; }

	public virtual void Awake()
	{
	}

	/// <summary>Shows the tile data on the tile's fields.</summary>
	public virtual void prepareTile()
	{
	}

	public virtual void setData(TileData data)
	{
	}

	public virtual TileData getData()
	{
		return null;
	}

	public virtual void clearPrice()
	{
	}

	public virtual void syncResults()
	{
	}

	public virtual void resultSubmit(TournamentResult success)
	{
	}

	public virtual void resultSubmitConflict(TournamentResult result)
	{
	}

	public virtual void resultSubmitTimeout(string tourId)
	{
	}

	public virtual void OnDestroy()
	{
	}
}
