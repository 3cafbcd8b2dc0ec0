/*
 * Serializable bundle of five references: ball machine, hitting, player events, display and pause.
 * The constructor stores each argument as given, with no checks or copies.
 */
using System;

[Serializable]
public class BallMachineAnimationNode
{
    public BallMachine ballMachine;
    public Hitting hitting;
    public PlayerEvents events;
    public STDisplay display;
    public Pause pause;

    public BallMachineAnimationNode(BallMachine ballMachine, Hitting hitting, PlayerEvents events, STDisplay display, Pause pause)
    {
        this.ballMachine = ballMachine;
        this.hitting = hitting;
        this.events = events;
        this.display = display;
        this.pause = pause;
    }
}
