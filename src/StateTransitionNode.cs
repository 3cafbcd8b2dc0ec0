/*
 * Serializable bundle of everything a player state transition touches: events, player, skills,
 * racquet, position, animation, pause, hitting and audio. Either all nine arrive through the full
 * constructor or the fields are assigned one by one.
 */
using System;

[Serializable]
public class StateTransitionNode
{
    public PlayerEvents events;
    public Player player;
    public PlayerConfig skills;
    public Racquet racquet;
    public Position position;
    public PlayerAnimation animation;
    public Pause pause;
    public Hitting hitting;
    public Audio audio;

    /// <summary>
    /// Leaves all nine fields null for callers that fill them individually.
    /// </summary>
    public StateTransitionNode()
    {
    }

    public StateTransitionNode(PlayerEvents events, Player player, PlayerConfig skills, Racquet racquet, Position position, PlayerAnimation animation, Pause pause, Hitting hitting, Audio audio)
    {
        this.events = events;
        this.player = player;
        this.skills = skills;
        this.racquet = racquet;
        this.position = position;
        this.animation = animation;
        this.pause = pause;
        this.hitting = hitting;
        this.audio = audio;
    }
}
