/// <summary>
/// Shows a side-bar panel of energy options in a centered scroll list: an energy pack, a coach
/// upgrade when one can be bought, and a reward video. prepare builds the scroll area and fills the
/// list, start hooks the close and buy signals, and stop unhooks them, so prepare must run before
/// start. A pack or coach choice slides the panel out, then opens the matching panel and destroys
/// this one. The video choice logs the click and asks for a reward video right away, and the panel
/// stays open.
/// </summary>
[System.Serializable]
public class EnergyPanel : SideViewContainer {
    public UnityEngine.Vector3 initialPosition;
    private EnergyTileData.EnergyTileType energyTileType;
    private CenteredList menu;
    private System.Collections.Generic.List<EnergyTileData> _menuItems;
    private tk2dUIScrollableArea scrollArea;

    public override void prepare() {
        base.prepare();
        // The menuItems getter reads app.storeManager.coachService, so the store must exist before
        // setMenuData runs at the end of this method.
        if (app.storeManager == null) {
            app.init();
        }
        menuSideBar.setBackMenu(SideBarBackMenu.MainMenu);
        gameObject.transform.localPosition = initialPosition;
        scrollArea = (tk2dUIScrollableArea)STUtils.createObject("Components/ScrollArea", typeof(tk2dUIScrollableArea));
        scrollArea.gameObject.name = "ScrollArea";
        scrollArea.transform.parent = gameObject.transform;
        // After parenting, the y and z of the local position are set to zero and x is kept.
        UnityEngine.Vector3 position = scrollArea.transform.localPosition;
        position.y = 0;
        position.z = 0;
        scrollArea.transform.localPosition = position;
        // menu must exist before setMenuData, and start walks its itemRenderers.
        menu = new CenteredList(scrollArea.gameObject);
        setMenuData();
    }

    public override void start() {
        base.start();
        menuSideBar.onSideBarClosePressed.add(new SignalCallable(new System.Action(onSideCloseButtonPressed)));
        // One buy listener per renderer that exists at start; stop removes them with freshly built
        // wrappers, which works because SignalCallable compares delegates.
        for (int i = 0; i < menu.itemRenderers.Count; i++) {
            EnergyItemRenderer itemRenderer = (EnergyItemRenderer)menu.itemRenderers[i];
            itemRenderer.buy.add(new SignalCallable(new System.Action<EnergyItemRenderer>(buyButtonPressed)));
        }
    }

    public override void stop() {
        menuSideBar.onSideBarClosePressed.remove(new SignalCallable(new System.Action(onSideCloseButtonPressed)));
        for (int i = 0; i < menu.itemRenderers.Count; i++) {
            EnergyItemRenderer itemRenderer = (EnergyItemRenderer)menu.itemRenderers[i];
            itemRenderer.buy.remove(new SignalCallable(new System.Action<EnergyItemRenderer>(buyButtonPressed)));
        }
        base.stop();
    }

    private void onSideCloseButtonPressed() {
        // The callback is named by string, so renaming menuAnimationCompleted breaks the close.
        animateOutOfSidebar(27, "menuAnimationCompleted");
    }

    private void menuAnimationCompleted() {
        // The previous menu is loaded before this object goes away.
        menuSideBar.loadPreviousMenu();
        UnityEngine.Object.Destroy(gameObject);
    }

    private void setMenuData() {
        menu.setData(menuItems.ToArray());
        // Up to two items start at index 0; otherwise the list starts at the middle. For example,
        // 3 items give 3 / 2 = 1, the second tile.
        menu.scrollToIndexInstantly(menuItems.Count <= 2 ? 0 : menuItems.Count / 2);
    }

