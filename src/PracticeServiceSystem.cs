using System;
using UnityEngine;

/// <summary>
/// Judges a service drill: a serve scores when it lands in the service box, in the attempt's
/// target; a Flamer drill also wants it flaming.
/// </summary>
[Serializable]
public class PracticeServiceSystem : PracticeSystem
{
	public PracticeServiceNode node;

	protected override void gatherNode()
	{
		PracticeService service = practice as PracticeService;
		if (service && target)
			node = new PracticeServiceNode(service, participants, point, events, target);
	}

	protected override bool landed(double x, double depth)
	{
		if (!serve || depth > GameSize.ballServiceBoxLength)
			return false;
		if (node.service.type == PracticeService.Type.Flamer && !flaming)
			return false;
		return node.target.hits(node.service.attempts, x, depth, false);
	}
}
