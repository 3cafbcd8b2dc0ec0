/*
 * Runs the main menu screen. prepare wires service signals, shows the energy status, loads the
 * player's character, works out the next tour and the player's opponent, and fills a scrolling
 * list of tiles. The tiles are a daily challenge or exhibition, the tour, and either a practice
 * drill or a promo. Selecting a tile routes to a view, and the tour goes through an energy check
 * and a training-level gate first. prepare must run before start, because start reads the list,
 * the AI-match flag and the popup that prepare sets up. stop and dispose remove the handlers that
 * start and prepare added.
 */
using System;
using System.Collections.Generic;
using LitJson;

using Boo.Lang;
using UnityEngine;

[Serializable]
public class MainMenu : ViewContainer
{
	public CCText playerName;
	public TrainingService trainingService;
	public GameObject energyGO;
	public tk2dTextMesh energyInfoText;
	public CCText energyQuantityText;
	public tk2dUIItem energyBottleBtn;
	public Counter energyTimer;
	public RadialEnergyBar radialEnergyBar;
	public HeartEnergyBar heartEnergyBar;
	public GameObject energyWarningPopupGO;

	/// <summary>
	/// Created in prepare and filled by setMenuData. start and stop walk its item renderers to add
	/// and remove the selection and refresh handlers.
	/// </summary>
	private CenteredList menu;
	/// <summary>
	/// Lazily built cache behind menuItems. Null means not built yet; dispose clears it.
	/// </summary>
	private List<MainMenuTileData> _menuItems;
	private CharacterModel character;
	private OkContinue quitgamePopup;
	private Promo promo;
	private RedirectUrlFetcher urlFetcher;
	/// <summary>
	/// Zero blocks several things: the energy UI is hidden, the tour is locked and the daily
	/// challenge can't be launched. It is re-read whenever training progress is fetched.
	/// </summary>
	private int currentTrainingLevel;
	public DynamicBackground background;
	private PracticeIntroduction introPanel;
	public CCText dailyChallengeTimer;

	// Tournament tile
	private SeedConfig tourOpponentConfig;
	/// <summary>
	/// The tour tile fields are set by getCurrentTourDetails, or by start when AI matches run.
	/// menuItems reads them when it builds the tour tile, so they must be set before the list is
	/// first built.
	/// </summary>
	private	string	tourTitle;
	private	string	tourRound;
	private	Color	tourTileBgnColour;
	private	Color	tourCourtColour;
	private	string	tileImage;
	
	private SocialController	socialController;
	private MatchConfig			currentTrainingMatchConfig;
	/// <summary>
	/// Fixed length that each tile gets in the scroller.
	/// </summary>
	private float scrollerItemLength = 9.24F;
	
	private ExhibitionMatch						exhibitionMatch;
	
	public 	Counter		counter;

	private DailyMatchChallenge 				activeDailyChallenge;

	private Tour									tour;

	private TourDrawStatus							tourDrawStatus;

	/// <summary>
	/// Set when there is no draw and the user's rank number is above the tour's minimum. It moves
	/// filling the menu from prepare to start, where the next tour is picked.
	/// </summary>
	private bool performAiMatches = false;

	private bool isMenuSideBarListenerAdded;
	/// <summary>
	/// These three defaults are reset at the start of every getCurrentTourDetails call.
	/// </summary>
	private int currentTourId = 0;
	private int currentSeasonId = 0;
	private int currentUserRank = 64;

	/// <summary>
	/// Popup created together with performAiMatches. start hides it and clears this field.
	/// </summary>
	private UpdatingTour createTour;

	private EnergyWarningPopup energyWarningPopup;

	public override void prepare()
	{
		base.prepare();
		// Every later step reads app.storeManager, so the app is initialised here if that is still
		// missing.
		if (app.storeManager == null)
			app.init();
		GAManager.logStartupProcess("MainMenu");
		app.resetViewStackOnMainMenu();
		app.storeManager.rewardVideoService.initializeRewardVideoSDK();
		menuSideBar.viewData = new Hash{{"Game Mode", "main menu"}, {"gaMode", "MainMenu"}};
		string characterModelId = null;	
		
		currentTrainingLevel = (int)app.storeManager.progressStore.getCurrentTrainingLevel();
		
		
		trainingService = app.storeManager.trainingService;
		// Keeps currentTrainingLevel current while the menu is open. dispose removes this handler.
		trainingService.progressFetch.add (onTrainingProgressUpdate);
		setPlayerName();	
		
		energyBottleBtn.OnClick += onClickedDrinkBottle;
		
		
		// A non-zero level subscribes to regeneration and drink-sync signals and draws the energy
		// block. Level zero hides that block and picks a different character model.
		if (currentTrainingLevel != 0)
		{
			energyTimer.onCountComplete.add(energyRegenerateTimeup);
			characterModelId = CharacterModel.model3;
			app.storeManager.energyManagerService.userEnergyRegenerated.add(setEnergyInfo);
			app.storeManager.energyManagerService.onEnergyDrinkSynced.add(updateEnergyCount);
			setEnergyInfo();
		}
		else
		{
			energyGO.SetActive (false);
			characterModelId = CharacterModel.model7;
		}
		
		// The model loads asynchronously. characterLoaded unsubscribes itself on its first call.
		CharacterModel.modelCreated.add(characterLoaded);
		CharacterModel.createAsync(app.storeManager.accountStore.retrievePlayer().avatar, characterModelId);

		// Tournament
		updateToursData();
		
		//Daily
		app.storeManager.dailyService.fetchDailyMatches(false);

		
		// The list must exist before setMenuData and before start, which walks its item renderers.
		menu = new CenteredList(GameObject.Find("Scroller"), 1);
		// In the tutorial state only the green background is set. The list is not filled, the tour
		// is not resolved, and no coach messages or notification targets are handled.
		if (currentTrainingLevel == 0 && app.showTutorial())
		{
			setBackgroundColour(ColourConfig.presetToColour(ColourConfig.Presets.Green1));
		}
		else
		{
			dailyChallengeTimer.Text = StringsStore.Get("DailyChallengeTimerLabel");
			setBackgroundColour(ColourConfig.presetToColour(ColourConfig.Presets.Blue));
			
			exhibitionMatch = app.storeManager.exhibitionService.retrieveUserExhibitionMatch();
			// Must run before setMenuData, because the tour tile reads the title, round, colours
			// and opponent that this call sets.
			getCurrentTourDetails();

			// When AI matches were flagged, the list is filled in start instead, after the next
			// tour is chosen.
			if (performAiMatches == false)
				setMenuData();

			PromotionBundle.showIfNeeded();
			//COACH MESSAGES
			app.storeManager.coachMessageService.checkForTrainingCompleteMessage();
			app.storeManager.coachMessageService.checkForWelcomeMessage();
			app.storeManager.coachMessageService.checkForSeasonCompleteMessage();
			app.storeManager.coachMessageService.checkForRankChangeMessage();
			app.storeManager.coachMessageService.checkForLastCoachMessage();

			// Runs after the menu is filled, because a daily target needs activeDailyChallenge,
			// which is cached when menuItems is first built.
			checkForPushNotificationSceneSwitch();
		}
	}

