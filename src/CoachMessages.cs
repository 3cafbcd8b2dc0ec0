/// <summary>
/// Numbers of the coach messages; the message with number N is "Coach_message_N" in config.db.
/// </summary>
public enum CoachMessages
{
	EndInitialTrainingNewUser = 1,
	FreeEnergyDrink = 2,
	AchievedTopRank = 3,
	AccessTour32 = 4,
	AccessTour45 = 5,
	RankingIncrease = 6,
	LossAccessTour45 = 7,
	LossAccessTour32 = 8,
	RankingDecrease = 9,
	NewSeasonMessage = 10,
	NewCoachAvailableSemipro = 11,
	NewCoachAvailablePro = 12,
	NewCoachAvailableExpert = 13,
	RacquetRacquetUpsell = 14,
	RacquetShoesUpsell = 15
}
