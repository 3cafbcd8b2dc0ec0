/// <summary>
/// Outcome of an attempt to drink an energy drink.
/// </summary>
public enum ConsumeEnergyDrinkStatus
{
	Success,
	NoDrinks,
	EnergyFull
}
