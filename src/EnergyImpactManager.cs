/*
 * Scales a player's attributes by current energy. At 100 energy nothing changes; as energy falls,
 * each value moves linearly toward 90% of its base, or toward 110% for follow-through and reaction
 * time. The passed config is modified and returned.
 */
using System;
using SimpleJSON;
using UnityEngine;

[Serializable]
public class EnergyImpactManager
{
	public const double maxChangeForDecreasingValues = 0.9;
	public const double maxChangeForIncreasingValues = 1.1;
	/// <summary>
	/// Modifies the passed config in place and returns the same object, so calling it twice on one
	/// config applies the change twice.
	/// </summary>
	public static PlayerConfig calculateEnergyImpactOnPlayer(PlayerConfig playerConfig)
	{
		double energyLevel = App.Instance().storeManager.energyManagerService.getCurrentUserEnergy();
		playerConfig.runSpeed = EnergyImpactManager.calculateChangeInAttribute(playerConfig.runSpeed, energyLevel, false);
		playerConfig.serveSpeed = EnergyImpactManager.calculateChangeInAttribute(playerConfig.serveSpeed, energyLevel, false);
		playerConfig.smashSpeed = EnergyImpactManager.calculateChangeInAttribute(playerConfig.smashSpeed, energyLevel, false);
		playerConfig.forehandSpeed = EnergyImpactManager.calculateChangeInAttribute(playerConfig.forehandSpeed, energyLevel, false);
		playerConfig.backhandSpeed = EnergyImpactManager.calculateChangeInAttribute(playerConfig.backhandSpeed, energyLevel, false);
		playerConfig.followThroughTime = EnergyImpactManager.calculateChangeInAttribute(playerConfig.followThroughTime, energyLevel, true);
		playerConfig.reactionTime = EnergyImpactManager.calculateChangeInAttribute(playerConfig.reactionTime, energyLevel, true);
		playerConfig.accuracy = EnergyImpactManager.calculateChangeInAttribute(playerConfig.accuracy, energyLevel, false);
		playerConfig.shotPlacement = EnergyImpactManager.calculateChangeInAttribute(playerConfig.shotPlacement, energyLevel, false);
		return playerConfig;
	}

	private static double calculateChangeInAttribute(double baseValue, double energyValue, bool isIncreasingValue)
	{
		// With base 10 and energy 50, a decreasing value gives 10 - 10 × 0.1 × 50 / 100 = 9.5 and
		// an increasing one gives 10 + 0.1 × 10 × 50 / 100 = 10.5. Energy above 100 would push
		// values the other way.
		return isIncreasingValue ? (baseValue + (maxChangeForIncreasingValues - 1) * baseValue * (100 - energyValue) / 100) : (baseValue - baseValue * (1 - maxChangeForDecreasingValues) * (100 - energyValue) / 100);
	}
}
