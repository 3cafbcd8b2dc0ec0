/*
 * Drives the sign-in screen, whose buttons start a login through Facebook, Game Center, Google
 * Play, the GarteNo service or an anonymous device login. The chosen social service is kept in
 * socialService; its result comes back through onServiceLoginComplete, and a success leads to
 * authenticate, whose error, conflict or service-added signal finishes the attempt. Click handlers
 * are removed with stop while a request runs and restored with start on failure. Handlers attached
 * to a service or to the anonymous login signals are removed once their result arrives.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class LoginSelection : ViewContainer
{
	private SocialService socialService;
	private GameObject facebookService;
	/// <summary>
	/// Found by GameObject name in prepare, so renaming these scene objects breaks the lookup.
	/// </summary>
	private tk2dUIItem facebookButton, gameCenterButton, googlePlusButton, garteNoButton, anonymousButton;
	private Signal1 successHandler, failure, stfailure;
	private ColorComponent colourComponent;
	private string flurryLoginTracking;
	// Use this for initialization
	public override void prepare ()
	{
		base.prepare();

		facebookButton = GameObject.Find("FacebookButton").GetComponent<tk2dUIItem>();
		gameCenterButton = GameObject.Find("GameCenterButton").GetComponent<tk2dUIItem>();
		googlePlusButton = GameObject.Find("GooglePlusButton").GetComponent<tk2dUIItem>();
		// Game Center is hidden and Google Plus shown on this screen.
		gameCenterButton.gameObject.SetActive(false);
		googlePlusButton.gameObject.SetActive(true);
		garteNoButton = GameObject.Find("GarteNoButton").GetComponent<tk2dUIItem>();
		anonymousButton = GameObject.Find("AnonymousButton").GetComponent<tk2dUIItem>();
		checkInternetAvailability(false);
		app.removeAllLoginHandlers();
	}
	
	public override void start ()
	{
		base.start ();
		// start adds click handlers and stop removes them, so the two must stay paired; calling
		// start twice without stop would bind each button twice.
		facebookButton.OnClick += OnFacebookButtonClick;
		gameCenterButton.OnClick += OnGameCenterButtonClick;
		googlePlusButton.OnClick += OnGooglePlusButtonClick;
		garteNoButton.OnClick += OnGarteNoButtonClick;
		anonymousButton.OnClick += OnAnonymousButtonClick;
	}

	public override void stop()
	{
		facebookButton.OnClick -= OnFacebookButtonClick;
		gameCenterButton.OnClick -= OnGameCenterButtonClick;
		googlePlusButton.OnClick -= OnGooglePlusButtonClick;
		garteNoButton.OnClick -= OnGarteNoButtonClick;
		anonymousButton.OnClick -= OnAnonymousButtonClick;

		base.stop();
	}

	// Used to disable back button behavior
	public override void handleBackButton()
	{
		return;
	}
	
	public override void OnFacebookButtonClick()
	{
		if(!checkInternetAvailability())
			return;
		socialService = app.storeManager.facebookService;
		onServiceClicked();
	}
	
	public override void OnGameCenterButtonClick()
	{
		if(!checkInternetAvailability())
			return;
		socialService = app.storeManager.gameCenterService;
		onServiceClicked();
	}
	
	public override void OnGooglePlusButtonClick()
	{
		if(!checkInternetAvailability())
			return;
		socialService = app.storeManager.googlePlayService;
		onServiceClicked();
	}

	private void onServiceClicked()
	{
		// With no service found nothing happens and the buttons stay bound.
		if(socialService != null)
		{
			// Buttons are unbound while the login runs; failure paths call start to bind them
			// again.
			stop();
			app.showServerWaitIndicator();
			
			socialService.onLogin.add(onServiceLoginComplete);
			socialService.login();
		}
	}

	public override void OnGarteNoButtonClick()
	{
		if(!checkInternetAvailability())
			return;
		stop();
		// The GarteNo service signals onPostLogin, which runs removeSocialServiceHandlers to drop
		// every handler and clear socialService.
		app.storeManager.garteNoService.onPostLogin.add(removeSocialServiceHandlers);
		socialService = app.storeManager.garteNoService;
		onServiceClicked();
	}
	
	public override void OnAnonymousButtonClick()
	{
		stop();
		// Anonymous login skips checkInternetAvailability; offline, it offers an offline sign-in
		// instead of a plain warning.
		if(NetAvailabiltyService.isAvailable())
		{
			app.showServerWaitIndicator();
			// add returns the signal, cast back to Signal1; all three are kept so removeListeners
			// can detach their handlers later.
			successHandler = 
				new Signal1(typeof(PlayerConfig)).add(onCreateAccountSuccess) as Signal1;
			failure = 
				new Signal1(typeof(String)).add(onCreateAccountError) as Signal1;
			stfailure = 
				new Signal1(typeof(String)).add(onCreateAccountFailed) as Signal1;
			Server.sendDeviceLogin(SystemInfo.deviceUniqueIdentifier,
			                       successHandler, 
			                       failure,
			                       stfailure);
		}
		else
		{
			var pop = app.messagePopup.GetComponent<PopUp>();
			pop.intensity = PopUp.Intensity.FULL;
			app.messagePopup.show(StringsStore.Get("networkUnavailableWarning"));
			// OK on the popup signs in offline; offlineSignIn removes this handler first so it
			// does not fire on a later popup.
			app.messagePopup.ok.add(offlineSignIn);
		}
	}
	
	private void offlineSignIn()
	{
		removeErrorPopupListeners();
		
		app.offlineSignIn();
	}
	
	public override void onServiceLoginComplete(int result)
	{
		Debug.Log("LoginSelection.onServiceLoginComplete. result: " + result);
		// The login handler is detached at once so a repeated dispatch does not run this again.
		socialService.onLogin.remove(onServiceLoginComplete);
		// Get to logged in with 3rd Party into the game
		if(result == SocialService.loginSuccess)
		{
			// Only a login success moves on to authenticate; error and cancel hide the wait
			// indicator and bind the buttons again.
			socialService.onAuthError.add(onAuthError);
			socialService.onAuthConflict.add(onAuthConflict);
			socialService.onServiceAdded.add(onServiceAdded);
			
			socialService.authenticate();
		}
		else if(result == SocialService.loginError)
		{
			app.hideServerWaitIndicator();
			app.messagePopup.show(StringsStore.Get("loginFailedError"));
			start();
			// Recorded so a later anonymous sign-in reports in its analytics event that a service
			// login was given up.
			flurryLoginTracking = "login cancelled";
		}
		else if(result == SocialService.loginCancelled)
		{
			app.hideServerWaitIndicator();
			start();
			flurryLoginTracking = "login cancelled";
		}
	}

	public override void onAuthError(String error)
	{
		// Each of the three auth outcomes removes all three handlers, so only the first outcome is
		// handled.
		socialService.onAuthError.remove(onAuthError);
		socialService.onAuthConflict.remove(onAuthConflict);
		socialService.onServiceAdded.remove(onServiceAdded);
		
		app.hideServerWaitIndicator();
		app.messagePopup.show(error);
		start();
		flurryLoginTracking = "login cancelled";
	}

	public override void onAuthConflict(STPlayer otherPlayer)
	{
		socialService.onAuthError.remove(onAuthError);
		socialService.onAuthConflict.remove(onAuthConflict);
		socialService.onServiceAdded.remove(onServiceAdded);
		
		app.hideServerWaitIndicator();
		// The popup names the other player from the conflict, and the buttons are bound again so
		// the user can choose another way in.
		app.messagePopup.show(StringsStore.Get("areYou") + " " + otherPlayer.displayName + "?");
		start();
		flurryLoginTracking = "login cancelled";
	}

	private void onServiceAdded(System.Object obj)
	{
		socialService.onAuthError.remove(onAuthError);
		socialService.onAuthConflict.remove(onAuthConflict);
		socialService.onServiceAdded.remove(onServiceAdded);
		
		// Get to logged-in into the game
		if(socialService.GetType() != typeof(GarteNoService) && obj.GetType() == typeof(STPlayer))
			app.signInCompletedSuccessfully(obj as STPlayer);
	}
	
	public override void onCreateAccountSuccess(System.Object obj)
	{
		app.hideServerWaitIndicator();
		start();
		app = App.Instance();
		// Login Completed
		if(obj.GetType() == typeof(STPlayer))
		{
			var player = obj as STPlayer;
			GAManager.logLoginEvent("Login", "Anonymous", player.playerId);
			FlurryManager.setUserID(player.playerId);
			app.signInCompletedSuccessfully(player);
		}
		else
		{
			GAManager.logLoginEvent("Login", "Anonymous", null);
			app.signInCompletedSuccessfully();
		}
		removeListeners();
		// "How" carries flurryLoginTracking, empty when no service login was cancelled before.
		FlurryManager.logEvent("Anonymous_User", new Hash(){{"How", 
				!String.IsNullOrEmpty(flurryLoginTracking) ? flurryLoginTracking : String.Empty}});
	}
	
	public override void onCreateAccountError(System.Object error)
	{
		app.hideServerWaitIndicator();
		start();
		app.messagePopup.show(error.ToString());
		
		removeListeners();
	}

	public override void onCreateAccountFailed(String error)
	{
		app.hideServerWaitIndicator();
		start();
		removeListeners();
	}

	private void removeListeners()
	{
		// Each signal stays null until the anonymous button is pressed, hence the checks.
		if(successHandler != null)
			successHandler.remove(onCreateAccountSuccess);
		if(failure != null)
			failure.remove(onCreateAccountError);
		if(stfailure != null)
			stfailure.remove(onCreateAccountFailed);
	}
	
	private void removeSocialServiceHandlers()
	{
		if(socialService != null)
		{

			// GarteNo also holds onPostLogin; removing it here makes the callback run only once.
			if(socialService.GetType() == typeof(GarteNoService))
			{
			   app.storeManager.garteNoService.onPostLogin.remove(removeSocialServiceHandlers);
			}
			socialService.onLogin.remove(onServiceLoginComplete);
			socialService.onServiceAdded.remove(onServiceAdded);
			socialService.onAuthConflict.remove(onAuthConflict);
			socialService.onAuthError.remove(onAuthError);
			socialService = null;
		}
	}
		

	public override void dispose()
	{ 
		// A GarteNo service is left alone here; its handlers go when onPostLogin fires
		// removeSocialServiceHandlers.
		if(socialService != null && socialService.GetType() != typeof(GarteNoService))
			removeSocialServiceHandlers();
		successHandler=null;
		failure=null;
		stfailure=null;
		removeErrorPopupListeners();
	}
	
	public override bool checkInternetAvailability()
	{
		// The default form shows the network warning when offline.
		return checkInternetAvailability(true);
	}
	
	public override bool checkInternetAvailability(bool showPopUp)
	{

		if(showPopUp && !NetAvailabiltyService.isAvailable())
			app.messagePopup.show(StringsStore.Get("networkUnavailableWarning"));
		return NetAvailabiltyService.isAvailable();
	}
	
	private void removeErrorPopupListeners()
	{
		app.messagePopup.ok.remove(offlineSignIn);
	}

	public override void returnFromBackground()
	{
		if(app && app.storeManager != null
			&& socialService == app.storeManager.googlePlayService && app.storeManager.googlePlayService.loginStatus != SocialService.loginSuccess)
			Invoke("removeLoader", 120);
	}

	private void removeLoader()
	{
		// Re-checks after the delay; if still not logged in, the current loginStatus goes through
		// onLogin so onServiceLoginComplete handles it, for example a cancelled status hides the
		// wait indicator and binds the buttons again.
		if(socialService == app.storeManager.googlePlayService && app.storeManager.googlePlayService.loginStatus != SocialService.loginSuccess)
			socialService.onLogin.dispatch(app.storeManager.googlePlayService.loginStatus);
	}
}
