// Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform): no real service;
// one fixed local player signs in at once and has no friends.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		readonly LocalUser user = new LocalUser("GPG:1000001", "localplayer");

		public ILocalUser localUser { get { return user; } }

		/// <summary>Signs the fixed local player in and answers true through the callback.</summary>
		public void Authenticate(Action<bool> callback)
		{
			Debug.Log("GooglePlayGames stand-in: signing in the local player");
			user.Authenticate(callback);
		}

		public bool IsAuthenticated() { return user.authenticated; }

		public void ShowAchievementsUI() { Debug.Log("GooglePlayGames stand-in: achievements UI (not shown)"); }
	}
}
