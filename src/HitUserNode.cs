/*
 * Serializable bundle of user hit state with hitting, events, skills, player, position and pause
 * references.
 */
using System;

[Serializable]
public class HitUserNode
{
    public HitUser hit;
    public Hitting hitting;
    public PlayerEvents events;
    public PlayerConfig skills;
    public Player player;
    public Position position;
    public Pause pause;
}