	public override int GetCurrentTourId()
	{
		return currentTourId;
	}
	/// <summary>
	/// Uses the cached tour file while its download has not expired and the file exists. Otherwise
	/// it subscribes to the store's three download outcomes and asks for a download if one is due.
	/// Each outcome calls removeListeners, so those signals are held for one download only.
	/// </summary>
	public override void updateToursData()
	{
		TourStore tourStore = app.storeManager.tourStore;
		app.storeManager.tourService.onTournamentResultsFetched.add(onTournamentResultsFetched);

		bool syncTourToServer= false;
		
		if(tourStore.isTournamentDownloadExpires() == false && tourStore.jsonFileExists())
		{	
			syncTourToServer = false;
			app.storeManager.tourService.onResultSubmitConflict.add(updateTourStats);
		}
		else
			syncTourToServer = true;
		
		if(syncTourToServer == true)
		{
			tourStore.toursDownloadCompleted.add (toursDownloadCompleted);
			tourStore.toursNotChanged.add (toursNotUpdated);
			tourStore.toursDownloadFailed.add (toursDownloadFailed);
			tourStore.downloadToursIfDue();
		}
		
		updateTourStats(null);
	}
	
	private void    updateTourStats (TournamentResult tourResult)
	{
	}

	/// <summary>
	/// After a fresh download, the result-conflict handler is subscribed as on the cached path. The
	/// not-changed and failed outcomes only unsubscribe.
	/// </summary>
	private void toursDownloadCompleted(List<Tour> tourList)
	{
		removeListeners();
		app.storeManager.tourService.onResultSubmitConflict.add(updateTourStats);
	}

	private void toursNotUpdated()
	{
		removeListeners();
	}

	private void toursDownloadFailed()
	{
		removeListeners();
	}
	
	/// <summary>
	/// Also called from dispose, whichever path updateToursData took.
	/// </summary>
	private void removeListeners()
	{
		TourStore tourStore = app.storeManager.tourStore;
		tourStore.toursDownloadCompleted.remove(toursDownloadCompleted);
		tourStore.toursNotChanged.remove(toursNotUpdated);
		tourStore.toursDownloadFailed.remove(toursDownloadFailed);
	}
	
	private void onTournamentResultsFetched()
	{
		updateTourStats(null);
	}

	/// <summary>
	/// Asks the service to recompute energy, then pushes the same value to both bars and sets up
	/// the countdown. This runs on every userEnergyRegenerated signal. The countdown's completion
	/// calls energyRegenerateTimeup, which comes back here, so each regeneration step schedules the
	/// next.
	/// </summary>
	private void setEnergyInfo()
	{
		app.storeManager.energyManagerService.updateUserEnergyStats();

		double energy = app.storeManager.energyManagerService.getCurrentUserEnergy();

		energyInfoText.gameObject.SetActive(false);
		heartEnergyBar.gameObject.SetActive(true);
		heartEnergyBar.setEnergyValue(energy);

		radialEnergyBar.app = app;
		radialEnergyBar.gameObject.SetActive(true);
		radialEnergyBar.setEnergyValue(energy);

		updateEnergyCount();
		// Below full energy the timer counts the time left to the next step, with the full
		// regeneration time as its cycle. At full energy the timer is paused and hidden.
		if (energy < EnergyManagerService.fullEnergy)
		{
			energyTimer.gameObject.SetActive(true);
			uint energyRemainingTime = app.storeManager.energyManagerService.getNextEnergyRegenerateRemainingTime ();
			uint energyRegenerationTime = (uint)app.storeManager.energyManagerService.getEnergyRegenerationTime();
			energyTimer.resetWithTotalCycleTime(energyRemainingTime, 0, 1, energyRegenerationTime);
			energyTimer.resume();
		}
		else
		{
			energyTimer.pause();
			energyTimer.gameObject.SetActive(false);
		}
		energyGO.SetActive(true);
	}

	/// <summary>
	/// Shows the drink count with an x prefix, e.g. 3 drinks give "x3". This also runs whenever the
	/// drink count syncs.
	/// </summary>
	private void updateEnergyCount()
	{
		energyQuantityText.Text =  "x"  +  app.storeManager.energyManagerService.getCurrentUserEnergyDrinkCount();
	}

	private void energyRegenerateTimeup()
	{
		// Pausing first stops the finished timer until setEnergyInfo decides whether to restart or
		// hide it.
		energyTimer.pause();
		setEnergyInfo();
	}

	private void setPlayerName()
	{
		PlayerAccount accountPlayer = app.storeManager.accountStore.retrievePlayer();
		
		// Uses the upper-cased full name only when both first and last names are non-empty. If
		// either is missing, it falls back to displayName.
		if(string.IsNullOrEmpty(accountPlayer.firstName) == false && string.IsNullOrEmpty(accountPlayer.lastName) == false)
			playerName.Text = accountPlayer.firstName.ToUpper() + " " + accountPlayer.lastName.ToUpper();
		else
			playerName.Text = accountPlayer.displayName.ToUpper();
	}

