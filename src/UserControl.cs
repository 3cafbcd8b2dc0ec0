/*
 * Contract for an attachable control with attach, detach, reset, hit and toss queries, and a swipe
 * direction.
 */
using UnityEngine;

public interface UserControl
{
    void attach();

    void detach();

    void reset();

    void ballIsHittable();

    bool isHit();

    bool tossBall();

    bool wouldHit();

    bool wouldToss();

    Vector2 swipeDirection();

    object isAttached { [Boo.Lang.DuckTyped] get; }
}
