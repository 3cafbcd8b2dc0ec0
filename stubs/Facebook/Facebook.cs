// Stand-in for the Facebook prefab (its Facebook script over the Facebook SDK, and its
// RequiredFBPermissions component): no real service; one fixed local user signs in at once,
// grants every permission asked, has no friends, and posts go only to the log. It takes the
// messages FacebookService sends and answers through the callbacks it registered.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[RequireComponent(typeof(RequiredFBPermissions))]
public class Facebook : MonoBehaviour
{
	// The fixed local user: id, first name, last name, e-mail.
	static readonly string[] localUser = { "1000001", "Local", "Player", "localplayer@facebook.invalid" };

	object loginTarget, logoutTarget, friendsTarget, postTarget;

	RequiredFBPermissions permissions { get { return GetComponent<RequiredFBPermissions>(); } }

	public void onLoginCallback(object target) { loginTarget = target; }
	public void onLogOutCallBack(object target) { logoutTarget = target; }
	public void onFriendsCallback(object target) { friendsTarget = target; }
	public void onScreenshotPostedCallback(object target) { postTarget = target; }

	/// <summary>Signs the fixed user in, granting the permissions, and answers
	/// authenticateLoginResponse(loginSuccess).</summary>
	public void login(Dictionary<string, string> options)
	{
		Debug.Log("Facebook stand-in: signing in " + localUser[0] + " from " + (options != null && options.ContainsKey("screen") ? options["screen"] : ""));
		permissions.publishActionsGranted = true;
		permissions.userFriendsGranted = true;
		object success = loginTarget == null ? null : loginTarget.GetType().GetField("loginSuccess", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
		Answer(loginTarget, "authenticateLoginResponse", success);
	}

	public void LogOut()
	{
		Debug.Log("Facebook stand-in: signed out");
		permissions.publishActionsGranted = false;
		permissions.userFriendsGranted = false;
		Answer(logoutTarget, "logoutCallBack", true);
	}

	/// <summary>Fills the list with the user's id, first name, last name and e-mail.</summary>
	public void SetPlayerData(List<string> data)
	{
		data.Clear();
		data.AddRange(localUser);
	}

	/// <summary>Answers fetchFriendsResponse with the user's friends (none), or null without the
	/// friends permission.</summary>
	public void fetchFriends()
	{
		Answer(friendsTarget, "fetchFriendsResponse", permissions.userFriendsGranted ? new List<object>() : null);
	}

	/// <summary>Writes the post to the log and answers screenshotPostedResponse with no error, or
	/// with FBPublishPermissionsNotGranted without the publish permission.</summary>
	public void TakeScreenshotAndPost(Dictionary<string, object> post = null)
	{
		if (!permissions.publishActionsGranted)
		{
			Answer(postTarget, "screenshotPostedResponse", "FBPublishPermissionsNotGranted");
			return;
		}
		Debug.Log("Facebook stand-in: posted screenshot" + (post != null && post.ContainsKey("message") ? " with message: " + post["message"] : ""));
		Answer(postTarget, "screenshotPostedResponse", null);
	}

	/// <summary>The granted permissions are already known, so there is nothing to fetch.</summary>
	public void getPermissions() { }
	public void requestPublishPermissions() { permissions.publishActionsGranted = true; }
	public void requestUserFriendsPermissions() { permissions.userFriendsGranted = true; }

	static void Answer(object target, string method, object value)
	{
		if (target == null)
		{
			Debug.LogWarning("Facebook stand-in: no callback registered for " + method);
			return;
		}
		try { target.GetType().GetMethod(method).Invoke(target, new[] { value }); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
	}
}

/// <summary>The permissions the current screen needs and the ones the user has granted.</summary>
public class RequiredFBPermissions : MonoBehaviour
{
	public enum PermissionTypes { PublicProfile, UserFriends, PublishAction }

	public PermissionTypes requiredPermission;
	public bool publishActionsGranted;
	public bool userFriendsGranted;

	/// <summary>Screens that post screenshots need publishing; the friends screen needs the friends
	/// list; any other screen needs the public profile only.</summary>
	public void getPermissionRequired(string sceneName)
	{
		switch (sceneName)
		{
			case "RankingScene":
			case "TrophyCabinet":
				requiredPermission = PermissionTypes.PublishAction;
				break;
			case "FriendsScene":
				requiredPermission = PermissionTypes.UserFriends;
				break;
			default:
				requiredPermission = PermissionTypes.PublicProfile;
				break;
		}
	}
}
