/*
 * Downloads and uploads training progress, and turns won training matches into boosted player
 * attributes. fetchProgress asks the server for all results, stores each one as a completed
 * practice, and sets settings flags for boss matches. It then recomputes attributes and reports on
 * progressFetch. submitResult and postUnSyncedTrainingResults each start a separate
 * SyncTrainingService that reports on the shared resultSubmission signal. The attribute methods
 * sum the percentage bonuses of won tutorial and practice matches and apply them to the base
 * player from the players store.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TrainingService
{
    ProgressStore m_progressStore;
    AccountStore m_accountStore;
    PlayersStore m_playersStore;
    internal Signal1 _progressFetch = new Signal1(typeof(Boolean));
    internal Signal2 _resultSubmission = new Signal2(typeof(Boolean), typeof(String)); //status, matchId
    /// <summary>
    /// Set while a fetch is outstanding, so repeated fetchProgress calls do nothing until one of
    /// the three callbacks clears it.
    /// </summary>
    Boolean fetchProgressInProgress = false;
    Boolean submitScoreInProgress = false;
    Signal1 tsProgressSuccessHandler = new Signal1(typeof(UnityScript.Lang.Array));
    Signal1 tsProgressFailureHandler = new Signal1(typeof(String));
    Signal1 tsProgressStFailureHandler = new Signal1(typeof(String));
    public TrainingService(ProgressStore progressStore, AccountStore accountStore, PlayersStore playersStore)
    {
        this.m_progressStore = progressStore;
        this.m_accountStore = accountStore;
        this.m_playersStore = playersStore;
    }

    public virtual Signal1 progressFetch
    {
        get
        {
            return _progressFetch;
        }
    }
    public virtual Signal2 resultSubmission
    {
        get
        {
            return _resultSubmission;
        }
    }

    /// <summary>
    /// Coming back to the foreground refetches progress; the in-progress guard drops the call if a
    /// fetch is already running.
    /// </summary>
    public virtual void returnFromBackground()
    {
        fetchProgress();
    }

    public virtual void fetchProgress()
    {
        if(fetchProgressInProgress)
            return;
        fetchProgressInProgress = true;
        // The handlers are added for each fetch and removed again in whichever callback runs,
        // which keeps them from piling up across fetches.
        tsProgressSuccessHandler.add(fetchProgessSuccess);
        tsProgressFailureHandler.add(fetchProgressFail);
        tsProgressStFailureHandler.add(fetchProgressError);
        Server.fetchTrainingResults(tsProgressSuccessHandler, tsProgressFailureHandler, tsProgressStFailureHandler);
    }

    private void fetchProgessSuccess(UnityScript.Lang.Array list)
    {
        fetchProgressInProgress = false;
        tsProgressSuccessHandler.remove(fetchProgessSuccess);
        tsProgressFailureHandler.remove(fetchProgressFail);
        tsProgressStFailureHandler.remove(fetchProgressError);

        // Without a logged-in account the downloaded list is dropped and progressFetch is not
        // dispatched at all.
        if(App.Instance().storeManager.accountStore.isLoggedIn()==null)
            return;
        try{
            Boolean isPlayerFemale = App.Instance().storeManager.accountStore.isLoggedIn().female;
            // Each server result overwrites the local practice as complete with syncRequired
            // false, so the local sync flag for those matches is cleared.
            foreach(TrainingResult res in list)
            {
                BestResultPractice defRes = new BestResultPractice();
                //if matchid is finalboss and female then update all other match status
                defRes.matchId = res.matchId;
                defRes.complete = true;
                // Stars are computed only when both scores exist; otherwise the record keeps its
                // default star value.
                if(res.playerScore != null && res.opponentScore != null )
                {
                    defRes.stars = Score.getStars(res.playerScore , res.opponentScore);
                }
                defRes.playerScore = res.playerScore;
                defRes.opponentScore = res.opponentScore;
                defRes.syncRequired = false;
                m_progressStore.storePractice(defRes);

                // A boss match for the player's own gender marks the earlier progress screens as
                // shown. A novice boss sets flag 1, an intermediate boss flags 1 and 2, and an
                // advanced boss flags 1 to 3. The pack promotion values below depend on boss kind
                // alone, whatever the gender.
                if(GameModes.isBoss(defRes.matchId))
                {
                    if (GameModes.isNovice(defRes.matchId) && GameModes.isFemale(defRes.matchId) == isPlayerFemale)
                        App.Instance().storeManager.settingsStore.store("trainingProgress1Shown",1);
                    if (GameModes.isIntermediate(defRes.matchId) && GameModes.isFemale(defRes.matchId) == isPlayerFemale)
                    {
                        App.Instance().storeManager.settingsStore.store("trainingProgress1Shown",1);
                        App.Instance().storeManager.settingsStore.store("trainingProgress2Shown",1);
                    }
                    if (GameModes.isAdvance(defRes.matchId) && GameModes.isFemale(defRes.matchId) == isPlayerFemale)
                    {
                        App.Instance().storeManager.settingsStore.store("trainingProgress1Shown",1);
                        App.Instance().storeManager.settingsStore.store("trainingProgress2Shown",1);
                        App.Instance().storeManager.settingsStore.store("trainingProgress3Shown",1);
                    }
                    
                    if (GameModes.isAdvancedBoss(defRes.matchId))
                        App.Instance().storeManager.settingsStore.store("dominatorPackPromotion",3);
                    else if (GameModes.isFinalBoss(defRes.matchId))
                        App.Instance().storeManager.settingsStore.store("beacherPackPromotion",3);
                }
            }
            enhancePlayerAttributes();
            progressFetch.dispatch(true);
        }catch(Exception e)
        {
            Debug.Log(e);
        }
    }

    private void fetchProgressFail(String error)
    {
        fetchProgressInProgress = false;
        tsProgressSuccessHandler.remove(fetchProgessSuccess);
        tsProgressFailureHandler.remove(fetchProgressFail);
        tsProgressStFailureHandler.remove(fetchProgressError);

        // Failure and error are handled the same way: clear the guard, detach, and report false.
        progressFetch.dispatch(false);
    }

    private void fetchProgressError(String error)
    {
        fetchProgressInProgress = false;
        tsProgressSuccessHandler.remove(fetchProgessSuccess);
        tsProgressFailureHandler.remove(fetchProgressFail);
        tsProgressStFailureHandler.remove(fetchProgressError);

        progressFetch.dispatch(false);
    }

    public virtual void submitResult(MatchConfig match, BestResultPractice newBest, ScoreConfig playerScore, ScoreConfig opponentScore)
    {
        // A newBest passed in wins; otherwise the stored practice for the match is used. Only
        // complete practices are sent.
        BestResultPractice bestPractice = newBest!=null ? newBest : m_progressStore.retrievePractice(match.id);
        if(bestPractice.complete)
        {
            TrainingResult result = new TrainingResult();
            result.matchId = match.id;
            // The player id comes from the match config, which unlockInitialSevenTrainingLevels
            // fills in before calling here.
            result.playerId = match.player.id;
            result.result = "complete";
            result.playerScore = bestPractice.playerScore;
            result.opponentScore = bestPractice.opponentScore;
            
            // A new sync service per submission gives each request its own listeners. Several
            // submissions can then be in flight at once and are told apart by match id on
            // resultSubmission.
            SyncTrainingService service = new SyncTrainingService(result , resultSubmission , m_progressStore);
            service.submitResult();

            // Attributes are recomputed straight away from local progress, without waiting for the
            // server's answer.
            enhancePlayerAttributes();
            App.Instance().storeManager.settingsStore.store("showAttributeEnhancingTrainingLevel", 0);
        }
    }

    /// <summary>
    /// Resends a result kept locally. It makes the same server round trip as submitResult, but
    /// without the completeness check or the attribute update.
    /// </summary>
    public virtual void postUnSyncedTrainingResults(TrainingResult result){
        SyncTrainingService service = new SyncTrainingService(result , resultSubmission , m_progressStore);
        service.submitResult();
    }

    public virtual void dispose()
    {
        removeListeners();
    }

    /// <summary>
    /// Clears every listener, including outside subscribers to progressFetch and resultSubmission,
    /// so the service stops reporting to anyone.
    /// </summary>
    private void removeListeners()
    {
        tsProgressSuccessHandler.removeAll();
        tsProgressFailureHandler.removeAll();
        tsProgressStFailureHandler.removeAll();
        progressFetch.removeAll();
        resultSubmission.removeAll();
    }
    
    public virtual void unlockInitialSevenTrainingLevels()
    {
        // Needs a logged-in account and at least seven practice matches for the player's gender.
        // Matches are unlocked in the order the players store returns them.
        Boolean isPlayerFemale = m_accountStore.isLoggedIn().female;
        List<MatchConfig> matches = m_playersStore.retrievePartialMatch("practice", !isPlayerFemale ? "youMale": "youFemale");
        for(int i = 0; i < 7; i ++){

            BestResultPractice res = new BestResultPractice();
            res.matchId = matches[i].id;
            res.attempts = 1;
            res.complete = true;
            // Flagged as needing sync, and stored that way before the submission below starts.
            res.syncRequired = true;
            matches[i].player = m_accountStore.isLoggedIn().toPlayerConfig();

            m_progressStore.storePractice(res);
            // Each call also recomputes attributes, so that happens seven times. The empty
            // ScoreConfig arguments are not read by submitResult.
            submitResult(matches[i], res, new ScoreConfig(), new ScoreConfig());
        }

        App.Instance().storeManager.settingsStore.store("unlockInitial7TrainingLevel",0);
    }
    
    public virtual void enhancePlayerAttributes(){
        // A null filter counts every won match; the result replaces the account's current player
        // config.
        m_accountStore.userConfig = enhancePlayerAttributes(null);
    }
    
    /// <summary>
    /// Starts from the stored base player for the account's gender and scales each attribute by one
    /// plus the combined tutorial and training percentage. Example: a base runSpeed of 5, a
    /// tutorial sum of 10 and a training sum of 5 give 5 * (1 + 15/100) = 5.75.
    /// </summary>
    public virtual PlayerConfig enhancePlayerAttributes(Dictionary<string, Boolean> filterMatchIds){
        Boolean isPlayerFemale = m_accountStore.retrievePlayer().female;
        PlayerConfig enhancedPlayer = m_playersStore.retrievePlayer(!isPlayerFemale ? "youMale" : "youFemale");
        
        // Tutorial matches are always read for the male player id, whatever the account's gender.
        TrainingAttributesSum tutorialSum = enhancePlayerAttributes(filterMatchIds, "tutorial", "youMale");
        TrainingAttributesSum trainingSum = enhancePlayerAttributes(filterMatchIds, "practice", !isPlayerFemale ? "youMale" : "youFemale");

        // Most attributes are scaled only when at least one of the two sums is positive, so
        // negative bonuses alone are ignored.
        if(tutorialSum.sumOfRunSpeed > 0 || trainingSum.sumOfRunSpeed> 0)
            enhancedPlayer.runSpeed = enhancedPlayer.runSpeed * (1 + (tutorialSum.sumOfRunSpeed + trainingSum.sumOfRunSpeed) / 100);

        if(tutorialSum.sumOfServeSpeed > 0 || trainingSum.sumOfServeSpeed> 0)
            enhancedPlayer.serveSpeed = enhancedPlayer.serveSpeed * (1 + (tutorialSum.sumOfServeSpeed + trainingSum.sumOfServeSpeed) / 100);

        if(tutorialSum.sumOfSmashSpeed > 0 || trainingSum.sumOfSmashSpeed > 0)
            enhancedPlayer.smashSpeed = enhancedPlayer.smashSpeed * (1 + (tutorialSum.sumOfSmashSpeed + trainingSum.sumOfSmashSpeed) / 100);

        if(tutorialSum.sumofForehandSpeed > 0 || trainingSum.sumofForehandSpeed > 0)
            enhancedPlayer.forehandSpeed = enhancedPlayer.forehandSpeed * (1 + (tutorialSum.sumofForehandSpeed + trainingSum.sumofForehandSpeed) / 100);

        if(tutorialSum.sumofBackhandSpeed > 0 || trainingSum.sumofBackhandSpeed > 0)
            enhancedPlayer.backhandSpeed = enhancedPlayer.backhandSpeed * (1 + (tutorialSum.sumofBackhandSpeed + trainingSum.sumofBackhandSpeed) / 100);

        if(tutorialSum.sumofFollowThroughTime > 0 || trainingSum.sumofFollowThroughTime > 0)
            enhancedPlayer.followThroughTime = enhancedPlayer.followThroughTime * (1 + (tutorialSum.sumofFollowThroughTime + trainingSum.sumofFollowThroughTime) / 100);

        // Reaction time is scaled for any non-zero sum, so negative bonuses apply too: a total of
        // -10 gives a factor of 0.9.
        if(tutorialSum.sumofReactionTime != 0 || trainingSum.sumofReactionTime != 0)
            enhancedPlayer.reactionTime = enhancedPlayer.reactionTime * (1 + (tutorialSum.sumofReactionTime + trainingSum.sumofReactionTime) / 100);

        if(tutorialSum.sumofAccuracy > 0 || trainingSum.sumofAccuracy > 0)
            enhancedPlayer.accuracy = enhancedPlayer.accuracy * (1 + (tutorialSum.sumofAccuracy + trainingSum.sumofAccuracy) / 100);

        if(tutorialSum.sumofNetApproachProbability > 0 || trainingSum.sumofNetApproachProbability > 0)
            enhancedPlayer.netApproachProbability = enhancedPlayer.netApproachProbability * (1 + (tutorialSum.sumofNetApproachProbability + trainingSum.sumofNetApproachProbability) / 100);
        
        return enhancedPlayer;
    }
    
    /// <summary>
    /// Returns the summed bonuses of won matches for one game mode and player. A null won list
    /// yields all zeros.
    /// </summary>
    public virtual TrainingAttributesSum enhancePlayerAttributes(Dictionary<string, Boolean> filterMatchIds, string gameMode, string player){
        TrainingAttributesSum sumAttributes = new TrainingAttributesSum();
        List<MatchConfig> trainingMatches = m_playersStore.retrievePartialMatch(gameMode, player);
        Dictionary<string, Boolean> wonMatches = m_progressStore.retrieveWonPractice();

        if(wonMatches != null){
            Boolean reverseWonMatch = false;

            for(int i = 0; i < trainingMatches.Count; i++){
                try{
                    // A match whose id is in the filter is skipped, whatever its value. Ids
                    // missing from the filter throw, are caught, and fall through to normal
                    // counting.
                    if(filterMatchIds != null)
                    {
                        try{
                            reverseWonMatch = filterMatchIds[trainingMatches[i].id]; continue;
                        }catch(Exception)
                        {
                            //ignored
                        }
                    }

                    // Matches absent from the won list throw on lookup and are skipped by the
                    // outer catch; entries that are present but false are skipped here.
                    if(!wonMatches[trainingMatches[i].id])
                        continue;
                        
                    sumAttributes.sumOfRunSpeed += trainingMatches[i].runSpeed;
                    sumAttributes.sumOfServeSpeed += trainingMatches[i].serveSpeed;
                    sumAttributes.sumOfSmashSpeed += trainingMatches[i].smashSpeed;
                    sumAttributes.sumofForehandSpeed += trainingMatches[i].forehandSpeed;
                    sumAttributes.sumofBackhandSpeed += trainingMatches[i].backhandSpeed;
                    sumAttributes.sumofFollowThroughTime += trainingMatches[i].followThroughTime;
                    sumAttributes.sumofReactionTime += trainingMatches[i].reactionTime;
                    sumAttributes.sumofAccuracy += trainingMatches[i].accuracy;
                    sumAttributes.sumofNetApproachProbability += trainingMatches[i].netApproachProbability;
                }catch(Exception){
                }
            }
        }

        return sumAttributes;  
    }
}

/// <summary>
/// Running totals of per-match attribute bonuses, in percent, which enhancePlayerAttributes adds to
/// the base stats.
/// </summary>
[System.Serializable]
public class TrainingAttributesSum
{
    public double sumOfRunSpeed = 0;

    public double sumOfServeSpeed = 0;

    public double sumOfSmashSpeed = 0;

    public double sumofForehandSpeed = 0;

    public double sumofBackhandSpeed = 0;

    public double sumofFollowThroughTime = 0;

    public double sumofReactionTime = 0;

    public double sumofAccuracy = 0;

    public double sumofNetApproachProbability = 0;
}
