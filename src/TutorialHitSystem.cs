/*
 * Overrides the hit pipeline so each tutorial shot follows scripted settings loaded from
 * Resources. A shot counter, advanced in hitBall before the base hit runs, indexes the hit list of
 * the first tutorial info. Per-shot entries decide the power flags, a miss, a forced net and the
 * landing point. The force-next-hit settings for the player hit or the opponent hit take
 * precedence over the per-shot entry, and the base HitSystem is used only when neither applies.
 */
using UnityEngine;

[System.Serializable]
public class TutorialHitSystem : HitSystem
{
    /// <summary>
    /// Starts at -1 so the first hitBall makes it 0, and nextHitInfo at -1 returns the first entry.
    /// </summary>
    public int shot = -1;
    public bool isPlayerHit;
    TutorialData tutorialData;
    TutorialInfo tutorialInfo;

    public override TutorialHitInfo currentHitInfo
    {
        get
        {
            // Null before the first hit and once shots run past the list.
            return (shot >= 0 && tutorialInfo.Hits.Count > shot) ? tutorialInfo.Hits[shot] : null;
        }
    }

    public override TutorialHitInfo nextHitInfo
    {
        get
        {
            return tutorialInfo.Hits.Count > shot + 1 ? tutorialInfo.Hits[shot + 1] : null;
        }
    }

    public override void init(string eventAfterHitBall, string eventAfterMissBall,
        MessageBus _messageBus, Engine engine)
    {
        base.init(eventAfterHitBall, eventAfterMissBall, _messageBus, engine);

        tutorialData = Resources.Load("Tutorial/TutorialSettings",
            typeof(ScriptableObject)) as TutorialData;
        // Only the first entry of Infos is used, and if loading fails, tutorialInfo stays unset.
        if (tutorialData == null) Debug.LogError("Could not find ScriptableObject for TutorialSettings. Tutorial wont work.");
        else if (tutorialData.Infos == null || tutorialData.Infos.Count == 0) Debug.LogWarning("No info found on TutorialSettings.");
        else tutorialInfo = tutorialData.Infos[0];
    }

    protected override bool hitBall(StateTransitionNode node)
    {
        shot++;
        // True when the opponent of the hitting player is not user-controlled, which selects the
        // PlayerNextHit settings below.
        isPlayerHit = !node.player.opponent.config.userControlled;
        return base.hitBall(node);
    }
    
    protected override double getWeightedRandom(int weight)
    {
        // Returning 0 in place of the base random value is how each ForceHitNet flag takes effect.
        // The checks run in the same priority order as the other overrides.
        if (isPlayerHit && tutorialData.ForcePlayerNextHit && tutorialData.PlayerNextHit.ForceHitNet)
        {
            return 0;
        }

        if (!isPlayerHit && tutorialData.ForceOpponentNextHit && tutorialData.OpponentNextHit.ForceHitNet)
        {
            return 0;
        }

        TutorialHitInfo hit = currentHitInfo;
        if (hit != null && hit.ForceHitNet)
        {
            return 0;
        }

        return base.getWeightedRandom(weight);
    }

    protected override bool calculateMaxPower(PlayerConfig skills,
        Racquet racquet, Hitting hitting, Player player)
    {
        if (isPlayerHit && tutorialData.ForcePlayerNextHit)
        {
            // A MissShot entry returns false. Otherwise the scripted flags and speed are copied
            // and true is returned without calling the base power calculation.
            if (tutorialData.PlayerNextHit.MissShot) return false;
            flaming = tutorialData.PlayerNextHit.FlamingShot;
            perfect = tutorialData.PlayerNextHit.PerfectShot;
            maxSpeed = tutorialData.PlayerNextHit.MaxSpeed;
            hitting.dropShot = tutorialData.PlayerNextHit.DropShot;
            return true;
        }

        if (!isPlayerHit && tutorialData.ForceOpponentNextHit)
        {
            if (tutorialData.OpponentNextHit.MissShot) return false;
            flaming = tutorialData.OpponentNextHit.FlamingShot;
            perfect = tutorialData.OpponentNextHit.PerfectShot;
            maxSpeed = tutorialData.OpponentNextHit.MaxSpeed;
            hitting.dropShot = tutorialData.OpponentNextHit.DropShot;
            return true;
        }

        TutorialHitInfo hit = currentHitInfo;
        if (hit != null)
        {
            if (hit.MissShot) return false;
            flaming = hit.FlamingShot;
            perfect = hit.PerfectShot;
            maxSpeed = hit.MaxSpeed;
            hitting.dropShot = hit.DropShot;
            return true;
        }

        return base.calculateMaxPower(skills, racquet, hitting, player);
    }

    protected override void calculateHitTarget(Player player, Hitting hitting)
    {
        if (isPlayerHit && tutorialData.ForcePlayerNextHit)
        {
            hitting.target.reset(tutorialData.PlayerNextHit.HitPosX,
                                 tutorialData.PlayerNextHit.HitPosY, 0);
        }
        else if (!isPlayerHit && tutorialData.ForceOpponentNextHit)
        {
            hitting.target.reset(tutorialData.OpponentNextHit.HitPosX,
                                 tutorialData.OpponentNextHit.HitPosY, 0);
        }
        else
        {
            TutorialHitInfo hit = currentHitInfo;
            if (hit != null)
            {
                // Same entry as hit, read again through the shot index.
                hitting.target.reset(tutorialInfo.Hits[shot].HitPosX,
                                     tutorialInfo.Hits[shot].HitPosY, 0);
            }
            else
            {
                base.calculateHitTarget(player, hitting);
            }
        }
    }

    protected override void calculateAccuracy(PlayerConfig skills, Racquet racquet, Hitting hitting)
    {
        // Skill times racquet factor, rounded up, e.g. 7 * 1.2 = 8.4 gives 9.
        hitAccuracy = Mathf.CeilToInt((float)(skills.accuracy * racquet.accuracyFactor));
    }
}
