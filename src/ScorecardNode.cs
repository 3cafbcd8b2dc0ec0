/*
 * Serializable bundle of scorecard, participants, display and match config, filled field by field.
 */
using System;
using UnityEngine;

[Serializable]
public class ScorecardNode
{
    public Scorecard scorecard;
    public Participants participants;
    public STDisplay display;
    public MatchConfig matchConfig;
}
