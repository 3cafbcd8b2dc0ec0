/*
 * Serializable bundle of player, animation, events, pause and the player's scene GameObject.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerAnimationNode
{
    public Player player;
    public PlayerAnimation animation;
    public PlayerEvents events;
    public Pause pause;
    public GameObject entity;
}
