/*
 * Collects in one class the string keys under which settings, counters, timestamps, menu positions
 * and sync flags are saved and read. It also holds identifiers for equipment and coaches, field
 * names for ranking-table data, analytics labels and three integer qualifier codes. Every member
 * is a const, so it is implicitly static and read as Id.name. Its value is also copied into each
 * use at compile time, so code built against an older value keeps the older string until it is
 * rebuilt. The class has no methods and no mutable state, so no call order applies. The using
 * directive supplies SerializableAttribute from the System namespace.
 */
using System;

[Serializable]
public class Id
{
    // Settings keys
    public const string settingsVersion = "version";
    /// <summary>
    /// Const members belong to the type, not to instances, so an Id object holds no field data and
    /// serializing one stores nothing. A key's string value, not the member's name, identifies
    /// saved data. Renaming a member is therefore harmless, while editing its string leaves
    /// anything stored under the old string unread.
    /// </summary>
    public const string deviceId = "deviceId";
    public const string appLanguageIndex = "appLanguageIndex";
    public const string appLanguageDefaultSet = "appLanguageDefaultSet";
    public const string soundVolume = "soundVolume";
    public const string soundToggle = "soundToggle";
    public const string nameUpdationCompleted = "nameUpdationCompleted";
    public const string customizationCompleted = "customizationCompleted";
    public const string timesOpened = "timesOpened";
    // So that a match is played to complete onboarding after just customization and before s
    // asking for Facebook login
    public const string firstMatchPlayed = "firstMatchPlayed";
    public const string installDate = "installDate";
    public const string show2012Slams = "show2012Slams";
    /// <summary>
    /// The stored string is exhibitionEvent, which is shorter than the member name, so code that
    /// reads or writes this entry with a literal must use that exact text.
    /// </summary>
    public const string lastPlayedExhibitionEvent = "exhibitionEvent";
    public const string isEnergyImpactDisabled = "isEnergyImpactDisabled";

    public const string aiConfigStyle = "aiConfigStyle";
    public const string toursDownloadDisabled = "toursDownloadDisabled";
    public const string receivedUpdate = "receivedUpdate";
    /// <summary>
    /// freeDrinksOnUpdateFrom202, its Msg partner, freeDrinksOnUpdate and freeDrinksOnTourErase are
    /// four distinct strings. Each names its own entry, so setting one leaves the other three as
    /// they were.
    /// </summary>
    public const string freeDrinksOnUpdateFrom202 = "freeDrinksOnUpdateFrom202";
    public const string freeDrinksOnUpdateFrom202Msg = "freeDrinksOnUpdateFrom202Msg";
    public const string freeDrinksOnUpdate = "freeDrinksOnUpdate";
    public const string showFreeDrinksMessage = "showFreeDrinksMessage";
    public const string freeDrinksOnTourErase = "freeDrinksOnTourErase";
    public const string showFreeDrinksTourDrawMessage = "showFreeDrinksTourDrawMessage";

    //Track Tutorial completion using settings..0=no 1=yes
    public const string tutorialCompleted = "tutorialCompleted";
    /// <summary>
    /// This is a separate string from tutorialCompleted above, so the two states are stored and
    /// read independently of each other.
    /// </summary>
    public const string tutorialWelcomeShowed = "tutorialWelcomeShowed";
    //Track if do we need to launch tutorial anymore usig setting... 0=show trutorial . 1= directly take user to training
    public const string tutorialShowNotNeededAnymore = "tutorialShowNotNeededAnymore";

    //Track downloaded things
    public const string playersDownloaded = "playersDownloaded";
    /// <summary>
    /// Each downloaded item has its own distinct key, so one item can be recorded without touching
    /// the others.
    /// </summary>
    public const string configDownloaded = "configDownloaded";
    public const string languageDownloaded = "languageDownloaded";
    public const string promosDownloaded = "promosDownloaded";
    public const string menToursDownloaded = "menToursDownloaded";
    public const string womenToursDownloaded = "womenToursDownloaded";
    public const string exhibitionMatchesDownloaded = "exhibitionMatchesDownloaded";
    public const string friendsListDownloaded = "friendsListDownloaded";
    public const string minRecommendedPointsToPlayDC = "minRecommendedPointsToPlayDC";

    // Track the time when events are fetched
    public const string tourEventsFetchTimeStamp = "tourEventsFetchTimeStamp";
    /// <summary>
    /// These five timestamp keys are distinct strings. The class fixes only their names, not the
    /// format of the values stored under them.
    /// </summary>
    public const string dailyEventsFetchTimeStamp = "dailyEventsFetchTimeStamp";
    public const string nextDailyStartTime = "nextDailyStartTime";
    public const string liveEventsFetchTimeStamp = "liveEventsFetchTimeStamp";
    public const string liveEventResultsFetchTimeStamp = "liveEventResultsFetchTimeStamp";

