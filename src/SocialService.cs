using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A way of signing in (Facebook, Game Center, Google Play, the game's own e-mail account). login
/// reports through onLogin; authenticate then sends the service's user to the game server and
/// reports through onServiceAdded (the player signed in to, or true when the service was linked
/// to the current player), onAuthConflict (the service's user belongs to another player) or
/// onAuthError (a message).
/// </summary>
[Serializable]
public class SocialService
{
	public const int loginSuccess = 0;
	public const int loginError = 1;
	public const int loginCancelled = 2;

	public string id;
	public string name;
	public string loginEmail;

	public readonly Signal1 onLogin = new Signal1(typeof(int));
	public readonly Signal1 onAuthError = new Signal1(typeof(string));
	public readonly Signal1 onAuthConflict = new Signal1(typeof(STPlayer));
	public readonly Signal1 onServiceAdded = new Signal1(typeof(object));
	public readonly Signal1 onFriendsFollowed = new Signal1(typeof(bool));
	/// <summary>The error (null when posted) and whether the player cancelled.</summary>
	public Signal2 onScreenshotPosted = new Signal2(typeof(string), typeof(bool));

	/// <summary>The signals of the sign-in request under way, made fresh by addListeners.</summary>
	protected Signal1 successHandler;
	protected Signal1 failure;
	protected Signal1 stfailure;

	public SocialService()
	{
	}

	public virtual bool isLoggedIn()
	{
		return false;
	}

	public virtual void login()
	{
		onLogin.dispatch(loginError);
	}

	public virtual void logout()
	{
		loginEmail = null;
		removeListeners();
	}

	public virtual void authenticate()
	{
	}

	public virtual void fetchFriends()
	{
	}

	/// <summary>Remembers who signed in with this service, after a switch of player; nothing here.</summary>
	public virtual void savePlayerId()
	{
	}

	public virtual void logLogin(int result)
	{
		Debug.Log("SocialService.logLogin. service: " + name + " - result: " + result);
	}

	/// <summary>Makes the signals for a sign-in request and listens to them.</summary>
	protected virtual void addListeners()
	{
		removeListeners();
		successHandler = new Signal1(typeof(object));
		failure = new Signal1(typeof(string));
		stfailure = new Signal1(typeof(object));
		successHandler.add(new Action<object>(stickTennisLoginSuccess));
		failure.add(new Action<string>(stickTennisLoginError));
		stfailure.add(new Action<object>(stickTennisLoginFailed));
	}

	protected virtual void removeListeners()
	{
		if (successHandler != null)
			successHandler.removeAll();
		if (failure != null)
			failure.removeAll();
		if (stfailure != null)
			stfailure.removeAll();
		successHandler = null;
		failure = null;
		stfailure = null;
	}

	protected virtual void stickTennisLoginSuccess(object obj)
	{
		removeListeners();
		logLogin(loginSuccess);
		onServiceAdded.dispatch(obj);
	}

	protected virtual void stickTennisLoginError(string error)
	{
		removeListeners();
		logLogin(loginError);
		onAuthError.dispatch(error);
	}

	/// <summary>A player is a conflict; anything else is the server's message.</summary>
	protected virtual void stickTennisLoginFailed(object error)
	{
		removeListeners();
		logLogin(loginError);
		if (error is STPlayer)
			onAuthConflict.dispatch(error);
		else
			onAuthError.dispatch(Convert.ToString(error));
	}

	/// <summary>Follows the players behind the service's user ids; onFriendsFollowed reports the outcome.</summary>
	public virtual void followFriends(List<string> ids)
	{
		JsonRequest request = new JsonRequest();
		request.success.add(new Action<object>(delegate(object done)
		{
			request.removeServiceListeners();
			onFriendsFollowed.dispatch(done is bool && (bool)done);
		}));
		request.failure.add(new Action<object>(delegate(object error)
		{
			request.removeServiceListeners();
			onFriendsFollowed.dispatch(false);
		}));
		request.stFailure.add(new Action<object>(delegate(object error)
		{
			request.removeServiceListeners();
			onFriendsFollowed.dispatch(false);
		}));
		Server.followFriends(id, ids, request);
	}

	/// <summary>Drops every listener; the service stays usable.</summary>
	public virtual void dispose()
	{
		removeListeners();
		onLogin.removeAll();
		onAuthError.removeAll();
		onAuthConflict.removeAll();
		onServiceAdded.removeAll();
		onFriendsFollowed.removeAll();
		onScreenshotPosted.removeAll();
	}
}