	/// <summary>
	/// Finds the next tour from the player's current tour stats. With stats, the next id follows
	/// the first entry's id in the same season, and id 28 rolls over to tour 1 of the next season.
	/// For example, season 3 tour 5 gives season 3 tour 6, and season 3 tour 28 gives season 4 tour
	/// 1. Without stats it uses tour 1 of the service's current season. The tour's draw status then
	/// decides between finding the opponent and flagging AI matches.
	/// </summary>
	private void getCurrentTourDetails()
	{
		List<TournamentResult>	tourDetails = app.storeManager.progressStore.getPlayerCurrentTourStats();
		
		currentTourId = 0;
		currentSeasonId = 0;
	    currentUserRank = 64;

		if (tourDetails != null)
		{
		    // Only the first entry is read. Rank keeps the 64 default when there are no stats.
		    currentUserRank  = tourDetails[0].rank;

		    if (tourDetails[0].tournamentId == 28)
			{
				currentSeasonId = tourDetails[0].seasonId + 1;
				currentTourId = 1;
			}
			else
			{
				currentSeasonId = tourDetails[0].seasonId;
				currentTourId = tourDetails[0].tournamentId + 1;
			}
		}
		else
		{
			currentSeasonId = app.storeManager.tourService.getCurrentSeasonId();
			currentTourId = 1;
		}
		
		
		tour = app.storeManager.tourStore.retrieveTour(currentSeasonId, currentTourId.ToString());

		// currentTourId is replaced by the tour's own match id, parsed as an int. Popups and
		// analytics later use this id.
		currentTourId = int.Parse(tour.matchId);
		tourTitle = tour.title;
		tourTileBgnColour = tour.venueConfig.tileBgnColour;
		tourCourtColour = tour.venueConfig.tileCourtColour;
		tileImage = tour.venueConfig.tileImage;
		
		//DrawStatus
		tourDrawStatus = app.storeManager.tourStore.retrieveDrawStatus(tour);

		if(tourDrawStatus != null)
		{
			// Once a draw exists, the attribute-enhancing setting is turned off. menuItems then
			// offers the promo slot instead of a practice tile.
			if(app.storeManager.settingsStore.retrieve("showAttributeEnhancingTrainingLevel")==1)
				app.storeManager.settingsStore.store("showAttributeEnhancingTrainingLevel",0);

			tourRound = TourProgress.roundTitle(tourDrawStatus.currentRound, tourDrawStatus.totalRounds);
			// Draw nodes for the current round, in order, where neighbouring entries play each
			// other.
			List<DrawNode>   rounds = tourDrawStatus.rounds[tourDrawStatus.currentRound];
			int index = 0;
            // From the first round up to the quarter-final, only the player's half is searched, in
            // blocks of four nodes (0 plays 1, 2 plays 3). Example: 16 nodes with the player in
            // the upper half gives blocks at 0 and 4. If the player is node 6, the block at 4
            // matches on index+2, so the opponent is node 7. Each half is expected to hold a
            // multiple of four nodes.
            if (tourDrawStatus.currentRound >= TourProgress.Round.R1 (tourDrawStatus.totalRounds) && 
				tourDrawStatus.currentRound <= TourProgress.Round.QF (tourDrawStatus.totalRounds))
			{
                int	startIndex	= 0;
                int	endIndex	= 0;
                if (tourDrawStatus.isPlayerInUpperHalf)
				{
					startIndex	= 0;
					endIndex	= rounds.Count / 2;
				}
                else
				{
					startIndex	= rounds.Count / 2;
					endIndex	= rounds.Count;
				}
				index = startIndex;
                for (; index< endIndex; index+= 4)
				{
					if (rounds[index].player.isYou)
					{
						tourOpponentConfig = rounds[index+1].player;
						break;
					}
					else if (rounds[index+1].player.isYou)
					{
						tourOpponentConfig = rounds[index].player;
						break;
					}
					else if (rounds[index+2].player.isYou)
					{
						tourOpponentConfig = rounds[index+3].player;
						break;
					}
					else if (rounds[index+3].player.isYou)
					{
						tourOpponentConfig = rounds[index+2].player;
						break;
					}
				}
			}
			else
			{
				// Later rounds scan the whole list in pairs. Example: with 4 nodes and the player
				// at node 3, the pair at 2 matches on index+1, so the opponent is node 2. If no
				// node is marked as the player, tourOpponentConfig keeps its earlier value.
				for (index = 0; index < rounds.Count; index+= 2)
				{
					if (rounds[index].player.isYou)
					{
						tourOpponentConfig = rounds[index+1].player;
						break;
					}
					else if (rounds[index+1].player.isYou)
					{
						tourOpponentConfig = rounds[index].player;
						break;
					}
				}
			}
		}
		else 
        {
			// A rank number above the tour's minimum, e.g. 64 against 32, flags AI matches for
			// start and shows the updating popup. Either way, the title gets the next-event string
			// prefixed on its own line.
			if (currentUserRank  > tour.minRankRequired)
			{
                performAiMatches = true;
				createTour = UpdatingTour.create();
			}

			tourTitle = string.Format("{0}{1}{2}", StringsStore.Get("nextTourEvent"), Environment.NewLine, tourTitle);
		}
		
	}

	private MatchConfig createMatchConfig(Tour tour, TourDrawStatus tourDrawStatus)
	{
		MatchConfig matchProperties = new MatchConfig();
		
		matchProperties.id = tour.matchId;
		matchProperties.gameMode = "tour";
		matchProperties.seasonId = app.storeManager.tourService.getCurrentSeasonId();
		tour.seasonId = app.storeManager.tourService.getCurrentSeasonId();
		matchProperties.totalRounds = tourDrawStatus == null ? tour.totalRounds : tourDrawStatus.totalRounds;

		return matchProperties;
	}
	
