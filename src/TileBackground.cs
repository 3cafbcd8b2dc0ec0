using System;
using UnityEngine;

/// <summary>
/// The background of a tile: a coloured ground with a coloured court, or a picture downloaded from
/// backgroundUrl in their place.
/// </summary>
[Serializable]
public class TileBackground : MonoBehaviour
{
	public tk2dSprite main;
	public tk2dSprite court;
	public SmartSprite image;

	private string _backgroundUrl;

	public virtual Color mainColour
	{
		get { return main.color; }
		set
		{
			showColours(true);
			main.color = value;
		}
	}

	public virtual Color courtColour
	{
		get { return court.color; }
		set
		{
			showColours(true);
			court.color = value;
		}
	}

	public virtual string backgroundUrl
	{
		get { return _backgroundUrl; }
		set
		{
			_backgroundUrl = value;
			showColours(false);
			image.load(value, null);
		}
	}

	private void showColours(bool colours)
	{
		main.gameObject.SetActive(colours);
		court.gameObject.SetActive(colours);
		image.gameObject.SetActive(!colours);
	}
}
