/*
 * Holds one racquet's stats as plain fields. The row constructor fills them from the database, and
 * the empty constructor leaves them at their defaults.
 */
using System;

/// <summary>
/// A row of the racquets table of config.db, as stored (colours as hex text).
/// </summary>
[Serializable]
public class RacquetData
{
	public string id;

	public string name;

	public double powerFactor;

	public double accuracyFactor;

	public double displayPower;

	public double displayAccuracy;

	public double optimalReach;

	public double maximumReach;

	public string highlightColour;

	public string lowlightColour;

	public RacquetData()
	{
	}

	public RacquetData(DataRow row)
	{
		id = DBScript.toStr(row["id"]);
		name = DBScript.toStr(row["name"]);
		powerFactor = DBScript.toDouble(row["powerFactor"]);
		accuracyFactor = DBScript.toDouble(row["accuracyFactor"]);
		displayPower = DBScript.toDouble(row["displayPower"]);
		displayAccuracy = DBScript.toDouble(row["displayAccuracy"]);
		optimalReach = DBScript.toDouble(row["optimalReach"]);
		maximumReach = DBScript.toDouble(row["maximumReach"]);
		highlightColour = DBScript.toStr(row["highlightColour"]);
		lowlightColour = DBScript.toStr(row["lowlightColour"]);
	}
}
