using System;
using UnityEngine;

/// <summary>
/// Asks whether to give the match up. Each mode sets its own message; the game shows it from the
/// pause screen and hooks the two buttons.
/// </summary>
[Serializable]
public class ForfeitDialogue : MonoBehaviour
{
	public CCText message;
	public tk2dUIItem forfeitButton;
	public tk2dUIItem cancelButton;

	public static ForfeitDialogue create()
	{
		return (ForfeitDialogue)STUtils.createObject("Components/ForfeitDialogue", typeof(ForfeitDialogue));
	}
}