    // Track the time when trophies are fetched
    public const string trophiesFetchTimeStamp = "trophiesFetchTimeStamp";
    // Track the count of new trophies
    public const string tourTrophiesCount = "tourTrophiesCount";
    /// <summary>
    /// The stored string has a lowercase t after "live", unlike the member name and
    /// tourTrophiesCount above. .NET string equality is ordinal and case-sensitive, so a key typed
    /// by hand must match this exact casing.
    /// </summary>
    public const string liveTrophiesCount = "livetrophiesCount";
    // Track the count of new trophies in Challenge-A-Friend
    public const string liveMatchesWonCount = "liveMatchesWonCount";
    public const string pastEventsScenePageNumber = "pastEventsScenePageNumber";
    public const string eventIdReplayed = "eventIdReplayed";


    // Track the time when fetched
    public const string tourRanksFetchTimeStamp = "tourRanksFetchTimeStamp";


    // Track tour points updated and updated only once and dont add it again if it is done
    public const string tourPointsUpdated = "tourPointsUpdated";

    // Rating specific
    public const string ratingComplete = "ratingComplete"; // time of rating
    /// <summary>
    /// These four keys are separate entries from ratingComplete above. The inline note on
    /// ratingComplete describes only that one key.
    /// </summary>
    public const string requestRatingIn = "requestRatingIn";
    public const string timesRatingShown = "timesRatingShown";
    public const string ratingsDownloaded = "ratingsDownloaded";
    public const string unpurchasedRatingShown = "unpurchasedRatingShown";

    public const string facebookLoginShown = "facebookLoginShown";
    public const string quickTutorialShown = "quickTutorialShown";
    public const string drawTransitionShown = "drawTransitionShown";
    public const string eventResultMessageShown = "eventResultMessageShown";

    public const string matchesPlayed = "matchesPlayed";
    public const string matchesWon = "matchesWon";
    public const string matchesLost = "matchesLost";
    // for tutorial only
    public const string forcePracometerInFirstMatches = "forcePracometerInFirstMatches";

    #region Menu Hierarchy Preferences
    /// <summary>
    /// Each of the nine menus in this region has its own distinct key, so a position stored for one
    /// menu never overwrites another's.
    /// </summary>
    public const string mainMenuPosition = "mainMenuPosition";
    public const string worldDomMenuPosition = "worldDomMenuPosition";
    /// <summary>
    /// This string begins with a capital P, unlike its neighbours. Because key comparison is
    /// case-sensitive, the capital is part of the key.
    /// </summary>
    public const string practiceMenuPosition = "PracticeMenuPosition";
    public const string clubMenuPosition = "clubMenuPosition";
    public const string storeMenuPosition = "storeMenuPosition";
    /// <summary>
    /// The string as written here is the key, and its spelling differs from the member name. It
    /// must stay character for character the same for previously stored positions to be found.
    /// </summary>
    public const string liveMenuPosition = "liveMenuPosiiton";
    public const string shoesMenuPosition = "shoesMenuPosition";
    public const string racquetMenuPosition = "racquetMenuPosition";
    public const string clothesMenuPosition = "clothesMenuPosition";
    #endregion

    // daily notification
    public const string dailyNewTrophyCount = "dailyNewTrophyCount";
    public const string dailyNewTrophyBest = "dailyNewTrophyBest";

    // friend challenge only

    public const string friendChallengesLastSync = "friendChallengesLastSync";

    // Grand Slam Store Menu Positions
    public const string slamAus2012MenuPosition = "slamAus2012MenuPosition";
    /// <summary>
    /// The slam position keys are twelve distinct strings: four for 2012 with no gender split, then
    /// four each for 2013 women and 2013 men. Another slam needs its own new constant, because no
    /// key is built from year or gender at run time.
    /// </summary>
    public const string slamFra2012MenuPosition = "slamFra2012MenuPosition";
    public const string slamEng2012MenuPosition = "slamEng2012MenuPosition";
    public const string slamUsa2012MenuPosition = "slamUsa2012MenuPosition";
    public const string slamAus2013WomenMenuPosition = "slamAus2013WomenMenuPosition";
    public const string slamFra2013WomenMenuPosition = "slamFra2013WomenMenuPosition";
    public const string slamEng2013WomenMenuPosition = "slamEng2013WomenMenuPosition";
    public const string slamUsa2013WomenMenuPosition = "slamUsa2013WomenMenuPosition";
    public const string slamAus2013MenMenuPosition = "slamAus2013MenMenuPosition";
    public const string slamFra2013MenMenuPosition = "slamFra2013MenMenuPosition";
    public const string slamEng2013MenMenuPosition = "slamEng2013MenMenuPosition";
    public const string slamUsa2013MenMenuPosition = "slamUsa2013MenMenuPosition";

