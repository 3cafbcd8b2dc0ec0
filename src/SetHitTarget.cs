/*
 * Picks where a hit lands. It builds a target rectangle on the far half of the court from
 * GameConfig bounds, then moves from the rectangle's centre along the swipe vector towards its
 * edge. That distance is scaled by a random factor weighted by hitAccuracy, and the point is
 * written into hitting.target. Serves use service bounds, with separate ones for a second serve,
 * and other shots use a width band centred on zero.
 */
using UnityEngine;
 
[System.Serializable]
public class SetHitTarget
{
    public static void setHitTarget (Player player, int hitAccuracy, Vector2 swipe, Hitting hitting)
    {
        double targetWidthMin;
        double targetWidthMax;
        double targetDepthMin;
        double targetDepthMax;

        if (player.isServing)
        {
            // courtSide flips the bounds onto the far half, and serviceSide picks which side of
            // centre the serve box lies on.
            double width = -player.courtSide*player.serviceSide;
            if (player.secondServe)
            {
                targetWidthMin = GameConfig.secondServeTargetWidthMin * width;
                targetWidthMax = GameConfig.secondServeTargetWidthMax * width;
                targetDepthMin = GameConfig.secondServeTargetDepthMin * -player.courtSide;
                targetDepthMax = GameConfig.secondServeTargetDepthMax * -player.courtSide;
            }
            else
            {
                targetWidthMin = GameConfig.serveTargetWidthMin * width;
                targetWidthMax = GameConfig.serveTargetWidthMax * width;
                targetDepthMin = GameConfig.serveTargetDepthMin * -player.courtSide;
                targetDepthMax = GameConfig.serveTargetDepthMax * -player.courtSide;
            }
        }
        else
        {
            targetWidthMin = -GameConfig.shotTargetWidthMax;
            targetWidthMax = GameConfig.shotTargetWidthMax;
            targetDepthMin = GameConfig.shotTargetDepthMin * -player.courtSide;
            targetDepthMax = GameConfig.shotTargetDepthMax * -player.courtSide;
        }

        double temp;

        // Negative signs can invert the bounds, e.g. 1 and 3 times -1 give -1 and -3. Swapping
        // restores min <= max, which the edge distances below rely on.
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
        } else
        {
            // rX and rY are how far along the swipe the centre can move before crossing the x or y
            // edge, and the smaller wins. E.g. width -4..4 and depth 6..10 with swipe (1,1) give
            // rX = 4, rY = 2, r = 2, so the edge point is (2, 10). A zero swipe component gives
            // MaxValue, so only the other axis limits.
            double rX;
            double rY;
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
            // A random value of 1 keeps the full edge distance, and 0 keeps 30% of it.
            r *= 0.7f * randomised + 0.3f;

            hitting.target.reset (targetMidX + r * swipe.x, targetMidY + r * swipe.y, 0);
        }
    }
}
