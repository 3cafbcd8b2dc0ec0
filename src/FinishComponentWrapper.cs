using System;
using UnityEngine;

/// <summary>
/// Puts a match's FinishBase on the match entity, beside its Participants, Audio and
/// MatchConfigComponent, where the finish system finds them.
/// </summary>
[Serializable]
public class FinishComponentWrapper : MonoBehaviour
{
	public FinishBase finish;
}
