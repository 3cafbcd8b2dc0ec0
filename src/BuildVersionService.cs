using System;
using UnityEngine;
using SimpleJSON;

[Serializable]
public class BuildVersionService
{
	private SettingsStore settingsStore;
	private JsonRequest updateBuildVersionServiceRequest;
	internal readonly Signal1 _onBuildVersionSynced;



	public BuildVersionService(SettingsStore settingsStore) {
		this._onBuildVersionSynced = new Signal1(typeof(bool));
	    this.settingsStore = settingsStore;
	}

	/**
	 * Dispatched when the build version has been synced with the server.
	 */
	public virtual Signal1 onBuildVersionSynced {
	    get { return _onBuildVersionSynced; }
	}

	/**
	 * Push build version to server.
	 */
	public virtual void updateBuildVersion() {
		// Ignores calls while a request is pending; the field is nulled once any reply arrives.
		if(updateBuildVersionServiceRequest != null) return;

		updateBuildVersionServiceRequest = new JsonRequest();
		updateBuildVersionServiceRequest.success.add(updateBuildVersionComplete);
		updateBuildVersionServiceRequest.failure.add(updateBuildVersionFailed);
		updateBuildVersionServiceRequest.stFailure.add(updateBuildVersionSTFailed);

		String buildVersionString = "2.1.1";
		// The string is stored locally and the sync flag set to 1 before the server call, marking
		// it pending until a reply.
		settingsStore.storeString("userBuildVersion", buildVersionString);
		settingsStore.store("userBuildVersionSyncRequired", 1);
		Server.updateBuildVersion(buildVersionString, updateBuildVersionServiceRequest);
	}

	/**
	 * The build version has been successfully synced with the server.
	 * Update the local store with the results.
	 */
	private void updateBuildVersionComplete(bool status) {
		settingsStore.store("userBuildVersionSyncRequired", 0);
		onBuildVersionSynced.dispatch(status);
		removeAllListeners();
	}

	/**
	 * The build version has failed to sync with the server.
	 */
	private void updateBuildVersionFailed(String error) {
		// Failure also clears the flag, so isSyncRequired is false after any reply, whether or not
		// the server accepted it.
		settingsStore.store("userBuildVersionSyncRequired", 0);
		onBuildVersionSynced.dispatch(false);
		removeAllListeners();
	}

	private void updateBuildVersionSTFailed(JSONClass error) {
		settingsStore.store("userBuildVersionSyncRequired", 0);
		onBuildVersionSynced.dispatch(false);
		removeAllListeners();
	}

	private void removeAllListeners() {
		if(updateBuildVersionServiceRequest != null) updateBuildVersionServiceRequest.removeServiceListeners();
		updateBuildVersionServiceRequest = null;
	}

	public virtual bool isSyncRequired {
		// Stored as a number; only exactly 1 counts as required.
		get { return settingsStore.retrieve("userBuildVersionSyncRequired") == 1; }
	}
}
