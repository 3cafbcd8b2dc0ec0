using System;
using UnityEngine;

/// <summary>
/// Shows a player's or an item's attributes: power and accuracy (from a racquet), speed and
/// reaction (from shoes), or all four from a player's configuration.
/// </summary>
[Serializable]
public class AttributePanel : MonoBehaviour
{
	public tk2dTextMesh powerValue;
	public tk2dTextMesh accuracyValue;
	public tk2dTextMesh speedValue;
	public tk2dTextMesh reactionValue;

	/// <summary>A racquet tile sets power and accuracy, a shoe tile speed and reaction.</summary>
	public virtual void setData(TileData data)
	{
		RacquetTileData racquet = data as RacquetTileData;
		if (racquet != null)
		{
			powerValue.text = format(racquet.power);
			accuracyValue.text = format(racquet.accuracy);
		}
		ShoeTileData shoe = data as ShoeTileData;
		if (shoe != null)
		{
			speedValue.text = format(shoe.speed);
			reactionValue.text = format(shoe.reaction);
		}
	}

	public virtual void setPlayerData(PlayerConfig player)
	{
		powerValue.text = format(player.forehandSpeed);
		accuracyValue.text = format(player.accuracy);
		speedValue.text = format(player.runSpeed);
		reactionValue.text = format(player.reactionTime);
	}

	/// <summary>
	/// The signed-in player with the racquet's power and accuracy; withEnergy lowers the player's
	/// attributes as the current energy does in a match.
	/// </summary>
	public virtual void playerConfigToAttributePanel(RacquetTileData racquet, bool withEnergy)
	{
		PlayerConfig player = App.Instance().storeManager.accountStore.playerAccount.toPlayerConfig();
		if (withEnergy)
			player = EnergyImpactManager.calculateEnergyImpactOnPlayer(player);
		setPlayerData(player);
		setData(racquet);
	}

	private static string format(double value)
	{
		return Math.Round(value, 1).ToString();
	}
}
