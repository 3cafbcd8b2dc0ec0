/*
 * Serializable bundle of the AI hit state with hitting, events, skills, racquet, player, position,
 * pause and the scene GameObject.
 */
using System;
using UnityEngine;

[Serializable]
public class HitAiNode
{
    public HitAi hit;
    public Hitting hitting;
    public PlayerEvents events;
    public PlayerConfig skills;
    public Racquet racquet;
    public Player player;
    public Position position;
    public Pause pause;
    public GameObject entity;
}
