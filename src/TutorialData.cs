/*
 * Unity asset holding optional forced next hits for the player and the opponent, plus a list of
 * tutorial steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TutorialData : ScriptableObject
{
	/// <summary>
	/// These flags control whether the matching hit info below is applied.
	/// </summary>
	public bool ForcePlayerNextHit;
	
	public TutorialHitInfo PlayerNextHit;
	
	public bool ForceOpponentNextHit;
	
	public TutorialHitInfo OpponentNextHit;
	
	public List<TutorialInfo> Infos;
}
