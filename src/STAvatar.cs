using System;

/// <summary>
/// The player's look (the CommonPlayerConfig part) and the equipped clothes, racquet and shoes.
/// </summary>
[Serializable]
public class STAvatar : CommonPlayerConfig
{
	public string clothes;

	public string racquet;

	public string shoes;

	public bool syncRequired;

	public STAvatar()
	{
	}

	public STAvatar(STAvatar other)
	{
		if (other != null)
		{
			other.copyTo(this);
		}
	}

	public virtual void copyTo(STAvatar other)
	{
		copyAppearanceTo(other);
		other.clothes = clothes;
		other.racquet = racquet;
		other.shoes = shoes;
		other.syncRequired = syncRequired;
	}
}