    /// <summary>
    /// These are three distinct keys, so the last id of each kind is kept apart from the others.
    /// </summary>
    public const string lastRetentionLocalNotificationId = "lastRetentionLocalNotificationId";
    public const string lastFriendChallengeLocalNotificationId = "lastFriendChallengeLocalNotificationId";
    public const string lastFriendChallengeId = "lastFriendChallengeId";

    // ProStore Menu Positions
    public const string proStoreSlamsMenuPosition = "proStoreSlamsMenuPosition";
    /// <summary>
    /// These ProStore position keys differ from every menu key in the region above, so both sets of
    /// positions can be stored side by side.
    /// </summary>
    public const string proStoreRaquetsMenuPosition = "proStoreRaquetsMenuPosition";
    public const string proStoreWorldDomMenuPosition = "proStoreWorldDomMenuPosition";
    public const string proStoreBallsMenuPosition = "proStoreBallsMenuPosition";

    /// <summary>
    /// matchLoseCount and matchWinCount are different strings from matchesLost and matchesWon
    /// earlier in the class. Each pair names its own entries, so updating one pair leaves the other
    /// unchanged.
    /// </summary>
    public const string matchLoseCount = "matchLoseCount";
    public const string matchWinCount = "matchWinCount";
    public const string clubMenuVisitCount = "clubMenuVisitCount";

    public const string seasonNumber = "seasonNumber";

    public const string propackPromotion = "propackPromotion";
    /// <summary>
    /// Each pack promotion has its own key, and promotionTimesAllowedPerSession below is a further,
    /// separate entry.
    /// </summary>
    public const string elitePackPromotion = "elitePackPromotion";
    public const string dominatorPackPromotion = "dominatorPackPromotion";
    public const string beacherPackPromotion = "beacherPackPromotion";
    public const string promotionTimesAllowedPerSession = "promotionTimesAllowedPerSession";

    public const string challengePlayedCount = "challengePlayedCount";
    public const string tournamentPlayedCount = "tournamentPlayedCount";

    public const string showPromotionAd = "showPromotionAd";

    public const string exhibitionMatchCount = "exhibitionMatchCount";
    /// <summary>
    /// exhibitionMatchCount and dailyChallengeMatchCount are separate from the challengePlayedCount
    /// and tournamentPlayedCount keys just above.
    /// </summary>
    public const string dailyChallengeMatchCount = "dailyChallengeMatchCount";

    public const string buildURL = "buildURL";
    /// <summary>
    /// There are three minimum-version keys, one each for training, live and tour. Only their names
    /// are fixed here.
    /// </summary>
    public const string minVersionTraining = "minVersionTraining";
    public const string minVersionLive = "minVersionLive";
    public const string minVersionTour = "minVersionTour";

    // Energy
    public const string userEnergy = "userEnergy";
    /// <summary>
    /// With userEnergy above, this group holds seven distinct energy keys.
    /// rewardVideoEnergyRegenerateFactor further down is yet another key, separate from
    /// energyRegenerateFactor.
    /// </summary>
    public const string energyDepleteFactor = "energyDepleteFactor";
    public const string energyRegenerateFactor = "energyRegenerateFactor";
    public const string energyRegenerateWaitTime = "energyRegenerateWaitTime";
    public const string minRecommendedEnergyToPlayTour = "minRecommendedEnergyToPlayTour";
    public const string lastEnergyRegenerateTimeStamp = "lastEnergyRegenerateTimeStamp";
    public const string energyRegenerateRemainingTimeBeforeEnteringTour = "energyRegenerateRemainingTimeBeforeEnteringTour";

    public const string firstCoachAvailableEmailWait = "firstCoachAvailableEmailWait";
    public const string coachAvailableEmailWait = "coachAvailableEmailWait";

    /// <summary>
    /// These coach ids are display-style strings with capitals and, for Semi-pro, a hyphen. A
    /// comparison against them must match exactly. "Standard" is also the value of
    /// gaAssetBundlesStandard, so the two cannot be told apart by their strings.
    /// </summary>
    public const string standardCoachId = "Standard";
    public const string semiProCoachId = "Semi-pro";
    public const string proCoachId = "Pro";
    public const string expertCoachId = "Expert";


