/*
 * A persistent MonoBehaviour singleton that coordinates the whole app: init builds the
 * StoreManager and services, the splash flow decides which scene comes first, and every later
 * scene change goes through a ViewStack plus a fade transition. Navigation calls (push, pop,
 * replace, popToRoot) update the stack, then showViewGeneric runs three coroutines that disable
 * the old scene's controller, load the new scene and wait until its controller is prepared, and
 * finally enable it. The string fields view and oldView hold the current and previous scene names,
 * and a scene's controller is found as the GameObject named scene name plus "Controller". Sign-in,
 * sign-out, push notifications, interstitial ads, rating prompts and local notifications all end
 * by calling these navigation methods. showSplash must run before the callbacks that report to the
 * splash, and preparePostSplash must run before closeSplash.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class App : MonoBehaviour {
    
    /// <summary>
    /// NonSerialized keeps Unity from serializing this reference. It is created in init and set to
    /// null in dispose and OnDestroy, so any method that uses it only works between those calls.
    /// </summary>
    [System.NonSerialized]
    public StoreManager storeManager;
    /// <summary>
    /// Name of the scene being left. showViewGeneric, showViewUnderSplash and setOldView set it,
    /// the begin and mid-point coroutines stop and dispose that scene's controller, and
    /// getPreviousViewId returns it.
    /// </summary>
    string oldView;
    Splash splash;
    FullScreenLog logger;
    /// <summary>
    /// Name of the scene now shown. getViewContainer(view) finds its controller for pause, resume
    /// and start.
    /// </summary>
    string view;
    /// <summary>
    /// Holds the keys "view" (scene name) and "data" (restored match data or null).
    /// getPostSplashView or the push-notification helpers build it. It stays null when the tutorial
    /// takes over, and closeSplash then returns early.
    /// </summary>
    Hashtable postSplashView;
    MessagePopup _messagePopup;
    BlackFadeTransition menuTransition;
    FadeUnderTransition underTransition;
    public ActivityIndicator autoLoginIndicator;
    public ActivityIndicator activityIndicator;
    public AsyncActivityIndicator asyncActivityIndicator;
    /// <summary>
    /// Dispatched from showViewComplete, and only when the finished transition was a side-menu
    /// transition.
    /// </summary>
    public Signal0 isViewLoaded = new Signal0();
    public bool isMatchResumed;
    /// <summary>
    /// Scene name asked for by a push notification, kept for use after the splash. loadSplashView2
    /// clears it when the post-splash destination is anything other than MainMenu.
    /// </summary>
    public string postSplashViewSetByPushNotificationHandler;
    public GameUpgraderService gameUpgraderService;
    public TutorialService tutorialService;
    public bool isSoomlaProfileInitialised;
    Signal2 netAvailable;
    /// <summary>
    /// Player waiting to be signed in once the current player's data is flushed. When it is
    /// non-null, flushPlayerData signs this player in instead of navigating, and then clears it.
    /// </summary>
    STPlayer siginInAsPlayer;
    /// <summary>
    /// Navigation history of scene names, each with optional data. Every push, pop, replace and
    /// popTo call edits this stack before a scene is shown.
    /// </summary>
    ViewStack viewStack = new ViewStack();
    /// <summary>
    /// Static singleton reference. Awake or Instance() sets it, and Awake destroys any second App.
    /// </summary>
    [System.NonSerialized]
    static App instance;

    string[] viewsWithAds = new string[] {"MainMenu", "ClubMenu", "PracticeMenu", "TourMenu", 
        "ChangeAppearanceScene", "TrophyCabinet", "ClothesMenu", "RacquetsMenu", "ShoesMenu"};

    InterstitialAdView interstitialAdView;
    /// <summary>
    /// Age limit in seconds for a loaded interstitial (1200 s is 20 minutes). A ready advert older
    /// than this is killed and requested again.
    /// </summary>
    public float maxSecsToKeepInterstitial = 1200;

    /// <summary>
    /// Set by checkForPushNotification or pushNotificationOnInvokeRecieved when notification data
    /// exists. closeSplash clears it together with pushNotificationData.
    /// </summary>
    bool isTherePushNotification;
    List<string> pushNotificationData;
    /// <summary>
    /// True when returnFromBackground ran while a scene other than Splash was loaded.
    /// preparePostSplash2 then handles a notification without switching the view.
    /// </summary>
    bool hasReturnedFromBackground;
    /// <summary>
    /// Stays true while the forced-logout popup from a decryption failure is open.
    /// preparePostSplash does nothing during that time.
    /// </summary>
    bool isEncryptionFailed;
    public NetAvailabiltyService netAvailabiltyService;
    /// <summary>
    /// Set by endMatch when a rating should be asked for. startView uses it and clears it the next
    /// time MainMenu starts with the network available.
    /// </summary>
    bool showRatingPrompt;
    /// <summary>
    /// Non-null while a conflict popup is shown, which stops a second popup from being created.
    /// removeAutoLoginConflictHandlers sets it back to null.
    /// </summary>
    OkContinue autoLoginConflictPopup;

	/// <summary>
	/// Bool-typed signal that reports how a logout ended: true after data synced and was flushed,
	/// false on no network or a failed sync.
	/// </summary>
	internal readonly Signal1 _logoutStatus = new Signal1(typeof(bool));
    bool redirectToMainMenu;
    /// <summary>
    /// Timeout coroutine of a blocking interstitial request. The wait ends on whichever comes
    /// first, ad completion or this timeout, and crInProgress records that the wait is still open.
    /// </summary>
    Coroutine _requestInterstitialCR;
    bool crInProgress;
    /// <summary>
    /// Index into the supported languages. updateAppLanguage sets it and clamps it to the available
    /// range.
    /// </summary>
    public int _appLanguageIndex;
    /// <summary>
    /// Dispatched once for each blocking interstitial request, whether the ad finished loading,
    /// timed out, or was never requested.
    /// </summary>
    Signal0 _interstitialRequestCompleted = new Signal0();
	
	public virtual Signal1 onlogoutStatusUpdate{
		get{
			return _logoutStatus;
		}
	}

    public virtual Signal0 onInterstitialRequestCompleted {
        get {
            return _interstitialRequestCompleted;
        }
    }

    public virtual int appLanguageIndex {
        get {
            return _appLanguageIndex;
        }
    }

	/// <summary>
	/// The order of steps matters. Decryption events are subscribed before any store can decrypt.
	/// StoreManager is built before the services that receive this App and before updateServerURLs
	/// reads its account store. The first network result goes to the splash through a one-shot
	/// handler. The upgrade check, a full offline sync and the MoPub app-open report come last.
	/// </summary>
	public virtual void init () {
        UnityEngine.Debug.Log("App init");

        // Both handlers are unsubscribed in OnDestroy, because the static EncryptionHelper would
        // otherwise keep a reference to this component.
        EncryptionHelper.DecryptionFailed += onDecryptionFailed;
        EncryptionHelper.PlayerIdChanged += updateDBWithPlayerId;

        storeManager = new StoreManager(); 
        storeManager.init(this);

        tutorialService = new TutorialService(this);
        gameUpgraderService = new GameUpgraderService(this);

        // Uses storeManager.accountStore, so it has to follow storeManager.init.
        this.updateServerURLs();
       
        netAvailabiltyService = new NetAvailabiltyService();
        // The handler removes itself on its first result, so later reachability checks do not call
        // the splash again.
        NetAvailabiltyService.netAvailable.add(firstInternetCheckCallback);
        netAvailabiltyService.checkIsNetworkReachable();


        gameUpgraderService.checkForUpgrades();

        storeManager.offlineSyncService.syncAllData();        

        isSoomlaProfileInitialised = false;
        MoPub.reportApplicationOpen("YOUR_MOPUB_APP_ID");
    }

    /// <summary>
    /// One-shot handler. It tells the splash that the network check is done, whatever the result.
    /// splash must already be set by showSplash.
    /// </summary>
    void firstInternetCheckCallback(bool isAvailable) {
        NetAvailabiltyService.netAvailable.remove(firstInternetCheckCallback);
        splash.setNetAvailableChecked ();
    }

    /// <summary>
    /// Forwards the end of the upgrade check to the splash, which tracks this step as part of its
    /// startup checklist.
    /// </summary>
    public virtual void gameUpgraderCompleted() {
        splash.setGameUpgraderCompleted();
    }

    public virtual void doSomething() {}

    #region Encryption issues

    /// <summary>
    /// Moves the local encrypted data to a new player id. The previous id is read before
    /// SetPlayerId changes it. Old purchases are removed while the old id is still active.
    /// Purchases, energy drink and tour record are then stored or re-encrypted under the new id,
    /// the tour draw tree is rebuilt from old id to new, and the old player record is deleted last.
    /// </summary>
    void updateDBWithPlayerId(string newPlayerId) {
        string prevPlayerId = EncryptionHelper.getPlayerId();
        PurchaseStoreEncryptedDb playerStore = null;
        playerStore = (PurchaseStoreEncryptedDb) storeManager.purchaseStore.getPurchaseStore();
        playerStore.removeOldPurchases();
        EncryptionHelper.SetPlayerId(newPlayerId);
        playerStore.storePurchases();
        playerStore.reEncryptEnergyDrink();
        playerStore.reEncryptTourRecord();
        storeManager.tourService.reConstructDrawTree(prevPlayerId, newPlayerId);
        storeManager.accountStore.deletePlayerWithPlayerId(prevPlayerId);
    }

    /// <summary>
    /// Unsubscribes itself while the popup is open, so repeated failures do not open more popups.
    /// Pressing OK destroys the popup, clears the flag, subscribes again and forces a logout.
    /// </summary>
    void onDecryptionFailed() {
        UnityEngine.Debug.LogError("onDecryptionFailed. Will force user to logout");        
        this.isEncryptionFailed = true;
        EncryptionHelper.DecryptionFailed -= onDecryptionFailed;
        ForceLogoutPopup popUp = ForceLogoutPopup.create();
        popUp.okButton.OnUp += delegate {
            UnityEngine.Object.Destroy(popUp);
            this.isEncryptionFailed = false;
            EncryptionHelper.DecryptionFailed += onDecryptionFailed;
            this.forceLogout();
        };
    }

    #endregion Encryption issues

    #region Push Notification Method

    /// <summary>
    /// Every branch calls showMainMenuFromPushNotification except one: "mainMenu" with tour mode
    /// on, training above FiveStar and shouldSwitchView false only resets the tour events
    /// timestamp. The named payloads "dailyChallengeInfo", "drawScreen" and "friendRank" are first
    /// saved in postSplashViewSetByPushNotificationHandler. Unknown payloads and empty data go
    /// straight to the main menu.
    /// </summary>
    void handlePushNotification(string data, bool shouldSwitchView) {
        if(string.IsNullOrEmpty(data)) {
            showMainMenuFromPushNotification();
        } else {
            string viewComponent = string.Empty;

            switch(data) {
                case "mainMenu":
                    if(storeManager.minVersionStore.isTourModeEnabled && storeManager.progressStore.getCurrentTrainingLevel() > TrainingLevels.FiveStar) {
                        // Stores 0 as the tour events fetch timestamp before the optional view
                        // switch.
                        storeManager.settingsStore.store("tourEventsFetchTimeStamp", 0);

                        if(shouldSwitchView)
                            showMainMenuFromPushNotification();
                    } else {
                        showMainMenuFromPushNotification();
                    }

                    break;

                case "dailyChallengeInfo":
                    postSplashViewSetByPushNotificationHandler = "dailyChallengeInfo";
                    showMainMenuFromPushNotification();
                    break;

                case "drawScreen":
                    postSplashViewSetByPushNotificationHandler = "drawScreen";
                    showMainMenuFromPushNotification();
                    break;

                case "friendRank":
                    postSplashViewSetByPushNotificationHandler = "friendRank";
                    showMainMenuFromPushNotification();
                    break;

                default:
                    showMainMenuFromPushNotification();
                    break;
            }
        }
    }

    /// <summary>
    /// Fetches notifications only when none are held yet, so data already delivered by
    /// pushNotificationOnInvokeRecieved is kept. The flag then just reports whether the list is
    /// non-null.
    /// </summary>
    public virtual void checkForPushNotification () {
        log("checkForPushNotification()");
        if(pushNotificationData == null)
            pushNotificationData = storeManager.pushNotificationManager.getNotifications();
        
        if(this.pushNotificationData != null) {
            isTherePushNotification = true;
        } else {
			isTherePushNotification = false;
		}
    }

    #endregion Push Notification Method

    #region View

    /// <summary>
    /// Finds a scene's controller by naming convention, for example "MainMenu" gives
    /// "MainMenuController". Returns null when no such GameObject exists, such as during a scene
    /// load.
    /// </summary>
    public virtual ViewContainer getViewContainer(string viewName) {
        string viewContainerName = viewName + "Controller";
        GameObject viewContainerObject = GameObject.Find(viewContainerName);

        return viewContainerObject ? viewContainerObject.GetComponent<ViewContainer>() : null;
    }
    #endregion View
    #region network
    /// <summary>
    /// Disposes the account, localized rank and events stores, then pauses the current scene. Game
    /// views and the tutorial are checked first, because they pause their games instead of getting
    /// the generic enterBackground call.
    /// </summary>
    public virtual void enterBackground() {
        if(storeManager != null) {
            if(storeManager.accountStore != null)
                storeManager.accountStore.dispose();
            if(storeManager.playerLocalizedRankStore != null)
                storeManager.playerLocalizedRankStore.dispose();
            if(storeManager.eventsStore != null)
                storeManager.eventsStore.dispose();
        }

        ViewContainer container = getViewContainer(view);
        if(container != null) {
            if(container as GameViewBase != null) {
                ((GameViewBase) container).pauseGame();
            } else if(container as TutorialView != null) {
                ((TutorialView) container).pauseGame();
            } else {
                container.enterBackground();
            }
        }
    }

    /// <summary>
    /// addOnce makes the caller's callback run only for the next reachability result, and then it
    /// is removed.
    /// </summary>
    public virtual void checkInternetAvailability(System.Action<bool> externalCallback) {
        NetAvailabiltyService.netAvailable.addOnce(externalCallback);
        netAvailabiltyService.checkIsNetworkReachable();
    }
    #endregion network

    /// <summary>
    /// Points the server URLs at the logged-in player. When nobody is logged in, nothing changes.
    /// </summary>
    void updateServerURLs() {
        PlayerAccount account = storeManager.accountStore.isLoggedIn();

        if (account != null)
            Server.updatePlayerId(account.playerId);
    }

    /// <summary>
    /// Returning while the Splash scene is loaded counts as not returned, so only the flag is
    /// cleared. Otherwise promos are downloaded if due, the current game or tutorial is resumed or
    /// the controller is notified, and reachability is checked again.
    /// </summary>
    public virtual void returnFromBackground() {
		if(Application.loadedLevelName == "Splash") {
			hasReturnedFromBackground = false;
		} else {
			hasReturnedFromBackground = true;
		}

		if(hasReturnedFromBackground) {
            if (storeManager != null && storeManager.promoStore != null)
                storeManager.promoStore.downloadPromosIfDue();
            
            ViewContainer container = getViewContainer(view);
            if(container != null) {
                if(container as GameViewBase != null) {
                    string matchType = string.Empty;
                    if(view == "PracticeGameView")
                        matchType = "practice";
                    ((GameViewBase) container).resumeGame();
                }else if(container as TutorialView != null) {
                    ((TutorialView) container).resumeGame();
                } else {
                container.returnFromBackground();
                }
            }

            if (netAvailabiltyService != null)
                netAvailabiltyService.checkIsNetworkReachable();
        }
    }

    void removeNetListener() {
        if (netAvailable != null) {
            netAvailable.removeAll ();
            netAvailable = null;
        }
    }

    public virtual ViewContainer currentView {
		get{
			return getViewContainer(view);
		}
	}

    /// <summary>
    /// Records the previous view both in the stack and in oldView, so getPreviousViewId reflects
    /// it.
    /// </summary>
    public virtual void setOldView(string view,object data) {
        viewStack.setPreviousView(view,data);
        oldView = view;
    }

    public virtual string getEscapeURL(string url) {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    /// <summary>
    /// Opens the platform mail client with a fixed recipient and an escaped subject and body.
    /// </summary>
    public virtual void openFeedbackEmailUI() {
        string email = "feedback@game-studio.example";
        string subject = getEscapeURL("Stick Tennis Tour Feedback");
        string body = getEscapeURL("Feedback ...");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    public virtual void exitApp() {
        Application.Quit();
    }

    /// <summary>
    /// The advert is shown as a scene pushed onto the stack. endInterstitialAd pops it off.
    /// </summary>
    void showInterstitial() {
        UnityEngine.Debug.Log("Push I View");
        pushView("InterstitialAdView");
    }

    /// <summary>
    /// getPostSplashView registers this on the purchase store. After a purchase, a loaded advert is
    /// killed unless it is the kind flagged for post-purchase use.
    /// </summary>
    public virtual void purchaseStateChanged(bool purchaseMade) {
        if (purchaseMade && interstitialAdView && !interstitialAdView.isPostPurchaseId)
            killInterstitialAd();
    }

    /// <summary>
    /// Only acts when the loaded scene is MainMenu, and then leaves MainMenu as the single stack
    /// entry.
    /// </summary>
    public virtual void resetViewStackOnMainMenu() {
        if (Application.loadedLevelName == "MainMenu") {
            viewStack.clear ();
            viewStack.pushView ("MainMenu", null);
        }
    }

    #region View Transition

    public virtual void pushView(string newView) {
        pushView(newView, null);
    }

    public virtual void pushView(string newView, object viewData) {
        pushView(newView, viewData, true);
    }

    /// <summary>
    /// When showView is false the view is only recorded. flushPlayerData uses this to place
    /// TourSelectionMenu silently under AnonymousLogin, so popping AnonymousLogin leads to it.
    /// </summary>
    public virtual void pushView(string newView, object viewData, bool showView) {
        UnityEngine.Debug.Log("pushView: " + newView + " - showView: " + showView);
        viewStack.pushView(newView, viewData);

        if(showView)
            showViewGeneric(newView);
    }

    /// <summary>
    /// Shows whatever is on top after the pop, so the stack must hold an entry beneath the current
    /// one.
    /// </summary>
    public virtual void popView() {
        viewStack.popView();
        showViewGeneric(viewStack.currentView);
    }

    public virtual void popToMainMenu() {
        popToRoot("MainMenu", null);
    }

    //stack will fully pop out
    void popToRoot(string newView, object viewData) {
        // Empties the stack and then puts newView in place through replaceView, which also shows
        // it.
        viewStack.popToRoot();
        replaceView(newView, viewData);
    }

    //stack will fully pop out
    void popToRoot(string newView) {
        popToRoot(newView, null);
    }

    //stack will keep this view on top
    public virtual void popToView(string oldView) {
        // Shows oldView directly once the stack has been cut back to it.
        viewStack.popToView(oldView);
        showViewGeneric(oldView);
    }

    public virtual void replaceView(string newView) {
        replaceView(newView, null);
    }

    public virtual void replaceView(string newView, object viewData) {
        // A null or empty name is ignored, and neither the stack nor the scene changes.
        if (string.IsNullOrEmpty(newView))
            return;

        UnityEngine.Debug.Log("replaceView: " + newView);
        viewStack.replaceView(newView, viewData);
        showViewGeneric(newView);
    }

    void playSoundAfterTour(string viewName) {
        if(viewName.Equals("TourMenu")) {
            if(!AudioManager.Instance().isPlaying())
                AudioManager.Instance().playSound("sticktennisfinalmix");	
        }
    }

	/// <summary>
	/// Creates new coroutine instances for every transition, because an IEnumerator can run only
	/// once. oldView is updated only when the target differs, so showing the same view again keeps
	/// the earlier oldView. view must be set before transit, because the coroutines read it.
	/// </summary>
	void showViewGeneric(string newView) {
        if (menuTransition == null) {
            menuTransition = BlackFadeTransition.Instance();
        }

        menuTransition.begin = this.showViewBegin() as IEnumerator;
        menuTransition.midPoint = this.showViewUpdate() as IEnumerator;
        menuTransition.complete = this.showViewComplete() as IEnumerator;

        if(newView != view) {
            oldView = view;
        }

        view = newView;
        menuTransition.transit(oldView, newView);
        // Re-initialises the offline sync service with this App on every scene change.
        storeManager.offlineSyncService.init(this);
        UnityEngine.Debug.Log("showViewGeneric. newView: " + newView + " - oldView: " + oldView);
    }

	/// <summary>
	/// Disables the old controller before its scene is unloaded, so it does no more updates during
	/// the fade.
	/// </summary>
	IEnumerator showViewBegin() {
        stopView(oldView);		
		yield return null;
    } 
    
    void stopView(string viewName) {
        string viewContainerName = viewName + "Controller";
        GameObject viewContainerObject = GameObject.Find(viewContainerName);
        if(viewContainerObject)
            viewContainerObject.GetComponent<ViewContainer>().enabled = false;
    }

    /// <summary>
    /// Starting MainMenu shows a pending rating prompt first, but only with the network available.
    /// Otherwise showRatingPrompt stays set for the next visit.
    /// </summary>
    void startView(string viewName) {
        if(viewName == "MainMenu") {
            if(showRatingPrompt && NetAvailabiltyService.isAvailable()) {
                RatingMessagePopup.create(this);
                showRatingPrompt = false;
            }
        }

        string viewContainerName = viewName + "Controller";
        GameObject viewContainerObject = GameObject.Find(viewContainerName);
        if(viewContainerObject)
            viewContainerObject.GetComponent<ViewContainer>().enabled = true;
    }

    /// <summary>
    /// Runs at the fade's mid-point. The old controller is disposed before the image and string
    /// caches are cleared, garbage is collected and unused assets are unloaded. LoadLevel completes
    /// at the end of the frame, so the loop polls every frame until the new controller exists and
    /// reports prepared.
    /// </summary>
    IEnumerator showViewUpdate() {
        //load the new level then load the new viewContainer script
        ViewContainer viewContainer = getViewContainer(oldView);
        if(viewContainer != null) {
            viewContainer.dispose();
        }

        ImageDownloader.clearCache();
        StringsStore.clearCache();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        UnityEngine.Debug.Log("showViewUpdate: " + view);
        Application.LoadLevel(view);
        yield return null;

        ViewContainer newViewContainer = getViewContainer(view);

        while (newViewContainer == null || !newViewContainer.prepared) {
            if(newViewContainer == null)
                newViewContainer = getViewContainer(view);
            yield return null;
        }
    }

    /// <summary>
    /// Enables the new controller once the fade completes.
    /// </summary>
    IEnumerator showViewComplete() {
        UnityEngine.Debug.Log("showViewComplete: " + view);
        startView(view);

        if(BlackFadeTransition.isSideMenuTransition)
            isViewLoaded.dispatch();
        yield return null;
    }

    /// <summary>
    /// Must run before init's network callback or gameUpgraderCompleted, because both call methods
    /// on splash.
    /// </summary>
    public virtual void showSplash() {
        splash = FindObjectOfType<Splash>();
        view = "Splash";
        splash.enabled = true;
    }

    /// <summary>
    /// Clears everything that holds handlers or state: the store manager, the transition reference,
    /// the network listener and both signals' listeners.
    /// </summary>
    public virtual void dispose() {
        storeManager.dispose();
        storeManager = null;
        menuTransition = null;
        removeNetListener();
        onlogoutStatusUpdate.removeAll();
        if(_interstitialRequestCompleted != null)
            _interstitialRequestCompleted.removeAll();
    }

    public virtual void startupComplete() {
        splash.appStarted();
    }

    /// <summary>
    /// Returns null when the tutorial takes over. Otherwise it is TourSelectionMenu for an account
    /// without an avatar. With an avatar, the sign-in view is popped and the entry below decides.
    /// Example: stack [MainMenu, AnonymousLogin, SignIn] pops SignIn, sees AnonymousLogin, pops it
    /// and returns MainMenu. Any exception, such as no logged-in account, falls back to MainMenu.
    /// </summary>
    public virtual string getPostSignInView() {
        string postSignInView = null;
        try {
            if(!isTutorialCompleted() && showTutorial())
                return null;

            PlayerAccount account = storeManager.accountStore.isLoggedIn();
            if(account.avatar == null) {
                postSignInView = "TourSelectionMenu";
            } else {
                viewStack.popView();
                string previousView = viewStack.currentView;
                if(previousView == "Login") {
                    viewStack.popView();
                    postSignInView = "MainMenu";
                } else if(previousView == "AnonymousLogin") {
                    viewStack.popView();
                    postSignInView = viewStack.currentView;
                } else {
                    postSignInView = viewStack.currentView;
                }
            }
        } catch(System.Exception e) {
            UnityEngine.Debug.LogError(e);
            postSignInView = "MainMenu";
        }
        return postSignInView;
    }

    /// <summary>
    /// Picks the first scene after the splash and applies account fixes on the way. The checks run
    /// in this order: tutorial (null), no account, no avatar, name not updated, appearance not
    /// customised, then MainMenu, or RestartGameView when a stored match can be restored. The token
    /// and wildcard compensation runs after a normal result or an exception, but not on the early
    /// tutorial or no-account returns.
    /// </summary>
    Hashtable getPostSplashView() {
        Hashtable data = new Hashtable();
        data["view"] = string.Empty;
        data["data"] = null;
        RestoredMatchData restoredMatchData = null;
        // Adds purchaseStateChanged on every call of this method.
        storeManager.purchaseStore.purchaseStateChanged.add(purchaseStateChanged);

        try {
            if(!isTutorialCompleted() && showTutorial())
                return null;

            PlayerAccount account = storeManager.accountStore.isLoggedIn();
            if(account == null) {
                data["view"] = "TourSelectionMenu";
                return data;
            }

            if(!string.IsNullOrEmpty(account.playerId))
                FlurryManager.setUserID(account.playerId);

            if(account.avatar != null) {
                // Clears the unlock flag when it is set, no reset is in progress and the installed
                // version matches the string checked here. The next check then reads the cleared
                // value.
                if(storeManager.settingsStore.retrieve("unlockInitial7TrainingLevel") == 1 &&
                    storeManager.settingsStore.retrieve("resetInProgress") == 0 &&
                    storeManager.settingsStore.retrieveString("installedVersion") == "2.1.1")
                    storeManager.settingsStore.store("unlockInitial7TrainingLevel", 0);

                if(storeManager.settingsStore.retrieve("unlockInitial7TrainingLevel") == 1)
                    storeManager.trainingService.unlockInitialSevenTrainingLevels();

                storeManager.trainingService.enhancePlayerAttributes();
            }

            if(account.avatar == null) {
                // A nonzero resetInProgress sends an avatar-less player to ChangeTourMenu instead
                // of TourSelectionMenu.
                data["view"] = storeManager.settingsStore.retrieve("resetInProgress") != 0 ? "ChangeTourMenu" : "TourSelectionMenu";
            } else if(storeManager.settingsStore.retrieve("nameUpdationCompleted") == 0) {
                data["view"] = "ChangeNameScreen";
            } else if(storeManager.settingsStore.retrieve("customizationCompleted") == 0) {
                data["view"] = "ChangeAppearanceScene";
            } else {
                data["view"] = "MainMenu";
                // A stored match replaces MainMenu only when restart data can be built from it.
                // isMatchResumed then tells other code that the match is being resumed.
                if(storeManager.matchConfigurator.hasStoredMatch()) {
                    restoredMatchData = storeManager.matchConfigurator.getRestartMatchData();
                    if(restoredMatchData != null) {
                        data["view"] = "RestartGameView";
                        data["data"] = restoredMatchData;
                        isMatchResumed = true;
                    }
                }
            }
        } catch(System.Exception e) {
            UnityEngine.Debug.LogError(e);
            // Clears the stored match configuration before falling back to MainMenu.
            storeManager.matchConfigurator.clearAll();
            data["view"] = "MainMenu";
        }

        checkAndCompensateTokensAndWildcards();
        return data;
    }

    public virtual void preparePostSplash() {
        // Skipped while the decryption-failure popup is open, and its OK handler forces a logout
        // instead.
        if (!isEncryptionFailed) {
            log("preparePostSplash()");
            preparePostSplash2 ();
        }
    }

    /// <summary>
    /// Without a notification the normal path runs. With one, a restorable match keeps the view
    /// unchanged (shouldSwitchView false) and the normal path still runs, so the restart screen
    /// wins. Otherwise the notification decides the view, switching only when the app did not
    /// return from background.
    /// </summary>
    public virtual void preparePostSplash2() {
        checkForPushNotification();

        if(!isTherePushNotification) {
            preparePostSplashNoNotificationURL ();
        } else if(pushNotificationData != null) {
            bool willShowRestartMatchPopup = storeManager.matchConfigurator.hasStoredMatch() && (storeManager.matchConfigurator.getRestartMatchData() != null);
            if(willShowRestartMatchPopup) {
                postSplashViewSetByPushNotificationHandler = null;
                handlePushNotification(pushNotificationData[0], false);
                preparePostSplashNoNotificationURL ();
            } else {
                postSplashViewSetByPushNotificationHandler = null;
                handlePushNotification(pushNotificationData[0], !hasReturnedFromBackground);

            }
        }
    }

    /// <summary>
    /// A changed build URL for a logged-in player shows the forced-logout popup instead of loading,
    /// and its OK destroys the popup and logs out.
    /// </summary>
    void preparePostSplashNoNotificationURL () {
        if (buildURLMismatch ()) {
            ForceLogoutPopup popUp = ForceLogoutPopup.create();
            popUp.okButton.OnUp += delegate {
                UnityEngine.Object.Destroy(popUp);
                this.forceLogout();
            };
		} else {
            this.loadSplashView();
		}
    }
    void loadSplashView() {
        // A pending reset sync goes through resetUser first. Its callback, resetStatus, continues
        // with loadSplashView2.
        if(storeManager.resetTourService.isSyncRequired) {
            resetUser();
        } else {
            this.loadSplashView2();
        }
    }

    /// <summary>
    /// When getPostSplashView returns null (tutorial), no scene is loaded, but splash.appReady is
    /// still called.
    /// </summary>
    void loadSplashView2() {
        postSplashView = this.getPostSplashView();
        if(postSplashView != null) {
            if(postSplashViewSetByPushNotificationHandler != null) {
                if(!(postSplashView["view"] as string).Equals("MainMenu")) {
                    postSplashViewSetByPushNotificationHandler = null;
                }
            }
            this.loadLevelUnderSplash();
        }
        if(splash != null)
            splash.appReady();
    }

	/// <summary>
	/// resetStatus, the handler added here, removes itself when the reset service reports back.
	/// </summary>
	public virtual void resetUser() {
        storeManager.resetTourService.onResetServiceSynced.add(resetStatus);
        storeManager.resetTourService.resetTour();
    }

    /// <summary>
    /// Loading continues after the reset whether it succeeded or not. Only success clears the
    /// player data, and a failure shows the localized error.
    /// </summary>
    void resetStatus (bool isReset) {
        storeManager.resetTourService.onResetServiceSynced.remove (resetStatus);
        this.hideServerWaitIndicator ();
        if (isReset) {
            resetPlayerData ();
        } else {
            // Show error
            messagePopup.show (StringsStore.Get ("resetFailed"));
        }

        this.loadSplashView2 ();
    }

    /// <summary>
    /// Runs once per install: it acts only when both settings flags are 0 and a player is logged
    /// in. Tokens below 4 are rounded up to 4, each 4 tokens give one drink, and each wildcard
    /// gives six. Example: 2 tokens and 1 wildcard give 4/4 = 1, plus 6, for 7 drinks. 10 tokens
    /// give (int)2.5 = 2. The old counts are zeroed and marked for sync.
    /// </summary>
    void checkAndCompensateTokensAndWildcards() {
        if(storeManager.accountStore.isLoggedIn() != null) {
            if(storeManager.settingsStore.retrieve("tokensAndWildCardCompensated") == 0 && 
                storeManager.settingsStore.retrieve("tokensAndWildCardCompensationRequested") == 0) {

                PurchaseStoreEncryptedDb purchaseStore = null;
                purchaseStore = (PurchaseStoreEncryptedDb) storeManager.purchaseStore.getPurchaseStore();
                double tokensRetrieved = purchaseStore.retrieveSetting("TokensForTournament");
                double wildCardsRetrieved = purchaseStore.retrieveSetting("WildCardsForTournament");
                if(tokensRetrieved > 0 || wildCardsRetrieved > 0) {
                    int compensatedEnergyDrinks = 0;

                    tokensRetrieved = (tokensRetrieved > 0 && tokensRetrieved < 4) ? 4 : tokensRetrieved;
                    // The cast truncates, so the remainder after dividing by 4 is dropped.
                    compensatedEnergyDrinks = (int)(tokensRetrieved / 4);
                    compensatedEnergyDrinks = (int)(compensatedEnergyDrinks + wildCardsRetrieved * 6);

                    storeManager.energyManagerService.AwardEnergyDrinks(compensatedEnergyDrinks);
                    storeManager.settingsStore.store("tokensAndWildCardCompensationRequested", 1);
                    purchaseStore.storeSetting("TokensForTournament", 0);
                    purchaseStore.storeSetting("WildCardsForTournament", 0);
                    storeManager.settingsStore.store("TokenSyncRequired", 1);
                    storeManager.settingsStore.store("WildCardSyncRequired", 1);
                    storeManager.offlineSyncService.syncWildCardAndTokenCount();
                } else {
                    // With nothing to compensate, both flags are set, so later calls skip the
                    // purchase store lookup.
                    storeManager.settingsStore.store("tokensAndWildCardCompensated", 1);
                    storeManager.settingsStore.store("tokensAndWildCardCompensationRequested", 1);
                }
            }
        }
    }

    /// <summary>
    /// Compares the stored build URL with the constant in code and stores the constant on mismatch,
    /// so the result is true at most once per change. It returns true only when a player is logged
    /// in and an earlier URL was stored, so a first install with an empty stored value gives false.
    /// </summary>
    bool buildURLMismatch() {
        string buildURLInstalled = storeManager.settingsStore.retrieveString("buildURL");
        bool isComparison = "http://www.game-studio.example" == buildURLInstalled;
        bool ret = false;

        if(isComparison) {
            ret = false;
        } else {
            storeManager.settingsStore.storeString("buildURL", "http://www.game-studio.example");
            ret = storeManager.accountStore.isLoggedIn() != null && !string.IsNullOrEmpty(buildURLInstalled);
        }
        return ret;
    }

    /// Loads the level behind the splash screen.
    void loadLevelUnderSplash() {
        this.viewStack.pushView(this.postSplashView["view"] as string, this.postSplashView["data"]);
        if (this.splash != null) {
            Object.DontDestroyOnLoad(this.splash.gameObject);
        }
        UnityEngine.Debug.Log("loadLevelUnderSplash: " + this.postSplashView["view"]);
        Application.LoadLevel(this.postSplashView["view"] as string);
    }

	/// Closes the Splash screen.
	public virtual void closeSplash() {
        // Notification state is cleared even when there is no post-splash view, so a later check
        // fetches fresh data.
        isTherePushNotification = false;
        pushNotificationData = null;
		if(this.postSplashView == null) {
			return;
		}
		showViewUnderSplash(this.postSplashView["view"] as string);
	}

    /// <summary>
    /// The fade component is added to the splash GameObject, so it is destroyed together with the
    /// splash in showUnderSplashComplete. The begin coroutine reads view and oldView, so they are
    /// updated before transit.
    /// </summary>
    protected virtual void showViewUnderSplash(string newView) {
        underTransition = this.splash.gameObject.AddComponent<FadeUnderTransition>();
        underTransition.begin = this.showUnderSplashBegin() as IEnumerator;
        underTransition.complete = this.showUnderSplashComplete() as IEnumerator;

        oldView = view;
        view = newView;
        underTransition.transit(oldView, newView);
    }

    /// <summary>
    /// Progress starts at 0.7 and eases toward 0.95 over expectedDuration seconds while the new
    /// controller gets ready. Example: after 1 s, Lerp(0.7, 0.95, 0.5) = 0.825. Lerp clamps, so it
    /// holds at 0.95 past 2 s until the controller is prepared, and then jumps to 1.
    /// </summary>
    IEnumerator showUnderSplashBegin() {
        stopView(oldView);
        this.splash.loadProgress = 0.7f;

        yield return null;
        float counter = 0;
        float expectedDuration = 2;
        ViewContainer newViewContainer = getViewContainer(view);
        if(newViewContainer == null) {
            UnityEngine.Debug.LogWarning(string.Format("showUnderSplashBegin.newViewContainer null. view: {0} - oldView: {1}", view, oldView));
        }
        while(newViewContainer == null || !newViewContainer.prepared) {
            if(newViewContainer == null)
                newViewContainer = getViewContainer(view);
            counter += Time.deltaTime;
            this.splash.loadProgress = Mathf.Lerp(0.7f, 0.95f, counter/expectedDuration);
            yield return null;
        }
        this.splash.loadProgress = 1f;
        yield return null;
    }

    /// <summary>
    /// Starts the new scene's controller only after the splash is gone, then checks auto-login.
    /// </summary>
    IEnumerator showUnderSplashComplete() {
        // remove the splash screen (which is just a gameobject ...)
        Destroy(this.splash.gameObject);

        startView(view);

        checkAutoLogin();
        yield return null;
    }
    #endregion View Transition

	#region Data management

	/// <summary>
	/// The Boo DuckTyped attribute lets Boo callers use the untyped result without casts. This
	/// returns the top entry's data and leaves the stack unchanged.
	/// </summary>
	[Boo.Lang.DuckTyped]
	public virtual object getCurrentViewData() {
		return viewStack.currentViewData;
    }
    
    [Boo.Lang.DuckTyped]
	public virtual object consumeCurrentViewData() {
		return viewStack.consumeCurrentViewData();
	}

	#endregion data management

	#region Server wait indicator

	/// <summary>
	/// Created lazily and placed at the popup depth on the z axis. The Unity object truthiness test
	/// also treats a destroyed popup as missing, so it is recreated. The PopUp intensity is set to
	/// 3 on every access.
	/// </summary>
	public virtual MessagePopup messagePopup{
		get {
			if(!_messagePopup) {
				_messagePopup = MessagePopup.create(string.Empty);
				float messagePopupZ = MenuDisplayDepths.messagePopup;
				_messagePopup.gameObject.transform.localPosition = new Vector3(_messagePopup.gameObject.transform.localPosition.x, _messagePopup.gameObject.transform.localPosition.y, messagePopupZ);
			}
            _messagePopup.GetComponent<PopUp>().intensity = 3;
			return _messagePopup;
		}
	}

	/// <summary>
	/// Created once and set to its own z depth, then shown. hideServerWaitIndicator only hides it,
	/// so later calls reuse the same object.
	/// </summary>
	public virtual void showServerWaitIndicator() {
		if(!activityIndicator) {
			activityIndicator = ActivityIndicator.create();

			float z = MenuDisplayDepths.activityIndicator;
			activityIndicator.transform.localPosition = new Vector3(activityIndicator.transform.localPosition.x,
																	activityIndicator.transform.localPosition.y,
																	z);
		}
		activityIndicator.show();
	}

	public virtual void hideServerWaitIndicator() {
		if(activityIndicator)
			activityIndicator.hide();
	}

    void showAutoLoginWaitIndicator() {
        if(!autoLoginIndicator) {
            autoLoginIndicator = ActivityIndicator.create();
            
            float z = MenuDisplayDepths.autoLoginConflictActivityIndicator;
            autoLoginIndicator.transform.localPosition = new Vector3(autoLoginIndicator.transform.localPosition.x,
                autoLoginIndicator.transform.localPosition.y,
                z);
        }
        
        autoLoginIndicator.show();
    }
    
    void hideAutoLoginWaitIndicator() {
        if(autoLoginIndicator)
            autoLoginIndicator.hide();
    }

    /// <summary>
    /// Same lazy create-then-show pattern as the server wait indicator, without a depth adjustment.
    /// </summary>
    public virtual void showAsyncActivityIndicator() {
        if (!asyncActivityIndicator)
            asyncActivityIndicator = AsyncActivityIndicator.create();

        asyncActivityIndicator.show();
    }

    public virtual void hideAsyncActivityIndicator() {
        if (asyncActivityIndicator)
            asyncActivityIndicator.hide();
    }
	#endregion

	#region Interstitial

    /// <summary>
    /// Prepares an advert in the background for eligible matches when the network is up. A ready
    /// advert is reused only when its age is nonzero and below maxSecsToKeepInterstitial. Example:
    /// 300 s old is reused, while 1500 s old is killed and a new one is requested. A missing view
    /// is created first.
    /// </summary>
    public virtual void requestInterstitialForMatch(MatchConfig match) {

        // We should not show interstitials for all kinds of matches.
        if (shouldShowInterstitial(true, match, false)) {

			if (NetAvailabiltyService.isAvailable()) {

                // If there is an advert available ...
                if (interstitialAdView && interstitialAdView.ready() && !interstitialAdView.failed()) {

                    // ... and it hasn't been loaded too long ago ...
                    float secsSinceReady = interstitialAdView.secsSinceInterstitialRequest();
                    if ((secsSinceReady != 0f) && (secsSinceReady < maxSecsToKeepInterstitial)) {

                        // ... then carry on with that advert.
                        GAManager.logInterstitial("Interstitial_TimeoutUsed");
                        UnityEngine.Debug.Log("Advertising: Using interstitial advert which was loaded " + secsSinceReady + " seconds ago.");

                        return;
                    }

                    GAManager.logInterstitial("Interstitial_TimeoutExpired");
                    UnityEngine.Debug.Log("Advertising: Interstitial advert was loaded " + secsSinceReady + " seconds ago. This is older than " + maxSecsToKeepInterstitial + " seconds, therefore loading new interstitial.");
                    killInterstitialAd();

                }

                // If that didn't work ...
                if (!interstitialAdView) {

                    // Set up the controller and child object if not already done.
                    GameObject interstitialAdViewGO = new GameObject("InterstitialAdViewController");
                    interstitialAdView = interstitialAdViewGO.AddComponent<InterstitialAdView>();

                    // We need it to person after scene changes, hence ...
                    DontDestroyOnLoad(interstitialAdView);

                    UnityEngine.Debug.Log("Advertising: InterstitialAdViewController initialised.");

                }

                // ... proceed by prompting for an interstitial.
                UnityEngine.Debug.Log("Advertising: Requesting interstitial advert.");
				// A null match asks for a "tour" advert. Otherwise the match's game mode is
				// passed.
				interstitialAdView.prepareAd((match == null) ? "tour" : match.gameMode);

			} else {

				UnityEngine.Debug.Log("Advertising: Ignoring request for interstitial because internet is not available.");

			}

        } else {

            UnityEngine.Debug.Log("Advertising: Interstitial request ignored.");

        }
    }

    /// <summary>
    /// Used where the caller must wait for the advert. The timeout comes from the config store.
    /// When a request is still loading, completion and the timeout coroutine race, and each one
    /// unregisters or stops the other. Every other case dispatches onInterstitialRequestCompleted
    /// at once.
    /// </summary>
    public virtual void blockingRequestInterstitialForMatch(MatchConfig match) {
        if (shouldShowInterstitial(true, match, true)) {
            float interstitialLoadTimeoutSecs = (float)storeManager.configStore.retrieve("forfeitWaitTimeForInterstitialsSecs");
            requestInterstitialForMatch(match);
            if(interstitialAdView != null && !interstitialAdView.ready () && !interstitialAdView.failed ()) {
                crInProgress = true;
                interstitialAdView.onInterstitialStatusCompleted.add(onInterstitialStatusCompleted);
                _requestInterstitialCR = StartCoroutine(requestInterstitialCR(interstitialLoadTimeoutSecs));
            } else {
                onInterstitialRequestCompleted.dispatch();
            }
                
        } else {
            onInterstitialRequestCompleted.dispatch();
         }
    }

    /// <summary>
    /// Only acts while a blocking wait is open. It stops the timeout, hides the spinner and
    /// dispatches completion.
    /// </summary>
    public virtual void onInterstitialStatusCompleted() {
        if(interstitialAdView != null)
            interstitialAdView.onInterstitialStatusCompleted.remove(onInterstitialStatusCompleted);

        if(crInProgress) {
            stopRequestInterstitialCR();

            crInProgress = false;
            this.hideServerWaitIndicator();
            onInterstitialRequestCompleted.dispatch();
        }
    }

    /// <summary>
    /// Shows the spinner for the whole wait. When the timeout elapses first, the completion handler
    /// is removed so completion is not reported twice.
    /// </summary>
    private IEnumerator requestInterstitialCR(float interstitialLoadTimeoutSecs) {
        showServerWaitIndicator();
        yield return new WaitForSeconds(interstitialLoadTimeoutSecs);

        if(interstitialAdView)
            interstitialAdView.onInterstitialStatusCompleted.remove(onInterstitialStatusCompleted);

        crInProgress = false;
        this.hideServerWaitIndicator();
        onInterstitialRequestCompleted.dispatch();
        _requestInterstitialCR = null;
    }

    public virtual void stopRequestInterstitialCR() {
        if(_requestInterstitialCR != null) {
            StopCoroutine(_requestInterstitialCR);
            _requestInterstitialCR = null;
        }
    }

    /// <summary>
    /// Called upon the completion of a match. 
    /// </summary>
    /// <param name="won">whether the player has won the match.</param>
    /// <param name="forfeited">whether the player has forfeited the match.</param>
    /// <param name="match">the match object.</param>
	public virtual void endMatch (bool won, bool forfeited, MatchConfig match) {
        bool showRating = !forfeited && shouldShowRating(won, match);
        if (showRating) {
            showRatingPrompt = true;
            popView();
        } else if (shouldShowInterstitial(false, match, forfeited) && interstitialAdView && interstitialAdView.ready()) {
            popView();
            showInterstitial();
        } else {
            popView();
        }
	}

    /// <summary>
    /// We do not intend to show interstitial for all kind of matches.
    /// </summary>
    /// <param name="isRequest">whether there was a request to generate an interstitial activity.</param>
    /// <param name="match">the match object.</param>
    /// <param name="forfeited">whether the match was forfeited.</param>
    bool shouldShowInterstitial(bool isRequest, MatchConfig match, bool forfeited) {
        if ((match == null) || 
			GameModes.isBoss(match.id) && (!GameModes.isAdvancedBoss(match.id) || match.isReplay) ||
			match.gameMode == "tour" || match.gameMode == "exhibition" || match.gameMode == "daily") {

            int numMatchesPlayed = (int)storeManager.settingsStore.retrieve("matchesPlayed") + 1;

            // We record the number of matches played only if the match has finished completely
            if (!isRequest && !forfeited)
                storeManager.settingsStore.store("matchesPlayed", numMatchesPlayed);

            if (storeManager.purchaseStore.hasPurchasedAnything())
                return false;

            // At match end, eligibility alone decides. For requests, n = 2, 4, 6, 8 or 10, or n of
            // 12 and above, qualifies, while 1, odd values up to 9, and 11 do not. Example: stored
            // 3 gives n = 4, which qualifies.
            return !isRequest || (numMatchesPlayed > 1 && numMatchesPlayed < 11 && numMatchesPlayed % 2 == 0) || numMatchesPlayed > 11;
        }
        return false;
    }

    /// <summary>
    /// Kill the current interstitial activity if any.
    /// </summary>
    public virtual void killInterstitialAd() {
        // Stops loading and playback and disposes the view. Clearing the field makes the next
        // request create a fresh one.
        if (interstitialAdView) {
            interstitialAdView.stopPrepareAd();
            interstitialAdView.stop();
            interstitialAdView.dispose();           
            interstitialAdView = null;
        }
    }

	public virtual void cancelMatch () {
		popView();
	}

    /// <summary>
    /// Three gates come first: the app version allows rating, rating is not complete, and fewer
    /// than 3 prompts have been shown. Only tour matches then qualify: the final round or later
    /// always does, even when lost. A won second round qualifies once the flag is set, or when the
    /// match id parses to 3 or more, which also sets the flag.
    /// </summary>
    bool shouldShowRating(bool won, MatchConfig matchConfig) {
        if(!storeManager.ratingStore.shouldShowRatingForCurrentAppVersion()) {
            return false;
        }
        if(storeManager.settingsStore.retrieve("ratingComplete") == 1) {
            return false;
        }
        
        double timesRatingShownDifferentPlayers = storeManager.settingsStore.retrieve("timesRatingShown");
        if(timesRatingShownDifferentPlayers >= 3) {
            return false;
        }

        if(matchConfig.gameMode == "tour") {

			if (matchConfig.gameLevel >= TourProgress.Round.F(matchConfig.totalRounds)) {
                return true;
            }
			if (won && (matchConfig.gameLevel == TourProgress.Round.R2(matchConfig.totalRounds))) {
                if(storeManager.settingsStore.retrieve("canShowRatingPromptAfterSecondRound") == 1) {
                    return true;
                } else {
                    // The match id must parse as an integer here, or int.Parse throws.
                    if(int.Parse(matchConfig.id) >= 3) {
                        storeManager.settingsStore.store("canShowRatingPromptAfterSecondRound", 1);
                        return true;
                    }
                }
            }
        }
                       
        return false;
    }

    /// <summary>
    /// Uses the same three gates as shouldShowRating without any match condition, and also requires
    /// the network.
    /// </summary>
    public virtual void checkAndDisplayRatingPrompt() {
        if(canShowRatingMessagePrompt() && NetAvailabiltyService.isAvailable())
            RatingMessagePopup.create(this);
    }

    bool canShowRatingMessagePrompt() {
        if(!storeManager.ratingStore.shouldShowRatingForCurrentAppVersion()) {
            return false;
        }
        if(storeManager.settingsStore.retrieve("ratingComplete") == 1) {
            return false;
        }
        
        double timesRatingShownDifferentPlayers = storeManager.settingsStore.retrieve("timesRatingShown");
        if(timesRatingShownDifferentPlayers >= 3) {
            return false;
        }
        
        return true;
    }

	/// <summary>
	/// Pops the advert scene and drops the reference, so the next request builds a new view.
	/// </summary>
	public virtual void endInterstitialAd () {
		popView ();
        interstitialAdView = null;    
	}
	#endregion Interstitial

	#region Tutorial
	public virtual bool showTutorial() {
		return tutorialService.showTutorial();
	}
	
	public virtual bool isTutorialCompleted() {
		return tutorialService.isTutorialCompleted();
	}

	/// <summary>
	/// Marks the tutorial completed the first time, then returns to the view below it.
	/// </summary>
	public virtual void endTutorial() {		
		if(!isTutorialCompleted())
			storeManager.settingsStore.store("tutorialCompleted", 1);
		popView();
	}
	#endregion Tutorial
	#region sign in
    
    /// <summary>
    /// Signs player in
    /// </summary>
    /// <param name="stPlayer">Player</param>
	public virtual void signInCompletedSuccessfully(STPlayer stPlayer) {
        signInCompletedSuccessfully(stPlayer, true);
    }

    /// <summary>
    /// Saves the player and energy drinks, sets the server player id only if none is set, and marks
    /// the name done when both name parts exist. It fetches progress, friends, ranking, results and
    /// daily matches unless a tour switch sync is pending. It then registers the push token,
    /// fetches trophies, runs the compensation and saves the version strings. Purchases are
    /// restored with "relogin" or "mainMenu" depending on redirection.
    /// </summary>
    public virtual void signInCompletedSuccessfully(STPlayer stPlayer, bool redirectToMainMenu) {
        storeManager.accountStore.savePlayer(stPlayer);
        storeManager.accountStore.updateEnergyDrinkCount(stPlayer);

		if (string.IsNullOrEmpty(Server.playerId))
			Server.updatePlayerId(stPlayer.playerId);
        
        if(!string.IsNullOrEmpty(stPlayer.firstName) && !string.IsNullOrEmpty(stPlayer.lastName))
            storeManager.settingsStore.store("nameUpdationCompleted", 1);

        if(!storeManager.accountStore.retrievePlayer().switchTourSyncRequired) {
            storeManager.trainingService.fetchProgress();		
			storeManager.garteNoService.fetchFollowedFriends(true);
            storeManager.rankingService.resetRanking();
            storeManager.tourService.fetchTournamentResults();
		    storeManager.dailyService.fetchDailyMatches(true);
        }

        if(!string.IsNullOrEmpty(storeManager.pushNotificationManager.token)) PushNotificationService.registerUser(stPlayer.playerId, storeManager.pushNotificationManager.token, storeManager.stringsStore.getDeviceLanguage());
        storeManager.trophyService.fetchTrophies(true);
        checkAndCompensateTokensAndWildcards();

        // Save the build version and installed version of the user coming in
        if(!string.IsNullOrEmpty(stPlayer.buildVersion)) 
            storeManager.settingsStore.storeString("userBuildVersion", stPlayer.buildVersion);

        if(!string.IsNullOrEmpty(stPlayer.installedVersion)) 
            storeManager.settingsStore.storeString("installedVersion", stPlayer.installedVersion);

        // Redirection recomputes the post-splash destination through the parameterless overload.
        // That adds purchaseStateChanged again and may run the compensation a second time, which
        // its flags turn into a no-op.
        if(redirectToMainMenu)
            signInCompletedSuccessfully();
        storeManager.purchaseStore.restorePurchases(!redirectToMainMenu ? "relogin": "mainMenu", true);
	}
    

	/// <summary>
	/// Replaces the current view with the post-splash destination. Nothing happens when the
	/// tutorial takes over.
	/// </summary>
	public virtual void signInCompletedSuccessfully() {
        Hashtable destinationViewData = getPostSplashView();
        if(destinationViewData == null) {
            return;
        }
        this.replaceView(destinationViewData["view"] as string); 
    }
	public virtual void offlineSignIn() {
        offlineSignIn(true);
    }

    /// <summary>
    /// Marks the player as offline and anonymous. With redirection it shows the destination through
    /// showViewGeneric, without touching the view stack.
    /// </summary>
    public virtual void offlineSignIn(bool redirection) {
		storeManager.accountStore.markPlayerOfflineAnonymous (true, true);
        if(redirection) {
            Hashtable destinationViewData = getPostSplashView();
            if(destinationViewData == null) {
                return;
            }
            this.showViewGeneric(destinationViewData["view"] as string);
        }
    }
	/// <summary>
	/// Logging out and signing in share one path: signOut2 syncs, checkDataSynced flushes, and
	/// flushPlayerData then signs in the stored player instead of navigating.
	/// </summary>
	public virtual void signInAsAnotherPlayer(STPlayer siginInAsPlayer) {
        this.siginInAsPlayer = siginInAsPlayer;
        checkInternetAvailability (signOut2);
        showServerWaitIndicator ();
    }
	/// <summary>
	/// Anonymous players are sent to AnonymousLogin instead of being logged out. Others log out
	/// only after a network check and a full sync.
	/// </summary>
	public virtual void signOut() {
		if(storeManager.accountStore.retrievePlayer().isAnonymous) {
			pushView("AnonymousLogin");
		} else {
			showServerWaitIndicator();
			checkInternetAvailability (signOut2);
		}
	}
    
    /// <summary>
    /// Without a network nothing is cleared, and listeners get false. With a network the full sync
    /// result goes to checkDataSynced.
    /// </summary>
    public virtual void signOut2(bool netAvailable) {
        if(!netAvailable) {
            messagePopup.show(StringsStore.Get("logoutError1"));
            hideServerWaitIndicator();
			onlogoutStatusUpdate.dispatch (false);
        }else {
			storeManager.offlineSyncService.allDataSynced.add (checkDataSynced);
            storeManager.offlineSyncService.syncAllData();
        }
    }  
    
	/// <summary>
	/// One-shot handler. Player data is flushed only after a successful sync, and the spinner is
	/// hidden either way.
	/// </summary>
	void checkDataSynced (bool check) {
		storeManager.offlineSyncService.allDataSynced.remove (checkDataSynced);
        UnityEngine.Debug.Log("checkDataSynced:" + check);
   		if(check) {
   			flushPlayerData();
			onlogoutStatusUpdate.dispatch (true);
   		} else {
			onlogoutStatusUpdate.dispatch (false);
   			messagePopup.show(StringsStore.Get("logoutError2"));
   		}
        hideServerWaitIndicator();		
	}

    bool _forcedLogout;
    /// <summary>
    /// Skips the sync. Removing every allDataSynced listener stops a pending checkDataSynced from
    /// running after the flush. The _forcedLogout flag tells flushPlayerData to show the login
    /// screens.
    /// </summary>
    public virtual void forceLogout () {
        UnityEngine.Debug.Log("Forcing logout for current user");

        _forcedLogout = true;
        storeManager.offlineSyncService.allDataSynced.removeAll();
        flushPlayerData();
    }

	/// <summary>
	/// Clears the analytics user id, registers the push token with an empty player, and logs out of
	/// any social services. It disposes services, flushes stores, clears the stored match, and
	/// resets the encryption player id and server URLs. Navigation is then chosen: nothing when the
	/// tutorial runs, the login screens after a forced logout, a replace in the 0Splash scene, or
	/// otherwise a pop to TourSelectionMenu.
	/// </summary>
	void flushPlayerData() {
        UnityEngine.Debug.Log("flushPlayerData");
        FlurryManager.setUserID(string.Empty);

        if(!string.IsNullOrEmpty(storeManager.pushNotificationManager.token)) PushNotificationService.registerUser(string.Empty, storeManager.pushNotificationManager.token, storeManager.stringsStore.getDeviceLanguage());

        if(storeManager.facebookService != null)
            storeManager.facebookService.logout();
        if(storeManager.gameCenterService != null)
            storeManager.gameCenterService.logout();
        if(storeManager.googlePlayService != null)
            storeManager.googlePlayService.logout();
        storeManager.exhibitionService.dispose();	
	    storeManager.dailyService.dispose();
        storeManager.tourService.dispose();
        storeManager.trainingService.dispose();
        storeManager.rankingService.dispose();
        storeManager.offlineSyncService.dispose();
		storeManager.accountStore.flush();
        storeManager.progressStore.flush();
        storeManager.settingsStore.flushUserSettings();
		storeManager.eventsStore.flush();
        storeManager.tourStore.flush();
        storeManager.playerTourRankStore.flush();
        storeManager.playerLocalizedRankStore.flush();
        storeManager.accountStore.dispose();
        storeManager.playerLocalizedRankStore.dispose();
        storeManager.eventsStore.dispose();
		storeManager.purchaseStore.flush();
		storeManager.matchConfigurator.clearAll();
        EncryptionHelper.CheckAndSetPlayerId(string.Empty);
		Server.clearUrls();		
        if(siginInAsPlayer == null) {
            if(showTutorial()) {
                UnityEngine.Debug.Log("Restarting tutorial after flushing player data");

            } else if(_forcedLogout) {
                // If there are no new players to sign in as, and forcedLogout is true
                UnityEngine.Debug.Log("Will show login after forcing flushing player data");
                // TourSelectionMenu is recorded without being shown, so AnonymousLogin appears on
                // top of it.
                pushView("TourSelectionMenu", null, false);
                pushView("AnonymousLogin", null, true);

                _forcedLogout = false;
            } else if (Application.loadedLevelName == "0Splash") {
                UnityEngine.Debug.Log("Will show tour selection menu after flushing player data in splash");
                Hashtable data = new Hashtable();
                data["view"] = "TourSelectionMenu";
                data["data"] = null;
                replaceView(data["view"] as string);

            } else {
                UnityEngine.Debug.Log("Will show tour selection menu screen after flushing player data");
                popToRoot("TourSelectionMenu");
            }
        } else {
            signInCompletedSuccessfully(siginInAsPlayer);
            siginInAsPlayer = null;
        }       
     }

	/// <summary>
	/// Unlike flushPlayerData, the account, progress and user settings are reset rather than
	/// flushed, and no logout happens. The result is ChangeTourMenu: pushed when the stack is
	/// empty, otherwise the stack is cut back to it.
	/// </summary>
	public virtual void resetPlayerData() {
        storeManager.dailyService.dispose();
        storeManager.tourService.dispose();
        storeManager.trainingService.dispose();
        storeManager.rankingService.dispose();
        storeManager.offlineSyncService.dispose();
        storeManager.accountStore.reset();
        storeManager.progressStore.reset();
        storeManager.settingsStore.resetUserSettings();
        storeManager.tourStore.flush();
        storeManager.playerTourRankStore.flush();
        storeManager.playerLocalizedRankStore.flush();
		storeManager.matchConfigurator.clearAll();

        if(viewStack.stackCount != 0) {
            popToRoot("ChangeTourMenu");
        } else {
            pushView("ChangeTourMenu");
        }
    }

    public virtual void pushNotificationOnInvokeRecieved(string emptyMessage) {
        log("pushNotificationOnInvokeRecieved");
        // The list stays in pushNotificationData, so a later checkForPushNotification uses it
        // instead of fetching again. Only the first entry is handled, and the view does not
        // switch.
        pushNotificationData = storeManager.pushNotificationManager.getNotifications();
        if(pushNotificationData != null)
            isTherePushNotification = true;

        // The check on storeManager comes after it is already used above. Without a notification
        // there is nothing to handle.
        if(storeManager != null && pushNotificationData != null)
            handlePushNotification(pushNotificationData[0], false);
    }

    void showTourMenuFromPushNotification() {
        postSplashView = new Hashtable();
        postSplashView["view"] = "TourMenu";
        this.loadLevelUnderSplash();
        splash.appReady();

    }


    /// <summary>
    /// The table holds no "data" key, and a Hashtable lookup of a missing key returns null, so
    /// loadLevelUnderSplash pushes MainMenu with null data. splash must exist, because appReady is
    /// called on it.
    /// </summary>
    void showMainMenuFromPushNotification() {
        postSplashView = new Hashtable();
        postSplashView["view"] = "MainMenu";
        this.loadLevelUnderSplash();
        splash.appReady();

    }

	#endregion sign in

    public virtual void openAppStore() {
        // The market: scheme opens the app's page in the Android store app.
        string url = "market://details?id=com.example.racquetgame";
        Application.OpenURL(url);
    }

	#region monobehaviour
    /// <summary>
    /// Reports whether a singleton is set, without finding or creating one.
    /// </summary>
    public static bool isInstanceCreated() {
        return instance != null;
    }
    
	/// <summary>
	/// Looks for an existing App in the scene before creating a new GameObject. AddComponent runs
	/// Awake straight away, which sets instance and marks the object DontDestroyOnLoad.
	/// </summary>
	public static App Instance() {
        if(instance == null) {
            instance = FindObjectOfType(typeof(App)) as App;
            if(instance == null) {            
                UnityEngine.Debug.Log("Creating instance for App");
                
                GameObject anApp = new GameObject("App");
                instance = anApp.AddComponent<App>();
            } else {
                UnityEngine.Debug.Log("App instance found in scene");
            }
        }
        return instance;
    }

	/// <summary>
	/// A second App, for example one placed in a reloaded scene, destroys its own GameObject, so
	/// the first one stays the only instance across scene loads.
	/// </summary>
	public virtual void Awake () {
		if(instance != null && instance != this)	{
			UnityEngine.Debug.LogError("Discarding unnecessary App instance.");			
			Destroy(this.gameObject);			
		} else {
			instance = this;
			DontDestroyOnLoad(instance.gameObject);
		}
	}		
	
	/// <summary>
	/// Unlike hideServerWaitIndicator, this destroys the object, and showServerWaitIndicator then
	/// creates a new one.
	/// </summary>
	public virtual void destroyActivityIndicator() {
		if(activityIndicator) {
			UnityEngine.Object.Destroy(activityIndicator.gameObject);
			activityIndicator = null;
		}		
	}

	/// <summary>
	/// The static EncryptionHelper events are unsubscribed so that they no longer call this
	/// destroyed component.
	/// </summary>
	public virtual void OnDestroy () {
		storeManager = null;
		_messagePopup = null;
		activityIndicator = null;
		asyncActivityIndicator = null;
        EncryptionHelper.DecryptionFailed -= onDecryptionFailed;
        EncryptionHelper.PlayerIdChanged -= updateDBWithPlayerId;
	}

    public virtual void log(string message) {
        UnityEngine.Debug.Log (message);
    }

	/// <summary>
	/// Disposes each login-related service that exists, skipping null ones.
	/// </summary>
	public virtual void removeAllLoginHandlers() {
		if(storeManager != null) {
			if (storeManager.garteNoService != null) storeManager.garteNoService.dispose();
            if(storeManager.facebookService != null) 
                storeManager.facebookService.dispose();
            if(storeManager.googlePlayService != null)
                storeManager.googlePlayService.dispose();
            if(storeManager.gameCenterService != null) 
                storeManager.gameCenterService.dispose();
		}
	}
	#endregion

    #region auto login
    public virtual string getPreviousViewId() {
        return oldView;
    }

    /// <summary>
    /// Auto-login goes only through the Google Play service.
    /// </summary>
    public virtual void checkAutoLogin() {
        checkGooglePlusAutoLogin();
    }

    /// <summary>
    /// Tries when nobody is logged in, the player is anonymous, or a previous Google login id is
    /// stored.
    /// </summary>
    void checkGooglePlusAutoLogin() {
        if(storeManager != null) {
            PlayerAccount playerAccount = storeManager.accountStore.isLoggedIn();
            if(playerAccount == null || playerAccount.isAnonymous || 
                !string.IsNullOrEmpty(storeManager.settingsStore.retrieveString("gpgLoginId"))) {
                doAutoLogin();
            }

        }
    }

    void logGAAutoLogin(string state) {
        string prefix = string.Empty;
		// The prefix is always "Google", so every auto-login event is logged as a Google attempt.
		prefix = "Google";

		GAManager.logGameCenterAttempt(prefix, state);
    }
    
	/// <summary>
	/// The callback is added before login starts, so a result is never missed. onAutoLoginCallback
	/// removes it again.
	/// </summary>
	void doAutoLogin() {
        UnityEngine.Debug.Log("App.doAutoLogin");
        logGAAutoLogin("AutoStart");
        SocialService socialService = null;

        socialService = this.storeManager.googlePlayService;

        socialService.onLogin.add(onAutoLoginCallback);

        socialService.login();
    }

    /// <summary>
    /// One-shot handler. On success, a stored previous login id that differs from the newly
    /// signed-in id means another account signed in, and the conflict popup offers retry or logout.
    /// A missing stored id, or a matching one, counts as a plain success.
    /// </summary>
    private void onAutoLoginCallback(int result) {
        UnityEngine.Debug.Log("App.onAutoLoginCallback result: " + result);
        SocialService socialService = null;			
        string prevSharedPreferencesIdKey = string.Empty;
        string prevSharedPreferencesNameKey = string.Empty;
        string newSocialServiceLoginId = string.Empty;
        string newSocialServiceLoginName = string.Empty;

        socialService = this.storeManager.googlePlayService;
        newSocialServiceLoginId = this.storeManager.googlePlayService.playerId;
        newSocialServiceLoginName = this.storeManager.googlePlayService.userDisplayName;
        prevSharedPreferencesIdKey = "gpgLoginId";
        prevSharedPreferencesNameKey = "gpgLoginName";

        socialService.onLogin.remove(onAutoLoginCallback);

        if(result == SocialService.loginSuccess) {
            string socialServicePrevLoginId = storeManager.settingsStore.retrieveString(prevSharedPreferencesIdKey);
            if(!string.IsNullOrEmpty(socialServicePrevLoginId) && socialServicePrevLoginId != newSocialServiceLoginId) {
               // It has logged in as someone who has played on this and logged out, and there is a different player logged in now

                logGAAutoLogin("AutoSuccessConflict");
                showAutoLoginConflictPopup(storeManager.settingsStore.retrieveString(prevSharedPreferencesNameKey) , newSocialServiceLoginName);
            } else {                
                // The player logging in is the one who was playing on this before
                logGAAutoLogin("AutoSuccess");
            }
        } else {
            logGAAutoLogin("AutoError");
        }
    }

	/// <summary>
	/// Only one popup at a time. Its buttons lead to a retry or a sign-out. With isIos false, the
	/// title and messages take the Google Plus wording. An empty conflictId uses the
	/// sign-in-required message with only the existing name, and otherwise both names are shown.
	/// </summary>
	void showAutoLoginConflictPopup (string existingId, string conflictId) {
        if (autoLoginConflictPopup == null) {
            bool isIos = false;
            isIos = false;
            autoLoginConflictPopup = OkContinue.create (true, true);

            float autoLoginConflictPopupZ = MenuDisplayDepths.autoLoginConflictPopup;
            autoLoginConflictPopup.gameObject.transform.position = new Vector3 (autoLoginConflictPopup.gameObject.transform.position.x, autoLoginConflictPopup.gameObject.transform.position.y, autoLoginConflictPopupZ);
            
            autoLoginConflictPopup.ok.add (autoLoginRetry);
            autoLoginConflictPopup.cancel.add (autoLoginLogout);
            autoLoginConflictPopup.backgroundTouched.add (autoLoginBgTouched);

            string title = string.Format(StringsStore.Get ("autoLoginConflictTitle"), (isIos ? "Game Center" : "Google Plus"));
            string message = string.Empty;
            if (isIos) {

                if (string.IsNullOrEmpty (conflictId))
                    message = string.Format (StringsStore.Get ("gcAutoLoginSignInRequiredMessage"), existingId);
                else
                    message = string.Format (StringsStore.Get ("gcAutoLoginConflictMessage"), existingId, conflictId);

            } else {

                if (string.IsNullOrEmpty (conflictId))
                    message = string.Format (StringsStore.Get ("gpgAutoLoginSignInRequiredMessage"), existingId);
                else
                    message = string.Format (StringsStore.Get ("gpgAutoLoginConflictMessage"), existingId, conflictId);

            }
            string continueTitle = StringsStore.Get ("autoLoginRetryButtonTitle");
            string cancelTitle = StringsStore.Get ("logoutTitle");
            autoLoginConflictPopup.show (title, message, continueTitle, cancelTitle);
        }
	}		

	/// <summary>
	/// Handlers are removed first, so a second conflict can create a new popup.
	/// </summary>
	void autoLoginRetry () {
        removeAutoLoginConflictHandlers ();
		checkAutoLogin ();
	}

	void autoLoginLogout () {
        removeAutoLoginConflictHandlers ();
		signOut ();
	}

	void autoLoginBgTouched () {
	}

    /// <summary>
    /// Removes all three handlers and clears the reference, which allows the next conflict popup.
    /// </summary>
    void removeAutoLoginConflictHandlers () {
        autoLoginConflictPopup.ok.remove (autoLoginRetry);
        autoLoginConflictPopup.cancel.remove (autoLoginLogout);
        autoLoginConflictPopup.backgroundTouched.remove (autoLoginBgTouched);

        autoLoginConflictPopup = null;
    }
    #endregion auto login

    /// <summary>
    /// Delegates to the stack. n counts back from the most recent entry.
    /// </summary>
    public virtual string getPreviousView(int n){
        return viewStack.getNthLastView(n);
    }

		
	#region lifecycle

    /// <summary>
    /// Returns early when any needed service is missing or notifications are off. Below 100 energy,
    /// the full-energy alert waits for the next regeneration plus the ticks still needed after it.
    /// Example: energy 55, factor 10 gives 100 - 65 = 35, 35 / 10 = 3 with remainder 5, so 4 ticks.
    /// With 300 s per tick and 120 s to the next tick, the delay is 1200 + 120 = 1320 s.
    /// </summary>
    void scheduleLocalNotifications() {
        if(storeManager == null || storeManager.pushNotificationManager == null || storeManager.energyManagerService == null || 
            storeManager.progressStore == null || storeManager.settingsStore == null)
            return;

        if(!storeManager.pushNotificationManager.IsNotificationsEnabled()) {
            return;
        }

        double userEnergyLevel = storeManager.energyManagerService.getCurrentUserEnergy();
        if(userEnergyLevel < 100) {
            int energy_regeneration_factor = (int)storeManager.energyManagerService.getEnergyRegenerateFactor();
            // The factor is added because the next regeneration, timed by
            // getNextEnergyRegenerateRemainingTime, is already part of the delay. A result of 0 or
            // below means that tick alone fills the bar.
            int remaining_energy_to_regenerate_full = (int)(100 - (userEnergyLevel + energy_regeneration_factor));
            int remaining_time_to_reach_full = 0; //in seconds ex: 87
            if(remaining_energy_to_regenerate_full > 0) {
                int restore_times = remaining_energy_to_regenerate_full / energy_regeneration_factor;
                if(remaining_energy_to_regenerate_full % energy_regeneration_factor > 0)
                    restore_times++;

                remaining_time_to_reach_full = (int) (restore_times * storeManager.energyManagerService.getEnergyRegenerationTime());
            }
            int delayTimeInSecondsFull = (int)storeManager.energyManagerService.getNextEnergyRegenerateRemainingTime() + remaining_time_to_reach_full;

			storeManager.pushNotificationManager.scheduledNotification(LocalUTNotification.FullEnergy, delayTimeInSecondsFull, (int) STUtils.GetSeconds(storeManager.configStore.retrieve("energyFullNotificationRepeatWaitTimeDays")));

        }

        int currentTrainingLevel = (int)storeManager.progressStore.getCurrentTrainingLevel();
        // Players below FiveStar get a tournament reminder. The "three" variant is used while
        // fewer than 4 tours have been counted, and the "four" variant after that.
        if(currentTrainingLevel != (int)TrainingLevels.FiveStar) {
            int toursPlayedCountForPushNotifications = (int) storeManager.settingsStore.retrieve("toursPlayedCountForPushNotifications");
            if(toursPlayedCountForPushNotifications < 4) {
                storeManager.pushNotificationManager.scheduledNotification(LocalUTNotification.GenericThreeTournaments, (int) STUtils.GetSeconds(storeManager.configStore.retrieve("threeTournamentsNotificationWaitTimeDays")));
            } else {
                storeManager.pushNotificationManager.scheduledNotification(LocalUTNotification.GenericFourTournaments, (int) STUtils.GetSeconds(storeManager.configStore.retrieve("fourTournamentsNotificationWaitTimeDays")));
            }
        }
    }

    /// <summary>
    /// Also schedules local notifications when the component is disabled, not only on pause.
    /// </summary>
    public virtual void OnDisable() {
        scheduleLocalNotifications();
    }

    /// <summary>
    /// Schedules notifications when the app goes to the background. On resume, the notification
    /// manager cancels the local notifications it treats as invalid.
    /// </summary>
    public virtual void OnApplicationPause(bool pause) {
        if(pause) {
            scheduleLocalNotifications();
        } else {
            if(storeManager != null && storeManager.pushNotificationManager != null)
                storeManager.pushNotificationManager.cancelInvalidLocalNotifications();
        }
    }

    /// <summary>
    /// Logs an analytics event when a loaded advert that has not failed is never used before quit.
    /// </summary>
    public virtual void OnApplicationQuit() {
        if (interstitialAdView && !interstitialAdView.failed())
            GAManager.logInterstitial("Interstitial_NotUsedAppQuit");
    }

    #endregion lifecycle

    /// <summary>
    /// Defaults to MainMenu. Restart data without a match clears the stored match. Restart data
    /// with a match goes to RestartGameView and sets isMatchResumed.
    /// </summary>
    public virtual Hashtable getPostChangeNameView() {
		Hashtable data = new Hashtable();
		data["view"] = "MainMenu";
		data["data"] = null;
		
		if(storeManager.matchConfigurator.hasStoredMatch()) {
			RestoredMatchData restoredMatchData = storeManager.matchConfigurator.getRestartMatchData();
			if(restoredMatchData != null) {
				if(restoredMatchData.match == null) {
					storeManager.matchConfigurator.clearAll();
				} else {
					data["view"] = "RestartGameView";
					data["data"] = restoredMatchData;
					isMatchResumed = true;
				}
			}
		}
		
		return data;
	}
    
    /// <summary>
    /// The enum value becomes the index and falls back to 0 when outside the available languages.
    /// Example: Italian is 5, so with 4 available it is stored as 0. It is saved to settings before
    /// the strings store checks the language again.
    /// </summary>
    public virtual void updateAppLanguage(SupportedLanguage language) {
        this._appLanguageIndex = (int)language;
        this._appLanguageIndex = this._appLanguageIndex < AppConfig.availableLanguages.length? this._appLanguageIndex: 0;
        this.storeManager.settingsStore.store("appLanguageIndex", this._appLanguageIndex);
        this.storeManager.stringsStore.checkLanguage ();
    }
    
    [System.Serializable]
    public enum SupportedLanguage {
        English, 
        French, 
        Spanish, 
        Portuguese, 
        German, 
        Italian
    }
}
