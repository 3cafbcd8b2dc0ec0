using System;

/// <summary>
/// How a tour match ended.
/// </summary>
[Serializable]
public class FinishTour : FinishBase
{
}
