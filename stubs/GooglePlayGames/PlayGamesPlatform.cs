// Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform): no real service;
// the device's local player (GAME_GOOGLE_USER_ID and GAME_GOOGLE_USER_NAME, else a fixed one) signs
// in at once and has no friends.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		readonly LocalUser user = new LocalUser(Environment.GetEnvironmentVariable("GAME_GOOGLE_USER_ID") ?? "GPG:1000001", Environment.GetEnvironmentVariable("GAME_GOOGLE_USER_NAME") ?? "localplayer");

		public ILocalUser localUser { get { return user; } }

		/// <summary>Signs the local player in and answers true through the callback.</summary>
		public void Authenticate(Action<bool> callback)
		{
			Debug.Log("GooglePlayGames stand-in: signing in the local player");
			user.Authenticate(callback);
		}

		public bool IsAuthenticated() { return user.authenticated; }

		public void ShowAchievementsUI() { Debug.Log("GooglePlayGames stand-in: achievements UI (not shown)"); }
	}
}
