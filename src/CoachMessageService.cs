/*
 * Turns flags in the settings store into coach messages shown as email popups. Each check method
 * reads a flag (or, for rank changes, the two newest tour results), picks a message either from
 * the config store by a formatted id or built in place, shows it through showEmailPopup and resets
 * the flag, so a message appears once per time the flag is set. showEmailPopup resolves the action
 * and text, fills %%NUM%% placeholders for some ids and creates the popup with the current coach's
 * name and the player's name. newCoachMessageAvailable is raised when a new lastCoachMessageId is
 * stored through the dispatching variant.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CoachMessageService
{
	/// <summary>
	/// Carries no payload; the new id itself lives only in the settings store under
	/// lastCoachMessageId.
	/// </summary>
	public Signal0 newCoachMessageAvailable;

	private App app;

	public CoachMessageService (App app) {
		newCoachMessageAvailable = new Signal0();
		
		this.app = app;
	}

	//update lastCoachMessageId
	public virtual void updateCoachMessageId (double updatedMessageId)
	{	
		// Stores the id without notifying listeners; checkForLastCoachMessage picks it up later
		// and resets it to 0.
		app.storeManager.settingsStore.store("lastCoachMessageId", updatedMessageId);
	}

	//Dispatch messagePopup
	public virtual void updateCoachMessageIdAndDispatchListeners (double updatedMessageId)
	{	
		app.storeManager.settingsStore.store("lastCoachMessageId", updatedMessageId);
		// The store comes first so listeners reacting to the signal already find the new id.
		newCoachMessageAvailable.dispatch();
	}

	public virtual void checkForTrainingCompleteMessage ()
	{
		// TutorialSeason, TrainingStep 5, LevelIndex 4 end tutorial completeMessage
		if ( app.storeManager.settingsStore.retrieve("shouldShowTrainingCompleteMessage") == 1)
		{
			// Config ids are built as Coach_message_ plus the enum's numeric value converted to
			// double, so a value of 7 gives Coach_message_7.
			CoachMessage coachMessage = app.storeManager.configStore.retrieveCoachMessageByMessageId(
																			 String.Format("Coach_message_{0}",
			                                                         		 Convert.ToDouble(CoachMessages.EndInitialTrainingNewUser))
			                                                         		 );
			
			showEmailPopup(coachMessage);
			
			CoachMessage coachMessage2 = app.storeManager.configStore.retrieveCoachMessageByMessageId(
																			 String.Format("Coach_message_{0}",
			                                                         		 Convert.ToDouble(CoachMessages.FreeEnergyDrink))
			                                                         );
			
			// A second popup follows the first, then one energy drink is awarded; the flag is
			// cleared only after all three steps.
			showEmailPopup(coachMessage2);
			app.storeManager.energyManagerService.AwardEnergyDrinks(1);
			
			app.storeManager.settingsStore.store("shouldShowTrainingCompleteMessage", 0);
	       	
	        // Logs the start of the season number stored in settings, cast from the store's
	        // numeric value to int.
	        GAManager.logSeasonProgress((int)app.storeManager.settingsStore.retrieve("seasonNumber"), "start");
			
		}
	}


	public virtual void checkForWelcomeMessage ()
	{
		CoachMessage coachMessage = null;

		if ( app.storeManager.settingsStore.retrieve("tutorialShowNotNeededAnymore") == 1)
		{

			// Cleared before the popup is shown, unlike the training check, which clears its flag
			// last.
			app.storeManager.settingsStore.store("tutorialShowNotNeededAnymore", 0);

			// Built in place rather than taken from the config store; forced with no close button,
			// and its TUTORIAL action passes through showEmailPopup unchanged.
			CoachMessage tNNAMessage = new CoachMessage();
			tNNAMessage.id = "tutorialNotNeededAnymore";
			tNNAMessage.action = EmailActions.TUTORIAL.ToString();
			tNNAMessage.forced = true;
			tNNAMessage.closeButton = false;
	       	showEmailPopup(tNNAMessage);


	       	GAManager.logSeasonProgress((int)app.storeManager.settingsStore.retrieve("seasonNumber"), "start");
			
		}

		// 1) EU Upgrading from 2.0.2 (gets free energy)
		if (app.storeManager.settingsStore.retrieve("freeDrinksOnUpdateFrom202Msg") == 1)
		{
			// The three upgrade and tour-draw checks are independent, so one call can show several
			// popups when more than one flag is set.
			CoachMessage eUUMessage = new CoachMessage();
			eUUMessage.id = "EnergyUpgradingUser";
			eUUMessage.action = EmailActions.NONE.ToString();
			eUUMessage.forced = true;
			eUUMessage.closeButton = true;

			// This flag is reset after its popup, the next two before theirs.
			showEmailPopup(eUUMessage);

			app.storeManager.settingsStore.store("freeDrinksOnUpdateFrom202Msg", 0);
		}

		// 2) EU Upgrade (gets free energy)
		if ( app.storeManager.settingsStore.retrieve("showFreeDrinksMessage") == 1)
		{
			app.storeManager.settingsStore.store("showFreeDrinksMessage", 0);

			CoachMessage fDOUM = new CoachMessage();
			fDOUM.id = "freeDrinksOnUpdateMsg";
			fDOUM.action = EmailActions.NONE.ToString();
			fDOUM.forced = true;
			fDOUM.closeButton = true;

			// showEmailPopup replaces %%NUM%% in this message's text with the config value
			// freeDrinksOnUpdate.
			showEmailPopup(fDOUM);
		}
		
		// 3) TOUR Draw
		if ( app.storeManager.settingsStore.retrieve("showFreeDrinksTourDrawMessage") == 1)
		{
			app.storeManager.settingsStore.store("showFreeDrinksTourDrawMessage", 0);

			CoachMessage fDOTDM = new CoachMessage();
			fDOTDM.id = "freeDrinksOnTourDrawMsg";
			fDOTDM.action = EmailActions.NONE.ToString();
			fDOTDM.forced = true;
			fDOTDM.closeButton = true;

			// Its text gets %%NUM%% from the config value freeDrinksOnTourErase.
			showEmailPopup(fDOTDM);
		}
	}

	/// <summary>
	/// Picks at most one rating milestone per call and clears only that milestone's flag. Example:
	/// rank 1 with only the rank-10 flag set fails the first test, then matches rank &lt;= 10, so
	/// the prompt shows and the rank-20 flag stays set for later.
	/// </summary>
	private void checkForRatingPopup(int currentUserRank) {
		bool shouldShowRatingPopup = false;

		// the order of checks here matters because there is that "rank <= 10"
		if (currentUserRank == 1 && app.storeManager.settingsStore.retrieve("shouldShowRatingPromptForRankAchieved1") == 1) {
			shouldShowRatingPopup = true;
			app.storeManager.settingsStore.store("shouldShowRatingPromptForRankAchieved1", 0);

		} else if (currentUserRank <= 10 && app.storeManager.settingsStore.retrieve("shouldShowRatingPromptForRankAchieved10") == 1) {
			shouldShowRatingPopup = true;
			app.storeManager.settingsStore.store("shouldShowRatingPromptForRankAchieved10", 0);
		} else if (currentUserRank <= 20 && app.storeManager.settingsStore.retrieve("shouldShowRatingPromptForRankAchieved20") == 1) {
			shouldShowRatingPopup = true;
			app.storeManager.settingsStore.store("shouldShowRatingPromptForRankAchieved20", 0);
		}

		if (shouldShowRatingPopup) {
			app.checkAndDisplayRatingPrompt();
		}
	}

	public virtual void checkForRankChangeMessage()
	{
		if (app.storeManager.settingsStore.retrieve("shouldCheckRankChangeMessage") == 1)
		{
			// Index 0 is read as the current result and index 1 as the previous one.
			List<TournamentResult> stats = app.storeManager.progressStore.getPlayerCurrentTourStats();
			
			// The <= 1 are just a sanity check, because the early range of checkpoints where the rank is approximate can trigger too early, even while results not stored.
			if (stats != null && stats.Count > 1)
			{
				int currentRank = (stats[0].rank);
				int lastRank = (stats[1].rank);
				
				CoachMessage coachMessageData = null;
				
				// A smaller number is a better rank, so this branch is a climb. Tiers are tested
				// in order: reaching 1 wins over crossing 32, which wins over crossing 45.
				// Example: 50 to 40 crosses 45 and shows AccessTour45; 50 to 30 shows
				// AccessTour32; 20 to 15 crosses nothing and shows RankingIncrease.
				if (currentRank < lastRank)
				{   
				    // Rating milestones are checked only when the network is available; an offline
				    // climb leaves their flags set for a later climb.
				    if (NetAvailabiltyService.isAvailable()) {
				        checkForRatingPopup(currentRank);
				    }

					if (currentRank == 1)
					{
						// highest rank available up
						coachMessageData = app.storeManager.configStore.retrieveCoachMessageByMessageId(
						                                                             String.Format("Coach_message_{0}",
						                                                               Convert.ToDouble(CoachMessages.AchievedTopRank))
						                                                               );
						showEmailPopup(coachMessageData); 
					}
					else if (currentRank <= 32 && lastRank > 32)
					{
						// first time in top 32
						// 3_2
						coachMessageData = app.storeManager.configStore.retrieveCoachMessageByMessageId(
						                                                             String.Format("Coach_message_{0}",
						                                                               Convert.ToDouble(CoachMessages.AccessTour32))
						                                                               );
						showEmailPopup(coachMessageData);
					}
					else if (currentRank <= 45 && lastRank > 45)
					{
						// first time in top 45
						// 4_5
						coachMessageData = app.storeManager.configStore.retrieveCoachMessageByMessageId(
						                                                             String.Format("Coach_message_{0}",
						                                                               Convert.ToDouble(CoachMessages.AccessTour45))
						                                                               );
						showEmailPopup(coachMessageData);
					}
					else
					{
						// up more
						// 9
						coachMessageData = app.storeManager.configStore.retrieveCoachMessageByMessageId(
						                                                             String.Format("Coach_message_{0}",
						                                                               Convert.ToDouble(CoachMessages.RankingIncrease))
						                                                               );
						showEmailPopup(coachMessageData);
					}
				}
				else if (currentRank > lastRank)
				{   
					if (currentRank > 45 && lastRank <= 45)
					{
						// more than 45, lost access to the last 15
						// 4_6
						coachMessageData = app.storeManager.configStore.retrieveCoachMessageByMessageId(
						                                                             String.Format("Coach_message_{0}",
						                                                               Convert.ToDouble(CoachMessages.LossAccessTour45))
						                                                               );
						showEmailPopup(coachMessageData);
					}
					else if (currentRank > 32 && lastRank <= 32)
					{
						// more than 32, lost access to the last 13
						// 3_3
						coachMessageData = app.storeManager.configStore.retrieveCoachMessageByMessageId(
						                                                             String.Format("Coach_message_{0}",
						                                                               Convert.ToDouble(CoachMessages.LossAccessTour32))
						                                                               );
						showEmailPopup(coachMessageData);
					}
					else
					{
						// Generic
						// 10
						coachMessageData = app.storeManager.configStore.retrieveCoachMessageByMessageId(
						                                                             String.Format("Coach_message_{0}",
						                                                               Convert.ToDouble(CoachMessages.RankingDecrease))
						                                                               );
						showEmailPopup(coachMessageData);
					}
				}
				
				// Cleared only when two results exist; with fewer, the flag stays set and the
				// check repeats on the next call.
				app.storeManager.settingsStore.store("shouldCheckRankChangeMessage", 0);
			}
			
		}
	}


	public virtual void checkForSeasonCompleteMessage ()
	{
		if (app.storeManager.settingsStore.retrieve("shouldShowSeasonCompleteMessage") == 1)
	    {
					
			// new season
			// 5_6
			CoachMessage coachMessageData = app.storeManager.configStore.retrieveCoachMessageByMessageId(
			                                                             String.Format("Coach_message_{0}",
			                                                               Convert.ToDouble(CoachMessages.NewSeasonMessage))
			                                                               );
			
			showEmailPopup(coachMessageData);		
			
			// Mark variable to false
			app.storeManager.settingsStore.store("shouldShowSeasonCompleteMessage", 0);
			
	        // Logged after the flag is cleared, reading the season number from settings.
	        GAManager.logSeasonProgress((int)app.storeManager.settingsStore.retrieve("seasonNumber"), "start");
		}
	}


	/// <summary>
	/// Shows the message stored as lastCoachMessageId (a tip after lost matches, a new coach) once.
	/// </summary>
	public virtual void checkForLastCoachMessage ()
	{
		// The id is stored as a double; 0 or less means no pending message.
		double messageId = app.storeManager.settingsStore.retrieve("lastCoachMessageId");
		if (messageId > 0)
		{
			app.storeManager.settingsStore.store("lastCoachMessageId", 0);
			// Reset before showing so it appears once. The double is formatted into the id, so 12
			// gives Coach_message_12.
			showEmailPopup(app.storeManager.configStore.retrieveCoachMessageByMessageId(String.Format("Coach_message_{0}", messageId)));
		}
	}


	/// <summary>
	/// Shows the email popup with the current values of the coach, playerDisplayName, and coachMessage body and parameters
	/// </summary>
	/// <param name='coachMessage'>
	/// Coach message
	/// </param>
	public virtual void showEmailPopup(CoachMessage coachMessage)
	{
		// Null messages are ignored, so callers can pass a config lookup result straight through.
		if(coachMessage != null) {
			bool isPopupFormattingOn = true;

			PlayerAccount player = app.storeManager.accountStore.playerAccount;

			Debug.Log("showEmailPopup. id: " + coachMessage.id);
			
			String coachMessageAction = coachMessage.action;
			// Empty actions become null so the comparisons below only see actual action names.
			if(String.IsNullOrEmpty(coachMessageAction)) {
				coachMessageAction = null;
			}
			
			// A generic STORE action is narrowed to a specific store for three known message ids;
			// other ids keep STORE.
			if (coachMessageAction != null && coachMessageAction.Equals(EmailActions.STORE.ToString())) {
				if(coachMessage.id.Equals("EnergyDrinksAvailable")) {
					coachMessageAction = EmailActions.ENERGY_STORE.ToString();
				} else if(coachMessage.id.Equals("RacquetRacquetUpsell")) {
					coachMessageAction = EmailActions.RACQUET_STORE.ToString();
				} else if(coachMessage.id.Equals("RacquetShoesUpsell")) {
					coachMessageAction = EmailActions.SHOE_STORE.ToString();
				}
			} else if (coachMessageAction != null && coachMessageAction.Equals(EmailActions.LOGIN.ToString())) {
				// LOGIN messages are only for anonymous players; for a signed-in player the method
				// returns before any popup is built.
				PlayerAccount playerData = app.storeManager.accountStore.retrievePlayer();
				if(!playerData.isAnonymous) 
				{
				    return;
				}
			}
			
			// Text is fetched from StringsStore by the message id; the id checks below then fill
			// %%NUM%% where needed.
			String coachMessageText = StringsStore.Get(coachMessage.id);
			
			// Ranking whines
			if (coachMessage.id.Equals("RankingIncrease") || coachMessage.id.Equals("RankingDecrease")) {
				List<TournamentResult> tourResults = app.storeManager.progressStore.getPlayerCurrentTourStats();
				// Reads the first tour result as the current rank, e.g. rank 12 turns %%NUM%% into
				// 12.
				int playerRank = tourResults[0].rank;
				String rankString = playerRank.ToString();
				coachMessageText = coachMessageText.Replace("%%NUM%%", rankString);
			}
			else if (coachMessage.id.Equals("freeDrinksOnUpdateMsg")) {
			    coachMessageText = coachMessageText.Replace("%%NUM%%", app.storeManager.configStore.retrieve("freeDrinksOnUpdate").ToString());
			}
			else if (coachMessage.id.Equals("freeDrinksOnTourDrawMsg")) {
			    coachMessageText = coachMessageText.Replace("%%NUM%%", app.storeManager.configStore.retrieve("freeDrinksOnTourErase").ToString());
			}

			Coach coach = app.storeManager.coachService.getCurrentCoach();

			EmailMessagePopup email;
			if (isPopupFormattingOn) {
					// The player is named by displayName when lastName is null, otherwise by first
					// and last name joined with a space.
					email = EmailMessagePopup.create(
					coach.name,
					player.lastName == null ? player.displayName : String.Format("{0} {1}", player.firstName, player.lastName), 
					coachMessageText, coachMessageAction, coachMessage.closeButton);
			}

			
		}
	}
}
