/*
 * Implements the social service over Unity's Social API for Game Center, keeping a login-attempt
 * marker in the settings store so a new login starts only when no earlier attempt is pending.
 * login stores "Wait" before calling Authenticate and "Ok" once the callback runs, and
 * canTryGameCenterLogin admits a new attempt only for an empty or "Ok" marker. authenticate sends
 * the local user's id and name to the server, and after a successful server login both are saved
 * to settings.
 */
using System;
using System.Collections.Generic;

using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

[Serializable]
public class GameCenterService : SocialService {
    public GameCenterService() : base()
    {
        name = "Game Center";
        id = "gamecenter";
    }

    [NonSerialized]
    static string gcLoginAttemptKey = "gcLoginAttempt";

    [NonSerialized]
    static string gcLoginAttemptValueWait = "Wait";

    [NonSerialized]
    static string gcLoginAttemptValueReturned = "Ok";

    /// <summary>
    /// Reports Game Center as unsupported unconditionally.
    /// </summary>
    public static bool isSupported()
    {
        return false;
    }

    public override bool isLoggedIn()
    {
        return Social.localUser.authenticated;
    }

    public virtual string playerId {
        get {
            return Social.localUser.id;
        }
    }

    public virtual string userDisplayName {
        get {
            return Social.localUser.userName;
        }
    }

    public static bool canTryGameCenterLogin()
    {
        string attempt = App.Instance().storeManager.settingsStore.retrieveString(gcLoginAttemptKey);
        // For example, an empty marker gives true, "Ok" gives true, and "Wait" or any other stored
        // value gives false.
        bool result = string.IsNullOrEmpty(attempt);
        if (!result)
        {
            result = (attempt == gcLoginAttemptValueReturned);
        }
        return result;
    }

    void storeGameCenterAttempt(string state)
    {
        Debug.Log("GameCenterService.storeGameCenterAttempt. state: " + state);
        App.Instance().storeManager.settingsStore.storeString(gcLoginAttemptKey, state);
    }

    public override void login()
    {
        // An already authenticated user gets success at once, without a new attempt or a marker
        // change.
        if (isLoggedIn())
        {
            Debug.Log("GameCenterService.login. User is already logged in. Calling callback.");
            onLogin.dispatch(SocialService.loginSuccess);
        }
        else if (!canTryGameCenterLogin())
        {
            Debug.LogWarning("GameCenterService.login. Cannot login user to game center.");
            GAManager.logGameCenterAttempt("GameCenter", "AttemptDenied");
            onLogin.dispatch(SocialService.loginError);
        }
        else
        {
            Debug.Log("GameCenterService.login");
            // Written before Authenticate, so if the callback never runs the marker stays "Wait"
            // and later logins are denied with loginError.
            storeGameCenterAttempt(gcLoginAttemptValueWait);
            GAManager.logGameCenterAttempt("GameCenter", "Attempt");
            GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
            Social.localUser.Authenticate(delegate(bool success) {
                Debug.Log("GameCenterService.login response: " + success);
                // Set whether or not authentication succeeded, so a failed attempt doesn't block
                // the next one.
                storeGameCenterAttempt(gcLoginAttemptValueReturned);
                GAManager.logGameCenterAttempt("GameCenter", "Result");
                if (success)
                {
                    onLogin.dispatch(SocialService.loginSuccess);
                    return;
                }
                onLogin.dispatch(SocialService.loginError);
            });
        }
    }

    public override void logout()
    {
        base.logout();
    }

    public override void authenticate()
    {
        Debug.Log("GameCenterService.authenticate");
        addListeners();
        // The Game Center user name is what gets stored as loginEmail.
        loginEmail = Social.localUser.userName;
        Server.sendGameCenterLogin(Social.localUser.id, Social.localUser.userName, successHandler, failure, stfailure);
    }

    public override void fetchFriends()
    {
        Social.localUser.LoadFriends(HandleFriendsLoaded);
    }

    /// <summary>
    /// The success flag is not checked; ids are read from Social.localUser.friends as they stand
    /// and passed to followFriends.
    /// </summary>
    void HandleFriendsLoaded(bool success)
    {
        List<string> friendIds = new List<string>();
        int i = 0;
        IUserProfile[] friends = Social.localUser.friends;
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
        // The id and name are saved only after the base success handling has run.
        savePlayerId();
    }

    public override void savePlayerId()
    {
        App app = App.Instance();
        app.storeManager.settingsStore.storeString("gcLoginId", playerId);
        app.storeManager.settingsStore.storeString("gcLoginName", userDisplayName);
    }
}
