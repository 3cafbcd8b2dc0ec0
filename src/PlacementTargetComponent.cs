using System;
using UnityEngine;

/// <summary>
/// A drill's placement targets, on the match entity. Each attempt aims at the target of index
/// attempts modulo the count; a drill with no targets judges no placement.
/// </summary>
[Serializable]
public class PlacementTargetComponent : MonoBehaviour
{
	public PlacementTarget[] targets;

	public PlacementTargetComponent()
	{
	}

	public PlacementTargetComponent(PlacementTarget[] targets)
	{
		this.targets = targets;
	}

	/// <summary>
	/// Adds a component with the same targets to the entity, and returns it.
	/// </summary>
	public virtual PlacementTargetComponent addTo(GameObject entity)
	{
		PlacementTargetComponent copy = entity.AddComponent<PlacementTargetComponent>();
		copy.targets = targets;
		return copy;
	}

	/// <summary>
	/// The target of the given attempt, or null with no targets.
	/// </summary>
	public virtual PlacementTarget targetFor(int attempt)
	{
		if (targets == null || targets.Length == 0)
			return null;
		return targets[attempt % targets.Length];
	}

	/// <summary>
	/// True when a ball landing at x, depth feet beyond the net, is in the attempt's target, or in
	/// any target when anyTarget is set.
	/// </summary>
	public virtual bool hits(int attempt, double x, double depth, bool anyTarget)
	{
		if (targets == null || targets.Length == 0)
			return false;
		if (!anyTarget)
			return targetFor(attempt).contains(x, depth);
		foreach (PlacementTarget target in targets)
			if (target.contains(x, depth))
				return true;
		return false;
	}
}