	/// <summary>
	/// Refreshes opponent characteristics by seed, then opens the draw view. When a draw exists and
	/// the stored tour record matches this tour id and the current season (converted to text for
	/// the comparison), the draw replaces the menu. Every other case pushes the draw on top of the
	/// menu.
	/// </summary>
	private void showAppropriateTourView()
	{
		if(tour != null)
		{
			app.storeManager.tourStore.updateOpponentCharacteristicsBySeed();
			
			if(tourDrawStatus != null)
			{
				PurchaseStoreEncryptedDb purchaseStore = (PurchaseStoreEncryptedDb)app.storeManager.purchaseStore.getPurchaseStore();
				TourRecord tourRecord = purchaseStore.retrieveTourRecord();
				string currentSeason = app.storeManager.tourService.getCurrentSeasonId().ToString();
				if(tourRecord != null && tourRecord.tournamentId.Equals(tour.matchId) && tourRecord.seasonId.Equals(currentSeason))
					app.replaceView("DrawView", new Hash{{"tour", tour}, {"drawStatus", tourDrawStatus}});
				else
					app.pushView("DrawView", new Hash{{"tour", tour}, {"drawStatus", tourDrawStatus}});
			}
			else
				app.pushView("DrawView", new Hash{{"tour", tour}, {"drawStatus", tourDrawStatus}});
			
		}
	}
	
	/// <summary>
	/// Unsubscribes first, so only the first model created reaches this menu. A non-zero training
	/// level shows the model at full size, anchored at (0.5, 0). Level zero uses scale 0.7 and
	/// anchor (0.65, -0.04).
	/// </summary>
	private void characterLoaded(CharacterModel character)
	{
		CharacterModel.modelCreated.remove(characterLoaded);
		this.character = character;
		
		bool tutorial = false;

		if (currentTrainingLevel != 0)
			tutorial = true;
		
		float scale = (tutorial == true) ? 1.0F : 0.7F;
		Vector2 anchor = Vector2.zero;
		
		if (tutorial == true)
			anchor = new Vector2(0.5f, 0f);
		else
			anchor = new Vector2(0.65f, -0.04f);
		
		// Position and scale are set after parenting, so they are local to CharacterTransform.
		STUtils.AddChild(GameObject.Find("CharacterTransform"), this.character);
		this.character.transform.localPosition = Vector3.zero;
		this.character.transform.localScale = new Vector3(scale, scale, scale);
		
		// Maintain the anchor settings of the character controller
		this.character.gameObject.GetComponent<AnchorPoint>().anchor = anchor;
	}
	
	/// <summary>
	/// When prepare flagged AI matches, the next tour is chosen here from season, current id and
	/// rank. The tile fields are reloaded as on the no-draw path, the list is filled, and the popup
	/// is hidden. After that, every item renderer gets selection and refresh handlers, which stop
	/// removes again.
	/// </summary>
	public override void start()
	{
		base.start();

		if (performAiMatches)
		{
            tour = app.storeManager.tourStore.retrieveNextUserTour(app.storeManager.tourService.getCurrentSeasonId(), currentTourId, currentUserRank);
	        currentTourId = int.Parse(tour.matchId);
	        currentSeasonId = tour.seasonId;
            tourTitle = tour.title;
            tourTileBgnColour = tour.venueConfig.tileBgnColour;
            tourCourtColour = tour.venueConfig.tileCourtColour;
            tileImage = tour.venueConfig.tileImage;
            tourTitle = string.Format("{0}{1}{2}", StringsStore.Get("nextTourEvent"), Environment.NewLine, tourTitle);

			setMenuData();
			// Cleared so that later start calls, such as those from refreshList or
			// redirectComplete, only re-add the handlers.
			performAiMatches = false;
			createTour.hidePopup();
			createTour = null;
		}

		for (int i = 0; i < menu.itemRenderers.Count; i++)
			addListener((MainMenuItemRenderer)menu.itemRenderers[i]);
	}

	/// <summary>
	/// menuItems builds the tile cache on first use. Index 1 is the tour tile, which menuItems
	/// always places second, so the list opens centred on it.
	/// </summary>
	private void setMenuData()
	{
		menu.setDataWithFixedItemLength(menuItems.ToArray(), scrollerItemLength);
		menu.scrollToIndexInstantly(1);
	}
	
	public override void stop()
	{
		// Handlers come off every renderer before the base stop.
		for (int i = 0; i < menu.itemRenderers.Count; i++)
			removeListener((MainMenuItemRenderer)menu.itemRenderers[i]);
		
		base.stop();
	}
	
	/// <summary>
	/// Releases what prepare and the list acquired. It destroys the intro panel, clears the tile
	/// cache, disposes the list, and removes the handlers added to services, timers, the tour store
	/// and the drink button. The energy warning component is destroyed only if it was fetched.
	/// </summary>
	public override void dispose()
	{
		character = null;
		if (introPanel) 
		{
			UnityEngine.Object.Destroy (introPanel.gameObject);
			introPanel = null;
		}
		
		if (_menuItems != null)
		{
			_menuItems.Clear();
			_menuItems = null;
		}
		if (menu != null)
		{
			menu.dispose();
			menu = null;
		}
		if (trainingService != null)
		{
			trainingService.progressFetch.remove (onTrainingProgressUpdate);
			trainingService = null;
		}
		
		app.storeManager.energyManagerService.userEnergyRegenerated.remove(setEnergyInfo);
		app.storeManager.energyManagerService.onEnergyDrinkSynced.remove(updateEnergyCount);


		removeSocialControllerHandler();

		
		if (introPanel) 
		{
			introPanel.continued.remove (playPracticeMatchClicked);
			introPanel = null;
		}


		if(counter)counter.onCountComplete.remove(timeup);
		
		if(energyTimer)energyTimer.onCountComplete.remove(energyRegenerateTimeup);
		
		app.storeManager.tourService.onResultSubmitConflict.remove(updateTourStats);

		removeListeners();
		app.storeManager.tourService.onTournamentResultsFetched.remove(onTournamentResultsFetched);
		
		energyBottleBtn.OnClick -= onClickedDrinkBottle;
		if (energyWarningPopup != null)
		{
			Destroy (energyWarningPopup);
			energyWarningPopup = null;
		}
		base.dispose();
	}
	
	
	
