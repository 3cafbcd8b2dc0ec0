using System;
using UnityEngine;

/// <summary>
/// A row of the friends table: number, name and rank of a player found, a follow button shown
/// until the user follows them, and a divider line. The follow button dispatches selected with the
/// row's data.
/// </summary>
[Serializable]
public class FriendItemRenderer : ItemRenderer
{
	public override float length { get { return 2.8f; } }

	public readonly Signal1 selected = new Signal1(typeof(FriendTileData));

	public FriendTileData tileData;
	public tk2dTextMesh number;
	public tk2dTextMesh displayName;
	public tk2dTextMesh rank;
	public tk2dUIItem followButton;
	public GameObject line;

	public static Component create(TileData data)
	{
		return STUtils.createObject("Tiles/FriendTile", typeof(FriendItemRenderer));
	}

	public override void prepareTile()
	{
		number.text = tileData.number.ToString();
		displayName.text = tileData.name ?? string.Empty;
		rank.text = tileData.rank > 0 ? tileData.rank.ToString("n0") : string.Empty;
		followButton.gameObject.SetActive(!tileData.following);
		line.SetActive(!tileData.hideLine);
		// Removed first, so a row given data again still raises one selected a tap.
		followButton.OnClick -= onFollowClick;
		followButton.OnClick += onFollowClick;
	}

	/// <summary>Null data hides the row; other data shows it.</summary>
	public override void setData(TileData data)
	{
		tileData = data as FriendTileData;
		gameObject.SetActive(tileData != null);
		if (tileData != null) prepareTile();
	}

	public override TileData getData()
	{
		return tileData;
	}

	private void onFollowClick()
	{
		if (tileData == null || tileData.following) return;
		selected.dispatch(tileData);
		// The table marks the row followed, which hides the button.
		prepareTile();
	}

	public override void OnDestroy()
	{
		if (followButton) followButton.OnClick -= onFollowClick;
		tileData = null;
	}
}
