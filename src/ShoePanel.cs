/*
 * Builds a scrollable shoe shop inside a side menu. prepare creates a scroll area and a centred
 * list, fills it with the configured shoes flagged as bought or in use, and shows the current tile
 * in the attribute panel and shoe sprites. start wires list changes, per-tile buy signals, the
 * side-bar close button and the restore and purchase callbacks, then slides the panels in; stop
 * unhooks the same handlers. Clicking a tile either selects an owned shoe, saving it to the avatar
 * along with the menu position, or starts a store purchase whose success callback selects it.
 * Closing slides the panels out and destroys the panel once the tween ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class ShoePanel : SideViewContainer
{
    public AttributePanel attributePanel;
    public tk2dSprite shoeDetail;
    public tk2dSprite shoeLow;
    public tk2dSprite shoeHigh;
    public tk2dSprite legs;
    public tk2dUIItem restorePurchasesButton;
    public GameObject arrowIcon;
    public GameObject attributePanelWithShoes, attributePanelWithBackground; //attribute panel in shoes scene. attribute panel in custom scene.
    /// <summary>
    /// Set in prepare when a second AttributePanel exists; start reads it to choose the slide-in
    /// target.
    /// </summary>
    private bool isPreMatchScene = false; //is this scene being launched from PreMatch?
    private CenteredList menu;
    /// <summary>
    /// Created once by the menuItems getter, then reused and re-flagged on each later read; its
    /// order matches the config shoe list index by index.
    /// </summary>
    private List<ShoeTileData> _menuItems; //List of shoe items built from config file
    /// <summary>
    /// Tile of the shoe the avatar currently wears; cleared and reassigned on each menuItems read
    /// and swapped by selectShoe.
    /// </summary>
    private ShoeTileData inUseData;
    private tk2dUIScrollableArea scrollArea;
    private ShoeItemRenderer purchasedTileRenderer; //tile/item renderer of the item currently being purchased - or that was the last one purchased
    private float attributePanelInitialPosition;
    /// <summary>
    /// True from a restore request until the next buy click or stop; while true, successful
    /// purchase callbacks only refresh bought flags instead of selecting a shoe.
    /// </summary>
    private bool restoreInProgress;
    /// <summary>
    /// Tile last clicked; selectShoe and the purchase success path act on this tile.
    /// </summary>
    private ShoeTileData selectedItemData;

    public override void prepare()
    {
        base.prepare();

        // The settings and account stores are read below, so the store manager has to exist first.
        if(app.storeManager == null) app.init();

        menuSideBar.setBackMenu(SideBarBackMenu.MainMenu);
        runBasicAnimation = false;
        scrollArea = (tk2dUIScrollableArea)STUtils.createObject("Components/ScrollArea", typeof(tk2dUIScrollableArea));
        scrollArea.gameObject.name = "ScrollArea";
        scrollArea.transform.parent = gameObject.transform;

        menu = new CenteredList(scrollArea.gameObject);

        var attributePanels = GameObject.FindObjectsOfType<AttributePanel>();
        
        // With two or more panels, the one at index 1 of the returned array is adopted, and this
        // view's own background panel is hidden and dropped.
        if(attributePanels != null && attributePanels.Length > 1) //This means the scene was loaded from prematch
        {
            // Disable this attribute panel since there is an attribute panel in prematch scene which would be used instead
            attributePanelWithBackground.SetActive(false);
            attributePanel.gameObject.SetActive(false);
            attributePanelWithBackground = null;
            attributePanel = attributePanels[1];
            isPreMatchScene = true;
            
            // Raises the shoe panel and moves the adopted panel to z -27 for the pre-match layout.
            Vector3 localPos = attributePanelWithShoes.transform.localPosition;
            localPos.y = 6.5f;
            localPos.z = -5;
            attributePanelWithShoes.transform.localPosition = localPos;
            
            localPos = attributePanel.transform.localPosition;
            localPos.z = -27;
            attributePanel.transform.localPosition = localPos;
        }
        
        Vector3 sLocalPos = scrollArea.transform.localPosition;
        // The scroll area is shifted by the saved menu position: for position 2, y = 135 - 2 * 15
        // = 105.
        sLocalPos.y = (float)(135 - app.storeManager.settingsStore.retrieve("shoesMenuPosition") * 15);
        sLocalPos.z = -23;
        scrollArea.transform.localPosition = sLocalPos;

        // Hidden while the shop is open; menuAnimationCompleted shows it again.
        character.gameObject.SetActive(false);
        
        // Fills the list and scrolls it to the saved position, so currentItem below is the tile at
        // that position.
        setMenuData();
        Color characterLegColor = app.storeManager.accountStore.retrievePlayerAvatar().skinColour;
        setData(menu.currentItem.getData() as ShoeTileData);
        setCharacterLegColor(characterLegColor);
    }

    public override void start()
    {
        base.start();
        // Every time the centred list moves to a new renderer, the attribute panel and shoe
        // colours follow it.
        menu.itemRendererChanged.add(displayShoeInfo);
        menuSideBar.onSideBarClosePressed.add(onSideCloseButtonPressed);
        
        setData(menu.currentItem.getData() as ShoeTileData);
        //We need to have something to add buy signals for each shoe thats bought - thats why changing displayItemInfo style signal to item change type.
        for(int i = 0; i < menu.itemRenderers.Count; i++)
        {
            // The buy signal hands the renderer back to shoeButtonClicked, which reads its tile.
            ShoeItemRenderer itemRenderer = menu.itemRenderers[i] as ShoeItemRenderer;
            itemRenderer.buy.add(shoeButtonClicked);
        }
        // The slide-in target is the origin, or the raised pre-match position set in prepare so
        // that the tween keeps that offset.
        var attributePanelPosition = Vector3.zero;
        if(isPreMatchScene)
        {
            attributePanelPosition.y = 6.5f;
            attributePanelPosition.z = -5;
        }
        // The scroll area slides to x 35; opening carries no completion callback.
        animateObjects(attributePanelPosition, new Vector3(35, 0, 0), false);
        
        if(restorePurchasesButton) restorePurchasesButton.OnClick += onRestorePurchasesButtonPress;
        restoreInProgress = false;
        // Every purchase result from the store arrives in onShoePurchaseCallBack while this panel
        // is started.
        app.storeManager.purchaseStore.onItemPurchased.add(onShoePurchaseCallBack);
    }
    
    public override void stop()
    {
        // Mirrors the subscriptions made in start.
        menu.itemRendererChanged.remove(displayShoeInfo);
        menuSideBar.onSideBarClosePressed.remove(onSideCloseButtonPressed);

        for(int i = 0; i < menu.itemRenderers.Count; i++)
        {
            ShoeItemRenderer itemRenderer = menu.itemRenderers[i] as ShoeItemRenderer;
            itemRenderer.buy.remove(shoeButtonClicked);
        }
        
        if(restorePurchasesButton) restorePurchasesButton.OnClick -= onRestorePurchasesButtonPress;

        base.stop();
        restoreInProgress = false;
        // The purchase-result unsubscribe runs only while app is still set.
        if(app != null) app.storeManager.purchaseStore.onItemPurchased.remove(onShoePurchaseCallBack);
    }

    /// <summary>
    /// Only the newly centred renderer matters; its tile drives setData.
    /// </summary>
    public virtual void displayShoeInfo(ShoeItemRenderer oldRenderer, ShoeItemRenderer newRenderer)
    {
        ShoeTileData data = newRenderer.getData() as ShoeTileData;
        setData(data);
    }
    
    /// <summary>
    /// Releases the list and drops the cached tiles, so a later menuItems read builds them again.
    /// </summary>
    public override void dispose()
    {
        if(menu != null)
        {
            menu.dispose();
            menu = null;
        }
        if(_menuItems != null)
        {
            _menuItems.Clear();
            _menuItems = null;
        }
        base.dispose();
    }
    
    //Can use object transform to animate or camera transform to animate
    private void animateObjects(Vector3 attributePanelPosition, Vector3 scrollPosition, bool isCloseAnimation)
    {
        //this line of code may need to be dynamic eventually to adjust for play on different screen sizes
        Hashtable APParams = new Hashtable()
        {
            { "position", attributePanelPosition },
            { "time", MenuSideBar.animationDuration },
            { "delay", MenuSideBar.animationDelay },
            { "islocal", true },
            { "easetype", "linear" },
            { "looptype", "none" }
        };
        // Only the closing move gets a completion callback, which makes iTween call
        // menuAnimationCompleted by name on this object when the attribute panel tween ends.
        if(isCloseAnimation)
        {
            APParams.Add("oncompletetarget", gameObject);
            APParams.Add("oncomplete", "menuAnimationCompleted");
        }
        // Both tweens share the same duration and delay, so the two panels move together.
        iTween.MoveTo(attributePanelWithShoes, APParams);

        Hashtable scrollPanelParams = new Hashtable()
        {
            { "position", scrollPosition },
            { "time", MenuSideBar.animationDuration },
            { "delay", MenuSideBar.animationDelay },
            { "islocal", true },
            { "easetype", "linear" },
            { "looptype", "none" }
        };
        iTween.MoveTo(scrollArea.gameObject, scrollPanelParams);
    }

    /// <summary>
    /// Reached through iTween when the close tween finishes: it shows the character again, returns
    /// the side bar to its previous menu and destroys this panel.
    /// </summary>
    private void menuAnimationCompleted()
    {
        character.gameObject.SetActive(true);
        menuSideBar.loadPreviousMenu();
        UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// Before sliding out, the attribute panel goes back to the shoe the avatar actually wears, so
    /// a browsed but unbought tile is not left on screen. The targets are x -50 for the attribute
    /// panel and x 60 for the scroll area, keeping their current y and z.
    /// </summary>
    private void onSideCloseButtonPressed()
    {
        Vector3 sPanelPos = scrollArea.transform.localPosition;
        Vector3 aPanelPos = attributePanelWithShoes.transform.localPosition;
        
        aPanelPos.x = -50;
        sPanelPos.x = 60;
        
        var shoe = app.storeManager.configStore.retrieveShoe(app.storeManager.accountStore.retrievePlayerAvatar().shoes);
        arrowIcon.gameObject.SetActive(false);
        attributePanel.setData(ShoeTileData.shoeToShoeTile(shoe));
        animateObjects(aPanelPos, sPanelPos, true);
    }

    private void onPurchasesRestoredCallBack(bool success)
    {
        // The handler removes itself first, so each restore request is answered once.
        app.storeManager.purchaseStore.onPurchasesRestored.remove(onPurchasesRestoredCallBack);
        
        if(success)
            refreshAfterRestoredItem();
        else
        {
            setErrorPopupBgElements();
            App.Instance().messagePopup.show(StringsStore.Get("iapPurchasesNotRestored"));
        }
    }
    
    public virtual void onRestorePurchasesButtonPress()
    {
        // Set before the request, so purchase callbacks fired during the restore only refresh
        // flags.
        restoreInProgress = true;
        app.storeManager.purchaseStore.onPurchasesRestored.add(onPurchasesRestoredCallBack);
        app.storeManager.purchaseStore.restorePurchases("shoes");
    }
    
    /// <summary>
    /// Each read recomputes bought and inUse for every config shoe. The avatar's current shoe is
    /// bought and in use, shoes the purchase store reports are bought only, and all others are
    /// neither. The first read creates the tiles; later reads reuse _menuItems by index, which
    /// relies on the config list keeping the same order and count.
    /// </summary>
    public virtual List<ShoeTileData> menuItems
    {
        get 
        {
            var shoes = app.storeManager.configStore.retrieveAllShoes();
            
            var isFemale = app.storeManager.accountStore.playerAccount.female;
            
            var avatar = App.Instance().storeManager.accountStore.retrievePlayerAvatar();
            
            var shoesAdded = false;
            // Stays null if no configured shoe matches the avatar's shoe id.
            inUseData = null;
            
            //This should be done only once.
            if(_menuItems == null)
            {
                _menuItems = new List<ShoeTileData>();
                shoesAdded = true;
            }
            for(int i = 0; i < shoes.Count; i++)
            {
                // shoesAdded is true only on the first read, when new tiles are built and
                // appended.
                var data = shoesAdded ? ShoeTileData.shoeToShoeTile(shoes[i]) : _menuItems[i];
                if(shoesAdded) _menuItems.Add(data);
                
                if(data.id.Equals(avatar.shoes))
                {
                    //Since this menu can be entered from many places and the shoe in use may not be the default shoes
                    data.bought = true;
                    data.inUse = true;
                    inUseData = data;
                } else if(app.storeManager.purchaseStore.isPurchased(data.id as string))
                {
                    data.bought = true;
                    data.inUse = false;
                } else
                {
                    data.bought = false;
                    data.inUse = false;
                }
            }
            return _menuItems;
        }
    }

    /// <summary>
    /// Gives the list a fresh array of tiles. It jumps to the saved position without animation only
    /// when that position lies in 1 to count - 1; position 0 needs no scroll.
    /// </summary>
    private void setMenuData()
    {
        if(app.storeManager == null) app.init();
        var position = (int)app.storeManager.settingsStore.retrieve("shoesMenuPosition");
        menu.setData(menuItems.ToArray());
        if(position > 0 && position < menuItems.Count) menu.scrollToIndexInstantly(position);
    }

    /// <summary>
    /// Makes selectedItemData the avatar's shoe: it saves the menu position, stores and posts the
    /// avatar, moves the inUse flag and relabels the old and new tiles.
    /// </summary>
    private void selectShoe()
    {
        var selectedShoe = selectedItemData;
        var position = menu.currentPosition;
        
        // If the centred tile is not the selected one, the saved position steps back by one; for
        // example, current position 4 with a different tile saves 3.
        if(position > 0)
            position -= ((menu.currentItem as ShoeItemRenderer).tileData.id.Equals(selectedShoe.id)) ? 0 : 1;
                    
        var avatar = App.Instance().storeManager.accountStore.retrievePlayerAvatar();
        avatar.shoes = selectedShoe.id as string;
        avatar.syncRequired = true;
        
        app.storeManager.settingsStore.store("shoesMenuPosition", position);
        app.storeManager.accountStore.savePlayerAvatar(avatar);
        app.storeManager.avatarService.postAvatar(avatar);
        
        // The old in-use tile loses its flag and gets the select label in the loop below.
        inUseData.inUse = false;
        selectedShoe.inUse = true;
        
        for(int i = 0; i < menu.itemRenderers.Count; i++)
        {
            ShoeItemRenderer itemRenderer = menu.itemRenderers[i] as ShoeItemRenderer;
            if(itemRenderer.tileData.id.Equals(inUseData.id))
                itemRenderer.price.text = StringsStore.Get("fcSelectButton");
            else if(itemRenderer.tileData.id.Equals(selectedShoe.id))
                itemRenderer.price.text = StringsStore.Get("inUse");
        }
        // Updated last, because the loop above still needs the previous in-use id.
        inUseData = selectedShoe;
    }
    
    private void setErrorPopupBgElements()
    {
    }

    /// <summary>
    /// Marks tiles the store now reports as purchased as bought and relabels them with the select
    /// text; tiles already bought are skipped, so the in-use label stays.
    /// </summary>
    private void refreshAfterRestoredItem()
    {
        for(int i = 0; i < menu.itemRenderers.Count; i++)
        {
            ShoeItemRenderer itemRenderer = menu.itemRenderers[i] as ShoeItemRenderer;
            if(itemRenderer.tileData.bought) continue;
            
            if(app.storeManager.purchaseStore.isPurchased(itemRenderer.tileData.id as string))
            {
                itemRenderer.price.text = StringsStore.Get("fcSelectButton");
                itemRenderer.tileData.bought = true;
                Debug.Log("Item marked as bought after restore: " + itemRenderer.tileData.id);
            }
        }
    }
    
    /// <summary>
    /// During a restore, a success only refreshes bought flags; otherwise a success marks the
    /// clicked tile as owned and selects it. Each failure state shows its own localized message,
    /// and Cancelled shows none.
    /// </summary>
    private void onShoePurchaseCallBack(PurchaseManager.PurchaseState status, string IapId)
    {
        Debug.Log("onShoePurchaseCallBack: " + IapId + " - restoreInProgress: " + restoreInProgress);
        if(status == PurchaseManager.PurchaseState.Success)
        {
            if(restoreInProgress)
                refreshAfterRestoredItem();
            else
            {
                // This selects selectedItemData, the tile last clicked, not the IapId that was
                // reported; it is owned from now on.
                selectedItemData.bought = true;
                selectShoe();
                // The analytics mode comes from the view data this panel was opened with.
                GAManager.logPurchase(viewData["gaMode"] as string, "Shoes", IapId);
            }
        }
        else
        {
            setErrorPopupBgElements();
            if(status == PurchaseManager.PurchaseState.Failed)
                app.messagePopup.show(StringsStore.Get("iapFailedError"));
            else if(status == PurchaseManager.PurchaseState.Item_Not_Found)
                app.messagePopup.show(StringsStore.Get("iapItemNotFoundError"));
            else if(status == PurchaseManager.PurchaseState.Error)
                app.messagePopup.show(StringsStore.Get("iapInternalError"));
            else if(status == PurchaseManager.PurchaseState.Item_already_purchased)
                app.messagePopup.show(StringsStore.Get("restorePurchasedItemOnBuyPressed"));
            else if(status == PurchaseManager.PurchaseState.Cancelled)
            { /* Do nothing here - No toast message on cancel. */ }
        }
    }
    
    /// <summary>
    /// The clicked tile is recorded first so that both the select and purchase paths see it. A worn
    /// shoe does nothing, an owned one is selected at once, and an unowned one starts a purchase by
    /// its id, which finishes in onShoePurchaseCallBack.
    /// </summary>
    private void shoeButtonClicked(ShoeItemRenderer shoeItemRenderer)
    {
        var data = shoeItemRenderer.tileData;
        selectedItemData = data;
        if (data.bought && data.inUse) return; //shoe is already in use.
        
        if(data.bought) selectShoe();
        else
        {
            // Cleared so that the coming success selects the shoe instead of only refreshing
            // flags.
            restoreInProgress = false;
            purchasedTileRenderer = shoeItemRenderer;
            app.storeManager.purchaseStore.purchaseItem(data.id as string);
        }
    }

    /// <summary>
    /// Shows the tile's attributes and tints the two shoe sprites with its two colours.
    /// </summary>
    private void setData(ShoeTileData data)
    {
        attributePanel.setData(data);
        shoeLow.color = data.color1;
        shoeHigh.color = data.color2;
    }
    
    /// <summary>
    /// The legs are tinted with the avatar's skin colour, read in prepare.
    /// </summary>
    private void setCharacterLegColor(Color characterLegsColor)
    {
        legs.color = characterLegsColor;
    }
}
