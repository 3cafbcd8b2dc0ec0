/*
 * Shows the clothes outfits in a side panel, where the player can preview, select and buy them,
 * and can restore earlier store purchases. prepare builds the scroll area and the list from
 * menuItems and scrolls to the outfit being worn. start then wires each item renderer, the close
 * button and the store signals, and stop removes the same handlers. Previewing only recolors the
 * character, while selecting also saves and posts the player avatar. The avatar field holds the
 * last committed look and is put back on close, so previews that were never selected are dropped.
 */
using System.Collections.Generic;
using System;
[System.Serializable]
public class ClothesPanel : SideViewContainer {
	public tk2dSprite arrowIcon;
	public tk2dUIItem restorePurchasesButton;
	
	private tk2dUIScrollableArea scrollArea;
	private CenteredList menu;
	private List<ClotheTileData> _menuItems;
	/// <summary>
	/// Copy of the saved avatar, taken in prepare and updated by selectClothe; it is put back on
	/// the character when the panel closes.
	/// </summary>
	private STAvatar avatar;
	private ClotheItemRenderer _currentInUseItem;
	/// <summary>
	/// List index of the worn outfit; it holds -1 until prepare sets it from getPosition.
	/// </summary>
	private int position;
	/// <summary>
	/// True after a restore request until the next direct buy, so that success callbacks from a
	/// restore skip the achievement and the purchase log.
	/// </summary>
	private bool restoreInProgress;

	public ClothesPanel() : base() {
		position = (-1);
	}

	public override void prepare() {
		base.prepare();
		// The store manager is needed below for the avatar and the clothes list, so the app is
		// initialised first if it has none.
		if (this.app.storeManager == null) this.app.init();
		this.menuSideBar.setBackMenu(SideBarBackMenu.CustomizeMenu);
		this.runBasicAnimation = false;
		// The slide animation starts from the panel's current position with y forced to 0.
		this.animatedPosition = this.gameObject.transform.localPosition;
		this.animatedPosition.y = 0f;
		this.scrollArea = (tk2dUIScrollableArea)STUtils.createObject("Components/ScrollArea", typeof(tk2dUIScrollableArea));
		this.scrollArea.gameObject.name = "ScrollArea";
		this.scrollArea.transform.parent = this.gameObject.transform;
		UnityEngine.Vector3 pos = this.scrollArea.transform.localPosition;
		pos.z = -this.gameObject.transform.localPosition.z;
		this.scrollArea.transform.localPosition = pos;
		pos = this.gameObject.transform.localPosition;
		// getPosition reads menuItems, which builds _menuItems here for the first time.
		this.position = this.getPosition();
		// The panel's y drops 15 units for each list index of the worn outfit: index 0 gives 135,
		// and index 3 gives 90.
		pos.y = 135f - this.position * 15f;
		this.gameObject.transform.localPosition = pos;
		this.avatar = new STAvatar(this.app.storeManager.accountStore.retrievePlayerAvatar());
		// Parented to the scroll area so that the button moves with the scrolled list.
		this.restorePurchasesButton.transform.parent = this.scrollArea.transform;
		this.restorePurchasesButton.transform.localPosition = new UnityEngine.Vector3(1f, -13.21f, -5f);
		this.menu = new CenteredList(this.scrollArea.gameObject);
		// Must run after position is set above, because setMenuData scrolls to it.
		this.setMenuData();
	}

	public override void start() {
		base.start();
		this.animateObject();
		this.menuSideBar.onSideBarClosePressed.add(new SignalCallable(new Action(this.onSideCloseButtonPressed)));
		var lastAvatar = this.app.storeManager.accountStore.retrievePlayerAvatar();
		int i = 0;
		while(true) {
			if (!(i < this.menu.itemRenderers.Count)) break;
			// Highlights the renderer of the outfit stored on the avatar and remembers it, so
			// selectClothe can clear that highlight later.
			if ((this.menu.itemRenderers[i] as ClotheItemRenderer).tileData._id.Equals(lastAvatar.clothes)) {
				this._currentInUseItem = this.menu.itemRenderers[i] as ClotheItemRenderer;
				this._currentInUseItem.selectItem();
			}
			this.addListener(this.menu.itemRenderers[i] as ClotheItemRenderer);
			i = i + 1;
		}
		// When the list's current renderer changes, the new renderer's outfit is previewed on the
		// character without being saved.
		this.menu.itemRendererChanged.add(new SignalCallable(new Action<ClotheItemRenderer, ClotheItemRenderer>(this.displayClothInfo)));
		if (this.restorePurchasesButton != null) this.restorePurchasesButton.OnClick += this.onRestorePurchasesButtonPress;
		this.restoreInProgress = false;
		this.app.storeManager.purchaseStore.onItemPurchased.add(new SignalCallable(new Action<PurchaseManager.PurchaseState, string>(this.onClothesPurchaseCallBack)));
	}