    /// <summary>
    /// Built once and cached. The order is pack, then coach if checkNextAvailableCoachToPurchase
    /// returns non-null, then video, so there are two or three items. dispose resets the cache to
    /// null, so the next read builds it again.
    /// </summary>
    public virtual System.Collections.Generic.List<EnergyTileData> menuItems {
        get {
            if (_menuItems == null) {
                _menuItems = new System.Collections.Generic.List<EnergyTileData>();
                _menuItems.Add(new EnergyTileData(EnergyTileData.EnergyTileType.EnergyPack));
                Coach nextCoach = app.storeManager.coachService.checkNextAvailableCoachToPurchase();
                if (nextCoach != null) {
                    _menuItems.Add(new EnergyTileData(EnergyTileData.EnergyTileType.UpgradeCoach));
                }
                _menuItems.Add(new EnergyTileData(EnergyTileData.EnergyTileType.PromoVideo));
            }
            return _menuItems;
        }
    }

    public virtual void OnDestroy() {
        // dispose nulls what it frees, so a second call skips the menu and item cleanup.
        dispose();
    }

    public override void dispose() {
        if (menu != null) {
            menu.dispose();
            menu = null;
        }
        if (_menuItems != null) {
            _menuItems.Clear();
            _menuItems = null;
        }
        // Only the reference is dropped here; the scroll area is a child of this object and is
        // destroyed with it.
        if (scrollArea) {
            scrollArea = null;
        }
        base.dispose();
    }

    public virtual void buyButtonPressed(EnergyItemRenderer energyItemRenderer) {
        EnergyTileData tileData = energyItemRenderer.tileData;
        // The type is kept in a field because onSideBarClosed reads it later, after the slide
        // animation ends.
        energyTileType = tileData.tileType;
        if (energyTileType != EnergyTileData.EnergyTileType.PromoVideo) {
            animteToLeft();
        } else {
            // The video option skips the slide and acts at once.
            onSideBarClosed();
        }
    }

    private void animteToLeft() {
        System.Collections.Hashtable args = new System.Collections.Hashtable();
        // Slides to a local x of 27, the same offset the close button uses.
        args.Add("x", 27);
        args.Add("time", MenuSideBar.animationDuration);
        args.Add("delay", MenuSideBar.animationDelay);
        args.Add("islocal", true);
        args.Add("oncompletetarget", gameObject);
        // iTween calls onSideBarClosed by name on gameObject, so the method name must stay as it
        // is.
        args.Add("oncomplete", "onSideBarClosed");
        args.Add("easetype", "linear");
        args.Add("looptype", "none");
        iTween.MoveTo(gameObject, args);
    }

    private void onSideBarClosed() {
        if (energyTileType == EnergyTileData.EnergyTileType.EnergyPack) {
            EnergyDrinkPanel drinkPanel = (EnergyDrinkPanel)STUtils.createObject("Components/EnergyDrinkPanel", typeof(EnergyDrinkPanel));
            // The next panel gets the same viewData and is pushed before this panel is destroyed.
            menuSideBar.pushSideView(drinkPanel, null, viewData);
            UnityEngine.Object.Destroy(gameObject);
        } else if (energyTileType == EnergyTileData.EnergyTileType.UpgradeCoach) {
            BuyCoachPanel coachPanel = (BuyCoachPanel)STUtils.createObject("Components/BuyCoachPanel", typeof(BuyCoachPanel));
            menuSideBar.pushSideView(coachPanel, null, viewData);
            UnityEngine.Object.Destroy(gameObject);
        } else if (energyTileType == EnergyTileData.EnergyTileType.PromoVideo) {
            // Unlike the other branches, this one leaves the panel in place.
            logGARewardedVideoClicked();
            app.storeManager.rewardVideoService.requestAndShowRewardVideo();
        }
    }

    private void logGARewardedVideoClicked() {
        MainMenu mainMenu = UnityEngine.Object.FindObjectOfType<MainMenu>();
        // "-1" is logged as the tour id when no MainMenu is in the scene.
        string tourId = "-1";
        if (mainMenu != null) {
            tourId = mainMenu.GetCurrentTourId().ToString();
        } else {
            UnityEngine.Debug.LogError("EnergyPanel. Could not find MainMenu when tried to log currentTourId before watching a reward video.");
        }
        GAManager.logRewardedVideoClicked(tourId, App.Instance().storeManager.energyManagerService.getCurrentUserEnergy(), "SideMenu");
    }
}
