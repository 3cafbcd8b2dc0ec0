/*
 * Renders one tournament tile and keeps its result in sync with the tour service. prepareTile sets
 * the title, the match id and a background from either an image URL or two colours. It then picks
 * a layout from the tile state, lights the progress bars and hooks the button to the selected
 * signal. A present result that is not yet synced starts syncResults, which subscribes to the
 * service's submit, conflict and timeout signals. Whichever arrives removes all three and clears
 * syncing, and success or conflict updates the state and redraws the tile; without a network the
 * unsynced state is drawn as synced.
 */
using UnityEngine;
using System;

[System.Serializable]
public class TourItemRenderer : ItemRenderer {
	/// <summary>
	/// Tile length is the height of the box collider on the same object, so it follows the prefab
	/// rather than a constant.
	/// </summary>
	override public float	length { get { return this.gameObject.GetComponent<BoxCollider>().size.y; } }
	
	public Signal1          selected = new Signal1(typeof(TourItemRenderer));
	public TourTileData     tileData;
	public CCText           title;
    public tk2dTextMesh     tournamentNo;
    public tk2dTextMesh     pointsLabel;
    public tk2dTextMesh     points;
    public tk2dTextMesh     result;
    public GameObject       pointsObject;
    public GameObject       resultObject;
    public Transform        button;
    public CCText           buttonText;
    public tk2dUIItem       buttonUIItem;
    public Spinner          spinner;
    public SmartSprite      trophy;
    public TileBackground   background;
	public tk2dSprite[]		bars;
    
    TourService             tourService;
    bool                    _syncing;
    /// <summary>
    /// Setting syncing swaps the button label between the syncing and sync strings and turns the
    /// spinner component on or off; it does not change whether the spinner object is active.
    /// </summary>
    public override bool syncing{get{return _syncing;}    
    	set {
            _syncing = value;
                if(value){
                    buttonText.Text = StringsStore.Get("syncing");
                    spinner.enabled = true;
                }else if(!value){
                    buttonText.Text = StringsStore.Get("sync");
                    spinner.enabled = false;
                }
        }}

	public static Component create(TileData data) {
		return STUtils.createObject("Tiles/TourTile", typeof(TourItemRenderer));
	}

	//METHODS
	override public void prepareTile(){
        tourService                 = App.Instance().storeManager.tourService;
        
        title.Text                  = tileData.tour.title;
        tournamentNo.text          = tileData.tour.matchId;
        spinner.enabled             = false;
        
        if(string.IsNullOrEmpty(tileData.tour.venueConfig.tileImage))
        {
            background.mainColour   = tileData.tour.venueConfig.tileBgnColour;
            background.courtColour  = tileData.tour.venueConfig.tileCourtColour;
        }else{
            background.backgroundUrl= tileData.tour.venueConfig.tileImage;
		}
        
        TourTileData.State state = tileData.state;
		if (state == TourTileData.State.Closed) prepareClosedTile();
		else if (state == TourTileData.State.Open) prepareOpenTile();
		else if (state == TourTileData.State.InProgress) prepareInProgressTile();
		else if (state == TourTileData.State.PresentNotSynced){ 
			if(NetAvailabiltyService.isAvailable())
				preparePresentNotSyncedTile();
			else
				preparePresentSyncedTile();
		}
		else if (state == TourTileData.State.PresentSynced) preparePresentSyncedTile();
        setBars();
        // prepareTile runs again after sync, conflict and timeup, so the handler is removed first
        // to keep one signal a tap.
        buttonUIItem.OnClick -= OnTileClick;
        buttonUIItem.OnClick += OnTileClick;
    }
	
	void prepareClosedTile() { 
		button.gameObject.SetActive(false);
		
		// A closed tile shows a trophy and the earned points only when the result reached at least
		// round F for the tour's round count and a trophy URL matches those points; otherwise
		// points and result are hidden.
		if (	tileData.result != null 
			&& 	tileData.result.result >= TourProgress.Round.F(tileData.tour.totalRounds)
            && !string.IsNullOrEmpty(trophyImageLink(tileData.result, tileData.tour))){
                trophy.gameObject.SetActive(true);
                trophy.load( trophyImageLink(tileData.result, tileData.tour), "trophySilhouette");
                enableResultAndPoints(tileData.result.points.ToString());
        }
		else{ 
			trophy.gameObject.SetActive(false);
			disableResultAndPoints();
		}
	}
	
	void prepareOpenTile() { 
		trophy.gameObject.SetActive(false);
		button.gameObject.SetActive(true);
		spinner.gameObject.SetActive(false);
		buttonText.Text = StringsStore.Get("playNow");
        // Open and in-progress tiles show the tour's winner points, not an earned score.
        enableResultAndPoints(tileData.tour.points.winner.ToString());
	}

	void prepareInProgressTile() { 	
		trophy.gameObject.SetActive(false);
		button.gameObject.SetActive(true);
		buttonText.Text = StringsStore.Get("continue");
		spinner.gameObject.SetActive(false);
        enableResultAndPoints(tileData.tour.points.winner.ToString());
	}
	
	void preparePresentNotSyncedTile() { 
		button.gameObject.SetActive(true);
		buttonText.Text = StringsStore.Get("sync");
		spinner.gameObject.SetActive(true);
		enableResultAndPoints(tileData.result.points.ToString());
		syncResults();
	}
	
