using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A kit on the clothes panel: its id, name and colours, its place in the kit list, and whether
/// the player owns it and wears it.
/// </summary>
[Serializable]
public class ClotheTileData : TileData
{
	public string _id;
	public string title;
	public Color primaryColor;
	public Color secondaryColor;
	/// <summary>The kit's index in the config's kit list.</summary>
	public int position;
	public bool bought;
	public bool inUse;

	public ClotheTileData(Clothes clothes)
	{
		_id = clothes.id;
		title = clothes.name;
		primaryColor = clothes.kitColour;
		secondaryColor = clothes.kitSecondaryColour;
		List<Clothes> all = (List<Clothes>)App.Instance().storeManager.configStore.retrieveAllClothes();
		position = all.FindIndex(c => c.id == clothes.id);
	}

	public virtual object id
	{
		get { return _id; }
		set { _id = (string)value; }
	}

	public virtual void updateState()
	{
	}
}