    // Notification
    public const string forfeitWaitTimeForInterstitialsSecs = "forfeitWaitTimeForInterstitialsSecs";

    /// <summary>
    /// The notification wait-time and disable keys are all distinct, so each timer or switch is
    /// stored on its own.
    /// </summary>
    public const string toursPlayedCountForPushNotifications = "toursPlayedCountForPushNotifications";
    public const string activeTournamentNotificationWaitTimeDays = "activeTournamentNotificationWaitTimeDays";
    public const string energyFullNotificationRepeatWaitTimeDays = "energyFullNotificationRepeatWaitTimeDays";
    public const string threeTournamentsNotificationWaitTimeDays = "threeTournamentsNotificationWaitTimeDays";
    public const string fourTournamentsNotificationWaitTimeDays = "fourTournamentsNotificationWaitTimeDays";
    public const string notificationsDisabledForTours = "notificationsDisabledForTours";
    public const string notificationsDisabledForEnergy = "notificationsDisabledForEnergy";

    /// <summary>
    /// Both values leave out the pn prefix that the member names carry, so any literal used in
    /// their place must be menuDeeplink or matchId exactly.
    /// </summary>
    public const string pnMenuDeeplink = "menuDeeplink";
    public const string pnMatchId = "matchId";

    public const string pushNotificationStatus = "pushNotificationStatus";

    /// <summary>
    /// The sync-required flag is its own key, separate from pushNotificationStatus above, so the
    /// status and the need to sync it are stored apart.
    /// </summary>
    public const string pushNotificationSyncRequired = "pushNotificationSyncRequired";

    public const string lastCoachMessageId = "lastCoachMessageId";

    // Tutorial messages
    public const string shouldShowResetGameMessage = "shouldShowResetGameMessage";
    /// <summary>
    /// Each tutorial message flag is stored separately, so clearing one leaves the others as they
    /// were.
    /// </summary>
    public const string shouldShowTrainingCompleteMessage = "shouldShowTrainingCompleteMessage";
    public const string shouldCheckRankChangeMessage = "shouldCheckRankChangeMessage";
    public const string shouldShowSeasonCompleteMessage = "shouldShowSeasonCompleteMessage";

    public const string shouldShowDailyChallengeMessage = "shouldShowDailyChallengeMessage";

    // Upsell
    public const string lostMatchesCounterForRacquetUpsellMessage = "lostMatchesCounterForRacquetUpsellMessage";
    public const string lostMatchesCounterForShoesUpsellMessage = "lostMatchesCounterForShoesUpsellMessage";
    public const string wonMatchesCounterForLoginMessage = "wonMatchesCounterForLoginMessage";

    // Rating prompt popup
    public const string canShowRatingPromptAfterSecondRound = "canShowRatingPromptAfterSecondRound";
    /// <summary>
    /// Ranks 20, 10 and 1 each get their own flag, and canShowRatingPromptAfterSecondRound is a
    /// fourth. Setting the flag for one rank does not affect the flags for the others.
    /// </summary>
    public const string shouldShowRatingPromptForRankAchieved20 = "shouldShowRatingPromptForRankAchieved20";
    public const string shouldShowRatingPromptForRankAchieved10 = "shouldShowRatingPromptForRankAchieved10";
    public const string shouldShowRatingPromptForRankAchieved1 = "shouldShowRatingPromptForRankAchieved1";

    // Reward Video
    public const string rewardVideoRequestTimeoutSecs = "rewardVideoRequestTimeoutSecs";
    public const string rewardVideoEnergyRegenerateFactor = "rewardVideoEnergyRegenerateFactor";
    public const string isRewardVideoShown = "isRewardVideoShown";

    // Show training progress msg
    public const string trainingProgress1Shown = "trainingProgress1Shown";
    /// <summary>
    /// There is one key per training progress message, numbered 1 to 3, so each message's shown
    /// state is kept separately.
    /// </summary>
    public const string trainingProgress2Shown = "trainingProgress2Shown";
    public const string trainingProgress3Shown = "trainingProgress3Shown";

    // GamePlay
    public const string showAttributeEnhancingTrainingLevel = "showAttributeEnhancingTrainingLevel";
    public const string unlockInitial7TrainingLevel = "unlockInitial7TrainingLevel";

    /// <summary>
    /// lastBallTime and currentBallCap are two separate entries and are kept apart from the energy
    /// keys earlier in the class.
    /// </summary>
    public const string lastBallTime = "lastBallTime";
    public const string currentBallCap = "currentBallCap";