	public override void Update()
	{
		// The first Escape press creates and shows the quit popup. Later presses call hidePopup on
		// it.
		if (Input.GetKeyDown(KeyCode.Escape))
			showQuitGamePopup();
	}

	public override void handleBackButton()
	{
		// Back only tears down the social controller here.
		removeSocialControllerHandler();
	}
	
	public override void addListener(MainMenuItemRenderer item)
	{
		item.selected.add(itemSelected);
		item.refresh.add(refreshList);
	}
	
	public override void removeListener(MainMenuItemRenderer item)
	{
		// Unity's implicit bool check skips renderers that have already been destroyed.
		if (item)
		{
			item.selected.remove(itemSelected);
			item.refresh.remove(refreshList);
		}
	}
	
	/// <summary>
	/// Handlers are removed before slot 0 is replaced and re-added afterwards, so the new renderer
	/// gets them as well. Slot 0 is set to a fresh exhibition tile from the service.
	/// </summary>
	private void refreshList(MainMenuItemRenderer item)
	{
		stop();
		exhibitionMatch = app.storeManager.exhibitionService.retrieveUserExhibitionMatch();
		menu.replaceItemAt(0, new MainMenuTileData("menuExhibition", exhibitionMatch));
		
		start();
	}
	
	/// <summary>
	/// Called when the daily countdown ends. It unsubscribes, zeroes the stored next daily start
	/// time, and hides the timer label once tiles exist. It then fetches daily matches with true,
	/// where prepare passes false.
	/// </summary>
	public override void timeup()
	{					
		counter.onCountComplete.remove(timeup);
		app.storeManager.settingsStore.store("nextDailyStartTime",0);
        if (_menuItems != null && _menuItems.Count > 0)
        {
            dailyChallengeTimer.gameObject.SetActive(false);
        }
		app.storeManager.dailyService.fetchDailyMatches(true);
	}
	
	/// <summary>
	/// Built once and cached. Slot 0 is the active daily challenge if one exists, otherwise the
	/// exhibition. Slot 1 is the tour. If the attribute-enhancing setting is 1 and an unfinished
	/// drill is found, a practice tile follows. Otherwise a promo tile follows when the store has a
	/// current promo. So the list holds two or three tiles.
	/// </summary>
	public virtual List<MainMenuTileData> menuItems
	{
		get {
			if (_menuItems == null)
			{
				_menuItems = new List<MainMenuTileData>();

				// Cached on the field as well, because playCurrentDailyChallengeMatch and
				// notification targets read it.
				activeDailyChallenge = app.storeManager.dailyService.getActiveDailyEvent();

				if(activeDailyChallenge == null)
					_menuItems.Add(new MainMenuTileData("menuExhibition", exhibitionMatch));
				else
					_menuItems.Add(new MainMenuTileData("menuDailyChallenge", activeDailyChallenge));

				// The opponent is passed as null when the draw search found none.
				_menuItems.Add (new MainMenuTileData ("menuTour", tourTitle, tourRound, 
				      									tourOpponentConfig==null?null:tourOpponentConfig.player,
				                                         tourTileBgnColour,
				                                         tourCourtColour, tileImage));

				bool showPromo = true;

				if(app.storeManager.settingsStore.retrieve("showAttributeEnhancingTrainingLevel")==1)
				{
					getNextAttributeEnhancingTrainingLevel();
					if (currentTrainingMatchConfig != null)
					{
						showPromo = false;
						_menuItems.Add(new MainMenuTileData("menuPractice", currentTrainingMatchConfig));
					}		
				}



				if(showPromo)
				{
					promo = app.storeManager.promoStore.retrieveCurrent();
					if (promo != null)
					{
						// The promo's image URL is chosen through the strings store before its
						// tile is added.
						promo.selectImageUrl(app.storeManager.stringsStore);
						_menuItems.Add(new MainMenuTileData("menuPromo", promo));
					}
				}
			}
			return _menuItems;
		}
	}
	
	
	/// <summary>
	/// Stores the tapped tile's index, found by reference, as mainMenuPosition. Tapping the tour
	/// tile stores 1. The tile's id then picks the action.
	/// </summary>
	public override void itemSelected(MainMenuTileData tileData)
	{
		int idx = 0;
		for (idx = 0; idx < menuItems.Count; idx++)
			if (menuItems[idx] == tileData)
			{
				app.storeManager.settingsStore.store("mainMenuPosition", idx);
				break;
			}
		
		switch (tileData.id)
		{
		case "menuPractice":
		{
			// Readies the drill as configureTrainingMatch does and pushes its introduction. A
			// practice tile without a match does nothing.
			if (tileData.match != null)
			{
				tileData.match.celebrationLevel = 1;
				FinishBase finish = new FinishTraining();
				if(GameModes.isBoss(tileData.match.id))
				{
					tileData.match.finishSystem = typeof (FinishBossTrainingSystem);
					tileData.match.postMatchScoreHandler = new PostBossPracticeScoreHandler(app.storeManager, (FinishTraining)finish);
				}
				else
				{
					tileData.match.finishSystem = typeof (FinishTrainingSystem);
					tileData.match.postMatchScoreHandler = new PostPracticeScoreHandler(app.storeManager, (FinishTraining)finish);
				}
			
				tileData.match.finishComponent = finish;
				tileData.match.pracometer = true;
				app.pushView("PracticeIntroduction", tileData.match);
			}
			break;
		}
		case "menuTour":
		{
			// Below the configured minimum, e.g. energy 1 against 2, the warning popup is used.
			// The first time, it is set up with play going on to the tour and buy drinking a
			// bottle. Later times only refresh it with the tour id. Enough energy opens the tour
			// directly.
			double currentUserEnergy = app.storeManager.energyManagerService.getCurrentUserEnergy();
			double minRecommendedEnergyToPlayTour = App.Instance().storeManager.configStore.retrieve ("minRecommendedEnergyToPlayTour");
			if (currentUserEnergy < minRecommendedEnergyToPlayTour)
			{
				if (energyWarningPopup == null)
				{
					energyWarningPopup = energyWarningPopupGO.GetComponent<EnergyWarningPopup>();
					energyWarningPopup.gameObject.SetActive(true);
					energyWarningPopup.initialize (currentTourId.ToString());
					energyWarningPopup.playButton.OnClick += tourTileClicked;
					energyWarningPopup.energyBuyButton.OnClick += consumeEnergyBottleAndProceedToTour;
				}
				else
				{
					energyWarningPopup.setDataAndShow (currentTourId.ToString());
				}
			}
			else
			{
				tourTileClicked();
			}
			break;
		}
		case "menuPromo":
		{
			// Redirecting links are resolved first. Direct links restart the menu and then open at
			// once.
			if (promo.redirects)
				redirectUrl (promo.link);
			else
			{
				start();
				Application.OpenURL(promo.link);
			}
			break;
		}		
		case "menuExhibition":
		{
			MatchConfig matchProperties = createExhibitionMatchConfig(exhibitionMatch);
			app.pushView("PreMatch", new Hash {{"matchConfig", matchProperties }, {"bgColour", exhibitionMatch.backgroundColour}});
			
			break;
		}
			
		case "menuDailyChallenge":
		{

			MatchConfig matchProperties = createDailyChallengeMatchConfig(tileData.dailyMatch);
			// The background takes the challenge's colour before its introduction is pushed.
			setBackgroundColour(tileData.dailyMatch.backgroundColour);
				
			app.pushView("DailyIntroductionView", new Hash {{"dailyChallenge", tileData.dailyMatch }, {"matchConfig", matchProperties}});
				
			break;
		}
		}
	}

