/*
 * Shows the tournament draw for the player's half of the bracket, one round at a time, in a
 * CenteredList scroller. create picks a prefab by round and hands over the draw status and tour.
 * Start then fills the round intro, builds the list through setMenuData and wires the buttons.
 * setMenuData rebuilds the list for currentRound and sets playerPosition, the list item holding
 * the player; the next and previous round handlers step currentRound, rebuild, and jump to that
 * item. Round navigation stays off until scrollToPlayerPosition finishes its animated scroll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class DrawPanel : MonoBehaviour {
	
	public Signal0 startMatch;
	public Signal0 saveMatch;
	public Signal0 forfeitTour;
	public tk2dUIItem saveButton;
	public tk2dUIItem play;
	
	public tk2dUIItem nextRound;
	public tk2dUIItem prevRound;
	
	public tk2dTextMesh weekText;
	public tk2dTextMesh roundName;
	public tk2dTextMesh roundIntro;
	public tk2dTextMesh points;
	
	public GameObject scrollerGameObject;

	private TourDrawStatus drawStatus;
	private Tour tour;
	private CenteredList drawScroller;
	private int currentRound;
	private int playerPosition;
	private int[] roundPositions;
	
	/// <summary>
	/// The signals are built here, so they already exist when create returns. roundPositions has
	/// seven slots indexed by round number, so round indices must stay within 0 to 6.
	/// </summary>
	public DrawPanel() {
		startMatch = new Signal0();
		saveMatch = new Signal0();
		forfeitTour = new Signal0();
		roundPositions = new int[7];
	}
	
	/// <summary>
	/// The quarter-final, semi-final and final use the two-sided prefab; earlier rounds use the
	/// single-sided one. tour and drawStatus are set right after the object is made, which is
	/// before Unity calls Start, and Start reads both.
	/// </summary>
	public static DrawPanel create(TourDrawStatus drawStatus, Tour tour) {
		DrawPanel panel;
		if(drawStatus.currentRound == TourProgress.Round.QF(drawStatus.totalRounds) ||
		   drawStatus.currentRound == TourProgress.Round.SF(drawStatus.totalRounds) ||
		   drawStatus.currentRound == TourProgress.Round.F(drawStatus.totalRounds)) {
			panel = (DrawPanel)STUtils.createObject("Components/DrawPanel2Sided", typeof(DrawPanel));
		} else {
			panel = (DrawPanel)STUtils.createObject("Components/DrawPanel", typeof(DrawPanel));
		}
		panel.tour = tour;
		panel.drawStatus = drawStatus;
		return panel;
	}
	
	/// <summary>
	/// The panel opens on the latest round of the draw. The points figure is picked by round, and
	/// the semi-final and final both show the winner value.
	/// </summary>
	public virtual void Start(){
		currentRound = drawStatus.currentRound;
		
		int roundPoints = 0;
		if (currentRound == TourProgress.Round.R1(drawStatus.totalRounds)) roundPoints = tour.points.round;
		else if (currentRound == TourProgress.Round.R2(drawStatus.totalRounds)) roundPoints = tour.points.round2;
		else if (currentRound == TourProgress.Round.R3(drawStatus.totalRounds)) roundPoints = tour.points.quarterFinal;
		else if (currentRound == TourProgress.Round.QF(drawStatus.totalRounds)) roundPoints = tour.points.semiFinal;
		else if (currentRound == TourProgress.Round.SF(drawStatus.totalRounds)) roundPoints = tour.points.winner;
		else if (currentRound == TourProgress.Round.F(drawStatus.totalRounds)) roundPoints = tour.points.winner;
		
		if (roundIntro) { // if they didn't guide it, they *might* not be using this bit anyway
			// The "#points" and "#sets" placeholders in the intro text are filled with the round's
			// points and the tour's set count.
			roundIntro.text = TourProgress.roundIntro(currentRound, drawStatus.totalRounds) 
				.Replace("#points", roundPoints.ToString())
				.Replace("#sets", tour.numberOfSets.ToString());
		}
		drawScroller = new CenteredList(scrollerGameObject);
		setMenuData();
		// enableButtons also hooks up the round buttons, so disableNavigation removes those two
		// straight away. Only save and play respond until scrollToPlayerPosition calls
		// enableNavigation.
		enableButtons();
		disableNavigation();
	}
	
	/// <summary>
	/// Does nothing if the round has no nodes, so the list keeps its old items. Nodes come in
	/// groups of four per list item in early rounds. The quarter-final packs all eight nodes into
	/// one item, and the semi-final and final each become a single item, with the player's half put
	/// first.
	/// </summary>
	private void setMenuData() {
		List<DrawNode> nodes = drawStatus.rounds[currentRound];
		
		if (nodes == null || nodes.Count == 0) return;
		
		// nodes.Count/2 is only the starting capacity of the list.
		List<DrawPanelItemData> drawPanelItemData = new List<DrawPanelItemData>(nodes.Count/2);
		
		roundName.text = TourProgress.roundTitle(currentRound, drawStatus.totalRounds);
		
		int i=0;
		DrawPanelItemData dpid = null;
		int starti = 0;
		
		// Rounds up to the quarter-final show only the player's half of the nodes. For example,
		// with 32 nodes and the player in the lower half, starti is 16 and endi is 32, so i takes
		// the values 16, 20, 24 and 28 and gives four items. A player at node 21 is in the group
		// at i = 20, so playerPosition = (20-16)/4 = 1.
		if (currentRound >= TourProgress.Round.R1(drawStatus.totalRounds) && 
		    currentRound <= TourProgress.Round.QF(drawStatus.totalRounds)) {
	
			starti = 0;
			
			int endi = 0;
			if (drawStatus.isPlayerInUpperHalf) {
				starti = 0;
				endi = nodes.Count/2;
			} else {
				starti = nodes.Count/2;
				endi = nodes.Count;
			}
			
			if (currentRound == TourProgress.Round.QF(drawStatus.totalRounds)) {
				if (drawStatus.isPlayerInUpperHalf) {
					dpid = new DrawPanelItemData(nodes[i+0],nodes[i+1],nodes[i+2],nodes[i+3], nodes[i+4],nodes[i+5],nodes[i+6],nodes[i+7], drawStatus.totalRounds);
				} else {
					// When the player is in the lower half, nodes 4 to 7 are passed first so the
					// player's side sits in the same slot as for an upper-half player.
					dpid = new DrawPanelItemData(nodes[i+4],nodes[i+5],nodes[i+6],nodes[i+7], nodes[i+0],nodes[i+1],nodes[i+2],nodes[i+3], drawStatus.totalRounds);
				}
				
				dpid.currentRound = currentRound;
				
				drawPanelItemData.Add(dpid);
				
				i = starti;
				if (nodes[i].player.isYou || nodes[i+1].player.isYou || nodes[i+2].player.isYou || nodes[i+3].player.isYou) {
					// With i equal to starti this is always 0, because the quarter-final has a
					// single item.
					playerPosition = (i-starti)/4;
				}
				
			}
			else {
				i = starti;
				for (; i<endi-0; i+=4) {
					
					dpid = new DrawPanelItemData(nodes[i+0],nodes[i+1],nodes[i+2],nodes[i+3], drawStatus.totalRounds);
					
					dpid.currentRound = currentRound;
					
					drawPanelItemData.Add(dpid);
						
					if (nodes[i].player.isYou || nodes[i+1].player.isYou || nodes[i+2].player.isYou || nodes[i+3].player.isYou) {
						playerPosition = (i-starti)/4;
					}
					
				}
			}
				
		} else if (currentRound == TourProgress.Round.SF(drawStatus.totalRounds)) {
			 if (drawStatus.isPlayerInUpperHalf) {
					dpid = new DrawPanelItemData(nodes[i+0],nodes[i+1],nodes[i+2],nodes[i+3], true, drawStatus.totalRounds, false, false);
				} else {
					// The two pairs are swapped so the player's pair comes first.
					dpid = new DrawPanelItemData(nodes[i+2],nodes[i+3],nodes[i+0],nodes[i+1], true, drawStatus.totalRounds, false, false);
				}
				
				dpid.currentRound = currentRound;
				drawPanelItemData.Add(dpid);
				
				i = starti;
				if (nodes[i].player.isYou || nodes[i+1].player.isYou || nodes[i+2].player.isYou || nodes[i+3].player.isYou) {
					playerPosition = (i-starti)/4;
				}
				
		} else {
			
			// The final is drawn from the semi-final round's four nodes. The only difference from
			// the semi-final call is that the last flag is true.
			List<DrawNode> SFnodes = drawStatus.rounds[currentRound-1];
			nodes = drawStatus.rounds[currentRound];
			
			i = 0;
			if (drawStatus.isPlayerInUpperHalf) {
				dpid = new DrawPanelItemData(SFnodes[i+0],SFnodes[i+1],SFnodes[i+2],SFnodes[i+3], true, drawStatus.totalRounds, false, true);
			} else {
				dpid = new DrawPanelItemData(SFnodes[i+2],SFnodes[i+3],SFnodes[i+0],SFnodes[i+1], true, drawStatus.totalRounds, false, true);
			}
			
			dpid.currentRound = currentRound;
			
			drawPanelItemData.Add(dpid);
		}
		
		drawScroller.setData(drawPanelItemData.ToArray());
		// Each rebuild starts the list at the first item. The round handlers then jump to
		// playerPosition.
		drawScroller.scrollToIndexInstantly(0);
	}
	
	
	/// <summary>
	/// Waits 0.2 seconds, then animates the list to the player's item. Round navigation is turned
	/// on only after the scroll has finished.
	/// </summary>
	public virtual IEnumerator scrollToPlayerPosition() {
		yield return new WaitForSeconds(0.2f);
		yield return StartCoroutine(drawScroller.scrollToIndex(playerPosition));
		enableNavigation();
	}
	
	private void enableButtons() {
		saveButton.OnClick += onSaveButtonClick;
		play.OnClick += onPlayButtonClick;
		nextRound.OnClick += onNextRoundClicked;
		prevRound.OnClick += onPrevRoundClicked;
	}
	
	private void disableButtons() {
		saveButton.OnClick -= onSaveButtonClick;
		play.OnClick -= onPlayButtonClick;
		nextRound.OnClick -= onNextRoundClicked;
		prevRound.OnClick -= onPrevRoundClicked;
	}
	
	private void enableNavigation() {
		nextRound.OnClick += onNextRoundClicked;
		prevRound.OnClick += onPrevRoundClicked;
	}
	
	
	private void disableNavigation() {
		nextRound.OnClick -= onNextRoundClicked;
		prevRound.OnClick -= onPrevRoundClicked;
	}
	
	public virtual void onSaveButtonClick() {
		saveMatch.dispatch();
	}
	
	public virtual void onForfeitButtonClick() {
		forfeitTour.dispatch();
	}
	
	public virtual void onPlayButtonClick() {
		// All four handlers are removed, so no more clicks are handled while the match starts.
		// Removing a handler that is not subscribed does nothing in C#, so this is fine even if
		// navigation is still off.
		disableButtons();
		startMatch.dispatch();
	}
	
	public virtual void onNextRoundClicked() {
		// You can only move forward as far as the draw's current round.
		if (currentRound+1 <= drawStatus.currentRound) {
			// The scroller position for the round being left is saved before currentRound changes.
			roundPositions[currentRound] = drawScroller.currentPosition;
			currentRound++;
			setMenuData();
			drawScroller.scrollToIndexInstantly(playerPosition);
		}
	}
	
	public virtual void onPrevRoundClicked() {
		// Going back stops at round 0 and at any earlier round that has no nodes.
		if (currentRound-1 >= 0 && drawStatus.rounds[currentRound-1].Count > 0) {
			roundPositions[currentRound] = drawScroller.currentPosition;
			currentRound--;
			setMenuData();
			drawScroller.scrollToIndexInstantly(playerPosition);
		}
	}
	
}
