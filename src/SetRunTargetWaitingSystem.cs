/*
 * Chooses where a player waits between shots. On a setRunTargetWaiting event Update decides
 * between a net and a baseline position, picks a randomised spot near the centre line and writes
 * it to the Running component, which also switches running on. The chance of approaching the net
 * comes from the player's skills, or for a user-controlled player from the stored aiConfigStyle
 * setting; Start and continued both refresh it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SetRunTargetWaitingSystem : MonoBehaviour {
	private StateTransitionNode node;
	public System.Random random;
	private bool _searchedHitAi = false;
	private HitAi _hitAi;
	private Running _running;
	public SetRunTargetWaitingSystem() {}

	/// <summary>
	/// Looks HitAi up once; the flag also caches a missing component.
	/// </summary>
	private HitAi hitAi {
		get {
			if (!_searchedHitAi) {
				_searchedHitAi = true;
				_hitAi = gameObject.GetComponent<HitAi>();
			}
			return _hitAi;
		}
	}

	/// <summary>
	/// Every read switches running on, adding a Running component when none exists.
	/// </summary>
	private Running running {
		get {
			if (_running == null) {
				_running = gameObject.GetComponent<Running>();
				if (_running != null) {
					_running.isRunning = true;
				}
				else {
					_running = gameObject.AddComponent<Running>();
					_running.isRunning = true;
				}
			}
			else {
				_running.isRunning = true;
			}
			return _running;
		}
	}


	private double m_netApproachProbability = 0.5f;
	public virtual double atNetY {
		get { return AIConfig.atNetY; }
	}

	public virtual double nearNetY {
		get { return AIConfig.nearNetY; }
	}

	public virtual double netApproachProbability {
		get { return m_netApproachProbability; }
	}

	public virtual void Start() {
		node = new StateTransitionNode ();
		node.events = gameObject.GetComponent<PlayerEvents> ();
		node.player = gameObject.GetComponent<Player> ();
		node.skills = gameObject.GetComponent<PlayerConfigComponent>().playerConfig;
		node.racquet = gameObject.GetComponent<RacquetComponent>().racquet;
		node.position = gameObject.GetComponent<Position> ();
		node.animation = gameObject.GetComponent<PlayerAnimation> ();
		node.pause = gameObject.GetComponent<Pause> ();
		node.hitting = gameObject.GetComponent<Hitting>();
		random = new System.Random();
		_searchedHitAi = false;

		updateGameStyle();
	}

	public virtual void continued() {
		updateGameStyle();
	}

	void updateGameStyle() {

		if (node.skills.userControlled) {
			  m_netApproachProbability = AIConfig.getNetApproachProbabilityForStyle(
					(AIConfigStyle)UnityScript.Lang.UnityBuiltins.parseInt(App.Instance().storeManager.settingsStore.retrieve("aiConfigStyle"))
			  );
		}
		else {
			m_netApproachProbability = node.skills.netApproachProbability;
		}

	}

	public virtual void Update() {
		if ( node.events.setRunTargetWaiting ) {
			Point3d pos = node.position.point;
			Player player = node.player;
			bool approachNet = false;

			// y mirrored by courtSide, so both ends of the court are compared against the same
			// thresholds.
			double dist2net = pos.y * player.courtSide;
			if (  dist2net < atNetY ) {
				player.approachingNet = false;
				approachNet = true;
			}
			else if ( dist2net < nearNetY ) {
				if ( player.approachingNet || random.NextDouble() < netApproachProbability )
					approachNet = true;
			}
			else if ( player.isServing ) {
				bool aiHitting = hitAi != null && hitAi.enabled;
				if ( aiHitting || STUtils.Abs(node.hitting.target.x) < GameSize.courtWidthHalf / 2 ) {
					// On a second serve the roll spans 0 to 5, so a probability of 0.5 gives a 10%
					// chance instead of 50%.
					double ranX = player.secondServe ? random.NextDouble() * 5 : random.NextDouble();
					if ( ranX < netApproachProbability ) {
						approachNet = true;
						player.approachingNet = true;
					}
				}
			}

			double targetX = 0, targetY = approachNet ? AIConfig.netPositionY * player.courtSide : AIConfig.baselinePositionY * player.courtSide;
			double dx = approachNet ? AIConfig.netPositionVariation : AIConfig.baselinePositionVariation;
			double dy = dx;

			dx *= random.NextDouble();
			dy *= random.NextDouble();

			// Moves toward the target by at most the random spread but never past the current
			// position: x -3 with target 0 and spread 1 gives -1, while x -0.5 stays at -0.5.
			if ( ! ( pos.x >= targetX ) )
				targetX = STUtils.Max ( pos.x, targetX - dx );
			else
				targetX = STUtils.Min ( pos.x, targetX + dx );

			if ( ! ( pos.y >= targetY ) )
				targetY = STUtils.Max ( pos.y, targetY - dy );
			else
				targetY = STUtils.Min ( pos.y, targetY + dy );

			node.animation.waitLabel = "wait"; //if we don't play shot animation, return to original pose

			running.target.reset ( targetX, targetY, 0 );
		}
	}
}
