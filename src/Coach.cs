using System;

/// <summary>
/// A coach tier ("Standard", "Semi-pro", "Pro", "Expert") from the coaches table of config.db.
/// </summary>
[Serializable]
public class Coach
{
	public string tier;

	public string name;

	/// <summary>
	/// How much less energy the end of a tour costs with this coach.
	/// </summary>
	public double endTourEnergyReductionRate;

	public Coach()
	{
	}

	public Coach(DataRow row)
	{
		tier = DBScript.toStr(row["tier"]);
		name = DBScript.toStr(row["name"]);
		endTourEnergyReductionRate = DBScript.toDouble(row["endTourEnergyReductionRate"]);
	}
}
