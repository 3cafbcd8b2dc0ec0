using System;
using Host;
using UnityEngine;
using UnityStandIn;
using Xunit;
using static GameRun;

/// <summary>The main menu (tiles, side bar, energy display, push-notification routing),
/// customising the player, and energy.</summary>
public class MenuTests
{
	static void Do(GameRun run, params string[] commands)
	{
		foreach (string command in commands)
			Assert.DoesNotContain("error", run.Do(command));
	}

	[Fact]
	public void MainMenuShowsItsTilesAndATileTapPushesItsView()
	{
		using (var run = new GameRun())
		{
			run.server.files["dailyChallenges.json"] = "[]"; // no daily challenge today: the menu offers the exhibition
			run.StartSignedIn();
			string shown = run.Do("show");
			Assert.Contains("Scroller/contentContainer/menuExhibition/title: Park Showdown", shown);
			Assert.Contains("Scroller/contentContainer/menuTour/title: Next event:", shown);
			Assert.Contains("MainMenuController/heartEnergyBar/valueText: 100", shown);
			Do(run, "tap Scroller/contentContainer/menuExhibition/uiItem", "wait 2");
			Assert.True(On("PreMatch"));
			Assert.Empty(Runtime.exceptions);
		}
	}

	/// <summary>The target is read once: back from it, the main menu stays.</summary>
	[Fact]
	public void PushNotificationRoutesToItsViewOnce()
	{
		using (var run = new GameRun())
		{
			run.StartSignedIn();
			run.Do("notify friendRank");
			Assert.True(run.WaitFor(() => On("FriendsScene")));
			// Routing tells the splash, closed long since, that the app is ready: that throws in the
			// splash, is logged as Unity does, and play goes on.
			Assert.Contains("at Splash.appReady()", Assert.Single(Runtime.exceptions).StackTrace);
			Do(run, "wait 1", "tap FriendsSceneController/backButton", "wait 3");
			Assert.True(On("MainMenu"));
			// The device's plug-in calls with no notification left to read: nothing is routed.
			App.Instance().gameObject.SendMessage("pushNotificationOnInvokeRecieved", string.Empty);
			Assert.Single(Runtime.exceptions);
			Assert.True(On("MainMenu"));
		}
	}

	/// <summary>From the side bar: an unpaid racquet stays locked, bought ones (a test's own
	/// purchases) are put on, and the appearance picker changes the playing hand.</summary>
	[Fact]
	public void ChoosingKitRacquetShoesAndLookChangesTheStoredAvatar()
	{
		using (var run = new GameRun())
		{
			StoreManager stores = run.StartSignedIn();
			foreach (string item in new[] { "sI135", "stickSpeed", "M_2" })
			{
				Unibill.Unibiller.recordPurchaseForTest((string)AppConfig.IAPIds[item], "{\"json\":\"paid\",\"signature\":\"signed\"}");
				Assert.True(run.WaitFor(() => stores.purchaseStore.isPurchased(item)));
			}
			const string bar = "MenuSideBar/", menu = bar + "SideMenuTrainingOptions(Clone)/";
			Do(run, "tap " + bar + "openButton", "tap " + menu + "racquetButton", "wait 1",
				"tap " + bar + "RacquetPanel(Clone)/ScrollArea/contentContainer/cheetah/buyButton");
			Assert.Equal("standard", stores.accountStore.retrievePlayerAvatar().racquet);
			Assert.Contains("cheetah/price: Buy", run.Do("show"));
			Do(run, "tap " + bar + "RacquetPanel(Clone)/ScrollArea/contentContainer/sI135/buyButton", "tap " + bar + "closeButton", "wait 1",
				"tap " + menu + "shoeButton", "wait 1", "tap " + bar + "ShoePanel(Clone)/ScrollArea/contentContainer/stickSpeed/buyButton", "tap " + bar + "closeButton", "wait 1",
				"tap " + menu + "customizeButton", "wait 1", "tap " + bar + "ChangeAppearancePanel(Clone)/clothesButton", "wait 1",
				"tap " + bar + "ClothesPanel(Clone)/ScrollArea/contentContainer/M_2/button", "tap " + bar + "closeButton", "wait 1",
				"tap " + bar + "ChangeAppearancePanel(Clone)/appearanceButton", "wait 2",
				"tap ChangeAppearanceSceneController/handControl/nextbutton", "tap ChangeAppearanceSceneController/backButton", "wait 2");
			Assert.True(On("MainMenu"));
			STAvatar avatar = stores.accountStore.retrievePlayerAvatar();
			Assert.Equal(new object[] { "sI135", "stickSpeed", "M_2", true }, new object[] { avatar.racquet, avatar.shoes, avatar.clothes, avatar.leftHanded });
			Assert.Empty(Runtime.exceptions);
		}
	}

