/*
 * Settings screen whose seven buttons are wired in start and unhooked in stop. Language pushes the
 * language view. Disclaimer and credits push the about view with a flag choosing which, and
 * more-games and help open external pages. Notifications and reset share one yes/no OkContinue
 * popup field. The notifications answer updates the stored status, registration and enable state.
 * Reset, when the network is available, shows a wait indicator and resets the user.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class SettingsMenu : ViewContainer
{
	public tk2dUIItem languageButton;
	public tk2dUIItem disclaimerButton;
	public tk2dUIItem creditsButton;
	public tk2dUIItem moreGamesButton;
	public tk2dUIItem helpButton;
	public tk2dUIItem notificationsButton;
	public tk2dUIItem resetGameButton;
	
	public CCText versionTitleText;
	
	private OkContinue resetGamePopup;
	
	public override void prepare()
	{
		base.prepare();
		
		// Fills the version placeholder in the title's existing text.
		versionTitleText.Text = string.Format(versionTitleText.Text, "2.1.1");
	}
	
	public override void start()
	{
		base.start();
		
		
		languageButton.OnClick += onLanguageButtonPressed;
		disclaimerButton.OnClick += onDisclaimerButtonPressed;
		creditsButton.OnClick += onCreditsButtonPressed;
		moreGamesButton.OnClick += onMoreGamesButtonPressed;
		helpButton.OnClick += onHelpButtonPressed;
		notificationsButton.OnClick += onNotificationsButtonPressed;
		resetGameButton.OnClick += onResetGameButtonPressed;
	}
	
	public override void stop()
	{
		languageButton.OnClick -= onLanguageButtonPressed;
		disclaimerButton.OnClick -= onDisclaimerButtonPressed;
		creditsButton.OnClick -= onCreditsButtonPressed;
		moreGamesButton.OnClick -= onMoreGamesButtonPressed;
		helpButton.OnClick -= onHelpButtonPressed;
		notificationsButton.OnClick -= onNotificationsButtonPressed;
		resetGameButton.OnClick -= onResetGameButtonPressed;
		
		base.stop();
	}
	
	public override void handleBackButton()
	{
		app.popView();
	}
	
	private void onLanguageButtonPressed()
	{
		app.pushView("SelectLanguage");
	}
	
	private void onDisclaimerButtonPressed()
	{
		navigateToAboutScene(false);
	}
	
	private void onCreditsButtonPressed()
	{
		navigateToAboutScene(true);
	}
	
	private void navigateToAboutScene(bool isCreditScene)
	{
		// E.g. credits gives isCreditsScene true and disclaimer gives false.
		var viewData = new Hashtable()
		{
			{"isCreditsScene",isCreditScene}
		};
		
		app.pushView("AboutMenu",viewData);
	}
	
	private void onMoreGamesButtonPressed()
	{
		Application.OpenURL("market://search?q='GarteNo ltd'");
	}
	
	private void onHelpButtonPressed()
	{
		Application.OpenURL("http://www.garteno.com/mobile/stick-tennis-tour-android-support.php");
	}
	
	private void onNotificationsButtonPressed()
	{
		// A popup is created only while the shared field is null; the same field guards the reset
		// popup.
		if(resetGamePopup == null)
		{
			resetGamePopup = OkContinue.create(true);
			
			// The ok button, labelled yes, turns notifications off; cancel, labelled no, turns
			// them on.
			resetGamePopup.ok.addOnce(()=>
			                          {
				updatePushNotificationStatus(false);
			});
			
			resetGamePopup.cancel.addOnce(()=>
			                              {
				updatePushNotificationStatus(true);
			});
			
			var title = StringsStore.Get("pushNotificationTitle");
			var message = StringsStore.Get("pushNotificationMessage");
			var okMessage = StringsStore.Get("yes");
			var continueMessage = StringsStore.Get("no");
			
			resetGamePopup.show(title, message, okMessage, continueMessage);
		}
	}
	
	private void updatePushNotificationStatus(bool isTurnedOn)
	{
		// Turning off registers with an empty player id; turning on uses the stored player's id.
		var playerId = !isTurnedOn ? string.Empty : app.storeManager.accountStore.retrievePlayer().playerId;
		
		// Stores 1 for on and 0 for off, and flags that a sync is required.
		app.storeManager.settingsStore.store("pushNotificationStatus",!isTurnedOn ? 0 : 1);
		app.storeManager.settingsStore.store("pushNotificationSyncRequired",1);
		
		PushNotificationService.registerUser(playerId,app.storeManager.pushNotificationManager.token,app.storeManager.stringsStore.getDeviceLanguage());		
		
		app.storeManager.pushNotificationManager.setNotificationsEnabled(isTurnedOn);
	}
	
	private void onResetGameButtonPressed()
	{
		// With no network only a message shows and no popup is made.
		if(!NetAvailabiltyService.isAvailable())
			app.messagePopup.show(StringsStore.Get("resetNetNotAvailable"));
		else if(resetGamePopup == null)
		{
			resetGamePopup = OkContinue.create(true);
			
			resetGamePopup.ok.addOnce(resetGame);
			
			// No only hides the popup; yes runs resetGame.
			resetGamePopup.cancel.addOnce(()=>resetGamePopup.hidePopup());
			
			var title = StringsStore.Get("resetGame");
			var message = StringsStore.Get("resetGameMessage");
			var okMessage = StringsStore.Get("yes");
			var continueMessage = StringsStore.Get("no");
			
			resetGamePopup.show(title, message, okMessage, continueMessage);
		}		
	}
	
	private void resetGame()
	{
		app.showServerWaitIndicator();
		
		app.resetUser();
	}

}