	public override void stop() {
		int i = 0;
		while(true) {
			if (!(i < this.menu.itemRenderers.Count)) break;
			this.removeListener(this.menu.itemRenderers[i] as ClotheItemRenderer);
			i = i + 1;
		}
		// Removal works with a fresh wrapper because SignalCallable compares the wrapped
		// delegates, and these match for the same method on the same instance.
		this.menu.itemRendererChanged.remove(new SignalCallable(new Action<ClotheItemRenderer, ClotheItemRenderer>(this.displayClothInfo)));
		this.menuSideBar.onSideBarClosePressed.remove(new SignalCallable(new Action(this.onSideCloseButtonPressed)));
		if (this.restorePurchasesButton != null) this.restorePurchasesButton.OnClick -= this.onRestorePurchasesButtonPress;
		base.stop();
		this.restoreInProgress = false;
		if (this.app != null) this.app.storeManager.purchaseStore.onItemPurchased.remove(new SignalCallable(new Action<PurchaseManager.PurchaseState, string>(this.onClothesPurchaseCallBack)));
	}

	public virtual void OnDestroy() {
		this.dispose();
	}

	public virtual void displayClothInfo(ClotheItemRenderer oldRenderer, ClotheItemRenderer newRenderer) {
		var data = (ClotheTileData)newRenderer.getData();
		this.tryOnClothe(data);
	}

	public override void dispose() {
		if (this.menu != null) {
			this.menu.dispose();
			this.menu = null;
		}
		if (this._menuItems != null) {
			this._menuItems.Clear();
			this._menuItems = null;
		}
		base.dispose();
	}

	private void onPurchasesRestoredCallBack(bool success) {
		// Removes itself first, so each restore request gets one result; pressing the button again
		// adds the listener again.
		this.app.storeManager.purchaseStore.onPurchasesRestored.remove(new SignalCallable(new Action<bool>(this.onPurchasesRestoredCallBack)));
		if (success) this.refreshAfterRestoredItem();
		else this.app.messagePopup.show(StringsStore.Get("iapPurchasesNotRestored"));
	}

	public virtual void onRestorePurchasesButtonPress() {
		// Set before the request so that item-purchased callbacks raised by the restore skip the
		// achievement and the purchase log.
		this.restoreInProgress = true;
		this.app.storeManager.purchaseStore.onPurchasesRestored.add(new SignalCallable(new Action<bool>(this.onPurchasesRestoredCallBack)));
		this.app.storeManager.purchaseStore.restorePurchases("clothes");
	}

	/// <summary>
	/// Builds the tile list once from the configured clothes and marks each tile. The worn outfit
	/// is bought and in use, store-purchased outfits are bought only, and the rest are neither.
	/// Later calls return the same list object.
	/// </summary>
	public virtual List<ClotheTileData> menuItems {
		get {
			var isFemale = app.storeManager.accountStore.isLoggedIn().female;
			var clothes = (List<Clothes>)app.storeManager.configStore.retrieveAllClothes();
			var avatar = app.storeManager.accountStore.retrievePlayerAvatar();
			var firstTime = false;
			if (this._menuItems == null) {
				this._menuItems = new List<ClotheTileData>();
				firstTime = true;
			}
			for (int c = 0; c < clothes.Count; c++) {
				var item = new ClotheTileData(clothes[c]);
				if (firstTime) this._menuItems.Add(item);
				if (item.id.Equals((object)avatar.clothes)) {
					item.bought = true;
					item.inUse = true;
				} else if (this.app.storeManager.purchaseStore.isPurchased((string)item.id)) {
					item.bought = true;
					item.inUse = false;
				} else {
					item.bought = false;
					item.inUse = false;
				}
			}
			return this._menuItems;
		}
	}

	private void setMenuData() {
		if (this.app.storeManager == null) this.app.init();
		this.menu.setData(this.menuItems.ToArray());
		// Scrolling is skipped only while position still holds its initial -1.
		if (this.position != -1) this.menu.scrollToIndexInstantly(this.position);
	}

	private void onSideCloseButtonPressed() {
		// Puts back the last committed look, which drops any preview that was not selected.
		this.character.setConfig(this.avatar);
		// The string matches the name of menuAnimationCompleted below.
		this.animateOutOfSidebar(27, "menuAnimationCompleted");
	}

	private void menuAnimationCompleted() {
		this.menuSideBar.loadPreviousMenu();
		UnityEngine.Object.Destroy(this.gameObject);
	}

	/// <summary>
	/// Linear search for the worn outfit's tile. It returns that tile's position, or 0 when no tile
	/// matches, for example when the avatar wears an outfit missing from the config.
	/// </summary>
	private int getPosition() {
		string id = this.app.storeManager.accountStore.retrievePlayerAvatar().clothes;
		List<ClotheTileData> menuItems = this.menuItems;
		int i = 0;
		while(true) {
			if (i >= menuItems.Count) break;
			ClotheTileData data = menuItems[i];
			if (data.id.Equals(id)) return data.position;
			i = i + 1;
		}
		return 0;
	}

