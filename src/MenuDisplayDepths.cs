using System;

/// <summary>
/// z of the menus' overlays; a smaller z is nearer the camera. The black scene transition sits
/// at -250: the wait indicator and the sign-in conflict popup stay in front of it.
/// </summary>
[Serializable]
public class MenuDisplayDepths
{
	public const float messagePopup = -100f;
	public const float activityIndicator = -260f;
	public const float autoLoginConflictPopup = -270f;
	public const float autoLoginConflictActivityIndicator = -280f;
}
