/*
 * Plans where a player runs to return an incoming ball. When a setRunTargetHitting or
 * resetRunTargetHitting event is seen, Update copies the ball and player state, predicts the first
 * two bounces, then runs planShot for the forehand, backhand and smash plans. planShot finds a
 * time window in which the player can reach the ball's ground track, picks a time whose ball
 * height suits the plan's sweet spot, and scores the plan; selectShot then compares the three. The
 * chosen target, shifted by the sweet-spot offset and clamped to the player's bounds, goes to the
 * Running component with the plan's wait label. Every helper reads the fields filled at the start
 * of Update, so they are only meaningful within that call.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Rect = UnityEngine.Rect;

[System.Serializable]
public class SetRunTargetHittingSystem : MonoBehaviour {

	/// <summary>
	/// Time a swing takes; each reach calculation requires the run to end this long before the ball
	/// arrives.
	/// </summary>
	private double swingTime = GameConfig.racquetSwingTime;

	/// <summary>
	/// Ball state copied at the start of Update; the helpers read this copy, not the live ball.
	/// </summary>
	private Point3d ballPosition = new Point3d ();
	private Vector3d ballVelocity = new Vector3d ();

	/// <summary>
	/// Ground projection of the ball now, and a virtual origin chosen so that ballGroundPosition2 +
	/// ballGroundVelocity2 * t gives the ground position after the first bounce with t still
	/// counted from now.
	/// </summary>
	private Point3d ballGroundPosition = new Point3d ();
	private Point3d ballGroundPosition2 = new Point3d ();

	/// <summary>
	/// Horizontal ball velocity before and after the first bounce, with z zeroed.
	/// </summary>
	private Vector3d ballGroundVelocity = new Vector3d ();
	private Vector3d ballGroundVelocity2 = new Vector3d ();

	private Point3d playerPosition = new Point3d ();

	/// <summary>
	/// Both are +1 or -1 factors used to mirror offsets; handed is -1 for a left-handed player.
	/// </summary>
	private int courtSide;
	private int handed;

	private double timeToNet; //heavy approximation

	//firstBounce
	private double timeToFirstBounce;
	private Point3d firstBounce = new Point3d ();

	//secondBounce
	private double timeToSecondBounce;
	private double timeFirstToSecondBounce;
	private Point3d secondBounce = new Point3d ();

	/// <summary>
	/// Rebound velocity, and the vectors from a plan's start point to each ground origin; the two
	/// relative vectors are overwritten by every planShot call.
	/// </summary>
	private Vector3d velocityAfterFirstBounce = new Vector3d ();
	private Vector3d relativePosition = new Vector3d ();
	private Vector3d relativePosition2 = new Vector3d ();

	/// <summary>
	/// Scratch objects reused on every call; range1 and range2 hold the pre- and post-bounce
	/// windows that are merged into range.
	/// </summary>
	private Range range = new Range ();
	private Range range1 = new Range ();
	private Range range2 = new Range ();
	private Vector3d temp = new Vector3d ();

	private ShotPlan forehand;
	private ShotPlan backhand;
	private ShotPlan smash;

	private StateTransitionNode node;

	/// <summary>
	/// Order matters: selectShot seeds its choice with index 0, the forehand.
	/// </summary>
	private List<ShotPlan> shots = new List<ShotPlan> (3);

	/// <summary>
	/// Last chosen run target; left unchanged when no plan has a valid time.
	/// </summary>
	public Point3d hitTarget = new Point3d();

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

		forehand = new ShotPlan ();
		backhand = new ShotPlan ();
		smash = new ShotPlan ();

		shots.Add ( forehand );
		shots.Add ( backhand );
		shots.Add ( smash );
	}


	public virtual void Update() {
		if (node.events.setRunTargetHitting || node.events.resetRunTargetHitting ) {
			ballPosition.assign(node.player.ball.position);
			ballVelocity.assign ( node.player.ball.state.velocity );

			playerPosition.assign( node.position.point );

			courtSide = node.player.courtSide;
			handed = node.player.leftHanded ? -1 : 1;

			ballGroundPosition.reset(ballPosition.x, ballPosition.y, 0);
			ballGroundVelocity.reset(ballVelocity.x, ballVelocity.y, 0);

			timeToNet = (3 - ballPosition.y) / ballVelocity.y;
			// Must run before planShot: it fills the bounce times, the rebound velocity and the
			// post-bounce ground origin that planShot and its helpers read.
			getBallBounces(node);

			forehand.InitShotPlan( GameConfig.forehandSweetSpot, node.racquet.optimalReach, node.racquet.maximumReach, "prepareForehand");
			backhand.InitShotPlan( GameConfig.backhandSweetSpot, node.racquet.optimalReach, node.racquet.maximumReach, "prepareBackhand");
			smash.InitShotPlan( GameConfig.smashSweetSpot, node.racquet.optimalReach, node.racquet.maximumReach, "prepareSmash");


			planShot ( forehand, node );
			planShot ( backhand, node );
			planShot ( smash, node );

			ShotPlan selectedShot = selectShot ( this.shots, node );

			// A NaN time means even the chosen plan found no interception, so no new run target is
			// set.
			if ( Double.IsNaN ( selectedShot.ballTime ) )
				return;

			// The offset is mirrored by court side, and its x also by handedness, so one offset
			// serves both ends of the court and both hands.
			hitTarget.reset ( selectedShot.ballTarget.x + selectedShot.sweetSpotOffset.x * courtSide * handed,
		                   	  selectedShot.ballTarget.y + selectedShot.sweetSpotOffset.y * courtSide,
			                  0);

			// Keeps the target no nearer the net than netPositionY minus netPositionVariation;
			// because the test is negated, a NaN y is replaced too.
			if ( ! ( hitTarget.y * courtSide >= ( AIConfig.netPositionY -  AIConfig.netPositionVariation )  * courtSide ) )  //allow only half court
				hitTarget.y = AIConfig.netPositionY -  AIConfig.netPositionVariation  ;

			setRunTarget ( node, hitTarget, selectedShot.waitLabel );
		}
	}

	/// <summary>
	/// Priority order: a plan with a valid time beats one without; then one with heightInMaxRange
	/// set; then, if either plan is more than 0.01 late (negative timeDifference), the one with
	/// more spare time; then, if their distances from the sweet-spot height differ by more than
	/// 0.1, the closer one; otherwise more spare time. Example: timeDifferences -0.2 and 0.1 with
	/// equal range status pick the 0.1 plan. If every time is NaN the forehand is returned.
	/// </summary>
	private ShotPlan selectShot( List<ShotPlan> shots, StateTransitionNode node) {

		ShotPlan bestSoFar = shots [ 0 ];
		ShotPlan current = null;

		for ( int i = 1 ; i < shots.Count ; i++ ) {
			current = shots[i];
			if ( Double.IsNaN(current.ballTime) )
				continue;

			if ( Double.IsNaN ( bestSoFar.ballTime ) )
				bestSoFar = current;
			else if ( bestSoFar.heightInMaxRange != current.heightInMaxRange ) {
				if ( current.heightInMaxRange  )
					bestSoFar = current;
			}
			else if ( bestSoFar.timeDifference < -0.01f || ! ( current.timeDifference >= -0.01f ) ) {
				if (  current.timeDifference > bestSoFar.timeDifference )
					bestSoFar = current;
			}
			else if ( STUtils.Abs( bestSoFar.heightFromSweetSpot - current.heightFromSweetSpot ) > 0.1f ) {
				if ( current.heightFromSweetSpot < bestSoFar.heightFromSweetSpot )
					bestSoFar = current;
			}
			else {
				if ( current.timeDifference > bestSoFar.timeDifference )
					bestSoFar = current;
			}
		}


		// A forehand or backhand choice is swapped for the other stroke when that stroke's start
		// point is nearer the chosen ball target; a smash is never swapped.
		if ( ( bestSoFar ) == ( forehand ) ) {
			if ( backhand.playerStart.distance ( bestSoFar.ballTarget ) < forehand.playerStart.distance ( bestSoFar.ballTarget ) )
				bestSoFar = backhand;
		}
		else if ( ( bestSoFar ) == ( backhand ) ) {
			if ( forehand.playerStart.distance ( bestSoFar.ballTarget ) < backhand.playerStart.distance ( bestSoFar.ballTarget ) )
				bestSoFar = forehand;
		}

		return bestSoFar;
	}

	/// <summary>
	/// Fills ballTime, ballTarget, playerTime, timeDifference and the height fields of one plan; a
	/// positive timeDifference means the player is in place with time to spare. A smash is ruled
	/// out while the opponent is serving, and a plan without a usable time keeps its target at its
	/// own start point.
	/// </summary>
	private void planShot ( ShotPlan shot, StateTransitionNode node ) {

		if ( shot.isSmash && node.player.opponent.state.isServing ) {
			shot.ballTime = Double.NaN;
			shot.ballTarget.assign(shot.playerStart);
		}
		else {

		shot.playerStartPoint ( playerPosition, courtSide, handed );

		// These fields are read by getMinAndMaxInterceptTime and getLazyInterceptTime, so they
		// must be set first.
		shot.playerStart.vectorTo ( ballGroundPosition, relativePosition );
		shot.playerStart.vectorTo ( ballGroundPosition2, relativePosition2 );

		getMinAndMaxInterceptTime ( shot, node.skills.runSpeed, range );


		// With no reachable window the plan falls back to the lazy time, the moment needing the
		// slowest run; otherwise the best height inside the window is chosen.
		if ( Double.IsNaN ( range.min ) )
			shot.ballTime = getLazyInterceptTime ( shot, node.skills.runSpeed );
		else
			shot.ballTime = getBestTimeBetween ( shot, range.min, range.max );


		if ( Double.IsNaN ( shot.ballTime ) )
			shot.ballTarget.assign(shot.playerStart);
		else {
			// After the first bounce the ground position is ballGroundPosition + v1 *
			// timeToFirstBounce + v2 * (ballTime - timeToFirstBounce).
			if ( ! Double.IsNaN( shot.ballTime ) && ! ( shot.ballTime <= this.timeToFirstBounce ) ) {
				ballGroundPosition.add( ballGroundVelocity.multiply( timeToFirstBounce , temp ), shot.ballTarget );
				shot.ballTarget.incrementBy( ballGroundVelocity2.multiply( shot.ballTime - this.timeToFirstBounce , temp ) );
			}
			else
				ballGroundPosition.add( ballGroundVelocity.multiply( shot.ballTime , temp ), shot.ballTarget );


			// Run time at runSpeed plus the swing: distance 4 at speed 8 with swingTime 0.3 gives
			// 0.8.
			shot.playerTime = swingTime + shot.playerStart.distance ( shot.ballTarget ) / node.skills.runSpeed;
			shot.timeDifference = shot.ballTime - shot.playerTime;

			shot.ballHeight = getHeightAtTime ( shot.ballTime );
			shot.heightFromSweetSpot = STUtils.Abs ( shot.sweetSpot.z - shot.ballHeight );


			// Negated tests make a NaN height count as out of range.
			shot.heightInMaxRange = ! ( shot.ballHeight < shot.absMinHeight ) && ! ( shot.ballHeight > shot.absMaxHeight );
		}
		}
	}

	/// <summary>
	/// When both windows exist, the start comes from the pre-bounce window unless that begins at or
	/// after the first bounce, and the end from the post-bounce window unless that reaches the
	/// second bounce. Both ends are then capped at timeToSecondBounce and afterwards raised to at
	/// least timeToNet, so if timeToNet is later than the second bounce both ends become timeToNet.
	/// </summary>
	private void getMinAndMaxInterceptTime ( ShotPlan shot, double speed, Range range ) {
		getMinAndMax ( relativePosition, ballGroundVelocity, speed, range1 );
		getMinAndMax ( relativePosition2, ballGroundVelocity2, speed, range2 );

		if ( Double.IsNaN ( range1.min ) ) {
			if ( Double.IsNaN ( range2.min ) ) {
				range.min = Double.NaN;
				range.max = Double.NaN;
			}
			else{
				range.min = range2.min;
				range.max = range2.max;
			}
		}
		else {
			if ( Double.IsNaN ( range2.min ) ) {
				range.min = range1.min;
				range.max = range1.max;
			}
			else {
				range.min = range1.min >= this.timeToFirstBounce ? range2.min : range1.min;
				range.max = range2.max >= this.timeToSecondBounce ? range1.max : range2.max;
			}
		}

		if ( ! Double.IsNaN ( range.min ) && ! ( range.min <= this.timeToSecondBounce ) ) {
			range.min =  this.timeToSecondBounce;
		}

		if ( ! Double.IsNaN ( range.max ) && ! ( range.max <= this.timeToSecondBounce ) ) {
			range.max =  this.timeToSecondBounce;
		}

		if ( ! Double.IsNaN ( range.min ) && ! ( range.min >= this.timeToNet ) ) {
			range.min =  this.timeToNet;
		}

		if ( ! Double.IsNaN ( range.max ) && ! ( range.max >= this.timeToNet ) ) {
			range.max =  this.timeToNet;
		}

		shot.minTime = range.min;
		shot.maxTime = range.max;
	}

	/// <summary>
	/// Solves |relPos + groundVel*t| = speed*(t - swingTime), the times at which a run plus the
	/// swing exactly meets the ball's ground track. Squaring gives a*t^2 - 2*b*t - c = 0 with a, b,
	/// c below, roots (b ± sqrt(b^2 + a*c))/a. Example: a ball at rest at distance 5, speed 5,
	/// swingTime 0.5 give a 25, b 12.5, c 18.75 and roots 1.5 and -0.5; the negative root makes
	/// both ends NaN.
	/// </summary>
	private void getMinAndMax ( Vector3d relPos, Vector3d groundVel, double speed, Range range ) {
		double dotPosVel = relPos.dotProduct ( groundVel );
		double a = speed*speed - groundVel.lengthSquared;
		double b = dotPosVel + this.swingTime * speed * speed;
		double c = relPos.lengthSquared - swingTime * swingTime * speed * speed;

		// Equal speeds make the equation linear with the single root -c/(2b); the window end is
		// then set to three times that root.
		if ( a == 0.0 ) {
			range.min = -c / ( 2 * b );
			if ( ! ( range.min >= 0 ) ) {
				range.min = Double.NaN;
				range.max = Double.NaN;
			}
			else
				range.max = range.min * 3;
		}
		else {
			double discriminant = b*b + a*c;

			if ( ! ( discriminant >= 0 ) ) {
				range.min = Double.NaN;
				range.max = Double.NaN;
			}
			else {
				double sqrtDiscriminant =  Mathf.Sqrt ( (float)discriminant );
				double t1 = ( b + sqrtDiscriminant ) / a;
				double t2 = ( b - sqrtDiscriminant ) / a;

				// Both roots must be non-negative; the negated test also rejects a NaN root.
				if ( t1 < 0 || ! ( t2 >= 0 ) ) {
					range.min = Double.NaN;
					range.max = Double.NaN;
				}
				else if ( t1 < t2 ) {
					range.min = t1;
					range.max = t2;
				}
				else {
					range.min = t2;
                    range.max = t1;
                }
            }
        }
    }

    /// <summary>
    /// Uses the pre-bounce lazy time unless it is after the first bounce (a NaN passes this test),
    /// otherwise the post-bounce one; if that lies after the second bounce, the midpoint of the two
    /// bounce times is used.
    /// </summary>
    private double getLazyInterceptTime ( ShotPlan shot, double speed ) {
        double lazy = getLazy ( relativePosition, ballGroundVelocity );
        double result;
        if ( ! ( lazy > timeToFirstBounce ) ){
            result = lazy;
        }
        else {
            lazy = getLazy ( relativePosition2, ballGroundVelocity2 );
            result =  lazy > timeToSecondBounce ? (timeToFirstBounce + timeToSecondBounce) / 2 : lazy;
        }
        return result;
    }

    /// <summary>
    /// Returns the interception time for the slowest running speed that still reaches the ball. b
    /// is that speed squared: the value of speed^2 making getMinAndMax's discriminant zero,
    /// (|relPos|^2 |groundVel|^2 - dot^2) / |relPos + groundVel*swingTime|^2. The result is then
    /// that quadratic's double root (dot + swingTime*b)/(b - |groundVel|^2), or its linear root
    /// when b equals |groundVel|^2.
    /// </summary>
    private double getLazy ( Vector3d relPos, Vector3d groundVel) {
        double dotPosVel = relPos.dotProduct( groundVel );
        double denumerator = groundVel.lengthSquared * relPos.lengthSquared - dotPosVel * dotPosVel;
        double a = 2 * dotPosVel * this.swingTime + groundVel.lengthSquared * swingTime * swingTime + relPos.lengthSquared;
        double b = denumerator / a;
        double den = b - groundVel.lengthSquared;
        double result;

        result = den != 0.0 ? ( dotPosVel + this.swingTime * b ) / den : ( swingTime * swingTime * b - relPos.lengthSquared ) / ( 2 * ( dotPosVel + this.swingTime * b ) ) ;

        return result;
    }

    /// <summary>
    /// When the window straddles the first bounce, the post-bounce part is tried first and kept if
    /// its height is within 0.1 of the sweet spot; otherwise the pre-bounce part is tried and
    /// whichever height is closer wins, ties going to the post-bounce part.
    /// </summary>
    private double getBestTimeBetween ( ShotPlan shot, double min, double max ) {
    	double result;

    	if ( ! Double.IsNaN ( min ) && ! Double.IsNaN ( max ) &&
    		! ( min >= timeToFirstBounce ) 	&& ! ( max <= timeToFirstBounce ))
    	{
    		double resultInA = getBestTimeBetweenWithNoBounce( shot, this.timeToFirstBounce, max );
    		double heightInA = getHeightAtTime( resultInA );

    		if ( STUtils.Abs ( heightInA - shot.sweetSpot.z ) < 0.1f )
    			result = resultInA;
    		else {
    			double resultInB = getBestTimeBetweenWithNoBounce( shot, min, this.timeToFirstBounce );
    			double heightInB = getHeightAtTime( resultInB );
    			result = STUtils.Abs( heightInB - shot.sweetSpot.z ) >= STUtils.Abs( heightInA - shot.sweetSpot.z ) ? resultInA : resultInB;
    		}
    	} else {

    	 result = getBestTimeBetweenWithNoBounce ( shot, min, max );
        }

        return result;
    }

    /// <summary>
    /// Chooses a time from the window ends by height. Above the sweet spot at both ends, the lower
    /// end wins. Below at both ends, the peak is used unless it rises above the sweet spot, in
    /// which case the earlier crossing after min is returned. Otherwise the crossing is solved from
    /// min with z(min) + v*t - g*t^2/2 = sweetSpot.z.
    /// </summary>
    private double getBestTimeBetweenWithNoBounce ( ShotPlan shot, double min, double max ) {

		double heightFromMin = getHeightAtTime ( min );
		double heightFromMax = getHeightAtTime ( max );
		double result;

		if ( !(  heightFromMin <= shot.sweetSpot.z ) && ! ( heightFromMax <= shot.sweetSpot.z ) ) {
			result = heightFromMin >= heightFromMax ? max : min;
		}
		else if ( ! ( heightFromMin >= shot.sweetSpot.z ) && ! ( heightFromMax >= shot.sweetSpot.z  )) {
			double maxTime = getSimpleMaxHeightTimeBetween( min, max );
			double maxHeight = getHeightAtTime ( maxTime );
			if ( ! ( maxHeight > shot.sweetSpot.z ) )
				result = maxTime;
			else {
				double minVerticalSpeed = getVerticalSpeedAtTime ( min );
				// A negative discriminant means the ball never reaches the sweet-spot height after
				// min, so min is returned.
				double discriminant = minVerticalSpeed * minVerticalSpeed - 2 * GameConfig.gravity * ( shot.sweetSpot.z - heightFromMin );

				if ( ! ( discriminant >= 0 ) ) {
					result = min ;
				}
				else {
					double sqrtDiscrim = Mathf.Sqrt( (float)discriminant );
					result = min + ( minVerticalSpeed - sqrtDiscrim )/GameConfig.gravity;
				}
			}

		}
		else {
			double minVerticalSpeed = getVerticalSpeedAtTime ( min );
			double discriminant = minVerticalSpeed * minVerticalSpeed - 2 * GameConfig.gravity * ( shot.sweetSpot.z - heightFromMin );
			if ( ! ( discriminant >= 0 ) ) {
				result = min ;
			}
			else {
				double sqrtDiscrim = Mathf.Sqrt( (float)discriminant );
				double t1 = min + ( minVerticalSpeed - sqrtDiscrim )/GameConfig.gravity;
				double t2 = min + ( minVerticalSpeed + sqrtDiscrim )/GameConfig.gravity;

				// t1 is the earlier crossing; it is used whenever it is not before min.
				result = t1 >= min ? t1 : t2;
			}
		}

    return result;
    }

    /// <summary>
    /// The peak comes vSpeed/g after min, clamped into [min, max]; a ball already falling at min
    /// gives min.
    /// </summary>
    private double getSimpleMaxHeightTimeBetween( double min, double max ) {
		double vSpeed = getVerticalSpeedAtTime ( min );
		double maxTime = min +  (vSpeed)/GameConfig.gravity;

		if ( ! ( maxTime >= min ) )
			maxTime = min;

		if ( ! ( maxTime <= max ) )
			maxTime = max;

		return maxTime;
    }

	/// <summary>
	/// First arc up to and including the bounce time, rebound arc starting from height 0 after it.
	/// </summary>
	private double getHeightAtTime (double time) {
		double height;

		if ( ! ( time > timeToFirstBounce ) )
			height = ballPosition.z + ballVelocity.z * time - 0.5f * GameConfig.gravity * time * time;
		else {
			time -= this.timeToFirstBounce;
			height = this.velocityAfterFirstBounce.z * time - 0.5f * GameConfig.gravity * time * time;
		}

		return height;
	}

	/// <summary>
	/// Unlike getHeightAtTime, the bounce instant counts as after the bounce, so a search starting
	/// exactly at timeToFirstBounce, as getBestTimeBetween's post-bounce part does, uses the
	/// rebound speed.
	/// </summary>
	private double getVerticalSpeedAtTime (double time) {
		double speed;

		if ( ! ( time >= this.timeToFirstBounce ) )
			speed = ballVelocity.z - time * GameConfig.gravity;
		else {
			time -= this.timeToFirstBounce;
			speed = this.velocityAfterFirstBounce.z - time * GameConfig.gravity;
		}
		return speed;
	}

    /// <summary>
    /// timeToFirstBounce is the positive root of z + vz*t - g*t^2/2 = 0; z 1, vz 0 and gravity 10
    /// give sqrt(20)/10, about 0.45. The rebound's vertical speed is the impact speed g*t - vz
    /// times bounciness, its horizontal speed is scaled by friction times backSpin, and the second
    /// bounce follows after the rebound's flight time 2*vz'/g.
    /// </summary>
    private void getBallBounces ( StateTransitionNode node ) {

	    double zPos = ballPosition.z;
    	double zVel = ballVelocity.z;

		timeToFirstBounce = ( Mathf.Sqrt ( (float) ( zVel * zVel + 2 * GameConfig.gravity * zPos ) ) + zVel ) / GameConfig.gravity;

	    ballVelocity.multiply ( this.timeToFirstBounce, temp );

		firstBounce.reset (	ballPosition.x + temp.x,
							ballPosition.y + temp.y,
							0 );

		velocityAfterFirstBounce.assign ( ballVelocity );

        velocityAfterFirstBounce.z = ( GameConfig.gravity * timeToFirstBounce - velocityAfterFirstBounce.z ) * node.player.ball.state.bounciness;

        velocityAfterFirstBounce.y = velocityAfterFirstBounce.y * ( node.player.ball.state.friction * node.player.ball.state.backSpin ) ;
        velocityAfterFirstBounce.x = velocityAfterFirstBounce.x * ( node.player.ball.state.friction * node.player.ball.state.backSpin ) ;

        ballGroundVelocity2.reset ( velocityAfterFirstBounce.x,
        					velocityAfterFirstBounce.y,
        					0);

        timeFirstToSecondBounce = 2 * velocityAfterFirstBounce.z / GameConfig.gravity;
        timeToSecondBounce = this.timeToFirstBounce + this.timeFirstToSecondBounce;

        velocityAfterFirstBounce.multiply ( this.timeFirstToSecondBounce, temp );

        secondBounce.reset( firstBounce.x + temp.x,
                           firstBounce.y + temp.y,
                           0);

        // Chosen so that ballGroundPosition2 + ballGroundVelocity2 * timeToFirstBounce equals the
        // first bounce point, letting post-bounce intercepts use time measured from now.
        ballGroundPosition2.reset(
        	ballGroundPosition.x + ballVelocity.x * this.timeToFirstBounce - this.velocityAfterFirstBounce.x * this.timeToFirstBounce,
        	ballGroundPosition.y +  ballVelocity.y * this.timeToFirstBounce - this.velocityAfterFirstBounce.y * this.timeToFirstBounce,
        	0
        	);
	}

	/// <summary>
	/// Clamps the target into the player's bounds in place, a NaN coordinate going to left or top,
	/// so hitTarget ends up holding the clamped value. It then sets the wait label and points the
	/// Running component at the target, starting it if needed; any exception while using an
	/// existing Running component leads to a new one being added.
	/// </summary>
	private void setRunTarget ( StateTransitionNode node,  Point3d target, string waitLabel) {
		Rect bounds = node.player.bounds;

		if ( ! ( target.x >= bounds.left ) )
			target.x = bounds.left;
		else if ( ! ( target.x <= bounds.right ) )
			target.x = bounds.right;

		if ( ! ( target.y >= bounds.top ) )
			target.y = bounds.top;
		else if ( ! ( target.y <= bounds.bottom ) )
			target.y = bounds.bottom;

		node.animation.waitLabel = waitLabel;

		Running running = null;

		try {
			running = node.player.GetComponent<Running>();
			running.target.assign ( target );

			if ( ! running.isRunning )
				running.isRunning = true;
		}
		catch ( Exception ) {
			running = node.player.gameObject.AddComponent<Running>();
			running.target.assign ( target );
			running.isRunning = true;
		}
	}
}