	public virtual void addListener(ClotheItemRenderer item) {
		// Selecting an item commits it; pressing buy starts a store purchase.
		item.select.add(new SignalCallable(new Action<ClotheItemRenderer>(this.selectClothe)));
		item.buy.add(new SignalCallable(new Action<ClotheTileData>(this.buyClothe)));
	}

	public virtual void removeListener(ClotheItemRenderer item) {
		item.select.remove(new SignalCallable(new Action<ClotheItemRenderer>(this.selectClothe)));
		item.buy.remove(new SignalCallable(new Action<ClotheTileData>(this.buyClothe)));
	}

	private void selectClothe(ClotheItemRenderer item) {
		ClotheTileData data = item.tileData;
		// The outfit that is already worn is ignored.
		if (data.inUse) return;
		this.tryOnClothe(data);
		STAvatar avatar = this.app.storeManager.accountStore.retrievePlayerAvatar();
		// The stored avatar gets the new outfit, is flagged for sync, is copied into the avatar
		// field so that closing does not revert the choice, and is then saved locally and posted.
		avatar.clothes = (string)data.id;
		avatar.syncRequired = true;
		// The hat colour follows the primary color, the same as in tryOnClothe.
		avatar.hatColour = data.primaryColor;
		avatar.copyTo(this.avatar);
		this.app.storeManager.accountStore.savePlayerAvatar(avatar);
		this.app.storeManager.avatarService.postAvatar(avatar);
		// Moves the highlight from the previously worn item to this one.
		if (this._currentInUseItem != null) this._currentInUseItem.unselectItem();
		this._currentInUseItem = item;
		this._currentInUseItem.selectItem();
	}

	private void tryOnClothe(ClotheTileData data) {
		// The shirt and hat take the primary color, and the shorts and stripes take the secondary
		// color.
		this.character.shirtColor = data.primaryColor;
		this.character.shortsColor = data.secondaryColor;
		this.character.stripesColor = data.secondaryColor;
		this.character.hatColor = data.primaryColor;
	}

	private void refreshAfterRestoredItem() {
		int i = 0;
		while(true) {
			if (i >= this.menu.itemRenderers.Count) break;
			ClotheItemRenderer _itemRenderer = ((object) this.menu.itemRenderers[i]) as ClotheItemRenderer;
			// Items already bought are skipped; only newly bought or restored ones are marked and redrawn.
			if (_itemRenderer.tileData.bought) {
				i = i + 1;
				continue;
			}
			if (this.app.storeManager.purchaseStore.isPurchased((string)_itemRenderer.tileData.id)) {
				_itemRenderer.tileData.bought = true;
				_itemRenderer.showSelectConfigurations();
				UnityEngine.Debug.Log("Item marked as bought after restore: " + _itemRenderer.tileData.id);
			}
			i = i + 1;
		}
	}

	private void onClothesPurchaseCallBack(PurchaseManager.PurchaseState status, string IapId) {
		UnityEngine.Debug.Log("onClothesPurchaseCallBack: " + IapId + " - restoreInProgress: " + this.restoreInProgress);
		if (status == PurchaseManager.PurchaseState.Success) {
			// Successes refresh the list, so a bought item can be selected; the achievement and
			// purchase log are for direct buys.
			this.refreshAfterRestoredItem();
			if (!this.restoreInProgress) {
				this.app.storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.keeping");
				this.logPurchase("Clothes", IapId);
			}
		} else {
			// Every non-success state is logged, but only the four states below show a message;
			// any other state shows nothing.
			this.logPurchaseFailed("Clothes", IapId, status);
			if (status == PurchaseManager.PurchaseState.Failed) this.app.messagePopup.show(StringsStore.Get("iapFailedError"));
			else if (status == PurchaseManager.PurchaseState.Item_Not_Found) this.app.messagePopup.show(StringsStore.Get("iapItemNotFoundError"));
			else if (status == PurchaseManager.PurchaseState.Error) this.app.messagePopup.show(StringsStore.Get("iapInternalError"));
			else if (status == PurchaseManager.PurchaseState.Item_already_purchased) this.app.messagePopup.show(StringsStore.Get("restorePurchasedItemOnBuyPressed"));
		}
	}

	private void buyClothe(ClotheTileData data) {
		// Items that are already bought cannot be bought again from here.
		if (data.bought) return;
		// Clearing the flag makes the coming success count as a direct buy, which gets the
		// achievement and the purchase log.
		this.restoreInProgress = false;
		this.app.storeManager.purchaseStore.purchaseItem((string)data.id);
	}
}
