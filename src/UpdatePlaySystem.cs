/*
 * Applies scoring rules to each match entity every frame. Start gathers matches that have all
 * seven required components into MatchNodes. Update clears the per-frame event flags, then reads
 * the bounce, net and out-of-bounds flags on the point state to rule a fault, net cord, lost or
 * won point. Each ruling stops play, stores an outcome code and starts a one-second countdown. For
 * point outcomes, halfway through the countdown the players' finished and won or lost flags are
 * raised, and when it expires the matching one-frame match event is raised.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UpdatePlaySystem : MonoBehaviour
{
    MessageBus messageBus;
    MatchNode node;
    Engine engine;
    List<MatchNode> nodeList = new List<MatchNode> ();

    /// <summary>
    /// Outcome codes stored in pointCompleteState. The switch in updateCompleteState matches them
    /// by literal value, so the two must stay in step; 0 means no pending outcome.
    /// </summary>
    [System.NonSerialized]
    static int processServeLost = 1;
    [System.NonSerialized]
    static int processServeNetCord = 2;
    [System.NonSerialized]
    static int processServeNoSwing = 3;
    [System.NonSerialized]
    static int pointWonServer = 4;
    [System.NonSerialized]
    static int pointWonReceiver = 5;

    public virtual void init (MessageBus _messageBus, Engine gameEngine)
    {
        messageBus = _messageBus;
        engine = gameEngine;
    }

    public virtual void Start ()
    {
        // Matches missing any of the seven components are skipped.
        Match[] allComponents = engine.entityParent.GetComponentsInChildren<Match> ();
        for (int i = 0; i < allComponents.Length; i++) {
            Match match = allComponents[i];
            PointState point = match.GetComponent<PointState> ();
            Participants participants = match.GetComponent<Participants> ();
            MatchEvents events = match.GetComponent<MatchEvents> ();
            MatchConfigComponent component = match.GetComponent<MatchConfigComponent> ();
            Pause pause = match.GetComponent<Pause> ();
            Audio audio = match.GetComponent<Audio> ();
            GameState current = match.GetComponent<GameState> ();
            if (point != null && participants != null && events != null
                && component != null && pause != null && audio != null && current != null)
                nodeList.Add (new MatchNode (match, point, participants, events, audio, component.matchConfig, pause, current));
        }
    }

    public virtual void Update ()
    {
        double time = Time.deltaTime;
        for (int i = 0; i < nodeList.Count; i++) {
            // The field is overwritten per match; the helper methods use their parameter, not this
            // field.
            node = nodeList [i];
            // Cleared first, so each flag raised in updateCompleteState lasts a single frame.
            resetEvents (node);
            updateMatch (node);
            // The outcome countdown stops while paused and runs on Time.deltaTime, without the
            // frame-rate multiplier.
            if (node.point.pointCompleteState != 0 && !node.pause.paused) {
                updateCompleteState (node, time);
            }
        }
    }

    void resetEvents(MatchNode node)
    {
        node.participants.player1.events.pointWon = false;
        node.participants.player1.events.pointLost = false;
        node.participants.player1.events.pointFinished = false;
        node.participants.player1.events.resetRunTargetHitting = false;

        node.participants.player2.events.pointWon = false;
        node.participants.player2.events.pointLost = false;
        node.participants.player2.events.pointFinished = false;
        node.participants.player2.events.resetRunTargetHitting = false;

        node.events.serveOut = false;
        node.events.serveNetCord = false;
        node.events.serveNoSwing = false;
        node.events.pointWonServer = false;
        node.events.pointWonReceiver = false;
    }

    void updateMatch(MatchNode node)
    {
        Ball ball = node.participants.ball.state;

        Player toHit = node.participants.toHit.state;
        Player lastHitBy = node.participants.lastHitBy.state;

        // delay clears inPlay, so once an outcome is recorded no further rules run, including the
        // outOfBounds check, whose flag is not cleared here.
        if (ball.inPlay == false)
            return;

        if (node.point.bounce)
        {
            // On the first bounce, who is still due to hit and where the ball landed decide the
            // ruling. Any later bounce means the last hitter wins the point.
            if (node.point.bounceCount == 1)
            {
                // If the server is still due to hit when the ball bounces, a swing counts as a
                // fault and no swing gives the no-swing outcome.
                if (toHit.isServing)
                {
                    if (node.point.playerSwungAtBall)
                    {
                        serveLost(node);
                        messageBus.notifyMessage.dispatch("overlayFault");
                        messageBus.serveLost.dispatch();
                    }
                    else
                        serveNoSwing(node);
                }
                else
                {
                    // A non-negative product means the ball landed on the last hitter's own half,
                    // e.g. y = 3 with courtSide 1.
                    if (node.point.bounceLocation.y * lastHitBy.courtSide >= 0)
                    { //Same Side
                        if (lastHitBy.isServing)
                            serveLost(node);
                        else
                            pointLost(node, node.participants.lastHitBy);
                    }
                    else if (lastHitBy.isServing)
                    { //Inside Court Beyond The Net
                        // The serve must land in the box: x mapped by serviceSide and -courtSide
                        // must lie between -ballRadius and ballCourtWidthHalf, e.g. serviceSide 1
                        // and courtSide 1 map x = -2 to 2. Depth toward the receiver must not
                        // exceed ballServiceBoxLength. A valid serve that clipped the net becomes
                        // a net-cord outcome; otherwise the rally continues.
                        if (node.point.bounceLocation.x * lastHitBy.serviceSide * -lastHitBy.courtSide > GameSize.ballCourtWidthHalf
                            || node.point.bounceLocation.x * lastHitBy.serviceSide * -lastHitBy.courtSide < -GameSize.ballRadius
                            || !(node.point.bounceLocation.y * -lastHitBy.courtSide <= GameSize.ballServiceBoxLength))
                        {
                            serveLost(node);
                            if (!(node.point.bounceLocation.y * -lastHitBy.courtSide <= GameSize.ballServiceBoxLength))
                                messageBus.notifyMessage.dispatch("overlayFaultLong");
                            else
                                messageBus.notifyMessage.dispatch("overlayFault");
                        }
                        else if (node.point.serveHitNetAndOver)
                        {
                            serveNetCord(node);
                            messageBus.notifyMessage.dispatch("overlayNet");
                        }
                    }
                    else if (node.point.bounceLocation.x > GameSize.ballCourtWidthHalf
                        || node.point.bounceLocation.x < -GameSize.ballCourtWidthHalf
                        || !(node.point.bounceLocation.y * -lastHitBy.courtSide <= GameSize.ballCourtLengthHalf))
                    {
                        // A rally shot landing beyond ±ballCourtWidthHalf across or
                        // ballCourtLengthHalf deep on the far half loses the point for its hitter.
                        pointLost(node, node.participants.lastHitBy);
                        messageBus.notifyMessage.dispatch("overlayOut");
                        if (node.config.venue.crowd)
                            node.audio.play(Sound.Instance().Ohhh);
                    }
                }
            }
            else
            {
                node.point.winner = true;
                pointWon(node, node.participants.lastHitBy);
            }
            // Cleared so the same bounce is not judged again next frame.
            node.point.bounce = false;
        }

        // Consumed before ruling so it fires once; the last hitter loses the serve or the point.
        if (node.point.hitNet)
        {
            node.point.hitNet = false;
            if (lastHitBy.isServing)
                serveLost(node);
            else
            {
                pointLost(node, node.participants.lastHitBy);
                if (node.config.venue.crowd)
                    node.audio.play(Sound.Instance().Ohhh);
            }
        }

        if (node.point.hitNetAndOver)
        {
            node.point.hitNetAndOver = false;
            if (node.config.venue.crowd) {
                node.audio.play(Sound.Instance().Ohhh);
            }
            if (lastHitBy.isServing) {
                // Remembered so the service-box check on the next bounce can rule a net cord.
                node.point.serveHitNetAndOver = true;
            }
            node.participants.toHit.events.resetRunTargetHitting = true;
        }

        // A hit swaps the toHit and lastHitBy wrappers; the locals above still hold the states
        // read before the swap.
        if (toHit.hitBall)
        {
            PlayerEntityWrapper temp = node.participants.toHit;
            node.participants.toHit = node.participants.lastHitBy;
            node.participants.lastHitBy = temp;
        }

        if (node.point.outOfBounds)
        {
            // Leaving the court before any bounce faults the hitter; after a bounce the last
            // hitter wins the point.
            if (ball.bounces == 0)
            {
                if (lastHitBy.isServing)
                {
                    serveLost(node);
                    messageBus.notifyMessage.dispatch("overlayFault");
                }
                else
                    pointLost(node, node.participants.lastHitBy);
            }
            else
            {
                node.point.winner = true;
                pointWon(node, node.participants.lastHitBy);
            }
        }
    }

    void updateCompleteState(MatchNode node, double time)
    {
        node.point.pointCompleteCountdown -= time;
        // E.g. from 1 at about 0.0167 per frame, this branch fires after roughly 60 unpaused
        // frames, and the half-way branch after about 30.
        if (node.point.pointCompleteCountdown <= 0)
        {
            int state = node.point.pointCompleteState;
            // Cleared before raising the event so the countdown does not run again for this
            // outcome.
            node.point.pointCompleteState = 0;
            switch (state)
            {
                case 1:
                    {
                        node.events.serveOut = true;
                        break;
                    }
                case 2: //Net Cord
                    {
                        node.events.serveNetCord = true;
                        break;
                    }
                case 3:
                    {
                        node.events.serveNoSwing = true;
                        break;
                    }
                case 4:
                    {
                        node.events.pointWonServer = true;
                        break;
                    }
                case 5:
                    {
                        node.events.pointWonReceiver = true;
                        break;
                    }
            }
        }
        else if (!node.point.pointCompleteAnimated && node.point.pointCompleteCountdown <= 0.5f)
        {
            // Runs once per outcome after half the countdown has passed; serve outcomes skip it
            // because delay marks them animated.
            node.point.pointCompleteAnimated = true;
            node.participants.server.events.pointFinished = true;
            node.participants.receiver.events.pointFinished = true;
            // Won and lost flags need winner, which the code above sets just before calling
            // pointWon.
            if (node.point.winner)
            {
                if (node.point.pointCompleteState == pointWonServer)
                {
                    node.participants.server.events.pointWon = true;
                    node.participants.receiver.events.pointLost = true;
                }
                else
                {
                    node.participants.server.events.pointLost = true;
                    node.participants.receiver.events.pointWon = true;
                }
            }
        }
    }

    void delay(MatchNode node, int @event)
    {
        node.participants.ball.state.inPlay = false;
        node.point.pointCompleteState = @event;
        node.point.pointCompleteCountdown = 1;
        // Only point outcomes start unanimated, so the half-way branch handles just them.
        node.point.pointCompleteAnimated = @event != pointWonReceiver && @event != pointWonServer;
        if (node.config.venue.crowd)
            if (@event == pointWonServer || @event == pointWonReceiver)
                node.audio.play(Sound.Instance().PointOver);
    }

    void pointLost(MatchNode node, PlayerEntityWrapper player)
    {
        messageBus.stopPoint.dispatch();
        // The point goes to whichever side did not lose, so a loser other than the server gives
        // pointWonServer.
        delay(node, player != node.participants.server ? pointWonServer : pointWonReceiver);
    }

    void pointWon(MatchNode node, PlayerEntityWrapper player)
    {
        messageBus.stopPoint.dispatch();
        // Mirror of pointLost: a winner other than the server gives pointWonReceiver.
        delay(node, player != node.participants.server ? pointWonReceiver : pointWonServer);
    }

    void serveLost(MatchNode node)
    {
        // The crowd sound plays only when the lost serve was a second serve.
        if (node.config.venue.crowd && node.participants.server.state.secondServe)
            node.audio.play(Sound.Instance().Ohhh);
        messageBus.stopPoint.dispatch();
        delay(node, processServeLost);
    }

    void serveNetCord(MatchNode node)
    {
        messageBus.stopPoint.dispatch();
        delay(node, processServeNetCord);
    }

    void serveNoSwing(MatchNode node)
    {
        messageBus.stopPoint.dispatch();
        delay(node, processServeNoSwing);
    }
}
