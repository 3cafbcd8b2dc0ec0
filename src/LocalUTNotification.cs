/// <summary>
/// The local notifications the game schedules: energy full again, and the reminders to play
/// tournaments.
/// </summary>
public enum LocalUTNotification
{
	FullEnergy,
	GenericThreeTournaments,
	GenericFourTournaments
}
