using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades an object: setting alpha gives that opacity to the sprites, text meshes and renderers
/// under its object, to renderers added from elsewhere, and to the channels added to it, so one
/// value fades a whole group.
/// </summary>
[Serializable]
public class AlphaChannel : MonoBehaviour
{
	private float _alpha = 1f;
	private List<AlphaChannel> channels = new List<AlphaChannel>();
	private List<Renderer> renderers = new List<Renderer>();

	public virtual float alpha
	{
		get { return _alpha; }
		set
		{
			_alpha = value;
			refresh();
		}
	}

	/// <summary>
	/// Makes the other channel follow this one's alpha. Returns this channel.
	/// </summary>
	public virtual AlphaChannel add(AlphaChannel channel)
	{
		if (channel != null && channel != this && !channels.Contains(channel))
		{
			channels.Add(channel);
			channel.alpha = _alpha;
		}
		return this;
	}

	/// <summary>
	/// Makes a renderer outside this object follow this channel's alpha. Returns this channel.
	/// </summary>
	public virtual AlphaChannel add(Renderer renderer)
	{
		if (renderer != null && !renderers.Contains(renderer))
		{
			renderers.Add(renderer);
			refresh();
		}
		return this;
	}

	/// <summary>
	/// Applies the alpha again, to parts created since it was last set.
	/// </summary>
	public virtual void refresh()
	{
		foreach (tk2dBaseSprite sprite in GetComponentsInChildren<tk2dBaseSprite>(true))
			sprite.color = withAlpha(sprite.color);
		foreach (tk2dTextMesh text in GetComponentsInChildren<tk2dTextMesh>(true))
			text.color = withAlpha(text.color);
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
			renderer.material.color = withAlpha(renderer.material.color);
		renderers.RemoveAll(r => r == null);
		foreach (Renderer renderer in renderers)
			renderer.material.color = withAlpha(renderer.material.color);
		channels.RemoveAll(c => c == null);
		foreach (AlphaChannel channel in channels)
			channel.alpha = _alpha;
	}

	private Color withAlpha(Color colour)
	{
		colour.a = _alpha;
		return colour;
	}
}
