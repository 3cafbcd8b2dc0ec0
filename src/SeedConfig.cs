using System;

/// <summary>
/// One place in a tour draw: the player in it, and whether that player is the user.
/// </summary>
[Serializable]
public class SeedConfig
{
	public PlayerConfig player;
	public bool isYou;
}
