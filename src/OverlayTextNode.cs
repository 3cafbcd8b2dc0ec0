/*
 * Serializable bundle of an overlay text with its display, pause and audio. The constructor maps
 * each underscored parameter onto the matching field.
 */
using System;
using UnityEngine;

[Serializable]
public class OverlayTextNode
{
    public OverlayText overlay;
    public STDisplay display;
    public Pause pause;
    public Audio audio;

    public OverlayTextNode(OverlayText _overlayText, STDisplay _display, Pause _pause, Audio _audio)
    {
        overlay = _overlayText;
        display = _display;
        pause = _pause;
        audio = _audio;
    }
}
