/*
 * Serializable bundle of scoreboard, participants and a MatchConfig. The MatchConfig is stored in
 * the field named match.
 */
using System;

[Serializable]
public class ScoreboardNode
{
    public Scoreboard scoreboard;
    public Participants participants;
    public MatchConfig match;

    public ScoreboardNode(Scoreboard scoreboard, Participants participants, MatchConfig match)
    {
        this.scoreboard = scoreboard;
        this.participants = participants;
        this.match = match;
    }
}
