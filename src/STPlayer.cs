using System;

/// <summary>
/// A player as the server knows it: ids, names, versions, coach, gender, energy drinks and the
/// current avatar (null until the appearance is chosen).
/// </summary>
[Serializable]
public class STPlayer
{
	public string playerId;

	public string displayName;

	public string firstName;

	public string lastName;

	public string buildVersion;

	public string installedVersion;

	public string coach;

	public string playerGender;

	public int energyDrinks;

	public bool isAnonymous;

	public STAvatar avatar;

	public virtual bool female
	{
		get { return playerGender == "female" || (string.IsNullOrEmpty(playerGender) && avatar != null && avatar.female); }
	}
}
