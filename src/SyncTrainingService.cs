/*
 * Sends one training result to the server and reports the outcome on a signal supplied by the
 * caller. The constructor takes the result, the shared submission signal and the progress store.
 * submitResult then builds a fresh JsonRequest, attaches success, failure and error callbacks, and
 * hands both to the server. Whichever callback runs detaches the request's listeners and
 * dispatches (status, matchId) on the shared signal, so listeners can tell which match finished.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SyncTrainingService
{
    public TrainingResult trainingResult;
    private Signal1 tsResultSubmissionSuccessHandler = new Signal1(typeof(String));
    private Signal1 tsResultSubmissionFailureHandler = new Signal1(typeof(String));
    private Signal1 tsResultSubmissionStFailureHandler = new Signal1(typeof(String));
    private Signal2 resultSubmission;
    private ProgressStore progressStore;
    private JsonRequest jsonRequest;

    public SyncTrainingService(TrainingResult trainingResult, Signal2 resultSubmission , ProgressStore progressStore){
        this.trainingResult = trainingResult;
        this.resultSubmission = resultSubmission;
        this.progressStore = progressStore;
    }

    public virtual void submitResult()
    {
        JsonRequest jsonRequest = new JsonRequest();
        // The lambdas capture the local request, so each callback detaches listeners from the same
        // request that fired it.
        jsonRequest.success.add(delegate(bool message) {submitResultSuccess(message , jsonRequest);});
        jsonRequest.failure.add(delegate(string message) {submitResultFail(message , jsonRequest);});
        jsonRequest.stFailure.add(delegate(string message) {submitResultError(message , jsonRequest);});

        Server.submitTrainingResult(trainingResult, jsonRequest);
    }

    private void submitResultSuccess(Boolean message , JsonRequest jsonRequest)
    {
        jsonRequest.removeServiceListeners();
        // The server's boolean is passed on as the status. Only this path informs the progress
        // store, and it does so even when that boolean is false.
        this.resultSubmission.dispatch(message, this.trainingResult.matchId);
        progressStore.markPracticeSynced(trainingResult.matchId, false);
    }

    private void submitResultFail(String message , JsonRequest jsonRequest)
    {
        jsonRequest.removeServiceListeners();
        // Failure and error both report false with the match id and leave the progress store
        // untouched.
        this.resultSubmission.dispatch(false, this.trainingResult.matchId);
    }

    private void submitResultError(String message , JsonRequest jsonRequest)
    {
        jsonRequest.removeServiceListeners();
        this.resultSubmission.dispatch(false, this.trainingResult.matchId);
    }

    private void removeListeners()
    {
        if(tsResultSubmissionSuccessHandler != null)
        {
        	tsResultSubmissionSuccessHandler.removeAll();
            tsResultSubmissionSuccessHandler = null;
        }
        if(tsResultSubmissionFailureHandler != null)
        {
            tsResultSubmissionFailureHandler.removeAll();
            tsResultSubmissionFailureHandler = null;
        }
        if(tsResultSubmissionStFailureHandler != null)
        {
            tsResultSubmissionStFailureHandler.removeAll();
            tsResultSubmissionStFailureHandler = null;
        }
        resultSubmission = null;
    }
}