	void preparePresentSyncedTile() { 
		button.gameObject.SetActive(false);		
		enableResultAndPoints(tileData.result.points.ToString());
		
		// Here the trophy threshold is round SF rather than F, and the points are already shown
		// whatever the result.
		if (	tileData.result != null 
			&& 	tileData.result.result >= TourProgress.Round.SF(tileData.tour.totalRounds)
                && !string.IsNullOrEmpty(trophyImageLink(tileData.result, tileData.tour))) {
                trophy.gameObject.SetActive(true);
            trophy.load( trophyImageLink(tileData.result, tileData.tour), "trophySilhouette");
        } else trophy.gameObject.SetActive(false);
	}
	
	void setBars(){
		int result = 0;
		// The lit count comes from the live draw round if there is one, else the stored result,
		// else zero. With five bars and round 3, bars 0 to 2 are on and bars 3 and 4 are off.
		if(tileData.drawStatus != null){result = tileData.drawStatus.currentRound;}
		else if(tileData.result != null){result = tileData.result.result;}
		for(int i = 0; i < bars.Length; i++)
		{
			if(i < result)
				bars[i].SetSprite("240_bar_on");
			else
				bars[i].SetSprite("240_bar_off");
		}
	}
	
	void timeup() {
		tileData.updateState();
		prepareTile();
	}
    
    string trophyImageLink(TournamentResult result, Tour tour)
    {
        if(result == null) return string.Empty;
        // Runner-up points are checked first, so if both amounts were equal the runner-up trophy
        // would be chosen. Any other points give an empty link, which keeps the trophy hidden.
        if      (result.points == tour.points.runnerUp) return tour.trophies.runnerUp.normalURL;
        else if (result.points == tour.points.winner) return tour.trophies.winner.normalURL;
        return string.Empty;
    }
    
	void enableResultAndPoints(string pointsText) {
		string resultText = string.Empty;
		if(tileData.result!= null){  
			// Thresholds are checked from the highest down: at least Finish reads as winner, at
			// least F as runner-up, and anything lower as lose. Without a result no result text is
			// set and the result object keeps its current visibility.
			if (tileData.result.result >= TourProgress.Round.Finish(tileData.tour.totalRounds))
                resultText = StringsStore.Get("endTourWinner1");
			else if (tileData.result.result >= TourProgress.Round.F(tileData.tour.totalRounds)) 
                resultText = StringsStore.Get("endTourRunnerUp1");
			else 
                resultText = StringsStore.Get("lose");
		}
		//showing
        pointsObject.SetActive(true);
		points.text             = pointsText;
        pointsLabel.text        = tileData.isCompleted? StringsStore.Get("POINTS WON :") : StringsStore.Get(pointsLabel.text);
		if(!string.IsNullOrEmpty(resultText)) {
            resultObject.SetActive(true);
            result.text         = StringsStore.Get(resultText);
        }
	}
	
	void disableResultAndPoints() {
        pointsObject.SetActive(false);
        resultObject.SetActive(false);
	}

	override public void setData(TileData data) {
		tileData = data as TourTileData;
		prepareTile();
	}
	
	override public TileData getData() {
		return tileData;
	}

	override public void syncResults()
	{
		// The guard stops a second subscription and submit while one is pending. Handlers are
		// added before submitResult, so a signal sent during that call is still heard.
		if (syncing) return;
		
		syncing = true;
		tourService.onResultSubmit.add(resultSubmit);
		tourService.onResultSubmitConflict.add(resultSubmitConflict);
		tourService.onResultSubmitTimeout.add(resultSubmitTimeout);

		tourService.submitResult(tileData.result);
	}
	
	override public void resultSubmit(TournamentResult success)
	{
		tourService.onResultSubmit.remove(resultSubmit);
		tourService.onResultSubmitConflict.remove(resultSubmitConflict);
		tourService.onResultSubmitTimeout.remove(resultSubmitTimeout);
		syncing = false;

		// A null result only ends the syncing state, so the tile stays unsynced with its sync
		// label.
		if (success != null)
		{
			tileData.result.syncRequired = false;
			tileData.updateState();
			prepareTile();
		}
	}

	override public void resultSubmitConflict(TournamentResult result)
	{
		tourService.onResultSubmit.remove(resultSubmit);
		tourService.onResultSubmitConflict.remove(resultSubmitConflict);
		tourService.onResultSubmitTimeout.remove(resultSubmitTimeout);
		syncing = false;

		// On conflict the returned result replaces the local one before the state is recomputed.
		tileData.result = result;
		tileData.updateState();
		prepareTile();
	}
	
	override public void resultSubmitTimeout(string tourId)
	{
		tourService.onResultSubmit.remove(resultSubmit);
		tourService.onResultSubmitConflict.remove(resultSubmitConflict);
		tourService.onResultSubmitTimeout.remove(resultSubmitTimeout);
		// A timeout leaves the result and state unchanged; only the button label and spinner
		// reset.
		syncing = false;
	}

    void OnTileClick(){
        selected.dispatch(this); 
    }

	override public void OnDestroy()
	{
		// Removes the signal handlers so the service keeps no reference to a destroyed tile.
		if (tourService != null)
		{
			tourService.onResultSubmit.remove(resultSubmit);
			tourService.onResultSubmitConflict.remove(resultSubmitConflict);
			tourService.onResultSubmitTimeout.remove(resultSubmitTimeout);
		}
		tourService = null;
	}
}
