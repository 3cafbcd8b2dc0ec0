using System;

/// <summary>
/// A player found by a friends search; following is set once the user follows them.
/// </summary>
[Serializable]
public class STFriend
{
	public string playerId;

	public string displayName;

	public string firstName;

	public string lastName;

	public int rank;

	public bool following;
}