    public const string worldDomWelcomeBonusGiven = "worldDomWelcomeBonusGiven";
    public const string slamsWelcomeBonusGiven = "slamsWelcomeBonusGiven";
    /// <summary>
    /// Each bonus flag is its own key, so granting one bonus is recorded without marking any other
    /// as given.
    /// </summary>
    public const string facebookLoginBonusGiven = "facebookLoginBonusGiven";
    public const string friendsChallengePurchasedBonusGiven = "friendsChallengePurchasedBonusGiven";
    public const string dailyChallengeLastRunDay = "dailyChallengeLastRunDay";
    public const string dailyChallengeRunCount = "dailyChallengeRunCount";

    // Equipment IDs
    // racquets
    public const string racquetStandard = "standard";
    /// <summary>
    /// Eight racquet ids are defined here. racquetStandard is lowercase "standard", which differs
    /// from the coach id "Standard" only by case, so a case-insensitive comparison would treat them
    /// as equal.
    /// </summary>
    public const string racquetSI135 = "sI135";
    public const string racquetCheetah = "cheetah";
    public const string racquetProPower = "proPower";
    public const string racquetProAccura = "proAccura";
    public const string racquetUltimaGS5 = "ultimaGS5";
    public const string racquetUltimaX900 = "ultimaX900";
    public const string racquetUltimaX900R = "ultimaX900R";
    // shoes
    public const string shoeStickBasic = "stickBasic";
    /// <summary>
    /// There are four shoe ids, each a distinct string beginning with "stick".
    /// </summary>
    public const string shoeStickReact = "stickReact";
    public const string shoeStickSpeed = "stickSpeed";
    public const string shoeStickResponders = "stickResponders";
    // clothes
    public const string clothesStandard = "M_F_standard";

    // Match-History key
    public const string hasPlayedTraining = "hasPlayedTraining";
    /// <summary>
    /// One key per game mode, each naming a separate stored entry.
    /// </summary>
    public const string hasPlayedTour = "hasPlayedTour";
    public const string hasPlayedLive = "hasPlayedLive";
    public const string hasPlayedExhibition = "hasPlayedExhibition";
    public const string hasPlayedDaily = "hasPlayedDaily";

    // Player Profile
    public const string displayName = "displayName";
    public const string firstName = "firstName";
    public const string lastName = "lastName";
    public const string playerId = "playerId";
    public const string trophy = "trophy";
    /// <summary>
    /// playerGender and the appearance key sex below are different strings, so they name two
    /// separate entries.
    /// </summary>
    public const string playerGender = "playerGender";

    // Player Profile Apperance
    public const string sex = "sex";
    public const string handed = "handed";
    public const string backhandHands = "backhandHands";
    public const string hairStyle = "hairStyle";
    public const string headGear = "headGear";
    public const string skinColour = "skinColour";
    public const string hairColour = "hairColour";
    public const string hatColour = "hatColour";
    public const string kitColour = "kitColour";
    public const string kitSecondaryColour = "kitSecondaryColour";
    public const string racquet = "racquet";
    public const string shoes = "shoes";
    public const string clothes = "clothes";

    // Ranking Table
    public const string typeRankingTable = "type";
    /// <summary>
    /// This value is "displayName", the same string as the displayName profile key above, so the
    /// two members are interchangeable wherever only the string is compared.
    /// </summary>
    public const string displayNameRankingTable = "displayName";
    /// <summary>
    /// The value is "playerid" with a lowercase i, which differs from the playerId profile key only
    /// by case, so the two name separate fields under case-sensitive lookup.
    /// </summary>
    public const string playerIdRankingTable = "playerid";
    public const string rankRankingTable = "rank";
    public const string pointsRankingTable = "points";
    public const string regionRankingTable = "regionName";
    public const string weekRankingTable = "week";
    /// <summary>
    /// currentRank and previousRank hold the short strings current and previous, which are distinct
    /// from every rank or week key above.
    /// </summary>
    public const string currentRank = "current";
    public const string previousRank = "previous";

    // Qualifier Status
    public const int qualifierNone = 0;
    /// <summary>
    /// These are the only integer constants in the class. qualifierNone is 0, the default value of
    /// an int, so an int field that was never assigned reads as qualifierNone. qualifier1 and
    /// qualifier2 follow as 1 and 2.
    /// </summary>
    public const int qualifier1 = 1;
    public const int qualifier2 = 2;

