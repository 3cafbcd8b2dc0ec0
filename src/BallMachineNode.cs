/*
 * Serializable bundle of ball machine, player events and pause references, filled field by field.
 */
using System;
using UnityEngine;

[Serializable]
public class BallMachineNode
{
    public BallMachine ballMachine;
    public PlayerEvents events;
    public Pause pause;
}
