using System;
using UnityEngine;

/// <summary>
/// The logo of a game mode: gameMode picks the logo sprite named after the mode, scale sizes it.
/// </summary>
[Serializable]
[RequireComponent(typeof(tk2dSprite))]
public class LogoInit : MonoBehaviour
{
	public virtual void gameMode(string mode, bool visible)
	{
		sprite.SetSprite(mode);
		gameObject.SetActive(visible);
	}

	public virtual float scale
	{
		get { return sprite.scale.x; }
		set { sprite.scale = new Vector3(value, value, value); }
	}

	private tk2dSprite sprite
	{
		get { return (tk2dSprite)STUtils.AddComponentIfNotAdded(gameObject, typeof(tk2dSprite)); }
	}
}
