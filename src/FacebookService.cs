/*
 * Connects the game's social-service interface to a Facebook component on a prefab instance,
 * talking to it only through Unity SendMessage calls, while its public Response and CallBack
 * methods take the results. Before most requests it sends an "on...Callback" message carrying
 * itself, registering this object to receive the answer. Login state is cached in isPlayerloggedIn
 * and mirrored in the settings store under "isFacebookLogin", and "facebookLogoutInProgress" marks
 * a logout that is still pending. Screenshot posting goes through a popup, and the popup's
 * dismissal decides whether the captured texture is sent or destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class FacebookService : SocialService {
    /// <summary>
    /// Backing field for the lazily created facebookService property.
    /// </summary>
    private GameObject _facebookService;

    /// <summary>
    /// Cached login flag, seeded from the settings store in the constructor and changed by logout,
    /// logoutCallBack and authenticateLoginResponse.
    /// </summary>
    private bool isPlayerloggedIn;

    /// <summary>
    /// Null until the facebookService property first creates the instance, so canPostScreenshotToFB
    /// needs an earlier call that touched facebookService.
    /// </summary>
    private RequiredFBPermissions fbPermissions;

    /// <summary>
    /// Non-null while a post popup is open; postScreenshotToFB uses it as the guard against opening
    /// a second popup.
    /// </summary>
    private FacebookPostPopup facebookPostPopup;

    /// <summary>
    /// Capture kept between opening the popup and posting; released only by disposeScreenShot.
    /// </summary>
    private Texture2D screenshot;

    private SettingsStore settingsStore;

    public FacebookService(SettingsStore settingsStore) : base()
    {
        id = "facebook";
        name = "Facebook";
        this.settingsStore = settingsStore;
        // A stored 1 means logged in; any other value read for the key counts as logged out.
        isPlayerloggedIn = settingsStore.retrieve("isFacebookLogin") == 1;
    }

    private GameObject facebookService {
        get {
            // Unity's bool conversion is false for null and for a destroyed object, so the
            // instance is re-created after destruction, not only on first use.
            if (!(bool)_facebookService) {
                _facebookService = (GameObject)UnityEngine.Object.Instantiate((GameObject)Resources.Load("Facebook", typeof(GameObject)));
                // Keeps the instance alive across scene loads, so permission state and registered
                // callback targets survive level changes.
                UnityEngine.Object.DontDestroyOnLoad(_facebookService);
                fbPermissions = _facebookService.GetComponent<RequiredFBPermissions>();
                _facebookService.SendMessage("onLogOutCallBack", this);
            }
            return _facebookService;
        }
    }

    public static bool isSupported()
    {
        return true;
    }

    public override bool isLoggedIn()
    {
        if ((bool)facebookService)
        {
            // Asks the component which permission the current level needs; this updates
            // requiredPermission, which the checks below read.
            fbPermissions.getPermissionRequired(Application.loadedLevelName);
            // A level needing publish or friends permission counts as logged in only when that
            // permission is also granted; otherwise the cached flag alone decides.
            if (fbPermissions.requiredPermission == RequiredFBPermissions.PermissionTypes.PublishAction)
            {
                return isPlayerloggedIn && fbPermissions.publishActionsGranted;
            }
            if (fbPermissions.requiredPermission == RequiredFBPermissions.PermissionTypes.UserFriends)
            {
                return isPlayerloggedIn && fbPermissions.userFriendsGranted;
            }
        }
        return isPlayerloggedIn;
    }

    public override void login()
    {
        facebookService.SendMessage("onLoginCallback", this);
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary["screen"] = Application.loadedLevelName;
        // Passes the pending-logout flag, which logout sets and authenticateLoginResponse clears,
        // in its string form.
        dictionary["logout"] = settingsStore.retrieve("facebookLogoutInProgress").ToString();
        facebookService.SendMessage("login", dictionary);
    }

    public override void logout()
    {
        // Does nothing when the player is not logged in.
        if (isPlayerloggedIn)
        {
            // Marks the logout as pending so that the next login request can pass this on to the
            // component.
            settingsStore.store("facebookLogoutInProgress", 1);
            facebookService.SendMessage("onLogOutCallBack", this);
            facebookService.SendMessage("LogOut");
            // Only the in-memory flag is cleared here; the stored "isFacebookLogin" is reset in
            // logoutCallBack.
            isPlayerloggedIn = false;
            base.logout();
        }
    }

    /// <summary>
    /// Clears both the stored and cached login state whatever value loggedOut has.
    /// </summary>
    public virtual void logoutCallBack(bool loggedOut)
    {
        settingsStore.store("isFacebookLogin", 0);
        isPlayerloggedIn = false;
    }

    public virtual void authenticateLoginResponse(int result)
    {
        settingsStore.store("facebookLogoutInProgress", 0);
        // For example, loginSuccess stores 1, and any other result code stores 0.
        settingsStore.store("isFacebookLogin", result == SocialService.loginSuccess ? 1 : 0);
        isPlayerloggedIn = (result == SocialService.loginSuccess);
        // Listeners receive the raw result code, not a bool.
        onLogin.dispatch(result);
    }

    public virtual void fetchFriendsResponse(List<object> friendsList)
    {
        // A null list is treated as the friends permission not being granted.
        if (!RuntimeServices.EqualityOperator(friendsList, null))
        {
            List<string> friendIds = new List<string>();
            for (int i = 0; i < friendsList.Count; i++)
            {
                friendIds.Add(friendsList[i].ToString());
            }
            // The caller's list is emptied after its entries are copied as strings.
            friendsList.Clear();
            friendsList = null;
            followFriends(friendIds);
        }
        else
        {
            App.Instance().messagePopup.show(StringsStore.Get("FBFriendsPermissionsNotGranted"));
            onFriendsFollowed.dispatch(false);
        }
    }

    public virtual void screenshotPostedResponse(string error)
    {
        // The popup and texture are released before reporting, on success and on error alike.
        removePostingHandlers();
        disposeScreenShot();
        // A null or empty error means success; the permission error code shows its own message,
        // and every other error shows a generic one.
        if (!string.IsNullOrEmpty(error))
            if (error == "FBPublishPermissionsNotGranted")
                App.Instance().messagePopup.show(StringsStore.Get("FBPublishPermissionsNotGranted"));
            else
                App.Instance().messagePopup.show(StringsStore.Get("cannotPostScreenshot"));
        // The second argument is false here and true in the cancel path of onPostPopupDismissed,
        // which lets listeners tell a cancel from a post attempt.
        onScreenshotPosted.dispatch(error, false);
    }

    public override void authenticate()
    {
        Hashtable loginData = new Hashtable();
        List<string> playerData = new List<string>();
        // SendMessage runs synchronously, so the component must fill playerData with id, first
        // name, last name and email in that order; fewer than four entries makes the indexing
        // below throw.
        facebookService.SendMessage("SetPlayerData", playerData);
        loginData.Add("facebookId", playerData[0]);
        loginData.Add("firstName", playerData[1]);
        loginData.Add("lastName", playerData[2]);
        loginData.Add("email", playerData[3]);
        loginEmail = playerData[3];
        // Listeners are attached before the server request whose handlers they serve.
        addListeners();
        Server.sendFacebookLogin(loginData, successHandler, failure, stfailure);
    }

    public override void fetchFriends()
    {
        facebookService.SendMessage("onFriendsCallback", this);
        facebookService.SendMessage("fetchFriends");
    }

    public virtual void takeScreenshotAndPostToFB()
    {
        facebookService.SendMessage("onScreenshotPostedCallback", this);
        facebookService.SendMessage("TakeScreenshotAndPost");
    }

    public virtual bool canPostScreenshotToFB()
    {
        // Shows the permission message as a side effect when publishing isn't granted.
        if (!fbPermissions.publishActionsGranted)
            App.Instance().messagePopup.show(StringsStore.Get("FBPublishPermissionsNotGranted"));
        return fbPermissions.publishActionsGranted;
    }

    public virtual void postScreenshotToFB(string message, string url, string callbackGameObjectName, string callbackMethodName)
    {
        // Only one post popup can be open; a second call while one is open keeps its screenshot.
        if (facebookPostPopup == null)
        {
            screenshot = ScreenCaptureService.Capture();
            facebookPostPopup = FacebookPostPopup.create(message, screenshot);
            // The handler compares equal by owner, so the fresh instances created in later remove
            // calls match this one.
            facebookPostPopup.dismissed.add(new PostPopupDismissedHandler(this));
            facebookPostPopup.show();
        }
    }

    void onPostPopupDismissed(bool postPicture, string updatedMessage)
    {
        if (facebookPostPopup != null)
        {
            // Only unsubscribes; the popup stays set until removePostingHandlers disposes it.
            facebookPostPopup.dismissed.remove(new PostPopupDismissedHandler(this));
        }
        // On confirm, the texture goes out with the edited message and a null url, and
        // screenshotPostedResponse later releases it and the popup.
        if (postPicture)
        {
            facebookService.SendMessage("onScreenshotPostedCallback", this);
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary["message"] = updatedMessage;
            dictionary["url"] = null;
            dictionary["screenshot"] = screenshot;
            facebookService.SendMessage("TakeScreenshotAndPost", dictionary);
        }
        else
        {
            disposeScreenShot();
            removePostingHandlers();
            // A null error with true signals that the user cancelled.
            onScreenshotPosted.dispatch(null, true);
        }
    }

    void removePostingHandlers()
    {
        if (facebookPostPopup != null)
        {
            facebookPostPopup.dismissed.remove(new PostPopupDismissedHandler(this));
            facebookPostPopup.dispose();
            facebookPostPopup = null;
        }
    }

    void disposeScreenShot()
    {
        // Unity's bool check skips a texture that is null or already destroyed.
        if ((bool)screenshot)
        {
            UnityEngine.Object.Destroy(screenshot);
            screenshot = null;
        }
    }

    public override void dispose()
    {
        base.dispose();
        removePostingHandlers();
        disposeScreenShot();
    }

    public virtual void fetchPermissions()
    {
        facebookService.SendMessage("getPermissions");
    }

    public virtual void requestPublishPermissions()
    {
        facebookService.SendMessage("requestPublishPermissions");
    }

    public virtual void requestUserFriendsPermissions()
    {
        facebookService.SendMessage("requestUserFriendsPermissions");
    }

    /// <summary>
    /// Adapts the popup's dismissed signal to onPostPopupDismissed, with args[0] as the post flag
    /// and args[1] as the edited message.
    /// </summary>
    private class PostPopupDismissedHandler : Boo.Lang.ICallable
    {
        private readonly FacebookService owner;

        public PostPopupDismissedHandler(FacebookService owner)
        {
            this.owner = owner;
        }

        public object Call(object[] args)
        {
            owner.onPostPopupDismissed((bool)args[0], (string)args[1]);
            return null;
        }

        /// <summary>
        /// Equality by owner is what lets dismissed.remove find a handler that was added as a
        /// different instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            PostPopupDismissedHandler other = obj as PostPopupDismissedHandler;
            return other != null && other.owner == owner;
        }

        public override int GetHashCode()
        {
            return owner.GetHashCode();
        }
    }
}