    // Connections
    public const string following = "following";
    /// <summary>
    /// following and followers differ by one letter but are distinct strings.
    /// </summary>
    public const string followers = "followers";

    // Flurry Analytics Constants

    public const string flurryLogged_in = "Logged_in";
    public const string flurryLogged_out = "Logged_out";
    /// <summary>
    /// Unlike its neighbours, this value is lowercase and contains a space, so it must be matched
    /// exactly as written.
    /// </summary>
    public const string flurryLoginCancelled = "login cancelled";
    public const string flurryCreated_GarteNo_account = "Created_GarteNo_account";
    public const string flurryLogin_error = "Login_error";
    public const string flurryAnonymous_User = "Anonymous_User";
    public const string flurryTwitter_share_match = "Twitter_share_match";
    public const string flurryFB_share_match = "FB_share_match";
    public const string flurryFB_share_trophy = "FB_share_trophy";
    public const string flurryTwitter_share_trophy = "Twitter_share_trophy";

    public const string flurryService = "Service";
    /// <summary>
    /// The values here are capitalised words, and "Game Mode" contains a space.
    /// </summary>
    public const string flurryGameMode = "Game Mode";
    public const string flurryResult = "Result";

    /// <summary>
    /// These mode labels are lowercase. flurryDaily and flurryExhibition share their strings with
    /// the daily and exhibition keys near the end of the class.
    /// </summary>
    public const string flurryWin = "win";
    public const string flurryLose = "lose";
    public const string flurryTour = "tour";
    public const string flurryTraining = "training";
    public const string flurryDaily = "daily";
    public const string flurryExhibition = "exhibition";
    public const string flurryChangeNameScreen = "changeName";
    public const string flurryError = "Error";
    public const string flurryHow = "How";

    public const string flurryClubHouse = "clubhouse";
    public const string flurrySideMenu = "SideMenu";
    public const string flurryMainMenu = "main menu";

    // Tour Ranking
    public const string currentTourWeek = "currentTourWeek";

    public const string lastFetchedTourRankWeek = "lastFetchedTourRankWeek";
    public const string lastFetchedLocalizedRankWeek = "lastFetchedLocalizedRankWeek";
    public const string lastViewedRankWeekOverlay = "lastViewedRankWeekOverlay";
    public const string lastUpdatedWeeklyRank = "lastUpdatedWeeklyRank";

    public const string gpgLoginId = "gpgLoginId";
    public const string gpgLoginName = "gpgLoginName";

    public const string gcLoginId = "gcLoginId";
    public const string gcLoginName = "gcLoginName";

    /// <summary>
    /// The separator is a single colon, one character long.
    /// </summary>
    public const string gaSeparator = ":";

    public const string gaPaid = "Paid";
    public const string gaUnpaid = "Unpaid";

    public const string gaInAppEvent = "InApp";

    /// <summary>
    /// Unlike most labels in this group, this value repeats the member name, including its ga
    /// prefix.
    /// </summary>
    public const string gaMode = "gaMode";
    public const string gaPreMatch = "PreMatch";
    public const string gaClubHouse = "ClubHouse";
    public const string gaSideMenu = "SideMenu";
    public const string gaMainMenu = "MainMenu";
    public const string gaChangeNameScreen = "ChangeName";
    public const string gaTrainingMenu = "TrainingMenu";
    public const string gaWildCard = "WildCard";
    public const string gaClothes = "Clothes";
    public const string gaRacquet = "Racquet";
    public const string gaEnergy = "Energy";
    public const string gaPurchaseFailed = "PurchaseFailed";
    public const string gaPurchaseValidation = "ServerValidation";
    public const string gaPurchaseValidationStart = "Start";
    public const string gaPurchaseValidationSuccess = "Success";
    /// <summary>
    /// Failed and Failure are different strings, so each labels its own outcome. "Start", "Success"
    /// and "Error" are also used by other members, such as gaAssetBundlesStart and flurryError.
    /// </summary>
    public const string gaPurchaseValidationFailed = "Failed";
    public const string gaPurchaseValidationFailure = "Failure";
    public const string gaPurchaseValidationError = "Error";
    public const string gaAwarded = "Awarded";
    public const string gaUpdateOldUsers = "gaUpdateOldUsers";
    public const string gaUpdate = "Update";
    public const string gaConsumed = "Consumed";
    public const string gaWarning = "Warning";
    public const string gaWarningShown = "WarningShown";
    public const string gaWarningWait = "WarningWait";
    public const string gaWarningBuy = "WarningBuy";
    public const string gaWait = "Wait";
    public const string gaCoach = "Coach";
    public const string gaPromotion = "Promotion";
    public const string gaShoes = "Shoes";
    public const string gaTraining = "Training";
    public const string gaLevel = "Level";
    /// <summary>
    /// These labels are lowercase, so "start" here differs under case-sensitive comparison from the
    /// capitalised "Start" in gaPurchaseValidationStart.
    /// </summary>
    public const string gaRound = "round";
    public const string gaStart = "start";
    public const string gaEnd = "end";
    public const string gaForfeit = "forfeit";
    public const string gaFail = "fail";
    public const string gaReplay = "replay";
    public const string gaTour = "tournament";
    /// <summary>
    /// The value is "Challenge", not a word taken from the member name.
    /// </summary>
    public const string gaLive = "Challenge";
    public const string gaAnonymous = "Anonymous";
    public const string gaSeason = "season";
    public const string gaPurchaseWildcardOrTokens = "purchaseWildcardOrTokens";
    public const string gaConsumeWildCardShown = "consumeWildCardShown";

