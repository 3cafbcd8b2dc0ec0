/*
 * Serializable bundle of practice timing state with participants, match events, audio and pause.
 * The constructor assigns all five references in parameter order.
 */
using System;
using UnityEngine;

[Serializable]
public class PracticeTimingNode
{
    public PracticeTiming timing;
    public Participants participants;
    public MatchEvents events;
    public Audio audio;
    public Pause pause;

    public PracticeTimingNode(PracticeTiming timing, Participants participants, MatchEvents events, Audio audio, Pause pause)
    {
        this.timing = timing;
        this.participants = participants;
        this.events = events;
        this.audio = audio;
        this.pause = pause;
    }
}
