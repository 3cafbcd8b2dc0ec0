/*
 * Serializable bundle of practice placement state with participants, match events, the placement
 * target and the pause. The constructor stores each of the five arguments in the same-named field.
 */
using System;
using UnityEngine;

[Serializable]
public class PracticePlacementNode
{
    public PracticePlacement placement;
    public Participants participants;
    public MatchEvents events;
    public PlacementTargetComponent target;
    public Pause pause;

    public PracticePlacementNode(PracticePlacement placement, Participants participants, MatchEvents events, PlacementTargetComponent target, Pause pause)
    {
        this.placement = placement;
        this.participants = participants;
        this.events = events;
        this.target = target;
        this.pause = pause;
    }
}
