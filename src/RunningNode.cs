/*
 * Serializable bundle for running: the runner plus the player's animation, position, player,
 * skills and pause. The constructor stores all six arguments directly, with no null checks.
 */
using System;

[Serializable]
public class RunningNode
{
    public Running runner;
    public PlayerAnimation animation;
    public Position position;
    public Player player;
    public PlayerConfig skills;
    public Pause pause;

    public RunningNode(Running runner, PlayerAnimation animation, Position position, Player player, PlayerConfig skills, Pause pause)
    {
        this.runner = runner;
        this.animation = animation;
        this.position = position;
        this.player = player;
        this.skills = skills;
        this.pause = pause;
    }
}
