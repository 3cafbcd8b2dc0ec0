/*
 * Builds, saves and restores tennis match configurations. configureMatch and the per-mode builders
 * fill a MatchConfig from the account, settings, purchase and config stores. storeMatch encodes
 * the running engine with a JSON codec and writes it to the current-match store.
 * restoreMatchConfig rebuilds a MatchConfig from that saved record, and overlayRestoredState then
 * decodes the saved engine state onto a new game's engine. The restoreData cache is shared by all
 * of these and is reset by clearMatch and clearAll.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class MatchConfigurator
{
	
	/// <summary>
	/// Shared by storeMatch (encode) and overlayRestoredState (decode), so both directions use the
	/// same set of per-type codecs registered in the constructor.
	/// </summary>
	private JsonEngineCodec engineCodec;
	
	private StoreManager storeManager;
	
	private App app;
	
	/// <summary>
	/// Cached copy of the current-match store's record; null means it has not been loaded yet, or
	/// was cleared.
	/// </summary>
	private CurrentMatchData _restoreData = null;
	
	/// <summary>
	/// Each addCustomCodec call ties a codec to the listed types. ScorecardCodec is handed this
	/// same engineCodec, so Scorecard values go through the codecs registered here. The last call
	/// maps the listed component and Unity types to NullCodec.
	/// </summary>
	public MatchConfigurator(App app, StoreManager storeManager)
	{
		this.app = app;
		this.storeManager = storeManager;
		
		this.engineCodec = new JsonEngineCodec();
		this.engineCodec.addCustomCodec(new ReflectionObjectCodec(), new System.Type[]{typeof(Vector3d), typeof(Point3d), typeof(UnityEngine.Vector3), typeof(ScoreConfig)});
		this.engineCodec.addCustomCodec(new AudioComponentCodec(), new System.Type[]{typeof(Audio)});
		this.engineCodec.addCustomCodec(new CourtBackgroundCodec(), new System.Type[]{typeof(CourtBackground)});
		this.engineCodec.addCustomCodec(new CourtBlurCodec(), new System.Type[]{typeof(CourtBlur)});
		this.engineCodec.addCustomCodec(new ParticipantsCodec(), new System.Type[]{typeof(Participants)});
		this.engineCodec.addCustomCodec(new PlayerAnimationCodec(), new System.Type[]{typeof(PlayerAnimation)});
		this.engineCodec.addCustomCodec(new ScoreboardCodec(), new System.Type[]{typeof(Scoreboard)});
		this.engineCodec.addCustomCodec(new OverlayBitmapCodec(), new System.Type[]{typeof(OverlayBitmap)});
		this.engineCodec.addCustomCodec(new ScorecardCodec(this.engineCodec), new System.Type[]{typeof(Scorecard)});
		this.engineCodec.addCustomCodec(new NullCodec(), new System.Type[]{typeof(PlayerConfigComponent), typeof(MatchConfigComponent), typeof(UnityEngine.Transform), typeof(UnityEngine.MeshFilter), typeof(UnityEngine.MeshRenderer), typeof(RacquetComponent), typeof(PositionSlider)});
	}

	/// <summary>
	/// Loads from the store lazily. If retrieve() returns null, nothing is cached, so the next read
	/// asks the store again.
	/// </summary>
	public virtual CurrentMatchData restoreData
	{
		get
		{
			if (this._restoreData != null)
			{
				return this._restoreData;
			}
			else
			{
				this._restoreData = this.storeManager.currentMatchStore.retrieve();
				return this._restoreData;
			}
		}
	}
	
	/// <summary>
	/// Drops the cache as well, so the next restoreData read reloads whatever the store holds after
	/// clearing.
	/// </summary>
	public virtual void clearMatch()
	{
		this._restoreData = null;
		this.storeManager.currentMatchStore.clearMatch();
	}
	
	/// <summary>
	/// Calls the store's clear() rather than clearMatch(); the cache is dropped in the same way.
	/// </summary>
	public virtual void clearAll()
	{
		this._restoreData = null;
		this.storeManager.currentMatchStore.clear();
	}
	
	/// <summary>
	/// Records which match is running (mode, level, both player ids, season, start time) alongside
	/// the encoded engine, so restoreMatchConfig can find the match again. The record is cached
	/// before it is written, so later hasStoredMatch calls do not reread the store.
	/// </summary>
	public virtual void storeMatch(MatchConfig config, TennisGame game)
	{
		CurrentMatchData data = new CurrentMatchData();
		data.matchId = config.id;
		data.matchGameMode = config.gameMode;
		data.matchGameLevel = config.gameLevel;
		data.matchPlayerId = config.player.id;
		data.matchOpponentId = config.opponent.id;
		data.matchStartTime = game.getMatchStartTime();
		data.seasonId = config.seasonId;
		data.matchEngineState = this.engineCodec.encodeEngine(game.getEngine());
		this._restoreData = data;
		this.storeManager.currentMatchStore.storeMatch(data);
		// Forces a full garbage collection after every save.
		System.GC.Collect();
	}
	
	/// <summary>
	/// True only when a record exists and both matchId and matchEngineState are neither null nor
	/// the empty string. A record with an id but no engine state counts as no stored match.
	/// </summary>
	public virtual bool hasStoredMatch()
	{
		bool result;
		if (this.restoreData != null)
		{
			bool stored = this.restoreData.matchId != string.Empty;
			if (stored)
			{
				stored = this.restoreData.matchId != null;
			}
			if (stored)
			{
				stored = this.restoreData.matchEngineState != string.Empty;
			}
			if (stored)
			{
				stored = this.restoreData.matchEngineState != null;
			}
			result = stored;
		}
		else
		{
			result = false;
		}
		return result;
	}
	
	/// <summary>
	/// Returns null when nothing is stored or when the mode's store cannot find the match. A
	/// gameMode outside the five handled values returns a result whose match and oldView are still
	/// unset. oldView names the view to go back to after the match.
	/// </summary>
	public virtual RestoredMatchData restoreMatchConfig()
	{
		if (!this.hasStoredMatch())
		{
			return null;
		}
		RestoredMatchData result = new RestoredMatchData();
		result.matchStartTime = this.restoreData.matchStartTime;
		string gameMode = this.restoreData.matchGameMode;
		// Tutorial, exhibition and daily go through their configure* builders, which themselves
		// return null on null input. Practice and tour are set up inline.
		if (gameMode == "tutorial")
		{
			result.match = this.configureTutorialMatch(this.storeManager.playersStore.retrieveMatch(this.restoreData.matchId));
			if (result.match == null)
			{
				return null;
			}
			result.oldView = "MainMenu";
		}
		else if (gameMode == "practice")
		{
			result.match = this.storeManager.playersStore.retrieveMatch(this.restoreData.matchId);
			if (result.match == null)
			{
				return null;
			}
			result.match.celebrationLevel = 1;
			result.match.finishComponent = new FinishTraining();
			// Boss practice ids get their own finish system and score handler. Both handlers are
			// given the same FinishTraining object that was just stored in finishComponent.
			if (GameModes.isBoss(result.match.id))
			{
				result.match.finishSystem = typeof(FinishBossTrainingSystem);
				result.match.postMatchScoreHandler = new PostBossPracticeScoreHandler(this.storeManager, ((FinishTraining) result.match.finishComponent));
			}
			else
			{
				result.match.finishSystem = typeof(FinishTrainingSystem);
				result.match.postMatchScoreHandler = new PostPracticeScoreHandler(this.storeManager, ((FinishTraining) result.match.finishComponent));
			}
			result.match.pracometer = true;
			// A training level of 0 sends the player back to MainMenu rather than PracticeMenu.
			int trainingLevel = (int) this.storeManager.progressStore.getCurrentTrainingLevel();
			if (trainingLevel != 0)
			{
				result.oldView = "PracticeMenu";
			}
			else
			{
				result.oldView = "MainMenu";
			}
		}
		else if (gameMode == "tour")
		{
			result.match = this.storeManager.tourStore.retrieveMatch(this.restoreData.seasonId, this.restoreData.matchId, this.restoreData.matchOpponentId);
			if (result.match == null)
			{
				return null;
			}
			Tour tour = this.storeManager.tourStore.retrieveTour(result.match.seasonId, result.match.id);
			// The tour is given the match's season before retrieveDrawStatus is called, because
			// that call receives the tour object itself.
			tour.seasonId = result.match.seasonId;
			TourDrawStatus drawStatus = this.storeManager.tourStore.retrieveDrawStatus(tour);
			if (drawStatus == null)
			{
				// A missing draw status aborts the restore with an exception, unlike the null
				// returns in the other branches.
				throw new NullReferenceException();
			}
			this.configureTourMatch(result.match, tour, drawStatus);
			// Tour and draw status are passed on by name, "tour" and "drawStatus", for the caller
			// to read.
			Boo.Lang.Hash additionalData = new Boo.Lang.Hash();
			additionalData.Add("tour", tour);
			additionalData.Add("drawStatus", drawStatus);
			result.additionalData = additionalData;
			result.oldView = "DrawView";
		}
		else if (gameMode == "exhibition")
		{
			result.match = this.configureExhibitionMatch(this.storeManager.exhibitionService.retrieveUserExhibitionMatch());
			if (result.match == null)
			{
				return null;
			}
			result.oldView = "MainMenu";
		}
		else if (gameMode == "daily")
		{
			result.match = this.configureDailyChallengeMatch(this.storeManager.dailyStore.retrieveDailyEvent(this.restoreData.matchId));
			if (result.match == null)
			{
				return null;
			}
			result.oldView = "MainMenu";
		}
		return result;
	}
	
	/// <summary>
	/// A restart rebuilds the config from the same stored record as a restore.
	/// </summary>
	public virtual RestoredMatchData getRestartMatchData()
	{
		return this.restoreMatchConfig();
	}
	
	/// <summary>
	/// Needs a saved record with engine state. Decodes the stored JSON over the engine of the game
	/// passed in, so that game must already be built from the restored config.
	/// </summary>
	public virtual void overlayRestoredState(TennisGame tennis)
	{
		if (this.restoreData == null || this.hasStoredMatch() == false)
		{
			return;
		}
		this.engineCodec.decodeOverEngine(this.restoreData.matchEngineState, tennis.getEngine());
	}
	
	/// <summary>
	/// Compares the played-match count with a config threshold. With a threshold of 3, matches
	/// played 0, 1 and 2 are forced; from 3 on they are not.
	/// </summary>
	private bool shouldForcePracometer()
	{
		return this.storeManager.settingsStore.retrieve("matchesPlayed") < this.storeManager.configStore.retrieve("forcePracometerInFirstMatches");
	}
	
	/// <summary>
	/// Fills in a MatchConfig in place before play: venue colours, pracometer, volume, control
	/// method, per-mode game type and forfeit text, then racquet, clothes and shoes from the
	/// avatar, and the stats they give.
	/// </summary>
	public virtual void configureMatch(MatchConfig match)
	{
		// The player config is replaced with the result of clone() before any field is changed.
		match.player = (PlayerConfig) match.player.clone();
		// At this venue both players get the same hex colour for kit and hat, and for the
		// secondary kit colour too when the player is not female. The player's kit and hat colours
		// are set again below from the chosen clothes; the opponent's stay as set here.
		if (match.venue.id == "wimbledon")
		{
			match.player.kitColour = STCommon.HexToRGB("FFFFFF");
			match.player.hatColour = STCommon.HexToRGB("FFFFFF");
			match.opponent.kitColour = STCommon.HexToRGB("FFFFFF");
			match.opponent.hatColour = STCommon.HexToRGB("FFFFFF");
			if (!match.player.female)
			{
				match.player.kitSecondaryColour = STCommon.HexToRGB("FFFFFF");
				match.opponent.kitSecondaryColour = STCommon.HexToRGB("FFFFFF");
			}
		}
		// This runs before configurePracticeMatch, and a Placement practice sets pracometer back
		// to false there.
		if (!match.pracometer && this.shouldForcePracometer())
		{
			UnityEngine.Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition("Forcing pracometer for match number ", this.storeManager.settingsStore.retrieve("matchesPlayed")));
			match.pracometer = true;
		}
		match.initialVolume = this.storeManager.settingsStore.retrieve("soundVolume");
		match.isChampionship = false;
		match.gameModeLogoName = match.gameMode;
		match.forfeitDialogue = ForfeitDialogue.create();
		match.forfeitDialogue.gameObject.SetActive(false);
		if (!StickTennis.isMobile())
		{
			match.userControlMethod = UserControlOptions.mouse;
		}
		else
		{
			match.userControlMethod = UserControlOptions.touch;
		}
		match.player.userControlled = true;
		match.opponent.userControlled = false;
		string gameMode = match.gameMode;
		// Only practice, tour and tutorial build a GameType from numberOfSets here. Exhibition and
		// daily configs get their game type from the event's gameType.assign in their builders.
		if (gameMode == "practice")
		{
			match.gameType = new GameType(match.numberOfSets);
			this.configurePracticeMatch(match);
			match.forfeitDialogue.message.Text = StringsStore.Get("trainingForfeitMessage");
		}
		else if (gameMode == "tour")
		{
			match.gameType = new GameType(match.numberOfSets);
			match.forfeitDialogue.message.Text = StringsStore.Get("tourForfeitMessage");
		}
		else if (gameMode == "tutorial")
		{
			match.gameType = new GameType(match.numberOfSets);
			match.gameType.scoreType = "games";
			match.forfeitDialogue.message.Text = StringsStore.Get("trainingForfeitMessage");
		}
		else if (gameMode == "exhibition")
		{
			match.forfeitDialogue.message.Text = StringsStore.Get("exhibitionForfeitMessage");
		}
		else if (gameMode == "daily")
		{
			match.forfeitDialogue.message.Text = StringsStore.Get("dailyForfeitMessage");
		}
		// The opponent always uses the standard racquet.
		match.opponentRacquet = this.storeManager.configStore.retrieveRacquet("standard");
		STAvatar playerAvatar = ((STPlayer) this.storeManager.accountStore.playerAccount).avatar;
		string playerRacquetId = playerAvatar.racquet;
		// An avatar item that is empty or not purchased falls back to the default id. An id the
		// config store does not know falls back to the default a second time. The same two-step
		// fallback is used for clothes and shoes.
		if (string.IsNullOrEmpty(playerRacquetId) || (this.storeManager.purchaseStore.isPurchased(playerRacquetId)) == false)
		{
			playerRacquetId = "standard";
		}
		Racquet playerRacquet = this.storeManager.configStore.retrieveRacquet(playerRacquetId);
		if (playerRacquet == null)
		{
			playerRacquet = this.storeManager.configStore.retrieveRacquet("standard");
		}
		match.playerRacquet = playerRacquet;
		string playerClothesId = playerAvatar.clothes;
		if (string.IsNullOrEmpty(playerClothesId) || (this.storeManager.purchaseStore.isPurchased(playerClothesId)) == false)
		{
			playerClothesId = "M_F_standard";
		}
		Clothes playerClothes = this.storeManager.configStore.retrieveClothes(playerClothesId);
		if (playerClothes == null)
		{
			playerClothes = this.storeManager.configStore.retrieveClothes("M_F_standard");
		}
		match.player.kitColour = playerClothes.kitColour;
		match.player.kitSecondaryColour = playerClothes.kitSecondaryColour;
		// The hat takes the clothes' primary kit colour.
		match.player.hatColour = playerClothes.kitColour;
		
		string playerShoesId = playerAvatar.shoes;
		if (string.IsNullOrEmpty(playerShoesId) || (this.storeManager.purchaseStore.isPurchased(playerShoesId)) == false)
		{
			playerShoesId = "stickBasic";
		}
		Shoe playerShoes = this.storeManager.configStore.retrieveShoe(playerShoesId);
		if (playerShoes == null)
		{
			playerShoes = this.storeManager.configStore.retrieveShoe("stickBasic");
		}
		// The stat template is chosen by the player's gender.
		PlayerConfig playerTemplate = this.storeManager.playersStore.retrievePlayer((match.player.female ? "youFemale" : "youMale"));
		// Speed is the account's base value plus the template's value scaled by the shoe's
		// percentage for the player's gender. A shoe value of 100 adds the whole template value; a
		// value of 0 leaves the base unchanged. reactionTime below follows the same pattern.
		match.player.runSpeed = this.storeManager.accountStore.userConfig.runSpeed + playerTemplate.runSpeed * (((match.player.female ? playerShoes.runningSpeedFemale : playerShoes.runningSpeedMale)) / 100);
		match.player.reactionTime = this.storeManager.accountStore.userConfig.reactionTime + playerTemplate.reactionTime * (((match.player.female ? playerShoes.reactionTimeFemale : playerShoes.reactionTimeMale)) / 100);
		// For tour matches the player is cloned again, and the energy adjustment is applied unless
		// the config flag equals 1. userControlled is then set on whatever object
		// calculateEnergyImpactOnPlayer returned.
		if (match.gameMode == "tour")
		{
			match.player = (PlayerConfig) match.player.clone();
			if (this.app.storeManager.configStore.retrieve("isEnergyImpactDisabled") != 1)
			{
				match.player = EnergyImpactManager.calculateEnergyImpactOnPlayer(match.player);
			}
			match.player.userControlled = true;
		}
	}
	
	/// <summary>
	/// Sets the practice component, ball machine sequence and placement targets from the practice
	/// id. The Timing, Service and Placement checks are separate ifs, not else-ifs, so an id
	/// matching more than one category ends up with the settings of the last one. Inside each
	/// chain, the first level check that matches wins.
	/// </summary>
	private void configurePracticeMatch(MatchConfig match)
	{
		if (GameModes.isTiming(match.id))
		{
			if (GameModes.isAdvance(match.id))
			{
				match.practiceComponent = new PracticeTiming(5, 15, false);
				// The Delivery list is the sequence handed to the ball machine; some lists repeat
				// a delivery.
				match.ballMachine = new BallMachineConfig(new List<Delivery>((new Delivery[]{Delivery.deepMediumLeft, Delivery.shortMediumRight, Delivery.shortMediumLeft, Delivery.shortWideRight, Delivery.deepNarrowLeft, Delivery.shortMediumLeft, Delivery.deepNarrowRight, Delivery.shortWideLeft, Delivery.deepMediumRight, Delivery.shortWideRight})));
				match.player.netApproachProbability = 0f;
			}
			else if (GameModes.isIntermediate(match.id))
			{
				match.practiceComponent = new PracticeTiming(5, 20, false);
				match.ballMachine = new BallMachineConfig(new List<Delivery>((new Delivery[]{Delivery.deepMediumLeft, Delivery.deepMediumRight, Delivery.shortWideLeft, Delivery.shortWideRight})));
				match.player.netApproachProbability = 0f;
			}
			else if (GameModes.isNovice(match.id))
			{
				match.practiceComponent = new PracticeTiming(2, 15, false);
				match.ballMachine = new BallMachineConfig(new List<Delivery>((new Delivery[]{Delivery.deepNarrowLeft, Delivery.deepNarrowRight})));
				match.player.netApproachProbability = 0f;
			}
			else if (GameModes.isNovice2(match.id))
			{
				match.practiceComponent = new PracticeTiming(8, 1, true);
				match.ballMachine = new BallMachineConfig(new List<Delivery>((new Delivery[]{Delivery.longNarrowRight, Delivery.longNarrowLeft})));
				// The level-2 timing drills use an empty placement target list.
				match.placementTarget = new PlacementTargetComponent(new PlacementTarget[0]);
				match.opponent.netApproachProbability = 0f;
				match.player.netApproachProbability = 0f;
			}
			else if (GameModes.isIntermediate2(match.id))
			{
				match.practiceComponent = new PracticeTiming(25, 2, true);
				match.ballMachine = new BallMachineConfig(new List<Delivery>((new Delivery[]{Delivery.longNarrowRight, Delivery.longMediumRight, Delivery.shortNarrowRight, Delivery.shortNarrowLeft, Delivery.longMediumLeft, Delivery.longNarrowLeft})));
				match.placementTarget = new PlacementTargetComponent(new PlacementTarget[0]);
				match.opponent.netApproachProbability = 0f;
				match.player.netApproachProbability = 0f;
			}
			else if (GameModes.isAdvanced2(match.id))
			{
				match.practiceComponent = new PracticeTiming(35, 3, true);
				match.ballMachine = new BallMachineConfig(new List<Delivery>((new Delivery[]{Delivery.longNarrowRight, Delivery.longMediumRight, Delivery.shortNarrowRight, Delivery.shortNarrowLeft, Delivery.longMediumLeft, Delivery.longNarrowLeft})));
				match.placementTarget = new PlacementTargetComponent(new PlacementTarget[0]);
				match.opponent.netApproachProbability = 0f;
				match.player.netApproachProbability = 0f;
			}
			match.practiceSystem = "Timing";
			match.pracometer = true;
		}
		// In the service drills, the first three levels only set a PracticeService. The level-2
		// variants switch to PracticePlacement with their own ball machine.
		if (GameModes.isService(match.id))
		{
			if (GameModes.isAdvance(match.id))
			{
				match.practiceComponent = new PracticeService(5, 6, PracticeService.Type.Flamer);
			}
			else if (GameModes.isIntermediate(match.id))
			{
				match.practiceComponent = new PracticeService(2, 6, PracticeService.Type.Flamer);
			}
			else if (GameModes.isNovice(match.id))
			{
				match.practiceComponent = new PracticeService(2, 10, PracticeService.Type.Serve);
			}
			else if (GameModes.isNovice2(match.id))
			{
				match.practiceComponent = new PracticePlacement(3, 10, false, true);
				match.ballMachine = new BallMachineConfig(new List<Delivery>((new Delivery[]{Delivery.shortMediumRight, Delivery.shortMediumLeft})));
				match.placementTarget = new PlacementTargetComponent(new PlacementTarget[]{PlacementTarget.netLeft, PlacementTarget.netRight, PlacementTarget.farLeft, PlacementTarget.farRight, PlacementTarget.nearLeft, PlacementTarget.nearRight});
				match.opponent.netApproachProbability = 0f;
			}
			else if (GameModes.isIntermediate2(match.id))
			{
				match.practiceComponent = new PracticePlacement(5, 10, false);
				match.ballMachine = new BallMachineConfig(new List<Delivery>((new Delivery[]{Delivery.shortMediumRight, Delivery.shortMediumLeft})));
				match.placementTarget = new PlacementTargetComponent(new PlacementTarget[]{PlacementTarget.nearLeft, PlacementTarget.nearRight});
				match.opponent.netApproachProbability = 0f;
			}
			else if (GameModes.isAdvanced2(match.id))
			{
				match.practiceComponent = new PracticePlacement(8, 10, false);
				match.ballMachine = new BallMachineConfig(new List<Delivery>((new Delivery[]{Delivery.shortMediumRight, Delivery.shortMediumLeft})));
				match.placementTarget = new PlacementTargetComponent(new PlacementTarget[]{PlacementTarget.sideRight, PlacementTarget.nearRight, PlacementTarget.nearLeft, PlacementTarget.sideLeft});
				match.opponent.netApproachProbability = 0f;
			}
			// Any id that is not level 2 has its targets replaced with nearLeft and nearRight,
			// whatever was set above.
			if (GameModes.isLevel2(match.id) == false)
			{
				match.placementTarget = new PlacementTargetComponent(new PlacementTarget[]{PlacementTarget.nearLeft, PlacementTarget.nearRight});
			}
			match.practiceSystem = "Service";
			match.pracometer = true;
		}
		// Placement drills turn the pracometer off, even when configureMatch forced it on earlier.
		if (GameModes.isPlacement(match.id))
		{
			// In this chain, isAdvanced2 is tested before isIntermediate, unlike the Timing and
			// Service chains.
			if (GameModes.isAdvance(match.id))
			{
				match.practiceComponent = new PracticePlacement(10, 15, false);
				match.placementTarget = new PlacementTargetComponent(new PlacementTarget[]{PlacementTarget.farLeft, PlacementTarget.farRight, PlacementTarget.nearLeft, PlacementTarget.nearRight, PlacementTarget.netLeft, PlacementTarget.netRight});
				match.ballMachine = new BallMachineConfig(new List<Delivery>((new Delivery[]{Delivery.deepMediumLeft, Delivery.deepMediumRight, Delivery.shortWideLeft, Delivery.deepMediumRight, Delivery.netNarrowLeft, Delivery.netNarrowRight, Delivery.deepMediumRight, Delivery.deepMediumLeft, Delivery.shortMediumRight, Delivery.shortMediumLeft})));
				match.player.netApproachProbability = 0f;
			}
			else if (GameModes.isAdvanced2(match.id))
			{
				match.practiceComponent = new PracticePlacement(10, 11, false);
				match.placementTarget = new PlacementTargetComponent(new PlacementTarget[]{PlacementTarget.farLeft, PlacementTarget.farRight, PlacementTarget.nearLeft, PlacementTarget.nearRight, PlacementTarget.netLeft, PlacementTarget.netRight});
				match.ballMachine = new BallMachineConfig(new List<Delivery>((new Delivery[]{Delivery.shortNarrowRight, Delivery.shortNarrowLeft, Delivery.deepNarrowRight, Delivery.deepNarrowLeft, Delivery.netNarrowRight, Delivery.netNarrowLeft, Delivery.deepMediumRight, Delivery.deepMediumLeft})));
			}
			else if (GameModes.isIntermediate(match.id))
			{
				match.practiceComponent = new PracticePlacement(10, 15, false);
				match.placementTarget = new PlacementTargetComponent(new PlacementTarget[]{PlacementTarget.farLeft, PlacementTarget.farRight, PlacementTarget.nearLeft, PlacementTarget.nearRight});
				match.ballMachine = new BallMachineConfig(new List<Delivery>((new Delivery[]{Delivery.deepNarrowLeft, Delivery.deepMediumRight, Delivery.deepMediumLeft, Delivery.deepNarrowRight, Delivery.deepMediumRight, Delivery.deepMediumLeft, Delivery.deepMediumRight})));
			}
			else if (GameModes.isIntermediate2(match.id))
			{
				match.practiceComponent = new PracticePlacement(3, 10, false);
				match.placementTarget = new PlacementTargetComponent(new PlacementTarget[]{PlacementTarget.netLeft, PlacementTarget.netRight});
				match.ballMachine = new BallMachineConfig(new List<Delivery>((new Delivery[]{Delivery.deepNarrowLeft, Delivery.deepNarrowRight, Delivery.deepNarrowLeft})));
				match.player.netApproachProbability = 0f;
			}
			else if (GameModes.isNovice(match.id))
			{
				match.practiceComponent = new PracticePlacement(2, 15, false);
				match.placementTarget = new PlacementTargetComponent(new PlacementTarget[]{PlacementTarget.farLeft, PlacementTarget.farRight});
				match.ballMachine = new BallMachineConfig(new List<Delivery>((new Delivery[]{Delivery.deepNarrowLeft, Delivery.deepNarrowRight, Delivery.deepNarrowLeft})));
			}
			else if (GameModes.isNovice2(match.id))
			{
				match.practiceComponent = new PracticePlacement(3, 10, false);
				match.placementTarget = new PlacementTargetComponent(new PlacementTarget[]{PlacementTarget.farLeft, PlacementTarget.farRight});
				match.ballMachine = new BallMachineConfig(new List<Delivery>((new Delivery[]{Delivery.shortMediumLeft, Delivery.shortMediumRight})));
				match.player.netApproachProbability = 0f;
			}
			match.practiceSystem = "Placement";
			match.pracometer = false;
		}
	}
	
	/// <summary>
	/// The celebration level is worked out from the incoming gameLevel before gameLevel is
	/// overwritten with the draw's current round, so these steps must stay in this order. Example:
	/// if gameLevel equals TourProgress.Round.F(totalRounds), celebrationLevel is 2; otherwise it
	/// is 1.
	/// </summary>
	public virtual void configureTourMatch(MatchConfig match, Tour tour, TourDrawStatus drawStatus)
	{
		match.celebrationLevel = ((match.gameLevel != TourProgress.Round.F(drawStatus.totalRounds)) ? 1 : 2);
		match.totalRounds = drawStatus.totalRounds;
		
		match.finishSystem = typeof(FinishTourSystem);
		match.finishComponent = new FinishTour();
		match.postMatchScoreHandler = new PostTourScoreHandler(this.storeManager, drawStatus, (FinishTour) match.finishComponent);
		match.gameLevel = drawStatus.currentRound;
	}
	
	/// <summary>
	/// Returns null for a null event. Otherwise it builds a new config from the event's id, title,
	/// opponent and venue, with the player taken from the logged-in account. The finish component
	/// and score handler share one FinishDaily object.
	/// </summary>
	private MatchConfig configureDailyChallengeMatch(DailyMatchChallenge dailyMatch)
	{
		if (dailyMatch == null)
		{
			return null;
		}
		MatchConfig match = new MatchConfig();
		match.id = dailyMatch.matchId;
		match.gameMode = "daily";
		match.title = dailyMatch.title;
		match.player = this.app.storeManager.accountStore.isLoggedIn().toPlayerConfig();
		match.opponent = dailyMatch.opponent;
		match.isDaily = true;
		match.isToken = true;
		match.venue = dailyMatch.venueConfig;
		// The event's gameType writes its settings into the new match.
		dailyMatch.gameType.assign(match);
		match.celebrationLevel = 1;
		match.finishSystem = typeof(FinishDailySystem);
		match.finishComponent = new FinishDaily();
		match.postMatchScoreHandler = new PostDailyScoreHandler(this.app.storeManager, (FinishDaily) match.finishComponent);
		return match;
	}
	
	/// <summary>
	/// Built the same way as the daily match, but with isDaily and isToken false and the exhibition
	/// finish system and handler.
	/// </summary>
	public virtual MatchConfig configureExhibitionMatch(ExhibitionMatch @event)
	{
		if (@event == null)
		{
			return null;
		}
		MatchConfig match = new MatchConfig();
		match.id = @event.matchId;
		match.gameMode = "exhibition";
		match.title = @event.title;
		match.player = this.app.storeManager.accountStore.isLoggedIn().toPlayerConfig();
		match.opponent = @event.opponent;
		match.isDaily = false;
		match.isToken = false;
		match.venue = @event.venueConfig;
		@event.gameType.assign(match);
		match.celebrationLevel = 1;
		match.finishSystem = typeof(FinishExhibitionSystem);
		match.finishComponent = new FinishExhibition();
		match.postMatchScoreHandler = new PostExhibitionScoreHandler(this.app.storeManager, (FinishExhibition) match.finishComponent);
		return match;
	}
	
	/// <summary>
	/// Changes the match passed in and returns that same object, or null for null input. It sets no
	/// finishSystem or score handler, only a FinishTraining component and celebration level 0.
	/// </summary>
	public virtual MatchConfig configureTutorialMatch(MatchConfig match)
	{
		if (match == null)
		{
			return null;
		}
		match.gameMode = "tutorial";
		match.player = this.app.storeManager.accountStore.retrievePlayer().toPlayerConfig();
		match.isDaily = false;
		match.isToken = false;
		match.celebrationLevel = 0;
		match.finishComponent = new FinishTraining();
		return match;
	}
}
