using System;

/// <summary>
/// How an exhibition match ended.
/// </summary>
[Serializable]
public class FinishExhibition : FinishBase
{
}
