using System;
using UnityEngine;

/// <summary>
/// The drill's heads-up display: the score against the score needed, and the attempts left. The
/// texts are made on the entity when nothing has wired them.
/// </summary>
[Serializable]
public class PracticeHud : MonoBehaviour
{
	public tk2dTextMesh score;
	public tk2dTextMesh attempts;

	public virtual void Awake()
	{
		if (!score)
			score = text("Score");
		if (!attempts)
			attempts = text("Attempts");
	}

	private tk2dTextMesh text(string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = transform;
		return child.AddComponent<tk2dTextMesh>();
	}
}