	/// <summary>
	/// Energy is read before drinking, so the logged value is the level before the drink. With at
	/// least one bottle, one is drunk and the tour opens whatever the status is. The consumed event
	/// is logged only on Success. With no bottles, the side bar opens on the energy drink menu with
	/// Warning as the trigger.
	/// </summary>
	void consumeEnergyBottleAndProceedToTour()
	{
		int energyBottleCount = App.Instance().storeManager.energyManagerService.getCurrentUserEnergyDrinkCount();
		double currentUserEnergy = app.storeManager.energyManagerService.getCurrentUserEnergy();
		if (energyBottleCount > 0)
		{
			ConsumeEnergyDrinkStatus status = App.Instance().storeManager.energyManagerService.ConsumeEnergyDrink();
			if (status == ConsumeEnergyDrinkStatus.Success)
				GAManager.logEnergyWarningConsumed (currentTourId.ToString(), currentUserEnergy);
			tourTileClicked ();
		}
		else
		{
			GAManager.logEnergyWarningClickBuy (currentTourId.ToString(), currentUserEnergy);
			GameObject.Find("MenuSideBar").GetComponent<MenuSideBar>().openSideBarWithMenu (MenuSideBar.OpenSideBarWithMenuOptions.EnergyDrink, SideBarTrigger.Warning);
		}
	}

	void tourTileClicked()
	{
		// Level 1 or above opens the draw. Otherwise a locked overlay appears, and its training
		// action opens PracticeMenu through showView.
		if(currentTrainingLevel >= 1)
		{
			showAppropriateTourView();
		}
		else
		{
			TourLockedOverlay tourUnlockOverlay = TourLockedOverlay.create();
			tourUnlockOverlay.onShowTrainingMenu.addOnce(() => this.showView("PracticeMenu", app.storeManager.minVersionStore.isPracticeModeEnabled));
			tourUnlockOverlay.popUp.show ();
		}
	}

	/// <summary>
	/// Copies the challenge's id, title, opponent and venue, and takes the player from the
	/// logged-in account. It marks the match daily and token and lets the game type fill its own
	/// fields. It then wires the daily finish, whose score handler shares the same finish
	/// component.
	/// </summary>
	MatchConfig createDailyChallengeMatchConfig (DailyMatchChallenge dailyMatch)
	{
		MatchConfig matchConfig       = new MatchConfig();
		matchConfig.id                = dailyMatch.matchId;
		matchConfig.gameMode          = "daily";
		matchConfig.title             = dailyMatch.title;
		matchConfig.player            = app.storeManager.accountStore.isLoggedIn().toPlayerConfig ();
		matchConfig.opponent          = dailyMatch.opponent;
		matchConfig.isDaily           = true;
		matchConfig.isToken           = true;
		matchConfig.venue             = dailyMatch.venueConfig;

		dailyMatch.gameType.assign (matchConfig);
		
		matchConfig.celebrationLevel  = 1;
		matchConfig.finishSystem      = typeof (FinishDailySystem);
		matchConfig.finishComponent   = new FinishDaily ();
		matchConfig.postMatchScoreHandler = new PostDailyScoreHandler(app.storeManager, (FinishDaily)matchConfig.finishComponent);
		
		return matchConfig;
	}
	
	/// <summary>
	/// Builds the same shape as the daily config, with both flags false and the exhibition finish
	/// system, component and score handler.
	/// </summary>
	MatchConfig createExhibitionMatchConfig(ExhibitionMatch eventProperties)
	{
		MatchConfig matchConfig       = new MatchConfig();
		matchConfig.id                = eventProperties.matchId;
		matchConfig.gameMode          = "exhibition";
		matchConfig.title             = eventProperties.title;
		matchConfig.player            = app.storeManager.accountStore.isLoggedIn().toPlayerConfig ();
		matchConfig.opponent          = eventProperties.opponent;
		matchConfig.isDaily           = false;
		matchConfig.isToken           = false;
		
		matchConfig.venue             = eventProperties.venueConfig;

		
		eventProperties.gameType.assign (matchConfig);
		
		matchConfig.celebrationLevel  = 1;
		matchConfig.finishSystem      = typeof (FinishExhibitionSystem);
		matchConfig.finishComponent   = new FinishExhibition ();
		matchConfig.postMatchScoreHandler = new PostExhibitionScoreHandler(app.storeManager, (FinishExhibition)matchConfig.finishComponent);
		
		return matchConfig;
	}

