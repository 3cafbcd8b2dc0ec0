// The host: does Unity's part and no more. It registers the scenes, loads "Splash", runs frames
// and carries out the commands it reads, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityStandIn;

namespace Host
{
	public static class GameHost
	{
		/// <summary>Each scene the game loads, with the components of its root object.</summary>
		static readonly Dictionary<string, Type[]> scenes = new Dictionary<string, Type[]>
		{
			{ "Splash", new[] { typeof(Splash) } },
			{ "Login", new[] { typeof(LoginSelection) } },
			{ "AnonymousLogin", new[] { typeof(LoginSelection) } },
			{ "Gartenologin", new[] { typeof(GartenologinController) } },
			{ "GartenoCreateAccount", new[] { typeof(GartenoCreateAccountController) } },
			{ "ResetPasswordScene", new[] { typeof(ResetPasswordSceneController) } },
			{ "MainMenu", new[] { typeof(MainMenu) } },
			{ "PreMatch", new[] { typeof(PreMatchView) } },
			{ "TennisScene", new[] { typeof(GameView) } },
			{ "PracticeGameView", new[] { typeof(GameView) } },
			{ "PracticeIntroduction", new[] { typeof(PracticeIntroductionController) } },
			{ "TutorialGameView", new[] { typeof(TutorialGameView) } },
			{ "RestartGameView", new[] { typeof(RestartGameView) } },
			{ "RankingScene", new[] { typeof(RankingSceneController), typeof(GetSeasonNumber) } },
			{ "TourMenu", new[] { typeof(TourMenuController) } },
			{ "TourScheduleMenu", new[] { typeof(TourScheduleMenuController) } },
			{ "TourSelectionMenu", new[] { typeof(TourSelectionMenuController) } },
			{ "ChangeTourMenu", new[] { typeof(TourSelectionMenuController) } },
			{ "ChangeNameScreen", new[] { typeof(ChangeNameScreenController) } },
			{ "DrawView", new[] { typeof(DrawViewController) } },
			{ "TournamentEndView", new[] { typeof(TournamentEndViewController) } },
			{ "DailyIntroductionView", new[] { typeof(DailyIntroductionViewController) } },
			{ "FriendsScene", new[] { typeof(FriendsSceneController) } },
			{ "TrophyCabinet", new[] { typeof(TrophyCabinetController) } },
			{ "SettingsMenu", new[] { typeof(SettingsMenu) } },
			{ "SelectLanguage", new[] { typeof(SelectLanguageController) } },
			{ "UpdateGame", new[] { typeof(UpdateGame) } },
			{ "InterstitialAdView", new[] { typeof(InterstitialAdView) } },
			{ "AboutMenu", new[] { typeof(AboutMenuController) } },
			{ "ChangeAppearanceScene", new[] { typeof(ChangeAppearanceSceneController) } },
			{ "PracticeMenu", new[] { typeof(PracticeMenuController) } },
		};

		/// <summary>The sign-in screen's buttons, which LoginSelection finds by name.</summary>
		static readonly Dictionary<string, Type[]> loginButtons = new Dictionary<string, Type[]> { { "FacebookButton", new[] { typeof(tk2dUIItem) } }, { "GameCenterButton", new[] { typeof(tk2dUIItem) } }, { "GooglePlusButton", new[] { typeof(tk2dUIItem) } }, { "GarteNoButton", new[] { typeof(tk2dUIItem) } }, { "AnonymousButton", new[] { typeof(tk2dUIItem) } } };

		/// <summary>Objects of a scene that the game finds by name, beside its root.</summary>
		static readonly Dictionary<string, Dictionary<string, Type[]>> sceneObjects = new Dictionary<string, Dictionary<string, Type[]>>
		{
			// StickTennis, which starts the game, lives beside the splash, not on it: App destroys the splash's object.
			{ "Splash", new Dictionary<string, Type[]> { { "StickTennis", new[] { typeof(StickTennis) } } } },
			{ "MainMenu", new Dictionary<string, Type[]> { { "MenuSideBar", new[] { typeof(MenuSideBar) } }, { "Scroller", new Type[0] }, { "CharacterTransform", new Type[0] } } },
			{ "PreMatch", new Dictionary<string, Type[]> { { "MenuSideBar", new[] { typeof(MenuSideBar) } } } },
			{ "RankingScene", new Dictionary<string, Type[]> { { "RankTable", new Type[0] }, { "HelpButton", new[] { typeof(tk2dUIItem) } } } },
			{ "FriendsScene", new Dictionary<string, Type[]> { { "EmailInput", new[] { typeof(tk2dUITextInput) } }, { "SearchButton", new[] { typeof(tk2dUIItem) } } } },
			{ "Login", loginButtons },
			{ "AnonymousLogin", loginButtons },
			{ "Gartenologin", new Dictionary<string, Type[]> { { "SignInButton", new[] { typeof(tk2dUIItem) } }, { "ForgotPasswordButton", new[] { typeof(tk2dUIItem) } }, { "CreateAccountButton", new[] { typeof(tk2dUIItem) } }, { "EmailInput", new[] { typeof(tk2dUITextInput) } }, { "PasswordInput", new[] { typeof(tk2dUITextInput) } } } },
			{ "GartenoCreateAccount", new Dictionary<string, Type[]> { { "CreateAccountButton", new[] { typeof(tk2dUIItem) } }, { "EmailInput", new[] { typeof(tk2dUITextInput) } }, { "PasswordInput", new[] { typeof(tk2dUITextInput) } } } },
			{ "ResetPasswordScene", new Dictionary<string, Type[]> { { "EmailInput", new[] { typeof(tk2dUITextInput) } }, { "ResetPasswordButton", new[] { typeof(tk2dUIItem) } } } },
		};

