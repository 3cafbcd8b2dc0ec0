/*
 * Holds compile-time limits for practice drills. For each level (novice, intermediate, advance)
 * and each drill (timing, timing2, placement, service, service2, plus a second placement set), it
 * gives a maximum attempt count and a required score. Because the values are const, callers get
 * them baked in at build time, so a changed value only takes effect in code recompiled against it.
 */
using System;

public static class PracticeConfig
{
    [NonSerialized]
    public const int noviceTimingMaxAttempts = 15;
    [NonSerialized]
    public const int noviceTiming2MaxAttempts = 1;
    [NonSerialized]
    public const int novicePlacementMaxAttempts = 15;
    [NonSerialized]
    public const int noviceServiceMaxAttempts = 10;
    [NonSerialized]
    public const int noviceService2MaxAttempts = 10;

    [NonSerialized]
    public const int intermediateTimingMaxAttempts = 20;
    [NonSerialized]
    public const int intermediateTiming2MaxAttempts = 2;
    [NonSerialized]
    public const int intermediatePlacementMaxAttempts = 15;
    [NonSerialized]
    public const int intermediateServiceMaxAttempts = 6;
    [NonSerialized]
    public const int intermediateService2MaxAttempts = 10;

    [NonSerialized]
    public const int advanceTimingMaxAttempts = 15;
    [NonSerialized]
    public const int advanceTiming2MaxAttempts = 3;
    [NonSerialized]
    public const int advancePlacementMaxAttempts = 15;
    [NonSerialized]
    public const int advanceServiceMaxAttempts = 6;
    [NonSerialized]
    public const int advanceService2MaxAttempts = 10;

    /// <summary>
    /// Required scores pair with the max-attempt constants of the same level and drill name: for
    /// example, novice timing asks for 2 within 15 attempts, and novice service for 2 within 10.
    /// </summary>
    [NonSerialized]
    public const int noviceTimingRequiredScore = 2;
    /// <summary>
    /// The Timing2 targets (8, 25, 35) exceed their attempt limits (1, 2, 3), so they cannot be
    /// reached at one point per attempt.
    /// </summary>
    [NonSerialized]
    public const int noviceTiming2RequiredScore = 8;
    [NonSerialized]
    public const int novicePlacementRequiredScore = 2;
    [NonSerialized]
    public const int noviceServiceRequiredScore = 2;
    [NonSerialized]
    public const int noviceService2RequiredScore = 3;

    [NonSerialized]
    public const int intermediateTimingRequiredScore = 5;
    [NonSerialized]
    public const int intermediateTiming2RequiredScore = 25;
    [NonSerialized]
    public const int intermediatePlacementRequiredScore = 10;
    [NonSerialized]
    public const int intermediateServiceRequiredScore = 2;
    [NonSerialized]
    public const int intermediateService2RequiredScore = 5;

    [NonSerialized]
    public const int advanceTimingRequiredScore = 5;
    [NonSerialized]
    public const int advanceTiming2RequiredScore = 35;
    [NonSerialized]
    public const int advancePlacementRequiredScore = 10;
    [NonSerialized]
    public const int advanceServiceRequiredScore = 5;
    [NonSerialized]
    public const int advanceService2RequiredScore = 8;

    //new placement
    [NonSerialized]
    public const int novice2PlacementMaxAttempts = 10;
    [NonSerialized]
    public const int intermediate2PlacementMaxAttempts = 10;
    [NonSerialized]
    public const int advance2PlacementMaxAttempts = 11;
    /// <summary>
    /// In the second placement set, novice and intermediate both need 3 in 10 attempts, while
    /// advance needs 10 in 11.
    /// </summary>
    [NonSerialized]    
    public const int novice2PlacementRequiredScore = 3;
    [NonSerialized]
    public const int intermediate2PlacementRequiredScore = 3;
    [NonSerialized]
    public const int advance2PlacementRequiredScore = 10;
}
