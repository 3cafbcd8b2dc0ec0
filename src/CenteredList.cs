using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list on a tk2dUIScrollableArea: one renderer a tile, laid end to end along the
/// list, the tile at the centre of the area being the current one. Tile 0 is centred at scroll
/// value 0 and the last tile at value 1; each change of the current tile dispatches
/// itemRendererChanged with the old and the new renderer.
/// </summary>
[Serializable]
public class CenteredList
{
	public readonly Signal2 itemRendererChanged = new Signal2(typeof(ItemRenderer), typeof(ItemRenderer));
	public readonly List<ItemRenderer> itemRenderers = new List<ItemRenderer>();

	// Seconds an animated scroll takes.
	private const float scrollDuration = 0.3f;

	private tk2dUIScrollableArea scrollArea;
	private GameObject content;
	private bool horizontal;
	// 0 spaces the tiles by their own length.
	private float fixedItemLength;
	// Distance of each tile's centre from the first tile's centre.
	private readonly List<float> centres = new List<float>();
	private int _currentPosition;

	public CenteredList(GameObject scroller) : this(scroller, 0)
	{
	}

	/// <summary>
	/// horizontal 1 lays the tiles out left to right, 0 top to bottom. The tiles go in the area's
	/// content container, made under the scroller when the area has none.
	/// </summary>
	public CenteredList(GameObject scroller, int horizontal)
	{
		// A scene whose art does not hold the scroller (as with the engine stand-in) gets a blank one,
		// so the list still holds its tiles.
		if (scroller == null)
		{
			Debug.LogWarning("CenteredList: no scroller object, a blank one is made.");
			scroller = new GameObject("Scroller");
		}
		this.horizontal = horizontal == 1;
		scrollArea = scroller.GetComponent<tk2dUIScrollableArea>();
		if (scrollArea == null)
			scrollArea = scroller.AddComponent<tk2dUIScrollableArea>();
		scrollArea.scrollAxes = this.horizontal ? tk2dUIScrollableArea.Axes.XAxis : tk2dUIScrollableArea.Axes.YAxis;
		if (scrollArea.contentContainer == null)
		{
			scrollArea.contentContainer = new GameObject("Content");
			scrollArea.contentContainer.transform.SetParent(scroller.transform, false);
		}
		content = scrollArea.contentContainer;
		scrollArea.OnScroll += onScroll;
	}

	public virtual int currentPosition
	{
		get { return _currentPosition; }
	}

	/// <summary>The renderer at the centre, null while the list is empty.</summary>
	public virtual ItemRenderer currentItem
	{
		get { return itemRenderers.Count > 0 ? itemRenderers[_currentPosition] : null; }
	}

	/// <summary>Replaces the tiles with one renderer a tile, the first tile centred.</summary>
	public virtual void setData(TileData[] data)
	{
		clear();
		for (int i = 0; i < data.Length; i++)
			itemRenderers.Add(createRenderer(data[i]));
		_currentPosition = 0;
		layout();
		scrollArea.Value = 0f;
	}

	/// <summary>As setData, with every tile taking itemLength along the list whatever its own length.</summary>
	public virtual void setDataWithFixedItemLength(TileData[] data, float itemLength)
	{
		fixedItemLength = itemLength;
		setData(data);
	}

	/// <summary>Puts a new renderer for data in place of the one at index.</summary>
	public virtual void replaceItemAt(int index, TileData data)
	{
		if (index < 0 || index >= itemRenderers.Count) return;
		destroy(itemRenderers[index]);
		itemRenderers[index] = createRenderer(data);
		layout();
	}

	/// <summary>Centres the tile at index (clamped to the list) at once.</summary>
	public virtual void scrollToIndexInstantly(int index)
	{
		if (itemRenderers.Count == 0) return;
		scrollArea.Value = valueAt(clamp(index));
		updateCurrent();
	}

	/// <summary>Scrolls over a short time until the tile at index (clamped) is centred; run as a coroutine.</summary>
	public virtual IEnumerator scrollToIndex(int index)
	{
		if (itemRenderers.Count == 0) yield break;
		float from = scrollArea.Value;
		float to = valueAt(clamp(index));
		for (float t = Time.deltaTime; t < scrollDuration; t += Time.deltaTime)
		{
			scrollArea.Value = Mathf.Lerp(from, to, t / scrollDuration);
			yield return null;
		}
		scrollArea.Value = to;
		updateCurrent();
	}

