using System;

/// <summary>
/// A row of the shoes table of config.db, as stored (colours as hex text). The speed and reaction
/// values are percentages added to the player's own.
/// </summary>
[Serializable]
public class ShoeData
{
	public string id;

	public string name;

	public double runningSpeedMale;

	public double runningSpeedFemale;

	public double reactionTimeMale;

	public double reactionTimeFemale;

	public double displayRunningSpeedMale;

	public string color1;

	public string color2;

	public ShoeData()
	{
	}

	public ShoeData(DataRow row)
	{
		id = DBScript.toStr(row["id"]);
		name = DBScript.toStr(row["name"]);
		runningSpeedMale = DBScript.toDouble(row["runningSpeedMale"]);
		runningSpeedFemale = DBScript.toDouble(row["runningSpeedFemale"]);
		reactionTimeMale = DBScript.toDouble(row["reactionTimeMale"]);
		reactionTimeFemale = DBScript.toDouble(row["reactionTimeFemale"]);
		displayRunningSpeedMale = DBScript.toDouble(row["displayRunningSpeedMale"]);
		color1 = DBScript.toStr(row["color1"]);
		color2 = DBScript.toStr(row["color2"]);
	}
}
