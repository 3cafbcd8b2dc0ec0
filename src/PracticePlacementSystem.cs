using System;
using UnityEngine;

/// <summary>
/// Judges a placement drill: a shot scores when it lands in the attempt's target, or in any of the
/// drill's targets when the drill allows.
/// </summary>
[Serializable]
public class PracticePlacementSystem : PracticeSystem
{
	public PracticePlacementNode node;

	protected override void gatherNode()
	{
		PracticePlacement placement = practice as PracticePlacement;
		if (placement && target)
			node = new PracticePlacementNode(placement, participants, events, target, pause);
	}

	protected override bool landed(double x, double depth)
	{
		return node.target.hits(node.placement.attempts, x, depth, node.placement.anyTarget);
	}
}
