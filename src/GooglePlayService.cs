/*
 * Implements the social service on the Google Play Games platform singleton. login authenticates
 * through the platform and reports through onLogin, authenticate sends the platform user's id and
 * name to the server, fetchFriends follows the loaded friends, and a successful server login saves
 * the id and name to settings under Google-specific keys.
 */
using System;
using System.Collections.Generic;

using Boo.Lang.Runtime;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

[Serializable]
public class GooglePlayService : SocialService {
    public PlayGamesPlatform gpgPlatform;

    public int loginStatus;

    public GooglePlayService() : base()
    {
        // Starts as cancelled and is changed only by AuthenticateResponse; login does not update
        // it.
        loginStatus = SocialService.loginCancelled;
        gpgPlatform = PlayGamesPlatform.Instance;
        name = "Google+";
        id = "google";
    }

    public static bool isSupported()
    {
        return true;
    }

    public override void login()
    {
        // An already authenticated user gets success at once, without calling the platform.
        if (isLoggedIn())
        {
            Debug.Log("GooglePlayService.login. User is already logged in. Calling callback.");
            onLogin.dispatch(SocialService.loginSuccess);
        }
        else
        {
            Debug.Log("GooglePlayService.login");
            // Uses the same analytics call as Game Center, tagged "Google" to tell them apart.
            GAManager.logGameCenterAttempt("Google", "Attempt");
            gpgPlatform.Authenticate(delegate(bool success) {
                Debug.Log("GooglePlayService.login response: " + success);
                GAManager.logGameCenterAttempt("Google", "Result");
                if (success)
                {
                    onLogin.dispatch(SocialService.loginSuccess);
                    return;
                }
                onLogin.dispatch(SocialService.loginError);
            });
        }
    }

    public override bool isLoggedIn()
    {
        return gpgPlatform.IsAuthenticated();
    }

    public virtual string playerId {
        get {
            Debug.Log("gpg id " + gpgPlatform.localUser.id);
            return gpgPlatform.localUser.id;
        }
    }

    public virtual void showAchievments()
    {
        gpgPlatform.ShowAchievementsUI();
    }

    public virtual string userDisplayName {
        get {
            return gpgPlatform.localUser.userName;
        }
    }

    public override void logout()
    {
        base.logout();
    }

    public override void authenticate()
    {
        addListeners();
        // The platform user name is stored as loginEmail, and an empty string fills the third
        // server argument.
        loginEmail = gpgPlatform.localUser.userName;
        Server.sendGoogleLogin(gpgPlatform.localUser.id, gpgPlatform.localUser.userName, string.Empty, successHandler, failure, stfailure);
    }

    /// <summary>
    /// Records the outcome in loginStatus and dispatches the same code to onLogin.
    /// </summary>
    public virtual void AuthenticateResponse(bool success)
    {
        if (success)
        {
            loginStatus = SocialService.loginSuccess;
            onLogin.dispatch(SocialService.loginSuccess);
        }
        else
        {
            loginStatus = SocialService.loginError;
            onLogin.dispatch(SocialService.loginError);
        }
    }

    public override void fetchFriends()
    {
        gpgPlatform.localUser.LoadFriends(HandleFriendsLoaded);
    }

    /// <summary>
    /// The success flag is not checked; ids are read from the platform user's friends as they stand
    /// and passed to followFriends.
    /// </summary>
    void HandleFriendsLoaded(bool success)
    {
        List<string> friendIds = new List<string>();
        int i = 0;
        IUserProfile[] friends = gpgPlatform.localUser.friends;
        int length = friends.Length;
        while (i < length)
        {
            friendIds.Add(friends[i].id);
            i++;
        }
        followFriends(friendIds);
    }

    public override void dispose()
    {
        base.dispose();
    }

    protected override void stickTennisLoginSuccess(object obj)
    {
        base.stickTennisLoginSuccess(obj);
        savePlayerId();
    }

    public override void savePlayerId()
    {
        App app = App.Instance();
        // These keys differ from the "gcLogin" ones, so Game Center and Google ids can be stored
        // side by side.
        app.storeManager.settingsStore.storeString("gpgLoginId", playerId);
        app.storeManager.settingsStore.storeString("gpgLoginName", userDisplayName);
    }
}
