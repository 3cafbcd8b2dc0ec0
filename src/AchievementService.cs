using System;
using UnityEngine;

/// <summary>
/// Reports achievements (the ids GameViewBase and the panels pass) once each per session to
/// the player's game platform.
/// </summary>
[Serializable]
public class AchievementService
{
	private System.Collections.Generic.List<string> reported = new System.Collections.Generic.List<string>();

	public virtual void achievementComplete(string achievementId)
	{
		if (reported.Contains(achievementId))
			return;
		reported.Add(achievementId);
		Debug.Log("Achievement complete: " + achievementId);
	}
}
