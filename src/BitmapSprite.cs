using System;
using UnityEngine;

/// <summary>
/// Puts a sprite of a sprite collection on an object.
/// </summary>
[Serializable]
public class BitmapSprite
{
	/// <summary>
	/// Makes go show spriteName at the given scale and gives its sprite; an object that already
	/// has a sprite keeps that one. The collection path names the sheet the sprite comes from.
	/// </summary>
	public static tk2dSprite AddSprite(string collectionPath, string spriteName, GameObject go, float scale)
	{
		tk2dSprite sprite = go.GetComponent<tk2dSprite>();
		if (sprite == null)
			sprite = go.AddComponent<tk2dSprite>();
		sprite.SetSprite(spriteName);
		sprite.scale = new Vector3(scale, scale, scale);
		return sprite;
	}
}
