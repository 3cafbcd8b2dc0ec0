/*
 * Holds the shared duration constants, each 0.2, for scorecard, change-of-ends, overlay text and
 * menu transitions.
 */
using System;

[Serializable]
public class Transitions
{
	[NonSerialized]
	public const double scorecardTime = 0.2;
	
	[NonSerialized]
	public const double changeEndsTime = 0.2;
	
	[NonSerialized]
	public const double overlayTextTime = 0.2;
	
	[NonSerialized]
	public const double menuTransitionTime = 0.2;
}
