/*
 * Serializable pair of a pracometer and the hitting state, filled field by field.
 */
using System;
using UnityEngine;

[Serializable]
public class PracometerNode
{
    public Pracometer pracometer;
    public Hitting hitting;
}
