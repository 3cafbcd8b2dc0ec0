/*
 * Serializable bundle of practice service state with participants, point state, match events and
 * the placement target. The constructor copies each of the five references into its field,
 * unvalidated.
 */
using System;

[Serializable]
public class PracticeServiceNode
{
    public PracticeService service;
    public Participants participants;
    public PointState point;
    public MatchEvents events;
    public PlacementTargetComponent target;

    public PracticeServiceNode(PracticeService service, Participants participants, PointState point, MatchEvents events, PlacementTargetComponent target)
    {
        this.service = service;
        this.participants = participants;
        this.point = point;
        this.events = events;
        this.target = target;
    }
}
