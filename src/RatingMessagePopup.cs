/*
 * Runs a two-step rating prompt. create attaches a PopUp, fills in the sender and recipient names,
 * shows the popup and wires the five buttons. Yes swaps the yes/no buttons for a rate-now button,
 * and No swaps them for a feedback button, each with new text. Rate-now, feedback and close all
 * end in closePopup, which fires closing, unhooks the buttons, clears listeners, hides and
 * destroys the object. Each choice is logged as a rating-prompt event, and Unity's Start counts
 * showings in the settings store.
 */
using System;
using UnityEngine;

[Serializable]
public class RatingMessagePopup : MonoBehaviour
{
	public Signal0 closing;
	
	public CCText fromText;
	public tk2dTextMesh toText;
	public CCText subjectText;
	public CCText messageText1;
	public CCText messageText2;
	
	public tk2dUIItem feedbackButton;
	public tk2dUIItem rateNowButton;
	public tk2dUIItem yesButton;
	public tk2dUIItem noButton;
	public tk2dUIItem closeButton;
	
	public PopUp popUp;
	
	public App app;
	
	public RatingMessagePopup()
	{
		closing = new Signal0();
	}

	public static RatingMessagePopup create(App app)
	{
		PlayerAccount player = App.Instance().storeManager.accountStore.playerAccount;

		var result = (RatingMessagePopup)STUtils.createObject("Components/RatingMessagePopup", typeof(RatingMessagePopup));
		
		result.app = app;
		
		// popUp must be set here, because show below and hide in closePopup both go through it.
		result.popUp = STUtils.AddComponentIfNotAdded(result.gameObject, typeof(PopUp)) as PopUp;
		result.popUp.intensity = PopUp.Intensity.FULL;
		
		result.fromText.Text = App.Instance().storeManager.coachService.getCurrentCoach().name;
		// Uses the full name when a last name is set, e.g. first "Jo" and last "Ray" gives "Jo
		// Ray"; otherwise it uses the display name.
		result.toText.text = player.lastName != null ? string.Format("{0} {1}", player.firstName, player.lastName) : player.displayName;

		result.popUp.show();
		// The lowercase start wires the buttons; Unity's Start separately counts showings.
		result.start();

		GAManager.logRatingPrompt("Show");
		
		return result;
	}
	
	public virtual void  Awake()
	{
		// Falls back to the shared instance when app has not been assigned yet, so Start can reach
		// the settings store.
		if(app == null)
			app = App.Instance();
	}
	
	public virtual void  Start()
	{	
		// Read, increment and write back, e.g. a stored 4 becomes 5.
		double timesRatingShownCount = app.storeManager.settingsStore.retrieve("timesRatingShown");
		timesRatingShownCount += 1;
		app.storeManager.settingsStore.store("timesRatingShown", timesRatingShownCount);
	}
	
	public virtual void start()
	{
		feedbackButton.OnClick += feedbackButtonPressed;
		rateNowButton.OnClick += rateNowButtonPressed;
		yesButton.OnClick += yesButtonPressed;
		noButton.OnClick += noButtonPressed;
		closeButton.OnClick += onClosePopupClicked;
	}
	
	public virtual void stop()
	{
		feedbackButton.OnClick -= feedbackButtonPressed;
		rateNowButton.OnClick -= rateNowButtonPressed;
		yesButton.OnClick -= yesButtonPressed;
		noButton.OnClick -= noButtonPressed;
		closeButton.OnClick -= onClosePopupClicked;
	}
	
	public virtual void feedbackButtonPressed()
	{
		GAManager.logRatingPrompt("Feedback");
		
		app.openFeedbackEmailUI();

		closePopup();
	}
	
	public virtual void rateNowButtonPressed()
	{
		GAManager.logRatingPrompt("RateNow");

		// Marks rating as done before leaving for the store page.
		app.storeManager.settingsStore.store("ratingComplete",1);
		
		app.openAppStore();

		closePopup();
	}
	
	public virtual void yesButtonPressed()
	{
		GAManager.logRatingPrompt("Yes");
		
		// Keeps the popup open and replaces the yes/no choice with the rate-now step and its
		// texts.
		rateNowButton.gameObject.SetActive(true);
		yesButton.gameObject.SetActive(false);
		noButton.gameObject.SetActive(false);

		subjectText.Text = StringsStore.Get("ratePromptSubject2");
		
		messageText1.Text = StringsStore.Get("ratePromptMessage4");
		messageText2.Text = StringsStore.Get("ratePromptMessage5");
	}
	
	public virtual void noButtonPressed()
	{
		GAManager.logRatingPrompt("No");
		
		// Keeps the popup open and replaces the yes/no choice with the feedback step and its
		// texts.
		feedbackButton.gameObject.SetActive(true);
		yesButton.gameObject.SetActive(false);
		noButton.gameObject.SetActive(false);
		
		subjectText.Text = StringsStore.Get("feedback");
		
		messageText1.Text = StringsStore.Get("ratePromptMessage2");
		messageText2.Text = StringsStore.Get("ratePromptMessage3");
	}
	
	public virtual void dispose()
	{
		closing.removeAll();
		
		closing = null;
	}

	
	public virtual void onClosePopupClicked()	
	{
		GAManager.logRatingPrompt("Closed");

		closePopup();
	}
	
	public virtual void closePopup()
	{
		// Listeners hear closing before dispose clears and nulls it; stop unhooks the buttons
		// before the object is destroyed.
		closing.dispatch();
		
		stop();
		
		dispose();
		
		popUp.hide();
		
		// Destroys at once rather than waiting for a hide-complete callback.
		Destroy(gameObject);
	}
}
