using System;
using System.Collections.Generic;

/// <summary>
/// One item of the draw list: the nodes it shows, in pairs of opponents (0 with 1, 2 with 3...),
/// the tour's round count and the round on show.
/// </summary>
[Serializable]
public class DrawPanelItemData : TileData
{
	public List<DrawNode> nodes;
	public int totalRounds;
	public int currentRound;
	/// <summary>The semi-final and final items, which show the last four of the draw.</summary>
	public bool lastFour;
	/// <summary>The item holds nodes of the player's half of the draw only.</summary>
	public bool playerHalfOnly;
	/// <summary>The final's item, the semi-final nodes with the final's pair drawn from them.</summary>
	public bool isFinal;

	/// <summary>Two pairs of one half of the draw.</summary>
	public DrawPanelItemData(DrawNode n0, DrawNode n1, DrawNode n2, DrawNode n3, int totalRounds)
		: this(n0, n1, n2, n3, false, totalRounds, true, false)
	{
	}

	/// <summary>The quarter-final's four pairs, the player's half first.</summary>
	public DrawPanelItemData(DrawNode n0, DrawNode n1, DrawNode n2, DrawNode n3, DrawNode n4, DrawNode n5, DrawNode n6, DrawNode n7, int totalRounds)
		: this(n0, n1, n2, n3, false, totalRounds, false, false)
	{
		nodes.AddRange(new DrawNode[] { n4, n5, n6, n7 });
	}

	public DrawPanelItemData(DrawNode n0, DrawNode n1, DrawNode n2, DrawNode n3, bool lastFour, int totalRounds, bool playerHalfOnly, bool isFinal)
	{
		nodes = new List<DrawNode>(new DrawNode[] { n0, n1, n2, n3 });
		this.lastFour = lastFour;
		this.totalRounds = totalRounds;
		this.playerHalfOnly = playerHalfOnly;
		this.isFinal = isFinal;
	}

	public virtual object id { get; set; }

	public virtual void updateState()
	{
	}
}