	/// <summary>Starts the animated scroll to index on the scroll area, without waiting for it.</summary>
	public virtual void autoScrollToIndex(int index)
	{
		if (scrollArea) scrollArea.StartCoroutine(scrollToIndex(index));
	}

	public virtual void dispose()
	{
		clear();
		if (scrollArea != null) scrollArea.OnScroll -= onScroll;
		itemRendererChanged.removeAll();
	}

	/// <summary>The renderer for a kind of tile, made from its prefab and given the tile.</summary>
	public static ItemRenderer createRenderer(TileData data)
	{
		ItemRenderer renderer;
		if (data is MainMenuTileData) renderer = (ItemRenderer)MainMenuItemRenderer.create(data);
		else if (data is ClotheTileData) renderer = (ItemRenderer)ClotheItemRenderer.create(data);
		else if (data is RacquetTileData) renderer = (ItemRenderer)RacquetItemRenderer.create(data);
		else if (data is ShoeTileData) renderer = ShoeItemRenderer.create(data);
		else if (data is EnergyDrinkTileData) renderer = (ItemRenderer)EnergyDrinkItemRenderer.create(data);
		else if (data is EnergyTileData) renderer = (ItemRenderer)EnergyItemRenderer.create(data);
		else if (data is FriendTileData) renderer = (ItemRenderer)FriendItemRenderer.create(data);
		else if (data is RankTileData) renderer = (ItemRenderer)RankItemRenderer.create(data);
		else if (data is TourTileData) renderer = (ItemRenderer)TourItemRenderer.create(data);
		else if (data is TourScheduleTileData) renderer = (ItemRenderer)TourScheduleItemRenderer.create(data);
		else if (data is TrophyTileData) renderer = TrophyItemRenderer.create(data);
		else if (data is DrawPanelItemData) renderer = (ItemRenderer)DrawPanelItemRenderer.create(data);
		else
		{
			// No tile of src/ draws this kind of data: it gets a blank tile.
			renderer = new GameObject("Tile").AddComponent<ItemRenderer>();
		}
		renderer.setData(data);
		// Named after its tile, so each tile can be found (and tapped) by path.
		if (data.id is string id && id.Length > 0) renderer.name = id;
		return renderer;
	}

	private void onScroll(tk2dUIScrollableArea area)
	{
		updateCurrent();
	}

	/// <summary>Makes the tile nearest the centre current, dispatching the change.</summary>
	private void updateCurrent()
	{
		if (itemRenderers.Count == 0) return;
		float offset = scrollArea.Value * span();
		int nearest = 0;
		for (int i = 1; i < centres.Count; i++)
			if (Mathf.Abs(centres[i] - offset) < Mathf.Abs(centres[nearest] - offset)) nearest = i;
		if (nearest == _currentPosition) return;
		ItemRenderer old = itemRenderers[_currentPosition];
		_currentPosition = nearest;
		itemRendererChanged.dispatch(old, itemRenderers[nearest]);
	}

	/// <summary>Places the tiles end to end in the content, the first one at its origin.</summary>
	private void layout()
	{
		centres.Clear();
		float centre = 0f;
		for (int i = 0; i < itemRenderers.Count; i++)
		{
			if (i > 0) centre += (lengthOf(i - 1) + lengthOf(i)) / 2f;
			centres.Add(centre);
			Transform tile = itemRenderers[i].transform;
			tile.SetParent(content.transform, false);
			tile.localPosition = horizontal ? new Vector3(centre, 0f, 0f) : new Vector3(0f, -centre, 0f);
		}
		// The content moves by span times the scroll value, so each value centres one point of it.
		scrollArea.VisibleAreaLength = 0f;
		scrollArea.ContentLength = span();
	}

	private float lengthOf(int index)
	{
		return fixedItemLength > 0f ? fixedItemLength : itemRenderers[index].length;
	}

	private float span()
	{
		return centres.Count > 0 ? centres[centres.Count - 1] : 0f;
	}

	private float valueAt(int index)
	{
		return span() > 0f ? centres[index] / span() : 0f;
	}

	private int clamp(int index)
	{
		return Mathf.Clamp(index, 0, itemRenderers.Count - 1);
	}

	private void clear()
	{
		for (int i = 0; i < itemRenderers.Count; i++)
			destroy(itemRenderers[i]);
		itemRenderers.Clear();
		centres.Clear();
		_currentPosition = 0;
	}

	private static void destroy(ItemRenderer renderer)
	{
		if (renderer) UnityEngine.Object.Destroy(renderer.gameObject);
	}
}
