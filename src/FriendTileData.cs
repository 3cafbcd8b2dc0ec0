using System;

/// <summary>
/// A player found by a friends search, as a row of the friends table: the row's number, the
/// player's name and rank, and whether the user follows them.
/// </summary>
[Serializable]
public class FriendTileData : TileData
{
	/// <summary>The character models the rows show for male and female players, shared by every row.</summary>
	public static CharacterModel male;
	public static CharacterModel female;

	public STFriend stFriend;
	public string playerId;
	public string name;
	public int rank;
	/// <summary>The row's number in the table, from 1.</summary>
	public int number;
	public bool following;
	/// <summary>The last row hides its divider line.</summary>
	public bool hideLine;

	public FriendTileData(STFriend friend, int number)
	{
		stFriend = friend;
		playerId = friend.playerId;
		id = friend.playerId;
		// The full name when both parts are known, otherwise the display name.
		name = !string.IsNullOrEmpty(friend.firstName) && !string.IsNullOrEmpty(friend.lastName)
			? friend.firstName + " " + friend.lastName
			: friend.displayName;
		rank = friend.rank;
		following = friend.following;
		this.number = number;
	}

	public virtual object id { get; set; }

	public virtual void updateState()
	{
	}
}
