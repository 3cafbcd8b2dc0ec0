/*
 * Serializable bundle of position, Ball motion, position-in-five state and pause references.
 */
using System;
using UnityEngine;

[Serializable]
public class PositionInFiveNode
{
    public Position position;
    public Ball motion;
    public PositionInFive positionInFive;
    public Pause pause;
}
