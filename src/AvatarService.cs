/*
 * Wraps three server calls: fetching the avatar with its kit bag, saving them, and updating the
 * player's first and last name. Each call has its own trio of success, failure and second-failure
 * signals. A call builds fresh signals, attaches this object's handlers and passes them to Server;
 * whichever handler fires detaches all three and nulls the fields. Only the fetch result reaches
 * other code, through onAvatarFetched, which dispatches null on either failure; the post handlers
 * clear the account store's syncing flags on success.
 */
using System;
using UnityEngine;
using LitJson;

[Serializable]
public class AvatarService
{
    private Signal1 getSuccessHandler;
    private Signal1 getFailure;
    private Signal1 getStfailure;

    private Signal1 postSuccessHandler;
    private Signal1 postFailure;
    private Signal1 postStfailure;

    private Signal1 postNameSuccessHandler;
    private Signal1 postNameFailure;
    private Signal1 postNameStfailure;

    /// <summary>
    /// Created once in the constructor and readonly, unlike the per-call signals, so listeners
    /// added through onAvatarFetched stay attached across repeated fetches.
    /// </summary>
    internal readonly Signal1 _fetchAvatarSignal;

    public AvatarService() {
        _fetchAvatarSignal = new Signal1(typeof(STAvatar));
    }

    /**
     * Dispatched when the player's current avatar is retrieved from the
     * server.
     */
    public virtual Signal1 onAvatarFetched {
        get { return _fetchAvatarSignal; }
    }

    public virtual void Start() {
        
    }

    /** Fetch the player's avatar. */
    public virtual void fetchAvatar() {

        // The fields are overwritten on each call, so the remove helper only reaches the signals
        // of the latest request.
        getSuccessHandler = new Signal1(typeof(STAvatar));
        getFailure = new Signal1(typeof(String));
        getStfailure = new Signal1(typeof(String));

        getSuccessHandler.add(getAvatarSuccess);
        getFailure.add(getAvatarError);
        // Both failure kinds route to the same handler, so subscribers see a single null dispatch
        // either way.
        getStfailure.add(getAvatarError);

        Server.fetchAvatarAndKitBag(getSuccessHandler, getFailure, getStfailure);
    }

    public virtual void getAvatarSuccess(STAvatar stAvatar) {
        App app = App.Instance();
        // Dispatch happens before the listeners are detached, so subscribers run while this
        // request's signals are still wired.
        onAvatarFetched.dispatch(stAvatar);

        removeGetAvatarListeners();
    }

    public virtual void getAvatarError(String error) {
        Debug.LogError(error);
        onAvatarFetched.dispatch(null);

        removeGetAvatarListeners();
    }

    /// <summary>
    /// Each field is checked first, so a second call after the fields were cleared does nothing.
    /// </summary>
    private void removeGetAvatarListeners() {
        if (getSuccessHandler != null) {
            getSuccessHandler.remove(getAvatarSuccess);
            getSuccessHandler = null;
        }
        if (getFailure != null) {
            getFailure.remove(getAvatarError);
            getFailure = null;
        }
        if (getStfailure != null) {
            getStfailure.remove(getAvatarError);
            getStfailure = null;
        }
    }

    /** Upload a avatar. */
    public virtual void postAvatar(STAvatar playerAvatar) {

        postSuccessHandler = new Signal1(typeof(bool));
        postFailure = new Signal1(typeof(String));
        // The second failure signal here is typed for JsonData rather than a string.
        postStfailure = new Signal1(typeof(JsonData));

        postSuccessHandler.add(postAvatarSuccess);
        postFailure.add(postAvatarFailed);
        postStfailure.add(postAvatarError);

        Server.saveAvatarAndKitBag(playerAvatar, postSuccessHandler, postFailure, postStfailure);
    }

    public virtual void postAvatarSuccess(bool posted) {
        removePostAvatarListeners();
        App app = App.Instance();
        // Only the success path clears the avatar syncing flag; both failure handlers just detach
        // listeners.
        app.storeManager.accountStore.markAvatarSyncingRequired(false);

    }

    public virtual void postAvatarFailed(String error) {
        Debug.LogError(error);
        removePostAvatarListeners();
    }

    public virtual void postAvatarError(object obj) {
        removePostAvatarListeners();
    }

    private void removePostAvatarListeners() {
        if (postSuccessHandler != null) {
            postSuccessHandler.remove(postAvatarSuccess);
            postSuccessHandler = null;
        }
        if (postFailure != null) {
            postFailure.remove(postAvatarFailed);
            postFailure = null;
        }
        if (postStfailure != null) {
            postStfailure.remove(postAvatarError);
            postStfailure = null;
        }
    }

    //Posting the playerDisplay Name ie First and last name
    public virtual void postFirstAndLastName(String firstName, String lastName) {

        // Same pattern as postAvatar: fresh signals per call, detached by the matching remove
        // helper whichever outcome arrives.
        postNameSuccessHandler = new Signal1(typeof(bool));
        postNameFailure = new Signal1(typeof(String));
        postNameStfailure = new Signal1(typeof(JsonData));

        postNameSuccessHandler.add(postDisplayNameSuccess);
        postNameFailure.add(postDisplayNameFailed);
        postNameStfailure.add(postDisplayNameError);

        Server.updatePlayerName(firstName, lastName, postNameSuccessHandler, postNameFailure, postNameStfailure);
    }

    public virtual void postDisplayNameSuccess(bool posted) {
        removePostDisplayNameListeners();
        App app = App.Instance();
        // Marks the display name as synced; both failure handlers leave the flag untouched.
        app.storeManager.accountStore.markDisplayNameSyncingRequired(false);

    }

    public virtual void postDisplayNameFailed(String error) {
        Debug.LogError(error);
        removePostDisplayNameListeners();
    }

    public virtual void postDisplayNameError(JsonData error) {
        removePostDisplayNameListeners();
    }

    private void removePostDisplayNameListeners() {
        if (postNameSuccessHandler != null) {
            postNameSuccessHandler.remove(postDisplayNameSuccess);
            postNameSuccessHandler = null;
        }
        if (postNameFailure != null) {
            postNameFailure.remove(postDisplayNameFailed);
            postNameFailure = null;
        }
        if (postNameStfailure != null) {
            postNameStfailure.remove(postDisplayNameError);
            postNameStfailure = null;
        }
    }
}
