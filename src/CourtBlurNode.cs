/*
 * Serializable pair of a court blur and its display, filled field by field.
 */
using System;

[Serializable]
public class CourtBlurNode
{
    public CourtBlur court;
    public STDisplay display;
}
