/// <summary>
/// Shows a scrollable list of friends. Tapping a tile marks that friend as followed locally and
/// queues the player id; hide then sends all queued ids in one followFriends call and empties the
/// queue. menuItems must be set before show, since show calls ToArray on it.
/// </summary>
[System.Serializable]
public class FriendsTablePopup : UnityEngine.MonoBehaviour {
    private FriendsTablePopup friendsTable;
    private FadeTransition transition;
    private OptimizedScroller menu;
    private System.Collections.Generic.List<FriendTileData> _menuItems;
    private UnityEngine.GameObject scroller;
    private System.Collections.Generic.List<string> friendList;

    public static FriendsTablePopup create() {
        FriendsTablePopup popup = (FriendsTablePopup)STUtils.createObject("Components/FriendsTable", typeof(FriendsTablePopup));
        popup.gameObject.name = "FriendsTablePopup";
        return popup;
    }

    public virtual System.Collections.Generic.List<FriendTileData> menuItems {
        get { return _menuItems; }
        set { _menuItems = value; }
    }

    public virtual void Awake() {
        prepare();
    }

    public virtual void prepare() {
    }

    public virtual void show() {
        if (menu == null) {
            // The path depends on the name that create assigns.
            scroller = UnityEngine.GameObject.Find("FriendsTablePopup/Scroller");
            // The scroller is created on the first show and reused afterwards.
            menu = new OptimizedScroller(scroller, true, 6, true);
        }
        menu.setData(menuItems.ToArray());
        menu.scrollToIndexInstantly(0);
        // Each show adds one listener per renderer and hide removes them, so calls to show and
        // hide must be paired.
        for (int i = 0; i < menu.itemRenderers.Count; i++) {
            addListener((FriendItemRenderer)menu.itemRenderers[i]);
        }
        gameObject.SetActive(true);
    }

    public virtual void showBegin() {
        gameObject.SetActive(true);
    }

    public virtual void showComplete() {
    }

    public virtual void hide() {
        gameObject.SetActive(false);
        // hide reads menu, so show must have run first.
        for (int i = 0; i < menu.itemRenderers.Count; i++) {
            removeListener((FriendItemRenderer)menu.itemRenderers[i]);
        }
        if (friendList != null && friendList.Count > 0) {
            App.Instance().storeManager.garteNoService.followFriends(friendList);
            friendList.Clear();
        }
    }

    public virtual void hideBegin() {
    }

    public virtual void hideComplete() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unity calls OnDestroy, not Destroy, so this runs only when it is called directly.
    /// </summary>
    public virtual void Destroy() {
        dispose();
    }

    public virtual void dispose() {
        if (_menuItems != null) {
            clearMenuItems();
            _menuItems = null;
        }
        if (friendList != null) {
            friendList.Clear();
            friendList = null;
        }
    }

    /// <summary>
    /// The follow is stored in the account store at once, while the server request waits until
    /// hide. Tapping the same tile twice queues its id twice.
    /// </summary>
    public virtual void addToFollowList(FriendTileData tile) {
        if (friendList == null) {
            friendList = new System.Collections.Generic.List<string>();
        }
        friendList.Add(tile.playerId);
        tile.following = true;
        tile.stFriend.following = true;
        App.Instance().storeManager.accountStore.insertFollowedPlayer(tile.stFriend);
    }

    public virtual void addListener(FriendItemRenderer item) {
        item.selected.add(new SignalCallable(new System.Action<FriendTileData>(addToFollowList)));
    }

    public virtual void removeListener(FriendItemRenderer item) {
        item.selected.remove(new SignalCallable(new System.Action<FriendTileData>(addToFollowList)));
    }

    public virtual void clearMenuItems() {
        if (_menuItems != null) {
            for (int i = 0; i < _menuItems.Count; i++) {
                _menuItems[i].stFriend = null;
            }
            _menuItems.Clear();
        }
    }
}
