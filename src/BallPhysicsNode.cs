/*
 * Serializable bundle of a position, a Ball kept as motion, an audio and a pause. The constructor
 * stores each argument unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class BallPhysicsNode
{
    public Position position;
    public Ball motion;
    public Audio audio;
    public Pause pause;

    public BallPhysicsNode(Position _position, Ball _motion, Audio _audio, Pause _pause)
    {
        position = _position;
        motion = _motion;
        audio = _audio;
        pause = _pause;
    }
}
