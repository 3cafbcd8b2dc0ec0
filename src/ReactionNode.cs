/*
 * Serializable bundle of reaction, player events and pause references, filled field by field.
 */
using System;
using UnityEngine;

[Serializable]
public class ReactionNode
{
    public Reaction reaction;
    public PlayerEvents events;
    public Pause pause;
}
