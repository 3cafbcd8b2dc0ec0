/*
 * Serializable bundle of practice state, its HUD, the pause and an STDisplay.
 */
using System;
using UnityEngine;

[Serializable]
public class PracticeDisplayNode
{
    public PracticeComponent practice;
    public PracticeHud display;
    public Pause pause;
    public STDisplay stDisplay;

    /// <summary>
    /// The parameter order differs from the field order: stDisplay comes second and the PracticeHud
    /// third. The two types differ, so swapped arguments fail to compile.
    /// </summary>
    public PracticeDisplayNode(PracticeComponent practice, STDisplay stDisplay, PracticeHud display, Pause pause)
    {
        this.practice = practice;
        this.display = display;
        this.pause = pause;
        this.stDisplay = stDisplay;
    }
}
