/*
 * Builds colon-separated event names and sends them to GameAnalytics as design, business or error
 * events, through static methods that callers invoke as the game reaches each step. Most design
 * events start with a user segment taken from the shared purchaseManager. That segment is its own
 * segment string when non-empty, otherwise "Unpaid" or "Paid" depending on whether anything was
 * bought. The static purchaseManager and app fields are assigned from outside, and purchase
 * logging and login logging dereference them unchecked, so they must be set before those calls.
 * Several overloads forward to a fuller version, passing -1 or 0 when there is no value to report.
 */
using UnityEngine;
using System;

public static class GAManager {
  #region Accessors

  /// <summary>
  /// When purchaseManager is null this yields null, and concatenating null gives an empty string,
  /// so event names then begin with a bare colon, e.g. ":Training:Level-4:Start".
  /// </summary>
  private static string userSegment { 
    get {
      if(purchaseManager != null){
        if(!String.IsNullOrEmpty(purchaseManager.userSegment)){
          return purchaseManager.userSegment; }
        else if(!purchaseManager.hasPurchasedAnything()){
          return "Unpaid";
        } else {
          return "Paid"; }}
      return null;
    }}

  #endregion

  #region Variables

  public static PurchaseManager purchaseManager;
  public static App app;
  /// <summary>
  /// A zero-based round index selects the label; in the six-round list both index 5 and index 6
  /// give "F". An index past the end throws IndexOutOfRangeException.
  /// </summary>
  private static String[] roundNames6 = new String[] { "1", "2", "3", "QF", "SF", "F", "F" };
  private static String[] roundNames5 = new String[] { "1", "2", "QF", "SF", "F", "F" };

  #endregion

  #region Public Functions

  /// <summary>
  /// Tutorial events carry no user segment prefix.
  /// </summary>
  public static void logTutorialProgress(String matchId, String state){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial" + ":" + matchId + ":" + state);
  }

  /// <summary>
  /// The attempt count travels as the event's numeric value, e.g. matchId "m1" with won false sends
  /// "Tutorial:m1:Finished:Lose".
  /// </summary>
  public static void logTutorialFinished(String matchId, bool won, float attempts){
    String state = (won) ? "Won" : "Lose";
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial" + ":" + matchId + ":" + "Finished" + ":" + state, attempts);
  }

  public static void logTutorialState(String state) {
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial" + ":" + state);
  }

