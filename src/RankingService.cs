using System;
using UnityEngine;

/// <summary>
/// The friends ranking (the player and those they follow, with their tour ranks) from the server,
/// kept in the player localized rank store. onFriendsListFetched gets it, or null when it could not
/// be fetched.
/// </summary>
[Serializable]
public class RankingService
{
	private SettingsStore settingsStore;
	private TourService tourService;
	private JsonRequest request;

	public event Action<STPlayerLocalizedRank> onFriendsListFetched;

	public RankingService(SettingsStore settingsStore, TourService tourService)
	{
		this.settingsStore = settingsStore;
		this.tourService = tourService;
	}

	public virtual void fetchFriendList()
	{
		if (request != null)
			return;
		request = new JsonRequest();
		request.success.add(new Action<object>(delegate(object answer)
		{
			STPlayerLocalizedRank ranking = (STPlayerLocalizedRank)answer;
			App.Instance().storeManager.playerLocalizedRankStore.storePlayerRanking(ranking);
			settingsStore.store("friendsListDownloaded", 1);
			finish(ranking);
		}));
		request.failure.add(new Action<object>(delegate(object error)
		{
			finish(null);
		}));
		request.stFailure.add(new Action<object>(delegate(object error)
		{
			finish(null);
		}));
		Server.fetchFriendRanks(request);
	}

	private void finish(STPlayerLocalizedRank ranking)
	{
		request.removeServiceListeners();
		request = null;
		if (onFriendsListFetched != null)
			onFriendsListFetched(ranking);
	}

	/// <summary>Forgets the stored ranking (another player signed in).</summary>
	public virtual void resetRanking()
	{
		App.Instance().storeManager.playerLocalizedRankStore.flush();
		settingsStore.store("friendsListDownloaded", 0);
	}

	public virtual void dispose()
	{
		if (request != null)
			request.removeServiceListeners();
		request = null;
		onFriendsListFetched = null;
	}
}
