using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;

/// <summary>
/// The "DrawView" scene: the draw panel of the tour the pushing code passes ("tour", "drawStatus";
/// a tour with no draw yet gets a new one). Play sets up the tour match against the player's
/// opponent in the round and goes to PreMatch; save keeps the draw and goes back.
/// </summary>
[Serializable]
public class DrawViewController : ViewContainer
{
	private Tour tour;
	private TourDrawStatus drawStatus;
	private DrawPanel drawPanel;

	public override void prepare()
	{
		base.prepare();
		Hashtable data = (Hashtable)viewData;
		tour = (Tour)data["tour"];
		drawStatus = (TourDrawStatus)data["drawStatus"];
		if (drawStatus == null)
		{
			drawStatus = app.storeManager.tourStore.createDrawStatus(tour);
			data["drawStatus"] = drawStatus;
		}
		drawPanel = DrawPanel.create(drawStatus, tour);
		drawPanel.startMatch.add(new Action(playMatch));
		drawPanel.saveMatch.add(new Action(saveDraw));
	}

	public override void start()
	{
		base.start();
		StartCoroutine(drawPanel.scrollToPlayerPosition());
	}

	private void playMatch()
	{
		List<DrawNode> nodes = drawStatus.rounds[drawStatus.currentRound];
		int you = nodes.FindIndex(node => node.player != null && node.player.isYou);
		// Places pair up 0 with 1, 2 with 3 and so on.
		SeedConfig opponent = nodes[you ^ 1].player;
		MatchConfig match = app.storeManager.tourStore.retrieveMatch(tour.seasonId, tour.matchId, opponent.player.id);
		app.storeManager.matchConfigurator.configureTourMatch(match, tour, drawStatus);
		app.pushView("PreMatch", new Hash { { "matchConfig", match }, { "bgColour", tour.venueConfig.tileBgnColour } });
	}

	private void saveDraw()
	{
		app.storeManager.tourStore.storeDrawStatus(tour, drawStatus);
		app.popView();
	}

	public override void handleBackButton()
	{
		app.popView();
	}

	public override void dispose()
	{
		base.dispose();
		drawPanel.startMatch.removeAll();
		drawPanel.saveMatch.removeAll();
	}
}
