/*
 * Side panel that lists three energy-drink packs in a CenteredList inside a scroll area it
 * creates. prepare builds the list and start hooks each tile's buy signal and the sidebar close
 * signal. stop removes the same hooks. A buy starts a store purchase and listens for one result.
 * Success awards 3, 6 or 20 drinks by product id; failure shows a matching message, and a cancel
 * shows nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class EnergyDrinkPanel : SideViewContainer {
	
	public Vector3 initialPosition;

	private CenteredList menu;
	private List<EnergyDrinkTileData> _menuItems = null;
	private tk2dUIScrollableArea scrollArea;
	
	/// <summary>
	/// The app is initialised here if its store manager is missing, because buying needs it. The
	/// scroll area is parented to this panel with x and z set to 0 and its own y kept.
	/// </summary>
	public override void prepare() {
		base.prepare();
		if (app.storeManager == null) app.init();
		
		menuSideBar.setBackMenu(SideBarBackMenu.EnergyPanel); // ensure back button works at all times
		gameObject.transform.localPosition = initialPosition;
		
		scrollArea = (tk2dUIScrollableArea)STUtils.createObject("Components/ScrollArea", typeof(tk2dUIScrollableArea));
		scrollArea.gameObject.name = "ScrollArea";
		scrollArea.transform.parent = gameObject.transform;
		Vector3 itemsLocalPos = scrollArea.transform.localPosition;
		itemsLocalPos.x=0;
		itemsLocalPos.z=0;
		scrollArea.transform.localPosition = itemsLocalPos;
		
		menu = new CenteredList(scrollArea.gameObject);
		animatedPosition.x = 12;
		setMenuData();
	}
	
	/// <summary>
	/// Tile renderers exist only after setMenuData has run in prepare, so prepare must come before
	/// start.
	/// </summary>
	public override void start() {
		base.start();
		menuSideBar.onSideBarClosePressed.add(onSideCloseButtonPressed);
		for(int i=0; i<menu.itemRenderers.Count; i++) {
			EnergyDrinkItemRenderer btnRenderer = (EnergyDrinkItemRenderer)menu.itemRenderers[i];
			btnRenderer.buy.add(buyButtonPressed);
		}
	}
	
	public override void stop() {
		menuSideBar.onSideBarClosePressed.remove(onSideCloseButtonPressed);
		for(int i=0; i<menu.itemRenderers.Count; i++) {
			EnergyDrinkItemRenderer btnRenderer = (EnergyDrinkItemRenderer)menu.itemRenderers[i];
			btnRenderer.buy.remove(buyButtonPressed);
		}
		base.stop();
	}
	
	/// <summary>
	/// Slides the panel out. When the animation ends, menuAnimationCompleted, named by string here,
	/// loads the previous menu and destroys this panel.
	/// </summary>
	private void onSideCloseButtonPressed() {
		animateOutOfSidebar(39, "menuAnimationCompleted");
	}
	
	private void menuAnimationCompleted() {
		menuSideBar.loadPreviousMenu();
		Destroy(gameObject);
	}
	
	private void setMenuData() {
		menu.setData(menuItems.ToArray());
		// With three items, 3/2 = 1, so the list opens centred on the six-pack tile.
		menu.scrollToIndexInstantly(menuItems.Count/2);
	}
	
	public virtual string getEnergyDrinkTileId(EnergyDrinkTileData.EnergyDrinkTileType energyDrinkTileType) {
		switch(energyDrinkTileType) {
			case EnergyDrinkTileData.EnergyDrinkTileType.ThreePackTile:
				return "energyPack3";
			case EnergyDrinkTileData.EnergyDrinkTileType.SixPackTile:
				return "energyPack6";
			case EnergyDrinkTileData.EnergyDrinkTileType.TwentyPackTile:
				return "energyPack20";
		}
		// Any other tile type gets an empty id.
		return string.Empty;
	}
	

	/// <summary>
	/// Built on first use and then reused, in the order 3, 6, 20 packs.
	/// </summary>
	public virtual List<EnergyDrinkTileData> menuItems  {
		get{
			if(_menuItems == null) {
				_menuItems = new List<EnergyDrinkTileData>();
				_menuItems.Add(new EnergyDrinkTileData(getEnergyDrinkTileId(EnergyDrinkTileData.EnergyDrinkTileType.ThreePackTile), EnergyDrinkTileData.EnergyDrinkTileType.ThreePackTile));
				_menuItems.Add(new EnergyDrinkTileData(getEnergyDrinkTileId(EnergyDrinkTileData.EnergyDrinkTileType.SixPackTile), EnergyDrinkTileData.EnergyDrinkTileType.SixPackTile));
				_menuItems.Add(new EnergyDrinkTileData(getEnergyDrinkTileId(EnergyDrinkTileData.EnergyDrinkTileType.TwentyPackTile), EnergyDrinkTileData.EnergyDrinkTileType.TwentyPackTile));
			}
			return _menuItems;
		}
	}
	
	public virtual void OnDestroy() {
		dispose();
	}
	
	/// <summary>
	/// Also runs from OnDestroy. It releases the list and the items so a later rebuild starts
	/// fresh.
	/// </summary>
	public override void dispose() {
		if (menu != null) {
			menu.dispose();
			menu = null;
		}
		if (_menuItems != null) {
			_menuItems.Clear();
			_menuItems = null;
		}
		if(scrollArea) scrollArea = null;
		base.dispose();
	}
	

	public virtual void buyButtonPressed(EnergyDrinkItemRenderer energyDrinkItemRenderer) {
		EnergyDrinkTileData data = (EnergyDrinkTileData)energyDrinkItemRenderer.tileData;
		// The result handler is added before the purchase starts so it is in place for the store's
		// result.
		app.storeManager.purchaseStore.onItemPurchased.add(onEnergyPurchaseCallBack);
		app.storeManager.purchaseStore.purchaseItem((string)data.id);
	}
	
	/// <summary>
	/// Maps each store product id to its drink count. An unknown id gives 0, so nothing is awarded
	/// for it.
	/// </summary>
	private int getEnergyDrinkCount(string IapId) {
		if(IapId.Equals("com.garteno.sticktennistour.energy_pack_1")) {
			return 3;
		} else if(IapId.Equals("com.garteno.sticktennistour.energy_pack_2")) {
			return 6;
		} else if(IapId.Equals("com.garteno.sticktennistour.energy_pack_3")) {
			return 20;
		}
		return 0;
	}
	
	private void onEnergyPurchaseCallBack(PurchaseManager.PurchaseState status, string IapId) {
		// The handler removes itself first, so each purchase is handled once.
		app.storeManager.purchaseStore.onItemPurchased.remove(onEnergyPurchaseCallBack);
		
		if(status == PurchaseManager.PurchaseState.Success) {
			app.storeManager.energyManagerService.AwardEnergyDrinks(getEnergyDrinkCount(IapId));
			logPurchase("Energy", IapId, (float)App.Instance().storeManager.energyManagerService.getCurrentUserEnergy());
	
		} else {
			logPurchaseFailed("Energy", IapId, status);
			setErrorPopupBgElements();
			if(status == PurchaseManager.PurchaseState.Failed) {
				app.messagePopup.show(StringsStore.Get("iapFailedError"));
			} else if(status == PurchaseManager.PurchaseState.Item_Not_Found) {
				app.messagePopup.show(StringsStore.Get("iapItemNotFoundError"));
			} else if(status == PurchaseManager.PurchaseState.Error) {
				app.messagePopup.show(StringsStore.Get("iapInternalError"));
			} else if(status == PurchaseManager.PurchaseState.Item_already_purchased) {
				app.messagePopup.show(StringsStore.Get("restorePurchasedItemOnBuyPressed"));
			} else if(status == PurchaseManager.PurchaseState.Cancelled) {
			}
		}
		
	}
	
	void setErrorPopupBgElements() {
	}
}
