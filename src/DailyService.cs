/*
 * Fetches the daily challenge from the server, tracks when the next one starts, and submits the
 * player's result for it. fetchDailyMatches is gated by network availability, a minimum points
 * score and two settings timestamps, and it keeps at most one list request open. Its reply either
 * sets nextDailyStartTime to a future moment, or stores the events and clears that time.
 * submitResult saves the result locally with syncRequired set before posting it. Each reply path
 * removes that request's listeners, may delete the stored match and result, and forces a fresh
 * fetch. Outcomes reach callers through onResultSubmit, onResultSubmitTimeout and
 * onResultSubmitConflict.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

[Serializable]
public class DailyService
{
	private SettingsStore settingsStore;
	private DailyStore dailyStore;
	private ProgressStore progressStore;
	private CurrentMatchStore currentMatchStore;
	internal readonly Signal1 _resultSubmitSignal;
	internal readonly Signal1 _resultSubmitTimeoutSignal;
	internal readonly Signal1 _resultSubmitConflictSignal;
	private readonly uint fetchEventsAfterSeconds;
	private JsonRequest dailyMatchesListRequest;
	/// <summary>
	/// Match ids already submitted by this instance. Nothing in the class removes entries, so each
	/// match is posted at most once per instance.
	/// </summary>
	private List<string> submitResultIds;
	public virtual Signal1 onResultSubmit
	{
		get
		{
			return _resultSubmitSignal;
		}
	}
	public virtual Signal1 onResultSubmitTimeout
	{
		get
		{
			return _resultSubmitTimeoutSignal;
		}
	}
	public virtual Signal1 onResultSubmitConflict
	{
		get
		{
			return _resultSubmitConflictSignal;
		}
	}

	public DailyService(SettingsStore settingsStore, DailyStore dailyStore, ProgressStore progressStore, CurrentMatchStore currentMatchStore)
	{
		// 86400 seconds, one day, between routine fetches when no next start time is known.
		fetchEventsAfterSeconds = 86400u;
		_resultSubmitSignal = new Signal1(typeof(LiveEventResult));
		_resultSubmitTimeoutSignal = new Signal1(typeof(LiveEventResult));
		_resultSubmitConflictSignal = new Signal1(typeof(LiveEventResult));
		submitResultIds = new List<string>();
		this.settingsStore = settingsStore;
		this.dailyStore = dailyStore;
		this.progressStore = progressStore;
		this.currentMatchStore = currentMatchStore;
	}

	private bool canFetchDailyMatches()
	{
		if (!NetAvailabiltyService.isAvailable())
		{
			return false;
		}
		int playerTotalPoints = 0;
		List<TournamentResult> tourResults = App.Instance().storeManager.progressStore.getPlayerCurrentTourStats();
		if (tourResults != null && tourResults.Count > 0)
		{
			// Only the first tour result's cumulative points count. With no results the player has
			// 0 points and passes only if the configured minimum is 0 or less.
			playerTotalPoints = tourResults[0].cumlativePoints;
		}
		int minRecommendedPointsToPlay = (int)App.Instance().storeManager.configStore.retrieve("minRecommendedPointsToPlayDC");
		return playerTotalPoints >= minRecommendedPointsToPlay;
	}

	public virtual void fetchDailyMatches(bool fetchNow)
	{
		if (!this.canFetchDailyMatches())
		{
			Debug.Log("Cannot fetch daily challenge at this moment.");
			return;
		}
		uint nextDailyStartTimestamp = (uint)this.settingsStore.retrieve("nextDailyStartTime");
		// With no known start time and no force, fetching happens at most once a day after the
		// last successful fetch.
		if (nextDailyStartTimestamp == 0 && !fetchNow)
		{
			if (!timestamp.secondsPassedSince(fetchEventsAfterSeconds, (uint)this.settingsStore.retrieve("dailyEventsFetchTimeStamp")))
			{
				return;
			}
		}
		// With a known start time, fetching waits until that time has passed unless it is forced.
		if ((int)nextDailyStartTimestamp > 0 && !fetchNow && !timestamp.secondsPassedSince(0u, nextDailyStartTimestamp))
		{
			return;
		}
		// A request already in flight absorbs further calls, including forced ones.
		if (this.dailyMatchesListRequest != null)
		{
			return;
		}
		Debug.Log("Will try to fetch daily challenge");
		this.dailyMatchesListRequest = new JsonRequest();
		this.dailyMatchesListRequest.success.add(delegate(object serverResult)
		{
			// The server replies with either a number of seconds until the next challenge or the
			// list of challenges, so the reply type picks the handler.
			if (serverResult.GetType() == typeof(uint))
			{
				this.updateRemainingTime(Boo.Lang.Runtime.RuntimeServices.UnboxUInt32(serverResult));
			}
			else if (serverResult.GetType() == typeof(List<DailyMatchChallenge>))
			{
				this.fetchListSuccess((List<DailyMatchChallenge>)Boo.Lang.Runtime.RuntimeServices.Coerce(serverResult, typeof(List<DailyMatchChallenge>)));
			}
		});
		this.dailyMatchesListRequest.failure.add(delegate(string error)
		{
			this.fetchListError(error);
		});
		this.dailyMatchesListRequest.stFailure.add(delegate(JSONClass error)
		{
			this.fetchListFailure(error);
		});
		Server.fetchPlayerDailyEvents(this.dailyMatchesListRequest);
	}

	private void updateRemainingTime(uint remainingTime)
	{
		// Stored as an absolute time: now 1000 plus 3600 remaining gives 4600, which the checks in
		// fetchDailyMatches and getActiveDailyEvent compare against.
		this.settingsStore.store("nextDailyStartTime", timestamp.now() + remainingTime);
		this.removeFetchListListeners();
	}

	private void fetchListSuccess(List<DailyMatchChallenge> serverResult)
	{
		this.settingsStore.store("dailyEventsFetchTimeStamp", timestamp.now());
		// Clearing the start time returns fetching to the once-a-day rule and lets
		// getActiveDailyEvent return events.
		this.settingsStore.store("nextDailyStartTime", 0);
		this.dailyStore.storeDailyEvents(serverResult);
		this.removeFetchListListeners();
	}

	private void fetchListFailure(JSONClass error)
	{
		this.removeFetchListListeners();
	}

	private void fetchListError(string error)
	{
		this.removeFetchListListeners();
	}

	private void removeFetchListListeners()
	{
		if (this.dailyMatchesListRequest != null)
		{
			this.dailyMatchesListRequest.removeServiceListeners();
			// Nulling the request reopens fetchDailyMatches for the next call.
			this.dailyMatchesListRequest = null;
		}
	}

	public virtual DailyMatchChallenge getActiveDailyEvent()
	{
		// A pending start time means no challenge is live, even if old events are still stored.
		if (0 < this.settingsStore.retrieve("nextDailyStartTime"))
		{
			return null;
		}
		this.deleteExpiredDailyEvents();
		DailyMatchChallenge dailyEvent = this.dailyStore.getActiveDailyEvent();
		if (dailyEvent != null)
		{
			LiveEventResult dailyEventResult = this.progressStore.retrieveDailyResult(dailyEvent.matchId);
			// A stored result for the event, synced or not, hides the event so it cannot be played
			// twice.
			if (dailyEventResult != null)
			{
				return null;
			}
		}
		return dailyEvent;
	}

	public virtual void submitResult(LiveEventResult result)
	{
		if (this.submitResultIds.Contains(result.matchId))
		{
			return;
		}
		JsonRequest submitResultRequest = new JsonRequest();
		if (result.isForfeited)
		{
			// A forfeit reply carries no result, so the client result is passed as both the server
			// and the client result.
			submitResultRequest.success.add(delegate(object obj)
			{
				this.resultSubmitSuccess(result, result, submitResultRequest);
			});
		}
		else
		{
			submitResultRequest.success.add(delegate(LiveEventResult serverResult)
			{
				this.resultSubmitSuccess(serverResult, result, submitResultRequest);
			});
		}
		submitResultRequest.failure.add(delegate(string error)
		{
			this.resultSubmitError(error, result.matchId, submitResultRequest);
		});
		submitResultRequest.stFailure.add(delegate(JSONClass error)
		{
			this.resultSubmitFailure(error, result, submitResultRequest);
		});
		this.submitResultIds.Add(result.matchId);
		// Saving before the request means the result survives a failed post and stays flagged for
		// syncing.
		result.syncRequired = true;
		result.eventType = "daily";
		this.progressStore.storeDailyResults(new List<LiveEventResult> { result });
		if (result.isForfeited)
		{
			Server.forfeitLiveEvent(result, submitResultRequest);
		}
		else
		{
			Server.submitLiveEventScore(result, submitResultRequest);
		}
	}

	public virtual void dispose()
	{
		this.removeFetchListListeners();
	}

	/// <summary>
	/// Both timestamps are cleared so the forced fetch is not held back by them; it still needs
	/// network, enough points and no open request.
	/// </summary>
	private void onResultsPostedToServer()
	{
		this.settingsStore.store("dailyEventsFetchTimeStamp", 0);
		this.settingsStore.store("nextDailyStartTime", 0);
		this.fetchDailyMatches(true);
	}

	/// <summary>
	/// Does the same deletions and refetch as resultSubmitSuccess, but dispatches the client result
	/// without any server fields.
	/// </summary>
	private void forfeitSuccess(LiveEventResult clientResult, JsonRequest submitResultRequest)
	{
		submitResultRequest.removeServiceListeners();
		clientResult.syncRequired = false;
		this.dailyStore.deleteMatch(clientResult.matchId, clientResult.gender);
		this.progressStore.deleteSyncedDailyResult(clientResult.matchId, clientResult.gender);
		this.onResultsPostedToServer();
		this.onResultSubmit.dispatch(clientResult);
	}

	private void resultSubmitSuccess(LiveEventResult serverResult, LiveEventResult clientResult, JsonRequest submitResultRequest)
	{
		submitResultRequest.removeServiceListeners();
		LiveEventResult result = clientResult;
		// Only the player count and state come from the server; the rest of the client result is
		// kept.
		result.totalPlayers = serverResult.totalPlayers;
		result.state = serverResult.state;
		result.syncRequired = false;
		this.dailyStore.deleteMatch(result.matchId, clientResult.gender);
		this.progressStore.deleteSyncedDailyResult(result.matchId, clientResult.gender);
		this.onResultsPostedToServer();
		this.onResultSubmit.dispatch(result);
	}

	private void resultSubmitFailure(JSONClass error, LiveEventResult clientResult, JsonRequest submitResultRequest)
	{
		submitResultRequest.removeServiceListeners();
		string errorType = (string)error["error"];
		// Conflict and timeout discard the local match and result; any other error type leaves
		// them stored with syncRequired still true. A refetch happens in every case.
		if (errorType.ToLower() == "conflict")
		{
			this.dailyStore.deleteMatch(clientResult.matchId, clientResult.gender);
			this.progressStore.deleteSyncedDailyResult(clientResult.matchId, clientResult.gender);
			this.onResultSubmitConflict.dispatch(clientResult);
		}
		else if (errorType.ToLower() == "timeout")
		{
			this.dailyStore.deleteMatch(clientResult.matchId, clientResult.gender);
			this.progressStore.deleteSyncedDailyResult(clientResult.matchId, clientResult.gender);
			this.onResultSubmitTimeout.dispatch(clientResult);
		}
		this.onResultsPostedToServer();
	}

	private void resultSubmitError(string error, string matchId, JsonRequest submitResultRequest)
	{
		submitResultRequest.removeServiceListeners();
		// Null tells onResultSubmit listeners that the post did not reach the server; the stored
		// result keeps syncRequired true.
		this.onResultSubmit.dispatch(null);
	}

	public virtual void deleteExpiredDailyEvents()
	{
		if (this.currentMatchStore == null)
		{
			return;
		}
		CurrentMatchData matchData = this.currentMatchStore.retrieve();
		// Expired events are kept while a daily match is in progress, so the event being played is
		// not deleted out from under it.
		if (matchData != null && matchData.matchGameMode == "daily")
		{
			return;
		}
		this.dailyStore.deleteExpiredDailyEvents();
	}
}
