using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of every scene's root controller. App loads the scene named after the view, whose root
/// "&lt;view&gt;Controller" carries the view, waits for prepared, then enables it; it disables the
/// view it leaves. So Start calls prepare, then fetchFriendList (the rankings screen's friends
/// ranking), and leaves the view disabled until App enables it; enabling calls start and disabling
/// calls stop.
/// The empty virtuals further down are the members the subclasses override: the compiled
/// UnityScript declared them on this base.
/// </summary>
[Serializable]
public class ViewContainer : MonoBehaviour
{
	[NonSerialized]
	public App app;

	/// <summary>Set by prepare; a view that loads asynchronously clears it and sets it when ready.</summary>
	[NonSerialized]
	public bool prepared;

	/// <summary>The view's back button; a tap goes to handleBackButton while the view runs.</summary>
	public tk2dUIItem backButton;

	private bool running;

	public virtual void Awake()
	{
		if (app == null)
			app = App.Instance();
	}

	/// <summary>
	/// A view already started (enabled by App before its first frame) stays enabled.
	/// </summary>
	public virtual void Start()
	{
		try
		{
			prepare();
			fetchFriendList();
		}
		finally
		{
			if (!running)
				enabled = false;
		}
	}

	public virtual void OnEnable()
	{
		if (prepared && !running)
		{
			running = true;
			if (backButton)
				backButton.OnClick += handleBackButton;
			start();
		}
	}

	public virtual void OnDisable()
	{
		if (running)
		{
			running = false;
			if (backButton)
				backButton.OnClick -= handleBackButton;
			stop();
		}
	}

	/// <summary>The device back key goes to handleBackButton.</summary>
	public virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
			handleBackButton();
	}

	/// <summary>The data the view was pushed with.</summary>
	public virtual object viewData
	{
		get { return app.getCurrentViewData(); }
	}

	public virtual void prepare()
	{
		if (app == null)
			app = App.Instance();
		prepared = true;
	}

	public virtual void start()
	{
	}

	public virtual void stop()
	{
	}

	public virtual void dispose()
	{
	}

	public virtual void handleBackButton()
	{
	}

	public virtual void enterBackground()
	{
	}

	public virtual void returnFromBackground()
	{
	}

	public virtual void hideBackground()
	{
		DynamicBackground.Instance().hide();
	}

	public virtual void showBackground()
	{
		DynamicBackground.Instance().show();
	}

	public virtual void setBackgroundColour(Color colour)
	{
		DynamicBackground.Instance().setBackgroundColour(colour);
	}

	/// <summary>The scene's side bar; null where there is none.</summary>
	public virtual MenuSideBar menuSideBar
	{
		get { return FindObjectOfType<MenuSideBar>(); }
	}

	// ---- match views (GameViewBase, TutorialView) ----

	public virtual string matchId
	{
		get { return string.Empty; }
	}

	public virtual string getGameMode()
	{
		return null;
	}

	public virtual void pauseGame()
	{
	}

	public virtual void resumeGame()
	{
	}

	protected virtual void setPostGameView(bool won, bool forfeit, MatchConfig matchConfig)
	{
	}

	protected virtual void setPostTourGameView(bool won, bool forfeit, MatchConfig matchConfig)
	{
	}

	protected virtual void exit(bool won, bool forfeited)
	{
	}

	protected virtual void addListeners()
	{
	}

	protected virtual void removeListeners()
	{
	}

	protected virtual void saveMatch()
	{
	}

	protected virtual void courtLoaded(CourtBackgroundCreator bgCreator)
	{
	}

	protected virtual void logStartMatch()
	{
	}

	protected virtual TennisGame createTennisGame(MatchConfig match)
	{
		return null;
	}

	// ---- Splash ----

	public virtual tk2dUIProgressBar progressBar
	{
		get { return null; }
	}

	public virtual object loadProgress
	{
		set { }
	}

	public virtual IEnumerator showSplash()
	{
		yield break;
	}

	public virtual void setNetAvailableChecked()
	{
	}

	public virtual void setGameUpgraderCompleted()
	{
	}

	public virtual void checkPrepare()
	{
	}

	public virtual void appStarted()
	{
	}

	public virtual void appReady()
	{
	}

	public virtual void checkClose()
	{
	}

	// ---- sign-in views (LoginSelection, GartenologinController, GartenoCreateAccountController) ----

	public virtual void OnFacebookButtonClick()
	{
	}

	public virtual void OnGameCenterButtonClick()
	{
	}

	public virtual void OnGooglePlusButtonClick()
	{
	}

	public virtual void OnGarteNoButtonClick()
	{
	}

	public virtual void OnAnonymousButtonClick()
	{
	}

	public virtual void onServiceLoginComplete(int result)
	{
	}

	public virtual void onAuthError(string error)
	{
	}

	public virtual void onAuthConflict(STPlayer otherPlayer)
	{
	}

	public virtual void onCreateAccountBtnClick()
	{
	}

	public virtual void onCreateAccountSuccess(object obj)
	{
	}

	public virtual void onCreateAccountError(object error)
	{
	}

	public virtual void onCreateAccountFailed(string error)
	{
	}

	public virtual bool checkInternetAvailability()
	{
		return false;
	}

	public virtual bool checkInternetAvailability(bool showPopUp)
	{
		return false;
	}

	public virtual void OnCreateAccountBtnClick()
	{
	}

	public virtual void OnForgotPasswordBtnClick()
	{
	}

	public virtual void OnLoginButtonClick()
	{
	}

	public virtual void onLoginSuccess(object obj)
	{
	}

	public virtual void onLoginError(string error)
	{
	}

	public virtual void onLoginFailed(object error)
	{
	}

	// ---- InterstitialAdView ----

	public virtual Signal0 onInterstitialStatusCompleted
	{
		get { return null; }
	}

	public virtual bool isPostPurchaseId
	{
		get { return false; }
	}

	public virtual float secsSinceInterstitialRequest()
	{
		return 0f;
	}

	public virtual bool ready()
	{
		return false;
	}

	public virtual bool failed()
	{
		return false;
	}

	public virtual void prepareAd(string gameMode)
	{
	}

	public virtual void stopPrepareAd()
	{
	}

	public virtual void interstitialLoaded()
	{
	}

	public virtual void interstitialFailed()
	{
	}

	public virtual void interstitialExpired()
	{
	}

	public virtual void interstitialExpiredOnShow()
	{
	}

	public virtual void interstitialClosing()
	{
	}

	public virtual void initialized()
	{
	}

	// ---- MainMenu ----

	public virtual int GetCurrentTourId()
	{
		return 0;
	}

	public virtual void updateToursData()
	{
	}

	public virtual void timeup()
	{
	}

	public virtual void addListener(MainMenuItemRenderer item)
	{
	}

	public virtual void removeListener(MainMenuItemRenderer item)
	{
	}

	public virtual void itemSelected(MainMenuTileData tileData)
	{
	}

	public virtual void postLoginhandler(SocialService selectedService, object obj)
	{
	}

	public virtual void playCurrentTrainingMatch()
	{
	}

	public virtual void playCurrentTourMatch()
	{
	}

	public virtual void playCurrentDailyChallengeMatch()
	{
	}

	// ---- RankingSceneController ----

	public virtual void facebookButtonPressed()
	{
	}

	public virtual void twitterButtonPressed()
	{
	}

	public virtual void fetchFriendList()
	{
	}

	public virtual void onFriendsListFetched(STPlayerLocalizedRank playerRank)
	{
	}

	public virtual void fetchFriendListDB()
	{
	}

	public virtual void setMenuItems()
	{
	}
}
