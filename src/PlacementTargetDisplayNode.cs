/*
 * Serializable bundle of a placement target display, the practice component and the placement
 * target. The constructor assigns practice before display, which has no effect on the result.
 */
using System;

[Serializable]
public class PlacementTargetDisplayNode
{
    public PlacementTargetDisplay display;
    public PracticeComponent practice;
    public PlacementTargetComponent target;

    public PlacementTargetDisplayNode(PlacementTargetDisplay display, PracticeComponent practice, PlacementTargetComponent target)
    {
        this.practice = practice;
        this.display = display;
        this.target = target;
    }
}
