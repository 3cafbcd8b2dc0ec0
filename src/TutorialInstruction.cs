using System;
using UnityEngine;
using LibUniSWF;

[Serializable]
public class TutorialInstruction:MonoBehaviour {
	/// <summary>
	/// Public text mesh fields are serialized by Unity and can be assigned in the Inspector.
	/// </summary>
	public tk2dTextMesh message;
	public tk2dTextMesh messageb;

	/// <summary>
	/// Does nothing, because Unity creates MonoBehaviour instances itself.
	/// </summary>
	public TutorialInstruction() {
	}
}
