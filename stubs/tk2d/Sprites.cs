// Stand-in for the tk2d 2D toolkit: its system settings, sprites, sprite collections and text
// meshes. State only; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public static class tk2dSystem
{
	/// <summary>The art resolution in use ("1x", "2x" or "4x").</summary>
	public static string CurrentPlatform { get; set; } = "2x";
}

/// <summary>A blank sprite sheet: it knows its sprites by name and gives each an id.</summary>
public class tk2dSpriteCollectionData : Object
{
	internal readonly List<tk2dSpriteDefinition> definitions = new List<tk2dSpriteDefinition>();

	/// <summary>The id of the sprite of that name; the art is blank, so any name is a sprite.</summary>
	public int GetSpriteIdByName(string name)
	{
		int id = definitions.FindIndex(d => d.name == name);
		if (id >= 0) return id;
		definitions.Add(new tk2dSpriteDefinition { name = name });
		return definitions.Count - 1;
	}

}

public class tk2dSpriteDefinition
{
	public string name;
}

public abstract class tk2dBaseSprite : MonoBehaviour
{
	tk2dSpriteCollectionData collection;

	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int spriteId;

	public tk2dSpriteCollectionData Collection
	{
		get { return collection ?? (collection = new tk2dSpriteCollectionData()); }
		set { collection = value; }
	}

	public tk2dSpriteDefinition GetCurrentSpriteDef() { return spriteId >= 0 && spriteId < Collection.definitions.Count ? Collection.definitions[spriteId] : null; }

	public void SetSprite(int newSpriteId) { spriteId = newSpriteId; }
	public void SetSprite(string spriteName) { spriteId = Collection.GetSpriteIdByName(spriteName); }
	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId) { Collection = newCollection; SetSprite(newSpriteId); }
	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName) { Collection = newCollection; SetSprite(spriteName); }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dTextMesh : MonoBehaviour, UnityStandIn.IShowsText
{
	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	/// <summary>Applies the changes to the mesh; with nothing drawn there is nothing to do.</summary>
	public void Commit() { }

	string UnityStandIn.IShowsText.ShownText { get { return text; } }
}
