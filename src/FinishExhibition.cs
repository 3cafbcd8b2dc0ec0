using System;

/// <summary>
/// How a exhibition match ended.
/// </summary>
[Serializable]
public class FinishExhibition : FinishBase
{
}
