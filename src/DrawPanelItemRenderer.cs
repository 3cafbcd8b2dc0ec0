using System;
using UnityEngine;

/// <summary>
/// A tile of the tour draw: the players of its nodes (player0, player1... on the tile), and their
/// scores (score0, score1...) where the match was played.
/// </summary>
[Serializable]
public class DrawPanelItemRenderer : ItemRenderer
{
	public override float length { get { return 4f; } }

	public DrawPanelItemData tileData;

	public static Component create(TileData data)
	{
		return STUtils.createObject("Tiles/DrawTile", typeof(DrawPanelItemRenderer));
	}

	public override void prepareTile()
	{
		for (int i = 0; i < tileData.nodes.Count; i++)
		{
			DrawNode node = tileData.nodes[i];
			transform.Find("player" + i).GetComponent<tk2dTextMesh>().text = node.player != null && node.player.player != null ? node.player.player.fullName : string.Empty;
			transform.Find("score" + i).GetComponent<tk2dTextMesh>().text = node.score ?? string.Empty;
		}
	}

	public override void setData(TileData data)
	{
		tileData = data as DrawPanelItemData;
		prepareTile();
	}

	public override TileData getData()
	{
		return tileData;
	}

	public override void OnDestroy()
	{
		tileData = null;
	}
}
