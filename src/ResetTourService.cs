using System;
using UnityEngine;

/// <summary>
/// Erases the player's tour results on the server. A reset asked for is marked by the setting
/// resetTourSyncRequired, which is cleared once the server has done it.
/// </summary>
[Serializable]
public class ResetTourService
{
	private SettingsStore settingsStore;
	internal readonly Signal1 _resetServiceSynced = new Signal1(typeof(bool));

	public ResetTourService(SettingsStore settingsStore)
	{
		this.settingsStore = settingsStore;
	}

	/// <summary>true once the server has reset the tour, false when it could not.</summary>
	public virtual Signal1 onResetServiceSynced
	{
		get { return _resetServiceSynced; }
	}

	public virtual bool isSyncRequired
	{
		get { return settingsStore.retrieve("resetTourSyncRequired") == 1; }
	}

	public virtual void resetTour()
	{
		settingsStore.store("resetTourSyncRequired", 1);
		JsonRequest request = new JsonRequest();
		request.success.add(new Action<object>(delegate(object done)
		{
			request.removeServiceListeners();
			settingsStore.store("resetTourSyncRequired", 0);
			onResetServiceSynced.dispatch(true);
		}));
		request.failure.add(new Action<object>(delegate(object error)
		{
			request.removeServiceListeners();
			onResetServiceSynced.dispatch(false);
		}));
		request.stFailure.add(new Action<object>(delegate(object error)
		{
			request.removeServiceListeners();
			onResetServiceSynced.dispatch(false);
		}));
		Server.resetTour(request);
	}
}
