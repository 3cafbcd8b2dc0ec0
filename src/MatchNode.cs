/*
 * Serializable bundle of match-level references: match, point state, participants, events, audio,
 * config, pause and game state.
 */
using UnityEngine;
using System;

[Serializable]
public class MatchNode
{
    public Match match;
    public PointState point;
    public Participants participants;
    public MatchEvents events;
    public Audio audio;
    public MatchConfig config;
    public Pause pause;
    public GameState gameState;

    /// <summary>
    /// Leaves every field null, so callers can assign the fields one at a time instead of passing
    /// all eight at once.
    /// </summary>
    public MatchNode()
    {
    }

    public MatchNode(Match match, PointState point, Participants participants, MatchEvents events, Audio audio, MatchConfig config, Pause pause, GameState gameState)
    {
        this.match = match;
        this.point = point;
        this.participants = participants;
        this.events = events;
        this.audio = audio;
        this.config = config;
        this.pause = pause;
        this.gameState = gameState;
    }
}
