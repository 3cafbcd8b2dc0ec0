using System;
using UnityEngine;

/// <summary>
/// Everything a match is set up from: which match of which mode, the two players, venue and
/// scoring, the practice drill if any, and how it finishes. Built by PlayersStore, MainMenu and
/// MatchConfigurator, then completed by MatchConfigurator.configureMatch before play.
/// </summary>
[Serializable]
public class MatchConfig
{
	public string id;
	/// <summary>"practice", "tutorial", "tour", "exhibition" or "daily".</summary>
	public string gameMode;
	/// <summary>The level of a practice match, or the round of a tour match.</summary>
	public int gameLevel;
	/// <summary>The match offered next when this one is lost.</summary>
	public string matchIdIfLose;
	public string title;
	public int seasonId;
	public int totalRounds;
	public bool isDaily;
	/// <summary>True when playing costs a token.</summary>
	public bool isToken;
	public bool isReplay;
	public bool isChampionship;

	public PlayerConfig player;
	public PlayerConfig opponent;
	public Racquet playerRacquet;
	public Racquet opponentRacquet;
	public VenueConfig venue;
	public int numberOfSets = 1;
	/// <summary>Null until a mode sets it; then it decides the scoring.</summary>
	public GameType gameType;

	/// <summary>
	/// The match's attribute gains, from its row in the matches table.
	/// </summary>
	public double runSpeed;
	public double serveSpeed;
	public double smashSpeed;
	public double forehandSpeed;
	public double backhandSpeed;
	public double followThroughTime;
	public double reactionTime;
	public double accuracy;
	public double netApproachProbability;

	/// <summary>The practice drill: "Timing", "Service" or "Placement", and its settings.</summary>
	public string practiceSystem;
	public PracticeComponent practiceComponent;
	public BallMachineConfig ballMachine;
	public PlacementTargetComponent placementTarget;
	public bool pracometer;

	public UserControlOptions userControlMethod = UserControlOptions.touch;
	/// <summary>From 0 to 1.</summary>
	public double initialVolume = 1;
	public string gameModeLogoName;
	public ForfeitDialogue forfeitDialogue;

	/// <summary>0 for none, 1 for a match win, 2 for a tour final.</summary>
	public int celebrationLevel;
	/// <summary>The system type that runs the end-of-match screens, and the state it shares.</summary>
	public Type finishSystem;
	public FinishBase finishComponent;
	/// <summary>The mode's Post...ScoreHandler that records the result.</summary>
	public object postMatchScoreHandler;
}
