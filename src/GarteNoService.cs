using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The game's own e-mail account as a sign-in service. login opens the sign-in view, whose
/// controller talks to the server and tells this service the outcome; onPostLogin fires when that
/// view is done.
/// </summary>
[Serializable]
public class GarteNoService : SocialService
{
	private StoreManager storeManager;

	/// <summary>Another player's account met at sign-in, handed on by the next authenticate.</summary>
	private STPlayer conflictPlayer;

	private bool followedFriendsFetched;

	public readonly Signal0 onPostLogin = new Signal0();

	public GarteNoService(StoreManager storeManager) : base()
	{
		this.storeManager = storeManager;
		id = "garteno";
		name = "GarteNo";
	}

	public override bool isLoggedIn()
	{
		return !string.IsNullOrEmpty(loginEmail);
	}

	public override void login()
	{
		App app = App.Instance();
		app.hideServerWaitIndicator();
		app.pushView("Gartenologin");
	}

	public override void authenticate()
	{
		if (conflictPlayer != null)
		{
			STPlayer player = conflictPlayer;
			conflictPlayer = null;
			onAuthConflict.dispatch(player);
		}
		else
		{
			onServiceAdded.dispatch(true);
		}
	}

	/// <summary>The e-mail account was linked to the signed-in player.</summary>
	public virtual void onLoginSuccess()
	{
		conflictPlayer = null;
		storeManager.accountStore.updatePlayerGarteNoStatus(true);
	}

	/// <summary>The account belongs to another player: reported as a login whose authentication
	/// meets that player.</summary>
	public virtual void stickTennisLoginConflict(STPlayer player)
	{
		conflictPlayer = player;
		onLogin.dispatch(loginSuccess);
	}

	public virtual void serverError(string error)
	{
		Debug.Log("GarteNoService.serverError: " + error);
	}

	/// <summary>Fetches the players the user follows into the account store; once, unless forced.</summary>
	public virtual void fetchFollowedFriends(bool force)
	{
		if (followedFriendsFetched && !force)
			return;
		JsonRequest request = new JsonRequest();
		request.success.add(new Action<object>(delegate(object friends)
		{
			request.removeServiceListeners();
			foreach (STFriend friend in ((Hashtable)friends).Values)
				storeManager.accountStore.insertFollowedPlayer(friend);
			followedFriendsFetched = true;
		}));
		request.failure.add(new Action<object>(delegate(object error)
		{
			request.removeServiceListeners();
		}));
		request.stFailure.add(new Action<object>(delegate(object error)
		{
			request.removeServiceListeners();
		}));
		Server.fetchFollowedFriends(request);
	}

	public override void logout()
	{
		conflictPlayer = null;
		followedFriendsFetched = false;
		base.logout();
	}

	public override void dispose()
	{
		base.dispose();
		conflictPlayer = null;
		onPostLogin.removeAll();
	}
}
