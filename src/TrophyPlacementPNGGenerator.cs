/*
 * Captures a screenshot for every trophy in the list, held first by a neutral male character and
 * then by a neutral female one. Start is a coroutine that builds the character and yields a frame.
 * It then sets a TrophyURL built from the URL template for each trophy and captures the screen,
 * yielding one frame between captures. Afterwards it destroys the male model and repeats the loop
 * with the female. Each file name joins the trophy's hand type, the gender and the trophy id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TrophyPlacementPNGGenerator : MonoBehaviour
{
	/// <summary>
	/// Start replaces only {TROPHY}; {OS} and {RES} stay as written in the URL it builds.
	/// </summary>
	public readonly string urlformat;
	public CharacterModel character;
	/// <summary>
	/// Each id is substituted for {TROPHY} and used in the file name; list order is capture order.
	/// </summary>
	public List<string> trophies;
	
	public TrophyPlacementPNGGenerator()
	{
		urlformat = "http://static.studio.example/db/tennislive/trophies/{OS}/{TROPHY}@{RES}.png";
		trophies = new List<string>((new string[] {
			"trophy10_hands1",
			"trophy11_hands2",
			"trophy12_hands3",
			"trophy13_hands1",
			"trophy14_hands2",
			"trophy15_hands2",
			"trophy16_hands2",
			"trophy17_hands3",
			"trophy18_hands2",
			"trophy19_hands3",
			"trophy1a_hands1",
			"trophy1b_hands3",
			"trophy20_hands2",
			"trophy21_hands1",
			"trophy22_hands3",
			"trophy23_hands2",
			"trophy24_hands2",
			"trophy25_hands2",
			"trophy26_hands2",
			"trophy27_hands3",
			"trophy28_hands2",
			"trophy29_hands2",
			"trophy2a_hands3",
			"trophy2b_hands2",
			"trophy30_hands3",
			"trophy31_hands3",
			"trophy32_hands2",
			"trophy33_hands2",
			"trophy34_hands2",
			"trophy35_hands1",
			"trophy36_hands2",
			"trophy37_hands1",
			"trophy38_hands2",
			"trophy39_hands2",
			"trophy3a_hands2",
			"trophy3b_hands3",
			"trophy40_hands1",
			"trophy41_hands1",
			"trophy42_hands2",
			"trophy43_hands1",
			"trophy44_hands2",
			"trophy45_hands2",
			"trophy46_hands2",
			"trophy47_hands2",
			"trophy48_hands1",
			"trophy49_hands1",
			"trophy4a_hands2",
			"trophy4b_hands2",
			"trophy50_hands3",
			"trophy51_hands2",
			"trophy52_hands3",
			"trophy5_hands1",
			"trophy6_hands3",
			"trophy7_hands2",
			"trophy8_hands2",
			"trophy9_hands2"
			}));
	}

	/// <summary>
	/// Fixed look for the captures: medium female hair, no headgear, black hair, white hat and kit,
	/// right-handed with a one-handed backhand.
	/// </summary>
	public virtual CommonPlayerConfig getNeutralFemaleConfig()
	{
		CommonPlayerConfig commonPlayerConfig = new CommonPlayerConfig();
		commonPlayerConfig.hairStyle = CharacterConfig.femaleMedium;
		commonPlayerConfig.headGear = CharacterConfig.none;
		commonPlayerConfig.skinColour = STCommon.HexToRGB("71502B");
		commonPlayerConfig.hairColour = Color.black;
		commonPlayerConfig.hatColour = Color.white;
		commonPlayerConfig.kitColour = Color.white;
		commonPlayerConfig.kitSecondaryColour = Color.white;
		commonPlayerConfig.female = true;
		commonPlayerConfig.leftHanded = false;
		commonPlayerConfig.twoHandedBackhand = false;
		commonPlayerConfig.racquetLowColour = STCommon.HexToRGB(CharacterConfig.skinColor2);
		commonPlayerConfig.racquetHighColour = Color.white;
		return commonPlayerConfig;
	}

	/// <summary>
	/// Sets the same fields as the female config; only hair style, skin colour, hair colour and the
	/// female flag differ.
	/// </summary>
	public virtual CommonPlayerConfig getNeutralMaleConfig()
	{
		CommonPlayerConfig commonPlayerConfig = new CommonPlayerConfig();
		commonPlayerConfig.hairStyle = CharacterConfig.maleShort;
		commonPlayerConfig.headGear = CharacterConfig.none;
		commonPlayerConfig.skinColour = STCommon.HexToRGB(CharacterConfig.skinColor3);
		commonPlayerConfig.hairColour = STCommon.HexToRGB(CharacterConfig.hairColor3);
		commonPlayerConfig.hatColour = Color.white;
		commonPlayerConfig.kitColour = Color.white;
		commonPlayerConfig.kitSecondaryColour = Color.white;
		commonPlayerConfig.female = false;
		commonPlayerConfig.leftHanded = false;
		commonPlayerConfig.twoHandedBackhand = false;
		commonPlayerConfig.racquetLowColour = STCommon.HexToRGB(CharacterConfig.skinColor2);
		commonPlayerConfig.racquetHighColour = Color.white;
		return commonPlayerConfig;
	}

	public virtual System.Collections.IEnumerator Start()
	{
		character = CharacterModel.create(getNeutralMaleConfig(), CharacterModel.model6);
		// Gives the new model one frame before the first trophy is applied and captured.
		yield return 0;
		int i = 0;
		TrophyURL trophyURL = null;
		for (i = 0; i < trophies.Count; i++)
		{
			character.trophy = trophyURL = new TrophyURL(urlformat.Replace("{TROPHY}", trophies[i]));
			// For example, the first id with a handType of h gives the file
			// hmale_trophy10_hands1.png.
			Application.CaptureScreenshot(((trophyURL.handType) + "male_" + trophies[i]) + ".png");
			// Application.CaptureScreenshot writes at the end of the frame, so yielding here lets
			// each capture finish before the next trophy is set.
			yield return 0;
		}
		i = 0;
		// DestroyImmediate removes the male model at once, so it cannot appear in the female
		// captures.
		UnityEngine.Object.DestroyImmediate(character.gameObject);
		character = CharacterModel.create(getNeutralFemaleConfig(), CharacterModel.model6);
		yield return 0;
		for (i = 0; i < trophies.Count; i++)
		{
			character.trophy = trophyURL = new TrophyURL(urlformat.Replace("{TROPHY}", trophies[i]));
			// The female_ part keeps these files from overwriting the male set.
			Application.CaptureScreenshot(((trophyURL.handType) + "female_" + trophies[i]) + ".png");
			yield return 0;
		}
	}
}