  /// <summary>
  /// With a paid user and levelId "4", state "Start", this sends "Paid:Training:Level-4:Start".
  /// </summary>
  public static void logTrainingProgress(String levelId, String state){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "Training" + ":" + "Level" + "-" + levelId + ":" + state);
  }

  public static void logTrainingProgress(String levelId, String state, float attempts){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "Training" + ":" + "Level" + "-" + levelId + ":" + state, attempts);
  }

  /// <summary>
  /// Only a total of exactly 5 rounds uses the five-round labels, and any other count uses the
  /// six-round list. So levelId 3 is "SF" for five rounds but "QF" for six.
  /// </summary>
  public static void logTourProgress(String matchId, int levelId, String state, int totalRounds){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "tournament" + "-" + matchId + ":" + "round" + "-" + (totalRounds != 5 ? roundNames6[levelId] : roundNames5[levelId]) + ":" + state);
  }

  /// <summary>
  /// Same name layout as the overload above, with the remaining tokens attached as the event value.
  /// </summary>
  public static void logTourProgress(String matchId, int levelId, String state, float remainingTokens, int totalRounds){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "tournament" + "-" + matchId + ":" + "round" + "-" + (totalRounds != 5 ? roundNames6[levelId] : roundNames5[levelId]) + ":" + state, remainingTokens);
  }

  public static void logSeasonProgress(int seasonId, String state){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "season" + "-" + seasonId.ToString() + ":" + state);
  }

  public static void logTournamentEvent(String matchId, String eventId){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "tournament" + "-" + matchId + ":" + eventId);
  }

  public static void logTournamentRankEvent(int rank){
    // The rank is appended with no separator, so rank 3 sends "Paid:achievedRank3".
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "achievedRank" + "" + rank.ToString());
  }

  public static void logPromotionBundle(String bundle, String status){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "Promotion" + ":" + bundle + ":" + status);
  }

  public static void logPurchase(String purchaseSource, String purchasedItemType, String inAppId){
    // -1 marks "no value", which the full overload skips because it only appends non-negative
    // values.
    logPurchase(purchaseSource, purchasedItemType, inAppId, -1);
  }

  /// <summary>
  /// The localized price is multiplied by 100 and rounded before the int cast, so a 4.99 product is
  /// sent as 499 rather than being cut down by truncation of a value just under a whole number.
  /// </summary>
  public static void logPurchase(String purchasedSource, String purchasedItemType, String inAppId, float value){
    // Reads purchaseManager with no null check, so it must be set before any purchase is logged.
    // The amount is given in cents.
    GameAnalyticsSDK.GameAnalytics.NewBusinessEvent(purchaseManager.getLocalizedProductCurrency(inAppId),
                                                    (int)Math.Round(purchaseManager.getLocalizedProductAmount(inAppId) * 100),
                                                    purchasedItemType,
                                                    inAppId,
                                                    purchasedSource);

    // Alongside the business event, a design event without a user segment records source and
    // product.
    String msg = "InApp" + ":" + purchasedItemType + ":" + purchasedSource + ":" + inAppId;

    // Zero passes this check and is appended, e.g. item type "Coins" and value 500 add
    // ":Coins-500".
    if(value >= 0){
      msg += ":" + purchasedItemType + "-" + value;
    }
    
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(msg);
  }

  /// <summary>
  /// The PurchaseState enum is written into the name through its ToString, normally the member
  /// name.
  /// </summary>
  public static void logPurchaseFailed(String purchasedItemType, String IapId, PurchaseManager.PurchaseState state){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("InApp" + ":" + purchasedItemType + ":" + "PurchaseFailed" + ":" + state + ":" + IapId);
  }

  public static void logPurchaseValidation(String gaKey){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("InApp" + ":" + "ServerValidation" + ":" + gaKey);
  }

  /// <summary>
  /// scoreType picks the round word; an unrecognised value leaves it empty. For example, scoreType
  /// "sets", gameLength 3 and eventType "Daily" give "Paid:Daily:3-Set:m7:Start", while an unknown
  /// type gives "Paid:Daily:3-:m7:Start".
  /// </summary>
  public static void logEventsProgress(String matchId, GameType gameType, String state, String eventType){
    String roundType = String.Empty;
    
    switch (gameType.scoreType) {
    case "sets":
      roundType = "Set";
      break;
    case "games":
      roundType = "Game";
      break;
    case "points":
      roundType = "Point";
      break;
    }
    
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + eventType + ":" + gameType.gameLength + "-" + roundType + ":" + matchId + ":" + state);
  }

  /// <summary>
  /// This wrapper and the two below differ only in the event type label passed on.
  /// </summary>
  public static void logLiveProgress(String matchId, GameType gameType, String state){
    logEventsProgress(matchId, gameType, state, "Challenge");
  }

  public static void logExhibitionProgress(String matchId, GameType gameType, String state){
    logEventsProgress(matchId, gameType, state, "Exhibition");
  }

  public static void logDailyProgress(String matchId, GameType gameType, String state){
    logEventsProgress(matchId, gameType, state, "Daily");
  }

  public static void logLoginEvent(String sourceScene, String service, String playerId){
    string state = String.Empty;

    // These two scenes are replaced by a view from app's history, so the login is credited to the
    // scene the player came from. As a result, the "Gartenologin" and "GarteNoCreateAccount"
    // cases below are reached only when that earlier view has one of those names as well.
    if (sourceScene == "GarteNoCreateAccount" || sourceScene == "Gartenologin") {
      sourceScene = app.getPreviousView (2);
    }

    // "AnonymousLogin" is reported as "ClubHouse" and "Login" as "LaunchScene", while the other
    // listed scenes keep their own names. Any unlisted scene returns here, so no event is sent at
    // all.
    switch(sourceScene){
      case "AnonymousLogin":
        state = "ClubHouse";
        break;
      case "Login":
        state = "LaunchScene";
        break;
      case "RankingScene":
        state = "RankingScene";
        break;
      case "FriendsScene":
        state = "FriendsScene";
        break;
      case "Gartenologin":
        state = "Gartenologin";
        break;
      case "GarteNoCreateAccount":
        state = "GarteNoCreateAccount";
        break;
      default:
        return;
    }

    // An anonymous login through a service "X" by an unpaid user sends "Unpaid:Login:ClubHouse:X";
    // playerId is not included.
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "Login" + ":" + state + ":" + service);
  }

  #endregion

  #region Error Events

  /// <summary>
  /// Both error methods also echo the text to the Unity console; this one and logCriticalError
  /// differ only in severity.
  /// </summary>
  public static void logError(String error){
    Debug.Log("Error sent to Game Analytics: " + error);
    GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, error);
  }
  
  public static void logCriticalError(String error){
    Debug.Log("Error critical sent to Game Analytics: " + error);
    GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, error);
  }

  public static void logCriticalError(String url, String response, String error){
    // Produces three labelled lines, with a null response or error shown as an empty field, e.g.
    // "URL: u\nRESPONSE: \nError: timeout".
    String errorToReport = String.Format("URL: {0}\nRESPONSE: {1}\nError: {2}", url, (response != null) ? response : String.Empty, (error != null) ? error : String.Empty);
    Debug.Log("Error critical sent to Game Analytics: " + errorToReport);
    GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, errorToReport);
  }

  public static void logError(String url, String response, String error){
    String errorToReport = String.Format("URL: {0}\nRESPONSE: {1}\nError: {2}", url, (response != null) ? response : String.Empty, (error != null) ? error : String.Empty);
    Debug.Log("Error sent to Game Analytics: " + errorToReport);
    GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, errorToReport);
  }

  #endregion

  #region Messaging Events

  /// <summary>
  /// -1 means no value, so only the base "segment:gaKey:EmailBuy" name is sent.
  /// </summary>
  public static void logPurchaseEmailClicked(String gaKey){
    logPurchaseEmailClicked(gaKey, -1);
  }

  public static void logPurchaseEmailClicked(String gaKey, double value){
    String message = userSegment + ":" + gaKey + ":" + "EmailBuy";
    // A non-negative value repeats the key with it, e.g. gaKey "Promo" and value 2 give
    // "Paid:Promo:EmailBuy:Promo-2".
    if(value >= 0){
      message = message + ":" + gaKey + "-" + value;
    }
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(message);
  }

  /// <summary>
  /// The energy warning events share one layout and differ only in the action word. The double is
  /// formatted with the current culture, so a fractional level may use a comma.
  /// </summary>
  public static void logEnergyWarningShown(String matchId, double energyLevel){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "Energy" + ":" + "WarningShown" + ":" + "tournament" + "-" + matchId + ":" + "Energy" + "-" + energyLevel);
  }

  public static void logEnergyWarningWait(String matchId, double energyLevel){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "Energy" + ":" + "WarningWait" + ":" + "tournament" + "-" + matchId + ":" + "Energy" + "-" + energyLevel);
  }

  public static void logEnergyWarningClickBuy(String matchId, double energyLevel){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "Energy" + ":" + "WarningBuy" + ":" + "tournament" + "-" + matchId + ":" + "Energy" + "-" + energyLevel);

  }

  /// <summary>
  /// Differs from logEnergyDrinkConsumedOnTour only by "-Warning" after the match id, e.g.
  /// "Paid:Energy:Consumed:tournament-m1-Warning:Energy-0.5".
  /// </summary>
  public static void logEnergyWarningConsumed(String matchId, double energyLevel){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "Energy" + ":" + "Consumed" + ":" + "tournament" + "-" + matchId + "-" + "Warning" + ":" + "Energy" + "-" + energyLevel);
  }

  public static void logEnergyDrinkConsumedOnTour(String matchId, double energyLevel){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "Energy" + ":" + "Consumed" + ":" + "tournament" + "-" + matchId + ":" + "Energy" + "-" + energyLevel);
  }

  public static void logEnergyAwarded(String reason, double drinksCount){
    // The drink count is narrowed to float to serve as the event value.
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "Energy" + ":" + "Awarded" + ":" + reason + ":" + "2.1.1", (float)drinksCount);
  }

  #endregion

  #region Other Events

  /// <summary>
  /// The screen key is joined to "VideoClicked" with a hyphen, e.g. "VideoClicked-Shop".
  /// </summary>
  public static void logRewardedVideoClicked(String matchId, double energyLevel, String gaKeyScreen){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "Energy" + ":" + "VideoClicked" + "-" + gaKeyScreen + ":" + "tournament" + "-" + matchId + ":" + "Energy" + "-" + energyLevel);
  }


  public static void logRewardedVideoResult(String gaKeyResult){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "Energy" + ":" + gaKeyResult);
  }

  public static void logInterstitial(String gaKeyResult){
    // 0 is sent as the value here, since the two-argument overload has no sentinel check.
    logInterstitial(gaKeyResult, 0);
  }


  public static void logInterstitial(String gaKeyResult, int secondsToComplete){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "Ads" + ":" + gaKeyResult, secondsToComplete);
  }

  public static void logAssetBundleLoader(String gaKey){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "AssetBundles" + ":" + gaKey);
  }

  public static void logAssetBundleLoaderStandard(String gaKey){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "AssetBundles" + ":" + "Standard" + ":" + gaKey);
  }

  public static void logRatingPrompt(String gaKey){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "RatingPrompt" + ":" + gaKey);
  }

  /// <summary>
  /// Shares the "Login" group with logLoginEvent, but the platform name and state are passed in
  /// directly.
  /// </summary>
  public static void logGameCenterAttempt(string gaPlatformCenter, String state){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent(userSegment + ":" + "Login" + ":" + gaPlatformCenter + ":" + state);
  }

  /// <summary>
  /// Startup and localisation events carry no user segment, so they do not depend on
  /// purchaseManager.
  /// </summary>
  public static void logStartupProcess(string state){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Startup" + ":" + state);
  }

  public static void logStartupProcess(string state1, string state2){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Startup" + ":" + state1 + ":" + state2);
  }

  public static void logLocalisation(string state, string systemLanguageCode){
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Localisation" + ":" + state + ":" + systemLanguageCode);
  }
  #endregion
}
