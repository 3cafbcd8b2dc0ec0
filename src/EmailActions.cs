/// <summary>
/// What the button of a coach e-mail does; messages carry the name as text (ToString()).
/// STORE is resolved to one of the three stores by the message id.
/// </summary>
public enum EmailActions
{
	NONE,
	COACH,
	STORE,
	ENERGY_STORE,
	RACQUET_STORE,
	SHOE_STORE,
	RANKINGS,
	SCHEDULE,
	TRAINING,
	PLAY,
	LOGIN,
	WATCH,
	TUTORIAL
}
