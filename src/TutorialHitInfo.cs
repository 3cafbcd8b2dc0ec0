/*
 * Data for one scripted tutorial shot: outcome flags, hit position, maximum speed, and the
 * instruction text shown before and during the hit.
 */
using System;

[Serializable]
public class TutorialHitInfo
{
	public string Description;
	
	public bool MissShot;
	
	public bool ForceHitNet;
	
	public double HitPosX;
	
	public double HitPosY;
	
	public bool PerfectShot;
	
	public bool FlamingShot;
	
	public bool DropShot;
	
	public double MaxSpeed;
	
	public string PreHitInstruction1;
	
	public string PreHitInstruction2;
	
	public string HitInstruction1;
	
	public string HitInstruction2;
}