	#region QuitGamePopup

	private void showQuitGamePopup()
	{
		if (quitgamePopup == null){
			quitgamePopup = OkContinue.create(true);
			// OK quits the application. Cancel only closes the popup.
			quitgamePopup.ok.addOnce(() => Application.Quit());
			string QUIT_GAME = StringsStore.Get("quitGame");
			string QUIT_MESSAGE = StringsStore.Get("quitMessage");
			string BUTTON_TITLE_OK = StringsStore.Get("ok");
			string BUTTON_TITLE_CANCEL = StringsStore.Get("cancel");
			
			quitgamePopup.show(QUIT_GAME, QUIT_MESSAGE, BUTTON_TITLE_OK,BUTTON_TITLE_CANCEL);
		}
		else
			quitgamePopup.hidePopup();
	}

	#endregion QuitGamePopup

	private void onTrainingProgressUpdate(bool success)
	{
		// Re-reads the level whatever success reports, so the tour gate uses the latest value.
		currentTrainingLevel = (int)app.storeManager.progressStore.getCurrentTrainingLevel();
	}
	
	private void showView(string viewId, bool isEnabled)
	{
		// When practice mode is enabled, the view replaces the menu. Otherwise the update screen
		// is pushed, with the view id as its data.
		if(isEnabled == true)
		{
			app.replaceView(viewId);
		}
		else
		{
			app.pushView("UpdateGame", viewId);
		}
	}

	private void redirectUrl (string url)
	{
		redirectUrl(url, null);
	}

	private void redirectUrl (string url, string defaultUrl)
	{
		// Only one fetch runs at a time. A call made while a fetcher exists returns at once.
		if(urlFetcher != null)
			return ;
		
		app.showServerWaitIndicator();
		urlFetcher = new RedirectUrlFetcher ();
		urlFetcher.complete.add (redirectComplete);
		urlFetcher.fetch (url, defaultUrl);
	}

	private void redirectComplete (string url)
	{
		// Hides the wait indicator, restarts the menu, and opens the URL only when it is
		// non-empty. Clearing the fetcher lets the next redirect run.
		app.hideServerWaitIndicator();
		start();
		urlFetcher.complete.remove(redirectComplete);
		if (!String.IsNullOrEmpty(url))
			Application.OpenURL (url);
		urlFetcher = null;
	}

	public override void postLoginhandler(SocialService selectedService, object obj)
	{
		// Unsubscribes from the controller without disposing it, shows achievements, and restarts
		// the menu.
		if(socialController != null)
		{
			socialController.onPostLogin.remove(postLoginhandler);
			socialController.onStart.remove(start);
			socialController.onStop.remove(stop);
		}

		App.Instance().storeManager.googlePlayService.showAchievments();

		App.Instance().hideServerWaitIndicator();
		start();
	}

	private void removeSocialControllerHandler()
	{
		// Unsubscribes first, then disposes the controller and clears the field, so later calls do
		// nothing.
		if(socialController != null)
		{
			socialController.onPostLogin.remove(postLoginhandler);
			socialController.onStart.remove(start);
			socialController.onStop.remove(stop);

			socialController.dispose();
			socialController = null;
		}
	}
	
	//Set the preferred training config as preferred for training
	private void setUserTrainingData()
	{
		STPlayer storePlayer = app.storeManager.accountStore.retrievePlayer();
		bool isFemale = storePlayer.avatar.female;
		
		//get practices
		List<MatchConfig> practiceMatches = app.storeManager.playersStore.retrieveModePlayer("practice", !isFemale?"youMale":"youFemale");
		//Find the 1st incomplete match
		BestResultPractice result = null;
		for(int i=0;i<practiceMatches.Count;i++)
		{
			result = app.storeManager.progressStore.retrievePractice(practiceMatches[i].id);
			
			Debug.Log(string.Format("setUserTrainingData. Id: {0} - Incomplete: {1}", practiceMatches[i].id, (result==null || (result!=null && !result.complete))));
			if(result == null || (result!=null && !result.complete))
			{
				currentTrainingMatchConfig = practiceMatches[i];
				FinishBase finish = null;
				currentTrainingMatchConfig.celebrationLevel = 1;
				finish = new FinishTraining();
				
				if(GameModes.isBoss(currentTrainingMatchConfig.id))
				{
					currentTrainingMatchConfig.finishSystem = typeof (FinishBossTrainingSystem);
					currentTrainingMatchConfig.postMatchScoreHandler = new PostBossPracticeScoreHandler(app.storeManager, (FinishTraining)finish);
				}
				else
				{
					currentTrainingMatchConfig.finishSystem = typeof (FinishTrainingSystem);
					currentTrainingMatchConfig.postMatchScoreHandler = new PostPracticeScoreHandler(app.storeManager, (FinishTraining)finish);
				}
				
				currentTrainingMatchConfig.finishComponent = finish;
				currentTrainingMatchConfig.pracometer = true;
				
				introPanel = PracticeIntroduction.createForMainMenu(practiceMatches[i]);
				introPanel.continued.add (playPracticeMatchClicked);
				break;
			}
		}
	}
	
