using System;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// A match player: names, looks and playing skills. Speeds are in the game's feet per second,
/// times in seconds; accuracy and shotPlacement are skill levels; netApproachProbability (0 to 1)
/// is how often the player comes to the net. grunt is "none", "short" or "long".
/// </summary>
[Serializable]
public class PlayerConfig : CommonPlayerConfig
{
	public string id;
	public string fullName;
	public string shortName;
	public bool userControlled;
	public string grunt = "none";
	public double runSpeed;
	public double serveSpeed;
	public double smashSpeed;
	public double forehandSpeed;
	public double backhandSpeed;
	public double followThroughTime;
	public double reactionTime;
	public double accuracy;
	public double shotPlacement;
	public double netApproachProbability;

	public PlayerConfig()
	{
	}

	/// <summary>
	/// Reads a row of the players table, whose columns are named as these fields; the booleans are
	/// 0 or 1 and the colours hex strings such as "FFFFFF" (never null).
	/// </summary>
	public PlayerConfig(DataRow row)
	{
		id = row["id"] as string;
		fullName = row["fullName"] as string;
		shortName = row["shortName"] as string;
		female = RuntimeServices.UnboxBoolean(row["female"]);
		leftHanded = RuntimeServices.UnboxBoolean(row["leftHanded"]);
		twoHandedBackhand = RuntimeServices.UnboxBoolean(row["twoHandedBackhand"]);
		grunt = row["grunt"] as string;
		hairStyle = row["hairStyle"] as string;
		headGear = row["headGear"] as string;
		skinColour = STCommon.HexToRGB((string)row["skinColour"]);
		hairColour = STCommon.HexToRGB((string)row["hairColour"]);
		hatColour = STCommon.HexToRGB((string)row["hatColour"]);
		kitColour = STCommon.HexToRGB((string)row["kitColour"]);
		kitSecondaryColour = STCommon.HexToRGB((string)row["kitSecondaryColour"]);
		racquetLowColour = STCommon.HexToRGB((string)row["racquetLowColour"]);
		racquetHighColour = STCommon.HexToRGB((string)row["racquetHighColour"]);
		runSpeed = RuntimeServices.UnboxDouble(row["runSpeed"]);
		serveSpeed = RuntimeServices.UnboxDouble(row["serveSpeed"]);
		smashSpeed = RuntimeServices.UnboxDouble(row["smashSpeed"]);
		forehandSpeed = RuntimeServices.UnboxDouble(row["forehandSpeed"]);
		backhandSpeed = RuntimeServices.UnboxDouble(row["backhandSpeed"]);
		followThroughTime = RuntimeServices.UnboxDouble(row["followThroughTime"]);
		reactionTime = RuntimeServices.UnboxDouble(row["reactionTime"]);
		accuracy = RuntimeServices.UnboxDouble(row["accuracy"]);
		shotPlacement = RuntimeServices.UnboxDouble(row["shotPlacement"]);
		netApproachProbability = RuntimeServices.UnboxDouble(row["netApproachProbability"]);
	}

	/// <summary>
	/// A separate copy, so changes for one match leave the original as it was.
	/// </summary>
	public virtual object clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Copies every field into the other config.
	/// </summary>
	public virtual void copyTo(PlayerConfig other)
	{
		copyAppearanceTo(other);
		other.id = id;
		other.fullName = fullName;
		other.shortName = shortName;
		other.userControlled = userControlled;
		other.grunt = grunt;
		other.runSpeed = runSpeed;
		other.serveSpeed = serveSpeed;
		other.smashSpeed = smashSpeed;
		other.forehandSpeed = forehandSpeed;
		other.backhandSpeed = backhandSpeed;
		other.followThroughTime = followThroughTime;
		other.reactionTime = reactionTime;
		other.accuracy = accuracy;
		other.shotPlacement = shotPlacement;
		other.netApproachProbability = netApproachProbability;
	}
}
