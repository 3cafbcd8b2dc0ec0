using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list on a tk2dUIScrollableArea that keeps a fixed pool of renderers and gives them
/// the tiles in view as the area scrolls, so a long list needs no renderer per tile. The renderers
/// are spaced by the first one's length.
/// </summary>
[Serializable]
public class OptimizedScroller
{
	public readonly List<ItemRenderer> itemRenderers = new List<ItemRenderer>();

	private tk2dUIScrollableArea scrollArea;
	private GameObject content;
	private bool vertical;
	private int poolSize;
	private bool hideUnused;
	private TileData[] tiles = new TileData[0];
	private float itemLength;
	// Index of the tile the first renderer shows.
	private int first;

	/// <summary>
	/// vertical lays the tiles out top to bottom, otherwise left to right; poolSize renderers are
	/// made; hideUnused deactivates the renderers left without a tile instead of giving them null.
	/// </summary>
	public OptimizedScroller(GameObject scroller, bool vertical, int poolSize, bool hideUnused)
	{
		if (scroller == null)
		{
			Debug.LogWarning("OptimizedScroller: no scroller object, a blank one is made.");
			scroller = new GameObject("Scroller");
		}
		this.vertical = vertical;
		this.poolSize = poolSize;
		this.hideUnused = hideUnused;
		scrollArea = scroller.GetComponent<tk2dUIScrollableArea>();
		if (scrollArea == null)
			scrollArea = scroller.AddComponent<tk2dUIScrollableArea>();
		scrollArea.scrollAxes = vertical ? tk2dUIScrollableArea.Axes.YAxis : tk2dUIScrollableArea.Axes.XAxis;
		if (scrollArea.contentContainer == null)
		{
			scrollArea.contentContainer = new GameObject("Content");
			scrollArea.contentContainer.transform.SetParent(scroller.transform, false);
		}
		content = scrollArea.contentContainer;
		scrollArea.OnScroll += onScroll;
	}

	/// <summary>Makes a new pool for these tiles and shows them from the first one.</summary>
	public virtual void setData(TileData[] data)
	{
		clear();
		tiles = data;
		if (tiles.Length == 0) return;
		for (int i = 0; i < poolSize; i++)
		{
			ItemRenderer renderer = CenteredList.createRenderer(tiles[0]);
			renderer.transform.SetParent(content.transform, false);
			itemRenderers.Add(renderer);
		}
		itemLength = itemRenderers[0].length;
		scrollArea.VisibleAreaLength = poolSize * itemLength;
		scrollArea.ContentLength = tiles.Length * itemLength;
		first = 0;
		scrollArea.Value = 0f;
		fill();
	}

	/// <summary>Scrolls at once so the tile at index is the first in view.</summary>
	public virtual void scrollToIndexInstantly(int index)
	{
		float range = scrollArea.ContentLength - scrollArea.VisibleAreaLength;
		scrollArea.Value = range > 0f ? index * itemLength / range : 0f;
		onScroll(scrollArea);
	}

	private void onScroll(tk2dUIScrollableArea area)
	{
		if (itemRenderers.Count == 0 || itemLength <= 0f) return;
		float offset = Mathf.Max(0f, scrollArea.ContentLength - scrollArea.VisibleAreaLength) * scrollArea.Value;
		int newFirst = Mathf.Clamp(Mathf.FloorToInt(offset / itemLength), 0, Mathf.Max(0, tiles.Length - poolSize));
		if (newFirst == first) return;
		first = newFirst;
		fill();
	}

	/// <summary>Gives each renderer its tile and puts it at that tile's place in the content.</summary>
	private void fill()
	{
		for (int i = 0; i < itemRenderers.Count; i++)
		{
			ItemRenderer renderer = itemRenderers[i];
			int index = first + i;
			TileData tile = index < tiles.Length ? tiles[index] : null;
			if (hideUnused) renderer.gameObject.SetActive(tile != null);
			if (tile != null || !hideUnused) renderer.setData(tile);
			float at = index * itemLength;
			renderer.transform.localPosition = vertical ? new Vector3(0f, -at, 0f) : new Vector3(at, 0f, 0f);
		}
	}

	private void clear()
	{
		for (int i = 0; i < itemRenderers.Count; i++)
			if (itemRenderers[i]) UnityEngine.Object.Destroy(itemRenderers[i].gameObject);
		itemRenderers.Clear();
	}
}