	/// <summary>
	/// Walks the player's attribute-enhancing drill ids, using the male or female list to match the
	/// avatar, in order. It loads the first one with no result or an incomplete result into
	/// currentTrainingMatchConfig. When every drill is complete, the field keeps its earlier value.
	/// </summary>
	private void getNextAttributeEnhancingTrainingLevel()
	{
		STPlayer storePlayer = app.storeManager.accountStore.retrievePlayer();
		bool isFemale = storePlayer.avatar.female;
		
		List<string> attributeEnhancingMatches = app.storeManager.playersStore.retrieveAttributeEnhacingMatcheslist("practice", !isFemale ? "youMale" : "youFemale");
		int elementCount = 1;
		BestResultPractice result = null;
		for(int index=0; index<attributeEnhancingMatches.Count; index++)
		{
			if (GameModes.isIntermediate (attributeEnhancingMatches[index]) && GameModes.isTiming (attributeEnhancingMatches[index]))
			{
				elementCount = 7;
			}


			result = app.storeManager.progressStore.retrievePractice(attributeEnhancingMatches[index]);
			
			if(result == null || (result!=null && !result.complete))
			{
				currentTrainingMatchConfig = app.storeManager.playersStore.retrieveMatch(attributeEnhancingMatches[index]);
				break;
			}

			elementCount++;
		}
	}
	
	/// <summary>
	/// Any value other than the three targets, null included, does nothing.
	/// </summary>
	private void checkForPushNotificationSceneSwitch(){
		// The stored target is cleared as it is read, so it opens its view once (not again on the way back).
		string SceneAfterSplash = app.postSplashViewSetByPushNotificationHandler;
		app.postSplashViewSetByPushNotificationHandler = null;
		if(SceneAfterSplash == "dailyChallengeInfo"){
			playCurrentDailyChallengeMatch();
		} else if (SceneAfterSplash == "drawScreen"){
			playCurrentTourMatch();
		} else if (SceneAfterSplash == "friendRank"){	
			app.pushView("FriendsScene",new Hash());
		}
	}
	
	public override void playCurrentTrainingMatch(){
		// Does nothing unless menuItems found an unfinished drill.
		if(currentTrainingMatchConfig!=null)
		{
			configureTrainingMatch(app, currentTrainingMatchConfig);
			app.pushView("PracticeIntroduction", currentTrainingMatchConfig);
		}
	}

	/// <summary>Readies a drill to be played from its introduction: its finish, score handler and
	/// pracometer (a boss's own finish). The training menu readies its drills so too.</summary>
	public static void configureTrainingMatch(App app, MatchConfig currentTrainingMatchConfig){
		{
			currentTrainingMatchConfig.celebrationLevel = 1;
			FinishBase finish = new FinishTraining();
			
			if(GameModes.isBoss(currentTrainingMatchConfig.id))
			{   
				currentTrainingMatchConfig.finishSystem = typeof (FinishBossTrainingSystem);
				currentTrainingMatchConfig.postMatchScoreHandler = new PostBossPracticeScoreHandler(app.storeManager, (FinishTraining)finish);
			}
			else
			{
				currentTrainingMatchConfig.finishSystem = typeof (FinishTrainingSystem);
				currentTrainingMatchConfig.postMatchScoreHandler = new PostPracticeScoreHandler(app.storeManager, (FinishTraining)finish);
			}
			
			currentTrainingMatchConfig.finishComponent = finish;
			currentTrainingMatchConfig.pracometer = true;
		}
	}

	public override void playCurrentTourMatch()
	{
		// Uses the same energy gate as the tour tile, but does nothing at training level zero.
		if (currentTrainingLevel == 0) return;

		double currentUserEnergy = app.storeManager.energyManagerService.getCurrentUserEnergy();
		double minRecommendedEnergyToPlayTour = App.Instance().storeManager.configStore.retrieve ("minRecommendedEnergyToPlayTour");
		if (currentUserEnergy < minRecommendedEnergyToPlayTour)
		{
			if (energyWarningPopup == null)
			{
				energyWarningPopup = energyWarningPopupGO.GetComponent<EnergyWarningPopup>();
				energyWarningPopup.gameObject.SetActive(true);
				energyWarningPopup.initialize (currentTourId.ToString());
				energyWarningPopup.playButton.OnClick += tourTileClicked;
				energyWarningPopup.energyBuyButton.OnClick += consumeEnergyBottleAndProceedToTour;
			}
			else
			{
				energyWarningPopup.setDataAndShow (currentTourId.ToString());
			}
		}
		else
		{
			tourTileClicked();
		}
	}
	
	public override void playCurrentDailyChallengeMatch(){
		
		// Needs the challenge cached by menuItems and a non-zero level. Otherwise it does nothing.
		if(activeDailyChallenge != null &&
            this.currentTrainingLevel != 0)
		{
			MatchConfig matchProperties = createDailyChallengeMatchConfig(activeDailyChallenge);
			setBackgroundColour(activeDailyChallenge.backgroundColour);
			app.pushView("DailyIntroductionView", new Hash {{"dailyChallenge", activeDailyChallenge }, {"matchConfig", matchProperties}});
		}
		
	}
	
	private void playTutorialMatchClicked()
	{
		introPanel.continued.remove (playTutorialMatchClicked);
		currentTrainingMatchConfig.player  = app.storeManager.accountStore.playerAccount.toPlayerConfig();
		app.pushView(GameViewFactory.GameView (currentTrainingMatchConfig), currentTrainingMatchConfig);
		introPanel = null;		
	}

	private void playPracticeMatchClicked()
	{
		 // Unsubscribes itself, sets the player from the account, and pushes the game view that
		 // the factory picks for the drill.
		 introPanel.continued.remove (playPracticeMatchClicked);
		 currentTrainingMatchConfig.player  = app.storeManager.accountStore.playerAccount.toPlayerConfig();
		 app.pushView(GameViewFactory.GameView (currentTrainingMatchConfig), currentTrainingMatchConfig);
		 introPanel = null;
	}

	private void	onClickedDrinkBottle()
	{
		// Same side bar as the energy warning's buy path, but with MainMenu as the trigger.
		menuSideBar.openSideBarWithMenu (MenuSideBar.OpenSideBarWithMenuOptions.EnergyDrink, SideBarTrigger.MainMenu);
	}
}
