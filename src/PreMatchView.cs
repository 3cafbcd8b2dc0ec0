/*
 * Builds the screen shown before a match, from a match configuration passed in the current view
 * data. prepare fills in names, match length and style labels, creates both character models
 * asynchronously and, on tour matches only, wires the energy bar and the energy drink button.
 * start then loads a court: either a downloadable custom venue bundle or the standard court. The
 * play button gets its showMatch handler only once the loadingCourt flag is cleared, and while
 * loading FixedUpdate shows download progress as a percentage on that button. The
 * _loadedAssetBundle flag records which loader was used, so dispose and handleBackButton detach
 * from and unload the matching one.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PreMatchView : ViewContainer
{
	public tk2dUIItem playButton;
	public CCText playButtonText;
	public Spinner spinner;
	public tk2dTextMesh playerName;
	public tk2dTextMesh opponentName;
	public tk2dTextMesh sets;
	public tk2dTextMesh playerStyle;
	public tk2dTextMesh opponentStyle;
	public tk2dUIItem previousStyleButton;
	public tk2dUIItem nextStyleButton;
	public AttributePanel playerAttributePanel;
	public AttributePanel opponentAttributePanel;
	public HeartEnergyBar heartEnergyBar;
	public Transform playerTransform;
	public Transform opponentTransform;
	public GameObject lowerPanel;
	public tk2dUIItem energyDrinkButton;
	public CharacterModel playerCharacter;
		
	
	/// <summary>
	/// Read from the "matchConfig" view data key in prepare; its player is overwritten from the
	/// account both there and in showMatch.
	/// </summary>
	private MatchConfig matchConfig;

	private EnergyManagerService energyManagerService;	
	
	/// <summary>
	/// Style index cycled from 0 to 2 by the arrow buttons, cast to AIConfigStyle for its label,
	/// and persisted as a double under the "aiConfigStyle" setting.
	/// </summary>
	private int m_selectedStyle;

	/// <summary>
	/// Last progress value shown on the play button, so FixedUpdate only rewrites the text when the
	/// download has advanced.
	/// </summary>
	private float lastCourtDownloadProgress = 0f;
		
	/// <summary>
	/// Backing field for loadingCourt; write through the property so the play handler, text and
	/// spinner change together.
	/// </summary>
	bool _loadingCourt;
	
	/// <summary>
	/// True only while start has queued a custom venue bundle download; dispose and
	/// handleBackButton use it to pick the bundle loader or StandardCourtLoader for cleanup.
	/// </summary>
	bool _loadedAssetBundle;
	
	public override void prepare()
	{
		base.prepare();
        this.app.storeManager.rewardVideoService.initializeRewardVideoSDK();
        this.energyManagerService = this.app.storeManager.energyManagerService;
		Hashtable viewData = ( this.app.getCurrentViewData() as Hashtable ) ;
		this.matchConfig = ( viewData["matchConfig"] as MatchConfig );
		// Falls back to ColourConfig.blue when the caller sent no "bgColour" entry.
		Color bgColour = (Color)( (!viewData.ContainsKey( "bgColour" ))?(ColourConfig.blue):( viewData["bgColour"] ) );
		// Replaces whatever player the caller supplied with a fresh config from the stored
		// account, so the labels below show the current account.
		this.matchConfig.player = this.app.storeManager.accountStore.playerAccount.toPlayerConfig();
		this.setBackgroundColour( bgColour );
		string id = Venues.training.id;
		if ( this.matchConfig.venue != null )
		{
			id = this.matchConfig.venue.id;
		}
		// Maps the game mode to the two sidebar values; a mode other than practice, tour,
		// exhibition or daily leaves both as empty strings.
		string location = string.Empty;
		string nav = string.Empty;
		string gameMode = this.matchConfig.gameMode;
		if ( StringUtils.equals( gameMode, GameModes.practice ) )
		{
			location = "training";
			nav = "Training";
		}
		else
		{
			if ( StringUtils.equals( gameMode, GameModes.tour ) )
			{
				location = "tour";
				nav = "tournament";
			}
			else
			{
				if ( StringUtils.equals( gameMode, GameModes.exhibition ) )
				{
					location = "exhibition";
					nav = "Exhibition";
				}
				else
				{
					if ( StringUtils.equals( gameMode, GameModes.daily ) )
					{
                        location = "daily";
                        nav = "Daily";
					}
				}
			}
		}
		// GameObject.Find returns null when nothing matches, so the scene must contain an object
		// named "MenuSideBar" for the following GetComponent call to work.
		GameObject sideBarObject = GameObject.Find( "MenuSideBar" );
		MenuSideBar sideBar = ( ( MenuSideBar )( sideBarObject.GetComponent( typeof( MenuSideBar ) ) ) );
		Boo.Lang.Hash sideBarData = new Boo.Lang.Hash();
		sideBarData.Add( "Game Mode", location );
		sideBarData.Add( "gaMode", nav );
		sideBar.viewData = ( sideBarData );
		this.playerName.text = this.matchConfig.player.shortName;
		this.opponentName.text = this.matchConfig.opponent.shortName;
		// Match length label, for example numberOfSets 3 gives "3 " plus the localized "Sets", and
		// 1 gives "1 Set". Games and points use gameLength instead. An unrecognised scoreType
		// leaves the text as it was, and a missing gameType falls back to sets.
		if ( this.matchConfig.gameType != null )
		{
			if ( StringUtils.equals( this.matchConfig.gameType.scoreType, ScoreType.sets ) )
			{
				this.sets.text = ( ( ( this.matchConfig.numberOfSets.ToString() ) + " " ) + ( ( this.matchConfig.numberOfSets > 1 ) ? ( StringsStore.Get( "Sets" ) ) : ( StringsStore.Get( "Set" ) ) ) );
			}
			else
			{
				if ( StringUtils.equals( this.matchConfig.gameType.scoreType, ScoreType.games ) )
				{
					this.sets.text = ( ( ( this.matchConfig.gameType.gameLength.ToString() ) + " " ) + ( ( this.matchConfig.gameType.gameLength > 1 ) ? ( StringsStore.Get( "Games" ) ) : ( StringsStore.Get( "Game" ) ) ) );
				}
				else
				{
					if ( StringUtils.equals( this.matchConfig.gameType.scoreType, ScoreType.points ) )
					{
						this.sets.text = ( ( ( this.matchConfig.gameType.gameLength.ToString() ) + " " ) + ( ( this.matchConfig.gameType.gameLength > 1 ) ? ( StringsStore.Get( "POINTS" ) ) : ( StringsStore.Get( "Point" ) ) ) );
					}
				}
			}
		}
		else
		{
			this.sets.text = ( ( ( this.matchConfig.numberOfSets.ToString() ) + " " ) + ( ( this.matchConfig.numberOfSets > 1 ) ? ( StringsStore.Get( "Sets" ) ) : ( StringsStore.Get( "Set" ) ) ) );
		}
		// Subscribed before createAsync so the completion callback cannot be missed. The player is
		// listed first, which is why characterLoaded treats index 0 as the player.
		CharacterModel.modelCreatedMultiple += new Action<CharacterModel[]>(characterLoaded);
		CharacterModel.createAsync( new PlayerConfig[] { this.matchConfig.player, this.matchConfig.opponent }, new string[] { CharacterModel.model3, CharacterModel.model7} );
		// Modes other than tour hide the energy panel. Tour refreshes the energy stats before
		// reading them and listens for regeneration ticks.
		if ( !this.matchConfig.gameMode.Equals( GameModes.tour ) )
		{
			this.lowerPanel.SetActive( false );
		}
		else
		{
			this.energyManagerService.updateUserEnergyStats();
			this.energyManagerService.userEnergyRegenerated += new Action( this.energyRegenerated );
			this.heartEnergyBar.setEnergyValue( this.energyManagerService.getCurrentUserEnergy() );
			int currentUserEnergyDrinkCount = this.energyManagerService.getCurrentUserEnergyDrinkCount();
			GameObject energyDrinkButtonObject = this.energyDrinkButton.gameObject;
            // The drink button shows only when energy is below 100 and at least one drink is
            // owned; at energy 100, or with zero drinks, it stays hidden.
            bool showEnergyDrinkButton = (this.energyManagerService.getCurrentUserEnergy() < 100) && (currentUserEnergyDrinkCount > 0);
            energyDrinkButtonObject.SetActive( showEnergyDrinkButton );
		}
        // Setting this here keeps the play button without a click handler until start's court load
        // completes.
        this.loadingCourt = true;
       
		// copyTo fills a new PlayerConfig from the opponent, and that object, not
		// matchConfig.opponent, feeds the opponent panel and the style label.
		PlayerConfig playerConfig = new PlayerConfig();
		this.matchConfig.opponent.copyTo( playerConfig );
		Racquet racquet = this.app.storeManager.configStore.retrieveRacquet( this.app.storeManager.accountStore.retrievePlayerAvatar().racquet );
		// The player panel is built from the stored avatar's racquet; the second argument is true
		// only for tour matches.
		this.playerAttributePanel.playerConfigToAttributePanel( RacquetTileData.racquetToRacquetTile( racquet ), StringUtils.equals( this.matchConfig.gameMode, GameModes.tour ) );
		this.opponentAttributePanel.setPlayerData( playerConfig );
		this.setupGameplayStyle( playerConfig );
		this.app.postSplashViewSetByPushNotificationHandler = null;
	}
	/// <summary>
	/// Labels the opponent with the style derived from its net approach probability. Restores the
	/// player's last chosen style from settings and hooks the two arrow buttons that cycle it.
	/// </summary>
	private void setupGameplayStyle( PlayerConfig opponentPlayerConfig )
	{
        this.opponentStyle.text = StringsStore.Get(AIConfig.getNameForStyle(AIConfig.getStyleForNetProbability(opponentPlayerConfig.netApproachProbability)));
		// saveStyleAndUpdateName writes this value back as a double under the same key, hence the
		// cast to int on the way in.
		this.m_selectedStyle = (int)this.app.storeManager.settingsStore.retrieve("aiConfigStyle");
		this.updatePlayerStyleName();
		this.previousStyleButton.OnClick += new Action( this.onPreviousStyleClicked );
		this.nextStyleButton.OnClick += new Action( this.onNextStyleClicked );
	}
	private void updatePlayerStyleName()
	{
        this.playerStyle.text = StringsStore.Get(AIConfig.getNameForStyle((AIConfigStyle)this.m_selectedStyle));
	}
	private void saveStyleAndUpdateName()
	{
		this.app.storeManager.settingsStore.store( "aiConfigStyle", (double)this.m_selectedStyle );
		this.updatePlayerStyleName();
	}
	/// <summary>
	/// Steps backward and wraps, so 2 becomes 1 and 0 becomes 2, then persists the choice
	/// immediately.
	/// </summary>
	private void onPreviousStyleClicked()
	{
		if (this.m_selectedStyle > 0)
        {
			this.m_selectedStyle--;
		}
        else
        {
            this.m_selectedStyle = 2;
		}
		this.saveStyleAndUpdateName();
	}
	/// <summary>
	/// Steps forward and wraps, so 1 becomes 2 and 2 becomes 0.
	/// </summary>
	private void onNextStyleClicked()
	{
        if (this.m_selectedStyle == 2)
        {
            this.m_selectedStyle = 0;
		}
        else
        {
			this.m_selectedStyle++;
		}
		this.saveStyleAndUpdateName();
	}
    /// <summary>
    /// A null court means the download failed. In that case the standard court is loaded instead,
    /// which routes its own result back here. A loaded StandardCourtRenderer receives the venue
    /// config. The if relies on UnityEngine.Object's bool conversion, which is false for null or
    /// destroyed objects.
    /// </summary>
    private void courtLoaded(object court)
	{
		if ( court == null )
		{
			Debug.LogWarning("Got error whilst trying to download court. Will fallback to the default one.");
            this.loadStandardCourt();
		}
		else
		{
			this.loadingCourt = false;
            
            StandardCourtRenderer standardCourtRenderer = (court as StandardCourtRenderer);
            if (standardCourtRenderer)
                standardCourtRenderer.venueConfig = matchConfig.venue;
        }
	}
	/// <summary>
	/// Polls only while a court is loading and ignores zero or unchanged progress. For example,
	/// 0.456 becomes Round(45.6) = 46 and shows "46%".
	/// </summary>
	private void FixedUpdate()
	{
        if ( !this.loadingCourt )
        {
			return;
		}
		float currentDownloadProgress = AssetBundleDownLoader.getCurrentDownloadProgress();
		if ( currentDownloadProgress <= 0 || currentDownloadProgress == this.lastCourtDownloadProgress )
		{
			return;
		}
		this.lastCourtDownloadProgress = currentDownloadProgress;
		this.playButtonText.Text = Mathf.Round(this.lastCourtDownloadProgress*100) + "%";
	}
	/// <summary>
	/// The setter enables or disables play. True removes showMatch and shows the spinner with the
	/// "loadingCourt" text; false adds showMatch back and shows "play". With no playButton
	/// assigned, only the flag changes.
	/// </summary>
	private bool loadingCourt
	{
		get
		{
			return this._loadingCourt;
		}
		set
		{
			this._loadingCourt = value;
			if ( this.playButton == null )
			{
				return;
			}
			if ( value )
			{
				this.playButton.OnClick -= new Action( showMatch );
				this.playButtonText.Text = StringsStore.Get( "loadingCourt" );
				this.spinner.enabled = true;
				this.spinner.gameObject.SetActive( true );
			}
			else
			{
				this.playButton.OnClick += new Action( showMatch );
				this.playButtonText.Text = StringsStore.Get( "play" );
				this.spinner.enabled = false;
				this.spinner.gameObject.SetActive( false );
			}
		}
	}
	/// <summary>
	/// Unsubscribes on the first delivery so later batches do not reach this view. Index 0, the
	/// player, is scaled 1.4 under playerTransform, and the rest are scaled 1 under
	/// opponentTransform. Every model is anchored bottom-centre at (0.5, 0).
	/// </summary>
	private void characterLoaded(CharacterModel[] character)
	{
		CharacterModel.modelCreatedMultiple -= new Action<CharacterModel[]>(characterLoaded);
		this.playerCharacter = character[0];
		for ( int i = 0 ; i < character.Length ; i++ )
		{
			float scale = ( i == 0 ? 1.4f : 1 );
			CharacterModel characterModel = character[i];
			STUtils.AddChild( ( i == 0 ) ? this.playerTransform : this.opponentTransform, characterModel );
			characterModel.transform.localPosition = Vector3.zero;
			characterModel.transform.localScale = new Vector3( scale, scale, scale );
			characterModel.gameObject.GetComponent<AnchorPoint>().anchor = new Vector2( 0.5f, 0 );
		}
	}
	/// <summary>
	/// start reads matchConfig.venue without the null check prepare uses. A custom venue that is
	/// not yet downloaded registers courtLoaded before calling load, so completion is caught. An
	/// already-downloaded bundle enables play at once, with no courtLoaded call and
	/// _loadedAssetBundle left false.
	/// </summary>
	public override void start()
	{
	    base.start();
        this._loadedAssetBundle = false;
		if (this.matchConfig.venue.isCustom)
        {
			if (!AssetBundleDownLoader.exists(this.matchConfig.venue.url))
            {
				this.loadingCourt = true;
				AssetBundleDownLoader.onBundleLoaded( this.matchConfig.venue.url ).add( new Action<object>( courtLoaded ) );
				AssetBundleDownLoader.load( this.matchConfig.venue.url );
				this._loadedAssetBundle = true;
            }
            else
            {
				this.loadingCourt = false;
			}
        }
        else
        {
			this.loadStandardCourt();
		}
        // The drink button is wired only on tour, matching the condition stop uses to unwire it.
        if (matchConfig.gameMode.Equals(GameModes.tour))
            energyDrinkButton.OnClick += this.onEnergyDrinkButtonPressed;
	}

    /// <summary>
    /// Clears _loadedAssetBundle so that, after a failed custom download, cleanup targets
    /// StandardCourtLoader instead of the bundle.
    /// </summary>
    private void loadStandardCourt()
    {
        this._loadedAssetBundle = false;
		this.loadingCourt = true;
		StandardCourtLoader.onLoaded +=new Action<object>( courtLoaded );
		StandardCourtLoader.load();
    }
	
	public override void stop()
	{
		// Removing showMatch when the court never finished loading is a no-op, because C# delegate
		// removal ignores absent handlers.
		this.playButton.OnClick -= new Action( showMatch );
        if (matchConfig.gameMode.Equals(GameModes.tour))
            energyDrinkButton.OnClick -= this.onEnergyDrinkButtonPressed;
		base.stop();
	}
	private void startMatch()
	{
		this.showMatch();
	}
	
	/// <summary>
	/// Ignored at full energy. After any attempt, whatever its status, the button is hidden; only a
	/// successful drink updates the bar and logs the previous energy with the match id.
	/// </summary>
	private void onEnergyDrinkButtonPressed()
	{
		double currentUserEnergy = this.energyManagerService.getCurrentUserEnergy ();
		if(currentUserEnergy >= 100)
			return;
		double previousEnergyValue = this.app.storeManager.energyManagerService.getCurrentUserEnergy ();
		ConsumeEnergyDrinkStatus drinkStatus = this.energyManagerService.ConsumeEnergyDrink ();
		if (drinkStatus == ConsumeEnergyDrinkStatus.Success) 
		{
			double currentEnergyValue = this.energyManagerService.getCurrentUserEnergy ();
			this.heartEnergyBar.setEnergyValue (currentEnergyValue);
			GAManager.logEnergyDrinkConsumedOnTour(matchConfig.id, previousEnergyValue);
		}
		energyDrinkButton.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Keeps the heart bar in step with the regeneration events prepare subscribes to on tour.
	/// </summary>
	private void energyRegenerated ()
	{
		double currentEnergyValue = this.energyManagerService.getCurrentUserEnergy ();
		this.heartEnergyBar.setEnergyValue (currentEnergyValue);
	}
	
	/// <summary>
	/// Detaches from whichever loader start or loadStandardCourt chose. The regeneration handler is
	/// removed unconditionally, which is a no-op for non-tour matches where it was never added.
	/// </summary>
	public override void dispose()
	{
        if (_loadedAssetBundle)
            AssetBundleDownLoader.onBundleLoaded(this.matchConfig.venue.url).remove(new Action<object>(courtLoaded));
        else
            StandardCourtLoader.onLoaded -= courtLoaded;
		this.energyManagerService.userEnergyRegenerated -= new Action( this.energyRegenerated );
		base.dispose();
	}
	
	/// <summary>
	/// Besides detaching, this unloads the court that was loaded. Tour then returns to the main
	/// menu, while other modes pop a single view.
	/// </summary>
	public override void handleBackButton()
	{
        if (_loadedAssetBundle)
        {
            AssetBundleDownLoader.onBundleLoaded(this.matchConfig.venue.url).remove(new Action<object>(courtLoaded));
            AssetBundleDownLoader.unload(this.matchConfig.venue.url);
            this._loadedAssetBundle = false;
        }
        else
        {
            StandardCourtLoader.onLoaded -= courtLoaded;
            StandardCourtLoader.unload();
        }
        if (this.matchConfig.gameMode.Equals(GameModes.tour))
            this.app.popToMainMenu();
        else
            this.app.popView();
	}
	/// <summary>
	/// Refreshes the player from the account again before building the game view. Tour resets
	/// "drawTransitionShown" to 0 and pauses regeneration, and daily sets
	/// "shouldShowDailyChallengeMessage" to 1.
	/// </summary>
	private void showMatch()
	{
		this.matchConfig.player = this.app.storeManager.accountStore.playerAccount.toPlayerConfig();
        if (matchConfig.gameMode == GameModes.tour)
        {
            this.app.storeManager.settingsStore.store("drawTransitionShown", (double)0);
            //pause energy regeneration till the user enters the tour
            this.energyManagerService.PauseEnergyRegenerationBeforeEnteringTour();
        }
        else if (matchConfig.gameMode == GameModes.daily)
            this.app.storeManager.settingsStore.store("shouldShowDailyChallengeMessage", (double)1);

        this.app.replaceView(GameViewFactory.GameView(matchConfig), matchConfig);
	}
}
