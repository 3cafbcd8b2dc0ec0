/*
 * Serializable bundle of a flame trail, its display, pause, ball entity wrapper and position. The
 * constructor assigns all five in parameter order without validation.
 */
using System;

[Serializable]
public class FlameTrailNode
{
    public FlameTrail flame;
    public STDisplay display;
    public Pause pause;
    public BallEntityWrapper ballWrapper;
    public Position position;

    public FlameTrailNode(FlameTrail flame, STDisplay display, Pause pause, BallEntityWrapper ballWrapper, Position position)
    {
        this.flame = flame;
        this.display = display;
        this.pause = pause;
        this.ballWrapper = ballWrapper;
        this.position = position;
    }
}
