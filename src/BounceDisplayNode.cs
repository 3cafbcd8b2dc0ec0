/*
 * Serializable bundle of bounce display, display, position and pause references, filled field by
 * field.
 */
using System;
using UnityEngine;

[Serializable]
public class BounceDisplayNode
{
    public BounceDisplay bounce;
    public STDisplay display;
    public Position position;
    public Pause pause;
}
