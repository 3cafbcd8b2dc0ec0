using System;

/// <summary>
/// The match's outer event bus: what the game tells the view holding it (start, score, finish,
/// exit, court loaded...).
/// </summary>
[Serializable]
public class Messenger {
	public Signal0 matchStarted;
	// won, forfeited
	public Signal2 exitMatch;
	public Signal0 matchForfeit;
	// forfeited
	public Signal1 matchForfeitDialogue;
	public Signal1 changedVolume;
	// server, receiver
	public Signal2 aceHit;
	// winner, loser
	public Signal2 winnerHit;
	public Signal0 scoreChanged;
	// won, forfeited
	public Signal2 matchFinished;
	public Signal1 courtLoaded;
	public Signal0 replay;

	public Messenger() {
		this.matchStarted = new Signal0();
		this.exitMatch = new Signal2(typeof(bool), typeof(bool));
		this.matchForfeit = new Signal0();
		this.matchForfeitDialogue = new Signal1(typeof(bool));
		this.changedVolume = new Signal1(typeof(double));
		this.aceHit = new Signal2(typeof(PlayerConfig), typeof(PlayerConfig));
		this.winnerHit = new Signal2(typeof(PlayerConfig), typeof(PlayerConfig));
		this.scoreChanged = new Signal0();
		this.matchFinished = new Signal2(typeof(bool), typeof(bool));
		this.courtLoaded = new Signal1(typeof(CourtBackgroundCreator));
		this.replay = new Signal0();
	}
}
