/*
 * Builds and holds the game's stores and services as public fields that callers reach through one
 * manager instance. init constructs them in dependency order, because many constructors take
 * instances built earlier or the manager itself. It also publishes the purchase manager and app
 * through static GAManager fields. dispose drops those references, and returnFromBackground
 * refreshes training on every resume but limits string and promo downloads to once per five
 * minutes.
 */
using System;

[Serializable]
public class StoreManager
{
	public StringsStoreSqlite stringsStore;
	
	public PlayersStore playersStore;
	
	public AccountStore accountStore;

	public PlayerLocalizedRankStore playerLocalizedRankStore;
	
	public PlayerTourRankStore playerTourRankStore;
	
	public EventsStore eventsStore;
	
	public TourStore tourStore;
	
	public ExhibitionMatchStore exhibitionMatchStore;
	
	public DailyStore dailyStore;
	
	public SettingsStore settingsStore;
	
	public ProgressStore progressStore;
	
	public PurchaseManager purchaseStore;
	
	public ConfigStore configStore;
	
	public CurrentMatchStore currentMatchStore;
	
	public AchievementService achievementService;
	
	public TrainingService trainingService;
	
	public AvatarService avatarService;
	
	public ResetTourService resetTourService;
	
	public BuildVersionService buildVersionService;
	
	public RankingService rankingService;
	
	public TrophyService trophyService;
	
	public TourService tourService;
	
	public ExhibtionService exhibitionService;
	
	public CoachService coachService;
	
	public CoachMessageService coachMessageService;
	
	public EnergyManagerService energyManagerService;
	
	public WildCardService wildCardService;
	
	public TokenService tokenService;

	public DailyService dailyService;
	
	public GameCenterService gameCenterService;
	
	public GooglePlayService googlePlayService;
	
	public FacebookService facebookService;

	public TwitterService twitterService;
	
	public OfflineSyncService offlineSyncService;
	
	public GarteNoService garteNoService;
	
	public IAPVerificationService iapVerificationService;
	
	public PushNotificationManager pushNotificationManager;
	
	public RewardVideoService rewardVideoService;
	
	public MatchConfigurator matchConfigurator;

	/// <summary>
	/// Millisecond timestamp of the last throttled refresh in returnFromBackground. Starting at
	/// int.MinValue makes the first call's difference far above 300000, so the first resume always
	/// refreshes.
	/// </summary>
	long updateTime;
	
	public PromoStore promoStore;
	
	public RatingStore ratingStore;
	
	public MinVersionStore minVersionStore;

	public StoreManager()
	{
		updateTime = int.MinValue;
	}
	
	/// <summary>
	/// Requires init to have run first, because promoStore, ratingStore and minVersionStore are
	/// dereferenced without null checks. Only those three get their own dispose call; every other
	/// field is simply set to null.
	/// </summary>
	public virtual void dispose()
	{
		stringsStore = null;
		playersStore = null;
		accountStore = null;
		playerLocalizedRankStore = null;
		playerTourRankStore = null;
		eventsStore = null;
		
		settingsStore = null;
		progressStore = null;
		
		purchaseStore = null;
		// Clears the static copy as well, so GAManager does not keep holding the purchase manager
		// once this instance drops it.
		GAManager.purchaseManager = null;
		
		configStore = null;
		
		currentMatchStore = null;
		
		promoStore.dispose();
		promoStore = null;
		ratingStore.dispose();
		ratingStore = null;
		minVersionStore.dispose();
		minVersionStore = null;
		achievementService = null;
		matchConfigurator = null;
		avatarService = null;
		resetTourService = null;
		buildVersionService = null;
		rankingService = null;
		trophyService = null;
		tourService = null;
		exhibitionService = null;
		coachService = null;
		coachMessageService = null;
		wildCardService = null;
		tokenService = null;
		offlineSyncService = null;
		garteNoService = null;
		iapVerificationService = null;
	}
	
