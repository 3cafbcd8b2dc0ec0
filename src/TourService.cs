using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The player's tour results on the server: fetching them into the progress store, submitting
/// one, and the tour rank table. onResultSubmit gets the stored result (null when the server could
/// not be reached or refused it), onResultSubmitConflict the result the server already held,
/// onResultSubmitTimeout the tournament id of a result sent too late. The rank is the server's: a
/// result takes the rank the server answers (the main menu then checks it against the previous
/// result's), and the rank table is the one the server answers.
/// </summary>
[Serializable]
public class TourService
{
	private AccountStore accountStore;
	private SettingsStore settingsStore;
	private TourStore tourStore;
	private ProgressStore progressStore;
	private AchievementService achievementService;

	public readonly Signal1 onResultSubmit = new Signal1(typeof(TournamentResult));
	public readonly Signal1 onResultSubmitConflict = new Signal1(typeof(TournamentResult));
	public readonly Signal1 onResultSubmitTimeout = new Signal1(typeof(string));
	public readonly Signal0 onTournamentResultsFetched = new Signal0();

	/// <summary>The requests under way, dropped by dispose.</summary>
	private List<JsonRequest> requests = new List<JsonRequest>();

	public TourService(AccountStore accountStore, SettingsStore settingsStore, TourStore tourStore, ProgressStore progressStore, AchievementService achievementService)
	{
		this.accountStore = accountStore;
		this.settingsStore = settingsStore;
		this.tourStore = tourStore;
		this.progressStore = progressStore;
		this.achievementService = achievementService;
	}

	/// <summary>The season of the player's latest tour result; before any, the setting seasonNumber.</summary>
	public virtual int getCurrentSeasonId()
	{
		List<TournamentResult> results = progressStore.getPlayerCurrentTourStats();
		if (results != null && results.Count > 0)
			return results[0].seasonId;
		return (int)settingsStore.retrieve("seasonNumber");
	}

	private JsonRequest newRequest()
	{
		JsonRequest request = new JsonRequest();
		requests.Add(request);
		return request;
	}

	private void finish(JsonRequest request)
	{
		request.removeServiceListeners();
		requests.Remove(request);
	}

	/// <summary>Stores the player's results the server holds; onTournamentResultsFetched follows.</summary>
	public virtual void fetchTournamentResults()
	{
		JsonRequest request = newRequest();
		request.success.add(new Action<object>(delegate(object answer)
		{
			finish(request);
			List<TournamentResult> results = (List<TournamentResult>)answer;
			foreach (TournamentResult result in results)
				result.syncRequired = false;
			progressStore.storeTournamentResults(results);
			settingsStore.store("tourEventsFetchTimeStamp", timestamp.now());
			fetchServerTourRanks();
			onTournamentResultsFetched.dispatch();
		}));
		request.failure.add(new Action<object>(delegate(object error)
		{
			finish(request);
		}));
		request.stFailure.add(new Action<object>(delegate(object error)
		{
			finish(request);
		}));
		Server.fetchTournamentResults(request);
	}

	/// <summary>Sends a result kept with syncRequired; it is stored as synced once the server has it.</summary>
	public virtual void submitResult(TournamentResult result)
	{
		JsonRequest request = newRequest();
		request.success.add(new Action<object>(delegate(object answer)
		{
			finish(request);
			result.syncRequired = false;
			result.rank = ((TournamentResult)answer).rank;
			progressStore.storeTournamentResults(new List<TournamentResult> { result });
			settingsStore.store("shouldCheckRankChangeMessage", 1);
			fetchServerTourRanks();
			onResultSubmit.dispatch(result);
		}));
		request.failure.add(new Action<object>(delegate(object error)
		{
			finish(request);
			onResultSubmit.dispatch(null);
		}));
		request.stFailure.add(new Action<object>(delegate(object answer)
		{
			finish(request);
			JSONClass error = (JSONClass)answer;
			string kind = error["error"].Value.ToLower();
			if (kind == "conflict" && Server.present(error["result"]))
			{
				TournamentResult serverResult = (TournamentResult)Server.fromJson(error["result"], typeof(TournamentResult));
				serverResult.syncRequired = false;
				progressStore.storeTournamentResults(new List<TournamentResult> { serverResult });
				onResultSubmitConflict.dispatch(serverResult);
			}
			else if (kind == "timeout")
			{
				onResultSubmitTimeout.dispatch(result.tournamentId.ToString());
			}
			else
			{
				onResultSubmit.dispatch(null);
			}
		}));
		Server.submitTournamentResult(result, request);
	}

	/// <summary>Keeps the season's rank table as the server answers it.</summary>
	public virtual void fetchServerTourRanks()
	{
		JsonRequest request = newRequest();
		request.success.add(new Action<object>(delegate(object answer)
		{
			finish(request);
			App.Instance().storeManager.playerTourRankStore.storeTourRanks((Dictionary<int, object>)answer);
		}));
		request.failure.add(new Action<object>(delegate(object error)
		{
			finish(request);
		}));
		request.stFailure.add(new Action<object>(delegate(object error)
		{
			finish(request);
		}));
		Server.fetchTourRanks(request);
	}

	/// <summary>
	/// Rank to the List of TournamentResult of the player at that rank: the stored tour rank table,
	/// with the player's own row (their current season's results) at their latest rank.
	/// </summary>
	public virtual Dictionary<int, object> fetchTourRanks()
	{
		Dictionary<int, object> ranks = App.Instance().storeManager.playerTourRankStore.retrieveTourRanks() ?? new Dictionary<int, object>();
		List<TournamentResult> results = progressStore.getPlayerCurrentTourStats();
		if (results != null && results.Count > 0)
		{
			int season = results[0].seasonId;
			List<TournamentResult> own = results.FindAll(r => r.seasonId == season);
			own.Reverse();
			ranks[results[0].rank] = own;
		}
		return ranks;
	}

	/// <summary>The player's id changed: their tour results move to the new id.</summary>
	public virtual void reConstructDrawTree(string prevPlayerId, string newPlayerId)
	{
		if (string.IsNullOrEmpty(prevPlayerId) || prevPlayerId == newPlayerId)
			return;
		progressStore.updatePlayerIdFromTourStats(prevPlayerId, newPlayerId);
	}

	/// <summary>Drops the requests under way, so their answers reach nobody.</summary>
	public virtual void dispose()
	{
		foreach (JsonRequest request in requests.ToArray())
			request.removeServiceListeners();
		requests.Clear();
	}
}
