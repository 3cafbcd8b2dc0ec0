/*
 * Turns per-player events into positions, animation labels, ball state and sounds. init must
 * supply the engine before Start, which builds a node for each player under engine.entityParent
 * that has every component a node needs and skips the rest. Update walks the nodes each frame and
 * runs a handler for each set event; point and match events also reset that player's events. When
 * the opponent has hit the ball, opponentHit arms a delayed setRunTargetHitting event through the
 * Reaction component.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class StateTransitionSystem : MonoBehaviour {

	private StateTransitionNode node;

	private Engine engine ;

	public List<StateTransitionNode> nodeList ;

	public StateTransitionSystem() {
		nodeList = new List<StateTransitionNode> ();
	}

	public virtual void init ( Engine engine ) {
		this.engine = engine;
	}

	public virtual void Start() {
		Player[] players = engine.entityParent.GetComponentsInChildren<Player>();
		for (int i = 0; i < players.Length; i++) {
			Player p = players[i];
			PlayerEvents ev = p.GetComponent<PlayerEvents>();
			PlayerConfig skills = p.GetComponent<PlayerConfigComponent>().playerConfig;
			RacquetComponent r = p.GetComponent<RacquetComponent>();
			Position pos = p.GetComponent<Position>();
			PlayerAnimation anim = p.GetComponent<PlayerAnimation>();
			Pause pause = p.GetComponent<Pause>();
			Hitting hitting = p.GetComponent<Hitting>();
			Audio audio = p.GetComponent<Audio>();

			if ( ev && skills != null && r && pos && anim && pause && hitting && audio) {
				nodeList.Add( new StateTransitionNode ( ev, p, skills, r.racquet, pos, anim, pause, hitting, audio) );
			}
		}
	}

	public virtual void Update() {

		for (int i = 0; i < nodeList.Count; i++) {
			node = nodeList[i];

			// A paused node ends the whole pass for this frame, so nodes after it are not
			// processed either.
			if (node.pause.paused)
				return;

			if ( node.events.prepareServe )
				positionPlayerForServe();

			if ( node.events.prepareReceiveServe )
				positionPlayerToReceiveServe();

			if ( node.events.tossBall )
				tossBall();

			if ( node.events.releaseBall )
				releaseBall();

			if ( node.events.swingRacquet )
				swingRacquet();

			// Once the player starts planning a return, it no longer counts as serving.
			if ( node.events.setRunTargetHitting ) {
				node.player.isServing = false;
			}

		if  ( node.events.pointFinished ) {
			if ( node.events.pointWon ) {
				pointWon();
			}
			else if (node.events.pointLost) {
				pointLost();
			}
			else {
				pointFinished();
			}
			// Events are reset only after the point handler has run.
			node.events.reset();
		}

		if ( node.events.matchWon ) {
			matchWon();
			node.events.reset();
		}

		if ( node.events.matchLost ) {
			matchLost();
			node.events.reset();
		}

			if ( node.player.opponent.state.hitBall )
				opponentHit();
		}

	}

	private void positionPlayerForServe() {

		// The stand position is mirrored by court side on both axes and by service side on x.
		node.position.point.reset( GameConfig.serveStand.x * node.player.courtSide * node.player.serviceSide,
		                   GameConfig.serveStand.y * node.player.courtSide,
		                   0);

		node.animation.label = "prepareServe";

		node.player.isServing = true;

		// The ball stays out of play, inactive and hidden until releaseBall.
		node.player.ball.state.inPlay = false;
		node.player.ball.state.isActive = false;
		node.player.ball.display.visible = false;

	}

	private void positionPlayerToReceiveServe() {

		if ( node.player.opponent.state.secondServe ) {
			node.position.point.reset( GameConfig.receiveSecondStand.x * node.player.courtSide * node.player.serviceSide,
		                   GameConfig.receiveSecondStand.y * node.player.courtSide,
		                   0);
		}
		else {
			node.position.point.reset( GameConfig.receiveStand.x * node.player.courtSide * node.player.serviceSide,
		                   GameConfig.receiveStand.y * node.player.courtSide,
		                   0);
		}

		System.Random random = new System.Random();


		// Shifts the receiver sideways by a random amount in [-1, 1).
		node.position.point.x = node.position.point.x + ( 2 * random.NextDouble() - 1);

		node.animation.label = "wait";

	}

	private void tossBall(){
		node.animation.label = "toss";
		node.animation.waitLabel = "prepareSmash";
	}

	/// <summary>
	/// Places the ball beside the server on the side set by handedness and one unit back by court
	/// side, then gives it an upward toss speed and makes it active, in play and visible again.
	/// </summary>
	private void releaseBall(){
		if (node.player.leftHanded) {
			node.player.ball.position.reset(
				node.position.point.x + node.player.courtSide * 0.5f,
				node.position.point.y - node.player.courtSide,
				5.0
			);
		} else {
			node.player.ball.position.reset(
				node.position.point.x - node.player.courtSide * 0.5f,
				node.position.point.y - node.player.courtSide,
				5.0
			);
		}

		node.player.ball.state.velocity.reset( 0, 0, GameConfig.ballTossSpeed ) ;
		node.player.ball.state.isActive = true ;
		node.player.ball.state.inPlay = true ;

		node.player.ball.display.visible = true;
	}

	private void swingRacquet() {

		node.audio.play(Sound.Instance().Whoosh);
		if ( node.player.isServing ) {
			node.animation.label = "smash";

			if ( node.skills.grunt != "none" )
				node.audio.play ( node.skills.female ? Sound.Instance().FemaleGruntServe : Sound.Instance().MaleGruntServe );
		}
		else {

			// A smash needs the player to be waiting for one and the ball's positionInFive to be
			// higher than the smash sweet spot minus maximum reach. Otherwise the ball's x
			// relative to the player, mirrored by court side, gives a right-handed player a
			// backhand when the ball is on the greater side and a forehand otherwise, reversed for
			// left-handers.
			if ( node.animation.waitLabel == "prepareSmash" && node.player.ball.positionInFive.point.z > GameConfig.smashSweetSpot.z - node.racquet.maximumReach  )
				node.animation.label = "smash";
			else if ( node.player.ball.positionInFive.point.x * node.player.courtSide > node.position.point.x * node.player.courtSide ) {
				if ( node.player.leftHanded )
					node.animation.label = "forehand";
				else
					node.animation.label = "backhand";
			}
			else {
				if ( node.player.leftHanded )
					node.animation.label = "backhand";
				else
					node.animation.label = "forehand";
			}

			if ( node.skills.grunt == AnimationNames.@long )
				node.audio.play ( node.skills.female ? Sound.Instance().FemaleGruntLong : Sound.Instance().MaleGruntLong );
			else if ( node.skills.grunt == "short" )
				node.audio.play ( node.skills.female ? Sound.Instance().FemaleGruntShort : Sound.Instance().MaleGruntShort );
		}
	}

	private void opponentHit() {
		var reaction = node.player.GetComponent<Reaction>();
		// A reaction already pending has its event cleared before the new one replaces it.
		if ( reaction && reaction.isReacting )
			node.events.setEventStatus ( reaction.eventName, false );

		// Name and timer are overwritten, so only the latest opponent hit is reacted to.
		reaction.timeRemaining = node.skills.reactionTime;
		reaction.eventName = "setRunTargetHitting";
		reaction.isReacting = true;
	}

	/// <summary>
	/// Besides the label it stops running and any pending reaction; pointLost and pointFinished do
	/// the same with other labels.
	/// </summary>
	private void pointWon() {
		node.animation.label = "won";
		node.player.GetComponent<Running>().isRunning = false;
		node.player.GetComponent<Reaction>().isReacting = false;
	}

	private void pointLost() {
		node.animation.label = "lost";
		node.player.GetComponent<Running>().isRunning = false;
		node.player.GetComponent<Reaction>().isReacting = false;
	}

	private void pointFinished() {
		node.animation.label = "wait";
		node.player.GetComponent<Running>().isRunning = false;
		node.player.GetComponent<Reaction>().isReacting = false;
	}

	private void matchWon() {
		node.animation.label = "matchWon";
	}

	private void matchLost() {
		node.animation.label = "matchLost";
	}
}