    public const string gaRewardedVideoClicked = "VideoClicked";
    public const string gaRewardedVideoPlayed = "VideoPlayed";
    public const string gaRewardedVideoNotAvailable = "VideoNotAvailable";
    public const string gaRewardedVideoError = "VideoError";

    public const string gaUpsell = "Upsell";
    public const string gaExhibition = "Exhibition";
    public const string gaDaily = "Daily";
    public const string gaEmail = "Email";
    public const string gaEmailBuy = "EmailBuy";
    public const string gaAchievedRank = "achievedRank";
    public const string gaAds = "Ads";
    /// <summary>
    /// Each interstitial label is a distinct string that begins with "Interstitial_", which keeps
    /// these labels apart from the other ad and video labels.
    /// </summary>
    public const string gaInterstitial_Request_PrepareAd = "Interstitial_RequestAd";
    public const string gaInterstitial_Request_Success = "Interstitial_RequestSuccess";
    public const string gaInterstitial_Request_Failed = "Interstitial_RequestFailed";
    public const string gaInterstitial_Request_BlockedRamping = "Interstitial_BlockedRamping";
    public const string gaInterstitial_Request_TimeoutUsed = "Interstitial_TimeoutUsed";
    public const string gaInterstitial_Request_TimeoutExpired = "Interstitial_TimeoutExpired";
    public const string gaInterstitial_Request_NotUsedAppQuit = "Interstitial_NotUsedAppQuit";
    public const string gaInterstitial_Expired = "Interstitial_Expired";
    public const string gaInterstitial_Show_Request = "Interstitial_Show_Request";
    public const string gaInterstitial_Show_Success = "Interstitial_Show_Success";
    public const string gaInterstitial_Show_Failed = "Interstitial_Show_Failed";
    public const string gaInterstitial_Show_FailedNotReady = "Interstitial_Show_FailedNotReady";
    public const string gaInterstitial_Show_FailedExpired = "Interstitial_Show_FailedExpired";
    // Asset bundle
    public const string gaAssetBundles = "AssetBundles";
    /// <summary>
    /// Apart from "Standard", these asset bundle labels are the same strings as the purchase
    /// validation labels above: Start, Success and Failed.
    /// </summary>
    public const string gaAssetBundlesStandard = "Standard";
    public const string gaAssetBundlesStart = "Start";
    public const string gaAssetBundlesSuccess = "Success";
    public const string gaAssetBundlesFailed = "Failed";

    // Rating Prompt
    public const string gaRatingPrompt = "RatingPrompt";
    public const string gaRatingPromptShow = "Show";
    public const string gaRatingPromptClosed = "Closed";
    public const string gaRatingPromptYes = "Yes";
    public const string gaRatingPromptNo = "No";
    public const string gaRatingPromptRateNow = "RateNow";
    public const string gaRatingPromptFeedback = "Feedback";

    // Auto Login
    public const string gaLogin = "Login";
    public const string gaLoginGameCenter = "GameCenter";
    public const string gaLoginGoogle = "Google";
    public const string gaLoginAutoStart = "AutoStart";
    public const string gaLoginAutoError = "AutoError";
    public const string gaLoginAutoSuccess = "AutoSuccess";
    public const string gaLoginAutoSuccessConflict = "AutoSuccessConflict";
    public const string gaLoginPlatformCenterAttempt = "Attempt";
    public const string gaLoginPlatformCenterResult = "Result";
    public const string gaLoginPlatformCenterAttemptDenied = "AttemptDenied";

    // Startup
    public const string gaStartup = "Startup";
    public const string gaSplashStarted = "SplashShow";
    public const string gaSplashCompleted = "SplashCompleted";

