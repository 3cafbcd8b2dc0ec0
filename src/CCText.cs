using System;
using UnityEngine;

/// <summary>
/// A text on screen: Text writes to the tk2dTextMesh on the same object.
/// </summary>
[Serializable]
[RequireComponent(typeof(tk2dTextMesh))]
public class CCText : MonoBehaviour
{
	public virtual string Text
	{
		get { return textMesh.text; }
		set
		{
			textMesh.text = value ?? string.Empty;
			textMesh.Commit();
		}
	}

	private tk2dTextMesh textMesh
	{
		get { return (tk2dTextMesh)STUtils.AddComponentIfNotAdded(gameObject, typeof(tk2dTextMesh)); }
	}
}
