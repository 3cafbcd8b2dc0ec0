/*
 * Same target search as the normal hit, but it uses GameConfig's perfect bounds and has no
 * separate second-serve case. Its random factor is folded about 0.5 before it scales the distance
 * from the rectangle's centre to its edge along the swipe. The point goes into hitting.target, or
 * the centre when the swipe is zero.
 */
using UnityEngine;

[System.Serializable]
public class SetPerfectHitTarget
{
    public static void setPerfectHitTarget (Player player, int hitAccuracy, Vector2 swipe, Hitting hitting)
    {
        double targetWidthMin;
        double targetWidthMax;
        double targetDepthMin;
        double targetDepthMax;

        if (player.isServing)
        {
            double width = -player.courtSide*player.serviceSide;
            targetWidthMin = GameConfig.perfectServeTargetWidthMin * width;
            targetWidthMax = GameConfig.perfectServeTargetWidthMax * width;
            targetDepthMin = GameConfig.perfectServeTargetDepthMin * -player.courtSide;
            targetDepthMax = GameConfig.perfectServeTargetDepthMax * -player.courtSide;
        }
        else
        {
            targetWidthMin = -GameConfig.perfectShotTargetWidthMax;
            targetWidthMax = GameConfig.perfectShotTargetWidthMax;
            targetDepthMin = GameConfig.perfectShotTargetDepthMin * -player.courtSide;
            targetDepthMax = GameConfig.perfectShotTargetDepthMax * -player.courtSide;
        }

        double temp;

        // Sign flips from courtSide and serviceSide can invert the bounds, and swapping keeps min
        // <= max for the edge distances below.
        if (targetWidthMin > targetWidthMax)
        {
            temp = targetWidthMin;
            targetWidthMin = targetWidthMax;
            targetWidthMax = temp;
        }
        if (targetDepthMin > targetDepthMax)
        {
            temp = targetDepthMin;
            targetDepthMin = targetDepthMax;
            targetDepthMax = temp;
        }

        double targetMidX = (targetWidthMax + targetWidthMin) / 2;
        double targetMidY = (targetDepthMax + targetDepthMin) / 2;

        if (swipe.x == 0 && swipe.y == 0)
        {
            hitting.target.reset (targetMidX, targetMidY, 0);
        } else {
            double rX;
            double rY;
            // Distance along the swipe to the nearest rectangle edge. An axis with zero swipe gets
            // MaxValue, so the other axis decides.
            if (swipe.x > 0)
                rX = (targetWidthMax - targetMidX) / swipe.x;
            else if (swipe.x < 0)
                rX = (targetWidthMin - targetMidX) / swipe.x;
            else
                rX = double.MaxValue;
            if (swipe.y > 0)
                rY = (targetDepthMax - targetMidY) / swipe.y;
            else if (swipe.y < 0)
                rY = (targetDepthMin - targetMidY) / swipe.y;
            else
                rY = double.MaxValue;
        
            double r = rX < rY ? rX : rY;

            double randomised = WeightedRandom.Get (hitAccuracy);
            // Folding maps values above 0.5 back below it, e.g. 0.8 becomes 0.2 and scales r by
            // 0.7. A draw of exactly 0.5 keeps the full edge distance.
            if (randomised > 0.5f)
                randomised = 1 - randomised;
            r *= randomised + 0.5f;

            hitting.target.reset (targetMidX + r * swipe.x, targetMidY + r * swipe.y, 0);
        }
    }
}
