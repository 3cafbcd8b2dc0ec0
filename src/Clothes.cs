using System;
using UnityEngine;

/// <summary>
/// A kit from the clothes table of config.db: its main and second colours.
/// </summary>
[Serializable]
public class Clothes
{
	public string id;

	public string name;

	public Color kitColour;

	public Color kitSecondaryColour;

	public Clothes()
	{
	}

	public Clothes(DataRow row)
	{
		id = DBScript.toStr(row["id"]);
		name = DBScript.toStr(row["name"]);
		kitColour = STCommon.HexToRGB(DBScript.toStr(row["kitColour"]));
		kitSecondaryColour = STCommon.HexToRGB(DBScript.toStr(row["kitSecondaryColour"]));
	}
}
