/*
 * Runs the racquet shop side panel. prepare builds a scroll area holding a centered list of
 * racquet tiles, start wires the list, buy, close and store signals and slides the panel in, and
 * stop unhooks the same handlers. The menuItems getter rebuilds each tile's bought and in-use
 * flags from the account's equipped racquet and the purchase store, and the list scrolls to the
 * index saved under racquetMenuPosition. A buy press on an owned tile equips it at once; on an
 * unowned tile it starts a store purchase whose result arrives in onRacquetPurchaseCallBack.
 * restoreInProgress decides whether a successful purchase event equips the selected tile or only
 * refreshes tiles after a restore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using CompilerGenerated;

[Serializable]
public class RacquetPanel : SideViewContainer
{
  public AttributePanel attributePanel;

  public GameObject attributePanelWithBackground;

  /// <summary>
  /// Local x of the background attribute panel, applied in prepare and used as the target of the
  /// close animation; the constructor sets it to -24.
  /// </summary>
  public float attributePanelInitialPosition;

  public tk2dSprite arrowIcon;

  public tk2dUIItem restorePurchasesButton;

  private CenteredList menu;

  private System.Collections.Generic.List<RacquetTileData> _menuItems;

  /// <summary>
  /// Tile of the racquet currently equipped. It is set by the menuItems getter and by
  /// selectRacquet, which clears its inUse flag before replacing it.
  /// </summary>
  private RacquetTileData inUseData;

  private tk2dUIScrollableArea scrollArea;

  private RacquetItemRenderer purchasedTileRenderer;

  /// <summary>
  /// Set by a restore press and cleared by a buy of an unowned tile, by start and by stop. While
  /// true, a successful purchase event only refreshes tiles instead of equipping selectedItemData.
  /// </summary>
  private bool restoreInProgress;

  /// <summary>
  /// Tile of the last buy press; the purchase callback and selectRacquet act on it.
  /// </summary>
  private RacquetTileData selectedItemData;


  public RacquetPanel() : base()
  {
    this.attributePanelInitialPosition = -24;
  }

  public override void prepare()
  {
    base.prepare();
    // The store manager is read below, so the app is initialised first if it has none yet.
    if (app.storeManager == null) app.init();
    this.menuSideBar.setBackMenu(SideBarBackMenu.MainMenu);
    this.runBasicAnimation = false;
    this.scrollArea = (tk2dUIScrollableArea)STUtils.createObject("Components/ScrollArea", typeof(tk2dUIScrollableArea));
    this.scrollArea.gameObject.name = "ScrollArea";
    this.scrollArea.transform.parent = this.gameObject.transform;
    // Parented into the scroll area so the restore button moves with the list.
    this.restorePurchasesButton.transform.parent = this.scrollArea.transform;
    this.restorePurchasesButton.transform.localPosition = new UnityEngine.Vector3(1, -13.21f, -5);
    var attributePanels = UnityEngine.Object.FindObjectsOfType<AttributePanel>();
    // When the scene holds more than one AttributePanel, this panel's own one and its background
    // are hidden and the second one found is used instead. The background reference becomes null,
    // so later positioning and animation of it are skipped.
    if (attributePanels != null && attributePanels.Length > 1)
    {
      this.attributePanelWithBackground.SetActive(false);
      this.attributePanel.gameObject.SetActive(false);
      this.attributePanelWithBackground = null;
      this.attributePanel = attributePanels[1];
    }
    var scrollAreaPosition = this.scrollArea.transform.localPosition;
    // The list's height follows the saved menu position: position 2 gives y = 135 - 2 * 15 = 105.
    scrollAreaPosition.y = (float)(135 - app.storeManager.settingsStore.retrieve("racquetMenuPosition") * 15);
    this.scrollArea.transform.localPosition = scrollAreaPosition;
    if (this.attributePanelWithBackground != null)
    {
      scrollAreaPosition = this.attributePanelWithBackground.transform.localPosition;
      scrollAreaPosition.x = this.attributePanelInitialPosition;
      this.attributePanelWithBackground.transform.localPosition = scrollAreaPosition;
    }
    // The list must exist before setMenuData fills it and before start subscribes to its
    // renderers.
    this.menu = new CenteredList(this.scrollArea.gameObject);
    this.setMenuData();
  }

  public override void start()
  {
    base.start();
    this.menu.itemRendererChanged.add(new RacquetRendererPairCallable(this.displayRacquetInfo));
    this.menuSideBar.onSideBarClosePressed.add(new VoidCallable(this.onSideCloseButtonPressed));
    // Shows the attributes of whichever tile is centered after setMenuData's scroll.
    this.attributePanel.setData(this.menu.currentItem.getData());
    for (int i = 0; i < this.menu.itemRenderers.Count; i++)
    {
      RacquetItemRenderer tile = (RacquetItemRenderer)this.menu.itemRenderers[i];
      // Every tile's buy signal routes to buyButtonPressed, which receives the pressed renderer.
      tile.buy.add(new RacquetRendererCallable(this.buyButtonPressed));
    }
    // Slides the attribute panel to the origin and the list to x = 12.35; the completion calls
    // menuAnimationCompleted.
    this.animateObjects(UnityEngine.Vector3.zero, new UnityEngine.Vector3(12.35f, 0, 0), false);
    // Unity's bool conversion means the handler is attached only when the button reference is
    // assigned and not destroyed.
    if ((bool)this.restorePurchasesButton) this.restorePurchasesButton.OnClick += this.onRestorePurchasesButtonPress;
    this.restoreInProgress = false;
    ((SignalBase)app.storeManager.purchaseStore.onItemPurchased).add((ICallable)new PurchaseStateCallable(onRacquetPurchaseCallBack));
  }

  public override void stop()
  {
    this.menu.itemRendererChanged.remove(new RacquetRendererPairCallable(this.displayRacquetInfo));
    this.menuSideBar.onSideBarClosePressed.remove(new VoidCallable(this.onSideCloseButtonPressed));
    for (int i = 0; i < this.menu.itemRenderers.Count; i++)
    {
      RacquetItemRenderer tile = (RacquetItemRenderer)this.menu.itemRenderers[i];
      tile.buy.remove(new RacquetRendererCallable(this.buyButtonPressed));
    }
    if ((bool)this.restorePurchasesButton) this.restorePurchasesButton.OnClick -= this.onRestorePurchasesButtonPress;
    base.stop();
    this.restoreInProgress = false;
    // Unity's comparison treats a destroyed app as null, and in that case the store signal is left
    // alone.
    if ((UnityEngine.Object)app != (UnityEngine.Object)null) ((SignalBase)app.storeManager.purchaseStore.onItemPurchased).remove((ICallable)new PurchaseStateCallable(onRacquetPurchaseCallBack));
  }

  public virtual void OnDestroy()
  {
    this.dispose();
  }

  public override void dispose()
  {
    if (this.menu != null)
    {
      this.menu.dispose();
      this.menu = null;
    }
    if (this._menuItems != null)
    {
      this._menuItems.Clear();
      this._menuItems = null;
    }
    if ((bool)this.scrollArea) this.scrollArea = null;
    if (this.inUseData != null) this.inUseData = null;
    base.dispose();
  }

  public virtual void displayRacquetInfo(RacquetItemRenderer oldRenderer, RacquetItemRenderer newRenderer)
  {
    // The character's bat takes the incoming tile's colours as a preview; onSideCloseButtonPressed
    // later puts back the equipped racquet's colours.
    var tileData = (RacquetTileData)newRenderer.getData();
    if (this.character != null)
    {
      this.character.batHighColor = tileData.highColor;
      this.character.batLowColor = tileData.lowColor;
    }
    this.attributePanel.setData(tileData);
  }

  private void animateObjects(UnityEngine.Vector3 attributePanelPosition, UnityEngine.Vector3 scrollAreaPosition, bool isCloseAnimation)
  {
    // Both tweens share the side bar's duration and delay. Only the list tween reports completion,
    // by method name, to this game object: menuAnimationCompleted after opening and
    // loadPreviousMenu after closing.
    if (this.attributePanelWithBackground != null)
    {
      Hashtable panelParameters = new Hash();
      panelParameters.Add("position", attributePanelPosition);
      panelParameters.Add("time", MenuSideBar.animationDuration);
      panelParameters.Add("delay", MenuSideBar.animationDelay);
      panelParameters.Add("islocal", true);
      panelParameters.Add("easetype", "linear");
      panelParameters.Add("looptype", "none");
      iTween.MoveTo(this.attributePanelWithBackground, panelParameters);
    }
    var scrollAreaObject = this.scrollArea.gameObject;
    Hashtable scrollParameters = new Hash();
    scrollParameters.Add("position", scrollAreaPosition);
    scrollParameters.Add("time", MenuSideBar.animationDuration);
    scrollParameters.Add("delay", MenuSideBar.animationDelay);
    scrollParameters.Add("islocal", true);
    scrollParameters.Add("oncompletetarget", this.gameObject);
    scrollParameters.Add("oncomplete", !isCloseAnimation ? "menuAnimationCompleted" : "loadPreviousMenu");
    scrollParameters.Add("easetype", "linear");
    scrollParameters.Add("looptype", "none");
    iTween.MoveTo(scrollAreaObject, scrollParameters);
  }

  private void loadPreviousMenu()
  {
    this.menuSideBar.loadPreviousMenu();
    UnityEngine.Object.Destroy(this.gameObject);
  }

  /// <summary>
  /// Completion target named by the opening animation; it has nothing to do.
  /// </summary>
  private void menuAnimationCompleted()
  {
  }

  private void onPurchasesRestoredCallBack(bool success)
  {
    // The handler detaches itself, so each restore press gets one result. On failure an error
    // popup is shown instead of refreshing tiles.
    UnityEngine.Debug.Log(RuntimeServices.op_Addition("onPurchasesRestoredCallBack success: ", success));
    ((SignalBase)app.storeManager.purchaseStore.onPurchasesRestored).remove((ICallable)new BoolCallable(onPurchasesRestoredCallBack));
    if (success) this.refreshAfterRestoredItem();
    else
    {
      this.setErrorPopupBgElements();
      app.messagePopup.show(StringsStore.Get("iapPurchasesNotRestored"));
    }
  }

  public virtual void onRestorePurchasesButtonPress()
  {
    // The flag is set first, so any purchase events the store raises during the restore only
    // refresh tiles.
    this.restoreInProgress = true;
    ((SignalBase)app.storeManager.purchaseStore.onPurchasesRestored).add((ICallable)new BoolCallable(this.onPurchasesRestoredCallBack));
    app.storeManager.purchaseStore.restorePurchases("racquets");
  }

  private void setMenuData()
  {
    // The saved position is used only when it lies strictly between 0 and the item count; 0 or an
    // out-of-range value leaves the list at its default position.
    var racquetMenuPosition = (int)app.storeManager.settingsStore.retrieve("racquetMenuPosition");
    // Reading menuItems here also refreshes every tile's bought and in-use flags.
    this.menu.setData((TileData[])this.menuItems.ToArray());
    if (racquetMenuPosition > 0 && racquetMenuPosition < this.menuItems.Count) this.menu.scrollToIndexInstantly(racquetMenuPosition);
  }

  private void onSideCloseButtonPressed()
  {
    // Closing puts the equipped racquet back: its colours return to the character's bat and its
    // data to the attribute panel, replacing any preview.
    var playerRacquet = app.storeManager.configStore.retrieveRacquet(app.storeManager.accountStore.retrievePlayerAvatar().racquet);
    this.gameObject.transform.parent = GameObject.FindObjectOfType<ViewContainer>().gameObject.transform;
    this.arrowIcon.gameObject.SetActive(false);
    this.character.batHighColor = playerRacquet.highlightColour;
    this.character.batLowColor = playerRacquet.lowlightColour;
    var scrollAreaPosition = this.scrollArea.transform.localPosition;
    var attributePanelPosition = UnityEngine.Vector3.zero;
    if (this.attributePanelWithBackground != null)
    {
      attributePanelPosition = this.attributePanelWithBackground.transform.localPosition;
      attributePanelPosition.x = this.attributePanelInitialPosition;
    }
    this.attributePanel.setData(RacquetTileData.racquetToRacquetTile(playerRacquet));
    // The list slides out to x = 40 and the background panel back to its initial x. The completion
    // calls loadPreviousMenu, which destroys this panel.
    scrollAreaPosition.x = 40;
    this.animateObjects(attributePanelPosition, scrollAreaPosition, true);
  }

  /// <summary>
  /// Rebuilt flags on every read: the equipped racquet is bought and in use, others are bought only
  /// if the store reports them purchased. The list is filled on first read; later reads update the
  /// flags of the tiles kept in it and return it.
  /// </summary>
  public virtual System.Collections.Generic.List<RacquetTileData> menuItems
  {
    // Tiles are matched to the config racquets by index, so later reads assume the same racquets
    // in the same order and count.
    get
    {
      var items = app.storeManager.configStore.retrieveAllRacquets();
      var playerAvatar = app.storeManager.accountStore.retrievePlayerAvatar();
      bool isInitialMenu = false;
      // Cleared first, so if no tile matches the avatar's racquet, inUseData stays null.
      this.inUseData = null;
      if (this._menuItems == null)
      {
        this._menuItems = new System.Collections.Generic.List<RacquetTileData>();
        isInitialMenu = true;
      }
      for (int i = 0; i < items.Count; i++)
      {
        RacquetTileData dTile = isInitialMenu ? RacquetTileData.racquetToRacquetTile(items[i]) : this._menuItems[i];
        if (isInitialMenu) this._menuItems.Add(dTile);
        if (dTile.id.Equals(playerAvatar.racquet))
        {
          dTile.bought = true;
          dTile.inUse = true;
          this.inUseData = dTile;
        }
        else
        {
          // Ids are coerced to string for the purchase store, and a tile the store does not report
          // as purchased is reset to not bought.
          if (app.storeManager.purchaseStore.isPurchased((string)RuntimeServices.Coerce(dTile.id, typeof(string))))
          {
            dTile.bought = true;
            dTile.inUse = false;
          }
          else
          {
            dTile.bought = false;
            dTile.inUse = false;
          }
        }
      }
      return this._menuItems;
    }
  }

  private void selectRacquet()
  {
    var selectedRacquetTile = this.selectedItemData;
    // The saved position is the list's current position, minus one when it is above 0 and the
    // centered tile is not the selected one. For example, position 3 with another tile centered
    // stores 2, while position 0 stays 0.
    var selectedRacquetPos = this.menu.currentPosition;
    if (selectedRacquetPos > 0) selectedRacquetPos -= (((this.menu.currentItem as RacquetItemRenderer).tileData.id.Equals(selectedRacquetTile.id)) ? 0 : 1);
    var playerAvatar = app.storeManager.accountStore.retrievePlayerAvatar();
    // The equipped racquet is marked for sync, saved locally and posted, and the saved position
    // restores the list next time.
    playerAvatar.racquet = (string)RuntimeServices.Coerce(selectedRacquetTile.id, typeof(string));
    playerAvatar.syncRequired = true;
    app.storeManager.settingsStore.store("racquetMenuPosition", (double)selectedRacquetPos);
    app.storeManager.accountStore.savePlayerAvatar(playerAvatar);
    app.storeManager.avatarService.postAvatar(playerAvatar);
    selectedRacquetTile.inUse = true;
    // inUseData still names the previous racquet here. It is replaced only after the loop, so that
    // tile's label can go back to the select text.
    this.inUseData.inUse = false;
    for (int i = 0; i < this.menu.itemRenderers.Count; i++)
    {
      RacquetItemRenderer tile = (RacquetItemRenderer)this.menu.itemRenderers[i];
      // Only the two affected tiles are relabelled: the old one to the select label and the new
      // one to the in-use label.
      if (tile.tileData.id.Equals(this.inUseData.id)) tile.price.text = StringsStore.Get("fcSelectButton");
      else if (tile.tileData.id.Equals(selectedRacquetTile.id)) tile.price.text = StringsStore.Get("inUse");
    }
    this.inUseData = selectedRacquetTile;
  }

  private void refreshAfterRestoredItem()
  {
    for (int i = 0; i < this.menu.itemRenderers.Count; i++)
    {
      RacquetItemRenderer racquetTile = (RacquetItemRenderer)this.menu.itemRenderers[i];
      // Tiles already bought are skipped; the rest become bought, with the select label, once the
      // store reports them purchased.
      if (racquetTile.tileData.bought)
      {
        continue;
      }
      if (app.storeManager.purchaseStore.isPurchased((string)RuntimeServices.Coerce(racquetTile.tileData.id, typeof(string))))
      {
        racquetTile.price.text = StringsStore.Get("fcSelectButton");
        racquetTile.tileData.bought = true;
        UnityEngine.Debug.Log(RuntimeServices.op_Addition("Item marked as bought after restore: ", racquetTile.tileData.id));
      }
    }
  }

  private void onRacquetPurchaseCallBack(PurchaseManager.PurchaseState status, string IapId)
  {
    UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("onRacquetPurchaseCallBack: ", IapId), " - restoreInProgress: "), this.restoreInProgress));
    // On success outside a restore, the tile of the last buy press is marked bought and equipped,
    // then an achievement is reported and the purchase logged.
    if (status == PurchaseManager.PurchaseState.Success)
    {
      if (this.restoreInProgress) this.refreshAfterRestoredItem();
      else
      {
        this.selectedItemData.bought = true;
        this.selectRacquet();
        app.storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.swag");
        this.logPurchase("Racquet", IapId);
      }
    }
    else
    {
      // Every non-success is logged and the error popup elements prepared. Each status gets its
      // own message except Cancelled, which shows none.
      this.logPurchaseFailed("Racquet", IapId, status);
      this.setErrorPopupBgElements();
      if (status == PurchaseManager.PurchaseState.Failed) app.messagePopup.show(StringsStore.Get("iapFailedError"));
      else if (status == PurchaseManager.PurchaseState.Item_Not_Found) app.messagePopup.show(StringsStore.Get("iapItemNotFoundError"));
      else if (status == PurchaseManager.PurchaseState.Error) app.messagePopup.show(StringsStore.Get("iapInternalError"));
      else if (status == PurchaseManager.PurchaseState.Item_already_purchased) app.messagePopup.show(StringsStore.Get("restorePurchasedItemOnBuyPressed"));
      else if (status == PurchaseManager.PurchaseState.Cancelled)
      {
      }
    }
  }

  public virtual void buyButtonPressed(RacquetItemRenderer racquetItemRenderer)
  {
    var racquetTile = racquetItemRenderer.tileData;
    this.selectedItemData = racquetTile;
    // There are three cases: the equipped tile does nothing, an owned tile is equipped at once,
    // and any other tile starts a store purchase that finishes in onRacquetPurchaseCallBack.
    if (racquetTile.bought && racquetTile.inUse) return;
    if (racquetTile.bought) this.selectRacquet();
    else
    {
      // Cleared so that the coming purchase event equips this tile rather than being treated as a
      // restore.
      this.restoreInProgress = false;
      this.purchasedTileRenderer = racquetItemRenderer;
      app.storeManager.purchaseStore.purchaseItem((string)RuntimeServices.Coerce(racquetTile.id, typeof(string)));
    }
  }

  private void setErrorPopupBgElements()
  {
  }
}