		static GameServer server;

		/// <summary>Registers the scenes, starts the game-server stand-in at GAME_SERVER's address
		/// when asked and that address is this machine's (the program asks; a test starts its own),
		/// loads "Splash" and runs the first frame.</summary>
		public static void Start(bool startServer)
		{
			Runtime.Reset();
			foreach (var scene in scenes)
			{
				Runtime.RegisterScene(scene.Key, scene.Value);
				if (sceneObjects.TryGetValue(scene.Key, out var objects))
					foreach (var o in objects) Runtime.RegisterSceneObject(scene.Key, o.Key, o.Value);
			}
			// Left empty in the editor: the view makes its confirmation popup when the field is null.
			Runtime.unwired.Add("ResetPasswordSceneController.confirmatonMessage");
			// The rating popup's prefab and the trophy panel hold no App (a scene object): the game gives them the running one.
			Runtime.unwired.Add("RatingMessagePopup.app");
			Runtime.unwired.Add("TrophyDetailPanel.app");
			// The appearance pickers' dots are linked in a ring in the scene; the view builds them.
			foreach (string ring in new[] { "CustomizeAppearanceControl.firstDot", "CustomizeAppearanceDot.next", "CustomizeAppearanceDot.prev" })
				Runtime.unwired.Add(ring);
			// The side bar's panels find the player's character under "CharacterTransform", in PreMatch too.
			Runtime.wiredNames["PreMatchView.playerTransform"] = "CharacterTransform";
			// The pack offer's prefab holds a colour set for each promotion, blank as its art.
			Runtime.placeholderData["PromotionBundle.bundleColours"] = () => Enum.GetValues(typeof(PromotionBundle.PromotionName)).Cast<PromotionBundle.PromotionName>().Select(n => new PromotionBundle.BundleColor { promotion = n }).ToArray();
			// A GAME_SERVER on another machine is that server: the stand-in serves this machine only.
			if (startServer && server == null && new Uri(AppConfig.serverDomain()).IsLoopback)
			{
				server = new GameServer(Application.streamingAssetsPath, Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_SERVER_FILE") ?? "server.json"));
				server.Start(AppConfig.serverDomain());
			}
			Application.LoadLevel("Splash");
			Runtime.Frame();
		}

		/// <summary>Carries out one command and says what it did. "background" and "notify" do the
		/// device's part: the app goes to the background and back; a push notification arrives.</summary>
		public static string Execute(string line)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return "";
			try
			{
				switch (words[0])
				{
					case "wait":
						float seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
						Runtime.Wait(seconds);
						return "waited " + seconds + " s";
					case "tap":
						Driver.Tap(words[1]);
						return "tapped " + words[1];
					case "type":
						string text = string.Join(" ", words.Skip(2));
						Driver.Type(words[1], text);
						return "typed '" + text + "' into " + words[1];
					case "swipe":
						float[] p = words.Skip(1).Take(4).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
						Driver.Swipe(new Vector2(p[0], p[1]), new Vector2(p[2], p[3]));
						return "swiped";
					case "show":
						ViewContainer view = UnityEngine.Object.FindObjectOfType<App>() ? App.Instance().currentView : null;
						return "scene: " + Application.loadedLevelName + "\nview: " + (view ? view.name : "none") + "\n" + string.Join("\n", Driver.VisibleTexts());
					case "background":
						float away = float.Parse(words[1], CultureInfo.InvariantCulture);
						List<object[]> reminders = App.Instance().storeManager.pushNotificationManager.scheduled;
						Runtime.Broadcast("OnApplicationPause", true);
						Runtime.Wait(away);
						string shownAway = string.Join("\n", Driver.VisibleTexts());
						int scheduled = reminders.Count;
						Runtime.Broadcast("OnApplicationPause", false);
						return "in the background for " + away + " s, " + scheduled + " reminder(s) scheduled, showing:\n" + shownAway
							+ "\nback, " + reminders.Count + " reminder(s) left";
					case "notify":
						App.Instance().storeManager.pushNotificationManager.notificationReceived(words[1]);
						return "notification received: " + words[1];
					case "quit":
						Runtime.quitRequested = true;
						return "quit";
					default:
						return "unknown command: " + words[0];
				}
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
			{
				return "error: " + e.Message;
			}
		}
	}

	public static class Program
	{
		public static void Main()
		{
			GameHost.Start(true);
			Runtime.Wait(1f);
			string line;
			while (!Runtime.quitRequested && (line = Console.ReadLine()) != null)
				Console.WriteLine(GameHost.Execute(line));
		}
	}
}
