using System;

/// <summary>
/// How a daily match ended.
/// </summary>
[Serializable]
public class FinishDaily : FinishBase
{
}
