/*
 * Runs the interactive tutorial as a per-frame state machine whose flags live on TutorialState.
 * When the server starts a serve, play pauses with instructions until the user tosses. Once the
 * active ball reaches z 9 or starts falling, play pauses again until a swipe in the scripted
 * direction. After the serve, each receiver hit arms a pause as the next ball approaches, until
 * the required swipe. Text and direction come from nextHitInfo, the hit about to be made. init
 * must run before Start, which finds components through the engine.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class TutorialSystem : MonoBehaviour
{
    MessageBus messageBus;
    UserControl control;
    Engine engine;
    TutorialState tutorial;
    Participants participants;
    bool exiting;
    TutorialHitSystem tutorialHitSystem;

    /// <summary>
    /// testToss, testServe and testHit act only once countdown reaches zero, so input is checked no
    /// sooner than this after each pause.
    /// </summary>
    [System.NonSerialized]
    const double minimumShowTime = 0.2;

    public virtual void init(MessageBus messageBus,
        UserControl control, Engine engine, TutorialHitSystem tutorial)
    {
        this.messageBus = messageBus;
        this.control = control;
        this.engine = engine;
        this.tutorialHitSystem = tutorial;
    }

    public virtual void Start()
    {
        tutorial = engine.entityParent.GetComponentInChildren<TutorialState>();
        participants = tutorial.GetComponent<Participants>();
    }

    public virtual void Update()
    {
        if (exiting) return;

        // Scaled by the shared frame-rate multiplier, matching the units of minimumShowTime.
        double delta = Time.deltaTime * STCommon.frameRateMulitipler;

        tutorial.countdown -= delta;

        // This branch only raises showToss; the pause and instructions come from the else branch
        // on a later frame.
        if (participants.server.events.startServe && !tutorial.showToss)
        {
            tutorial.showToss = true;
        }
        else if (tutorial.showToss)
        {
            showToss();
        }

        if (tutorial.testToss && tutorial.countdown <= 0)
        {
            testToss();
        }

        if (tutorial.shouldServe)
        {
            shouldServe();
        }

        if (tutorial.testServe && tutorial.countdown <= 0)
        {
            testServe();
        }

        // While waitServe is set, receiver hits are ignored; testServe clears it after the correct
        // serve swipe.
        if (!tutorial.waitServe && participants.receiver.state.hitBall) tutorial.shouldHit = true;

        if (tutorial.shouldHit)
        {
            shouldHit();
        }

        if (tutorial.testHit && tutorial.countdown <= 0) 
        {
            testHit();
        }
    }

    bool isCurrentHitLeft()
    {
        TutorialHitInfo hit = tutorialHitSystem.nextHitInfo;
        return hit != null && hit.HitPosX < 0;
    }

    bool isCurrentHitDropShot()
    {
        TutorialHitInfo hit = tutorialHitSystem.nextHitInfo;
        return hit != null && hit.DropShot;
    }

    void setInstructions(bool preHit)
    {
        TutorialHitInfo hit = tutorialHitSystem.nextHitInfo;
        if (hit != null)
        {
            // preHit selects the pre-toss texts over the swing texts, and each is a key looked up
            // in StringsStore.
            tutorial.panel.messageb.text = StringsStore.Get(preHit ? hit.PreHitInstruction1 : hit.HitInstruction1);
            tutorial.panel.message.text = StringsStore.Get(preHit ? hit.PreHitInstruction2 : hit.HitInstruction2);
        }
        else
        {
            tutorial.panel.messageb.text = string.Empty;
            // Fallback when the script has no entry for the upcoming hit; the error records the
            // shot counter and side.
            tutorial.panel.message.text = "Please swipe to hit the ball";
            Debug.LogError(string.Format("Hit not found during tutorial. Shot: {0} - Player: {1} - preHit: {2}",
                tutorialHitSystem.shot, tutorialHitSystem.isPlayerHit, preHit));
        }
        tutorial.overlay.SetActive(true);
        // Input is attached while the overlay is up, and onAfterPlayerHit detaches it.
        control.attach();
    }

    void onAfterPlayerHit()
    {
        control.detach();
        tutorial.overlay.SetActive(false);
    }

    void showToss()
    {
        setInstructions(true);

        tutorial.swipe.renderer.enabled = false;
        messageBus.pause.dispatch();
        tutorial.showToss = false;
        tutorial.testToss = true;
        control.reset();
        tutorial.countdown = minimumShowTime;
    }

    void testToss()
    {
        if (control.wouldToss())
        {
            onAfterPlayerHit();
            tutorial.testToss = false;
            tutorial.shouldServe = true;
            messageBus.resume.dispatch();
        }
    }

    void shouldServe()
    {
        BallEntityWrapper ball = participants.ball;
        // Waits for the active ball to reach z >= 9 or to have negative z velocity before pausing
        // for the swing.
        if (ball.state.isActive && (ball.positionInFive.point.z >= 9
            || ball.positionInFive.velocity.z < 0))
        {
            setInstructions(false);

            tutorial.swipe.renderer.enabled = true;
            tutorial.swipe.Play(isCurrentHitLeft()
                ? "swipeLeft" : "swipeRight", PlayMode.StopAll);

            messageBus.pause.dispatch();
            tutorial.shouldServe = false;
            tutorial.testServe = true;
            control.reset();
            tutorial.countdown = minimumShowTime;
        }
    }

    void testServe()
    {
        if (control.wouldHit())
        {
                var swipeDirection = control.swipeDirection();
            // A valid serve swipe is longer than 20 times ScreenSize.scale and mostly horizontal,
            // pointing left for a target with negative x and right otherwise. E.g. (-50, 10) at
            // scale 1 has length about 51 and |x| > |y|, so it passes for a left target.
            var tutorialNeededSwipe = isCurrentHitLeft() ?
                ( 
                    swipeDirection.magnitude > 20*ScreenSize.scale
                    && swipeDirection.x < 0
                    && Mathf.Abs(swipeDirection.x) > Mathf.Abs(swipeDirection.y)
                ) :
                (
                    swipeDirection.magnitude > 20*ScreenSize.scale
                    && !(swipeDirection.x < 0)
                    && Mathf.Abs(swipeDirection.x) > Mathf.Abs(swipeDirection.y)
                );

            if (tutorialNeededSwipe)
            {
                onAfterPlayerHit();
                tutorial.testServe = false;
                tutorial.waitServe = false;
                messageBus.resume.dispatch();
            }
            else if (UnityRuntimeServices.GetTypeOf(control) == typeof(UserKeyboardControl))
            {
                // Only an exact UserKeyboardControl type is reset after a wrong swipe, clearing
                // that input; other controls keep their state.
                control.reset();
            }
        }
    }

    void shouldHit()
    {
        BallEntityWrapper ball = participants.ball;
        PlayerEntityWrapper other = participants.player1;

        // Pauses once the ball moves toward negative y and is no more than 2 units beyond
        // player1's y position.
        if (ball.state.isActive && !(ball.positionInFive.point.y
                                     > other.position.y + 2)
            && ball.positionInFive.velocity.y < 0)
        {

            string preview = null;
            // A drop shot takes precedence over direction when picking the preview animation.
            if (isCurrentHitDropShot())
            {
                preview = "swipeDown";
            }
            else if (isCurrentHitLeft())
            {
                preview = "swipeLeft";
            }
            else
            {
                preview = "swipeRight";
            }

            setInstructions(false);

            tutorial.swipe.Play(preview, PlayMode.StopAll);

            messageBus.pause.dispatch();
            tutorial.shouldHit = false;
            tutorial.testHit = true;
            control.reset();
            tutorial.countdown = minimumShowTime;
        }
    }

    void testHit()
    {
        if (control.wouldHit())
        {
            var swipeDirection = control.swipeDirection();

            // Same test as the serve, with a drop-shot case first that needs a mostly vertical
            // swipe with negative y.
            var tutorialNeededSwipe = isCurrentHitDropShot()?
                        (
                            swipeDirection.magnitude > 20*ScreenSize.scale
                            && swipeDirection.y < 0
                            && Mathf.Abs(swipeDirection.y) > Mathf.Abs(swipeDirection.x)
                        ): isCurrentHitLeft() ?
                            (
                                swipeDirection.magnitude > 20*ScreenSize.scale
                                && swipeDirection.x < 0
                                && Mathf.Abs (swipeDirection.x)
                                > Mathf.Abs (swipeDirection.y)
                            ) :
                            (
                                swipeDirection.magnitude > 20*ScreenSize.scale
                                && !(swipeDirection.x < 0)
                                && Mathf.Abs(swipeDirection.x) > Mathf.Abs(swipeDirection.y)
                            );

            if (tutorialNeededSwipe)
            {
                onAfterPlayerHit();
                tutorial.testHit = false;
                messageBus.resume.dispatch();
            }
            else if (UnityRuntimeServices.GetTypeOf(control) == typeof(UserKeyboardControl))
            {
                control.reset();
            }
        }
    }
}
