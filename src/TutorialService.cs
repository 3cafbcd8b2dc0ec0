/*
 * Drives the tutorial: it picks the next incomplete tutorial match, records wins and losses, and
 * shows coach messages between matches. showTutorial pushes the first incomplete match; when that
 * match loads, onTutorialLoaded shows a one-time welcome before continuing. After each match,
 * onAfterMatchFinished updates progress and shows a result message. Closing that message runs
 * checkNextTutorial through onCoachMessageClosed, which either starts the next match or finishes
 * the tutorial and opens the tour menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TutorialService
{
    private App app;
    public TutorialService(App app)
    {
        this.app = app;
    }
    
    public virtual Boolean isTutorialCompleted()
    {
        // Any stored value above zero counts as completed.
        return app.storeManager.settingsStore.retrieve("tutorialCompleted") > 0;
    }
    
    public virtual void setTutorialAsCompleted()
    {
        app.storeManager.settingsStore.store("tutorialCompleted", 1);
    }
    
    public virtual Boolean showTutorial()
    {
        if(isTutorialCompleted())
        {
            return false;
        }

        List<MatchConfig> tutorialMatches = app.storeManager.playersStore.retrieveModePlayer("tutorial", "youMale");
        if(tutorialMatches == null || tutorialMatches.Count == 0)
        {
            Debug.LogError("No tutorial matches found on database!");
            GAManager.logTutorialState("NotFound");
            return false;
        }

        MatchConfig tutorialMatch = null;

        // Walks the matches in store order and stops at the first one with no practice record or
        // an incomplete one. If all are complete, the loop leaves tutorialMatch null.
        for(int i=0; i<tutorialMatches.Count; i++)
        {
            tutorialMatch = tutorialMatches[i];
            BestResultPractice practiceResult = app.storeManager.progressStore.retrievePractice(tutorialMatch.id);
            if(practiceResult != null && practiceResult.complete){
                tutorialMatch = null;
            }else {
                break;
            }
        }
        
        if(tutorialMatch == null)
        {
            Debug.Log("No tutorial left to be done");
            return false;
        }

        // The match is launched with the training finish component and the pracometer turned on.
        tutorialMatch.finishComponent = new FinishTraining();
        tutorialMatch.pracometer = true;

        Debug.Log(string.Format("Starting tutorial. Id: {0}", tutorialMatch.id));
        GAManager.logTutorialProgress(tutorialMatch.id, "Loading");
        app.pushView(GameViewFactory.GameView(tutorialMatch), tutorialMatch);

        return true;
    }
    
    public virtual void onTutorialLoaded(MatchConfig match, Action callBack)
    {
        GAManager.logTutorialProgress(match.id, "Loaded");
        //send welcome message
        if(app.storeManager.settingsStore.retrieve("tutorialWelcomeShowed") <= 0)
        {
            app.storeManager.settingsStore.store("tutorialWelcomeShowed", 1);
            sendCoachTutorialMessage("tutorialWelcomeMsg", callBack);
        }else
        {
            callBack();
        }
    }
    
    public virtual void onAfterMatchFinished(MatchConfig match, Boolean won)
    {

        BestResultPractice res = app.storeManager.progressStore.retrievePractice(match.id);
        // A first attempt creates a new record; later attempts add one to the stored count.
        if(res == null)
        {
            res = new BestResultPractice();
            res.matchId = match.id;
            res.attempts = 1;
        }
        else
        {
            res.attempts += 1;
        }

        GAManager.logTutorialFinished(match.id, won, res.attempts);

        // A match with a fallback id counts as complete whether it is won or lost; without one,
        // complete means won.
        Boolean completes2TournamentMatches = !String.IsNullOrEmpty(match.matchIdIfLose);
        if(won)
        {
            if(completes2TournamentMatches)
            {
                //mark the tutorial match we lost to as complete
                BestResultPractice res2 = app.storeManager.progressStore.retrievePractice(match.matchIdIfLose);
                if(res2 == null)
                {
                    res2 = new BestResultPractice();
                    res2.matchId = match.matchIdIfLose;
                }
                res2.complete = true;
                app.storeManager.progressStore.storePractice(res2);
            }
        }
        if(completes2TournamentMatches)
            res.complete = true;
        else res.complete = won;
        app.storeManager.progressStore.storePractice(res);
        
        if(!won)
        {
            if(completes2TournamentMatches)
            {
                //mark any tutorial matches after the one which we lost as incomplete
                List<string> idsAfter = app.storeManager.playersStore.retrieveTutorialIdsAfter(match.matchIdIfLose);
                if(idsAfter != null && idsAfter.Count > 0)
                    app.storeManager.progressStore.toogleTutorialsCompletion(idsAfter, false);
            }
        }
        
       Debug.Log(string.Format("Tutorial match finished. id: {0} - won: {1} - matchIdIfLose: {2}", match.id, won, match.matchIdIfLose));
       
        //send message
        string messageId = string.Format("{0}_Msg_{1}", match.id, won ? "Won" : "Lost");
        // The message id joins the match id and the outcome, e.g. a lost match "t2" gives
        // "t2_Msg_Lost". checkNextTutorial runs when the message closes.
        sendCoachTutorialMessage(messageId, checkNextTutorial );
    }

    void checkNextTutorial()
    {
        // If showTutorial started another match, nothing else happens here; otherwise the tutorial
        // is marked complete.
        if(showTutorial())
            return;

        GAManager.logTutorialState("Completed");
        setTutorialAsCompleted();
        app.storeManager.settingsStore.store("shouldShowTrainingCompleteMessage", 1);

        // Clears the player's avatar, then sends the player to the tour selection menu.
        Debug.Log("There is no more tutorial to show. Sending user to main menu");
        ((STPlayer)app.storeManager.accountStore.retrievePlayer()).avatar = null;
        app.pushView("TourSelectionMenu");
    }

    void sendCoachTutorialMessage(string id, Action callBack)
    {
        Debug.Log(string.Format("Sending coach message. id: {0}", id));
        // Only one callback is kept, so a second message sent before the first closes replaces the
        // earlier callback.
        m_coachMessageCallback = callBack;
        
        CoachMessage coachMessage = new CoachMessage();
        coachMessage.id = id;
        coachMessage.action = EmailActions.TUTORIAL.ToString();
        coachMessage.forced = true;
        coachMessage.closeButton = false;
        
        app.storeManager.coachMessageService.showEmailPopup(coachMessage);
    }

    Action m_coachMessageCallback;

    public virtual void onCoachMessageClosed()
    {
        // Does nothing without a pending callback. The callback is cleared after it runs, so one
        // close triggers it once.
        if(m_coachMessageCallback == null)
        return;
        m_coachMessageCallback();
        m_coachMessageCallback = null;
    }

}