	/// <summary>Below the energy a tour asks for, the tour tile brings up the warning; its button
	/// drinks the player's drink, which fills the energy, and the tour goes on to its draw.</summary>
	[Fact]
	public void LowEnergyWarnsAndADrinkFillsTheEnergy()
	{
		using (var run = new GameRun())
		{
			StoreManager stores = run.StartSignedIn(s => { s.settingsStore.store("userEnergy", 10); s.energyManagerService.AwardEnergyDrinks(1); });
			Assert.Contains("heartEnergyBar/valueText: 10", run.Do("show"));
			Do(run, "tap Scroller/contentContainer/menuTour/uiItem");
			string shown = run.Do("show");
			Assert.Contains("energyWarningPopupGO/warningMessageText: Your energy is low.", shown);
			Assert.Contains("energyWarningPopupGO/energyBuyButtonText: Use now", shown);
			Assert.Matches("energyWarningPopupGO/rechargeMessageText: Your next energy comes in [0-9]+ minutes", shown);
			int drinks = stores.energyManagerService.getCurrentUserEnergyDrinkCount();
			Do(run, "tap MainMenuController/energyWarningPopupGO/energyBuyButton", "wait 2");
			Assert.Equal(100, stores.energyManagerService.getCurrentUserEnergy());
			Assert.Equal(drinks - 1, stores.energyManagerService.getCurrentUserEnergyDrinkCount());
			Assert.True(On("DrawView"));
			Assert.Empty(Runtime.exceptions);
		}
	}

	/// <summary>The energy panel's video tile asks the reward-video stand-in, which fills nothing: no
	/// energy is given, and the request's timeout passes quietly.</summary>
	[Fact]
	public void TheVideoTileAsksForAVideoAndAnUnfilledOneGivesNothing()
	{
		using (var run = new GameRun())
		{
			run.StartSignedIn(s => s.settingsStore.store("userEnergy", 50));
			const string bar = "MenuSideBar/";
			Do(run, "tap " + bar + "openButton", "tap " + bar + "SideMenuTrainingOptions(Clone)/energyButton", "wait 1",
				"tap " + bar + "EnergyPanel(Clone)/ScrollArea/contentContainer/PromoVideo/buyButton", "wait 11");
			Assert.Contains("Reward video stand-in: no video filled", Runtime.log);
			Assert.Contains("heartEnergyBar/valueText: 50", run.Do("show"));
			Assert.Empty(Runtime.exceptions);
		}
	}

	/// <summary>At 40 energy speeds lose 6% and times (reaction, follow-through) grow 6%.</summary>
	[Fact]
	public void EnergyImpactLowersSpeedsAndLengthensTimes()
	{
		using (var run = new GameRun())
		{
			Assert.True(run.WaitFor(() => On("TutorialGameView")));
			App.Instance().storeManager.settingsStore.store("userEnergy", 40);
			PlayerConfig player = EnergyImpactManager.calculateEnergyImpactOnPlayer(new PlayerConfig { runSpeed = 10, reactionTime = 10, accuracy = 5 });
			Assert.Equal(new[] { 9.4, 10.6, 4.7 }, new[] { Math.Round(player.runSpeed, 6), Math.Round(player.reactionTime, 6), Math.Round(player.accuracy, 6) });
		}
	}

	/// <summary>Kit bought while its panel is open is put on; then the kit worn before, and the bought
	/// one again, are each put on from the same panel (the racquet and shoe lists opened scrolled).</summary>
	[Fact]
	public void KitBoughtInItsPanelAndTheKitWornBeforeArePutOnInTurn()
	{
		using (var run = new GameRun())
		{
			StoreManager stores = run.StartSignedIn();
			stores.settingsStore.store("racquetMenuPosition", 1);
			stores.settingsStore.store("shoesMenuPosition", 1);
			try
			{
				STAvatar first = stores.accountStore.retrievePlayerAvatar();
				const string bar = "MenuSideBar/", menu = bar + "SideMenuTrainingOptions(Clone)/";
				Func<string> worn = null;
				Action<string, string, string, string> buyAndSwap = (panel, tap, item, before) =>
				{
					string tile = bar + panel + "(Clone)/ScrollArea/contentContainer/";
					Do(run, "tap " + tile + item + tap);
					Unibill.Unibiller.recordPurchaseForTest((string)AppConfig.IAPIds[item], "{\"json\":\"paid\",\"signature\":\"signed\"}");
					Assert.True(run.WaitFor(() => stores.purchaseStore.isPurchased(item)));
					if (tap == "/button") Do(run, "tap " + tile + item + tap);
					Assert.Equal(item, worn());
					Do(run, "tap " + tile + before + tap);
					Assert.Equal(before, worn());
					Do(run, "tap " + tile + item + tap);
					Assert.Equal(item, worn());
					Do(run, "tap " + bar + "closeButton", "wait 1");
				};
				Do(run, "tap " + bar + "openButton", "tap " + menu + "racquetButton", "wait 1");
				worn = () => stores.accountStore.retrievePlayerAvatar().racquet;
				buyAndSwap("RacquetPanel", "/buyButton", "proPower", first.racquet);
				Do(run, "tap " + menu + "shoeButton", "wait 1");
				worn = () => stores.accountStore.retrievePlayerAvatar().shoes;
				buyAndSwap("ShoePanel", "/buyButton", "stickReact", first.shoes);
				Do(run, "tap " + menu + "customizeButton", "wait 1", "tap " + bar + "ChangeAppearancePanel(Clone)/clothesButton", "wait 1");
				worn = () => stores.accountStore.retrievePlayerAvatar().clothes;
				buyAndSwap("ClothesPanel", "/button", "M_4", first.clothes);
				Assert.DoesNotContain(StringsStore.Get("restorePurchasedItemOnBuyPressed"), run.Do("show"));
			}
			finally { Unibill.Unibiller.clearTransactions(); }
			Assert.Empty(Runtime.exceptions);
		}
	}
}
