// Stand-in for the Unity engine's social platforms (Game Center): no real service; the local user
// is a fixed local player who signs in at once and has no friends.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		IUserProfile[] friends { get; }
		void Authenticate(Action<bool> callback);
		void LoadFriends(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}

	/// <summary>The fixed local user of a sign-in stand-in.</summary>
	public class LocalUser : ILocalUser
	{
		readonly string _id, _userName;
		public LocalUser(string id, string userName) { _id = id; _userName = userName; }
		public string id { get { return authenticated ? _id : "0"; } }
		public string userName { get { return authenticated ? _userName : "Lerpz"; } }
		public bool authenticated { get; private set; }
		public IUserProfile[] friends { get { return new IUserProfile[0]; } }
		public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
		public void LoadFriends(Action<bool> callback) { callback(authenticated); }
	}

	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new GameCenter.GameCenterPlatform();
		public static ILocalUser localUser { get { return Active.localUser; } }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform : ISocialPlatform
	{
		readonly ILocalUser user = new LocalUser("G:1000001", "localplayer");
		public ILocalUser localUser { get { return user; } }
		public static void ShowDefaultAchievementCompletionBanner(bool value) { }
	}
}
