/*
 * Shows an email-style popup with sender, recipient, message and one action button. The action is
 * kept as the name of an EmailActions value. create uses it to pick the button label and
 * actionButtonPressed uses it to open a menu, push a view, start a match, show a reward video or
 * tell the tutorial service. Each new popup is placed one z unit below the one before. Pressing
 * either button hides the popup and destroys it.
 */
using UnityEngine;

[System.Serializable]
public class EmailMessagePopup : MonoBehaviour {

	public tk2dTextMesh fromText;
	public tk2dTextMesh toText;
	public CCText messageText;
	public tk2dUIItem actionButton;
	public CCText actionButtonText;
	public tk2dUIItem closeButton;
	public PopUp popUp;
	
	/// <summary>
	/// -1000 marks that no popup has been placed yet.
	/// </summary>
	[System.NonSerialized] private static float depth = -1000;
	public string action;

	
	public static EmailMessagePopup create(string emailFrom, string emailTo, string message, string emailAction, bool closeButton) {
		EmailMessagePopup popup = (EmailMessagePopup)STUtils.createObject ("Components/EmailMessagePopup", typeof(EmailMessagePopup));
		popup.popUp = (PopUp)STUtils.AddComponentIfNotAdded (popup.gameObject, typeof(PopUp));
		popup.popUp.intensity = PopUp.Intensity.FULL;

		popup.fromText.text = emailFrom;
		popup.toText.text = emailTo;
		popup.messageText.Text = message;
		popup.action = emailAction;
		// The label is a StringsStore key. A null action, or one not listed here such as TUTORIAL,
		// keeps "ok".
		string buttonText = "ok";
		if (popup.action != null) {
			if (	popup.action.Equals(EmailActions.COACH.ToString()) || 
					popup.action.Equals(EmailActions.ENERGY_STORE.ToString()) ||
					popup.action.Equals(EmailActions.RACQUET_STORE.ToString()) ||
					popup.action.Equals(EmailActions.SHOE_STORE.ToString())) {
				buttonText = "buyNow";
			} else if (popup.action.Equals(EmailActions.RANKINGS.ToString())) { 
				buttonText = "rankingTableTitle";	
			} else if (popup.action.Equals(EmailActions.SCHEDULE.ToString())) {
				buttonText = "schedule";
			} else if (popup.action.Equals(EmailActions.TRAINING.ToString()) || popup.action.Equals(EmailActions.PLAY.ToString())) {
				buttonText = "play";
			} else if (popup.action.Equals(EmailActions.LOGIN.ToString())) {
				buttonText = "login";
			} else if (popup.action.Equals(EmailActions.WATCH.ToString())) {
				buttonText = "watch";
			}
		}		
		
		popup.actionButtonText.Text = StringsStore.Get(buttonText);
		// Passing false hides the close button, so the action button is the only way out.
		popup.closeButton.gameObject.SetActive (closeButton);
			
		// Make sure the Z value for the next button is below the previous one, so that the new buttons are clickable.
		Vector3 localPos = popup.transform.localPosition;
		// The first popup takes its prefab z. Each later popup goes one unit lower, for example
		// -5, -6, -7. depth is never reset, so it keeps falling for the whole session.
		if (!(depth > -1000)) {
			depth = localPos.z;
		}
		localPos.z = depth;
		popup.transform.localPosition = localPos;
		depth--;
		popup.popUp.show();
		popup.start();
		return popup;
	}
	
	
	public virtual void start() {
		actionButton.OnClick += actionButtonPressed;
		closeButton.OnClick += closeButtonClicked;
	}
	
	public virtual void stop() {
		actionButton.OnClick -= actionButtonPressed;
		closeButton.OnClick -= closeButtonClicked;
	}
	
