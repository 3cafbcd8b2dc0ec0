using System;
using UnityEngine;

/// <summary>
/// A practice drill's goal and progress, on the match entity: the drill is passed once score
/// reaches requiredScore, and failed when all maxAttempts are used without that. In a rally drill
/// an attempt is a whole rally and the score counts the good shots of the rally being played;
/// otherwise each ball is an attempt and each good one scores. MatchConfigurator makes the drill's
/// settings with new; the game puts a copy on the match entity with addTo.
/// </summary>
[Serializable]
public class PracticeComponent : MonoBehaviour
{
	public int requiredScore;
	public int maxAttempts;
	public bool rally;
	public int score;
	public int attempts;

	public PracticeComponent()
	{
	}

	public PracticeComponent(int requiredScore, int maxAttempts, bool rally)
	{
		this.requiredScore = requiredScore;
		this.maxAttempts = maxAttempts;
		this.rally = rally;
	}

	public virtual bool passed
	{
		get { return score >= requiredScore; }
	}

	public virtual bool finished
	{
		get { return passed || attempts >= maxAttempts; }
	}

	public virtual int attemptsLeft
	{
		get { return Math.Max(0, maxAttempts - attempts); }
	}

	/// <summary>
	/// Adds a component of this drill's type with the same settings to the entity, and returns it.
	/// </summary>
	public virtual PracticeComponent addTo(GameObject entity)
	{
		PracticeComponent copy = (PracticeComponent)entity.AddComponent(GetType());
		copy.assign(this);
		return copy;
	}

	protected virtual void assign(PracticeComponent settings)
	{
		requiredScore = settings.requiredScore;
		maxAttempts = settings.maxAttempts;
		rally = settings.rally;
	}
}
