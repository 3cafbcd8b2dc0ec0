using System;

/// <summary>
/// How a training match ended.
/// </summary>
[Serializable]
public class FinishTraining : FinishBase
{
}