	public virtual void init(App app)
	{
		// Database setup runs before any store is constructed.
		new DBScript().init();
		
		settingsStore = new SettingsStore();
		
		// The strings store is given the settings store, and settings are initialised before
		// strings.
		stringsStore = new StringsStoreSqlite(settingsStore);
		
		settingsStore.initialise();
		stringsStore.initialise();
		
		GAManager.app = app;
		
		playersStore = new PlayersStore(settingsStore);
		
		// Constructors that receive this can only read fields assigned above them; later fields
		// are still null at that point.
		configStore = new ConfigStore(this);
		accountStore = new AccountStore(this);		
		
		purchaseStore = new PurchaseManager(this);
		// Published immediately so that the stores built after this point can reach the purchase
		// manager through GAManager.
		GAManager.purchaseManager = purchaseStore;
		
		playerLocalizedRankStore = new PlayerLocalizedRankStore(this);
		playerTourRankStore = new PlayerTourRankStore(this);
		// accountStore and eventsStore must both exist before the daily, tour and exhibition
		// stores, which take them as arguments.
		eventsStore = new EventsStore(accountStore);
		dailyStore = new DailyStore(accountStore, eventsStore);
		tourStore = new TourStore(accountStore, eventsStore, this);
		exhibitionMatchStore = new ExhibitionMatchStore(accountStore, eventsStore, this);
		
		progressStore = new ProgressStore(accountStore, settingsStore);
		
		currentMatchStore = new CurrentMatchStore();
		
		trainingService = new TrainingService(progressStore, accountStore, playersStore);
		achievementService = new AchievementService();
		avatarService = new AvatarService();
		resetTourService = new ResetTourService(settingsStore);
		buildVersionService = new BuildVersionService(settingsStore);
		PurchaseStoreEncryptedDb purchaseStoreEncDb = null;
		// The cast throws InvalidCastException if getPurchaseStore returns any other type. Its
		// result is shared by the wild card and token services below.
		purchaseStoreEncDb = (PurchaseStoreEncryptedDb)purchaseStore.getPurchaseStore();
		tourService = new TourService(accountStore, settingsStore, tourStore, progressStore, achievementService);
		exhibitionService = new ExhibtionService(accountStore, settingsStore, exhibitionMatchStore, progressStore, achievementService);
		coachService = new CoachService(this);
		coachMessageService = new CoachMessageService(app);
		energyManagerService = new EnergyManagerService(settingsStore, accountStore, configStore);
		wildCardService = new WildCardService(settingsStore, purchaseStoreEncDb);
		tokenService = new TokenService(settingsStore, purchaseStoreEncDb);
		// The ranking service takes tourService, so it must be created after it.
		rankingService = new RankingService(settingsStore, tourService);
		dailyService = new DailyService(settingsStore, dailyStore, progressStore, currentMatchStore);
		trophyService = new TrophyService(settingsStore, accountStore);
		gameCenterService = new GameCenterService();
		googlePlayService = new GooglePlayService();
		facebookService = new FacebookService(settingsStore);
		twitterService = new TwitterService();
		offlineSyncService = new OfflineSyncService(app);
		garteNoService = new GarteNoService(this);
		iapVerificationService = new IAPVerificationService();
		matchConfigurator = new MatchConfigurator(app, this);
		promoStore = new PromoStore(settingsStore);
		ratingStore = new RatingStore(settingsStore);
		minVersionStore = new MinVersionStore(settingsStore);
		pushNotificationManager = new PushNotificationManager(app);
		rewardVideoService = new RewardVideoService(app);
	}
	
	public virtual void returnFromBackground()
	{
		// Training is refreshed on every resume while logged in, before the five-minute throttle
		// is checked.
		if (accountStore.isLoggedIn() && trainingService != null)
			trainingService.returnFromBackground();
		// Ticks are 100-nanosecond units, so dividing by 10000 gives milliseconds, and 300000 ms
		// is five minutes. For example, resuming 120000 ms after the last refresh returns here and
		// leaves updateTime unchanged.
		long nowTime = DateTime.Now.Ticks / 10000L;
		long diff = nowTime - updateTime;
		if (diff < 300000)
			return;
		// Set before the downloads run, so the next five-minute window is counted from this call.
		updateTime = nowTime;
		if (stringsStore != null)
		{
			stringsStore.checkLanguage();
			stringsStore.downloadLanguageIfDue();
		}
		if (promoStore != null)
			promoStore.downloadPromosIfDue();
	}
}
