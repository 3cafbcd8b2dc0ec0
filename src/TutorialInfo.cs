/*
 * Groups one tutorial step's scripted hits into a serializable list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TutorialInfo
{
	public List<TutorialHitInfo> Hits;
}