    // Tutorial
    public const string gaTutorial = "Tutorial";
    /// <summary>
    /// The tutorial labels are distinct within this group. TutorialsNotFound is declared without
    /// the ga prefix, so it is referenced as Id.TutorialsNotFound.
    /// </summary>
    public const string gaTutorialSkipped = "Skipped";
    public const string gaTutorialNotFound = "NotFound";
    public const string gaTutorialLoading = "Loading";
    public const string gaTutorialLoaded = "Loaded";
    public const string gaTutorialFinished = "Finished";
    public const string gaTutorialWon = "Won";
    public const string gaTutorialLose = "Lose";
    public const string gaTutorialCompleted = "Completed";
    public const string gaTrainingsNotFound = "TrainingsNotFound";
    public const string TutorialsNotFound = "TutorialsNotFound";
    public const string gaTrainingsSkipped = "TrainingsSkipped";

    // Localisation
    public const string gaLocalisation = "Localisation";
    public const string gaLanguageSupported = "LanguageSupported";
    public const string gaLanguageNotSupported = "LanguageNotSupported";
    public const string gaVersionUpgraded = "VersionUpgraded";
    public const string gaPromotionOpened = "Opened";
    public const string gaPromotionClosed = "Closed";
    public const string gaPromotionBuy = "Buy";
    /// <summary>
    /// The value is "TourDrawErased", so the stored text is longer than the member name.
    /// </summary>
    public const string gaTourDraw = "TourDrawErased";
    public const string gaTourDrawErasedAfterDownload = "TourDrawErasedAfterDownload";
    public const string gaPlayerIdsFixed = "PlayerIdsFixed";
    public const string gaPlayerIdsFixedAfterDownload = "PlayerIdsFixedAfterDownload";
    public const string gaGenderFixed = "GenderFixed";
    public const string gaToursDownloadDisabled = "ToursDownloadDisabled";

    // Dont Change these keys since these are prefs keys
    public const string tokenKey = "TokensForTournament";
    /// <summary>
    /// tokenKey and wildCardKey hold the stored token and wildcard entries. Their sync flags below
    /// use separate strings.
    /// </summary>
    public const string wildCardKey = "WildCardsForTournament";

    /// <summary>
    /// Each sync flag is its own key, so the token and wildcard syncs are tracked independently.
    /// </summary>
    public const string tokenSyncRequired = "TokenSyncRequired";
    public const string wildCardSyncRequired = "WildCardSyncRequired";

    /// <summary>
    /// The compensated and compensation-requested flags are distinct keys, so the two states are
    /// stored separately.
    /// </summary>
    public const string tokensAndWildCardCompensated = "tokensAndWildCardCompensated";
    public const string tokensAndWildCardCompensationRequested = "tokensAndWildCardCompensationRequested";
    public const string resetTourSyncRequired = "resetTourSyncRequired";

    // Used to repalce the players for 5 round tours only
    public const string opponentsUsedIn5RoundedTours = "opponentsUsedIn5RoundedTours";

    // Energy Drink Sync
    public const string energyDrinkKey = "energyDrinkKey";
    /// <summary>
    /// The energy drink value and its sync flag are two separate entries.
    /// </summary>
    public const string isEnergyDrinksSyncRequired = "isEnergyDrinksSyncRequired";

    // Avatar sync
    public const string isCoachSyncRequired = "isCoachSyncRequired";

    // User Connect
    public const string facebookLogoutInProgress = "facebookLogoutInProgress";
    /// <summary>
    /// The logout-in-progress flag and the login flag are distinct keys, so each can be set or
    /// cleared without touching the other.
    /// </summary>
    public const string isFacebookLogin = "isFacebookLogin";

    // Daily
    public const string daily = "daily";
    /// <summary>
    /// daily and exhibition hold the same strings as flurryDaily and flurryExhibition above, so
    /// those pairs cannot be told apart by their strings.
    /// </summary>
    public const string exhibition = "exhibition";

    // Resetting player to handle crash, while resetting player
    public const string resetInProgress = "resetInProgress";

    // User Build Version Id
    public const string userBuildVersion = "userBuildVersion";
    /// <summary>
    /// The version and its sync flag are distinct entries. installedVersion and
    /// shouldClearOldPromos, below, are further keys of their own.
    /// </summary>
    public const string userBuildVersionSyncRequired = "userBuildVersionSyncRequired";

    // installedVersion
    public const string installedVersion = "installedVersion";

    // Promotions
    public const string shouldClearOldPromos = "shouldClearOldPromos";
}
