using System;

/// <summary>
/// One place in a round of a tour draw: the seeded player in it, null when that player is no
/// longer known, and that player's score in the round's match where the user played it (null
/// otherwise).
/// </summary>
[Serializable]
public class DrawNode
{
	public SeedConfig player;
	public string score;

	public DrawNode()
	{
	}

	public DrawNode(SeedConfig player)
	{
		this.player = player;
	}
}
