using System;

/// <summary>
/// One place in a round of a tour draw: the seeded player in it, null when that player is no
/// longer known.
/// </summary>
[Serializable]
public class DrawNode
{
	public SeedConfig player;

	public DrawNode()
	{
	}

	public DrawNode(SeedConfig player)
	{
		this.player = player;
	}
}
