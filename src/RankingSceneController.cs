/*
 * Shows the tour ranking table and lets the player share a screenshot of it or of a season graph
 * popup. prepare fills a CenteredList from tour rank data, recording the user's row so setMenuData
 * can scroll near it; the scroller stays hidden when there are no ranks. The share handlers are
 * attached through activeFacebookButton and activeTwitterButton, which setSocialButtons repoints
 * from the table's buttons to the graph popup's. A share hides those buttons and the back button,
 * waits a frame, then posts. showNormalView restores them and calls start again, so start, stop
 * and the listener helpers run many times during one visit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RankingSceneController : ViewContainer
{
	
	public GameObject rankTable;
	public tk2dUIItem helpButton;
	public tk2dUIItem twitterButton;
	public tk2dUIItem facebookButton;
	public tk2dUIItem detailsButton;
	private Server stickTennisScript;
	private STPlayerLocalizedRank playerLocalizedRank;
	private CenteredList rankList;
	
	private List<RankTileData> _menuItems;
	
	private GameObject scroller;

	private GraphPopup graphPopup;

	private BlueHelpPopUp blueHelpPopup;
	
	/// <summary>
	/// True while a help popup is open, so the back button closes the popup instead of leaving the
	/// screen.
	/// </summary>
	private bool isPopupShowing;
	
	private SocialController socialController;
	
	/// <summary>
	/// Rank number to results, where each value is expected to be a List&lt;TournamentResult&gt;;
	/// any other type becomes null through the as cast in setMenuItems.
	/// </summary>
	private Dictionary<int, object> tourRanks;
	
	/// <summary>
	/// Zero-based index of the user's row, computed as rank minus 1. It stays 0 when no row has the
	/// id "user", which disables the auto-scroll.
	/// </summary>
	private int position;

	/// <summary>
	/// Set by createGraphPopUp; it picks the graph message over the rank message when sharing.
	/// </summary>
	private bool isGraphShowing;

	FacebookService facebookService;
	TwitterService twitterService;
	
	/// <summary>
	/// The buttons that currently carry the share handlers; they start as the table's own buttons.
	/// </summary>
	tk2dUIItem activeFacebookButton;
	tk2dUIItem activeTwitterButton;

	/// <summary>
	/// Looks up scene objects by name and overwrites the helpButton field with the component found
	/// on "HelpButton".
	/// </summary>
	public override void prepare()
	{
		base.prepare();
		this.rankTable = GameObject.Find( "RankTable" );
		this.helpButton = ( ( tk2dUIItem )( GameObject.Find( "HelpButton" ).GetComponent( typeof( tk2dUIItem ) ) ) );
		this.scroller = GameObject.Find( "RankTable/Scroller" );
		this.twitterService = this.app.storeManager.twitterService;
		this.facebookService = this.app.storeManager.facebookService;
		
		this.activeFacebookButton = this.facebookButton;
		this.activeTwitterButton = this.twitterButton;
	
		this.rankList = new CenteredList( this.scroller );
		// Hidden until rank data is known to be non-empty.
		this.scroller.SetActive( false );
		this.detailsButton.OnClick += new Action( createGraphPopUp );
		this.tourRanks = ( this.app.storeManager.tourService.fetchTourRanks() );
		if ( this.tourRanks != null && ( this.tourRanks.Count > 0 ) )
		{
			this.scroller.SetActive( true );
			this.setMenuItems();
			this.setMenuData();
		}
	}
	public override void start()
	{
		base.start();
		
		// setSocialButtons removes before it adds, so running start again does not stack share
		// handlers.
		this.setSocialButtons(this.activeFacebookButton, this.activeTwitterButton);
		
		if ( this.helpButton != null )
		{
			// start runs again after each share attempt; removed first so one click opens one popup.
			this.helpButton.OnClick -= new Action( helpButtonClick );
			this.helpButton.OnClick += new Action( helpButtonClick );
		}
	}
	
	public override void stop()
	{
		base.stop();
		// The screenshot callback is dropped here as well, in case a post is still pending when
		// the view stops.
		if ( this.facebookService != null )
		{
			this.facebookService.onScreenshotPosted -= this.fbscreenshotPosted;
		}
		this.helpButton.OnClick -= new Action( helpButtonClick );
		this.removeSocialListeners();
	}
	/// <summary>
	/// The SocialController is created once and reused. Its login, start and stop callbacks are
	/// registered before the click is handed over. The share listeners are then removed so further
	/// taps are ignored until showNormalView restores them.
	/// </summary>
	public override void facebookButtonPressed()
	{
		if ( this.facebookService == null )
		{	
			this.app.messagePopup.show(StringsStore.Get("serviceNotSupportedError"));
		}
		else
		{
			if ( this.socialController == null )
			{
				this.socialController = new SocialController();
			}
			this.socialController.onPostLogin.add(new Action<SocialService, object>(postLoginhandler));
			this.socialController.onStart.add(new Action( this.start ));
			this.socialController.onStop.add(new Action( this.stop ));
			this.socialController.socialServiceButtonClick( this.facebookService, this.app );
			this.removeSocialListeners();
		}
	}
	/// <summary>
	/// GetType equality matches STPlayer exactly, not subclasses. A different player id counts as a
	/// new sign-in, which is anonymous when the avatar is null. The same id only updates the
	/// display name. Only non-anonymous results go on to share.
	/// </summary>
	private void postLoginhandler( SocialService selectedService, object obj )
	{
		if ( this.socialController != null )
		{
			this.socialController.onStart.remove(new Action( this.start ));
			this.socialController.onStop.remove(new Action( this.stop ));
			this.socialController.onPostLogin.remove(new Action<SocialService, object>( postLoginhandler ));
		}
		this.app.hideServerWaitIndicator();
		bool isAnonymous = false;
		if ( obj.GetType() == typeof(STPlayer) )
		{
			STPlayer player = (STPlayer)obj;
				
			if (player.playerId != this.app.storeManager.accountStore.retrievePlayer().playerId)
			{

				isAnonymous = player.avatar == null;
	            this.app.signInCompletedSuccessfully( player, isAnonymous );
			}
			else
			{
				this.app.storeManager.accountStore.updatePlayerDisplayName(player.displayName);
			}
		}
		if ( !isAnonymous )
		{
	        this.StartCoroutine( CaptureAndShareScreenOnFacebook() );
	    }
	}
	
	/// <summary>
	/// When posting is unavailable, start re-adds the listeners removed on the tap, and the buttons
	/// were never hidden. Otherwise the buttons and the back button are hidden and one frame is
	/// awaited, so the capture happens after they disappear.
	/// </summary>
	private IEnumerator CaptureAndShareScreenOnFacebook()
	{
		this.app.destroyActivityIndicator();
		if( !this.facebookService.canPostScreenshotToFB() )
		{
			this.start();
			yield break;
		}
		this.showScreenShotView();
		this.setBackButton( true );
		yield return new WaitForEndOfFrame();
		string facebookMessage = null;
		if ( this.isGraphShowing )
		{
			facebookMessage = StringsStore.Get( "graphFacebookMessage" );
		}
		else
		{
			facebookMessage = StringsStore.Get( "rankFacebookMessage" );
		}
		this.facebookService.onScreenshotPosted += new Action<string, bool>( fbscreenshotPosted );
		this.facebookService.postScreenshotToFB( facebookMessage,"http://www.tennisgame.example/", this.name, "showNormalView");
    }
	/// <summary>
	/// Restores the normal view whether the post failed, was cancelled or succeeded, and drops the
	/// subscription so a later post does not call this twice.
	/// </summary>
	private void fbscreenshotPosted( string error, bool cancelled )
	{
		this.facebookService.onScreenshotPosted -= this.fbscreenshotPosted;
		this.showNormalView();
	}
	public override void twitterButtonPressed()
	{
		if ( this.twitterService == null )
		{
			this.app.messagePopup.show( StringsStore.Get( "serviceNotSupportedError" ) );
			this.start();
		}
		else
		{
			// The coroutine is started by name, so StopCoroutine with the same string can end it.
			this.removeSocialListeners();
			this.StartCoroutine( "CaptureAndShareScreenOnTwitter" );
			Debug.Log( "twitterButtonPressed" );
		}
	}
		
	private IEnumerator CaptureAndShareScreenOnTwitter()
	{
		this.showScreenShotView();
		this.setBackButton( true );
		yield return new WaitForEndOfFrame();
		
		if ( this.twitterService.canPostScreenshotToTwitter() )
		{
			string twitterMessage = null;
			if ( this.isGraphShowing )
			{
				twitterMessage = StringsStore.Get( "graphTwitterMessage" );
			}
			else
			{
				twitterMessage = StringsStore.Get( "rankTwitterMessage" );
			}
			this.twitterService.postScreenshotToTwitter(twitterMessage,"http://www.tennisgame.example/", this.gameObject.name, "showNormalView");
		}
		else
		{
			// Without posting support, the user gets a message and the view is restored at once.
			App.Instance().messagePopup.show(StringsStore.Get("cannotPostScreenshot"));
			this.showNormalView();
		}
    }
	/// <summary>
	/// Listener count trace: addSocialListeners brings each button to one handler, and start's
	/// setSocialButtons removes it and adds it back, so each button ends with one.
	/// </summary>
	private void showNormalView()
	{
		this.activeFacebookButton.gameObject.SetActive(true);
		this.activeTwitterButton.gameObject.SetActive(true);
		this.addSocialListeners();
		this.setBackButton( false );
		this.start();
	}
	private void showScreenShotView()
	{
		this.activeFacebookButton.gameObject.SetActive(false);
		this.activeTwitterButton.gameObject.SetActive(false);
	}
	
	private void addSocialListeners()
	{
		if(this.activeFacebookButton != null){
			this.activeFacebookButton.OnClick += new Action(this.facebookButtonPressed);
		}
		if(this.activeTwitterButton != null){
			this.activeTwitterButton.OnClick += new Action(this.twitterButtonPressed);
		}
	}
	
	private void removeSocialListeners()
	{
		if(this.activeFacebookButton != null){
			this.activeFacebookButton.OnClick -= new Action(this.facebookButtonPressed);
		}
		if(this.activeTwitterButton != null){
			this.activeTwitterButton.OnClick -= new Action(this.twitterButtonPressed);
		}
	}
	/// <summary>
	/// True hides the back button and false shows it.
	/// </summary>
	private void setBackButton( bool isHide )
	{
		this.backButton.gameObject.SetActive( !isHide );
	}
	public override void handleBackButton()
	{
		if (isPopupShowing)
			this.blueHelpPopup.hidePopup ();
		else
			this.app.popToMainMenu();		
	}
	public override void fetchFriendList()
	{
		// Subscribed before fetching so a reply that arrives immediately is still handled; the
		// handler unsubscribes itself.
		this.app.storeManager.rankingService.onFriendsListFetched += new Action<STPlayerLocalizedRank>(this.onFriendsListFetched);
		this.app.storeManager.rankingService.fetchFriendList();
	}
	public override void onFriendsListFetched( STPlayerLocalizedRank playerRank )
	{
		this.app.storeManager.rankingService.onFriendsListFetched -= new Action<STPlayerLocalizedRank>(this.onFriendsListFetched);
		// A null result falls back to the ranking kept in local storage.
		if ( playerRank != null )
		{
			this.playerLocalizedRank = playerRank;
			this.populatePlayerRanks(this.playerLocalizedRank.world.players, this.playerLocalizedRank.world.week);
		}
		else
		{
		 	this.fetchFriendListDB();
		}
		this.app.hideAsyncActivityIndicator();
	}
	public override void fetchFriendListDB()
	{
		this.playerLocalizedRank = this.app.storeManager.playerLocalizedRankStore.retrievePlayerRanking();
		this.populatePlayerRanks(this.playerLocalizedRank.world.players, this.playerLocalizedRank.world.week);
	}
	/// <summary>
	/// The players array only decides visibility. The rows themselves are rebuilt from tourRanks,
	/// not from players.
	/// </summary>
	private void populatePlayerRanks( UnityScript.Lang.Array players, int week )
	{
		if ( players == null || ( players.Count == 0) )
		{
			this.scroller.SetActive( false );
		}
		else
		{
			this.scroller.SetActive( true );
			this.setMenuItems();
			this.setMenuData();
		}
	}
	/// <summary>
	/// The popup is built once from the last two seasons of stats and the current season id. Later
	/// calls show it again, so helpButtonPressed is subscribed only once. The share handlers move
	/// to the popup's own buttons.
	/// </summary>
	private void createGraphPopUp()
	{
		this.rankTable.gameObject.SetActive( false );
		if ( this.graphPopup == null )
		{
			this.graphPopup = GraphPopup.create( true, this.app.storeManager.progressStore.getPlayerLastTwoSeasonsStats(), app.storeManager.tourService.getCurrentSeasonId() );
			this.graphPopup.helpButtonPressed += this.showHelpPopup;
		}
		else
		{
			this.graphPopup.show();
		}
		this.showScreenShotView();
		this.setSocialButtons(this.graphPopup.facebookButton, this.graphPopup.twitterButton);
		this.isGraphShowing = true;
	}
	
	private void setSocialButtons(tk2dUIItem facebookButton, tk2dUIItem twitterButton)
	{
		this.removeSocialListeners();
		this.activeFacebookButton = facebookButton;
		this.activeTwitterButton = twitterButton;
		this.addSocialListeners();
	}
	
	public override void dispose()
	{
		base.dispose();
		// Each resource is nulled after release so a second dispose skips it.
		if ( this.rankList != null )
		{
			this.rankList.dispose();
			this.rankList = null;
		}
		if ( this._menuItems != null )
		{
			this._menuItems.Clear();
			this._menuItems = null;
		}
		if ( this.socialController != null )
		{
			this.socialController.onPostLogin.remove(new Action<SocialService, object>(postLoginhandler));
			this.socialController.onStart.remove(new Action( this.start ));
			this.socialController.onStop.remove(new Action( this.stop ));
			this.socialController.dispose();
			this.socialController = null;
		}
	}
	public virtual List<RankTileData> menuItems
	{
		get
		{
			return this._menuItems;
		}
		set
		{
			this._menuItems = value;
		}
	}
	/// <summary>
	/// Scrolls so the user's row sits a few rows from the top. For example, rank 10 gives position
	/// 9 and scrolls to index 6. Position 0 or a position past the end skips scrolling.
	/// </summary>
	private void setMenuData()
	{
		this.rankList.setData( this._menuItems.ToArray() );
		if ( position > 0 && position < this._menuItems.Count )
		{
			rankList.autoScrollToIndex( position - 3 );
		}
	}
	/// <summary>
	/// The list is reused and cleared on each call. Row order follows the dictionary's enumeration
	/// of tourRanks.
	/// </summary>
	public override void setMenuItems()
	{
		if ( this._menuItems == null )
		{
		
			this._menuItems = new List<RankTileData>();
		}
		this._menuItems.Clear();
		foreach( int rank in this.tourRanks.Keys )
		{
			List<TournamentResult> tourResultArray = this.tourRanks[rank] as List<TournamentResult>;
			RankTileData rankTile = new RankTileData( tourResultArray, rank );
			if ( StringUtils.equals( rankTile.id, "user" ) )
			{
				position = rank-1;
			}
			this._menuItems.Add( rankTile );
		}
	}
	
	public override void returnFromBackground()
	{
		if ( this.socialController != null)
			this.socialController.returnFromBackground();
	}

	private void helpButtonClick()
	{
		this.showHelpPopup( "pointsPopupTitle", "pointsPopupMessage");
	}

	/// <summary>
	/// A fresh popup is created per call; addOnce clears the flag and the reference when it is
	/// dismissed, so the back button goes back to leaving the screen.
	/// </summary>
	private void showHelpPopup(string title,string description)
	{
		this.isPopupShowing = true;
		this.blueHelpPopup = BlueHelpPopUp.create( StringsStore.Get( title ), StringsStore.Get( description ) );
		this.blueHelpPopup.popupDismissed.addOnce( delegate
		{
			this.isPopupShowing = false;
			this.blueHelpPopup = null;
		});
	}
}
