/*
 * Serializable pair of position and display. The constructor takes the display first and the
 * position second.
 */
using System;
using UnityEngine;

[Serializable]
public class RenderNode
{
    public Position position;
    public STDisplay display;

    public RenderNode(STDisplay _display, Position _position)
    {
        position = _position;
        display = _display;
    }
}