	/// <summary>
	/// Actions are matched against enum names through ToString. The store actions do nothing if no
	/// MenuSideBar is in the scene, and the match actions do nothing without a MainMenu. The popup
	/// closes in every case.
	/// </summary>
	public virtual void actionButtonPressed() {
		
		if (action != null) {
			
			MenuSideBar sideBar = null;
			
			if (action.Equals(EmailActions.COACH.ToString())) {
				sideBar = FindObjectOfType<MenuSideBar>();
				if (sideBar != null) {
					sideBar.openSideBarWithMenu (MenuSideBar.OpenSideBarWithMenuOptions.Coach, SideBarTrigger.Email);
					GAManager.logPurchaseEmailClicked("Coach");
				}
			} else if (action.Equals(EmailActions.ENERGY_STORE.ToString())) {
				sideBar = FindObjectOfType<MenuSideBar>();
				if (sideBar != null) {
					sideBar.openSideBarWithMenu (MenuSideBar.OpenSideBarWithMenuOptions.EnergyDrink, SideBarTrigger.Email);
					GAManager.logPurchaseEmailClicked("Energy", App.Instance().storeManager.energyManagerService.getCurrentUserEnergy ());
				}
			} else if (action.Equals(EmailActions.RACQUET_STORE.ToString())) {
				sideBar = FindObjectOfType<MenuSideBar>();
				if (sideBar != null) {
					sideBar.openSideBarWithMenu (MenuSideBar.OpenSideBarWithMenuOptions.Racquet, SideBarTrigger.Email);
					GAManager.logPurchaseEmailClicked("Racquet");
				}
			} else if (action.Equals(EmailActions.SHOE_STORE.ToString())) {
				sideBar = FindObjectOfType<MenuSideBar>();
				if (sideBar != null) {
					sideBar.openSideBarWithMenu (MenuSideBar.OpenSideBarWithMenuOptions.Shoe, SideBarTrigger.Email);
					GAManager.logPurchaseEmailClicked("Shoes");
				}
			} else if (action.Equals(EmailActions.RANKINGS.ToString())) {
				App.Instance().pushView ("RankingScene");
			} else if (action.Equals(EmailActions.SCHEDULE.ToString())) {
				App.Instance().pushView ("TourScheduleMenu");
			} else if (action.Equals(EmailActions.TRAINING.ToString())) {
				MainMenu mainMenu = FindObjectOfType<MainMenu>();
				if(mainMenu != null)
					mainMenu.playCurrentTrainingMatch();
			} else if (action.Equals(EmailActions.PLAY.ToString())) {
				MainMenu mainMenu = FindObjectOfType<MainMenu>();
				if(mainMenu != null)
					mainMenu.playCurrentDailyChallengeMatch();
			} else if (action.Equals(EmailActions.LOGIN.ToString())) {
				App.Instance().pushView ("AnonymousLogin");
			} else if (action.Equals(EmailActions.WATCH.ToString())) {
				logGARewardedVideoClicked();
				App.Instance().storeManager.rewardVideoService.requestAndShowRewardVideo();
			} else if (action.Equals(EmailActions.TUTORIAL.ToString())) {
				App.Instance().tutorialService.onCoachMessageClosed();
			}
			
		}
		
		closePopup();
	}
	
	
	private void logGARewardedVideoClicked () {
		MainMenu mainMenu = FindObjectOfType<MainMenu>();
		// "-1" is logged as the tour id when there is no MainMenu to ask.
		string tourId = "-1";
		if(mainMenu != null) {
			tourId = mainMenu.GetCurrentTourId().ToString();
		} else {
			Debug.LogError("EmailMessagePopup. Could not find MainMenu when tried to log currentTourId before watching a reward video.");
		}
		GAManager.logRewardedVideoClicked (tourId, App.Instance().storeManager.energyManagerService.getCurrentUserEnergy(), "Email");
	}
	
	public virtual void closeButtonClicked() {
		closePopup();
	}
	
	/// <summary>
	/// Hides the popup, then destroys the whole object, which ends this popup.
	/// </summary>
	public virtual void closePopup() {
		popUp.hide ();
		Destroy(gameObject);
	}

}
